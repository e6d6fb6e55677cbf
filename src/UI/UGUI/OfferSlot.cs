/*
 * Fills an offer view's slots with item pictures and titles, from either backend catalog items or
 * gameplay item infos. It has one big slot, two small slots and an inventory slot. Small-slot
 * calls take the first slot not yet marked Filled, and each fill step sets that flag. When a
 * character picture is created, its render texture creator is kept so OnDestroy can release it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public class OfferSlot : MonoBehaviour
    {
        [SerializeField]
        private OfferSlotData bigSlot;

        [SerializeField]
        private OfferSlotData smallSlot1;

        [SerializeField]
        private OfferSlotData smallSlot2;

        [SerializeField]
        private OfferSlotData inventoryItemSlot;

        [SerializeField]
        private GameObject separatorLine;

        [SerializeField]
        private Vector2 characterScale;

        private CharacterRenderTextureCreator characterRenderTextureCreator;

        public bool Filled
        {
            get
            {
                // Example: the big slot alone makes this true, and so do both small slots
                // together; one small slot alone leaves it false.
                return bigSlot.Filled || (smallSlot1.Filled && smallSlot2.Filled);
            }
        }
        
        public void SetItemInfoIntoBigSlot(CatalogItem catalogItem)
        {
            SetItemInfoIntoSlot(bigSlot, catalogItem);
            separatorLine.SetActive(false);
        }
        
        /// <summary>
        /// Despite the method name, this overload fills inventoryItemSlot, which Filled does not
        /// check.
        /// </summary>
        public void SetItemInfoIntoBigSlot(GameplayItemInfo itemInfo)
        {
            SetItemInfoIntoSlot(inventoryItemSlot, itemInfo);
            separatorLine.SetActive(false);
        }

        public void SetItemInfoIntoSmallSlot(CatalogItem catalogItem)
        {
            // The separator is hidden even when the item turns out to be null.
            separatorLine.SetActive(false);
            if (catalogItem == null)
            {
                Debug.LogError("Catalog item for creating offer view is null!");
                return;
            }
            
            // Slots fill in order smallSlot1, then smallSlot2; a third call finds both filled and
            // drops the item without logging.
            if (!smallSlot1.Filled)
            {
                SetItemInfoIntoSlot(smallSlot1, catalogItem);
                return;
            }

            if (!smallSlot2.Filled)
            {
                SetItemInfoIntoSlot(smallSlot2, catalogItem);
                return;
            }
        }
        
        public void SetItemInfoIntoSmallSlot(GameplayItemInfo itemInfo)
        {
            separatorLine.SetActive(false);
            if (itemInfo == null)
            {
                Debug.LogError("itemInfo for creating offer view is null!");
                return;
            }
            
            if (!smallSlot1.Filled)
            {
                SetItemInfoIntoSlot(smallSlot1, itemInfo);
                return;
            }

            if (!smallSlot2.Filled)
            {
                SetItemInfoIntoSlot(smallSlot2, itemInfo);
                return;
            }
        }
        
        /// <summary>
        /// The created picture becomes the first child of IconHolder, so it draws behind the
        /// holder's other children. The description is written and the slot marked Filled even when
        /// no picture was created.
        /// </summary>
        private void SetItemInfoIntoSlot(OfferSlotData targetSlot, CatalogItem catalogItem)
        {
            var itemPictureGO = UIFactory.CreateItem(
                catalogItem, targetSlot.IconHolder, UIFactory.GraphicType.Offers);
            if (itemPictureGO)
            {
                itemPictureGO.transform.SetAsFirstSibling();
                itemPictureGO.CenterGlow();
                if (catalogItem.IsCharacter())
                {
                    // Only the most recent character picture's creator is kept; an earlier one in
                    // another slot is overwritten and not released by OnDestroy.
                    characterRenderTextureCreator = itemPictureGO.GetComponent<CharacterRenderTextureCreator>();
                    targetSlot.IconHolder.GetComponent<RectTransform>().localScale = characterScale;
                }

                if (catalogItem.IsGun())
                {
                    var weaponUI = itemPictureGO.GetComponentInChildren<WeaponUIHandler>();
                    weaponUI?.ConfigureForExternalPreview();
                }
            }

            UIHelper.SetItemDescription(catalogItem, targetSlot.ItemDescription);
            targetSlot.Filled = true;
        }

        private void SetItemInfoIntoSlot(OfferSlotData targetSlot, GameplayItemInfo itemInfo)
        {
            var buttonGO = GameButtonPrefabs.UpgradableItemIdToButton(itemInfo.itemId);
            // A slot's special holder, when assigned, takes the non-backend item picture instead
            // of the regular icon holder.
            var targetHolder = targetSlot.SpecialIconHolderForNotPlayfabItem != null ? targetSlot.SpecialIconHolderForNotPlayfabItem : targetSlot.IconHolder; 
            var itemPictureGO = UIHelper.AddChild(targetHolder, buttonGO);
            if (itemPictureGO)
            {
                itemPictureGO.transform.SetAsFirstSibling();
                var itemButton = itemPictureGO.GetComponent<UIHandler>();
                itemButton?.ConfigureForExternalPreview();
                // Only a direct child named "glow" is recentred; pictures without one are left as
                // created.
                var glow = itemPictureGO.transform.Find("glow")?.GetComponent<RectTransform>();
                if (glow != null)
                {
                    glow.anchoredPosition = Vector2.zero;
                }
            }

            SetItemDescription(itemInfo, targetSlot.ItemDescription);
            targetSlot.Filled = true;
        }

        private void SetItemDescription(GameplayItemInfo itemInfo, Text targetText)
        {
            targetText.enabled = true;
            targetText.text = itemInfo.GetItemTitle();
        }

        void OnDestroy()
        {
            // Frees the render texture of the last character picture created in this view.
            characterRenderTextureCreator?.Release(); 
        }
    }

    /// <summary>
    /// Serializable per-slot layout set up in the inspector. Filled is hidden there because
    /// OfferSlot sets it at runtime.
    /// </summary>
    [System.Serializable]
    public class OfferSlotData
    {
        [SerializeField]
        public GameObject IconHolder;

        [SerializeField]
        public GameObject SpecialIconHolderForNotPlayfabItem;

        [SerializeField]
        public Text ItemDescription;

        [HideInInspector]
        public bool Filled;
    }
}
