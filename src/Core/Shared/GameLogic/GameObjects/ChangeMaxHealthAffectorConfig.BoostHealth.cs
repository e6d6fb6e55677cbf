/*
 * Asset config that holds a max-health boost amount. CreateAffector wraps it in a
 * ChangeMaxHealthAffector, which reads BoostHealth through the typed Config property.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор дает/снимет бост к максимальной хп на время. ")]
    [CreateAssetMenu(fileName = "ChangeMaxHealthAffectorConfig", menuName = "Configs/AffectorsConfigs/ChangeMaxHealthAffectorConfig")]
    public class ChangeMaxHealthAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Size of the boost. The asset description says the boost is given or removed for a period
        /// of time.
        /// </summary>
        [SerializeField]
        public float BoostHealth;

        /// <summary>
        /// The target parameter is not forwarded, and the affector is built from the config alone.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ChangeMaxHealthAffector(this);
        }
    }
    
    public class ChangeMaxHealthAffector : BaseAffector<ChangeMaxHealthAffectorConfig>
    {
        private FloatModificator increaseModificator;
        
        public ChangeMaxHealthAffector(ChangeMaxHealthAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
        }
    }
}
