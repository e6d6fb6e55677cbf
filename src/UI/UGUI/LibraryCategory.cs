/*
 * A selectable category entry in a library list. The Selection setter recolors the label, SetName
 * fills the label and the object name from localization, and clicks are forwarded to LibraryPanel.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class LibraryCategory : MonoBehaviour
	{
		public Color unselectedColor;
		public Color selectedColor;
		public Text nameLabel;

		private bool selection;

		public bool Selection
		{
			get { return selection; }
			set
			{
				selection = value;
				nameLabel.color = value ? selectedColor : unselectedColor;
			}
		}

		public void SetName(string name, string sortingName)
		{
			// The GameObject name is sortingName when one is given, otherwise the localized name,
			// so it can differ from the displayed label text.
			gameObject.name = string.IsNullOrEmpty(sortingName) ? Localization.Get(name, true) : sortingName;
			nameLabel.text = Localization.Get(name, true);
		}

		public void OnClickCategory()
		{
			LibraryPanel.OnClicCategory(this);
		}
	}
}
