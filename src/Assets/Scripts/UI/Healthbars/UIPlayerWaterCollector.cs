/*
 * Shows a death-match water bottle counter over a player: Initialize hides it, and
 * ShowCurrentWaterBottles reveals it with the number only for counts above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace Assets.Scripts.UI.Healthbars {
	public class UIPlayerWaterCollector : MonoBehaviour {
		[SerializeField, UsedImplicitly] private Text bottlesCountText;
		[SerializeField, UsedImplicitly] private Text x;

		public void SetColor(Color color) {
		}

		public void Initialize() {
			gameObject.SetActive(false);
			bottlesCountText.enabled = false;
		}

		public void ShowCurrentWaterBottles(int neededCount) {
			// Zero or negative counts hide the whole counter.
			gameObject.SetActive(neededCount > 0);

			if (neededCount <= 0) {
				return;
			}

			EnableText(neededCount >= 1);

			bottlesCountText.text = $"{neededCount}";
		}

		private void EnableText(bool value) {
			bottlesCountText.enabled = value;
		}
	}
}
