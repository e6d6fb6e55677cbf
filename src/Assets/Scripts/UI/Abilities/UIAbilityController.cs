/*
 * Rebuilds a unit's battle buttons for its regular skills, ultimate and consumables. Each rebuild
 * first destroys the buttons made last time. It then asks the battle manager's button factory for
 * new ones, parents each into its inspector holder and registers that holder with the slots
 * manager under the matching slot type. The one-argument overload reads the three lists from the
 * unit's equipment aspect.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core;
using static Core.Client;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using static Core.SharedSingletons;
using Core.UI.SlotsElements;
using UnityEngine;

namespace Assets.Scripts.UI.Abilities
{
	/// <summary>
	/// TeachHelp: отображение способностей поставленных в бой.
	/// </summary>
	public class UIAbilityController : MonoBehaviour
	{
		/// <summary>
		/// Holder i receives skill i; holders past the skill count are hidden.
		/// </summary>
		[SerializeField] private RectTransform[] abilitiesHolder;
		[SerializeField] private RectTransform ultimateAbility;
		[SerializeField] private RectTransform[] consumableItemHolders;

		/// <summary>
		/// Buttons this controller owns and destroys on the next rebuild.
		/// </summary>
		private List<UIAbilityButton> createdButtons = new List<UIAbilityButton>();

		/// <summary>
		/// Создание кнопок для юнита (способности, ульта, предметы).
		/// </summary>
		public void RecreateAbilityButtons(IGameObject unitObject)
		{
			var equipment = unitObject == null ? null : unitObject.GetActiveAspect<IEquipmentAspect>();
			RecreateAbilityButtons(unitObject, equipment?.GetCurrentSkill(), equipment?.GetUltimate(), equipment?.GetConsumables());
		}

		public void RecreateAbilityButtons(IGameObject unitObject, SkillConfig[] skills, SkillConfig ultimateObj, SkillConfig[] consumables)
		{
			// Clearing comes first, so a null unit leaves the panel empty.
			Clear();

			if (unitObject == null) return;

			//обычные способности
			if (skills != null)
			{
				for (int i = 0; i < skills.Length; i++)
				{
					// A null skill is skipped but keeps its index: skills [A, null, C] with four
					// holders fill holders 0 and 2, leave holder 1 active but empty, and hide
					// holder 3.
					if (skills[i] == null)
					{
						Core.Debug.LogErrorUI($"Find null skill in equpment aspect. User: {unitObject.UserId}");
						continue;
					}

					// Skills beyond the holder count are logged and dropped.
					if (abilitiesHolder.Length <= i)
					{
						Core.Debug.LogErrorUI($"UIAbilityController: You need more ability holders!");
						continue;
					}

					var abilityButton = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory.GetAbilityButton(skills[i], unitObject);
					createdButtons.Add(abilityButton);
					// Passing false keeps the button's local layout relative to the holder instead
					// of its world position.
					abilityButton.transform.SetParent(abilitiesHolder[i],false);
					
					SlotButtonElement holder = abilitiesHolder[i].gameObject.GetComponent<SlotButtonElement>();
					Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(holder, SlotsButtonsType.Abilities, skills[i].playFabId);
				}
				for (int i = 0; i < abilitiesHolder.Length; i++)
				{
					abilitiesHolder[i].gameObject.SetActive(i < skills.Length);
				}
			}

			//ультимат
			var ultimate = ultimateObj == null ? null : ultimateObj.playFabId;
			if (!string.IsNullOrEmpty(ultimate))
			{
				// The ultimate config is fetched again from the configs container by its id.
				var ultSkillConfigClient = ConfigsContainer.GetConfig<SkillConfig>(ultimate);
				
				var ultimateButton = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory.GetUltimateButton(ultSkillConfigClient, unitObject);
					
				createdButtons.Add(ultimateButton);
				ultimateButton.transform.SetParent(ultimateAbility,false);
				var slotHolder = ultimateAbility.GetComponent<SlotButtonElement>();
				slotHolder.SetElementName(ultimate);
				Core.Client.Game.UI.SlotsElementsManager.SetUltimateButton(slotHolder);
			}

			//предметы
			if (consumables != null)
			{
				for (int i = 0; i < consumables.Length; i++)
				{
					if (consumables[i] == null)
					{
						Core.Debug.LogUI("consumables[i] null");
						continue;
					}

					// Unlike skill holders, consumable holders are never hidden here.
					if (consumableItemHolders.Length <= i)
					{
						Core.Debug.LogErrorUI($"UIAbilityController: You need more consumable holders!");
						continue;
					}

					var button = SingletonMonobehaviour<UIBattleManager>.Instance.ButtonFactory.GetConsumableItemButton(consumables[i], unitObject);
					createdButtons.Add(button);
					
					button.transform.SetParent(consumableItemHolders[i],false);
					
					SlotButtonElement slotHolder = consumableItemHolders[i].GetComponent<SlotButtonElement>();
					Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(slotHolder, SlotsButtonsType.Consumables, consumables[i].playFabId);
				}
			}
		}

		private void Clear()
		{
			if (createdButtons != null && createdButtons.Count > 0)
			{
				for (int i = 0; i < createdButtons.Count; i++)
				{
					// Only the button objects are destroyed; the list is then emptied so the next
					// rebuild starts fresh.
					Destroy(createdButtons[i].gameObject);
				}
				createdButtons.Clear();
			}
		}
	}
}
