/*
 * Shows one localized line of premium description text from its localization key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
public class PremiumDescriptionElement : MonoBehaviour
{
	[SerializeField] private Text description;

	public void SetDescription(string localizationKey)
	{
		description.text = Localization.Get(localizationKey);
	}
}
}
