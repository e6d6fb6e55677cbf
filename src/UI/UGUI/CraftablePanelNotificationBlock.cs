/*
 * Lights one icon per configured element group when any catalog item in that group is ready to be
 * crafted. It returns whether any group lit. Each name is looked up in the catalog named by
 * catalogId and checked through a fresh ShopCollectedProductUIHandler.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI
{
    public class CraftablePanelNotificationBlock : PanelNotificationBlock
    {
        [SerializeField]
        protected ElementTypes[] elementTypes;

        [SerializeField]
        protected string catalogId = "chests";

        #region public methods
        protected override bool ProcessNotificationLogic()
        {
            bool isNotification = false;
            var shopHandler = new ShopCollectedProductUIHandler();
            foreach (var notificationBlockType in elementTypes)
            {
                bool isTypeNotification = false;

                foreach (var typesName in notificationBlockType.typesNames)
                {
                    CatalogItem catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(catalogId, typesName);
                    if (shopHandler.IsPlayerHasItemToReadyForCreation(catalogItem))
                    {
                        // Sets both the group flag and the overall flag. The loop does not stop
                        // early, so every name is still looked up.
                        isTypeNotification = isNotification = true;
                    }
                }

                // Written on every pass, so a group's icon switches off again once nothing in it
                // is ready.
                notificationBlockType.notificationIconObject.SetActive(isTypeNotification);
            }

            return isNotification;  
        }
        #endregion
    }

    /// <summary>
    /// One notification group: an icon and the catalog item names that can switch it on.
    /// </summary>
    [System.Serializable]
    public class ElementTypes
    {
        public string name;
        public GameObject notificationIconObject;
        public string[] typesNames;
    }
}
