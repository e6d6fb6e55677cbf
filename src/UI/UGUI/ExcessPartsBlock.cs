/*
 * Reports a notification when at least one item in the inventory snapshot has a positive
 * excess-parts count. It stops scanning at the first such item.
 */
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class ExcessPartsBlock : PanelNotificationBlock
    {
        protected override bool ProcessNotificationLogic()
        {
            bool isNotification = false;
            foreach (var item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                try
                {
                    int excessPartsCount = ShopCollectedProductUIHandler.CountExcessParts(item);

                    // Zero or negative counts are skipped.
                    if (excessPartsCount <= 0)
                        continue;

                    isNotification = true;
                    break;
                }
                catch (System.Exception e)
                {
                    // A failure on one item is logged, and the scan continues with the next item.
                    Debug.LogError(e);
                }
            }
            return isNotification;
        }
    }
}
