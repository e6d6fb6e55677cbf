/*
 * Shows workshop level and experience progress. It refreshes once in Awake and again each time the
 * workshop player data update event fires, until the object is destroyed. Both level labels show
 * the stored Level plus one.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.Workshop
{
	public class WorkshopExperienceCounter : MonoBehaviour
	{
		[SerializeField] private Text currentLevelText;
		[SerializeField] private Text nextLevelText;
		[SerializeField] private Image filledProgressImage;
		[SerializeField] private Text currentLevelExperienceText;
		[SerializeField] private Text nextLevelExperienceText;

		private void Awake()
		{
			PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += OnWorkshopPlayerDataUpdated;
			OnWorkshopPlayerDataUpdated();
		}

		private void OnDestroy()
		{
			PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= OnWorkshopPlayerDataUpdated;
		}

		private void OnWorkshopPlayerDataUpdated()
		{
			currentLevelText.text = Localization.Get("lobby_level_label") + " " + (PlayFabWorkshopCtrl.PlayerData.Level + 1);
			nextLevelText.text = (PlayFabWorkshopCtrl.PlayerData.Level + 1).ToString();

			int currentLevelExperience = PlayFabWorkshopCtrl.PlayerData.Experience;
			currentLevelExperienceText.text = currentLevelExperience.ToString();
			int nextLevelExperience = PlayFabWorkshopCtrl.GetExperienceForLevel(PlayFabWorkshopCtrl.PlayerData.Level + 1);
			nextLevelExperienceText.text = nextLevelExperience.ToString();
			// With zero experience the dividend becomes float.MinValue, so the fill clamps to 0
			// even when the next-level requirement is 0, where 0/0 would give NaN. Positive
			// experience over a zero requirement gives infinity, which clamps to 1.
			filledProgressImage.fillAmount = Mathf.Clamp01((currentLevelExperience == 0 ? float.MinValue : currentLevelExperience) / (float) nextLevelExperience);
		}
	}
}
