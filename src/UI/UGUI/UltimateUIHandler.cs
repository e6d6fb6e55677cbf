/*
 * Shows a character's localized ultimate description and extracts the character's name from a
 * localized string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class UltimateUIHandler : MonoBehaviour
    {
    	public string characterOwnerId;
    	
    	public Text description;
    	public Image sprite;
    	
    	[Header("Temp")]
    	public string characterNameLocalization;
    	
    	public void Refresh()
    	{
    		// The description key is the localization key followed by "_description".
    		description.text = Localization.Get(characterNameLocalization + "_description");
    	}
    	
    	/// <summary>
    	/// Returns the text before the first hyphen, so "Name - Title" gives "Name " with its
    	/// trailing space. Text without a hyphen is returned whole.
    	/// </summary>
    	public string GetCharacterName()
    	{
    		string localized = Localization.Get(characterNameLocalization);
    		int separatorIndex = localized.IndexOf("-");
    		if (separatorIndex < 0)
    			return localized;
    		return localized.Substring(0, separatorIndex);
    	}
    }
}
