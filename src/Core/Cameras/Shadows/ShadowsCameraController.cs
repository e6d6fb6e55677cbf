/*
 * Spawns a camera from a prefab as a child of this object at start, but only when shadows are
 * enabled in the settings.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Cameras.Shadows
{
    public class ShadowsCameraController : MonoBehaviour
    {
        [Header("Префаб. Будут взяты его повороты из префаба!")]
        [SerializeField] private GameObject cameraPrefab;

        [UsedImplicitly]
        private void Start()
        {
            if (SettingsCtrl.shadowEnabled)
            {
                CreateCamera();
            }
        }

        private void CreateCamera()
        {
            // With only a parent given, Instantiate keeps the prefab's local pose relative to this
            // transform.
            Instantiate(cameraPrefab, transform);
        }
    }
}
