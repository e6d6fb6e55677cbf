/*
 * Draws a world-anchored capture-progress marker for a water bottle and hides it when the bottle
 * is off screen, in fog, or in a state with no capture. Initialize applies the current state at
 * once and then follows OnStateChanged, which sets the team tint only while one team's capture is
 * in progress. Each frame Update resets the swords icon, sets the fill from the capture progress
 * ratio, and shows swords during battle. When the bottle raises OnRelease, the bar unsubscribes
 * and raises OnNeedRelease with itself.
 */
using System;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.Visuals;
using Scripts.Core.GameLogic.Aspects;
using Assets.Scripts.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICapturableWaterBottleStatusBar : UIAttachedElement, IAutoReleasable<UICapturableWaterBottleStatusBar>
    {
        [SerializeField] private Image indicator;
        [SerializeField] private Image indicatorHoop;
        [SerializeField] private Image swordsImage;

        [SerializeField] private GameObject content;
        [SerializeField] private GameObject hoopsObject;

        /// <summary>
        /// Holds the last state pushed through OnStateChanged; Update reads the live state from the
        /// bottle instead.
        /// </summary>
        public WaterBottleState state;
        public TeamColors[] TeamColors;

        private ContentAABBHelper contentAABBHelper;
        private IWaterBottleAspect waterBottle;
        /// <summary>
        /// Holds the last fill ratio computed by GetCurrentCapturedValue, in the range 0 to 1.
        /// </summary>
        public float currentAmount;
        private bool isUIElementsDisabled;
        private bool activeContentState = true;

        IFogOfWarActorAspect fogOfWarActor;

        public event Action<UICapturableWaterBottleStatusBar> OnNeedRelease;

        public void Initialize(IWaterBottleAspect newWaterBottle, Canvas canvas)
        {
            waterBottle = newWaterBottle;

            // Called directly before subscribing, so the tint is right even if the state never
            // changes afterwards.
            OnWaterBottleStateChanged(waterBottle.WaterBottleState);
            waterBottle.OnStateChanged += OnWaterBottleStateChanged;
            waterBottle.OnRelease += Release;

            Initialize(canvas, waterBottle.Owner.transform);
            contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform, transform as RectTransform, false);

            fogOfWarActor = waterBottle.Owner.GetActiveAspect<IFogOfWarActorAspect>();
        }

        private void OnWaterBottleStateChanged(WaterBottleState waterBottleState)
        {
            state = waterBottleState;
            // Only the two capture-progress states change the tint. Any other state keeps the
            // colour from the last one.
            switch (waterBottleState)
            {
                case WaterBottleState.Team0CaptureProgress:
                    SetIndicatorsColors(Team.Team0);
                    break;
                case WaterBottleState.Team1CaptureProgress:
                    SetIndicatorsColors(Team.Team1);
                    break;
            }
        }

        protected override void Update()
        {
            base.Update();

            bool isOnScreen = contentAABBHelper.TestAABB(AnchoredPosition);
            if (!isOnScreen || (fogOfWarActor != null && !fogOfWarActor.IsVisible))
            {
                SetActiveContent(false);
                return;
            }

            // Hides the swords, which are shown again below only for InBattle.
            DisableUIElements();

            // These three states carry no visible capture progress, so the whole marker is hidden.
            if ((waterBottle.WaterBottleState == WaterBottleState.NotCaptured || waterBottle.WaterBottleState == WaterBottleState.None) ||
                waterBottle.WaterBottleState == WaterBottleState.ForceCollectible)
            {
                SetActiveContent(false);
                return;
            }

            // Resetting the flag makes the next frame hide the swords again, so they disappear
            // once the battle ends.
            isUIElementsDisabled = false;
            SetActiveContent(true);
            SetFillAmount(GetCurrentCapturedValue());

            switch (waterBottle.WaterBottleState)
            {
                case WaterBottleState.InBattle:
                    swordsImage.enabled = true;
                    break;
            }

            hoopsObject.SetActive(true);
        }

        private void SetFillAmount(float value)
        {
            if (value <= float.Epsilon)
            {
                indicatorHoop.enabled = indicator.enabled = false;
            }
            else
            {
                indicatorHoop.enabled = indicator.enabled = true;
                indicator.fillAmount = value;
                indicatorHoop.fillAmount = value;
            }
        }

        private float GetCurrentCapturedValue()
        {
            // For example, 30 of 120 gives 0.25, and 150 of 120 is clamped to 1.
            float currentFillAmount = Mathf.Clamp01(waterBottle.CurrentCaptureProgress / waterBottle.MaxCaptureProgress);
            currentAmount = currentFillAmount;
            return currentFillAmount;
        }

        private void SetIndicatorsColors(Team team)
        {
            for (int i = 0; i < TeamColors.Length; i++)
            {
                var teamColor = TeamColors[i];

                if (!teamColor.Team.Equals(team))
                    continue;

                indicator.color = teamColor.Color;
                indicatorHoop.color = teamColor.Color;

                return;
            }
        }

        /// <summary>
        /// Unsubscribes before raising OnNeedRelease, so the bottle's events no longer reach this
        /// instance.
        /// </summary>
        protected override void Release()
        {
            if (waterBottle != null)
            {
                waterBottle.OnStateChanged -= OnWaterBottleStateChanged;
                waterBottle.OnRelease -= Release;
            }

            OnNeedRelease?.Invoke(this);
        }

        private void SetActiveContent(bool status)
        {
            if (activeContentState == status)
                return;

            content.SetActive(status);
            activeContentState = status;
        }

        private void DisableUIElements()
        {
            if (isUIElementsDisabled)
                return;

            swordsImage.enabled = false;
            isUIElementsDisabled = true;
        }
    }
}
