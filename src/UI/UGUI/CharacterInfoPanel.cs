/*
 * Fills a hero info window with one character's name, rounded health and speed, signature gun, two
 * abilities, ultimate and passive. Show opens the panel for the selected character. Static events
 * from the characters panel, the upgrade block and the upgrade controller then re-run the fill for
 * a chosen id, or refresh only the stat texts of the remembered id when a characteristic changes.
 * The most recently awakened panel is kept in a static field, so GetCharacterName works without a
 * reference. Subscriptions made in Awake are removed in OnDestroy.
 */
using System.Linq;
using Core.Upgrades;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Представляет окно информации о герое.
    /// </summary>
    public class CharacterInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and not cleared here, so GetCharacterName returns empty only before any
        /// panel has woken, or after that Unity object is destroyed, since Unity's == null is then
        /// true.
        /// </summary>
        private static CharacterInfoPanel instance;

        /// <summary>
        /// Префаб, содержащий все соответствия id героя и его иконки, и соответствия id героя и его имени.
        /// </summary>
        [SerializeField]
        protected AllCharactersInfo infoPrefab;

        /// <summary>
        /// A single icon prefab shown as the passive for every character, unlike the ultimate icon,
        /// which comes from each CharacterInfo.
        /// </summary>
        [SerializeField]
        protected GameObject passivePrefab;

        /// <summary>
        /// Панель окна.
        /// </summary>
        [SerializeField]
        protected GameObject panel;

        /// <summary>
        /// Кнопка, закрывающая окно.
        /// </summary>
        [SerializeField]
        protected GameObject backButton;

        /// <summary>
        /// Основа для рендер текстур героев.
        /// </summary>
        [SerializeField]
        protected RectTransform lobbyModelTempHolder;

        /// <summary>
        /// Текст, представляющий имя текущего героя.
        /// </summary>
        [UsedImplicitly]
        [SerializeField, Header("Dynamic components")]
        protected Text characterName;

        /// <summary>
        /// Текст, представляющий здоровье текущего героя.
        /// </summary>
        [UsedImplicitly]
        [SerializeField]
        protected Text characterHealth;

        /// <summary>
        /// Текст, представляющий скорость передвижения текущего героя.
        /// </summary>
        [UsedImplicitly]
        [SerializeField]
        protected Text characterSpeed;

        [UsedImplicitly]
        [SerializeField, Header("Info handlers")]
        private PlayerItemInfoHandler gunInfoHandler;

        [UsedImplicitly]
        [SerializeField]
        private PlayerItemInfoHandler abilityInfoHandler_1;

        [UsedImplicitly]
        [SerializeField]
        private PlayerItemInfoHandler abilityInfoHandler_2;

        [UsedImplicitly]
        [SerializeField]
        private PlayerItemInfoHandler ultimateInfoHandler;

        [UsedImplicitly]
        [SerializeField]
        private PlayerItemInfoHandler passiveInfoHandler;

        //открытый герой
        private string currentCharacter;
                
        /// <summary>
        /// Получить имя героя его id.
        /// </summary>
        /// <param name="characterId">ID героя</param>
        /// <returns>Имя героя.</returns>
        public static string GetCharacterName(string characterId)
        {
            // A missing panel or a missing info prefab both give an empty string instead of
            // throwing.
            if (instance == null || instance.infoPrefab == null)
            {
                return string.Empty;
            }

            return instance.infoPrefab.GetCharacterName(characterId);
        }

        [UsedImplicitly]
        private void Awake()
        {
            instance = this;

            // Granted-character changes skip the extra assignment that OnCharacterChanged makes;
            // the result is the same, because Refresh assigns currentCharacter itself.
            CharactersPanel.OnGrantedCharacterChanged += RefreshWithCharacter;
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            CharacterUpgradeBlock.OnCharacteristicsChanged += OnCharacteristicsChanged;
            PlayFabUpgradeCharacteristicsCtrl.onSetCharactersUpgrades += OnSetCharactersUpgrades;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            CharactersPanel.OnGrantedCharacterChanged -= RefreshWithCharacter;
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
            CharacterUpgradeBlock.OnCharacteristicsChanged -= OnCharacteristicsChanged;
            PlayFabUpgradeCharacteristicsCtrl.onSetCharactersUpgrades -= OnSetCharactersUpgrades;
        }

        /// <summary>
        /// Отобразить окно информации о герое.
        /// </summary>
        /// <param name="renderTextureCopy">Копия рендер текстуры текущего героя. Передается для последующего уничтожения, в случае, если это требуется.</param>
        public void Show(GameObject renderTextureCopy = null)
        {
            panel.SetActive(true);

            // A null id makes Refresh use EquipmentManager.SelectedCharacterId, so the window
            // opens on the equipped character and replaces any id set earlier by events.
            Refresh(null);

            if (renderTextureCopy != null)
            {
                // The copy becomes a child of lobbyModelTempHolder, so Hide destroys it together
                // with anything else placed there.
                UIHelper.AddChild(lobbyModelTempHolder, renderTextureCopy);
            }
        }
        /// <summary>
        /// Скрыть кнопку возврата в окно выбора героя.
        /// </summary>
        public void HideBackButton()
        {
            if (backButton != null)
            {
                backButton.SetActive(false);
            }
        }
        /// <summary>
        /// Скрыть окно.
        /// </summary>
        public void Hide()
        {
            panel.SetActive(false);
            // Destroys every child of the holder, including the render texture copies added by
            // Show.
            lobbyModelTempHolder.DestroyAllChilds();
        }

        private void OnSetCharactersUpgrades()
        {
            // Redraws with a null id, which means the selected character.
            Refresh();
        }

        private void OnCharacterChanged(string characterId, CharacterState characterState)
        {
            currentCharacter = characterId;
            RefreshWithCharacter(characterId);
        }

        private void OnCharacteristicsChanged(CharacteristicType characteristicType)
        {
            // Any characteristic type redraws both health and speed for the remembered character;
            // the rest of the window stays as it is.
            SetCharacteristicsValues(currentCharacter);
        }

        private void RefreshWithCharacter(string characterId)
        {
            Refresh(characterId);
        }

        private void Refresh(string characterId = null)
        {
            // The id is stored before the lookup, so even an id missing from infoPrefab becomes
            // the target of later OnCharacteristicsChanged updates.
            currentCharacter = characterId ?? EquipmentManager.SelectedCharacterId;

            // Only ids present in infoPrefab redraw the window; an unknown id leaves every text
            // and icon from the previous character in place.
            foreach (var info in infoPrefab.СharactersInfo)
            {
                if (info.CharacterId == currentCharacter)
                {

                    // The name comes through GameplayItemInfo's name key rather than through
                    // CharacterInfo.CharacterName.
                    characterName.text = Localization.Get(
                        GameplayItemInfo.GetCharacterNameKey(currentCharacter));

                    SetCharacteristicsValues(currentCharacter);
                    SetGunInfo(currentCharacter);
                    SetAbilitiesInfo(currentCharacter);
                    SetUltimateInfo(currentCharacter);
                    SetPassiveInfo(currentCharacter);

                    return;
                }
            }
        }

        /// <summary>
        /// Устанавливает значения характеристик выбранного героя.
        /// </summary>
        /// <param name="characterId">ID героя</param>
        private void SetCharacteristicsValues(string characterId)
        {
            // The values are floats rounded to the nearest integer, and Mathf.RoundToInt sends
            // halves to the even neighbour: 120.4 shows 120, 99.5 shows 100 and 98.5 shows 98.
            characterHealth.text = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(characterId, CharacteristicType.Health)).ToString();
            characterSpeed.text = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(characterId, CharacteristicType.Speed)).ToString();
        }

        /// <summary>
        /// Установить информацию об уникальном оружии героя.
        /// </summary>
        /// <param name="characterId">ID героя</param>
        private void SetGunInfo(string characterId)
        {
            // Only the first unique gun is shown; a null or empty array leaves the gun handler
            // showing whatever was set before.
            var uniqueGuns = UniqueItemsManager.UniqueGuns(characterId);
            if (uniqueGuns != null && uniqueGuns.Length > 0)
            {
                string gunId = uniqueGuns[0];

                GameObject gunPrefab = GameButtonPrefabs.WeaponIdToButton(gunId);
                // SetIcon's result is refreshed as a WeaponUIHandler, and its DescriptionUnit then
                // supplies the title and text.
                var gunUIHandler = gunInfoHandler.SetIcon(gunPrefab);
                (gunUIHandler as WeaponUIHandler).Refresh();

                //инфо названия и описания брать из гана
                var descriptionUnit = gunUIHandler.GetComponent<DescriptionUnit>();
                // Without a DescriptionUnit the icon changes, but the title and text stay from the
                // previous character.
                if (descriptionUnit != null)
                {
                    gunInfoHandler.SetInfo(descriptionUnit.Title, descriptionUnit.Text);
                }
            }
        }

        /// <summary>
        /// Установить информацию об уникальных способностях героя.
        /// </summary>
        /// <param name="characterId">ID героя</param>
        private void SetAbilitiesInfo(string characterId)
        {
            var uniqueAbilities = UniqueItemsManager.UniqueAbilities(characterId);
            // The ability slots are filled only when at least two ids exist; with one or none,
            // neither handler changes, and ids after the second are ignored.
            if (uniqueAbilities != null && uniqueAbilities.Length >= 2)
            {
                string abilityId_1 = uniqueAbilities[0];
                SetUniqueAbility(abilityInfoHandler_1, abilityId_1);
                string abilityId_2 = uniqueAbilities[1];
                SetUniqueAbility(abilityInfoHandler_2, abilityId_2);
            }
        }

        /// <summary>
        /// Shared by both ability handlers: it places the ability's button prefab as the icon and
        /// copies the title and text from its DescriptionUnit when it has one.
        /// </summary>
        private void SetUniqueAbility(PlayerItemInfoHandler playerItemHandler, string abilityId)
        {
            GameObject abilityPrefab = GameButtonPrefabs.AbilityIdToButton(abilityId);
            var abilityUIHandler = playerItemHandler.SetIcon(abilityPrefab);

            var descriptionUnit = abilityUIHandler.GetComponent<DescriptionUnit>();
            if (descriptionUnit != null)
            {
                playerItemHandler.SetInfo(descriptionUnit.Title, descriptionUnit.Text);
            }
        }

        /// <summary>
        /// Установить информацию об ульте героя.
        /// </summary>
        /// <param name="characterId">ID героя</param>
        private void SetUltimateInfo(string characterId)
        {
            // The text is set before the lookup, so the fixed title key and the description key
            // update even when no CharacterInfo matches; only the icon depends on the entry.
            ultimateInfoHandler.SetInfo("character_upgrade_ultimate", GameplayItemInfo.GetUltimateDescriptionKey(characterId));

            var characterInfo = infoPrefab.СharactersInfo.FirstOrDefault(info => info.CharacterId == characterId);
            if (characterInfo == null)
                return;

            // The entry's UltimateOffcet is passed along with its prefab.
            ultimateInfoHandler.SetIcon(characterInfo.UltimatePrefab, characterInfo.UltimateOffcet);
        }

        /// <summary>
        /// Установить информацию о пассивном навыке героя.
        /// </summary>
        /// <param name="characterId">ID героя</param>
        private void SetPassiveInfo(string characterId)
        {
            // Follows the same pattern as the ultimate: a fixed title key and a per-character
            // description key, then the shared passivePrefab icon only when the character has an
            // entry.
            passiveInfoHandler.SetInfo("character_upgrade_trait", GameplayItemInfo.GetPassiveDescriptionKey(characterId));
            var characterInfo = infoPrefab.СharactersInfo.FirstOrDefault(info => info.CharacterId == characterId);
            if (characterInfo == null)
                return;

            passiveInfoHandler.SetIcon(passivePrefab);
        }
    }
}
