/*
 * Lays out level markers along a progress line and sizes the line to the player's level progress
 * between startLevel and endLevel.
 */
namespace Assets.Scripts.UI.LoadingScreen {
	using UnityEngine;
	using UnityEngine.UI;
	using SolleTia.BackEnd;

	public class UILevelRewardBar : MonoBehaviour {

		[SerializeField] Text startLevelLabel;
		[SerializeField] Text endLevelLabel;
		[SerializeField] GameObject levelSplitter;
		[SerializeField] GameObject splitterParent;

		[SerializeField] [Tooltip("x pivot must be 0")] Image progressLine;

		[SerializeField] int startLevel = 1;
		[SerializeField] int endLevel = 10;

		[SerializeField] float totalProgressWidth = 1200;
		[SerializeField] float minProgressWidth = 30;

		public int StartLevel { get {return startLevel;}}
		public int EndLevel { get {return endLevel;}}

		void Start() {
			if (levelSplitter != null) {
				// Only levels strictly between the ends get a marker: 1 to 10 gives 8, spaced
				// width / 8 apart, with the last at the full width.
				int levelsCount = endLevel - startLevel - 1;
				float bw = progressLine.rectTransform.rect.width;
				float step = (bw) / levelsCount;
				for (int i =1;i <= levelsCount; ++i) {
					var levelSplitterObject = Instantiate(levelSplitter, splitterParent.transform, false);
					var rt = levelSplitterObject.GetComponent<RectTransform>();
					var pos = rt.anchoredPosition;
					pos.x = step * i;
					rt.anchoredPosition = pos;
				}
			}

			if (startLevelLabel != null) {
				startLevelLabel.text = startLevel.ToString();
			}
			if (endLevelLabel != null) {
				endLevelLabel.text = endLevel.ToString();
			}

			var cs = progressLine.rectTransform.sizeDelta;
			float elvl = PlayFabUserInfoCtrl.currentLevel;
			// Fractional level: level 4 with 50 points and LevelPointsToLevel(5) returning 200
			// gives 4.25; with levels 1 to 10, progress = (4.25 + 1 - 1) / 9 ≈ 0.47, so the line
			// is about 567 of 1200 wide, never under minProgressWidth.
			elvl += (float)PlayFabUserInfoCtrl.currentLevelPoints / PlayFabUserInfoCtrl.LevelPointsToLevel((int)elvl + 1);
			float progress = Mathf.Clamp01((elvl + 1 - startLevel) / (endLevel - startLevel));
			progressLine.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(progress * totalProgressWidth, minProgressWidth, float.MaxValue), cs.y);
		}
	}
}
