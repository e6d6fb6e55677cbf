/*
 * Ends any running tutorial part when the scene loads and, for players below maxLevel, shows the
 * assigned tutorial window and raises a static flag for the loading UI. ExitToMenu does nothing
 * while a window object is assigned; otherwise it loads the tutorial scene for low-level players
 * when loadSchematic is set, or returns to the menu.
 */
using UnityEngine;
using UI.UGUI;
using static Core.Client;
using Core.ScenesLoading;
using SolleTia.BackEnd;

namespace ClientSideTutorials.Scripts.ETC
{
	public class MenuExiter : MonoBehaviour
	{
		[SerializeField]
		private bool loadSchematic;

		[SerializeField]
		private GameObject showTutorialWindowObject;

		[SerializeField]
		private SceneType tutorialSceneType;

		[SerializeField]
		private int maxLevel = 1;

		public static bool ForbidToRebuildLoadingUI { get; private set; }

		private void Awake()
		{
			if (GameState.AnyTutorialState() && TutorialManager.IsTutorialInProgress())
			{
				TutorialManager.FinishTutorialPart(false);
			}

			if (showTutorialWindowObject != null && PlayFabUserInfoCtrl.currentLevel < maxLevel)
			{
				showTutorialWindowObject.gameObject.SetActive(true);
				ForbidToRebuildLoadingUI = true;
			}
		}

		public void ExitToMenu()
		{
			if (showTutorialWindowObject != null) return;

			if (loadSchematic && PlayFabUserInfoCtrl.currentLevel < maxLevel)
			{
				ScenesManager.LoadScene(tutorialSceneType);
				return;
			}

			ScenesManager.ExitToMenu();
		}

		/// <summary>
		/// Only this clears the static flag, so it stays raised for as long as the object that set
		/// it exists.
		/// </summary>
		private void OnDestroy()
		{
			ForbidToRebuildLoadingUI = false;
		}
	}
}
