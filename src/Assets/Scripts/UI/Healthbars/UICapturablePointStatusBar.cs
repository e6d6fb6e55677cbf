/*
 * Draws a world-anchored status marker over a capturable point and refreshes it every frame from
 * the point's capture state. Initialize binds the point, tints the fill by team, subscribes to
 * capture and team-change events, and sets up the on-screen test and fog-of-war lookup. Update
 * then hides the content when the point is off screen or in fog, shows a locker for Empty points,
 * or shows the fill plus one state icon. Release must run to detach the event handlers that
 * Initialize added.
 */
using System.Text;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visuals;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICapturablePointStatusBar : UIAttachedElement
    {
        [SerializeField] private Image indicator;
        [SerializeField] private Image indicatorHoop;
        [SerializeField] private Image shield;
        [SerializeField] private Image swordsImage;
        [SerializeField] private Image lockImage;
        [SerializeField] private Text captureCounterText;
        [SerializeField] private GameObject content;
        [SerializeField] private Image clearImage;
        
        /// <summary>
        /// Lookup table for the fill tint; the first entry whose Team matches is used, and a team
        /// with no entry leaves the current colours unchanged.
        /// </summary>
        public TeamColors[] TeamColors;
        /// <summary>
        /// Checked first in Update; while set, it overrides every other state and shows only the
        /// lock.
        /// </summary>
        [HideInInspector] public bool IsForceLocked;

        /// <summary>
        /// When true, the state icons are already hidden, so DisableUIElements can skip the work.
        /// </summary>
        private bool isUIElementsDisabled;
        /// <summary>
        /// Cached locker state so EnableLocker only touches the UI on a change; Update clears it
        /// when the marker leaves the screen, so the locker is applied again when it returns.
        /// </summary>
        private bool isLockerEnabled;

        [SerializeField] private Animator CapturePointCircleAnimator;
        [SerializeField] private GameObject hoopsObject;
        private float lastCapturePercent;

        private StringBuilder capturedStatusString = new StringBuilder();

        private ContentAABBHelper contentAABBHelper;
        /// <summary>
        /// Starts true to match content being active at spawn, so the first SetActiveContent(false)
        /// really hides it.
        /// </summary>
        private bool activeContentState = true;
        private ICapturableAspect capturablePoint;

        IFogOfWarActorAspect fogOfWarActor;
        
        public void Initialize(ICapturableAspect newCapturablePoint, Canvas canvas)
        {
            capturablePoint = newCapturablePoint;
            // Applies the current team tint before any change event arrives; the element argument
            // is unused by the handler.
            SetIndicatorsColors(capturablePoint.PointTeam, null);
            capturablePoint.OnCaptured += AnimateTeamCapture;

            Initialize(canvas, capturablePoint.Owner.transform);
            contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform, transform as RectTransform, false);

            ITeamAspect teamAspect = capturablePoint.Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect == null)
            {
                Debug.LogErrorUI("Team aspect are null while trying set team for visuals!!!");
                return;
            }

            // The handler's signature matches OnTeamChanged, so the tint follows ownership changes
            // until Release removes it.
            teamAspect.OnTeamChanged += SetIndicatorsColors;

            fogOfWarActor = newCapturablePoint.Owner.GetActiveAspect<IFogOfWarActorAspect>();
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

            lockImage.enabled = false;
            shield.enabled = false;
            swordsImage.enabled = false;
            captureCounterText.enabled = false;
            clearImage.enabled = false;
            isUIElementsDisabled = true;
        }

        protected override void Update()
        {
            // Runs first so the base element can position itself before AnchoredPosition is read
            // below.
            base.Update();

            if (IsForceLocked)
            {
                DisableUIElements();
                EnableLocker(true);
                return;
            }

            bool isOnScreen = contentAABBHelper.TestAABB(AnchoredPosition);
            if (!isOnScreen || (fogOfWarActor != null && !fogOfWarActor.IsVisible))
            {
                SetActiveContent(false);
                // Cleared so the locker state is applied fresh once the point is visible again.
                isLockerEnabled = false;
                return;
            }

            // Hides every state icon, so at most one is re-enabled below for the current state.
            DisableUIElements();

            if (capturablePoint.ElementState.Equals(CapturableElementState.Empty))
            {
                // Empty points show no fill. They show a lock or nothing, depending on their
                // neighbours.
                SetLockerState(capturablePoint);
                return;
            }

            // Resetting the flag makes the next frame hide the icons again, so an icon from a
            // previous state never lingers.
            isUIElementsDisabled = false;
            isLockerEnabled = false;
            SetActiveContent(true);
            // For example, 0.4 fills both images to 40 percent. Zero or less hides them.
            SetFillAmount(capturablePoint.GetCapturePercent);

            switch (capturablePoint.ElementState)
            {
                case CapturableElementState.Locked:
                    // Locked and FullyCaptured return early so the hoops stay hidden. The other
                    // states fall through to show them.
                    hoopsObject.SetActive(false);
                    lockImage.enabled = true;
                    return;
                case CapturableElementState.Defending:
                    shield.enabled = true;
                    break;
                case CapturableElementState.Contesting:
                    swordsImage.enabled = true;
                    break;
                case CapturableElementState.FullyCaptured:
                    hoopsObject.SetActive(false);
                    clearImage.enabled = true;
                    return;
                case CapturableElementState.UnderCapturing:
                    captureCounterText.enabled = true;
                    // The builder is emptied and refilled each frame, so a power of 3 produces the
                    // text "x3".
                    capturedStatusString.Clear();
                    capturedStatusString.Capacity = 0;
                    capturedStatusString.AppendFormat("x{0}", capturablePoint.CapturePower);
                    captureCounterText.text = capturedStatusString.ToString();
                    break;
            }

            hoopsObject.SetActive(true);
        }

        private void SetFillAmount(float value)
        {
            // Treats zero or negative progress as none and hides both images, so no empty ring is
            // drawn.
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

        private void SetIndicatorsColors(Team team, IGameObject element)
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

        private void AnimateTeamCapture(Team team, ICapturableAspect capturableAspect)
        {
            // Layer -1 and normalized time 0 restart the "Show" state from its start, so each new
            // capture replays the full animation.
            CapturePointCircleAnimator.Play("Show", -1, 0f);
        }

        private void SetLockerState(ICapturableAspect capturablePoint)
        {
            // A point with neither a left nor a right neighbour gets no marker at all.
            if (capturablePoint.LeftPoint == null && capturablePoint.RightPoint == null)
            {
                SetActiveContent(false);
            }
            else
            {
                EnableLocker(capturablePoint.IsLocked);
            }
        }

        private void EnableLocker(bool lockerState)
        {
            if (isLockerEnabled == lockerState)
                return;

            SetActiveContent(lockerState);
            // The fill is hidden whether the lock is switched on or off. Update turns it back on
            // through SetFillAmount when a non-Empty state returns.
            indicator.enabled = false;
            if (lockerState)
            {
                hoopsObject.SetActive(false);
                lockImage.enabled = true;
            }

            isLockerEnabled = lockerState;
        }

        protected override void Release()
        {
            if (capturablePoint != null)
            {
                // Looks the team aspect up again because only the capturable point is stored. If
                // it is missing, only the capture handler is removed.
                ITeamAspect teamAspect = capturablePoint.Owner.GetActiveAspect<ITeamAspect>();
                if (teamAspect != null)
                {
                    teamAspect.OnTeamChanged -= SetIndicatorsColors;
                }

                capturablePoint.OnCaptured -= AnimateTeamCapture;
            }
        }
    }
}
