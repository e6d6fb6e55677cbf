/*
 * Config asset, creatable from the editor menu, holding DefaultCachePosition, where
 * GameObjectsCache parks returned objects, and PreinstancesObjectsCount.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using JetBrains.Annotations;
using System;

namespace Core.Shared.Factories
{
    [Serializable]
    [CreateAssetMenu(fileName = "CacheConfig", menuName =
        "Configs/CacheConfig/BaseCacheConfig")]
    public class GameObjectsCacheConfig : UnionConfig
    {
        public Vector3 DefaultCachePosition;

        [SerializeField] [UsedImplicitly] public int PreinstancesObjectsCount;
    }
}
