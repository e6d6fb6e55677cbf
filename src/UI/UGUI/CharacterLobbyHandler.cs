/*
 * Shows one character's tile in the character list: its sprite, a grayscale shader flag, a level
 * lock, a price and two badges. The character id comes in through InitializeHandler, which builds
 * the sprite and gives it its own material copy so that grayscale changes on one tile leave the
 * others alone. Refresh works out every visual from backend state: owned characters, the free
 * rotation list, purchasable item info, chips and the player level. In the GrantNewCharacter state
 * it instead shows the tile as an unlocked preview with no price.
 */
using System.Linq;
using JetBrains.Annotations;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CharacterLobbyHandler : MonoBehaviour
    {
        [Space] [UsedImplicitly] [SerializeField]
        private GameObject characterSpriteHolder;

        [UsedImplicitly] [SerializeField] private GameObject selectionSprite;
        [UsedImplicitly] [SerializeField] public GameObject priceHolder;
        [UsedImplicitly] [SerializeField] public Text realPriceText;
        [UsedImplicitly] [SerializeField] public Text moneyPriceText;
        [UsedImplicitly] [SerializeField] public GameObject playerHasChipsNotification;
        [UsedImplicitly] [SerializeField] public Image moneySprite;
        [UsedImplicitly] [SerializeField] private GameObject levelLock;
        [UsedImplicitly] [SerializeField] private Text levelLockText;

        private Image characterSprite;
        /// <summary>
        /// Set once the sprite material has been cloned, so later calls reuse the copy instead of
        /// cloning again.
        /// </summary>
        private bool materialIsCloned;

        /// <summary>
        /// Optional free-rotation badge; Refresh uses a null-conditional call, so the tile still
        /// works when the badge is not assigned.
        /// </summary>
        [SerializeField] private GameObject freeCharactersObject;
        
        /// <summary>
        /// Worked out again on every read from the owned-character list, so it always reflects the
        /// latest inventory.
        /// </summary>
        public bool Unlocked => IsUnlockedForEquip();
        public string CharacterId { get; private set; }

        /// <summary>
        /// CreateGraphic must run before PrepareGrayScaleMaterials, because the clone reads
        /// characterSprite.material.
        /// </summary>
        public void InitializeHandler(string characterId)
        {
            CharacterId = characterId;

            CreateGraphic();
            PrepareGrayScaleMaterials();
        }

        public void Select(bool value)
        {
            selectionSprite.SetActiveSafe(value);
        }

        /// <summary>
        /// The badge needs all three conditions: the character is owned, it has chips, and the
        /// player level is at least 2. For example, a player at level 1 never sees it.
        /// </summary>
        public void RefreshPlayerHasChipsNotification()
        {
            var isAvailableCharacter = PlayFabCharacterCtrl.AvaileableCharacters.Contains(CharacterId);
            var hasAnyChips = PlayFabUpgradeCharacteristicsCtrl.Instance.HasAnyChips(CharacterId);
            var summonersLevel = PlayFabUserInfoCtrl.currentLevel;
            var canShowNotification = summonersLevel >= 2;
            playerHasChipsNotification?.SetActive(isAvailableCharacter && hasAnyChips && canShowNotification);
        }

        /// <summary>
        /// In grant mode the tile previews the character as unlocked and hides the price, skipping
        /// the badge updates.
        /// </summary>
        public void Refresh(CharactersPanelState state)
        {
            if (state == CharactersPanelState.GrantNewCharacter)
            {
                SetPreviewState();
                return;
            }

            SetUnlockedStatus(Unlocked);
            ShowPrice();
            RefreshPlayerHasChipsNotification();
            // The badge shows only for characters that are not owned but are in the current free
            // rotation.
            freeCharactersObject?.SetActive(!Unlocked && PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(CharacterId));
        }

        private void SetPreviewState()
        {
            SetUnlockedStatus(true);
            priceHolder.SetActive(false);
        }

        private bool IsUnlockedForEquip()
        {
            return PlayFabCharacterCtrl.AvaileableCharacters.Contains(CharacterId);
        }

        /// <summary>
        /// The shader flag is 1 (grayscale) only for a locked character that is not in rotation.
        /// The level lock appears only when a character is both locked and not purchasable, and its
        /// text is one more than NextCharacterUnlockLevel().
        /// </summary>
        private void SetUnlockedStatus(bool unlocked)
        {
            PrepareGrayScaleMaterials();
            var value = unlocked ? 0 : 1;
            if (PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(CharacterId))
                value = 0;
            characterSprite.material.SetFloat("_IsGrayscale", value);

            var isPurchasable = PurchasableItemsManager.IsPurchasableItem(CharacterId);
            var showLevelLock = !unlocked && !isPurchasable;
            if (levelLock)
                levelLock.SetActive(showLevelLock);
            if (showLevelLock && levelLockText)
                levelLockText.text = (PlayFabCharacterCtrl.NextCharacterUnlockLevel() + 1).ToString();
        }

        /// <summary>
        /// Image materials are shared by default, so changing _IsGrayscale on the shared one would
        /// tint every tile; each handler makes one private copy instead.
        /// </summary>
        private void PrepareGrayScaleMaterials()
        {
            if (materialIsCloned)
            {
                return;
            }

            var grayMaterial = Instantiate(characterSprite.material);
            characterSprite.material = grayMaterial;
            materialIsCloned = true;
        }

        /// <summary>
        /// Owned characters hide the price. Otherwise the holder's visibility follows the
        /// purchasable flag, and a real-money price shows the text alone, while a currency price
        /// shows its text with the currency sprite.
        /// </summary>
        private void ShowPrice()
        {
            if (IsUnlockedForEquip())
            {
                priceHolder.SetActive(false);
                return;
            }

            var isPurchasable = PurchasableItemsManager.IsPurchasableItem(CharacterId);

            priceHolder.SetActive(isPurchasable);

            if (!isPurchasable)
                return;

            var item = PurchasableItemsManager.GetPurchasableItemInfo(CharacterId);
            // If no item info comes back, the holder stays visible with whatever texts it already
            // had.
            if (item != null)
            {
                if (item.Currency.IsRealMoney())
                {
                    realPriceText.enabled = true;
                    moneyPriceText.enabled = false;
                    moneySprite.enabled = false;
                    realPriceText.text = item.GetPriceLocalizedString();
                }
                else
                {
                    realPriceText.enabled = false;
                    moneyPriceText.enabled = true;
                    moneySprite.enabled = true;
                    moneyPriceText.text = item.GetPriceLocalizedString();
                }
            }
        }

        /// <summary>
        /// Instantiates the character's sprite prefab under the holder, stretches it to fill, and
        /// keeps its Image for the material work.
        /// </summary>
        private void CreateGraphic()
        {
            var rightSpritePrefab = GameButtonPrefabs.GetCharacterSprite(CharacterId);
            var status = UIHelper.AddChild(characterSpriteHolder, rightSpritePrefab);
            status.SetStretchAnchors();
            characterSprite = status.GetComponent<Image>();
        }
    }
}
