/*
 * Typed form of a catalog item's workshopInfo JSON. ParseWorkshopItemInfo fills it, and
 * TimeSeconds drives the production-state check.
 */
using System;

namespace UI.UGUI.Workshop
{
    [Serializable]
    public class WorkshopItemInfo
    {
        public string Currency;
        public int Price;
        public string InstantCurrency;
        public int InstantPrice;
        public int Amount;
        public int TimeSeconds;
        public int Experience;
        public int? RequiredWorkshopLevel;
    }
}
