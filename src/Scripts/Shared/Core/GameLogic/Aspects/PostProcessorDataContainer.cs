/*
 * Scene component holding inspector-set references to the game configs container, the network
 * object prefabs config and a path string to the game object prefabs folder.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configs;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scripts.Shared.Core.GameLogic.Aspects
{
    public class PostProcessorDataContainer : MonoBehaviour
    {
        [SerializeField, UsedImplicitly] public GameConfigsContainer GameConfigsContainer;
        [SerializeField, UsedImplicitly] public NetworkObjectPrefabsConfig NetworkObjectPrefabsConfig;
        [UsedImplicitly, SerializeField] public string PathToGameObjectsPrefabsFolder;
    }
}
