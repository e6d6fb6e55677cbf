/*
 * Asset config for reacting to incoming damage. It holds a damage threshold, kept as a plain float
 * and as ComplexFloatData, a trigger chance, and a check period. It also holds action lists for a
 * trigger and for dispose, plus flags for removing the affector, counting heals, dealing damage,
 * and choosing the modifier type. CreateAffector wraps it in a CheckHealthAndUseActionAffector.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Zenject;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("аффектор, который проверяет нанесеный урон с переодичность, при получении которого проверяется шанс и юзается экшен")]
    [ItsCreateIGameObject]
    [CreateAssetMenu(fileName = "CheckHealthAndUseActionAffector", menuName = "Configs/AffectorsConfigs/Other/CheckHealthAndUseActionAffector")]
    public class CheckHealthAndUseActionAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("MinIncomingDamage", "минимальный входящий урон, после получения которого будет проверяться шанс на срабатывание экшена")]
        [SerializeField]
        public float MinIncomingDamage;
        
        /// <summary>
        /// Carries the same editor description as MinIncomingDamage. This data form starts with
        /// BaseValue 0, so it is non-null on a fresh asset.
        /// </summary>
        [SerializeFieldName("MinIncomingDamageData", "минимальный входящий урон, после получения которого будет проверяться шанс на срабатывание экшена")]
        [SerializeField]
        public ComplexFloatData MinIncomingDamageData = new ComplexFloatData(){BaseValue = 0}; 
        
        [SerializeField]
        [SerializeFieldName("ChanceOfTriggering", "шанс срабатывания экшена")]
        public float ChanceOfTriggering;

        [SerializeFieldName("PeriodicityCheckDamage", "переодичность, с которой будет происходить проверка на нанесение урона")]
        [SerializeField]
        public float PeriodicityCheckDamage;

        [SerializeField]
        [SerializeFieldName("UseActionOnIncomingDamage", "Юзаем экшен при выполнении необходимых условий")]
        public ActionConfig[] UseActionOnIncomingDamage;

        /// <summary>
        /// Actions for the dispose step that add their created object to the context.
        /// ObjectIsCreated marks this field, in line with the class-level ItsCreateIGameObject
        /// attribute.
        /// </summary>
        [SerializeFieldName("UseActionOnDisposeAndAddToContext", "Да, есть в базавом классе диспоуз, но сука нужно чтобы именно в этом аффекторе на дизпоуз добавлялся в контекст объект, в базовый не пихал - потому что во всех аффекторах он нахер не нужен")]
        [SerializeField]
        [ObjectIsCreated]
        public ActionConfig[] UseActionOnDisposeAndAddToContext;

        /// <summary>
        /// Per its description, when true the affector is removed once its action has been used.
        /// </summary>
        [SerializeFieldName("DeleteAffectorByUseAction", "Снимаем аффектор, когда заюзан экшен")]
        [SerializeField]
        public bool DeleteAffectorByUseAction;

        /// <summary>
        /// Per its description, when true heals are taken into account in the damage check.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IsСonsiderHeal",
            "если тру, то будем учитывать хил")]
        public bool IsСonsiderHeal;
        
        /// <summary>
        /// Defaults to true, so damage is dealt unless an asset clears the flag.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IsDealDamage",
            "если фолсе - дамаг не будет наноситься")]
        public bool IsDealDamage = true;
        
        [SerializeFieldName("TypeModificator", "выбираем тип модификатора")]
        [SerializeField]
        public LogicalModificationType TypeModificator;

        /// <summary>
        /// The owner argument is not handed to the affector, which gets only this config.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new CheckHealthAndUseActionAffector(this);
        }
    }
}
