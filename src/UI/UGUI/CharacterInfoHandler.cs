/*
 * Holds a character id and a localization key, and returns the localized name cut off at the first
 * dash.
 */
using UnityEngine;

namespace UI.UGUI{
	public class CharacterInfoHandler : MonoBehaviour {

		public string characterId;

		[Header("Temp")]
		public string characterName;

		public string GetCharacterName(){
			var name = Localization.Get(characterName, true);
			// "Name-Title" gives "Name"; with no dash the full text is returned, and a leading
			// dash gives an empty string.
			var dashIndex = name.IndexOf("-");
			if (dashIndex < 0)
				return name;
			return name.Substring(0, dashIndex);
		}
	}

}
