/*
 * Moves a projectile or unit on the client toward a destination received over the network, while
 * also tracking a separately synced server position and pulling the visible object onto it. Each
 * frame, Update advances the transform toward the destination at the configured flying speed. It
 * then nudges the transform toward the server position, or snaps to it when the gap exceeds the
 * config's bad distance. Finally it advances the server position by the same step. Members that
 * would query or command movement only log an error here. The movement and teleport callbacks are
 * copied over when one realization replaces another.
 */
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Projectile, GameObjectType.Unit)]
    public partial class ToPointMovableAspect : BaseSwitchableNetworkAspect, IMovableAspect
    {
        /// <summary>
        /// Synced wrappers. The Destination and ServerPosition properties read and write their
        /// CurrentValue.
        /// </summary>
        private SerializableVector3 destination;
        private SerializableVector3 serverPosition;
        /// <summary>
        /// Holds the last heading taken at least 0.01 units from the destination. It stays
        /// unchanged once the object arrives.
        /// </summary>
        private Vector3 movementDirection;

        private ToPointMovableAspectConfig Config => GetConfig<ToPointMovableAspectConfig>();
        public Action<bool> OnChangeMoving { get; set; }
        public Action OnTeleported { get; set; }
        /// <summary>
        /// Fraction of the gap to the server position closed each frame. A 1-unit gap becomes 0.9
        /// after one frame and about 0.35 after ten.
        /// </summary>
        const float CONTRACTIONFORCE = 0.1f;

        public ToPointMovableAspect()
        {
            // Both start at the origin until StartAspect copies the transform's position into
            // them.
            serverPosition = new SerializableVector3(Vector3.zero);
            destination = new SerializableVector3(Vector3.zero);

            MoveModificator = new ComplexFloatValue(1f);
            StopModificator = new ComplexBoolValue(false);
        }

        public override void StartAspect()
        {
            base.StartAspect();

            // Resets both modifiers to base values 1 and false, keyed to the owner's user id.
            MoveModificator.InitializeValue(new ComplexFloatData() { BaseValue = 1f }, Owner.UserId);
            StopModificator.InitializeValue(new ComplexBoolData { BaseValue = false }, Owner.UserId);

            // Starting both points at the current position means Update neither moves nor corrects
            // the object until network data changes them.
            ServerPosition = Destination = transform.position;
        }

        public override void Release()
        {
            // Releases the modifiers and clears both callbacks, so this aspect holds no references
            // to former subscribers.
            MoveModificator.Release();
            StopModificator.Release();

            OnChangeMoving = null;
            OnTeleported = null;
        }

        public override void InitializeSerializableVariables()
        {
            // Registers the networked values with the base class. The two position wrappers are
            // the ones Update reads.
            AddNewVariable(MoveModificator);
            AddNewVariable(serverPosition);
            AddNewVariable(destination);
        }

        public override void CopyEvents(IAspect oldRealization)
        {
            // Keeps subscribers attached when this realization replaces another, by taking over
            // the old one's callbacks rather than requiring them to subscribe again.
            IMovableAspect castedOldRealization = oldRealization.Cast<IMovableAspect>();
            OnChangeMoving              = castedOldRealization.OnChangeMoving;
            OnTeleported                = castedOldRealization.OnTeleported;
        }

        /// <summary>
        /// Not tracked on this side; reading it logs an error and returns false.
        /// </summary>
        public bool IsMoving
        {
            get
            {
                Debug.LogError("You try get IsMoving at client!");
                return false;
            }
        }


        public ComplexBoolValue IsFlyMode { get; }
        public ComplexFloatValue MoveModificator { get; }
        public Vector3 ServerPosition { get { return serverPosition.CurrentValue; } set { serverPosition.CurrentValue = value; } }
        private Vector3 Destination { get { return destination.CurrentValue; } set { destination.CurrentValue = value; } }
        public Vector3 MovementDirection { get => movementDirection; private set => movementDirection = value; }

        /// <summary>
        /// Used as units per second in Update, both for the visible transform and for the server
        /// position estimate.
        /// </summary>
        public float BaseSpeed => Config.FlyingSpeed;

        public float Factor
        {
            get
            {
                Debug.LogError("You try get Factor at client!");
                return 0f;
            }
        }


        public ComplexBoolValue StopModificator { get; }
        public ComplexBoolValue FixedInputDirectionModificator { get; }
        public ComplexBoolValue FixedDirectionModificator { get; }
        public ComplexBoolValue IsGhost { get; }

        public void TeleportTo(Vector3 point, TeleportType teleportType)
        {
            Debug.LogError("NOT IMPLEMENTED TELEPORT!");
        }

        public void SetModeOfMovement(ModeOfMovement movementMode, Vector3 movementDirection)
        {
            Debug.LogError("NOT IMPLEMENTED SetModeOfMovement!");
        }

        public void AppendPhisicForce(Vector3 force, float minimalTime)
        {
            Debug.LogError("Phisic Force isn't supported in ToPoint!");
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
            Debug.LogError("AppendPhisyc Affector isn't supported in ToPoint!");
        }

        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            Debug.LogError("You try set Destination at client!");
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {
            Debug.LogError("You try set Destination at client!");
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Red marks the destination and yellow the server position, both drawn one unit above
            // the actual point.
            Gizmos.DrawSphere(Destination + Vector3.up, 0.5f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(ServerPosition + Vector3.up, 0.5f);
        }

        protected void Update()
        {
            // The heading is only refreshed while at least 0.01 units away, so arriving does not
            // replace it with the direction of a near-zero vector.
            var d = (Destination - transform.position);
            if (d.magnitude >= 0.01f)
            {
                MovementDirection = d.normalized;
            }

            // The step length is speed times frame time; for example, a speed of 10 with a
            // 0.02-second frame gives a 0.2-unit step.
            transform.position = transform.position.PrecisionMove(Destination, Time.deltaTime * BaseSpeed);

            //Проверяем насколько сильно мы ошиблись. Если ошиблись сильно, телепортируемся на стоковое положение. Если не ошиблись, то сдвигаем чуть-чуть для плавного перехода
            if (Vector3.Distance(ServerPosition, transform.position) <= Config.BadDistance)
            {
                transform.position = Vector3.Lerp(transform.position, ServerPosition, CONTRACTIONFORCE);
            }
            else
            {
                transform.position = ServerPosition;
            }

            // Extrapolates the server position toward the destination at the same speed. Between
            // network updates, the correction target keeps moving with the object instead of
            // pulling it back.
            ServerPosition = ServerPosition.PrecisionMove(Destination, Time.deltaTime * BaseSpeed);
        }
    }
}
