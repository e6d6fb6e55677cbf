/*
 * Binds one on-screen joystick to caller callbacks and turns stick input into a flat world
 * direction based on the camera's yaw. Subscribe first drops any earlier binding. It then uses the
 * joystick given to the constructor, or else looks one up by type, and fires the down callback at
 * once if the stick is already held. Unsubscribe detaches and fires the up callback for a press
 * still held. ScreenRight and ScreenForward start at zero, so UpdateScreenCoordinates must run
 * before moves give a direction.
 */
using System;
using Core.Shared.GameLogic.Data;
using Core.UI.SlotsElements;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    public partial class JoysticReference
    {
        private Action<Vector3> OnMoveCallBack;

        private JoysticksType? currentType;
        
        protected Action OnDownCallBack;
        protected Action OnUpCallBack;

        private bool isPressed;
        
        private SlotJoystickElement defaultJoystick;
        private SlotJoystickElement joystick;
        public JoysticReference(SlotJoystickElement joy = null)
        {
            defaultJoystick = joy;
        }
        
        public Vector3 ScreenForward { get; private set; }
        public Vector3 ScreenRight { get; private set; }

        /// <summary>
        /// Only yaw is used, so camera pitch does not tilt directions. For example, a yaw of 90
        /// gives ScreenForward (1,0,0) and ScreenRight (0,0,-1).
        /// </summary>
        public void UpdateScreenCoordinates()
        {
            var screenMat =
                Quaternion.Euler(0, Camera.main.transform.eulerAngles.y,
                    0);
            ScreenForward = (screenMat * Vector3.forward);
            ScreenRight = (screenMat * Vector3.right);
        }

        public void Subscribe(JoysticksType type, Action onDownCallBack, Action onUpCallBack, Action<Vector3> onMoveCallBack)
        {
            // The previous binding's up callback fires here, before the new callbacks replace it.
            Unsubscribe();
            
            currentType = type;
            joystick = defaultJoystick;
            if (joystick == null)
            {
                joystick = Client.Game.UI.SlotsElementsManager.GetJoystickByType(type);
            }
            // When no joystick is found, the call logs and returns before any events or callbacks
            // are stored.
            if (joystick == null)
            {
                Debug.LogError("Error while trying subscribe on attack joystick!!!");
                return;
            }
            joystick.OnDown += OnDown;
            joystick.OnUp += OnUp;
            joystick.OnMove += OnMove;
            OnDownCallBack = onDownCallBack;
            OnUpCallBack = onUpCallBack;
            OnMoveCallBack = onMoveCallBack;
            
            if (joystick.IsPressed)
            {
                isPressed = true;
                OnDownCallBack?.Invoke();
            }
        }

        public void Unsubscribe()
        {
            // Nothing is bound, so there is nothing to detach and no up callback fires.
            if (!currentType.HasValue)
            {
                return;
            }
            
            if (joystick != null)
            {
                joystick.OnDown -= OnDown;
                joystick.OnUp -= OnUp;
                joystick.OnMove -= OnMove;
            }

            currentType = null;
            joystick = null;
            // Closes a held press so the caller does not stay in the down state.
            if (isPressed)
            {
                OnUpCallBack?.Invoke();
            }
            isPressed = false;
        }

        private void OnMove(float x, float y)
        {
            // Y is dropped and the vector normalized, so any stick deflection gives a unit
            // direction. With a yaw of 0, x=1 and y=0 give (1,0,0); zero input stays a zero
            // vector.
            var direction = x * ScreenRight + y * ScreenForward;
            direction.y = 0;
            direction.Normalize();
            
            OnMoveCallBack?.Invoke(direction);
        }
        
        private void OnDown(string joystickName)
        {
            isPressed = true;
            OnDownCallBack?.Invoke();
        }

        private void OnUp(string joystickName)
        {
            isPressed = false;
            OnUpCallBack?.Invoke();
        }
    }
}
