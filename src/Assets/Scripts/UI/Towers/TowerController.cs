/*
 * Fills a battle UI's empty slots with draggable tower buttons taken from a unit's equipment,
 * after destroying the buttons it created on the previous call. Each selected tower type gets a
 * button from the battle manager's factory, placed into the next empty slot, and that slot is
 * tagged with the tower type.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Towers
{
    public class TowerController
    {
        [NotNull] List<UITowerButton> towerButtons = new List<UITowerButton>();

        public void CreateAndInitializeTower([NotNull] Func<RectTransform> getNextEmptySlot, [CanBeNull] IGameObject unitObject)
        {
            // The old buttons are destroyed and forgotten first, so a call with no unit or no
            // towers leaves no buttons.
            if (towerButtons != null)
            {
                foreach (var towerButton in towerButtons)
                {
                    UnityEngine.Object.Destroy(towerButton.gameObject);
                }

                towerButtons.Clear();
            }

            var equipmentAspect = unitObject == null ? null : unitObject.GetActiveAspect<IEquipmentAspect>();
            if (equipmentAspect == null || equipmentAspect.GetTowers() == null || equipmentAspect.GetTowers()?.Length == 0)
            {
                return;
            }

            var selectedTowers = GetSelectedTowers(equipmentAspect);
            if (selectedTowers != null)
            {
                for (int i = 0; i < selectedTowers.Count; i++)
                {
                    var towerType = selectedTowers[i];

                    // One slot is requested per tower, in the equipment's tower order.
                    RectTransform emptySlot = getNextEmptySlot();

                    UITowerButton towerButton = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory.GetTowerButton(towerType);
                    towerButton.Draggable = true;
                    emptySlot.AddInChildren(towerButton);
                    towerButtons.Add(towerButton);

                    // The slot element is looked up on the parent of the returned slot transform,
                    // not on the slot itself.
                    SlotButtonElement slot = emptySlot.parent.GetComponent<SlotButtonElement>();

                    Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(slot, SlotsButtonsType.Towers, towerType.ToString());
                }
            }
        }

        [NotNull]
        public List<Tower.Type> GetSelectedTowers(IEquipmentAspect equipmentAspect)
        {
            // The array keeps the equipment's length, so a null tower asset leaves its entry null,
            // and that entry is passed on to StringToTowerType unchanged.
            string[] towers = new string[equipmentAspect.GetTowers().Length];
            for (int i = 0; i < equipmentAspect.GetTowers().Length; i++)
            {
                var towerAsset = equipmentAspect.GetTowers()[i];
                if (towerAsset == null)
                {
                    continue;
                }
                towers[i] = towerAsset.playFabId;
            }

            return new List<Tower.Type>(Tower.StringToTowerType(towers));
        }
    }
}
