/*
 * Pairs an item id with the inventory class string for its gameplay type.
 */
namespace UI.UGUI
{
	internal struct SelectedItemData
	{
		public string ItemId;
		public string ItemClass;

		public SelectedItemData(string itemId, GameplayItemType itemType)
		{
			ItemId = itemId;
			ItemClass = null;
			// Tower, reinforcement, ability and gun types map to their class strings; any other
			// type leaves ItemClass null.
			switch (itemType)
			{
				case GameplayItemType.TowerType:
					ItemClass = "towers";
					break;
				case GameplayItemType.ReinforcementType:
					ItemClass = "reinforcements";
					break;
				case GameplayItemType.AbilityType:
					ItemClass = "abilities";
					break;
				case GameplayItemType.GunType:
					ItemClass = "guns";
					break;
			}
		}
	}
}
