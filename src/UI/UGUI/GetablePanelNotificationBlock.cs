/*
 * Reports whether any configured catalog item counts as new according to
 * PanelsNotificationsHandler.IsNewItem. Unlike the craftable block, it does not toggle per-group
 * icons; groups only feed the overall result.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI
{
    public class GetablePanelNotificationBlock : PanelNotificationBlock
    {
        [SerializeField]
        protected ElementTypes[] elementTypes;

        [SerializeField]
        protected string catalogId = "chests";

        #region public methods
        protected override bool ProcessNotificationLogic()
        {
            bool isNotification = false;

            foreach (var notificationBlockType in elementTypes)
            {
                bool isTypeNotification = false;

                foreach (var typesName in notificationBlockType.typesNames)
                {
                    var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, typesName);
                    // Checks the item id of the looked-up catalog entry, not the configured name.
                    if (PanelsNotificationsHandler.IsNewItem(catalogItem.ItemId))
                    {
                        isTypeNotification = isNotification = true;
                    }    
                }
            }

            return isNotification;
        }
        #endregion
    }
}
