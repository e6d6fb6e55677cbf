/*
 * Asset config with a flag that, per its description, lets weapons reload while in the backpack,
 * plus a logical modification type. CreateAffector builds a ReloadingInBackPackAffector.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("аффектор, который позволяет перезаряжать пушки в рюкзаке")]
    [CreateAssetMenu(fileName = "ReloadingInBackPackAffector", menuName = "Configs/AffectorsConfigs/Other/ReloadingInBackPackAffector")]
    public class ReloadingInBackPackAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The editor label reads StunModificator although the field is RealodingModificator, so
        /// code must use the field name.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("StunModificator", "Если тру - то релодимся в сумке")]
        public bool RealodingModificator;
        
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public LogicalModificationType ModificaionType;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ReloadingInBackPackAffector(this);
        }
    }
}
