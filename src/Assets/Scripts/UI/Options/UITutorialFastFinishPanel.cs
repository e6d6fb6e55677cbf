/*
 * Shows a panel only during tutorial states whose action clears the saved lobby and room, updates
 * user info, finishes any running tutorial part and returns to the menu.
 */
namespace Assets.Scripts.UI.Options
{
	using Core;
	using UnityEngine;

	public class UITutorialFastFinishPanel : MonoBehaviour
	{
		void Awake()
		{
			gameObject.SetActive(GameState.AnyTutorialState());
		}

		public void OnTutorialPassed()
		{
			Client.PlayerPrefsHandler.ClearLastGameLobbyId();
			SolleTia.BackEnd.PlayFabUserInfoCtrl.SetLastRoom(string.Empty);
			SolleTia.BackEnd.PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);

			if (global::UI.UGUI.TutorialManager.IsTutorialInProgress())
			{
				global::UI.UGUI.TutorialManager.FinishTutorialPart(false);
			}

			Client.ScenesManager.ExitToMenu();
		}
	}
}
