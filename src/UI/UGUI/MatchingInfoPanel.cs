/*
 * Shows matching progress for the panel. While enabled, Update fills the ProgresSprites groups one
 * after another over 90 seconds of unscaled time, counted from OnEnable. Each map in progressMaps
 * is drawn in grayscale until the player's level reaches its unlockLevel. Status text and player
 * counting are handed on to MatchingPanelInfoSetter.
 */
using Core;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class MatchingInfoPanel : MonoBehaviour
	{
		[Serializable]
		public class ProgresSprites
		{
			public List<Image> sprites = new List<Image>();

			public void SetProgress(float value)
			{
				foreach (var item in sprites)
				{
					item.fillAmount = value;
				}
			}
		}

		[Serializable]
		public class ProgressMap
		{
			public Image sprite;
			public int unlockLevel;
		}

		[SerializeField]
		private Button disconnectButton;

		public void EnableDisconnectButton(bool value)
		{
			disconnectButton.interactable = value;
		}

		public List<ProgresSprites> progresSprites = new List<ProgresSprites>();
		public List<ProgressMap> progressMaps = new List<ProgressMap>();

		private float _startTime;

		public void SetMatchingInfo(string text, bool animateDots)
		{
			matchingPanelInfoSetter.SetInfo(text, animateDots);
		}

		public void StartPlayersCounting()
		{
			matchingPanelInfoSetter.StartPlayersCounting();
		}

		public void FinishPlayersCounting()
		{
			matchingPanelInfoSetter.FinishPlayerCounting();
		}
		
		[SerializeField]
		private MatchingPanelInfoSetter matchingPanelInfoSetter;
		[SerializeField]
		private GameObject leaveGameObject;

		public void EnableLeaveGameObject(bool enable)
		{
			if (enable)
			{
				// Enabling also makes the disconnect button interactable again, while disabling
				// leaves its current state.
				disconnectButton.interactable = true;
			}
			leaveGameObject.SetActive(enable);
		}

		private void Awake()
		{
			PrepareGrayScaleMaterials();
			GameState.onStateChanged += OnStateChanged;
		}

		private void OnDestroy()
		{
			GameState.onStateChanged -= OnStateChanged;
		}


		private void OnStateChanged(GameState.State state)
		{
			// Re-checks map locks when the game state returns to InMenu, so a level gained in a
			// match shows on return.
			if (state == GameState.State.InMenu)
			{
				CheckUnlockedStatus();
			}
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			_startTime = Time.unscaledTime;
			InitializeMatchingPlayersPanel();
			CheckUnlockedStatus();
			// Running Update at once draws the empty starting fill before the first frame.
			Update();
		}

		private void Update()
		{
			var matchingTimeLimit = 90;
			// With 3 groups at 45 seconds, progress is 0.5. Group 0 gets clamp01(0.5 / 0.333) = 1,
			// group 1 gets 0.5, and group 2 goes negative and clamps to 0.
			var prevSpriteProgress = Mathf.Clamp01((Time.unscaledTime - _startTime) / matchingTimeLimit);
			for (int i = 0; i < progresSprites.Count; i++)
			{
				var ms = 1f / progresSprites.Count;
				var amount = Mathf.Clamp01((prevSpriteProgress - i * ms) / ms);
				progresSprites[i].SetProgress(amount);
			}
		}


		private void InitializeMatchingPlayersPanel()
		{
		}

		private void PrepareGrayScaleMaterials()
		{
			foreach (var progressMap in progressMaps)
			{
				// Each image gets its own material copy, so the _IsGrayscale value set later
				// changes only that map.
				var newMaterial = Instantiate(progressMap.sprite.material);
				progressMap.sprite.material = newMaterial;
			}
		}

		public void CheckUnlockedStatus()
		{
			var level = PlayFabUserInfoCtrl.currentLevel;
			foreach (var value in progressMaps)
			{
				// A value of 0 shows the map in colour and 1 shows it in grayscale; at level 5, a
				// map with unlockLevel 5 is shown in colour.
				var mm = value.unlockLevel <= level ? 0 : 1f;
				value.sprite.material.SetFloat("_IsGrayscale", mm);
			}
		}
	}
}
