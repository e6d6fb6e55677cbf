/*
 * Specializes the item button for weapons, identified by GunId. On Awake it applies the level
 * lock, unlock label and sorting name, then loads the player's gun. It sets the title, spawns perk
 * icons for the first two active perks, shows the back frame for the gun's star quality and
 * renames the object. Selection skips the base overlay logic, and tinting applies to the weapon
 * sprite and the current rank back.
 */
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class WeaponUIHandler : UIHandler
    {
        public Sprite orangeSelectionSprite;
        public Button actionButton;
        public GameObject weaponSprite;
        public GameObject sourceBack;
        public string GunId;
        
        public Transform perkPos1; //Posiciones de la interfaz de Guns
        public Transform perkPos2;

        bool tutorState = false;
        /// <summary>
        /// Also enables or disables this component, which stops its Update, and with it the
        /// countdowns, while false.
        /// </summary>
        public bool TutorialState
        {
            get{ return tutorState; }
            set
            {
                tutorState = value;
                enabled = value;
            }
        }
        
        DescriptionUnit description;

        public RankOption[] ranksOptions;
        private int currentDisplayRank;
        private GameObject mainBack;

        public override string GetUniqueName()
        {
            return GunId;
        }

        /// <summary>
        /// Only the backend state decides; the player level is not checked here.
        /// </summary>
        public override bool IsUnlockedForEquip()
        {
            currentUnlockItemState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(GunId);
            return currentUnlockItemState == UnlockableItemFrontendState.ItemUnlocked;
        }
        
        /// <summary>
        /// base.Awake runs first so the lock label exists before Refresh writes the unlock text.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Refresh();
        }

        protected override void Start()
        {
            base.Start();
            description = GetComponent<DescriptionUnit>();
            // Recomputed after base.Start: external previews always count as unlocked, and others
            // compare the player level with the unlock level.
            LevelUnlocked = _externalPreview || !(PlayFabUserInfoCtrl.currentLevel < GetUnlockLevel());
        }
        
        /// <summary>
        /// Both perk anchors must be assigned.
        /// </summary>
        public void ShowPerks(bool show)
        {
            perkPos1.gameObject.SetActive(show);
            perkPos2.gameObject.SetActive(show);
        }
        
        public void Refresh()
        {
            RefreshGunClass();
            
            var playerGun = PlayFabInventoryGuns.GetGunModelByPrototype(GunId);
            RefreshGunInstance(playerGun);
        }

        public override void ConfigureForExternalPreview()
        {
            base.ConfigureForExternalPreview();

            ShowPerks(false);

            // Resetting the displayed rank keeps UpdateMainBack(0) from returning early, so the
            // lowest rank's back is shown.
            currentDisplayRank = -1;
            UpdateMainBack(0);
        }

        /// <summary>
        /// A negative rank hides the weapon sprite and clears the rank, and the early return then
        /// keeps the current back. The button target is only set when sourceBack is assigned.
        /// </summary>
        public void SetSourceBack()
        {
            UpdateMainBack(-1);
            if(sourceBack != null)
            {
                sourceBack.SetActive(true);
                GetComponent<Button>().targetGraphic = sourceBack.GetComponent<Image>();
            }
            selectionSprite.sprite = orangeSelectionSprite;
        }

        /// <summary>
        /// Index of the back last shown, which ConfigureButtonBackground tints.
        /// </summary>
        private int savedRank = 0;
        /// <summary>
        /// Hides the previous back before showing the new one. Out-of-range ranks are clamped: with
        /// 5 options, quality 7 shows index 4.
        /// </summary>
        private void UpdateMainBack(int rank)
        {
            if(rank < 0)
            {
                if (weaponSprite != null)
                    weaponSprite.SetActive(false);
                currentDisplayRank = -1;
            }

            if (rank == currentDisplayRank || ranksOptions == null || ranksOptions.Length <= 0)
            {
                return;
            }

            if (mainBack != null)
            {
                mainBack.SetActive(false);
            }
            rank = Mathf.Clamp(rank, 0, ranksOptions.Length - 1);
            var option = ranksOptions[rank];
            mainBack = option.backSpriteObj;
            mainBack.SetActive(true);
            mainBack.GetComponent< Image>().sprite = option.backSprite;

            savedRank = rank;
        }

        /// <summary>
        /// The unlock label shows the level after the unlock level, so level 9 shows "10".
        /// </summary>
        private void RefreshGunClass()
        {
            LevelUnlocked = PlayFabUserInfoCtrl.currentLevel >= GetUnlockLevel();
            SetUnlockText((GetUnlockLevel() + 1).ToString());


            SetSortingName();
        }
        
        /// <summary>
        /// Checks only the first id of a single perk under each anchor and destroys that perk's
        /// object when the id is listed.
        /// </summary>
        public void MarkPerksAsRemoved(List<string> perkNames)
        {
            var child = perkPos1.GetComponentInChildren<PerkUIHandler>();
            if (child != null && perkNames.Contains(child.ids[0]))
            {
                child.SetAsRemoved();
                Destroy(child.gameObject);
            }

            child = perkPos2.GetComponentInChildren<PerkUIHandler>();
            if (child != null && perkNames.Contains(child.ids[0]))
            {
                child.SetAsRemoved();
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Fetches the description component here when needed, because Awake calls this before
        /// Start assigns it. The title key is lowercased, so "Gun-Rifle" uses
        /// "glossary_weapon_gun-rifle_label". Without a gun model only the title is set.
        /// </summary>
        private void RefreshGunInstance(Shared.Models.InGameGunModel gunItem)
        {
            if (description == null)
            {
                description = GetComponent<DescriptionUnit>();
            }
            var textLocalization = "glossary_weapon_" + GunId + "_label";
            description.Title = Localization.Get(textLocalization.ToLower());

            if (gunItem == null)
            {
                return;
            }
            if (gunItem.ActivePerks != null && gunItem.ActivePerks.Length > 0)
            {
                for (int i = 0; i < gunItem.ActivePerks.Length; i++)
                {
                    // Expiry is compared with the device's UTC clock. A skipped perk leaves its
                    // slot empty, and later perks do not move up.
                    if (gunItem.ActivePerks[i].expirationDate <= System.DateTime.UtcNow)
                        continue;
                    if (i == 0 && perkPos1 != null)
                    {
                        var newObject = UIHelper.AddChild(perkPos1.gameObject,
                            GameButtonPrefabs.PerkIdToButton(gunItem.ActivePerks[i].Name));
                        if (newObject)
                        {
                            newObject.GetComponent<PerkUIHandler>()
                                .SetExpiration(gunItem.ActivePerks[i].expirationDate);
                        }
                    }

                    if (i == 1 && perkPos2 != null)
                    {
                        var newObject = UIHelper.AddChild(perkPos2.gameObject,
                            GameButtonPrefabs.PerkIdToButton(gunItem.ActivePerks[i].Name));
                        if (newObject)
                        {
                            newObject.GetComponent<PerkUIHandler>()
                                .SetExpiration(gunItem.ActivePerks[i].expirationDate);
                        }
                    }
                }
            }

            int quality = GunVisualCtrl.CalculateStars(gunItem); 
            UpdateMainBack(quality);

            // An unlock level of 12, a gun id of Gun-X and 3 stars give "0012-Gun-X-03".
            name = GetUnlockLevel().ToString("D4") + "-" + gunItem.GunId + "-" + quality.ToString("D2");

        }

        /// <summary>
        /// Looks the catalog up by GunId without its "Gun-" prefix. With no entry it falls back to
        /// the base lookup on the full id, then to unlockLevel.
        /// </summary>
        public override int GetUnlockLevel()
        {
            var newGunId = GunId.Replace("Gun-", string.Empty);
            var playerItem = UnlockableItemsManager.GamePlayItemInfoWithId(newGunId);
            if (playerItem == null)
            {
                var name = GetUniqueName();
                playerItem = UnlockableItemsManager.GamePlayItemInfoWithId(name.Replace("Gun-", string.Empty));
            }
            if (playerItem != null)
            {
                return ((playerItem.itemType != GameplayItemType.CharacterType) ? playerItem.requiredLevel : unlockLevel);
            }
            else
            {
                return base.GetUnlockLevel();
            }
        }

        public void ShowAsInventoryPreview()
        {

            var listOfPerks = GetComponentsInChildren<PerkUIHandler>();

            if (listOfPerks != null)
            {
                foreach (var child in listOfPerks)
                {
                    // Each perk gets the same fixed offset. GetComponentsInChildren returns an
                    // empty array rather than null when nothing is found.
                    child.ShowInventoryExpiration(new Vector3(-120, -95));
                }
            }
        }

        /// <summary>
        /// Unlike the base setter, this never touches the unlock overlay or the background.
        /// </summary>
        public override bool Selection
        {
            get { return _selection; }
            set
            {
                _selection = value;
                if (selectionSprite != null)
                {
                    selectionSprite.gameObject.SetActive(value);
                }
                else
                {
                    InitSelection();
                }
            }
        }

        /// <summary>
        /// Tints the weapon sprite instead of the base sprite. It stays bright unless the gun is
        /// only available to buy or still level-locked. The back of the saved rank and the
        /// selection sprite take the same colour.
        /// </summary>
        protected override void ConfigureButtonBackground()
        {
            if (weaponSprite == null)
                return;

            var unlockState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(GunId);
            var weaponEnabled = unlockState != UnlockableItemFrontendState.ItemAvailableToBuy && LevelUnlocked;
            var image = weaponSprite.GetComponent<Image>();

            image.color = _preview || _externalPreview || weaponEnabled
                ? enabledColor
                : disabledColor;

            if (selectionSprite != null)
            {
                selectionSprite.color = image.color;
            }

            if (ranksOptions == null || savedRank >= ranksOptions.Length)
                return;
            var subWeaponSprite = ranksOptions[savedRank].backSpriteObj;
            var imageSub = subWeaponSprite.GetComponent<Image>();
            if (imageSub != null)
                imageSub.color = image.color;
        }

        /// <summary>
        /// One rank's back frame: the object to activate and the sprite to put on its Image.
        /// </summary>
        [Serializable]
        public struct RankOption
        {
            public GameObject backSpriteObj;
            public Sprite backSprite;
            
        }
    }
}
