/*
 * Control aspect for a unit that forwards control state from its owner's user object. StartAspect
 * finds the user object and subscribes to its active control aspect's four events, re-raising each
 * through this aspect's own events. Property reads pass through to that aspect and give false,
 * zero or null when it is missing. Release unsubscribes from the active aspect and clears local
 * handlers, and CopyEvents carries handlers over from a previous realization.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject)]
    public class UserUnitControlAspect : BaseSwitchableNetworkAspect, IControlAspect
    {
        private IGameObject UserObject;
        
        /// <summary>
        /// Looked up on every access, so it returns whichever control aspect the user object has
        /// active at that moment.
        /// </summary>
        private IControlAspect UserControlAspect => UserObject?.GetActiveAspect<IControlAspect>();
        
        public bool HasMoveInput => UserControlAspect?.HasMoveInput ?? false;
        
        public Vector3 fireFacingDirection => UserControlAspect?.fireFacingDirection ?? Vector3.zero;
        public bool HasFireInput => UserControlAspect?.HasFireInput ?? false;
        /// <summary>
        /// Null when there is no user control aspect, so callers must check before use.
        /// </summary>
        public ComplexBoolValue IsUnderStun => UserControlAspect?.IsUnderStun;
        
        public Action<Vector3> OnCahngeFireDirection { get; set; }
        public Action<bool> OnChangeFireInput { get; set; }
        public Action<bool> OnChangeMoveInput { get; set; }
        public Action<Vector3, float> OnChangeMovementDirection { get; set; }
        
        public override void StartAspect()
        {
            UserObject = Owner.GetUserObject();
            // Only logs. Execution continues, and the null check below then returns.
            if (UserObject == null)
            {
                Debug.LogError("Не могу найти UserObject для Owner.UserId: " + Owner.UserId);
            }

            // Without a user control aspect, nothing is subscribed and this aspect reports no
            // input.
            if (UserControlAspect == null)
            {
                Debug.LogError("StartAspect() - У подконтрольного обьекта нет юзер обьекта с котрол аспектом? имя обькта: " + name + " юзер обьект: " + UserObject?.GameObjectConfig?.name);
                return;
            }
            // Relays go through named methods so Release can remove the same delegates.
            UserControlAspect.OnChangeMoveInput += UserControlOnChangeMoveInput;
            UserControlAspect.OnChangeMovementDirection += UserControlOnChangeMovementDirection;
            UserControlAspect.OnCahngeFireDirection+= UserControlOnCahngeFireDirection;
            UserControlAspect.OnChangeFireInput+= UserControlOnChangeFireInput;
        }

        public override void Release()
        {
            if (UserControlAspect == null)
            {
                return;
            }
            UserControlAspect.OnChangeMoveInput -= UserControlOnChangeMoveInput;
            UserControlAspect.OnChangeMovementDirection -= UserControlOnChangeMovementDirection;
            UserControlAspect.OnCahngeFireDirection -= UserControlOnCahngeFireDirection;
            UserControlAspect.OnChangeFireInput -= UserControlOnChangeFireInput;
            OnCahngeFireDirection = null;
            OnChangeFireInput = null;
            OnChangeMoveInput = null;
            OnChangeMovementDirection = null;
        }

        public override void CopyEvents(IAspect oldRealization)
        {
            var oldAspect = oldRealization.Cast<IControlAspect>();
            OnCahngeFireDirection = oldAspect.OnCahngeFireDirection;
            OnChangeFireInput = oldAspect.OnChangeFireInput;
            OnChangeMoveInput = oldAspect.OnChangeMoveInput;
            OnChangeMovementDirection = oldAspect.OnChangeMovementDirection;
        }

        private void UserControlOnChangeMoveInput(bool value)
        {
            OnChangeMoveInput?.Invoke(value);
        }
        
        private void UserControlOnChangeMovementDirection(Vector3 direction, float time)
        {
            OnChangeMovementDirection?.Invoke(direction, time);
        }
        
        private void UserControlOnCahngeFireDirection(Vector3 direction)
        {
            OnCahngeFireDirection?.Invoke(direction);
        }

        private void UserControlOnChangeFireInput(bool value)
        {
            OnChangeFireInput?.Invoke(value);
        }

        /// <summary>
        /// Logs an error and does nothing else.
        /// </summary>
        public void InitializeControl()
        {
            Debug.LogError("InitializeControl() - UserUnitControlAspect этава не умеет! И это должно быть выпилено из интерфейса");
        }

        /// <summary>
        /// Logs an error and returns the owner itself.
        /// </summary>
        public IGameObject GetActiveUnit()
        {
            Debug.LogError("InitializeControl() - UserUnitControlAspect этава не умеет! И это должно быть выпилено из интерфейса");
            return Owner;
        }

        public void ResubmitMovementDirection()
        {
            // Does nothing when there is no user control aspect.
            UserControlAspect?.ResubmitMovementDirection();
        }
    }
}
