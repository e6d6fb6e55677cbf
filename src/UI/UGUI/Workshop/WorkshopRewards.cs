/*
 * Serialisable reward data: produced items, plus per-level rewards that list detail and money
 * counts and extra items. Each item is named by catalog, id and amount.
 */
using System;

namespace UI.UGUI.Workshop
{
    [Serializable]
    public class WorkshopRewards
    {
        public ProducedItem[] ProducedItems;
        public RewardedItemsForLevel[] RewardedItems;
        
        [Serializable]
        public class RewardedItemsForLevel
        {
            public int Level;
            public int Details;
            public int Money;
            public ProducedItem[] Items;
        }

        [Serializable]
        public class ProducedItem
        {
            public string ItemId;
            public string CatalogName;
            public int Amount;
        }
    }
}
