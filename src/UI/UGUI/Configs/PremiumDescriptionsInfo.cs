/*
 * Asset that stores a list of premium description localization keys, created from the editor asset
 * menu.
 */
using UnityEngine;

namespace UI.UGUI.Configs{
[CreateAssetMenu(fileName = "PremiumDescriptions", menuName = "Configs/UI/PremiumDescriptions")]
public class PremiumDescriptionsInfo : ScriptableObject
{
	[SerializeField] private string[] descriptionKeys;

	public string[] DescriptionKeys {
		get{
			return descriptionKeys;
			}
	}
}
}
