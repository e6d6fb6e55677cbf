/*
 * Counts down a leave timer on the disconnection panel and refreshes the player preview frames
 * each frame. Start and Reset restart the countdown from timeForLeave, hiding the leave button and
 * showing the label.
 */
using static Core.Client;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.LoadingScreen {
	using ResultScreen;
	using JetBrains.Annotations;

	public class UIDisconnectionPanel : MonoBehaviour {

		public Text timeLabel;
		public Button leaveButton;
		public UIPlayerPreviewFramesCtrl framesCtrl;
		public GameObject disconectionText;

		public float timeForLeave = 1 * 60; // second
		private float _remainingTimeForLeave = 1 * 60; // second

		[UsedImplicitly]
		private void Start() {
			Reset();
		}

		[UsedImplicitly]
		private void OnEnable() {
			Debug.LogError("REMOVEDDD");
		}

		[UsedImplicitly]
		private void Update() {

			// Unscaled time keeps the countdown running when time scale is zero; it stops at 0,
			// and the label shows whole seconds, so 59.7 reads 59.
			_remainingTimeForLeave = Mathf.Clamp(_remainingTimeForLeave - Time.unscaledDeltaTime, 0, float.MaxValue);
			if (timeLabel != null) {
				timeLabel.text = ((int)_remainingTimeForLeave).ToString();
			}

			if (_remainingTimeForLeave <= 0 && leaveButton != null) {
				Debug.LogError("REMOVEDDD");
			}

			framesCtrl.UpdatePlayers();
		}

		public void Reset() {
			if (leaveButton != null) {
				leaveButton.gameObject.SetActive(false);
			}
			
			if (timeLabel != null) {
				timeLabel.gameObject.SetActive(true);
			}

			_remainingTimeForLeave = timeForLeave;
		}

		[UsedImplicitly]
		public void OnLeaveBtn() {
			ScenesManager.ExitToMenu();
		}
	}
}
