/*
 * Shows the back of a card with content and an icon for an item. It keeps the objects created for
 * each item instance, so showing that item again reactivates them instead of creating new ones.
 * InitItem activates the objects of the given item and deactivates those of every other cached
 * item. An item not yet cached gets its content and icon built by UIFactory. Content of class
 * "GunPerk" is flagged as a card preview.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public partial class CardBackGraphicHandler : MonoBehaviour
    {
        [SerializeField]
        public Transform contentPos;
        [SerializeField]
        public Transform gunUpgradeContentPos;
        [SerializeField]
        public Transform iconPos;
        [SerializeField]
        public Text label1;
        [SerializeField]
        public CardCountSlider counter;
        [SerializeField]
        public Text label2;

        [SerializeField]
        public GameObject dublicateWindow;
        [SerializeField]
        public Text dublicatePriceLabel;
        [SerializeField]
        public GameObject dublicateSpriteMO;
        [SerializeField]
        public GameObject dublicateSpriteGD;

        /// <summary>
        /// Each cached item maps to its content and icon objects, in that order.
        /// </summary>
        private Dictionary<ItemInstance, List<GameObject>> itemsWithObjects;

        public CardUIHandler.CardBackType CardBackType { get; private set; }

        /// <summary>
        /// The constructor sets up fields before Unity's callbacks; Start then applies scale to the
        /// transform.
        /// </summary>
        public CardBackGraphicHandler()
        {
            scale = Vector3.one;
            itemsWithObjects = new Dictionary<ItemInstance, List<GameObject>>();
        }

        void Start()
        {
            transform.localScale = scale;
        }

        public void SetCardBackType(CardUIHandler.CardBackType backType)
        {
            CardBackType = backType;
        }

        public void InitItem(ItemInstance item)
        {
            bool itemDetected = false;

            foreach (var itemWithObjects in itemsWithObjects)
            {
                // Items are matched with ==, so a different instance with the same data counts as
                // a new item.
                if (itemWithObjects.Key == item)
                {
                    foreach (var itemWithObjectsItems in itemWithObjects.Value)
                    {
                        itemWithObjectsItems.SetActive(true);
                    }
                    itemDetected = true;
                    // continue skips the deactivation loop below for the matching item.
                    continue;
                }

                foreach (var itemWithObjectsItems in itemWithObjects.Value)
                {
                    itemWithObjectsItems.SetActive(false);
                }
            }

            // Objects are created and cached only the first time an item is seen.
            if (!itemDetected)
            {
                var itemcontent = UIFactory.CreateItem(item, contentPos.gameObject, UIFactory.GraphicType.CardContent);
                var itemIcon = UIFactory.CreateItem(item, iconPos.gameObject, UIFactory.GraphicType.CardIcon);

                if (item.ItemClass != null && item.ItemClass == "GunPerk")
                {
                    var gunUpgrade = itemcontent.GetComponent<GunUpgradeUIHandler>();
                    if (gunUpgrade != null)
                    {
                        gunUpgrade.CardPreview = true;
                    }
                }

                itemsWithObjects.Add(item, new List<GameObject>() { itemcontent, itemIcon });
            }
        }
    }
}
