/*
 * Pairs a toggle with a localized title whose color follows the toggle. InitWithTitle always
 * starts unchecked, and OnToggleValueChanged keeps the color in step with later changes.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CheckMarkOption : MonoBehaviour
    {
        public Color selectedColor;
        public Color unselectedColor;
        public Toggle checkMarkToggle;
        public Text titleText;

        [UsedImplicitly]
        private void Awake()
        {
            checkMarkToggle.isOn = false;
        }

        public void InitWithTitle(string title)
        {
            checkMarkToggle.isOn = false;
            titleText.text = Localization.Get(title);
            // isOn was just set to false, so this always picks unselectedColor.
            titleText.color = checkMarkToggle.isOn ? selectedColor : unselectedColor;
        }

        public void OnToggleValueChanged()
        {
            titleText.color = checkMarkToggle.isOn ? selectedColor : unselectedColor;
        }

        public bool IsChecked()
        {
            return checkMarkToggle.isOn;
        }
    }
}
