/*
 * Moves a unit along a chain of waypoints, starting from the start waypoint nearest to it. On its
 * first call, CanEnterSpecific copies the wait flag from config into a static shared by all
 * instances and subscribes to health changes, which clear that flag. Enter picks the start
 * waypoint once. Every CheckDistanceTimeInterval, Execute advances to a random next waypoint when
 * the unit is close enough and re-issues the destination. The unit holds at waypoint
 * WaitPointIndex while the wait flag is still set.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Waypoints;
using ClientSideTutorials.Scripts.Tutorial;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    public class TutorialMoveToWaypointsAIState : AIBaseState<TutorialMoveToWaypointsAIStateConfig> {
        /// <summary>
        /// Static: set by whichever instance first runs its setup, and cleared by a health change
        /// on any subscribed unit, so all instances share one wait.
        /// </summary>
        static bool waitForDamage = false;

        float nextCheckDistanceTime;
        /// <summary>
        /// Guards the one-time setup so the health handler is subscribed only once per instance.
        /// </summary>
        bool isWaitForDamageSetted;

        IWayPoint CurrentWayPoint { get; set; }

        IMovableAspect MovableAspect => ControlledUnit?.GetActiveAspect<IMovableAspect>();
        int stayIndex;
        /// <summary>
        /// Counts waypoints advanced past the start and is compared with WaitPointIndex to find the
        /// waiting point.
        /// </summary>
        int currentPointIndex;

        protected override bool CanEnterSpecific() {
            if (!isWaitForDamageSetted) {
                waitForDamage = Config.WaitUntilDamageComes;
                isWaitForDamageSetted = true;
                ControlledUnit.GetActiveAspect<IHealthAspect>().OnHealthChange += OnHealthChange;
            }
            return true;
        }

        private void OnHealthChange(float health) {
            waitForDamage = false;
        }

        public override void Enter() {
            var movableAspect = MovableAspect;
            if (movableAspect == null) {
                return;
            }

            // The start waypoint is chosen only when none is set, so re-entering keeps the current
            // waypoint. Indexing [0] requires at least one start waypoint.
            if (CurrentWayPoint == null) {
                var wayPoints = TutorialWaypointsController.Instance.StartWayPoints;
                CurrentWayPoint = wayPoints[0];
                var gameObject = ControlledUnit;
                var shortestDistance = Vector3.Distance(gameObject.Position, CurrentWayPoint.Position);
                // Linear nearest search; e.g. distances 8, 3 and 5 leave the second waypoint
                // selected.
                for (int i = 1; i < wayPoints.Count; i++) {
                    var nextWayPoint = wayPoints[i];
                    var distance = Vector3.Distance(gameObject.Position, nextWayPoint.Position);
                    if (distance < shortestDistance) {
                        shortestDistance = distance;
                        CurrentWayPoint = nextWayPoint;
                    }
                }

                nextCheckDistanceTime = Config.CheckDistanceTimeInterval;
            }
        }

        public override void Execute(float delaySinceLastExecute) {
            var movableAspect = MovableAspect;
            if (CurrentWayPoint == null || movableAspect == null) {
                Exit();
                return;
            }

            // With interval 1 and executions 0.4 apart, the check runs on the third execution,
            // when the timer reaches -0.2.
            nextCheckDistanceTime -= delaySinceLastExecute;
            if (nextCheckDistanceTime < 0) {
                nextCheckDistanceTime = Config.CheckDistanceTimeInterval;
                if (Vector3.Distance(ControlledUnit.Position, CurrentWayPoint.Position) < Config.NecessaryDistance) {
                    // With WaitPointIndex 1, the unit stays at the first waypoint after the start
                    // until a health change clears the flag.
                    if (waitForDamage && currentPointIndex == Config.WaitPointIndex) {
                        return;
                    }
                    // A null next waypoint keeps the current one and skips re-issuing the
                    // destination this round.
                    var nextWayPoint = CurrentWayPoint.GetNextRandomWaypoint(null);
                    if (nextWayPoint == null) {
                        return;
                    }
                    CurrentWayPoint = nextWayPoint;
                    currentPointIndex++;
                }

                if (CurrentWayPoint != null) {
                    movableAspect.SetDestination(CurrentWayPoint.Position, false);
                }
            }
        }

        public override void Release() {

        }
    }

    [CreateAssetMenu(menuName = "Configs/AI/Tutorial/TutorialMoveToWaypointsAIStateConfig",
        fileName = "TutorialMoveToWaypointsAIState")]
    [System.Serializable]
    public class TutorialMoveToWaypointsAIStateConfig : AIStateConfig {
        [SerializeField]
        public float NecessaryDistance = 3;

        [SerializeField]
        public float CheckDistanceTimeInterval = 1;

        [SerializeField]
        public bool WaitUntilDamageComes = true;

        [SerializeField]
        public int WaitPointIndex = 1;

        public override IAIState Create(IGameObject owner) {
            var state = new TutorialMoveToWaypointsAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType() {
            return typeof(TutorialMoveToWaypointsAIState);
        }
    }
}
