/*
 * Animates the chips experience bar on the finish screen. InitValues reads the current experience
 * and chips level, stores the pending experience and enables the object, and OnEnable then starts
 * the fill. A coroutine moves the pending experience into the bar at a fixed rate. Each time a
 * level fills it stops and opens FinishBoardNewChipMessage, whose Hide calls Continue to resume.
 * OnPresentationFinished fires once the pending experience reaches zero.
 */
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FinishBoardChipsRoadmapController : MonoBehaviour
{
    [SerializeField]
    private Image previousExpImage;
    [SerializeField]
    private Image currentExpImage;
    [SerializeField]
    private Text levelExpText;
    [SerializeField]
    private Text currentExpText;
    [SerializeField]
    private FinishBoardNewChipMessage finishBoardNewChipMessage;

    public Action OnPresentationFinished;

    private float currentExp;
    private float levelExp;
    private int currentLevel;
    private float additionalExp = 0;
    private bool isActivated;

    /// <summary>
    /// Experience moved in the current frame, at most expSpeed per second of unscaled time.
    /// </summary>
    private float subExpValue = 0;
    private float expSpeed = 100;

    /// <summary>
    /// The values are stored before SetActive, because enabling the object runs OnEnable, which
    /// starts the animation from them.
    /// </summary>
    public void InitValues(int newAdditionalExp)
    {
        this.currentExp = PlayFabUserInfoCtrl.GetCurrency("CE");
        this.additionalExp = newAdditionalExp;
        this.currentLevel = PlayFabUpgradeCharacteristicsCtrl.ChipsLevel;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces the pending amount and restarts, even if the animation has already run.
    /// </summary>
    public void ActivateWithAdsBonus(int newAdditionalExp)
    {
        additionalExp = newAdditionalExp;

        StartActivate();
    }

    private void Activate()
    {
        if (isActivated)
        {
            return;
        }

        StartActivate();
    }

    private void StartActivate()
    {
        isActivated = true;
        levelExp = ChipsUpgradeSystem.GetChipLevelCost(currentLevel);
        // The previous bar shows the progress held before this animation, for example 250 of 1000
        // gives 0.25. It is zeroed after a level-up.
        previousExpImage.fillAmount = currentExp / levelExp;
        levelExpText.text = string.Format("{0} exp", levelExp);
        UpdateExpBlocks();

        StartCoroutine(MoveLineCoroutine());
    }

    private void UpdateExpBlocks()
    {
        // The current bar widens by moving its anchor's x to the filled fraction. The text
        // truncates both values to whole numbers.
        currentExpImage.rectTransform.anchorMax = new Vector2(currentExp / levelExp, 0.5f);
        currentExpText.text = string.Format("{0} / {1}", (int)currentExp, (int)levelExp);
    }

    IEnumerator MoveLineCoroutine()
    {
        while (true)
        {
            if (Math.Abs(additionalExp) < float.Epsilon)
            {
                break;
            }

            // Unscaled time keeps the bar moving while the time scale is zero. At 100 per second,
            // a 0.02 s frame moves 2 experience, or less if less is pending.
            subExpValue = Time.unscaledDeltaTime * expSpeed;

            if (subExpValue > additionalExp)
            {
                subExpValue = additionalExp;
            }

            additionalExp -= subExpValue;
            currentExp += subExpValue;

            UpdateExpBlocks();

            // Overflow carries into the next level: with a cost of 1000, reaching 1003 raises the
            // level and leaves 3. The coroutine then ends so the level-up panel can be shown, and
            // Continue starts it again.
            if (currentExp > levelExp)
            {
                currentLevel++;
                currentExp -= levelExp;
                levelExp = ChipsUpgradeSystem.GetChipLevelCost(currentLevel);
                levelExpText.text = string.Format("{0} exp", levelExp);
                previousExpImage.fillAmount = 0;

                ShowCongratulationPanel();

                if (Math.Abs(additionalExp) < float.Epsilon)
                {
                    OnPresentationFinished?.Invoke();
                }

                yield break;
            }

            // The invocation comes after the frame's bar update; the next pass of the loop sees
            // zero pending and exits.
            if (Math.Abs(additionalExp) < float.Epsilon)
            {
                OnPresentationFinished?.Invoke();
            }
            yield return null;
        }
    }

    private void ShowCongratulationPanel()
    {
        finishBoardNewChipMessage.Activate(currentLevel);
    }
    public void Continue()
    {
        StartCoroutine(MoveLineCoroutine());
    }
    /// <summary>
    /// The first enable runs the full setup; later enables only resume moving the bar.
    /// </summary>
    private void OnEnable()
    {
        if (!isActivated)
        {
            Activate();
            return;
        }

        StartCoroutine(MoveLineCoroutine());
    }

    private void OnDisable()
    {
        StopCoroutine(MoveLineCoroutine());
    }
}
