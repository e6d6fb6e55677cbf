/*
 * Builds the reinforcement buttons for a unit. It first destroys the buttons made by the previous
 * call, then reads the reinforcement configs from the unit's equipment aspect and places one
 * button per config into slots handed out by the caller. In WaterDefence matches, attack
 * reinforcements get a slot that opens a route panel. Every other reinforcement has its slot
 * registered through the slots manager.
 */
namespace Assets.Scripts.UI.Reinforcements
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.UI.Common;
    using Assets.Scripts.UI.Extensions;
    using Assets.Scripts.UI.Patterns;
    using Core;
    using Core.Matchmaking;
    using Core.Shared.GameLogic.Aspects;
    using Core.Shared.GameLogic.Aspects.Configs;
    using Core.Shared.GameLogic.GameObjects;
    using static Core.SharedSingletons;
    using Core.UI.SlotsElements;
    using UnityEngine;

    public class ReinforcementController : MonoBehaviour
    {
        private List<UIReinforcementButton> reinforcementButtons = new List<UIReinforcementButton>();

        /// <summary>
        /// Passing no unit, or a unit without an active IEquipmentAspect, clears the old buttons
        /// and creates none.
        /// </summary>
        public void CreateAndInitializeReinforcmentButtons(Func<RectTransform> getNextEmptySlot, IGameObject unitObject = null)
        {
            if (reinforcementButtons != null)
            {
                foreach (var newReinforcementButton in reinforcementButtons)
                {
                    Destroy(newReinforcementButton.gameObject);
                }

                reinforcementButtons.Clear();
            }

            var reinforcementAspect = unitObject?.GetActiveAspect<IEquipmentAspect>();
            if (reinforcementAspect == null)
            {
                return;
            }
            
            InitReinforcements(getNextEmptySlot, reinforcementAspect.GetReinforcements());
        }

        private void InitReinforcements(Func<RectTransform> getNextEmptySlot, GameObjectConfig[] newReinforcements)
        {
            for (int i = 0; i < newReinforcements.Length; i++)
            {
                // A null config is logged and skipped before a slot is requested, so it does not
                // use up a slot.
                if (newReinforcements[i] == null)
                {
                    Core.Debug.LogErrorUI("NULL REINFORCEMENT CONFIG");
                    continue;
                }
                // Each call is expected to hand out a fresh slot; the button's SlotButtonElement
                // is read from the slot's parent.
                RectTransform newSlot = getNextEmptySlot.Invoke();

                var newReinforcementButton = SingletonMonobehaviour<UI.Common.UIBattleManager>.Instance.ButtonFactory.GetReinforcementButton(newReinforcements[i].playFabId);
                newSlot.AddInChildren<UIReinforcementButton>(newReinforcementButton);
                reinforcementButtons.Add(newReinforcementButton);

                SlotButtonElement buttonSlot = newSlot.parent.GetComponent<SlotButtonElement>();
                if (GameTypeHandler.CurrentGame.GetCurrentGameMatchType().Equals(MatchType.WaterDefence))
                {
                    var totalConfig = Core.Client.Game.Data.ModeData.TotalConfig;
                    if (totalConfig.ContainsInConfigs(newReinforcements[i].PlayFabId, totalConfig.AttackReinforcements))
                    {
                        buttonSlot.Clear();
                        // newReinforcementButton is declared inside the loop, so each handler
                        // toggles the route panel of its own button. The slot is cleared first so
                        // that its earlier bindings are dropped before this one is added.
                        buttonSlot.OnUp += (s) => { newReinforcementButton.ChangeRouteStatus(); };
                        newReinforcementButton.SetSpawnReinforcementButtons(newReinforcements[i].PlayFabId);
                        // Skips the slots-manager registration below, so attack reinforcements
                        // never get the standard reinforcement slot binding.
                        continue;
                    }
                }
                
                Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(buttonSlot, SlotsButtonsType.Reinforcements, newReinforcements[i].playFabId);
            }
        }
    }
}
