/*
 * Turns a unit's or tower's facing toward a chosen direction each frame. For the owning user's
 * object, Update picks a target by priority: the target of a skill being cast, then the fire
 * direction while firing, then movement input or movement, then the synced direction. Other
 * objects rotate toward SyncedFaceDirection, which is read from network state. Input arrives
 * through control-aspect events that AllAspectsStarted subscribes and Release removes.
 * SetFaceDirection, also reachable through a client RPC, forces a direction.
 */
using System.Collections.Generic;
using Core.GameLogic.Configures;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class FaceDirectionAspect : BaseNetworkAspect, IFaceDirectionAspect
    {
        /// <summary>
        /// Last non-zero direction chosen by CalculateDirection. It persists across frames, so a
        /// frame with no direction keeps the same facing.
        /// </summary>
        private Vector3 currentTargetDirection;

        /// <summary>
        /// Seconds after the last movement-input event during which GetMoveDirection yields nothing
        /// instead of falling back to SyncedFaceDirection.
        /// </summary>
        private const float MOVE_INPUT_STIKY_TIME = 0.45f;
        /// <summary>
        /// Bit tested in the delta mask read by OnDeserializeAspect; when it is set, a Vector3 for
        /// SyncedFaceDirection follows the mask.
        /// </summary>
        private const byte directionBit = 1;

        private FaceDirectionAspectConfig Config { get { return GetConfig<FaceDirectionAspectConfig>(); } }

        /// <summary>
        /// Skills currently in Casting state, kept by OnSkillStateChange; any other state removes
        /// the skill.
        /// </summary>
        private readonly HashSet<ISkill> activeSkills = new HashSet<ISkill>();

        private byte networkMask;

        /// <summary>
        /// Time.time of the last movement-direction event, including releases and SetFaceDirection
        /// calls; it drives the sticky window.
        /// </summary>
        private float lastMoveJoystickInputTime = 0;

        private IMovableAspect movableAspect;
        private IFireControlAspect firingAspect;
        private IControlAspect controlAspect;

        public Vector3 FaceDirection { get; private set; }
        private Vector3 SyncedFaceDirection { get; set; }
        private Vector3 FireJoystickDirection { get; set; } = Vector3.zero;
        /// <summary>
        /// Null means the move joystick is released, or its magnitude is at or below float.Epsilon.
        /// </summary>
        private Vector3? MoveJoystickDirection { get; set; } = null;

        public FaceDirectionAspect() { }

        public override void AllAspectsStarted()
        {
            // Aspects are looked up once here and cached; any of them may be null, and each use
            // below checks for that.
            movableAspect = Owner.GetActiveAspect<IMovableAspect>();
            firingAspect = Owner.GetActiveAspect<IFireControlAspect>();
            var skillAspect = Owner.GetActiveAspect<ICastSkillsAspect>();
            if (skillAspect != null)
                skillAspect.OnSkillStateChange += OnSkillStateChange;
            controlAspect = Owner.GetActiveAspect<IControlAspect>();
            if (controlAspect != null)
            {
                controlAspect.OnCahngeFireDirection += OnCahngeFireDirection;
                controlAspect.OnChangeMovementDirection += OnChangeMoveDirection;
                // Seeds the fire direction from the control aspect's current value, because the
                // event reports only later changes.
                OnCahngeFireDirection(controlAspect.fireFacingDirection);
            }
        }

        public override void Release()
        {
            MoveJoystickDirection = null;
            movableAspect = null;
            firingAspect = null;
            activeSkills.Clear();
            // The skill aspect is looked up again rather than cached, so the handler is removed
            // only if the owner still returns that aspect.
            var skillAspect = Owner.GetActiveAspect<ICastSkillsAspect>();
            if (skillAspect != null)
                skillAspect.OnSkillStateChange -= OnSkillStateChange;
            if (controlAspect != null)
            {
                controlAspect.OnCahngeFireDirection -= OnCahngeFireDirection;
                controlAspect.OnChangeMovementDirection -= OnChangeMoveDirection;
            }
            controlAspect = null;
        }

        #region Input Management

        private void OnCahngeFireDirection(Vector3 joystickDirection)
        {
            FireJoystickDirection = joystickDirection;
        }

        private void OnChangeMoveDirection(Vector3 newDir, float time)
        {
            // Any movement at or below float.Epsilon counts as a release. The time argument is
            // ignored and the current frame time is recorded.
            if (newDir.magnitude > float.Epsilon)
            {
                MoveJoystickDirection = newDir;
            }
            else
            {
                MoveJoystickDirection = null;
            }
            lastMoveJoystickInputTime = Time.time;
        }

        #endregion


        public void SetFaceDirection(Vector3 face)
        {
            FireJoystickDirection = face;
            // Passing the same vector as movement input also restarts the sticky window;
            // OnChangeMoveDirection ignores the time argument.
            OnChangeMoveDirection(face, -1);//any time, it's an rpc here
            // FaceDirection is set at once, skipping the smooth rotation. For the owner,
            // CalculateDirection resumes turning from here on the next frame.
            FaceDirection = face;
        }

        [ClientRpc]
        public void RpcSetFaceDirection(Vector3 face)
        {
            SetFaceDirection(face);
        }

        #region MonoBehaviour methods

        void Update()
        {
            if (Owner.BelongsToUser)
                CalculateDirection();
            else
                RotateFaceDirection(SyncedFaceDirection);
        }

        #endregion

        private void CalculateDirection()
        {
            Vector3? newDirection = null;

            //aggressive skills target, for example leadron's wall
            newDirection = GetSkillsDirection();

            // Each source returns null when it has nothing to offer, so the next one is tried. A
            // non-null zero vector stops the fall-through and keeps currentTargetDirection.
            if (!newDirection.HasValue)
                newDirection = GetFireDirection();

            // Example: while firing with no target and a zero fire joystick, GetFireDirection
            // returns Vector3.zero, so movement is never consulted and the previous target
            // direction stays.
            if (!newDirection.HasValue)
                newDirection = GetMoveDirection();

            //calc target direction
            if (newDirection.HasValue && newDirection.Value != Vector3.zero)
                currentTargetDirection = newDirection.Value;
            //if there is no any specific direction - keep existing
            RotateFaceDirection(currentTargetDirection != Vector3.zero ? currentTargetDirection : FaceDirection);
        }

        private void RotateFaceDirection(Vector3 destinationDirection)
        {
            //smooth rotate to target, so fire direction not established instantly
            if (float.IsNaN(FaceDirection.x)) //before first update direction = NaN
            {
                // FaceDirection starts as NaN, so the first call snaps straight to the
                // destination.
                FaceDirection = destinationDirection;
                return;
            }
            // The blend amount scales with frame time: with the default speed of 15 and a
            // deltaTime of 0.02, MathHelper.DirectionLerp receives 0.3.
            FaceDirection = MathHelper.DirectionLerp(FaceDirection, destinationDirection, Config.DirectionAngleSlerpSpeed * Time.deltaTime);
        }
        #region NetworkMethods
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                // The initial state snaps both directions, so a newly seen object faces correctly
                // without rotating into place.
                FaceDirection = reader.ReadVector3();
                SyncedFaceDirection = FaceDirection;
            }
            else
            {
                // Delta updates carry a mask byte first. Without the direction bit, no vector is
                // read and SyncedFaceDirection keeps its previous value.
                var readMask = reader.ReadByte();

                if (IsBitSerialized(directionBit, readMask))
                    SyncedFaceDirection = reader.ReadVector3();
            }
        }
        #endregion

        #region Simulated Input

        private void OnSkillStateChange(ISkill skill, SkillState state)
        {
            if (state == SkillState.Casting)
            {
                if (!activeSkills.Contains(skill))
                    activeSkills.Add(skill);
            }
            else
            {
                if (activeSkills.Contains(skill))
                    activeSkills.Remove(skill);
            }
        }

        private Vector3? GetSkillsDirection()
        {
            if (activeSkills.Count <= 0)
            {
                return null;
            }
            // HashSet order is not defined, so when several targeted skills are casting, which
            // target wins is not fixed; skills without a target are skipped.
            foreach (var skill in activeSkills)
            {
                if (skill.CurrentTarget == null) continue;
                var dir = skill.CurrentTarget.Position - Owner.Position;
                // If the target sits at the owner's position this is Vector3.zero, which
                // CalculateDirection treats as keeping the previous direction.
                return dir.normalized;
            }

            return null;
        }

        #endregion

        #region Calculate

        private Vector3? GetFireDirection()
        {
            if (firingAspect != null && firingAspect.IsFiring)
            {
                // With no control aspect, the null-conditional compares null to false, which is
                // false, so firing without a control aspect still yields a direction.
                if (controlAspect?.HasFireInput == false) return null;
                // An active target takes precedence over the fire joystick.
                return firingAspect.CurrentActiveTarget != null 
                    ? MathHelper.CalculateTargetFireDirection(Owner, firingAspect.CurrentActiveTarget, true)
                    : FireJoystickDirection;
            }
            return null;
        }

        private Vector3? GetMoveDirection()
        {
            if (MoveJoystickDirection.HasValue)
            {
                return MoveJoystickDirection.Value;
            }

            // This is reached only when the joystick is released.
            if (movableAspect != null && movableAspect.IsMoving)
            {
                return movableAspect.MovementDirection;
            }

            //Joystick input sticky: sometimes joystick realese and synced direction updates immediately (before actual change position),
            //so it cause unnatural "turn around" wave for client's movement. Slightly delay for this element, so actual update will be happened 
            if (Time.time - lastMoveJoystickInputTime < MOVE_INPUT_STIKY_TIME)
            {
                // Example: the joystick is released at Time.time 10.0 while the unit is not
                // moving. At 10.3 the difference of 0.3 is under 0.45, so null keeps
                // currentTargetDirection; at 10.5 SyncedFaceDirection is used.
                return null;
            }

            //some mobs change position locally
            return SyncedFaceDirection;
        }

        #endregion

        #region Network

        protected static void InvokeRpcRpcSetFaceDirection(NetworkBehaviour obj, NetworkReader reader)
        {
            // The handler reads one Vector3 from the message and forwards it to
            // RpcSetFaceDirection; when no client is active it logs and drops the call instead.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetFaceDirection called on server.");
                return;
            }
            ((FaceDirectionAspect)obj).RpcSetFaceDirection(reader.ReadVector3());
        }

        static int kRpcRpcSetFaceDirection = -1149247958;
        static FaceDirectionAspect()
        {
            // Registration in the static constructor runs before any instance exists. It keys
            // InvokeRpcRpcSetFaceDirection by kRpcRpcSetFaceDirection, so incoming RPC messages
            // with that id reach it.
            NetworkBehaviour.RegisterRpcDelegate(typeof(FaceDirectionAspect), kRpcRpcSetFaceDirection, InvokeRpcRpcSetFaceDirection);
            NetworkCRC.RegisterBehaviour("FaceDirectionAspect", 0);
        }

        #endregion Network
    }
}
