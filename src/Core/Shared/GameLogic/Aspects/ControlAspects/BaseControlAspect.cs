/*
 * Base for switchable network control aspects that hold move and fire input and raise an event on
 * every assignment of those values. Stun is a serialized ComplexBoolValue.
 * InitializeSerializableVariables registers it and listens for changes, and StartAspect sets it to
 * a base value of false for the owner's user. Each stun change unsubscribes or resubscribes input
 * through the subclass's abstract methods. CopyEvents carries the four handlers over from a
 * previous realization, and Release clears them.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    public abstract class BaseControlAspect : BaseSwitchableNetworkAspect, IControlAspect
    {
        private Vector3 fireDirection;

        private bool hasMoveInput;
        private bool hasFireInput;

        public ComplexBoolValue IsUnderStun { get; } = new ComplexBoolValue();

        public Action<bool> OnChangeMoveInput { get; set; }
        
        public bool HasMoveInput
        {
            // The event fires on every assignment, even when the value does not change.
            get => hasMoveInput; protected set
            {
                hasMoveInput = value;
                OnChangeMoveInput?.Invoke(hasMoveInput);
            }   
        }

        public Action<Vector3, float> OnChangeMovementDirection { get; set; }
        
        public Vector3 fireFacingDirection
        {
            get => fireDirection;
            protected set
            {
                fireDirection = value;
                OnCahngeFireDirection?.Invoke(fireDirection);
            }
        }

        public bool HasFireInput
        {
            get => hasFireInput;

            protected set
            {
                hasFireInput = value;
                OnChangeFireInput?.Invoke(hasFireInput);
            }
        }

        public Action<Vector3> OnCahngeFireDirection { get; set; }
        public Action<bool> OnChangeFireInput { get; set; }
        public byte LastSelectedGunIndex { get; protected set; }

        /// <summary>
        /// For a user object, the controlled unit is the one it reports; any other owner controls
        /// itself.
        /// </summary>
        protected virtual IGameObject GetActiveUnit()
        {
            return Owner.GameObjectConfig.GameObjectType.Equals(GameObjectType.UserObject) ? Owner.GetUserControlledUnit() : Owner;
        }

        public override void Release()
        {
            IsUnderStun.Release();
            OnCahngeFireDirection = null;
            OnChangeFireInput = null;
            OnChangeMoveInput = null;
            OnChangeMovementDirection = null;
        }

        /// <summary>
        /// Handlers are copied so that subscribers of the previous realization keep receiving
        /// events after the switch.
        /// </summary>
        public override void CopyEvents(IAspect oldRealization)
        {
            var oldAspect = oldRealization.Cast<IControlAspect>();
            OnCahngeFireDirection = oldAspect.OnCahngeFireDirection;
            OnChangeFireInput = oldAspect.OnChangeFireInput;
            OnChangeMoveInput = oldAspect.OnChangeMoveInput;
            OnChangeMovementDirection = oldAspect.OnChangeMovementDirection;
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(IsUnderStun);
            IsUnderStun.OnChangeValue += OnChangeIsUnderStun;
        }

        private void OnChangeIsUnderStun(bool value)
        {
            // While stunned, input events are unsubscribed so input stops reaching the unit; they
            // are subscribed again when the stun ends.
            if (value)
            {
                UnsubscribeEvents();
            }
            else
            {
                SubscribeEvents();
            }
        }
        
        public override void StartAspect()
        {
            IsUnderStun.InitializeValue(new ComplexBoolData{BaseValue = false}, Owner.UserId);
        }
        
        protected abstract void SubscribeEvents();
        protected abstract void UnsubscribeEvents();

        public abstract void ResubmitMovementDirection();
    }
}
