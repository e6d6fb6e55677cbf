/*
 * Reorders character lobby entries under a root object. Owned characters come first by id, then
 * characters in the hero rotation. Among the rest, non-buyable characters come before buyable
 * ones, and buyable characters are ordered by their purchase price and currency.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public static class _CharacterUIExtensions
	{
		public static void SortCharacterUIHandlers(this GameObject root)
        {
			// Inactive children are included. A null root, or fewer than two entries, leaves the
			// order unchanged.
			var childes = root?.GetComponentsInChildren<CharacterLobbyHandler>(true);
			if(childes == null || childes.Length <= 1) return;
			var sortList = new List<CharacterLobbyHandler>(childes);
			sortList.Sort(GetCharacterUiHandlerGetSort);
			for (int i = 0; i < sortList.Count; i++)
			{
				// Each entry's sibling index becomes its position in the sorted list.
				sortList[i].transform.SetSiblingIndex(i);
			}
		}

        static int GetCharacterUiHandlerGetSort(CharacterLobbyHandler char1, CharacterLobbyHandler char2)
        {
			var char1Available = PlayFabCharacterCtrl.IsAvailableCharacter(char1.CharacterId);
			var char2Available = PlayFabCharacterCtrl.IsAvailableCharacter(char2.CharacterId);
			if(char1Available && char2Available) return string.CompareOrdinal(char1.CharacterId, char2.CharacterId);
			if(char1Available) return -1;
			if(char2Available) return 1;

			var char1InRot = PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(char1.CharacterId);
			var char2InRot = PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(char2.CharacterId);
			// This step runs only when neither character is owned; those in the rotation sort
			// first.
			if(char1InRot != char2InRot) return char1InRot ? -1 : 1;

			var char1Info = PlayFabCharacterCtrl.GetCharacterInfo(char1.CharacterId);
			var char2Info = PlayFabCharacterCtrl.GetCharacterInfo(char2.CharacterId);

			if (char1Info.IsBuyable && char2Info.IsBuyable)
			{
				var char1PurchaseInfo = PurchasableItemsManager.GetPurchasableItemInfo(char1.CharacterId);
				var char2PurchaseInfo = PurchasableItemsManager.GetPurchasableItemInfo(char2.CharacterId);
				return GetPurchasableItemSort(char1PurchaseInfo, char2PurchaseInfo, string.CompareOrdinal(char1.CharacterId, char2.CharacterId));
			}
			// Buyable characters sort after non-buyable ones. Two non-buyable characters fall back
			// to ordinal id order.
			if (char1Info.IsBuyable) return 1;
			if (char2Info.IsBuyable) return -1;
            return string.CompareOrdinal(char1.CharacterId, char2.CharacterId); ;
		}

        /// <summary>
        /// Items with no purchase info sort first. Same currency, or both real money, compares by
        /// price. Soft currency sorts before real money, and two soft currencies compare by name.
        /// defaulSort, the id comparison, breaks ties.
        /// </summary>
        static int GetPurchasableItemSort(PurchasableItemInfo item1, PurchasableItemInfo item2, int defaulSort)
        {
			if (item1 == null && item2 == null)
				return defaulSort;
            if (item1 == null) return -1;
            if (item2 == null) return 1;
			if (item1.Currency == null && item2.Currency == null)
				return defaulSort;
			var item1IsRealMoney = item1.Currency.IsRealMoney();
			var item2IsRealMoney = item2.Currency.IsRealMoney();
            if (item1IsRealMoney && item2IsRealMoney || item1.Currency == item2.Currency)
            {
				if (item1.Price == item2.Price) return defaulSort;
                return item1.Price.CompareTo(item2.Price);
			}
            if (item1IsRealMoney) return 1;
            if (item2IsRealMoney) return -1;
            return string.CompareOrdinal(item1.Currency, item2.Currency);
		}
	}
	}
