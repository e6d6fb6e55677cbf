/*
 * Holds a chest container's catalog link, costs and opening window, and classifies the container
 * against the server clock as not yet opening, opening, or ready to open.
 */
using System;

namespace SolleTia.BackEnd
{
    public class ChestContainerInfo
    {
        public string containerId;
        public string containerCatalogItemId;
        public int fastOpenCost;
        public int purchaseCost;
        public DateTime startOpeningDate;
        public DateTime endOpeningDate;

        public int openingDuration;
        public TimeSpan OpeningDuration
        {
            get { return new TimeSpan(0, 0, openingDuration); }
        }

        /// <summary>
        /// Both window ends are inclusive, so at exactly endOpeningDate this is true and
        /// ReadyForOpen is still false.
        /// </summary>
        public bool IsOpening()
        {
            return PlayFabCtrl.ServerTime >= startOpeningDate && PlayFabCtrl.ServerTime <= endOpeningDate;
        }

        public bool ReadyForOpen()
        {
            return endOpeningDate < PlayFabCtrl.ServerTime;
        }

        public bool IsClosed()
        {
            return startOpeningDate > PlayFabCtrl.ServerTime;
        }
    }
}
