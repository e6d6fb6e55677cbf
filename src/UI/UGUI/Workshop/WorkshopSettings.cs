/*
 * Serialisable workshop settings. GetSlotsByLevels counts BaseSlots, adds PremiumSlots for premium
 * users, then adds SlotsUnlocked slots for each Levels entry in array order.
 */
using System;

namespace UI.UGUI.Workshop
{
    [Serializable]
    public class WorkshopSettings
    {
        public int Enabled;
        public int BaseSlots;
        public int PremiumSlots;
        public int Videoad;
        public WorkshopLevelInfo[] Levels;

        [Serializable]
        public class WorkshopLevelInfo
        {
            public int Level;
            public int SlotsUnlocked;
            public int Experience;
        }
    }
}
