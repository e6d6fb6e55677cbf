using System;

namespace UI.UGUI
{
    /// <summary>
    /// Summary info for all miners if it ever was bought
    /// Stored in PlayFab Read-only PlayerData objects
    /// refreshTime - must update player`s miner parts
    /// </summary>
    public class MinersPlayerReadonlyData
    {
        public string[] boughtMiners;
        public string activeMinerId;
        public long refreshTime;
        public bool discount;

        /// <summary>
        /// refreshTime holds Java-style epoch milliseconds, converted here to a DateTime.
        /// </summary>
        public DateTime RefreshTime => PlayFabUtilities.ToDateTimeFromJavaMilliseconds(this.refreshTime);
    }
}
