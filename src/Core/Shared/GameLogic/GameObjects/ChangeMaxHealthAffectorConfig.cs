/*
 * Sets how an affector changes an object's maximum health, using a float amount, a ChangeHealth
 * choice and a NumberModificaionType. CreateAffector wraps the config in a
 * ChangeMaxHealthAffector. That affector derives from BaseAffector<ChangeMaxHealthAffectorConfig>,
 * passes the config to the base constructor and overrides its CustomStart, CustomUpdate and
 * CustomDispose hooks.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [CreateAssetMenu(fileName = "ChangeMaxHealthAffector", menuName = "Configs/AffectorsConfigs/Other/ChangeMaxHealthAffector")]
    [System.Serializable]
    [SerializeConfigInfo("Аффектор, который меняет максимальное количество хелсов")]
    public class ChangeMaxHealthAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// A plain float, not ComplexFloatData, so it has no BaseValue and defaults to 0.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Health", "модификатор хелсов")]
        public float Health;

        /// <summary>
        /// Labelled as the way health is changed. It is kept separate from ModificaionType, which
        /// labels the modification type.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ChangeHealth", "сбособ, которым мы будем менять хелсы")]
        public ChangeHealth ChangeHealth;

        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public NumberModificaionType ModificaionType;
        
        protected override IAffector CreateAffector(IGameObject owner)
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
