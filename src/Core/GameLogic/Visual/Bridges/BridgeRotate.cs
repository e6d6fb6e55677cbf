/*
 * Rotates the bridge in step with the current user's team capture percent, easing toward each new
 * value. Start checks the base aspects, then subscribes to capture, percent and visibility events.
 * A percent change stores a target angle and enables the component, and Update lerps currentAngle
 * toward it and rotates by each frame's delta until it is within DestinationEpsilon. While the
 * bridge is hidden, percent changes switch the component off, and a visibility change snaps the
 * rotation straight to the current percent. Capture switches the component off for good.
 */
using Core.GameLogic.Visual.Bridges;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using JetBrains.Annotations;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;

namespace Core.GameLogic.Visual.Bridges
{
    public partial class BridgeRotate : BridgeVisualBase
    {
        /// <summary>
        /// Rotation per unit of capture percent; every applied rotation is this vector times a
        /// change in percent, so a full 0 to 1 capture adds exactly this rotation.
        /// </summary>
        [SerializeField]
        private Vector3 rotationSpeed;

        /// <summary>
        /// Lerp rate per second; multiplied by Time.deltaTime in Update.
        /// </summary>
        [SerializeField] private float speed;
        /// <summary>
        /// Holds the angle interpolated for the current frame, not a speed; it is copied into
        /// currentAngle right after use.
        /// </summary>
        private float currentSpeed;
        private float currentAngle;
        private float destinationAngle;

        private const float DestinationEpsilon = 0.001f;

        [UsedImplicitly]
        private void Start()
        {
            // Without both aspects the handlers would dereference null, so the component stays
            // disabled and never subscribes.
            if (!TryInitialize())
            {
                enabled = false;
                return;
            }
            capturableAspect.OnCaptured += OnCaptured;
            capturableAspect.OnCapturablePercentChanged += OnCapturablePercentChanged;
            fogOfWarActor.OnVisibleChanged += OnVisibleChanged;
        }
        private void OnCapturablePercentChanged(float percent)
        {
            if (!fogOfWarActor.IsVisible)
            {
                enabled = false;
                return;
            }
            // The target comes from the current user's team percent, not from the event's percent
            // argument.
            destinationAngle = capturableAspect.GetCapturePercentForTeam(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team);
            enabled = true;
        }
        private void OnCaptured(Team team, ICapturableAspect capturableAspect)
        {
            enabled = false;
        }
        
        private void OnVisibleChanged(bool state)
        {
            if (capturableAspect.IsCaptured)
                return;
            float angle = capturableAspect.GetCapturePercentForTeam(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team);
            // Applies the whole change in one step, so progress made while hidden is not animated;
            // for example currentAngle 0.2 and angle 0.7 rotate by rotationSpeed * 0.5 at once.
            transform.Rotate(rotationSpeed * (angle - currentAngle));
            currentAngle = angle;
            // Target equals current, so Update has nothing to animate until the next percent
            // change.
            destinationAngle = currentAngle;
            enabled = state;
        }
        
        [UsedImplicitly]
        private void Update()
        {
            // Returns without disabling, so animation resumes if the actor becomes visible while
            // still enabled.
            if (!fogOfWarActor.IsVisible)
                return;
            // Lerp toward the target; the rotation step is the signed change from the previous
            // angle.
            currentSpeed = Mathf.Lerp(currentAngle, destinationAngle, speed * Time.deltaTime);
            // Example: currentAngle 0.4, destinationAngle 0.8, speed 5, deltaTime 0.02 gives t
            // 0.1, a new angle of 0.44 and a rotation of rotationSpeed * 0.04.
            transform.Rotate(rotationSpeed * (currentSpeed - currentAngle));
            currentAngle = currentSpeed;
            // Lerp only approaches the target, so this epsilon is what ends the animation and
            // stops Update.
            if (Mathf.Abs(currentAngle - destinationAngle) < DestinationEpsilon) enabled = false;
        }
    }
}
