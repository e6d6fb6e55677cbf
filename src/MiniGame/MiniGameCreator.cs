/*
 * Creates the minigame prefab on Start, places it under parentObject with unit scale, and
 * stretches its anchors to fill that parent.
 */
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;

namespace MiniGame
{
    public class MiniGameCreator : MonoBehaviour
    {
        [SerializeField] private GameObject parentObject;
        [SerializeField] private GameObject miniGamePrefab;

        [UsedImplicitly]
        private void Start()
        {
            var instance = Instantiate(miniGamePrefab, miniGamePrefab.transform.localPosition, Quaternion.identity);
            instance.transform.parent = parentObject.transform;
            instance.transform.localScale = Vector3.one;
            instance.SetStretchAnchors();
        }
    }
}
