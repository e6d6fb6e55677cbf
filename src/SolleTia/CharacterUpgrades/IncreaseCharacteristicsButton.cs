/*
 * Shows the upgrade button for one stat in one of three states: start an upgrade, showing its chip
 * cost and duration; speed up a running upgrade, showing its remaining time and cost; or maxed
 * out, with the button disabled. Set picks the state from the given CharacteristicsValue and the
 * server time, and it must be called before Update does anything, since needUpdate starts false.
 * While an upgrade runs, Update refreshes the countdown and cost every frame. Once the activation
 * time passes, Update switches back to the start state and asks the CharacterUpgradeBlock window
 * to redraw.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using System;
using Core;
using Core.ClientMigration.Math;
using Core.Helpers;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;

namespace SolleTia.CharacterUpgrades
{
public class IncreaseCharacteristicsButton : MonoBehaviour
{
    [SerializeField] private GameObject beginUpgradeBlock;
    [SerializeField] private GameObject speedUpUpgradeBlock;
    [SerializeField] private Text remainingTimeText;
    [SerializeField] private GameObject maximumSprite;
    [SerializeField] private Text upgradeChipsCostText;
    [SerializeField] private Text speedUpUpgradeCostText;

    private CharacteristicsValue currentCharacteristics;

    private bool isCharacteristicsUpgradingInThisMoment = false;

    private Image selfImage;
    private Button selfButton;
    [SerializeField] private Sprite increaseSprite;
    [SerializeField] private Sprite speedUpSprite;

    private bool needUpdate = false;

    [SerializeField] private GameObject increaseOptionBlock;

    private bool currentTutorialLock;

    public void Set(string characterId, string characteristicsId, CharacteristicsValue characteristics, bool tutorialLock = false)
    {
        if (selfImage == null)
            selfImage = GetComponent<Image>();
        if (selfButton == null)
            selfButton = GetComponent<Button>();

        currentCharacteristics = characteristics;

        // The last index of the cost table is the highest level, so a stat there has no next level
        // to price. For example, with 4 costs, level 3 and above take this branch, and the level+1
        // lookups below are never reached.
        if (currentCharacteristics.GetCurrentLevel() >= ChipsUpgradeSystem.ChipsCharacteristicsCosts.Count - 1)
        {
            selfButton.interactable = false;
            needUpdate = false;
            increaseOptionBlock.SetActive(false);
            UpdateMaximumSprite();
            selfImage.sprite = increaseSprite;
            return;
        }

        // A tutorial lock hides the options and disables the button but still sets up the state
        // below.
        currentTutorialLock = tutorialLock;

        increaseOptionBlock.SetActive(!tutorialLock);
        selfButton.interactable = !tutorialLock;

        needUpdate = true;

        // An upgrade whose time has already passed counts as not running, so the start block
        // shows, priced for the level after the one GetCurrentLevel already reports.
        isCharacteristicsUpgradingInThisMoment = characteristics.IsUnderUpgrade &&
            PlayFabCtrl.ServerTime < characteristics.TimeToActivate;

        beginUpgradeBlock.SetActive(!characteristics.IsUnderUpgrade || (characteristics.IsUnderUpgrade &&
            PlayFabCtrl.ServerTime >= characteristics.TimeToActivate));

        speedUpUpgradeBlock.SetActive(isCharacteristicsUpgradingInThisMoment);

        // The argument is true only while the speed-up block is shown.
        SetRemainingTimeText(!beginUpgradeBlock.activeSelf);

        if (beginUpgradeBlock.activeSelf)
            upgradeChipsCostText.text = ChipsUpgradeSystem.ChipsCharacteristicsCosts[this.currentCharacteristics.GetCurrentLevel() + 1].ToString();

        if (speedUpUpgradeBlock.activeSelf)
            SetSpeedUpText();

        selfImage.sprite = beginUpgradeBlock.activeSelf ? increaseSprite : speedUpSprite;
        UpdateMaximumSprite();
    }

    [SerializeField] private GameObject timerObject;

    private void SetRemainingTimeText(bool state)
    {
        if (state)
        {
            // With an upgrade running, this shows the time left and hides the timer once it
            // reaches zero; otherwise it shows the next level's full duration.
            if (isCharacteristicsUpgradingInThisMoment)
            {
                var timeSpan = currentCharacteristics.TimeToActivate - PlayFabCtrl.ServerTime;
                remainingTimeText.text = StringFormatHelper.TimeSpanForGay(timeSpan);
                remainingTimeText.enabled = timeSpan.TotalSeconds > 0;
                timerObject.gameObject.SetActive(remainingTimeText.enabled);
            }
            else
            {
                var duration = ChipsUpgradeSystem.ChipsCharacteristicsDurations[this.currentCharacteristics.GetCurrentLevel() + 1];
                // Durations are in seconds, so 3600 becomes a one-hour TimeSpan.
                var timeSpan = new TimeSpan(0, 0, 0, duration);
                remainingTimeText.text = StringFormatHelper.TimeSpanForGay(timeSpan);
            }
        }
        else
        {
            var duration = ChipsUpgradeSystem.ChipsCharacteristicsDurations[this.currentCharacteristics.GetCurrentLevel() + 1];
            var timeSpan = new TimeSpan(0, 0, 0, duration);
            remainingTimeText.enabled = timeSpan.TotalSeconds > 0;
            timerObject.gameObject.SetActive(remainingTimeText.enabled);
            remainingTimeText.text = StringFormatHelper.TimeSpanForGay(timeSpan);
        }
    }

    private void SetSpeedUpText()
    {
        int nextLevel = currentCharacteristics.GetCurrentLevel() + 1;
        int originalSpeedUpCost = SkipsEntitiesMathHelper.CalculateCost(ChipsUpgradeSystem.ChipsCharacteristicsDurations[nextLevel]);
        int speedUpCost = SkipsEntitiesMathHelper.CalculateCost((int)(currentCharacteristics.TimeToActivate
            - PlayFabCtrl.ServerTime).TotalSeconds);
        // The cost for the time left is capped at the cost of the next level's whole duration, and
        // a negative result shows as 0.
        if (speedUpCost > originalSpeedUpCost)
            speedUpCost = originalSpeedUpCost;

        speedUpUpgradeCostText.text = speedUpCost < 0 ? "0" : speedUpCost.ToString();
    }

    [UsedImplicitly]
    private void Update()
    {
        // Update remaining time
        if (!isCharacteristicsUpgradingInThisMoment || !needUpdate)
            return;

        // This uses a strict comparison, while Set treats an equal time as finished.
        var isTimeToUpgrade = PlayFabCtrl.ServerTime > currentCharacteristics.TimeToActivate;

        if (isTimeToUpgrade)
        {
            isCharacteristicsUpgradingInThisMoment = false;
            beginUpgradeBlock.SetActive(true);
            speedUpUpgradeBlock.SetActive(false);

            WindowManager.GetWindow<CharacterUpgradeBlock>().UpdateWindow();
        }

        // On the frame the timer passes, this shows the next level's full duration.
        SetRemainingTimeText(!isTimeToUpgrade);
        SetSpeedUpText();

        UpdateMaximumSprite();
    }

    /// <summary>
    /// The maximum marker shows only without a tutorial lock and with the increase options hidden;
    /// when increaseOptionBlock is assigned, its state overrides the check based on the two blocks.
    /// </summary>
    private void UpdateMaximumSprite()
    {
        var state = false;

        if (!currentTutorialLock)
        {
            if (beginUpgradeBlock != null && speedUpUpgradeBlock != null)
                state = !beginUpgradeBlock.activeSelf && !speedUpUpgradeBlock.activeSelf;

            if (increaseOptionBlock != null)
                state = !increaseOptionBlock.activeSelf;
        }

        if (maximumSprite != null) maximumSprite.SetActive(state);
    }
}
}
