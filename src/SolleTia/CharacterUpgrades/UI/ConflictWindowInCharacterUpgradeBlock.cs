/*
 * Dialog CharacterUpgradeBlock opens when a new upgrade is asked for while another upgrade,
 * possibly on another hero, is still running. The left side shows the running characteristic with
 * a live countdown and its speed-up cost, and the right side shows the requested one with its chip
 * cost and its immediate-upgrade cost. Each button sends the choice back into
 * CharacterUpgradeBlock. The dialog listens to OnUpdateWindow to play its hide animation or close
 * after the resulting refresh, and unsubscribes when disabled.
 */
using System;
using Core.ClientMigration.Math;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
	/// <summary>
	/// Needs characterUpgradeBlock assigned in the inspector; the cost figures and every action go
	/// through it.
	/// </summary>
	public class ConflictWindowInCharacterUpgradeBlock : MonoBehaviour
	{
		[SerializeField] private Text titleText;
		[SerializeField] private Text characteristicsText;
		[SerializeField] private Text characteristicsUpgradeRemainingTime;
		[SerializeField] private CharacteristicsTypes[] characteristicsTypes;
		[SerializeField] private Text newCharacteristicsText;
		[SerializeField] private Text speedUpCostTimeCostText;
		[SerializeField] private Text immediateUpgradeCostText;
		[SerializeField] private Text scrapCostText;
		/// <summary>
		/// Set by Activate only when a configured type matches. While null, Update does nothing and
		/// the speed-up button cannot resolve an id.
		/// </summary>
		private CharacteristicsTypes currentCharacterType;
		private CharacteristicsValue currentCharacteristicsValue;
		private string lastSelectedCharacteristicsName;
		private Animator selfAnimator;
		[SerializeField]
		private CharacterUpgradeBlock characterUpgradeBlock;

		private string lastNewCharacteristicsName;
		private CharacteristicsValue lastNewValue;

		private Animator SelfAnimator => selfAnimator != null ? selfAnimator : selfAnimator = GetComponent<Animator>();

		/// <summary>
		/// value is the running upgrade and newValue the requested one. The images are toggled by
		/// matching ids against characteristicsTypes.
		/// </summary>
		public void Activate(string characteristicsId, CharacteristicsValue value, string newCharacteristicsName, CharacteristicsValue newValue, string characterName)
		{
			// Cleared first so a failed lookup leaves Update idle instead of ticking the previous
			// characteristic.
			currentCharacterType = null;
			currentCharacteristicsValue = value;
			lastNewCharacteristicsName = newCharacteristicsName;
			lastNewValue = newValue;
			lastCharacterName = characterName;
			foreach (var type in characteristicsTypes)
			{
				if (type.CharacteristicsId == characteristicsId)
				{
					type.CharacteristicsImage.gameObject.SetActive(true);
					currentCharacterType = type;
				}
				else
				{
					type.CharacteristicsImage.gameObject.SetActive(false);
				}
			}
			foreach (var type in characteristicsTypes)
            {
                type.RightCharacteristicsImage.gameObject.SetActive(type.CharacteristicsId == newCharacteristicsName);
                if (type.CharacteristicsId == newCharacteristicsName)
                {
                    newCharacteristicsText.text = Localization.Get(type.CharacteristicsTranslation, true);
                }
            }

            // When the running id has no configured type, the method stops before the dialog is
            // activated or any cost is set.
            if (currentCharacterType == null)
            {
                Debug.LogError($"Can't find current characteristics with id = {characteristicsId}");
                return;
            }

            characteristicsText.text = Localization.Get(currentCharacterType.CharacteristicsTranslation, true);
            titleText.text = $"{Localization.Get("character_upgrade_buy_prem_upg_desc", true)}{Localization.Get(currentCharacterType.CharacteristicsTranslation, true)}";

			WriteTimeToActivate();
			gameObject.SetActive(true);
			SelfAnimator.Play("Show", -1, 0);
			
			SetSpeedUpText();

			scrapCostText.text =
				ChipsUpgradeSystem.ChipsCharacteristicsCosts[newValue.GetCurrentLevel() + 1]
					.ToString();
			var missingChips = CalculateAdditionalChipsForCharacteristics(newValue);

			// Immediate cost is missing chips × ChipCost plus the immediate speed-up fee for the
			// target level. With 2 missing chips, ChipCost 10 and a fee of 50, the text shows 70.
			immediateUpgradeCostText.text =
				(missingChips * ChipsUpgradeSystem.ChipCost + ChipsUpgradeSystem.ChipsCharacteristicsImmediatelySpeedUpCosts[newValue.GetCurrentLevel() + 1]).ToString();
			lastSelectedCharacteristicsName = newCharacteristicsName;
		}

		/// <summary>
		/// Chip shortfall against the current hero's free chips, never negative. With a cost of 5
		/// and 7 free chips it returns 0.
		/// </summary>
		private int CalculateAdditionalChipsForCharacteristics(CharacteristicsValue newValue)
		{
			var chipsCount = ChipsUpgradeSystem.ChipsCharacteristicsCosts[newValue.GetCurrentLevel() + 1];
			var additionalChips = 0;
			if (characterUpgradeBlock.CurrentUpgradeCharacteristic.GetFreeChipsCount() < chipsCount)
			{
				additionalChips = chipsCount - characterUpgradeBlock.CurrentUpgradeCharacteristic.GetFreeChipsCount();
			}

			return additionalChips;
		}

		private void Update()
		{
			if (currentCharacterType == null)
			{
				return;
			}

			WriteTimeToActivate();
		}

		private void WriteTimeToActivate()
		{
			// Hides the timer once the upgrade time has passed, even while it is still flagged as
			// running.
			if (currentCharacteristicsValue.TimeToActivate < PlayFabCtrl.ServerTime)
			{
				// The activeSelf checks only toggle the timer when its state changes, not every
				// frame.
				if (characteristicsUpgradeRemainingTime.gameObject.activeSelf)
				{
					characteristicsUpgradeRemainingTime.gameObject.SetActive(false);
				}

				return;
			}
			else
			{
				if (!characteristicsUpgradeRemainingTime.gameObject.activeSelf)
				{
					characteristicsUpgradeRemainingTime.gameObject.SetActive(true);
				}
			}

			var span = currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime;
			characteristicsUpgradeRemainingTime.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(span, false, 2u);
			SetSpeedUpText();
		}

		/// <summary>
		/// Cost of skipping the rest of the running upgrade, capped at the cost of its full
		/// duration for the target level. Once time has run out, a negative cost is shown as "0".
		/// </summary>
		private void SetSpeedUpText()
		{
			var skipCount = currentCharacteristicsValue.GetCurrentLevel() + 1;
			int totalSeconds = ChipsUpgradeSystem.ChipsCharacteristicsDurations[skipCount];
			
			var maxFromStartCost = SkipsEntitiesMathHelper.CalculateCost(totalSeconds);
			
			var calculatedMaxLeftCost = SkipsEntitiesMathHelper.CalculateCost((int)(currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime).TotalSeconds);
			var cost = calculatedMaxLeftCost;
			if (cost > maxFromStartCost)
			{
				cost = maxFromStartCost;
			}
			speedUpCostTimeCostText.text = cost < 0 ? "0" : cost.ToString();
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Sends the running characteristic back through IncreaseCharacteristic with its own hero,
		/// which reaches the speed-up window. The next refresh plays "HideLeftBlock".
		/// </summary>
		[UsedImplicitly]
		public void SpeedUpCharacteristics()
		{
			characterUpgradeBlock.OnUpdateWindow += OnUpdateSpeedUpBlock;
			characterUpgradeBlock.IncreaseCharacteristic(currentCharacterType.CharacteristicsId, lastCharacterName);
		}

		/// <summary>
		/// Drops the speed-up handler and retries the requested characteristic on the current hero.
		/// This dialog closes on the next refresh.
		/// </summary>
		[UsedImplicitly]
		public void IncreaseCharacteristics()
		{
			characterUpgradeBlock.OnUpdateWindow -= OnUpdateSpeedUpBlock;
			characterUpgradeBlock.OnUpdateWindow += OnIncreaseCharacteristics;
			characterUpgradeBlock.IncreaseCharacteristic(lastSelectedCharacteristicsName, string.Empty);
		}

		[UsedImplicitly]
		public void BuyCharacteristicsImmediately()
		{
			// The bill cost is recomputed at click time, since the free chip count may have
			// changed since Activate.
			var missingChips = CalculateAdditionalChipsForCharacteristics(lastNewValue);
			var currentBills = ChipsUpgradeSystem.ChipCost * missingChips + ChipsUpgradeSystem.ChipsCharacteristicsImmediatelySpeedUpCosts[lastNewValue.GetCurrentLevel() + 1];
			if (currentBills > PlayFabUserInfoCtrl.GetCurrency("MO"))
			{
				characterUpgradeBlock.ShowBuyBillsWindow();
				return;
			}
			// Chips are bought first only if some are missing. Either way this dialog closes after
			// the upgrade's refresh.
			if (missingChips != 0)
			{
				characterUpgradeBlock.BuyAdditionalChipsAndUpgradeCharacteristics(() =>
				{
					gameObject.SetActive(false);

				}, lastNewCharacteristicsName, missingChips);
			}
			else
			{
				characterUpgradeBlock.ImmediateUpgradeCharacteristics(() =>
				{
					gameObject.SetActive(false);
				}, lastNewCharacteristicsName);
			}
		}

		private void OnUpdateSpeedUpBlock()
		{
			SelfAnimator.Play("HideLeftBlock", -1, 0);
		}

		/// <summary>
		/// Hero of the running upgrade, stored by Activate for SpeedUpCharacteristics.
		/// </summary>
		private string lastCharacterName;

		[UsedImplicitly]
		private void OnDisable()
		{
			characterUpgradeBlock.OnUpdateWindow -= OnUpdateSpeedUpBlock;
			characterUpgradeBlock.OnUpdateWindow -= OnIncreaseCharacteristics;
		}

		[UsedImplicitly]
		private void OnIncreaseCharacteristics()
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Inspector entry linking a characteristic id to its localization key and its images on the
	/// running and requested sides.
	/// </summary>
	[Serializable]
	class CharacteristicsTypes
	{
		public string CharacteristicsId;
		public string CharacteristicsTranslation;
		public Image CharacteristicsImage;
		public Image RightCharacteristicsImage;
	}
}
