/*
 * Asset config for pulling objects toward an aura. It holds a position sifter for the aura, a
 * speed multiplier, an action radius, an inactivity radius and the aura's lifetime, with
 * ComplexFloatData forms of power, radius and time. CreateAffector passes the config, the position
 * sifter and the target to WarpAffector.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор стягивания")]
    [CreateAssetMenu(fileName = "WarpAffectorConfig", menuName = "Configs/AffectorsConfigs/WarpAffectorConfig")]
    public class WarpAffectorConfig : AffectorConfig
    {
        [SerializeField]
        public ObjectPositionSifterConfig PositionAura;

        [SerializeFieldName("Power", "Во сколько раз изменится скорост")]
        [SerializeField]
        public float Power;
        
        /// <summary>
        /// Per the description, this must match the radius in the trigger aura's config. Nothing
        /// here links the two values, so both must be changed together.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("RadiusAction", "радиус действия, в котором будет действовать притяжение(нужно ставить такой же как и конфиге тригер ауры)")]
        public float RadiusAction;
        
        [SerializeFieldName("RadiusInactivity", "радиус в котором, в котором персонаж будет бездействовать ")]
        [SerializeField]
        public float RadiusInactivity;
        
        /// <summary>
        /// Per the description, this must equal the lifetime set in the aura's config. It is kept
        /// in step by hand, like RadiusAction.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("TimeLiveAura", "Время жизни ауры, нужно выставлять такое же как и в конфиге ауры")]
        public float TimeLiveAura;
        
        /// <summary>
        /// The data forms start as new instances, so they are non-null on a fresh asset.
        /// </summary>
        public ComplexFloatData PowerData = new ComplexFloatData();
        
        public ComplexFloatData RadiusData = new ComplexFloatData();
        
        public ComplexFloatData TimeAuraData = new ComplexFloatData();

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new WarpAffector(this, PositionAura, target);
        }
    }
}
