/*
 * Builds a lookup from script type to the component on each configured panel, so callers can fetch
 * a panel script by its C# type. The constructor walks the panel lists in order and maps each
 * PanelType to a script type through a fixed switch. It stores whatever GetComponent returns for
 * that type on the panel's GameObject. GetWindow<T> then looks up exactly typeof(T).
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;
using Debug = Core.Debug;

namespace UI.UGUI
{
	public class WindowsContainer
	{
		/// <summary>
		/// Keyed by the exact mapped type, so a request for a base class or interface finds
		/// nothing.
		/// </summary>
		private Dictionary<Type, Component> windows = new Dictionary<Type, Component>();


		/// <summary>
		/// Lists are processed in the order given, and a later entry of the same type replaces an
		/// earlier one. WindowManager passes managedPanels then otherPanels, so otherPanels wins on
		/// a clash.
		/// </summary>
		public WindowsContainer (params List<PanelTypeEntry>[] panelsArray)
		{
			foreach (var panels in panelsArray)
			{
				Initialize(panels);
			}
		}






		public T GetWindow<T>() where T : MonoBehaviour
		{
			Type type = typeof (T);
			if (windows.ContainsKey(type))
			{
				// Cast with as, so a stored null or a mismatched component gives null.
				return windows[type] as T;
			}
			// A missing type is only logged at UI level, and the caller gets null.
			Debug.LogUI("Не найден запрошенный тип окна: " + type);
			return null;
		}

		private void Initialize(List<PanelTypeEntry> allManagedPanels)
		{
			foreach (var panelEntry in allManagedPanels)
			{
				Type type = GetWindowTypeByEntryType(panelEntry.type);
				// Panel types without a mapping are skipped; GetWindowTypeByEntryType has already
				// logged an error for them.
				if (type == null)
				{
					continue;
				}

				if (windows.ContainsKey(type))
				{
					windows[type] = panelEntry.panelGameObject.GetComponent(type);
				}
				else
				{
					windows.Add(type, panelEntry.panelGameObject.GetComponent(type));
				}
			}
		}

		/// <summary>
		/// This switch is the only link from PanelType values to scripts; a new panel type needs a
		/// case here to be reachable. For example, UpgradesPanel is stored under
		/// CharacterUpgradeBlock, so it is fetched with GetWindow&lt;CharacterUpgradeBlock&gt;().
		/// </summary>
		private static Type GetWindowTypeByEntryType(PanelType entry)
		{
			switch (entry)
			{
				case PanelType.ArmoryPanel:
					return typeof(ArmoryPanel);
				case PanelType.ShopPanel:
					return typeof(ShopPanel);
				case PanelType.QuestsPanel:
					return typeof(QuestsPanel);
				case PanelType.CharacterSelectionPanel:
					return typeof(CharacterSelectionPanel);
				case PanelType.LibraryPanel:
					return typeof(LibraryPanel);
				case PanelType.MatchGamePanel:
					return typeof(MatchGamePanel);
				case PanelType.RedeemPanel:
					return typeof(RedeemPanel);
				case PanelType.SettingsPanel:
					return typeof(SettingsPanel);
				case PanelType.UserPanel:
					return typeof(UserPanel);
				case PanelType.StatisticsPanel:
					return typeof(StatisticsPanel);
				case PanelType.SocialboardPanel:
					return typeof(SocialBoardPanel);
				case PanelType.SpectatorPanel:
					return typeof(SpectatorPanel);
				case PanelType.UpgradesPanel:
					return typeof(SolleTia.CharacterUpgrades.UI.CharacterUpgradeBlock);
				case PanelType.LobbyChestPanel:
					return typeof(MatchPanelChestsUIHandler);
				case PanelType.OpenChestPanel:
					return typeof(OpenChestPanel);
				case PanelType.ChooseFriendPanel:
					return typeof(ChooseFriendPanel);
				case PanelType.ChestDetailsPanel:
					return typeof(MatchPanelChestDetailsWindow);
				case PanelType.FriendsOverlayPanel:
					return typeof(FriendsOverlayPanel);
				case PanelType.ChooseChestPanel:
					return typeof(ChooseChestPanel);
				case PanelType.StartDMForestTutorialWindow:
					return typeof(StartDeathMatchForestTutorialWindow);
				case PanelType.MatchButtonsController:
					return typeof(MatchButtonController);
				case PanelType.DailyRewardsPanel:
					return typeof(DailyRewardsPanel);
				case PanelType.StartCapturePointTutorialWindow:
					return typeof(StartCapturePointTutorialWindow);
				case PanelType.StartWaterDefenseTutorialWindow:
					return typeof(StartWaterDefenceTutorialWindow);
				case PanelType.CharactersInfoPanel:
					return typeof(CharacterInfoPanel);
				case PanelType.MinerInfoPanel:
					return typeof(MinerInfoPanel);
				case PanelType.WorkshopPanel:
					return typeof(WorkshopPanel);
				case PanelType.PremiumPopupPanel:
					return typeof(PremiumPopupWindow);
				case PanelType.OffersPopupPanel:
					return typeof(Offers.OffersPopupPanel);
				default:
					Debug.LogErrorUI("Неизвестный тип окна: " + entry);
					return null;
			}
		}

	}

}
