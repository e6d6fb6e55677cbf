/*
 * Visual settings asset that binds IFireRangeVisualAspect to FireRangeVisualAspect and holds the
 * prefab used to show fire range.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FireRangeVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/FireRangeVisualAspect", order = 1)]
    public class FireRangeVisualAspectConfig : AspectConfigBase<IFireRangeVisualAspect, FireRangeVisualAspect>
    {
        [SerializeField]
        public GameObject fireRangePrefab;
    }
}
