/*
 * Button for one character in the upgrade switcher. Activate sets its picture, shows the upgrade
 * arrow when isHasPoint is true, and makes a click call the given method with the character's
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradeSwitchCharacterElement : MonoBehaviour
    {
        [SerializeField]
        private Image selfImage;

        [SerializeField]
        private GameObject upgradeArrowObject;

        [SerializeField]
        private Button selfButton;


        public void Activate(Sprite characterSprite, string characterName, bool isHasPoint, ChangeCharacter changeCharacterMethod)
        {
            selfImage.sprite = characterSprite;
            upgradeArrowObject.SetActive(isHasPoint);

            selfButton.onClick.AddListener(() => changeCharacterMethod(characterName));
        }
        

        /// <summary>
        /// Callback that receives the character name passed to Activate.
        /// </summary>
        public delegate void ChangeCharacter(string characterName);
    }
}
