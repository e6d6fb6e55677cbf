/*
 * Plays a projectile along a curve taken from TrajectoryMovableAspectConfig, driven by network
 * data. OnDeserializeAspect receives a destination and a start point and hands them to
 * SetNewPoints. SetNewPoints restarts the clock, raises the moving flag and builds a transform
 * matrix for the segment. Each LateUpdate then samples the curve at Factor and maps the sample
 * into world space through that matrix. It clears IsMoving once Factor reaches 1.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Movable;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;

namespace Core.Shared.GameLogic.Aspects
{
	[NetworkAspectProcessor(GameObjects.GameObjectType.Projectile)]
	public partial class TrajectoryMovableAspect : BaseSwitchableNetworkAspect, IMovableAspect
	{
		public Vector3 StartingPoint { get; private set; }

		private Vector3 destination;
		private Vector3 movementDirection;

        #region Fields

        /// <summary>
        /// Bit in the delta mask that says a new destination and start point follow in the stream.
        /// </summary>
        private const byte PointsBit = 1 << 0;
        private byte networkMask;

        private float startTime;
        private bool isMoving;
        private bool hasDestination;
        private Matrix4x4 transformationMatrix = Matrix4x4.identity;
        /// <summary>
        /// Used both as the full-strength base for the modifiers and as the Factor at which a
        /// trajectory ends.
        /// </summary>
        private const float MaxFactorValue = 1f;
        #endregion

        #region Aspect values

        #region Change moving

        public Action<bool> OnChangeMoving { get; set; }

        #endregion

        #region Teleport

        public Action OnTeleported { get; set; }

        #endregion

        #region Movement

        public Vector3 MovementDirection { get => movementDirection; private set => movementDirection = value; }
		public bool IsMoving 
		{
			get => isMoving;
			private set
			{
				// OnChangeMoving fires only on a real change, so setting the same value twice
				// raises nothing.
				if (value == isMoving)
				{
					return;
				}
				isMoving = value;
				OnChangeMoving?.Invoke(value);
			}
		}

		private Vector3 Destination
        {
            get => destination;
			// Any assignment, even Vector3.zero, marks a destination as present, which is what
			// lets Factor leave 0.
			set
			{
				destination = value;
                hasDestination = true;
            }
		}
		/// <summary>
		/// Elapsed seconds divided by BaseSpeed, clamped to 0..1, so BaseSpeed acts as the flight
		/// duration: with BaseSpeed 2 and one second since SetNewPoints, Factor is 0.5. It stays 0
		/// until a destination has been set.
		/// </summary>
		public float Factor => hasDestination ? Mathf.Clamp01((Time.time - startTime)/BaseSpeed) : 0;
		private TrajectoryMovableAspectConfig Config => GetConfig<TrajectoryMovableAspectConfig>();

        public ComplexBoolValue IsFlyMode { get; private set; } = new ComplexBoolValue();
        public ComplexFloatValue MoveModificator { get; } = new ComplexFloatValue(MaxFactorValue);
        public ComplexFloatValue FlyingTimeModificator { get; } = new ComplexFloatValue(MaxFactorValue);

        public ComplexBoolValue StopModificator { get; private set; }
        public ComplexBoolValue FixedInputDirectionModificator { get; private set; }
        public ComplexBoolValue FixedDirectionModificator { get; private set; }
        public ComplexBoolValue IsGhost { get; private set; }

        /// <summary>
        /// Nothing in this class assigns it; it is only registered in
        /// InitializeSerializableVariables and read through BaseSpeed.
        /// </summary>
        private readonly SerializableFloat baseSpeed = new SerializableFloat();
        public float BaseSpeed => baseSpeed.CurrentValue;

        #endregion

        #endregion

        #region Initialization & unitilization

        public override void StartAspect()
        {
            MoveModificator.InitializeValue(new ComplexFloatData
            {
                BaseValue = MaxFactorValue,
            }, Owner.UserId);
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(MoveModificator);
            AddNewVariable(baseSpeed);
        }

        /// <summary>
        /// Clears the flags directly rather than through IsMoving, so no OnChangeMoving fires
        /// during release, then drops both delegates.
        /// </summary>
        public override void Release()
        {
            MoveModificator.Release();
            hasDestination = false;
            isMoving = false;

            OnChangeMoving = null;
            OnTeleported = null;
        }

        /// <summary>
        /// Carries the listeners of the previous realization over, so subscribers stay attached
        /// when this aspect replaces it.
        /// </summary>
        public override void CopyEvents(IAspect oldRealization)
        {
            var clientMovable = oldRealization.Cast<IMovableAspect>();
            OnChangeMoving = clientMovable.OnChangeMoving;
            OnTeleported = clientMovable.OnTeleported;
        }
        #endregion

        #region Teleport

        public void TeleportTo(Vector3 point, TeleportType teleportType)
        {
            Debug.LogError("NOT IMPLEMENTED TELEPORT!");
        }

        #endregion

        #region Other aspects

        public void SetModeOfMovement(ModeOfMovement movementMode, Vector3 movementDirection)
        {
            Debug.LogError("NOT IMPLEMENTED SetModeOfMovement!");
        }
        
        public void AppendPhisicForce(Vector3 force, float minimalTime)
        {
            Debug.LogError("NOT IMPLEMENTED FORCE!");
        }

        public void AppendPhisycAffector(PhisycEffector affector)
        {
            Debug.LogError("NOT IMPLEMENTED Phisyc Affector!");
        }

        #endregion

        #region Deprecated methods

        public void SetDestination(Vector3 newDestination, bool recalculatePath = false)
        {
            Debug.LogError("You try set Destination at client!");
        }

        public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
        {

        }

        #endregion

        protected void LateUpdate()
        {
            if (IsMoving)
            {
                float factor = Factor;
                Vector3 point = Config.MovementCurve.Evaluate(factor);

                // Example: start (0,0,0) and destination (0,0,10) give an identity rotation and a
                // scale of 10, so a curve point (0,1,0.5) is placed at (0,10,5).
                transform.position = transformationMatrix.MultiplyPoint3x4(point);

                if (factor >= MaxFactorValue)
                    IsMoving = false;
            }
        }

        /// <summary>
        /// Destination and StartingPoint must be set before CalculateMatrix reads them; resetting
        /// startTime makes Factor run again from 0, and OnTeleported fires for every new pair of
        /// points.
        /// </summary>
        private void SetNewPoints(Vector3 newDestination, Vector3 newStartPoint)
        {
            Destination = newDestination;
            StartingPoint = newStartPoint;
            startTime = Time.time;
            IsMoving = true;
            CalculateMatrix();
            OnTeleported?.Invoke();
        }

        /// <summary>
        /// Maps curve space onto the segment: the origin goes to StartingPoint and local (0,0,1)
        /// goes to Destination, because the rotation turns +Z toward the destination and the
        /// uniform scale equals the distance.
        /// </summary>
        private void CalculateMatrix()
        {
            Vector3 difference = Destination - StartingPoint;
            MovementDirection = difference.normalized;
            transformationMatrix.SetTRS(StartingPoint, Quaternion.LookRotation(MovementDirection), difference.magnitude * Vector3.one);
        }

         protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                // Initial state layout: a moving flag, then either the destination and start
                // point, or a single resting position.
                bool isMoving = networkReader.ReadBoolean();
                if (isMoving)
                {
                    Vector3 destination = networkReader.ReadVector3();
                    Vector3 startingPoint = networkReader.ReadVector3();
                    SetNewPoints(destination, startingPoint);
                }
                else
                {
                    transform.position = networkReader.ReadVector3();
                }
                // In the moving case SetNewPoints has already set this; in the resting case it
                // switches movement off and fires OnChangeMoving if it was on.
                IsMoving = isMoving;
            }
            else
            {
                // Delta updates carry a mask byte; points follow only when PointsBit is set,
                // otherwise nothing more is read.
                byte newNetworkMask = networkReader.ReadByte();
                if (IsBitSerialized(PointsBit, newNetworkMask))
                {
                    Vector3 destination = networkReader.ReadVector3();
                    Vector3 startingPoint = networkReader.ReadVector3();
                    SetNewPoints(destination, startingPoint);
                }
            }
        }
    }
		}
