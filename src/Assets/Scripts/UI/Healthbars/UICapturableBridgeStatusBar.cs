/*
 * Capture progress bar that follows a capturable element on the canvas. Each frame, Update hides
 * the content while the element is empty, already captured, hidden by fog of war, or outside the
 * canvas rectangle. Otherwise it shows the capture fill and an "xN" capture-power label.
 * Initialize must be called with the aspect and canvas first. When the owner disappears, Release
 * raises OnNeedRelease instead of destroying the component.
 */
using System;
using System.Text;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICapturableBridgeStatusBar : UIAttachedElement, IAutoReleasable<UICapturableBridgeStatusBar>
    {
        [SerializeField] private Image indicator;
        [SerializeField] private Image indicatorHoop;
        [SerializeField] private Text captureCounterText;

        [SerializeField] [UsedImplicitly] private GameObject content;

        /// <summary>
        /// Created in Initialize with this bar's own RectTransform as content, so the visibility
        /// test uses the bar's size.
        /// </summary>
        private ContentAABBHelper contentAABBHelper;
        private ICapturableAspect capturableBridge;
        /// <summary>
        /// Stays null when the owner has no active fog-of-war aspect, and then fog never hides the
        /// bar.
        /// </summary>
        private IFogOfWarActorAspect fogOfWarActor;

        /// <summary>
        /// Reused every frame to build the counter text.
        /// </summary>
        private StringBuilder capturedStatusString = new StringBuilder();

        public event Action<UICapturableBridgeStatusBar> OnNeedRelease;

        private void Awake()
        {
            // Both images start white. Later code changes only their fill and enabled state.
            this.indicator.color = Color.white;
            this.indicatorHoop.color = Color.white;
        }

        public void Initialize(ICapturableAspect newCapturableBridge, Canvas canvas)
        {
            this.capturableBridge = newCapturableBridge;
            this.fogOfWarActor = newCapturableBridge.Owner.GetActiveAspect<IFogOfWarActorAspect>();
            // Base Initialize attaches the bar to the owner's transform and positions it
            // immediately.
            Initialize(canvas, this.capturableBridge.Owner.transform);

            contentAABBHelper = new ContentAABBHelper((RectTransform)canvas.transform, (RectTransform)this.transform);
        }

        private void SetActiveContent(bool status)
        {
            this.content.SetActive(status);
        }

        private bool GetActiveContent()
        {
            return this.content.activeSelf;
        }

        protected override void Update()
        {
            // Base Update runs first, so a destroyed owner triggers Release before the aspect is
            // read.
            base.Update();

            // Nothing is shown until Initialize has stored the aspect.
            if (capturableBridge == null)
                return;

            if (capturableBridge.ElementState.Equals(CapturableElementState.Empty) || capturableBridge.IsCaptured)
            {
                SetActiveContent(false);
                return;
            }

			if (fogOfWarActor != null && !fogOfWarActor.IsVisible)
			{
				SetActiveContent(false);
				return;
			}

			// The position tested is the one set by the last LateUpdate or by Initialize.
			var positionIsVisibleInCanvasAssemblyPoint = contentAABBHelper.TestAABB(this.AnchoredPosition);

            // SetActive is called only when visibility changes, not every frame.
            if (GetActiveContent() != positionIsVisibleInCanvasAssemblyPoint)
                SetActiveContent(positionIsVisibleInCanvasAssemblyPoint);

            if (!positionIsVisibleInCanvasAssemblyPoint)
                return;

            // Fills both images with the capture percent.
            SetFillAmount(capturableBridge.GetCapturePercent);

            // A capture power within Mathf.Epsilon of zero hides the counter label.
            if (Math.Abs(capturableBridge.CapturePower) <= Mathf.Epsilon)
                captureCounterText.enabled = false;
            else
            {
                captureCounterText.enabled = true;
                // Length must be cleared before Capacity is set to 0, because a capacity below the
                // current length throws.
                capturedStatusString.Length = 0;
                capturedStatusString.Capacity = 0;
                // For example, a power of 3 gives "x3". The float is formatted with the current
                // culture.
                capturedStatusString.AppendFormat("x{0}", capturableBridge.CapturePower);
                captureCounterText.text = capturedStatusString.ToString();
            }
        }

        private void SetFillAmount(float value)
        {
            // Values at or below float.Epsilon hide both images. Otherwise both show the same
            // fill, so 0.25 fills a quarter.
            if (value > float.Epsilon)
            {
                this.indicatorHoop.enabled = true;
                this.indicator.enabled = true;
                this.indicator.fillAmount = value;
                this.indicatorHoop.fillAmount = value;
            }
            else
            {
                this.indicatorHoop.enabled = false;
                this.indicator.enabled = false;
            }
        }

        protected override void Release()
        {
            // With no subscribers, SafeInvoke makes this do nothing.
            OnNeedRelease.SafeInvoke(this);
        }
    }
}
