/*
 * Fills an item info view. SetIcon clears everything under iconPosition, adds the given object as
 * a child at the offset, and prepares its UIHandler for external preview. SetInfo shows the
 * localized title and description.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class PlayerItemInfoHandler : MonoBehaviour
	{
		[SerializeField] private Transform iconPosition;
		[SerializeField] private Text descriptionText;
		[SerializeField] private Text titleText;

		public UIHandler SetIcon(GameObject icon, Vector3 offcet = default(Vector3))
		{
			iconPosition.DestroyAllChilds();
			GameObject newIcon = UIHelper.AddChild(iconPosition, icon);
			var rect = newIcon.GetComponent<RectTransform>();
			rect.anchoredPosition = offcet;
			UIHandler uiHandler = newIcon.GetComponent<UIHandler>();
			if (uiHandler != null)
				uiHandler.ConfigureForExternalPreview();
			// Null when the added icon has no UIHandler.
			return uiHandler;
		}

		public void SetInfo(string title, string description)
		{
			descriptionText.text = Localization.Get(description);
			titleText.text = Localization.Get(title);
		}
	}
}
