/*
 * Describes one workshop slot for display: its state, slot index and required level, plus the
 * catalog item and values parsed from it when one is given. It builds the item's graphic under a
 * given parent and writes the locked-slot and locked-content messages. The catalog constructor
 * fills ItemInfo, Amount, PartsLimit and IsChipItem. The other constructor leaves the catalog item
 * null, so CatalogName, ItemId and ItemInfo are null. After construction, only HandlerState can
 * change, through the two state setters.
 */
using System.Linq;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UI.UGUI.Workshop;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class WorkshopItemUIInfo
    {
        private CatalogItem catalogItem;

        public WorkshopItemUIInfo(WorkshopHandlerState handlerState, CatalogItem catalogItem, int slotIndex = 0) : this(handlerState, slotIndex)
        {
            this.catalogItem = catalogItem;
            // An item counts as a chip only on an exact, case-sensitive match of its class.
            IsChipItem = catalogItem.ItemClass == "PersonalChip";
            ItemInfo = WorkshopHelper.ParseWorkshopItemInfo(catalogItem);
            PartsLimit = ExtractItemPartsLimit(catalogItem);
            Amount = ItemInfo.Amount;
            // Without a required workshop level, RequiredLevel stays 0.
            if (ItemInfo.RequiredWorkshopLevel.HasValue)
            {
                RequiredLevel = ItemInfo.RequiredWorkshopLevel.Value;
            }
        }

        public WorkshopItemUIInfo(WorkshopHandlerState handlerState, int slotIndex, int requiredLevel = 0) : this(handlerState, slotIndex)
        {
            RequiredLevel = requiredLevel;
        }
        
        private WorkshopItemUIInfo(WorkshopHandlerState handlerState, int slotIndex)
        {
            SlotIndex = slotIndex;
            HandlerState = handlerState;
        }

        public int SlotIndex { get; }
        
        public int RequiredLevel { get; }

        public bool IsChipItem { get; }

        public WorkshopHandlerState HandlerState { get; private set; }
        
        public int Amount { get; }

        public int PartsLimit { get; }

        public string CatalogName
        {
            get { return catalogItem == null ? null : catalogItem.CatalogVersion; }
        }

        public string ItemId
        {
            get { return catalogItem == null ? null : catalogItem.ItemId; }
        }

        public WorkshopItemInfo ItemInfo { get; }
        
        public void SetProducedItemState()
        {
            HandlerState = WorkshopHandlerState.Produced;
        }
        
        public void SetInProductionItemState()
        {
            HandlerState = WorkshopHandlerState.InProduction;
        }

        public void CreateGraphic(GameObject defaultParent)
        {
            CreateGraphicObject(defaultParent);
        }

        public void CreateGraphic(GameObject defaultParent, GameObject characterSpritesParent, out Image sprite)
        {
            sprite = CreateGraphicObject(defaultParent, characterSpritesParent);
        }

        private Image CreateGraphicObject(GameObject parent, GameObject characterSpritesParent = null)
        {
            // Infos without a catalog item build nothing and return null.
            if (catalogItem == null)
            {
                return null;
            }

            GameObject graphicObj;
            string characterId = catalogItem.GetCharacterId();

            if(catalogItem.IsChip()) 
            {
                GameObject characterSprite = GameButtonPrefabs.GetCharacterSprite(characterId);
                // Chip characters go under characterSpritesParent, or under parent when none is
                // given, as with the one-argument CreateGraphic.
                graphicObj = UIHelper.AddChild(characterSpritesParent ?? parent, characterSprite);
                graphicObj.name = characterId;
            }
            else
            {
                graphicObj = UIFactory.CreateItem(catalogItem, parent, UIFactory.GraphicType.Workshop);
            }
            
            graphicObj?.SetImageOnCenter();
            // For chips the Image is looked up by character id, the same id used as the object
            // name above.
            return graphicObj.GetSprite(catalogItem.IsChip() ? characterId : null);
        }

        /// <summary>
        /// Picks one reason, checked in order: an unbought buyable hero for chips, then the parts
        /// limit, otherwise the required level.
        /// </summary>
        public string GetLockedContentText()
        {
            if (catalogItem.IsChip())
            {
                string characterId = catalogItem.GetCharacterId();
                PlayFabCharacterCtrl.CharacterInfo characterInfo = PlayFabCharacterCtrl.CharactersInfo.FirstOrDefault(info => info.id == characterId);
                if (characterInfo != null && characterInfo.IsBuyable && !PlayFabCharacterCtrl.IsAvailableCharacter(characterId))
                {
                    return Localization.Get("workshop_hero_not_purchased", true);
                }
            }

            ItemInstance itemInstance = PlayFabInventoryCtrl.GetItemById(catalogItem.ItemId);

            if (itemInstance.RemainingUses.HasValue)
            {
                int itemCounted = PlayFabWorkshopCtrl.PlayerData.Progress.Sum(item => item.ItemId == catalogItem.ItemId ? item.Amount : 0);
                // Adds the owned uses, the amounts already in workshop progress and this item's
                // batch. Example: 3 owned, 2 in progress and a batch of 1 give 6, which exceeds a
                // limit of 5.
                int? incomingAmount = itemInstance.RemainingUses + itemCounted + ItemInfo.Amount;
                if (incomingAmount > PartsLimit)
                {
                    return Localization.Get("workshop_chips_limit_reached", true);
                }
            }

            return string.Format(Localization.Get("workshop_level_required", true), RequiredLevel);
        }

        public string GetLockedSlotText()
        {
            // Shows one level above RequiredLevel, unlike the content message: RequiredLevel 4
            // reads 5.
            return string.Format(Localization.Get("workshop_level_required", true), RequiredLevel + 1);
        }

        private int ExtractItemPartsLimit(CatalogItem catalogItem)
        {
            return PlayFabInventoryCtrl.GetInventoryItemPartsLimit(catalogItem);
        }
    }
}
