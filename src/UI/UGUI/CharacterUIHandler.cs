/*
 * A character selection button that counts as unlocked only when the character id is in the
 * player's available list.
 */
using SolleTia;
using SolleTia.BackEnd;
using UI;
using UnityEngine;
using System.Linq;

namespace UI.UGUI{
	public class CharacterUIHandler : UIHandler
	{
		public string characterId;
		[SerializeField]
		private GameObject lobbyCharacterPreview;

		public GameObject LobbyCharacterPreview
		{
			get { return lobbyCharacterPreview; }
		}

		public override string GetUniqueName()
		{
			return characterId;
		}

		public override bool IsUnlockedForEquip()
		{
			return PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId);
		}

		public override int GetUnlockLevel()
		{
			// Unlocked characters report level 0; locked ones report the level at which the next
			// character unlocks.
			return IsUnlockedForEquip() ? 0 : PlayFabCharacterCtrl.NextCharacterUnlockLevel();
		}

		protected override void Awake()
		{
			// unlockLevel is assigned before base.Awake runs, and LevelUnlocked is set after it.
			unlockLevel = GetUnlockLevel();
			base.Awake();

			LevelUnlocked = IsUnlockedForEquip();
		}
	}
}
