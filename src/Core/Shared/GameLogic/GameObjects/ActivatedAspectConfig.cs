/*
 * Asset for ActivatedAspect, created from the Configs menu, that holds the affectors configured
 * for activation.
 */
using UnityEngine;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ActivatedAspect", menuName = "Configs/AspectConfigs/Other/ActivatedAspect")]
    public class ActivatedAspectConfig : AspectConfigBase<IActivatedAspect, ActivatedAspect>
    {
        #region Custom Options
        /// <summary>
        /// SerializeField on a public field is redundant but harmless; the array shows in the
        /// inspector either way.
        /// </summary>
        [SerializeField]
        public AffectorConfig[] affectorsOnActive;
        #endregion
    }
}
