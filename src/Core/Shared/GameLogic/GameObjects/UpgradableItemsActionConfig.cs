/*
 * Chooses between two action lists from a boolean upgrade value. Each call initializes
 * IsUpgradeBoolValue from the IsUpgrade data and the root object's UserId. It then runs
 * ActionConfigs when the value reads true, or ActionFalse when it reads false, and finally
 * releases the value.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен, который разрешает выполнять какие-то действия при прокачке")]
    public class UpgradableItemsActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Actions", "Действия при выполнении условия")]
        public ActionConfig[] ActionConfigs;

        [SerializeField]
        [SerializeFieldName("ActionFalse", "Действия, если условия не выполнены")]
        public ActionConfig[] ActionFalse;

        public ComplexBoolData IsUpgrade = new ComplexBoolData { BaseValue = false };
        /// <summary>
        /// One instance serves every call to Use on this config, which is why each Use initializes
        /// it before reading and calls Release after the chosen branch.
        /// </summary>
        public ComplexBoolValue IsUpgradeBoolValue = new ComplexBoolValue(false);
        public override void Use(ProcessContext processContext)
        {
            IsUpgradeBoolValue.InitializeValue(this.IsUpgrade, processContext.RootObject.UserId);

            if (IsUpgradeBoolValue.CurrentValue)
            {
                foreach (var actionConfig in ActionConfigs)
                {
                    actionConfig.Use(processContext);
                }
            }
            else
            {
                foreach (var actionConfig in ActionFalse)
                {
                    actionConfig.Use(processContext);
                }
            }
            
            IsUpgradeBoolValue.Release();

        }
    }
}
