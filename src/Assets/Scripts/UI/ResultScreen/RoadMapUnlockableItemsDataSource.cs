/*
 * Builds the unlockable item info for one road-map level. It takes the items from
 * UnlockableItemsManager and adds an optional localization key chosen from rules set in the
 * inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using UI.UGUI;
using SolleTia.BackEnd;
using System;
using UI;

namespace Assets.Scripts.UI.ResultScreen
{
	[Serializable]
	public class RoadMapLevelUnlockableItemsInfo
	{
		public int level;
		public string additionalInfoKey;
		public List<GameplayItemInfo> levelUnlockableItems;
	}

	[Serializable]
	public class AdditionalLevelInfo
	{
		public string levelInfo;
		public List<string>requiredItemsId = new List<string>();
	}

	public class RoadMapUnlockableItemsDataSource:MonoBehaviour
	{
		[SerializeField]
		protected List<AdditionalLevelInfo>additionalLevelInfo = new List<AdditionalLevelInfo>();

		public RoadMapLevelUnlockableItemsInfo LevelUnlockableItemsInfo(int level)
		{
			RoadMapLevelUnlockableItemsInfo levelInfo = new RoadMapLevelUnlockableItemsInfo();
			levelInfo.level = level;
			// The manager is asked for level minus one, e.g. road-map level 5 queries items for 4.
			levelInfo.levelUnlockableItems = UnlockableItemsManager.GetAllGameplayItemsForLevel(level - 1);
			levelInfo.additionalInfoKey = AdditionalInfoForItems(levelInfo.levelUnlockableItems);

			return levelInfo;
		}

		#region INTERNAL METHODS

		/// <summary>
		/// The first rule in list order that has any required id among the items wins. With no
		/// match the result is an empty string, which ConfigureAdditionalInfoText treats as no
		/// text.
		/// </summary>
		string AdditionalInfoForItems(List<GameplayItemInfo>items)
		{
			foreach (var info in additionalLevelInfo)
			{
				foreach (var requiredItemId in info.requiredItemsId)
				{
					var requiredItem = items.Find (item => item.itemId == requiredItemId);
					if (requiredItem != null)
					{
						return info.levelInfo;
					}
				}
			}

			return string.Empty;
		}

		#endregion
	}
}
