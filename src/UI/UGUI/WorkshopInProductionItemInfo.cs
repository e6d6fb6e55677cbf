/*
 * Bundles a slot's UI handler, its display info and the server's in-production record for
 * RefreshInProductionHandlerInfo.
 */
using Core.PlayFab.Structures;

namespace UI.UGUI
{
    public class WorkshopInProductionItemInfo
    {
        public WorkshopItemUIHandler ItemHandler;

        public WorkshopItemUIInfo ItemUIInfo;

        public WorkshopPlayerData.InProductionItemInfo InProductionItemInfo;
    }
}
