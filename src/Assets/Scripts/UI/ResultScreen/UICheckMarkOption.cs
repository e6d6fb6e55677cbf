/*
 * A toggle option with a localized title whose color follows the check state. It starts unchecked
 * both in Awake and in InitWithTitle, and OnToggleValueChanged recolors the title from the toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UICheckMarkOption : MonoBehaviour
	{
		public Color selectedColor;
		public Color unselectedColor;

		public Toggle checkMarkToggle;
		public Text titleLabel;

		public void InitWithTitle(string title)
		{
			this.checkMarkToggle.isOn = false;
			this.titleLabel.text = Localization.Get(title);
            // isOn was just set to false, so this always applies unselectedColor.
            this.titleLabel.color = this.checkMarkToggle.isOn ? this.selectedColor : this.unselectedColor;
        }

		public void OnToggleValueChanged()
		{
			this.titleLabel.color = this.checkMarkToggle.isOn ? this.selectedColor : this.unselectedColor;
		}

		public bool IsChecked()
		{
			return this.checkMarkToggle.isOn;
		}

		private void Awake()
		{
			this.checkMarkToggle.isOn = false;
		}
	}
}
