/*
 * Drives a rigidbody character on each physics step. FixedUpdate first eases the real movement
 * direction toward the requested one. It then sets the rigidbody velocity to the direction chosen
 * by the current Mode times the aspect's synchronised speed. Init stores the aspect, and Refresh
 * takes the rigidbody and the collider offsets from the owner's collidable aspect; without a
 * rigidbody FixedUpdate disables the component. On the ground, a downward raycast (cached until
 * LateUpdate) snaps the character onto the surface. In the air, control is removed for a timeout
 * and then returned linearly. In fly mode, velocity is lerped and the position is pulled toward a
 * point on the fly navigation mask.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Core.GameLogic.Aspects.Movable.Helpers
{
    public partial class ClassicRigidbodyMoveHelper : MonoBehaviour
    {
        /// <summary>
        /// Direction frozen by SetModeAndDirection for Fixed mode, or set by SynhMorphState; null
        /// means no frozen direction is held.
        /// </summary>
        private Vector3? fixedMovementDirection;
        /// <summary>
        /// Hit point of the last successful ground raycast; it is meaningful only while
        /// growndCheckResult is true.
        /// </summary>
        private Vector3 growndDownPosition;
        /// <summary>
        /// Offset from the transform position to the bottom centre of the collider bounds, computed
        /// in Refresh.
        /// </summary>
        private Vector3 growndOffsetPoint;
        /// <summary>
        /// Last non-zero requested direction, kept so that smoothing and FixedSpeed mode still have
        /// a heading after input stops.
        /// </summary>
        private Vector3 lastMovementDirection;
        private Vector3 movementDir;
        /// <summary>
        /// Smoothed direction that FixedUpdateDirection turns toward the requested one on each
        /// physics step.
        /// </summary>
        private Vector3 realMovementDirection;

        const float CHECK_GROUND_HEIGHT = 0.4f;
        const float GROUND_SNAP_VELOCITY_THRETHOLD = 0.7f; // прилипание к земле - преодоление всех маленьких неровностей
        const float FALL_STATE_TIMEOUT = 0.8f; // кол-во времени в состоянии падения для испытания контроля над своими движениями и переходом в стумоды
        const float FALL_BACK_CONTROL_TIMEOUT = 1f; // кол-во времени для возвращения в состоянии падения все возможностей контроля (на этом промежутке контроль увеличивается линейно 0..1)
        const float REAL_MOVEMENT_ROTATE_MNF = 10; // умножитель поворота реального направления движения, нужен для перемены направления модели при поворотах камеры (чтобы это не было "резким")

        /// <summary>
        /// True when the requested direction was non-zero at the last FixedUpdateDirection.
        /// </summary>
        bool realIsMoved;
        Rigidbody rigidbody;
        float growndCheckInsideLength; // длинна на которую провекряем границу земли
        /// <summary>
        /// The ground raycast result is cached in these two fields until LateUpdate clears the
        /// flag, so several physics steps within one frame share one ray.
        /// </summary>
        bool growndCheckHasResult;
        bool growndCheckResult;
        /// <summary>
        /// Time.time at which the no-control part of a fall ends; it is set on the first step after
        /// leaving the ground.
        /// </summary>
        float timeFallStateEnd;
        /// <summary>
        /// Ground state of the previous physics step, used to detect the moment of leaving the
        /// ground.
        /// </summary>
        bool previosIsOnGround;

        public event Action<Vector3> OnChangeDirection;

        /// <summary>
        /// Direction actually applied to velocity. Normal uses the smoothed direction only while
        /// input is non-zero. FixedSpeed keeps the smoothed direction after input stops. Fixed uses
        /// the frozen direction. Stun and unknown modes stand still.
        /// </summary>
        public Vector3 MovementDirectionForMode
        {
            get
            {
                switch (this.Mode)
                {
                    case ModeOfMovement.Normal:
                        return this.MovementDirectionReal;
                    case ModeOfMovement.FixedSpeed:
                        return this.MovementDirectionRealOrLast;
                    case ModeOfMovement.Fixed:
                        return this.fixedMovementDirection ?? Vector3.zero;
                    case ModeOfMovement.StunMode:
                        return Vector3.zero;
                    default:
                        return Vector3.zero;
                }
            }
        }

        public Vector3 MovementDirection
        {
            get
            {
                // Fixed mode falls back to the stored request if no frozen direction is held.
                if (this.Mode.Equals(ModeOfMovement.Fixed) && this.fixedMovementDirection.HasValue)
                    return this.fixedMovementDirection.Value;
                
                if (this.Mode.Equals(ModeOfMovement.StunMode))
                    return Vector3.zero;
                
                return this.movementDir;
            }
            set
            {
                // With subscribers, the value is stored inside the event call, and only when it
                // differs. Without subscribers it is stored unconditionally.
                if (OnChangeDirection != null)
                {
                    if (this.movementDir != value)
                        this.OnChangeDirection(this.movementDir = value);
                }
                else
                {
                    this.movementDir = value;
                }
                
                // Zero is not recorded, so lastMovementDirection keeps the heading of the last
                // real input.
                if (this.movementDir != Vector3.zero)
                    this.lastMovementDirection = this.movementDir;
            }
        }

        public Vector3 MovementDirectionReal
        {
            get => this.realIsMoved ? this.realMovementDirection : Vector3.zero;
        }

        public Vector3 MovementDirectionRealOrLast
        {
            // When there is no input, this returns realMovementDirection, which keeps turning
            // toward lastMovementDirection. FixedSpeed mode therefore keeps moving along the last
            // heading.
            get => MathHelper.IsZero(this.MovementDirectionReal) ? this.realMovementDirection : this.MovementDirectionReal;
        }
        
        public Vector3 Position
        {
            get
            {
                return transform.position;
            }
            set
            {
                transform.position = value;
            }
        }

        /// <summary>
        /// Ray origin sits half the collider height above its bottom, at the collider centre. For a
        /// 2 m collider the ray starts 1 m up and reaches 1.4 m down, 0.4 m below the bottom.
        /// </summary>
        public Vector3 GrowndCheckPosition
        {
            get
            {
                return this.GrowndPosition + Vector3.up * this.growndCheckInsideLength;
            }
        }

        /// <summary>
        /// World position of the collider bottom. Setting it moves the transform so that the bottom
        /// lands on the given point.
        /// </summary>
        public Vector3 GrowndPosition
        {
            get
            {
                return this.Position + this.growndOffsetPoint;
            }
            set
            {
                this.Position = value - this.growndOffsetPoint;
            }
        }

        public Vector3 Velocity
        {
            get
            {
                return this.rigidbody.velocity;
            }
            set
            {
                this.rigidbody.velocity = value;
            }
        }

        public bool IsFlyMode
        {
            get;
            private set;
        }

        public ModeOfMovement Mode
        {
            get;
            private set;
        }

        /// <summary>
        /// Each read within a frame reuses the cached raycast until LateUpdate resets it.
        /// </summary>
        public bool IsOnGround
        {
            get
            {
                return this.CheckGroundPosition();
            }
        }

        /// <summary>
        /// The direction is assigned first, so a non-zero direction becomes lastMovementDirection
        /// before it is frozen and copied. A zero direction freezes the previous heading instead.
        /// The real direction is set at once, without smoothing.
        /// </summary>
        public void SetModeAndDirection(ModeOfMovement newMode, Vector3 direction)
        {
            this.Mode = newMode;
            this.MovementDirection = direction;

            this.fixedMovementDirection = null;
            if (newMode == ModeOfMovement.Fixed)
            {
                this.fixedMovementDirection = this.lastMovementDirection;
            }

            this.realMovementDirection = this.lastMovementDirection;
        }

        /// <summary>
        /// Forces Normal mode and adopts the given facing directly, bypassing smoothing.
        /// lastMovementDirection is overwritten after the setter, so direction wins over move as
        /// the remembered heading.
        /// </summary>
        public void SynhMorphState(Vector3 direction, Vector3 move)
        {
            this.Mode = ModeOfMovement.Normal;
            this.MovementDirection = move;
            this.lastMovementDirection = direction;


            this.fixedMovementDirection = direction;

            this.realMovementDirection = direction;
        }

        public void Init(ClassicMovableAspect baseAspect)
        {
            this.aspect = baseAspect;
            this.MovementDirection = Vector3.zero;
            this.Refresh();
        }

        /// <summary>
        /// Rereads the rigidbody and collider dimensions from the owner's active collidable aspect.
        /// Without that aspect, the previous rigidbody and offsets are kept. Also resets Mode to
        /// Normal and re-enables the component, which FixedUpdate disables when the rigidbody is
        /// missing.
        /// </summary>
        public void Refresh()
        {
            var collidable = this.aspect.Owner.GetActiveAspect<ICollidableObjectAspect>();
            if (collidable != null)
            {
                this.rigidbody = collidable.Rigidbody;

                if (collidable.Collider != null)
                {
                    // Half of the bounds height; a 2 m tall collider gives 1.
                    this.growndCheckInsideLength = collidable.Collider.bounds.size.y / 2;
                    this.growndOffsetPoint = collidable.Collider.bounds.center - this.Position - Vector3.up * this.growndCheckInsideLength;
                }
            }

            this.Mode = ModeOfMovement.Normal;
            this.enabled = true;

            SetupRigidbody();
        }

        public void SetFlyMode(Boolean enable = true)
        {
            this.IsFlyMode = enable;
            // Gravity is off while flying, because FixeUpdateMovement steers the vertical motion
            // itself.
            rigidbody.useGravity = !this.IsFlyMode;
        }

        private void SetupRigidbody()
        {
            if (!this.rigidbody) return;
            this.rigidbody.useGravity = true;
            this.rigidbody.isKinematic = false;
            this.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        }
        
        void FixedUpdate()
        {
            // The component disables itself until Refresh finds a rigidbody and enables it again.
            if (!rigidbody)
            {
                Debug.LogError("WHERE IS MY Rigidbody! " + this.gameObject.name+"\nОн должен был быть обеспечен CollidebleAspect'ом, но что-то пошло не так...");
                this.enabled = false;
                return;
            }
            
            // Direction runs before movement so that velocity uses this step's smoothed direction.
            this.FixedUpdateDirection();
            this.FixeUpdateMovement();
        }
        
        private const float flyModeUpSpeed = 2.0f;

        private float _flyModeBaseHeight=0;
        private float flyModeTargetHeight;

        ClassicMovableAspect aspect;

        void FixeUpdateMovement()
        {
            var nextVelocity = this.MovementDirectionForMode * this.aspect.MoveSpeedSynchronical;

            if (IsFlyMode)
            {
                // Factor 5 × fixedDeltaTime; at 0.02 s each step closes 10% of the gap to the
                // target velocity.
                rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, nextVelocity, 5 * Time.fixedDeltaTime);
                
                // Chack flymode area mask
                var targetPos = ClassicMovableAspect.FindNearCorrectPosition(rigidbody.position + rigidbody.velocity * Time.fixedDeltaTime, NavMeshMoveHelper.Config.FlyMask, float.MaxValue);
                
                // Position is eased toward the nearest point on the fly mask at 2 × fixedDeltaTime
                // per step, 4% at 0.02 s.
                if (targetPos != null) 
                {
                    rigidbody.position = Vector3.Lerp(rigidbody.position, targetPos.Value, 2 * Time.fixedDeltaTime);
                }
                else
                {
                    Debug.Log("FLY: Not found targetPos");
                }
            }
            else
            {
                // если падаем - не прыгаем
                nextVelocity.y = Mathf.Min(0, this.rigidbody.velocity.y);

                // 1 means full control, which always applies on the ground.
                float groundControllMultipler = 1;
                var onground = this.IsOnGround;

                if (onground)
                {
                    // IsOnGround returned true, so the cached check holds a hit point and Value is
                    // present.
                    var maybePostion = this.GetGroundPosition();
                    var groundPostion = maybePostion.Value;

                    // чтобы гарантированно прилегать к земле на "кривых местах" программно доставляем персонажа до земли, если эта разница будет очень заметной желательно включать эту дельту в анимацию перемещений 
                    if (-nextVelocity.y > GROUND_SNAP_VELOCITY_THRETHOLD)
                        this.GrowndPosition = new Vector3(this.Position.x, groundPostion.y, this.Position.z);
                }
                else
                {
                    // Only the first airborne step starts the timer, so staying in the air does
                    // not restart it.
                    if (this.previosIsOnGround)
                    {
                        this.timeFallStateEnd = Time.time + FALL_STATE_TIMEOUT;
                    }
                    // Example: leaving the ground at t=10 sets the end to 10.8. At 10.5, -0.3
                    // clamps to 0 (no control). At 11.3 the value is 0.5, and from 11.8 on it is
                    // 1.
                    groundControllMultipler = Mathf.Clamp01((Time.time - this.timeFallStateEnd) / FALL_BACK_CONTROL_TIMEOUT);
                }

                if (groundControllMultipler >= 0)
                {
                    if (groundControllMultipler < 1)
                        nextVelocity = Vector3.Lerp(this.rigidbody.velocity, nextVelocity, groundControllMultipler);

                    this.rigidbody.velocity = nextVelocity;
                }

                this.previosIsOnGround = onground;
            }
        }

        /// <summary>
        /// Slerps the real direction toward the requested one. With no input, the goal is the last
        /// heading, so an unfinished turn still completes.
        /// </summary>
        void FixedUpdateDirection ()
        {
            var isZero = MathHelper.IsZero(this.MovementDirection);

            var realMovementDirGoal = isZero ? this.lastMovementDirection : this.MovementDirection;

            if (this.aspect.Config.MovementRotationSpeed > 0)
            {
                // Slerp clamps its factor to 0..1. With rotation speed 1 and dt 0.02 the factor is
                // 0.2 of the way per step; speed 5 gives 1, an instant turn.
                var delta = REAL_MOVEMENT_ROTATE_MNF * this.aspect.Config.MovementRotationSpeed * Time.fixedDeltaTime;
                this.realMovementDirection = Vector3.Slerp(this.realMovementDirection, realMovementDirGoal, delta);
            }
            else
            {
                this.realMovementDirection = realMovementDirGoal;
            }
            
            this.realIsMoved = !isZero;
        }

        /// <summary>
        /// Invalidates the ground raycast cache once per rendered frame.
        /// </summary>
        void LateUpdate()
        {
            this.growndCheckHasResult = false;
        }
        
        bool CheckGroundPosition()
        {
            if (!this.growndCheckHasResult)
            {
                // The ray length is half the collider height plus CHECK_GROUND_HEIGHT, cast
                // against the configured movement ground mask.
                this.growndCheckResult = Physics.Raycast(new Ray(this.GrowndCheckPosition, Vector3.down), out var hit, this.growndCheckInsideLength + CHECK_GROUND_HEIGHT, SharedSingletons.ConfigsContainer.RaycastHelperConfig.MovementGrowndMask);
                if (this.growndCheckResult)
                    this.growndDownPosition = hit.point;

                this.growndCheckHasResult = true;
            }

            return this.growndCheckResult;
        }

        /// <summary>
        /// Returns null when no ground lies within reach below the collider.
        /// </summary>
        Vector3? GetGroundPosition()
        {
            if (!this.growndCheckHasResult)
                CheckGroundPosition();

            if (this.growndCheckResult)
                return this.growndDownPosition;

            return null;
        }
    }
}
