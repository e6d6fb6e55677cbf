/*
 * Moves a networked unit on the client. If this user owns the unit, a lazily added
 * ClassicRigidbodyMoveHelper is driven by the control aspect's direction input and is pulled back
 * toward server positions. If another user owns it, the same server positions are smoothed onto
 * it. Server positions arrive by RPC into a time-stamped PositionBuffer. Modifier flags are
 * serialized ComplexValue variables whose change handlers update the helper, the GameObject layer
 * or the mode choice. Scripted motions (Bezier, gravity, teleport) install an offsetter that
 * overrides Update and sets serverLimitOffTimeout, which pauses reconciliation. StartAspect runs
 * first, AllAspectsStarted next, and Release undoes both sets of subscriptions.
 */
using System;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Aspects.Movable;
using Core.GameLogic.Aspects.MovableAspects.Util;
using Core.Shared.GameLogic.Aspects.Util;
using Core.Shared.GameLogic.Aspects.Visual;
using UnityEngine;
using UnityEngine.AI;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine.Networking;
using Core.Shared.ComplexValue;
using Core.Visual.Animations;
using Shared.UnityHelpers.NetworkExtension;

namespace Core.Shared.GameLogic.Aspects
{
	[NetworkAspectProcessor(GameObjectType.Unit)]
	public partial class ClassicMovableAspect : BaseSwitchableNetworkAspect, IMovableAspect
	{
		/// <summary>
		/// Server positions with their server time stamps, appended by
		/// AcceptMovementPositionFromServer and read back with a 0.15 s interpolation delay. Update
		/// uses it to smooth units owned by other users, FixedUpdate uses it to pull the owner
		/// back, and a morph target receives a copy.
		/// </summary>
		private PositionBuffer historyServerMove;
		/// <summary>
		/// Smoothed per-physics-step displacement, updated in FixedUpdate and returned as
		/// RealMovementDirection when the unit belongs to another user.
		/// </summary>
		private Vector3 localDirection;
		/// <summary>
		/// Owner position at the previous FixedUpdate, so the next step can measure the
		/// displacement that feeds localDirection.
		/// </summary>
		private Vector3 previosPosition;
		/// <summary>
		/// Zero-delay buffer that Update fills every frame with the helper position, with time -1,
		/// while this user owns the unit.
		/// </summary>
		public PositionBuffer ForServerHistoryBuffer { get; private set; }

		public ClassicMovableAspectConfig Config => GetConfig<ClassicMovableAspectConfig>();

		/// <summary>
		/// Each modifier below starts from a fixed base value tied to the owner's UserId in
		/// StartAspect and is released in Release.
		/// </summary>
		public ComplexFloatValue MoveModificator { get; } = new ComplexFloatValue();
		public ComplexBoolValue StopModificator { get; } = new ComplexBoolValue();
		public ComplexBoolValue IsGhost { get; } = new ComplexBoolValue();
		public ComplexBoolValue FixedInputDirectionModificator { get; } = new ComplexBoolValue();
		public ComplexBoolValue FixedDirectionModificator { get; } = new ComplexBoolValue();
		/// <summary>
		/// Unlike the flags, this value takes its base from the config, and
		/// InitializeSerializableVariables does not register it.
		/// </summary>
		public ComplexFloatValue MovementSpeed { get; } = new ComplexFloatValue();
		public ComplexBoolValue IsFlyMode { get; } = new ComplexBoolValue();


		/// <summary>
		/// Sets up the modifiers before Init builds the position buffers, because Update and
		/// FixedUpdate read those buffers from the first frame on. The owner event subscriptions
		/// here are removed again in Release.
		/// </summary>
		public override void StartAspect()
		{
			IsFlyMode.InitializeValue(new ComplexBoolData {BaseValue = false}, Owner.UserId);
			MoveModificator.InitializeValue(new ComplexFloatData {BaseValue = 1}, Owner.UserId);
			StopModificator.InitializeValue(new ComplexBoolData {BaseValue = false}, Owner.UserId);
			FixedInputDirectionModificator.InitializeValue(new ComplexBoolData {BaseValue = false}, Owner.UserId);
			FixedDirectionModificator.InitializeValue(new ComplexBoolData {BaseValue = false}, Owner.UserId);
			IsGhost.InitializeValue(new ComplexBoolData {BaseValue = false}, Owner.UserId);

			Config.MovementSpeed.InitializeValue(MovementSpeed, Owner.UserId);

			// The fresh speed object carries speed -1, which MovementSpeedResultOnChangeValue
			// ignores because it only accepts positive speeds.
			MovementState.CurrentValue = new MovementModeState();
			MovementSpeedResult.CurrentValue = new MovementSpeedSynhronical();
			Init();
			Owner.OnMorphedTo += OnMorphedToConvertationClient;
			Owner.OnChangeBelongToUser += OnChangeBelongToUser;
		}

		/// <summary>
		/// Subscribes to the control aspect's direction events. Without a control aspect, input
		/// never reaches the helper and only an error is logged. InitCommon then replays the
		/// current state and asks the control aspect to resend its direction.
		/// </summary>
		public override void AllAspectsStarted()
		{
			var controlAspect = Owner.GetActiveAspect<IControlAspect>();
			if (controlAspect != null)
			{
				controlAspect.OnChangeMovementDirection += OnChangeMovementDirection;
			}
			else
			{
				Debug.LogError("INIT MOVEMENT ERROR: Not Control Aspect");
			}

			InitCommon();
		}

		/// <summary>
		/// Undoes the subscriptions made in StartAspect and AllAspectsStarted. It also drops every
		/// listener of the two public events, so subscribers are not kept alive by this aspect.
		/// </summary>
		public override void Release()
		{
			IsFlyMode.Release();
			MoveModificator.Release();
			StopModificator.Release();
			FixedDirectionModificator.Release();
			FixedInputDirectionModificator.Release();
			IsGhost.Release();
			MovementSpeed.Release();
			ReleaseClient();

			var controlAspect = Owner.GetActiveAspect<IControlAspect>();
			if (controlAspect != null)
			{
				controlAspect.OnChangeMovementDirection -= OnChangeMovementDirection;
			}
			
			Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
			Owner.OnMorphedTo -= OnMorphedToConvertationClient;
			OnChangeMoving = null;
			OnTeleported = null;
		}

		/// <summary>
		/// Carries the OnChangeMoving and OnTeleported listeners over from the aspect this one
		/// replaces, so subscribers keep getting events after the swap.
		/// </summary>
		public override void CopyEvents(IAspect oldRealization)
		{
			var oldMovableValues = oldRealization.Cast<IMovableAspect>();

			OnChangeMoving = oldMovableValues.OnChangeMoving;
			OnTeleported = oldMovableValues.OnTeleported;
		}

		/// <summary>
		/// Registers the variables synchronized over the network and hooks their handlers. The
		/// three direction and stop flags all go through PriorityOfMode, ghost changes the layer,
		/// and fly mode goes to the helper.
		/// </summary>
		public override void InitializeSerializableVariables()
		{
			AddNewVariable(IsFlyMode);
			IsFlyMode.OnChangeValue += OnChangeFlyMode;
			AddNewVariable(StopModificator);
			StopModificator.OnChangeValue += OnChangeStopMovement;
			AddNewVariable(FixedInputDirectionModificator);
			FixedInputDirectionModificator.OnChangeValue += OnChangeFixedInputDirectionModificator;
			AddNewVariable(FixedDirectionModificator);
			FixedDirectionModificator.OnChangeValue += OnChangeChangeFixedDirection;
			AddNewVariable(IsGhost);
			IsGhost.OnChangeValue += SetGhost;

			//synhronical
			AddNewVariable(MovementState);
			// Mode and speed changes carry a server begin time, so their handlers can apply the
			// change at that server moment and not on arrival.
			MovementState.OnChangeValue += MovementStateOnChangeValue;
			AddNewVariable(MovementSpeedResult);
			MovementSpeedResult.OnChangeValue += MovementSpeedResultOnChangeValue;
		}

		#region movementstate

		[Serializable]
		public partial class MovementModeState
		{
			public Vector3 direction;

			public ModeOfMovement mode;
			public float beginTime;

			public MovementModeState()
			{
				direction = Vector3.zero;
			}

			public MovementModeState(ModeOfMovement m, Vector3 dir, float time)
			{
                direction = Vector3.zero;
                mode = m;
				direction = dir;
				beginTime = time;
			}

			protected bool Equals(MovementModeState other)
			{
				return mode.Equals(other.mode) && direction.Equals(other.direction);
			}
		}

		public class SerializableMovementState : SerializableVariable<MovementModeState>
		{
			public SerializableMovementState(MovementModeState startValue,
				bool necessarilySerialize = true,
				Action<MovementModeState> onChangeValue = null) :
				base(startValue, necessarilySerialize, onChangeValue)
			{
			}

			/// <summary>
			/// Wire layout is mode as a short, then direction, then beginTime. Deserialize must
			/// read in exactly this order, and enum values must fit in Int16.
			/// </summary>
			public override void Serialize(NetworkWriter writer)
			{
				writer.Write((short) CurrentValue.mode);
				writer.Write(CurrentValue.direction);
				writer.Write(CurrentValue.beginTime);
			}

			public override void Deserialize(NetworkReader reader)
			{
				// Builds a new state object and assigns it through CurrentValue, so the received
				// value replaces the old object as a whole.
				CurrentValue = new MovementModeState((ModeOfMovement) reader.ReadInt16(), reader.ReadVector3(), reader.ReadSingle());
			}
		}

		private SerializableMovementState MovementState { get; } = new SerializableMovementState(new MovementModeState());

		/// <summary>
		/// Only the owner applies mode changes. The check on IsRigidbodyMoveHelperCreated avoids
		/// creating the helper as a side effect of reading it. The mode and direction are handed to
		/// the helper at the server time stamped in the state.
		/// </summary>
		private void MovementStateOnChangeValue(MovementModeState state)
        {
            if (!BelongsToUser) return;
			if (IsRigidbodyMoveHelperCreated)
			{
				SynhTimePoint.Server(state.beginTime).ToType()
					.OnEvent(() => RigidbodyHelper.SetModeAndDirection(state.mode, state.direction));
			}
		}

		#endregion

		#region serialized movement speed

		[Serializable]
		public class MovementSpeedSynhronical
		{
			/// <summary>
			/// Speeds closer than 0.001 count as equal. For example, 5.0 and 5.0005 match, and
			/// beginTime is not compared.
			/// </summary>
			private const float EQUALSE_THRETHOLD = 0.001f;
			/// <summary>
			/// -1 means no speed has been received yet. The change handler ignores any value of
			/// zero or below.
			/// </summary>
			public float speed = -1;
			public float beginTime;

			public MovementSpeedSynhronical()
			{
			}

			public MovementSpeedSynhronical(float s, float time)
			{
				speed = s;
				beginTime = time;
			}

			protected bool Equals(MovementSpeedSynhronical other)
			{
				return Math.Abs(speed - other.speed) < EQUALSE_THRETHOLD;
			}
		}

		public class SerializableMovementSpeedSynhronical : SerializableVariable<MovementSpeedSynhronical>
		{
			public SerializableMovementSpeedSynhronical(MovementSpeedSynhronical startValue,
				bool necessarilySerialize = true,
				Action<MovementSpeedSynhronical> onChangeValue = null) :
				base(startValue, necessarilySerialize, onChangeValue)
			{
			}

			/// <summary>
			/// Writes speed and then beginTime as floats. Deserialize reads the two values back in
			/// the same order.
			/// </summary>
			public override void Serialize(NetworkWriter writer)
			{
				writer.Write(CurrentValue.speed);
				writer.Write(CurrentValue.beginTime);
			}

			public override void Deserialize(NetworkReader reader)
			{
				CurrentValue = new MovementSpeedSynhronical(reader.ReadSingle(), reader.ReadSingle());
			}
		}

		private SerializableMovementSpeedSynhronical MovementSpeedResult { get; } =
			new SerializableMovementSpeedSynhronical(new MovementSpeedSynhronical());

		/// <summary>
		/// Non-positive speeds are dropped, which also covers the -1 default. Once time sync is
		/// complete, the new speed is applied at its server begin time and opens a 1.5 s window in
		/// which FixedUpdate skips reconciliation, since buffered positions still reflect the old
		/// speed. Before sync, the speed is applied at once and no window is opened.
		/// </summary>
		private void MovementSpeedResultOnChangeValue(MovementSpeedSynhronical speed)
		{
			if (speed.speed <= 0)
			{
				return;
			}

			if (SynhStatic.TimeSynhronisedComplete)
			{
				SynhTimePoint.Server(speed.beginTime).ToType()
					.OnEvent(() =>
						{
							MoveSpeedSynchronical = speed.speed;
							serverLimitOffTimeout = 1.5f;
						}
					);
				return;
			}

			MoveSpeedSynchronical = speed.speed;
		}

		/// <summary>
		/// Scales the reconciliation thresholds biasThresholdMin and biasThresholdMax, and is
		/// handed to the morph target in OnMorphedToConvertationClient.
		/// </summary>
		public float MoveSpeedSynchronical { get; private set; }

		#endregion

		#region base class stuff

		/// <summary>
		/// On gaining ownership, rebuilds the buffers and replays the mode and input, discarding
		/// history gathered while another user owned the unit. Losing ownership changes nothing
		/// here.
		/// </summary>
		private void OnChangeBelongToUser(bool value)
		{
			if (Owner == null || Owner.IsDestroyed)
			{
				return;
			}

			if (value)
			{
				Init();
				InitCommon();
			}
		}

		/// <summary>
		/// Saves the current layer before moving to the ghost layer, so that false can restore it.
		/// </summary>
		private void SetGhost(bool value)
		{
			if (value)
			{
				initialLayer = Owner.gameObject.layer;
				Owner.gameObject.layer = 11;
			}
			else
			{
				Owner.gameObject.layer = initialLayer;
			}
		}

		/// <summary>
		/// The helper is refreshed and the stored mode replayed only if the helper already exists.
		/// ResubmitMovementDirection then makes the control aspect raise OnChangeMovementDirection
		/// again with its current input.
		/// </summary>
		private void InitCommon()
		{
			if (IsRigidbodyMoveHelperCreated)
			{
				RigidbodyHelper.Refresh();
				MovementStateOnChangeValue(MovementState.CurrentValue);
			}

			var controlAspect = Owner.GetActiveAspect<IControlAspect>();
			if (controlAspect == null)
			{
				return;
			}

			controlAspect.ResubmitMovementDirection();
		}

		public Action<bool> OnChangeMoving { get; set; }

		public Action OnTeleported { get; set; }

		/// <summary>
		/// OnChangeMoving fires only when the value actually flips. The helper's OnChangeDirection
		/// hook sets this property.
		/// </summary>
		public bool IsMoving
		{
			get { return isMooving; }
			set
			{
				if (isMooving != value)
				{
					isMooving = value;
					OnChangeMoving?.Invoke(isMooving);
				}
			}
		}

		/// <summary>
		/// Reading this creates the helper through the RigidbodyHelper getter if it does not exist
		/// yet.
		/// </summary>
		public Vector3 MovementDirection
		{
			get { return RigidbodyHelper.MovementDirection; }
		}


		/// <summary>
		/// The owner reports the helper's real or last direction. Other users' units are moved by
		/// server positions, so the smoothed localDirection is used for them.
		/// </summary>
		public Vector3 RealMovementDirection => BelongsToUser ? RigidbodyHelper.MovementDirectionRealOrLast : localDirection;


		/// <summary>
		/// Not supported by this aspect: it logs a message and always returns 0.
		/// </summary>
		public float Factor
		{
			get
			{
				Debug.Log("Значение Factor для ClassicMovableAspect не поддерживатся.");
				return 0;
			}
		}

		void IMovableAspect.TeleportTo(Vector3 point, TeleportType teleportType)
		{
		}

		private void SetModeOfMovement(ModeOfMovement movementMode, Vector3 movementDirection)
		{
		}

		void IMovableAspect.SetDestination(Vector3 newDestination, bool recalculatePath)
		{
		}

		/// <summary>
		/// The time argument is not used here. The direction reaches the helper only when this user
		/// owns the unit.
		/// </summary>
		private void OnChangeMovementDirection(Vector3 movementDirection, float time)
        {
			SetMovementFromClient(movementDirection, time);
		}

		private void OnChangeFixedInputDirectionModificator(bool value)
		{
			PriorityOfMode();
		}

		private void OnChangeChangeFixedDirection(bool value)
		{
			PriorityOfMode();
		}

		private void OnChangeStopMovement(bool value)
		{
			PriorityOfMode();
		}

		/// <summary>
		/// Picks a mode by priority. Stop wins and gives StunMode with a zero direction. Otherwise
		/// a fixed direction beats fixed input, and with neither flag set the mode is Normal. For
		/// example, fixed false, fixed input true and movement (1,0,0) give FixedSpeed with
		/// (1,0,0).
		/// </summary>
		private void PriorityOfMode()
		{
			if (StopModificator.CurrentValue)
			{
				SetModeOfMovement(ModeOfMovement.StunMode, Vector3.zero);
			}
			else
			{
				var direction = MovementDirection;
				// When there is no movement, or when the direction is fixed, the face direction is
				// used, falling back to the movement direction if no face aspect exists.
				if (MathHelper.IsZero(direction) || FixedDirectionModificator.CurrentValue)
					direction = Owner.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection ?? MovementDirection;

				if (!FixedDirectionModificator.CurrentValue && !FixedInputDirectionModificator.CurrentValue)
				{
					SetModeOfMovement(ModeOfMovement.Normal, Vector3.zero);
				}
				else if (FixedDirectionModificator.CurrentValue)
				{
					SetModeOfMovement(ModeOfMovement.Fixed, direction);
				}
				else if (FixedInputDirectionModificator.CurrentValue)
				{
					SetModeOfMovement(ModeOfMovement.FixedSpeed, direction);
				}
			}
		}

		void IMovableAspect.AppendPhisicForce(Vector3 force, float minimalTime = 0f)
		{
		}

		void IMovableAspect.AppendPhisycAffector(PhisycEffector affector)
		{
		}

		public void SetDestinationTarget(IGameObject targetDestination, bool recalculatePath = false)
		{
			Debug.LogError("нужно реализовать, пока есть только в ToPointMovableAspect");
		}

		#endregion

		#region RigidbodyHelper

		/// <summary>
		/// Reports Normal, rather than creating the helper, while no helper exists.
		/// </summary>
		public ModeOfMovement ModeOfMovement
		{
			get { return IsRigidbodyMoveHelperCreated ? RigidbodyHelper.Mode : ModeOfMovement.Normal; }
		}

		/// <summary>
		/// Hands the morph direction and move vector from the server straight to the helper.
		/// </summary>
		[ClientRpc]
		private void RpcSynhMorphState(Vector3 direction, Vector3 move)
		{
			SynhMorphState(direction, move);
		}

		private void SynhMorphState(Vector3 direction, Vector3 move)
		{
			RigidbodyHelper.SynhMorphState(direction, move);
		}

		/// <summary>
		/// Returns the nearest NavMesh point to flyPosition within maxRange on the given area mask,
		/// or null when sampling finds nothing. The defaults are mask 1 and an unlimited range.
		/// </summary>
		public static Vector3? FindNearCorrectPosition(Vector3 flyPosition, int areaMask = 1,
			float maxRange = float.MaxValue)
		{
			NavMeshHit hit;
			if (NavMesh.SamplePosition(flyPosition, out hit, maxRange, areaMask))
			{
				return hit.position;
			}

			return null;
		}

		/// <summary>
		/// Adds the helper component the first time it is read and initializes it. It also wires
		/// IsMoving so that any non-zero direction reports the unit as moving. Code that must not
		/// create the helper checks IsRigidbodyMoveHelperCreated first.
		/// </summary>
		protected ClassicRigidbodyMoveHelper RigidbodyHelper
		{
			get
			{
				if (!IsRigidbodyMoveHelperCreated)
				{
					rigidbodyHelper = gameObject.AddComponent<ClassicRigidbodyMoveHelper>();
					rigidbodyHelper.Init(this);
					rigidbodyHelper.OnChangeDirection += v => IsMoving = v != Vector3.zero;
				}

				return rigidbodyHelper;
			}
		}

		private bool IsRigidbodyMoveHelperCreated => rigidbodyHelper != null;


		private ClassicRigidbodyMoveHelper rigidbodyHelper;

		public static class Constants
		{
			/// <summary>
			/// Interpolation delay in seconds for historyServerMove, set in Init.
			/// </summary>
			public const float CLIENT_INTERPOLATE_TIMEOUT = 0.15f;
			public const float SERVER_INPUT_TIMEOUT = 0.1f;
			public const float SERVER_HISTORY_TIME = 2;
			public const float CLIENT_MAX_EXTRAPOLATE_TIMEOUT = 2.5f;
			public const float SERVER_SYNH_POSITION_TIMEOUT = .15f;
			public const float SERVER_DRAFT_SYNH_POSITION_TIMEOUT = .6f;
			/// <summary>
			/// Added to every offsetter's DelayTime in UpdateFallAction to set how long
			/// reconciliation stays paused.
			/// </summary>
			public const float CLIENT_SYNH_MAX_PING = 1.5f;
		}

		private const float DEFAULT_DISPLAY_MODE_TIMING = 0.3f;
		private const float ADDING_DISPLAY_MODE_TIMING = 0.1f;

		private const float HISTORICAL_BIAS_THRESHOLD = 0.3f;
		private const float SqrHISTORICAL_BIAS_THRESHOLD = 0.09f;

		private const float BIAS_THRESHOLD_ADJUSTMENT = 2f;
		private const float BIAS_THRESHOLD_MIN = 1.8f;
		private const float BIAS_THRESHOLD_MAX = 5f;

		/// <summary>
		/// Per-second lerp rates for smoothing other users' units. The rate is 6 when server
		/// positions arrive promptly and falls to 2 as they lag.
		/// </summary>
		private const float SMOOTH_TARGET_SERVER_LERP = 6f;
		private const float SMOOTH_DRAFT_TARGET_SERVER_LERP = 2f;
		private const float MAIN_SYNH_TIMEOUT_BASE = 0.1f;
		private const float DRAFT_SYNH_TIMEOUT_BASE = 0.8f;
		/// <summary>
		/// Distance in world units beyond which another user's unit jumps straight to the server
		/// point instead of being smoothed.
		/// </summary>
		private const float SERVER_POSITION_TELEPORT_THRESHOLD = 3f;
		private const float SHOOTH_UPDATER_UP_COEFICIENT = 0.6f;
		private bool isMooving;
		private int initialLayer;
		private UpdateOffsetter offsetterFallAction;
		private UpdateBezierOffsetter offsetterToServerMode;
		/// <summary>
		/// Seconds during which server correction is paused. Update counts it down only on frames
		/// where the buffer yields a point.
		/// </summary>
		private float serverLimitOffTimeout;

		/// <summary>
		/// Example: speed 4 with a 0.25 s timeout gives a minimum of 4×0.25×1.8 = 1.8 and a maximum
		/// of 4×0.25×5 = 5. With speed 0 both are 0, so any drift exceeds the maximum and
		/// FixedUpdate teleports.
		/// </summary>
		private float biasThresholdMin => MoveSpeedSynchronical * ClientInputTimeout * BIAS_THRESHOLD_MIN;
		private float biasThresholdMax => MoveSpeedSynchronical * ClientInputTimeout * BIAS_THRESHOLD_MAX;
		private float ClientInputTimeout => 0.25f;

		/// <summary>
		/// Unscaled time at which a drift blocked by the ground mask began, or null while there is
		/// no such drift.
		/// </summary>
		private float? desyncStartTime;

		/// <summary>
		/// Rebuilds both buffers, which drops earlier history, resets direction tracking and clears
		/// any running offsetter. It is called from StartAspect and again when ownership passes to
		/// this user.
		/// </summary>
		private void Init()
		{
			historyServerMove = new PositionBuffer(Constants.CLIENT_INTERPOLATE_TIMEOUT,
                PositionBuffer.InterType.Interpolation,
				10, 2f);

			previosPosition = Owner.Position;
			localDirection = Vector3.zero;

			ForServerHistoryBuffer = new PositionBuffer(0f,
                PositionBuffer.InterType.Interpolation,
				10, 2f);

            ClearOffsetter();
            // localDirection is seeded from Owner.GetDirectionSmart after a yield, not during Init
            // itself.
            SharedSingletons.CoroutinesController.WaitForYield(() => localDirection = Owner.GetDirectionSmart());
		}

		private bool IsServerLimitOff => serverLimitOffTimeout > 0;
		private bool BelongsToUser => Owner != null && !Owner.IsDestroyed && Owner.BelongsToUser;

		/// <summary>
		/// Runs in this order: record the owner position, let an active offsetter take the position
		/// and return early, then sample the server buffer. Only units owned by other users are
		/// moved here; the owner is corrected in FixedUpdate.
		/// </summary>
		private void Update()
		{
			if (BelongsToUser)
			{
				ForServerHistoryBuffer.Add(RigidbodyHelper.Position, -1);
			}

			
			if (offsetterFallAction)
			{
				// While an offsetter runs, the countdown and the debug drawing below are skipped.
				RigidbodyHelper.Position = offsetterFallAction.Update(Time.deltaTime);
				return;
			}

			Vector3 position = Vector3.zero;
			bool ext = false;
			// Returns false when the buffer cannot yield a point. The buffer sets ext.
			if (historyServerMove.GetTimePoint(ref position, ref ext))
			{
				if (IsServerLimitOff) serverLimitOffTimeout -= Time.deltaTime;

				if (!BelongsToUser)
				{
	                // Jumps only when no pause is active, ext is false and the gap exceeds 3
	                // units. Otherwise the unit is smoothed toward the point.
	                if (!IsServerLimitOff && !ext && MathHelper.IsPointOutsideDistance(RigidbodyHelper.Position, position, SERVER_POSITION_TELEPORT_THRESHOLD))
	                {
	                    RigidbodyHelper.Position = position;
	                }
	                else
	                {
	                    float middle = historyServerMove.GetMiddleTiming(10, ADDING_DISPLAY_MODE_TIMING);
	                    // middle is the buffer's timing measure over 10 entries with a 0.1 pad,
	                    // and the rate blends from 6 down to 2 as middle grows from 0.1 to 0.8.
	                    // For example, middle 0.45 gives t = 0.5 and a rate of 4. Values outside
	                    // that range clamp to 6 or 2.
	                    float lerp = Mathf.Clamp(Mathf.LerpUnclamped(SMOOTH_TARGET_SERVER_LERP, SMOOTH_DRAFT_TARGET_SERVER_LERP, (middle - ADDING_DISPLAY_MODE_TIMING) / 0.7f), SMOOTH_DRAFT_TARGET_SERVER_LERP, SMOOTH_TARGET_SERVER_LERP);
						RigidbodyHelper.Position = Vector3.Lerp(RigidbodyHelper.Position, position,
	                        Time.deltaTime * lerp);
	                }
				}
			}

			BufferDebug.DrawHistoryV3(historyServerMove, Color.white, true);
		}

		/// <summary>
		/// Corrects the owner against server history. It is skipped during an offsetter, for other
		/// users' units, during a pause, and when the buffer is empty. A gap up to biasThresholdMin
		/// is ignored and a gap beyond biasThresholdMax teleports. In between, a teleport happens
		/// only after the path to the server point has stayed blocked for 1.5 s.
		/// </summary>
		[UsedImplicitly]
		protected void FixedUpdate()
		{
			Vector3 point = Vector3.zero;
			bool ext = false;

			bool insidePoint = false;

			if(
				!offsetterFallAction 
				&& BelongsToUser 
				&& !IsServerLimitOff 
				&& historyServerMove.GetTimePoint(ref point,ref ext))
			{
				// When ext is set, the buffer's first entry replaces the sampled point.
				if(ext) point = historyServerMove[0].Value;
				var distance = (RigidbodyHelper.Position - point).magnitude;
				if (distance > biasThresholdMin)
				{
					if (distance > biasThresholdMax)
					{
						Debug.Log($"Teleport. Out of server position. Unit: {name}");
                        ImmediatelyMoveToPosition(point);
                    }
					else
					{
						// The ray starts 0.4 above the helper and points at the server position,
						// limited to the gap length, against the movement ground mask.
						Ray ray = new Ray(RigidbodyHelper.Position + Vector3.up * .4f, point - RigidbodyHelper.Position);
						insidePoint = Physics.Raycast(ray, distance, SharedSingletons.ConfigsContainer.RaycastHelperConfig.MovementGrowndMask);
						if(insidePoint)
						{
							if (desyncStartTime == null) desyncStartTime = Time.unscaledTime;
							if (Time.unscaledTime - desyncStartTime.Value > 1.5f)
							{
								Debug.LogErrorSomeMagic("TP - RAYCAST");
								ImmediatelyMoveToPosition(point);
								insidePoint = false;
							}
						}
					}
				}
			}

			// Any step without a blocked ray resets the timer, so the 1.5 s must be continuous.
			if (insidePoint == false) desyncStartTime = null;

			// The displacement is not normalized, and with a 0.02 s fixed step the slerp factor is
			// 20×0.02 = 0.4.
			localDirection = Vector3.Slerp(localDirection, Owner.Position - previosPosition, 20f * Time.fixedDeltaTime);
			previosPosition = Owner.Position;
		}

		/// <summary>
		/// Drops any running offsetter, so Update returns to buffer-driven movement.
		/// </summary>
		public void ReleaseClient()
		{
			ClearOffsetter();
		}

		#endregion

		#region client

		private void SetMovementFromClient(Vector3 movement, float time)
		{
			if (BelongsToUser) RigidbodyHelper.MovementDirection = movement;
		}

		/// <summary>
		/// When the owner morphs into an object that also has a ClassicMovableAspect, the new
		/// aspect receives the direction, velocity, position, speed and server history. The Unity
		/// truthiness check skips targets that are null or destroyed.
		/// </summary>
		private void OnMorphedToConvertationClient(IGameObject newObject, bool back)
		{
			var newMovableAspect = newObject.GetActiveAspect<IMovableAspect>() as ClassicMovableAspect;
			if (newMovableAspect)
			{
				var direction = Owner.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection ?? MovementDirection;
				newMovableAspect.RigidbodyHelper.SynhMorphState(direction, MovementDirection);
				newMovableAspect.RigidbodyHelper.Velocity = RigidbodyHelper.Velocity;
				newMovableAspect.RigidbodyHelper.Position = RigidbodyHelper.Position;
				newMovableAspect.MoveSpeedSynchronical = MoveSpeedSynchronical;
				newMovableAspect.historyServerMove.Add(historyServerMove, 5);
			}
		}

		/// <summary>
		/// Reading RigidbodyHelper here creates the helper if it does not exist yet.
		/// </summary>
		private void OnChangeFlyMode(bool value)
		{
			RigidbodyHelper.SetFlyMode(value);
		}

		/// <summary>
		/// Does nothing for an empty key, a missing animation aspect, or a key with no configured
		/// set.
		/// </summary>
		private void SetAnimationKey(string key, bool active = true)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}

			var animationAspect = Owner.GetActiveAspect<IAnimationSpecialAspect>();
			if (animationAspect == null)
			{
				return;
			}

			var animationsSetNullable = GetAnimConfigByKey(key);
			if (animationsSetNullable == null)
			{
				return;
			}

			if (active)
			{
				animationAspect.PlaySpecialAnimation(animationsSetNullable.Value);
			}
			else
			{
				animationAspect.StopSpecialAnimation(animationsSetNullable.Value);
			}
		}

		/// <summary>
		/// Linear search of the config, where the first matching key wins. Returns null for a null
		/// or empty config or key.
		/// </summary>
		private SimpleAnimationsSet? GetAnimConfigByKey(string key)
		{
			if (Config.CustomAnimationsSet == null || Config.CustomAnimationsSet.Length == 0 || string.IsNullOrEmpty(key))
			{
				return null;
			}

			foreach (var customAnimation in Config.CustomAnimationsSet)
			{
				if (customAnimation.Key.Equals(key))
				{
					return customAnimation.AnimationSet.AnimationsSet;
				}
			}

			return null;
		}

		/// <summary>
		/// Broadcast and targeted server positions both feed the same buffer with their server
		/// time.
		/// </summary>
		[ClientRpc]
		public void RpcMovementPosition(Vector3 position, float time)
		{
			AcceptMovementPositionFromServer(position, time);
		}

		/// <summary>
		/// The server aims this at a single connection on channel 1.
		/// </summary>
		[TargetRpc(channel = 1)]
		public void TargetMovementPosition(NetworkConnection target, Vector3 position, float time)
		{
			AcceptMovementPositionFromServer(position, time);
		}

		[ClientRpc]
		public void RpcForce(Vector3 impulce, float time)
		{
		}

		/// <summary>
		/// For units owned by other users, the time range is pushed later by ClientInputTimeout
		/// (0.25 s). At its start, an offsetter is built from the current position, and the owner's
		/// camera looks at the end point. If a matching animation set exists, its offsets shift
		/// when the animation starts and stops.
		/// </summary>
		[ClientRpc]
		public void RpcBezierAction(BazierEffector action)
		{
			if (!BelongsToUser)
			{
				action.TimeRange.Offset(ClientInputTimeout);
			}

			action.OnStart(() =>
			{
				UpdateFallAction(action.ToOffsetter(RigidbodyHelper.Position));
				if (BelongsToUser)
				{
                    CameraVisualAspect.Instance?.SetLookAtWorldPosition(action.PointEnd, false);
                }
			});

			var animationsSetNullable = GetAnimConfigByKey(action.AnimationSetKey);

			if (animationsSetNullable != null)
			{
				action.TimeRange.Start()
					.Offset(animationsSetNullable.Value.Offsets.Start)
					.OnEvent(() => SetAnimationKey(action.AnimationSetKey, true));
				
				action.TimeRange.End()
					.Offset(animationsSetNullable.Value.Offsets.End)
					.OnEvent(() => SetAnimationKey(action.AnimationSetKey, false));
			}
		}

		/// <summary>
		/// The owner passes 0.15 to ToOffsetter and other clients pass 0. The offsetter's delay
		/// also sets the pause length.
		/// </summary>
		[ClientRpc]
		public void RpcGravityTarget(GravityEffector.Target target)
		{
			UpdateFallAction(target.ToOffsetter(RigidbodyHelper.Position, BelongsToUser ? 0.15f : 0));
		}

		/// <summary>
		/// Only the owner applies the effector, on the helper's transform, with its timing
		/// converted from server to client time.
		/// </summary>
		[ClientRpc]
		public void RpcPhisicAffector(PhisycEffector affector)
		{
			if (BelongsToUser)
			{
				affector.StartAffectFor(RigidbodyHelper.transform, SynhTimeRange.FromServer(affector.Timing).ToClientTime());
			}
		}

		/// <summary>
		/// For the owner, at the converted start it jumps to the point and pauses correction for
		/// the server time left in the range. The camera flag is true only for BySkill. Other
		/// users' units get a Bezier offsetter built from buffered history, and nothing happens if
		/// no history covers the start time.
		/// </summary>
		[ClientRpc]
		public void RpcWasTeleported(Vector3 point, TimeRange time, byte teleportTypeId)
		{
			if (BelongsToUser)
			{
				SynhTimeRange.FromServer(time).ToClientTime().GetCallback().OnStart(() =>
					{
						ImmediatelyMoveToPosition(point);
						serverLimitOffTimeout = SynhTimeRange.FromServer(time).TimeLeftToEndOnServer;
						TeleportType tpType = (TeleportType) teleportTypeId; 
						CameraVisualAspect.Instance?.SetLookAtWorldPosition(point, tpType.Equals(TeleportType.BySkill) ? true : false);	
					}
				).Start();
			}
			else
			{
				var historyData = historyServerMove.GetRangeByTime(time.Start);
				if (historyData != null)
				{
					SynhTimeRange.FromServer(historyData).ToServerTime().GetCallback().OnStart(() =>
						{
							var speed = historyServerMove.GetSpeedAtPoint(historyData.Start);
							// Example: delay 0.2 at speed (5,0,0) gives an offset of (1,0,0), so
							// the curve starts at point minus (1,0,0).
							var offset = historyData.Delay * speed;
							UpdateFallAction(new UpdateBezierOffsetter
							{
								DelayTime = historyData.Delay,
								PointStart = point - offset,
								Offset = offset
							});
						}
					).Start();
				}
			}
		}

		/// <summary>
		/// Clearing the offsetter lets Update stop overriding the new position, and OnTeleported
		/// then notifies listeners.
		/// </summary>
		private void ImmediatelyMoveToPosition(Vector3 point)
		{
			RigidbodyHelper.Position = point;
			ClearOffsetter();
			OnTeleported?.Invoke();
		}

		/// <summary>
		/// Replaces any running offsetter and pauses correction for its delay plus 1.5 s. For
		/// example, DelayTime 0.5 gives a 2.0 s pause.
		/// </summary>
		private void UpdateFallAction(UpdateOffsetter offsetter)
		{
			ClearOffsetter();
			offsetterFallAction = offsetter;
			serverLimitOffTimeout = offsetter.DelayTime + Constants.CLIENT_SYNH_MAX_PING;
		}

		private void ClearOffsetter()
		{
			offsetterFallAction = null;
		}

		#endregion

		#region UNet methods 

		/// <summary>
		/// Appends a server position with its server time stamp, which Update and FixedUpdate
		/// sample later.
		/// </summary>
		public void AcceptMovementPositionFromServer(Vector3 position, float time)
		{
			historyServerMove.Add(position, time);
		}

		#endregion

		#region Network

		/// <summary>
		/// Each handler reads the RPC arguments from the reader in parameter order, then calls the
		/// matching instance method. If no client is active, it logs an error and does nothing.
		/// </summary>
		protected static void InvokeRpcRpcSynhMorphState(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcSynhMorphState called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcSynhMorphState(reader.ReadVector3(), reader.ReadVector3());
		}

		protected static void InvokeRpcRpcMovementPosition(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcMovementPosition called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcMovementPosition(reader.ReadVector3(), reader.ReadSingle());
		}

		/// <summary>
		/// The target method receives ClientScene.readyConnection as its connection argument.
		/// </summary>
		protected static void InvokeRpcTargetMovementPosition(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC TargetMovementPosition called on server.");
				return;
			}
			((ClassicMovableAspect)obj).TargetMovementPosition(ClientScene.readyConnection, reader.ReadVector3(), reader.ReadSingle());
		}

		protected static void InvokeRpcRpcForce(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcForce called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcForce(reader.ReadVector3(), reader.ReadSingle());
		}

		protected static void InvokeRpcRpcBezierAction(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcBezierAction called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcBezierAction(Unity.GeneratedNetworkCode._ReadBazierEffector_None(reader));
		}

		protected static void InvokeRpcRpcGravityTarget(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcGravityTarget called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcGravityTarget(Unity.GeneratedNetworkCode._ReadTarget_GravityEffector(reader));
		}

		protected static void InvokeRpcRpcPhisicAffector(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcPhisicAffector called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcPhisicAffector(Unity.GeneratedNetworkCode._ReadPhisycEffector_None(reader));
		}

		/// <summary>
		/// The teleport type arrives as a packed unsigned integer and is narrowed to a byte.
		/// </summary>
		protected static void InvokeRpcRpcWasTeleported(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcWasTeleported called on server.");
				return;
			}
			((ClassicMovableAspect)obj).RpcWasTeleported(reader.ReadVector3(), Unity.GeneratedNetworkCode._ReadTimeRange_None(reader), (byte)reader.ReadPackedUInt32());
		}

		/// <summary>
		/// RPC ids, each paired with its handler in the static constructor. Senders must use the
		/// same ids for dispatch to reach these handlers.
		/// </summary>
		static int kRpcRpcSynhMorphState = 420221575;
		static int kRpcRpcMovementPosition = -1152174007;
		static int kTargetRpcTargetMovementPosition = 1769698872;
		static int kRpcRpcForce = 327268830;
		static int kRpcRpcBezierAction = 2021311516;
		static int kRpcRpcGravityTarget = -812043259;
		static int kRpcRpcPhisicAffector = -1278205087;
		static int kRpcRpcWasTeleported = 1961154568;
		/// <summary>
		/// Registers every handler with UNet before any instance can receive RPCs, then registers
		/// this behaviour with NetworkCRC under channel 0.
		/// </summary>
		static ClassicMovableAspect()
		{
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcSynhMorphState, InvokeRpcRpcSynhMorphState);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcMovementPosition, InvokeRpcRpcMovementPosition);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kTargetRpcTargetMovementPosition, InvokeRpcTargetMovementPosition);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcForce, InvokeRpcRpcForce);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcBezierAction, InvokeRpcRpcBezierAction);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcGravityTarget, InvokeRpcRpcGravityTarget);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcPhisicAffector, InvokeRpcRpcPhisicAffector);
			NetworkBehaviour.RegisterRpcDelegate(typeof(ClassicMovableAspect), kRpcRpcWasTeleported, InvokeRpcRpcWasTeleported);
			NetworkCRC.RegisterBehaviour("ClassicMovableAspect", 0);
		}

		#endregion Network
	}
}
