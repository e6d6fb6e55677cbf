/*
 * Drives one team's water-tick widget: a fill bar counting down to the next tick, a signed
 * water-change label with an animated copy, and a row of indicators for captured points.
 * Initialize stores the tick length and subscribes to every capturable point's capture and loss
 * events, and OnDestroy unsubscribes from the same list. Captures and losses are filtered by team
 * and push or pop a colored indicator. SetTickProgress resets the countdown from outside, and
 * Update then runs it down every frame.
 */
namespace Assets.Scripts.UI.Progress
{
    using System;
    using Assets.Scripts.UI.Extensions;
    using Assets.Scripts.UI.Patterns;
    using Assets.Scripts.UI.ResultScreen;
    using Core;
    using Core.Shared.GameLogic.Configs;
    using Core.UI.SlotsElements;
    using Core.Upgrades;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    public class UIWaterTickController : MonoBehaviour
    {
        [SerializeField]
        private Text looseWaterCount;
        [SerializeField]
        private Text animatedTextCount;
        [SerializeField]
        private Outline animatedTextOutline;
        [SerializeField]
        private Image tickProgress;
        /// <summary>
        /// Picks which team this widget follows: true reacts to the local user's team, false to
        /// every other team, and also picks the ally or enemy capture color.
        /// </summary>
        [SerializeField]
        private bool isAllyTeamWidget;
        [SerializeField]
        private Image[] capturedPointIndicators;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private WaterTickColors waterTickColors;
        private bool isActive = false;
        /// <summary>
        /// Seconds left until the next tick; SetTickProgress resets it and Update lowers it by the
        /// frame time.
        /// </summary>
        private float nextTickProgressTime = 0.0f;
        private float baseProgressTime;
        private float baseWaterLossPerTick;
        /// <summary>
        /// Index of the last indicator painted as captured, or -1 when none is; indicators are used
        /// as a stack filled from index 0 upward.
        /// </summary>
        private int lastDrawnIndicatorIndex = -1;
        /// <summary>
        /// Update does nothing until this has run, because isActive starts false and
        /// baseProgressTime is the divisor for the fill amount.
        /// </summary>
        public void Initialize(float progressTime, float waterLossPerTick)
        {
            this.baseProgressTime = progressTime;
            this.baseWaterLossPerTick = waterLossPerTick;
            this.isActive = true;
            foreach (var capturablePointAspect in Core.Client.Game.Data.ModeData.CapturablePointsAspects)
            {
                capturablePointAspect.OnCaptured += this.OnCaptured;
                capturablePointAspect.OnLoosed += this.OnLoosed;
            }
        }
        private void OnCaptured(Core.Team team, Core.Shared.GameLogic.Aspects.CaptureAspects.ICapturableAspect capturableAspect)
        {
            // && binds tighter than ||, so this reads (team is the local user's team and the
            // widget is the ally one) or (team is another team and the widget is the enemy one).
            if (team.Equals(Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team) && this.isAllyTeamWidget || (!team.Equals(Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team) && !this.isAllyTeamWidget))
            {
                this.UpdateCapturedIndicators(true);
            }
        }
        private void OnLoosed(Core.Team team)
        {
            if (team.Equals(Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team) && this.isAllyTeamWidget || (!team.Equals(Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team) && !this.isAllyTeamWidget))
            {
                this.UpdateCapturedIndicators(false);
            }
        }
        /// <summary>
        /// Removes the same two handlers that Initialize added, so the point aspects hold no
        /// references to this destroyed widget.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var capturablePointAspect in Core.Client.Game.Data.ModeData.CapturablePointsAspects)
            {
                capturablePointAspect.OnCaptured -= this.OnCaptured;
                capturablePointAspect.OnLoosed -= this.OnLoosed;
            }
        }
        public void UpdateDecreaseWaterCountText(float pointsCount)
        {
            // Adds a plus sign only for positive values: 5 becomes "+5", -3 stays "-3" and 0 shows
            // as "0".
            string messageText = string.Format("{0}{1}", pointsCount > 0 ? "+" : string.Empty, pointsCount);
            this.looseWaterCount.text = messageText;
            this.animatedTextCount.text = messageText;
            // Zero is not below zero, so it gets the positive colors.
            this.animatedTextCount.color = pointsCount < 0 ? this.waterTickColors.waterNegativeColor : this.waterTickColors.waterPositiveColor;
            this.animatedTextOutline.effectColor = pointsCount < 0 ? this.waterTickColors.waterOutlineNegativeColor : this.waterTickColors.waterOutlinePositiveColor;
        }
        public void SetAnimatedText(float pointsCount)
        {
            this.UpdateDecreaseWaterCountText(pointsCount);
            this.animator.SetTrigger("PointsChanged");
        }
        public void HideAnimatedPoints()
        {
            this.animatedTextCount.enabled = false;
        }
        /// <summary>
        /// With 3 indicators, two captures paint indices 0 and 1 and leave the index at 1; a loss
        /// repaints index 1 with the not-captured color and moves back to 0. A capture while all 3
        /// are painted, or a loss when none are, is ignored.
        /// </summary>
        private void UpdateCapturedIndicators(bool isCaptured)
        {
            if (isCaptured)
            {
                if (this.capturedPointIndicators.Length <= this.lastDrawnIndicatorIndex + 1)
                {
                    return;
                }
                this.lastDrawnIndicatorIndex++;
                Color capturedColor = this.isAllyTeamWidget ? this.waterTickColors.allyCapturedColor : this.waterTickColors.enemyCapturedColor;
                this.capturedPointIndicators[this.lastDrawnIndicatorIndex].color = capturedColor;
            }
            else
            {
                if (this.lastDrawnIndicatorIndex < 0)
                {
                    return;
                }
                if (this.capturedPointIndicators.Length <= this.lastDrawnIndicatorIndex)
                {
                    return;
                }
                this.capturedPointIndicators[this.lastDrawnIndicatorIndex].color = this.waterTickColors.notCapturedColor;
                this.lastDrawnIndicatorIndex--;
            }
        }
        public void SetTickProgress(float nextProgressTime)
        {
            nextTickProgressTime = nextProgressTime;
            // With a base of 10 seconds and 7.5 passed in, the bar fills to 0.75; values above the
            // base clamp to a full bar.
            this.tickProgress.fillAmount = Mathf.Clamp01(this.nextTickProgressTime / this.baseProgressTime);
        }
        private void Update()
        {
            if (!isActive)
            {
                return;
            }

            // The countdown keeps falling below zero, but the clamp holds the bar empty until
            // SetTickProgress resets it.
            this.nextTickProgressTime -= Time.deltaTime;

            this.tickProgress.fillAmount = Mathf.Clamp01(this.nextTickProgressTime / this.baseProgressTime);
        }
    }

    [Serializable]
    public class WaterTickColors
    {
        public Color allyCapturedColor = Color.green;
        public Color enemyCapturedColor = Color.red;
        public Color notCapturedColor = Color.white;
        public Color waterPositiveColor = Color.blue;
        public Color waterNegativeColor = Color.red;
        public Color waterOutlinePositiveColor = Color.blue;
        public Color waterOutlineNegativeColor = Color.red;
        
    }
}
