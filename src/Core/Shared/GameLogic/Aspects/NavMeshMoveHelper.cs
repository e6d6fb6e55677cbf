/*
 * Follows a NavMesh path corner by corner for one game object. MoveToPoint samples the owner and
 * target positions onto the navmesh and calculates a path. UpdateMovement, called each frame,
 * advances past corners within the stopping distance and publishes the normalised direction to the
 * current corner through OnChangeMovementDirection. Initialize must supply the owner before a path
 * can be built. When the last corner is reached, the path and destination are cleared and a zero
 * direction is sent.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers;
using UnityEngine;
using UnityEngine.AI;

namespace Core.Shared.GameLogic.Aspects
{
    public partial class NavMeshMoveHelper
    {
        private Vector3 movementDirection;

        private const float CHECK_AVOIDANCE_DELAY = 1f;
        private const float CHECK_IF_AVOIDANCE_BEGIN_DELAY = 1.5f; // возвращаемся на старый путь после стольких секунд заного, если движение не закончено
        private const float AVOIDANCE_DISTANCE = 5;
        private const float TARGET_AVOIDANCE_ANGLE = 35f;
        /// <summary>
        /// Tolerance on x and z for treating a new destination as the same as the current one.
        /// </summary>
        private const float floatDelta = 0.01f;
        
        private IGameObject owner;
        private ClassicMovableAspectConfig movableConfig;
        private float lastCheckAvoidanceTime = 0;
        private bool isRunRoundObstacle;

        private NavMeshPath currentPath;
        /// <summary>
        /// Index of the corner currently being approached.
        /// </summary>
        private int currentPathPoint;

        public static NavMeshHelperConfig Config
        {
            get
            {
                return SharedSingletons.ConfigsContainer.NavMeshHelperConfig;
            }
        }

        private Vector3? DestinationPoint { get; set; }

        public event Action<Vector3> OnChangeMovementDirection;
        
        /// <summary>
        /// Radius of the first, narrow navmesh sampling attempt.
        /// </summary>
        public float NavMeshMaxSampleRange
        {
            get { return 3.0f; }
        }

        /// <summary>
        /// Fallback sampling radius, taken from the movable config or 5 without one.
        /// </summary>
        public float NavMeshMaxSampleRangeAnyWay
        {
            get { return this.movableConfig != null ? this.movableConfig.NavMeshMaxSampleRange : 5.0f; }
        }
        
        public float NavMeshStoppingDistance
        {
            get { return this.movableConfig != null ? this.movableConfig.NavMeshStoppingDistance : 2f; }
        }

        /// <summary>
        /// Also true once the corner index has run past the end of the path.
        /// </summary>
        public bool HasInvalidPath
        {
            get { return this.currentPath == null || this.currentPath.status == NavMeshPathStatus.PathInvalid || currentPath.corners.Length <= currentPathPoint; }
        }

        public bool IsReached
        {
            get { return MathHelper.IsPointInsideDistance(this.owner.Position, this.currentPath.corners[this.currentPathPoint], this.NavMeshStoppingDistance); }
        }

        public void Initialize(IGameObject owner, ClassicMovableAspectConfig config)
        {
            this.owner = owner;
            this.movableConfig = config;
            this.movementDirection = Vector3.zero;
        }

        /// <summary>
        /// A repeat command to the same x/z point is ignored while a path exists, unless
        /// forceRecalculate is set; y is not compared, so (10,0,5) and (10.005,3,5) count as equal.
        /// An areaMask of 1 or below is replaced by the owner's team mask.
        /// </summary>
        public void MoveToPoint(Vector3 point, bool forceRecalculate = false, Int32 areaMask = 1)
        {
            // Начализация и повторные команды, в случае совпадения точки - игнорим
            if (this.DestinationPoint != null && this.currentPath != null)
            {
                var isBothHasDestPoint = Math.Abs(DestinationPoint.Value.x - point.x) < floatDelta && Math.Abs(DestinationPoint.Value.z - point.z) < floatDelta;
                if (!forceRecalculate && isBothHasDestPoint)
                    return;
            } 
            
            this.DestinationPoint = point;
            CalculatePathTo(this.DestinationPoint.Value, areaMask);
        }
        
        /// <summary>
        /// Advances at most one corner per call, then steers toward the current corner.
        /// </summary>
        public void UpdateMovement()
        {
            if (this.HasInvalidPath)
                return;
            
            if (this.IsReached)
            {
                currentPathPoint++;
                // Past the last corner, everything is reset and a zero direction tells listeners
                // to stop.
                if (currentPathPoint >= currentPath.corners.Length)
                {
                    this.currentPath = null;
                    this.currentPathPoint = 0;

                    this.DestinationPoint = null;

                    this.movementDirection = Vector3.zero;
                    this.OnChangeMovementDirection.SafeInfoke(this.movementDirection);
                    return;
                }
            }

            this.lastCheckAvoidanceTime -= Time.deltaTime;
            
            // вычислим прямое направление движчения к следующей точке маршрута
            this.movementDirection = (this.currentPath.corners[this.currentPathPoint] - this.owner.Position).normalized;
            this.OnChangeMovementDirection.SafeInfoke(this.movementDirection);
        }
        
        private void CalculatePathTo(Vector3 targetPosition, Int32 navMeshAreaMask)
        {
            if (this.owner == null || this.owner.IsDestroyed)
                return;

            // Values of 1 or below, including the default, select the mask for the owner's team.
            if (navMeshAreaMask <= 1)
                navMeshAreaMask = GetNavMeshMask(this.owner);
            
            // The path object is reused between calculations.
            if (this.currentPath == null)
                this.currentPath = new NavMeshPath();
            else
                this.currentPath.ClearCorners();

            var ownerNavmeshPos = this.FindNavmeshPoint(this.owner.Position, navMeshAreaMask);
            var targetNavmeshPos = this.FindNavmeshPoint(targetPosition, navMeshAreaMask);

            NavMesh.CalculatePath(ownerNavmeshPos, targetNavmeshPos, navMeshAreaMask, this.currentPath);
            // A failed or partial calculation is caught later by HasInvalidPath.
            this.currentPathPoint = 0;
        }

        /// <summary>
        /// The fly mask samples within 10 units, other masks within 3. A second attempt uses the
        /// fallback radius, and if both fail the raw position is used.
        /// </summary>
        private Vector3 FindNavmeshPoint(Vector3 objPos, Int32 navMeshAreaMask)
        {
            float maxSample = navMeshAreaMask == NavMeshMoveHelper.Config.FlyMask ? 10 : NavMeshMaxSampleRange;
            if (NavMesh.SamplePosition(objPos, out NavMeshHit navMeshHit, maxSample, navMeshAreaMask))
            {
                return navMeshHit.position;
            }
            
            // проверяем любой левый путь как самый последний вариант
            if (NavMesh.SamplePosition(objPos, out navMeshHit, NavMeshMaxSampleRangeAnyWay, navMeshAreaMask))
            {
                return navMeshHit.position;
            }
            
            return objPos;
        }
        
        /// <summary>
        /// Team0 and Team1 get their own masks; objects without a team aspect, or with any other
        /// team, get the default mask.
        /// </summary>
        public static int GetNavMeshMask(IGameObject obj)
        {
            var teamAspect = obj.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                if (teamAspect.Team == Team.Team0)
                    return NavMeshMoveHelper.Config.Team0Mask;
                
                if (teamAspect.Team == Team.Team1)
                    return NavMeshMoveHelper.Config.Team1Mask;
                
            }
            return NavMeshMoveHelper.Config.DefaultMask;
        }
    }
}
