/*
 * Visual settings asset that binds IVisualAspect to TowerVisualAspect and lists the prefabs to
 * instantiate for the tower.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "TowerVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/TowerVisualAspect", order = 5)]
    public class TowerVisualAspectConfig : AspectConfigBase<IVisualAspect, TowerVisualAspect>
    {
        public GameObject[] ObjectsForInstantiate;
    }
}
