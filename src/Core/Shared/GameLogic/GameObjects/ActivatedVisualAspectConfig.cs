/*
 * Asset for ActivatedVisualAspect, created from the Configs menu, that lists the objects tied to
 * the activated state.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.TrapAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ActivatedVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/ActivatedAspect")]
    public class ActivatedVisualAspectConfig : AspectConfigBase<IVisualAspect, ActivatedVisualAspect>
    {
        #region Custom Options
        /// <summary>
        /// Header and Space place this field under a labelled, spaced section in the inspector.
        /// </summary>
        [Header("Custom Options")][Space]
        public GameObject[] ObjectsWhenActivated;
        #endregion
    }
}
