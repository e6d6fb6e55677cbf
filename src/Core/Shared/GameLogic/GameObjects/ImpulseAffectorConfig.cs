/*
 * Impulse settings: a maximum radius, a power, and an extra impulse vector with a flag saying
 * whether it is powered. CreateAffector builds an ImpulseAffector from the config alone.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    
    [CreateAssetMenu(fileName = "ImpulseAffectorConfig", menuName = "Configs/AffectorsConfigs/ImpulseAffectorConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Аффектор импульса")]
    public partial class ImpulseAffectorConfig : AffectorConfig
    {
        public Vector3 AdditionalImpulse;



        [SerializeField]
        [SerializeFieldName("MaxRadiusImpulse", "радиус на который будет улесть цель")]
        public float MaxRadiusImpulse;
        [SerializeField]
        public float ImpulsePower;
        [SerializeField]
        public bool AdditionalImpulseIsPowered;

        /// <summary>
        /// Sets the defaults in a constructor instead of field initializers: radius 1, power -1 and
        /// a zero extra impulse. Values saved in an asset replace them when it loads.
        /// </summary>
        public ImpulseAffectorConfig()
        {
            MaxRadiusImpulse = 1;
            ImpulsePower = -1;
            AdditionalImpulse = Vector3.zero;
        }

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ImpulseAffector(this);
        }
    }
}
