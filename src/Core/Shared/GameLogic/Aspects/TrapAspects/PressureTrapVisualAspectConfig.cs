/*
 * Asset for PressureTrapVisualAspect, created from the Configs menu, that lists the objects to
 * instantiate for the trap's visuals.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "PressureTrapVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/PressureTrapVisualAspect")]
    public class PressureTrapVisualAspectConfig : AspectConfigBase<IVisualAspect, PressureTrapVisualAspect>
    {
        #region Custom Options
        public GameObject[] ObjectsForInstantiate;
        #endregion
    }
}
