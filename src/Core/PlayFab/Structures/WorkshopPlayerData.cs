/*
 * Serializable workshop state: level, experience and an array of in-production entries, each with
 * item id, catalog name, amount and optional start and ready timestamps stored as long.
 */
using System;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class WorkshopPlayerData
    {
        public int Level;
        public int Experience;
        public InProductionItemInfo[] Progress;

        [Serializable]
        public class InProductionItemInfo
        {
            public string ItemId;
            public string CatalogName;
            public int Amount;
            public long? ReadyTime;
            public long? StartTime;
        }
    }
}
