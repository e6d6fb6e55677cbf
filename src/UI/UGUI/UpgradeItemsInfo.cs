using System.Collections.Generic;

namespace UI.UGUI
{
    /// <summary>
    /// Upgrade settings of one item (or of a type's "common" block) from title data, one entry per
    /// level.
    /// </summary>
    public struct UpgradeItemsInfo
    {
        public List<int> Durations;
        public List<int> CostScrap;
        public List<int> CostMoneyForImmediateUpgrade;
        public List<int> Level;
    }
}
