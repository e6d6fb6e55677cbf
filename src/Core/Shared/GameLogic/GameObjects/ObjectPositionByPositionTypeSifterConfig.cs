/*
 * Evaluates a world position around a context object by trying an ordered list of position rules
 * and taking the first that yields one, then adding a fixed offset. Evaluate resolves the object
 * through ActionConfig.GetObject and passes it to GetPosition. GetPosition loads the distance
 * value for the root object's user and walks the rules. Each rule helper returns the shared
 * sentinel defaultVector3 when it cannot produce a position, which moves the loop on to the next
 * rule. If no rule succeeds, the owner's transform position is used. The distance value is
 * per-instance state, so it must be initialized before any helper reads CurrentValue.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Behaviours;
    using ComplexValue;
    using UnityEngine;

    [Serializable]
    [SerializeConfigInfo("Получается позицию относительно объекта. Выбирает её по первому подходящему условию.")]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionByPositionTypeConfig", menuName = "Configs/ContextSifts/EvaluateObjectPositionByPositionTypeConfig")]
    public partial class ObjectPositionByPositionTypeSifterConfig : ContextSiftterVector3Config
    {
        /// <summary>
        /// Rules are tried in array order and the first non-sentinel result wins; an empty array
        /// goes straight to the owner-position fallback with an error log.
        /// </summary>
        [SerializeField]
        public CreateObjectPositionType[] PointPosition = new CreateObjectPositionType[0];
        /// <summary>
        /// Copied into DistanceFloatData.BaseValue on every GetPosition call; it is the offset
        /// length for the direction rules and the radius for the random-point rule.
        /// </summary>
        [SerializeField]
        public float DistanceOrRadius;
        public ComplexFloatData DistanceFloatData = new ComplexFloatData();
        /// <summary>
        /// Added in world space, unrotated, to whatever GetPosition returns, including the
        /// owner-position fallback.
        /// </summary>
        [SerializeField]
        public Vector3 FinalOffsetPosition;
        /// <summary>
        /// Sentinel meaning "this rule produced nothing", set once for all instances by the static
        /// constructor.
        /// </summary>
        private static Vector3 defaultVector3;
        /// <summary>
        /// Shared by all rule helpers through CurrentValue; set up and released around each
        /// GetPosition call.
        /// </summary>
        private ComplexFloatValue distanceFloatValue;

        public ObjectPositionByPositionTypeSifterConfig()
        {
            DistanceFloatData = new ComplexFloatData();

            distanceFloatValue = new ComplexFloatValue(1);
            FinalOffsetPosition = Vector3.zero;
        }

        public override Vector3 Evaluate(ProcessContext context)
        {
            var targetObject = ActionConfig.GetObject(context, GameObjectSifter, GameObjectId);

            var result = GetPosition(PointPosition, targetObject, context) + FinalOffsetPosition;
            return result;
        }

        protected Vector3 GetPosition(CreateObjectPositionType[] objectTargetsTypes, IGameObject targetObject,
        ProcessContext context)
        {
            var targetPosition = defaultVector3;

            // Writing BaseValue here means a changed DistanceOrRadius takes effect on the next
            // evaluation.
            DistanceFloatData.BaseValue = DistanceOrRadius;
            // Must run before the loop, because every distance-based helper reads CurrentValue.
            distanceFloatValue.InitializeValue(DistanceFloatData, context.RootObject.UserId);
            foreach (var createObjectTargetType in objectTargetsTypes)
            {
                switch (createObjectTargetType)
                {
                    case CreateObjectPositionType.OwnerMovingDirection:
                        targetPosition = GetOwnerMovingDirection(targetObject);
                        break;

                    case CreateObjectPositionType.OwnerFireDirection:
                        targetPosition = GetOwnerFireDirection(targetObject);
                        break;

                    case CreateObjectPositionType.OwnerAimTarget:
                        targetPosition = GetOwnerAimTargetPosition(targetObject);
                        break;

                    case CreateObjectPositionType.OwnerForwardDistance:
                        targetPosition = GetOwnerForward(targetObject);
                        break;

                    case CreateObjectPositionType.OwnerPosition:
                        targetPosition = GetOwnerPosition(targetObject);
                        break;

                    case CreateObjectPositionType.RandomPointInRadius:
                        targetPosition = GetRandomPointInRadius(targetObject);
                        break;

                    case CreateObjectPositionType.OwnerSpawnPosition:
                        targetPosition = GetOwnerSpawnPosition(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerCollisionCentre:
                        targetPosition = GetOwnerCentre(targetObject);
                        break;
                    case CreateObjectPositionType.OwnerSkillTargetDirection:
                        targetPosition = OwnerSkillTargetDirection(targetObject, context);
                        break;
                    // targetPosition still holds the sentinel here, because any earlier success
                    // would have returned, so the loop simply continues.
                    default:
                        Debug.LogError($"Don't find createObjectTargetType: {createObjectTargetType}");
                        break;
                }
                // Release runs once, after a rule succeeds or after every rule has failed.
                // defaultVector3 is the "no result" signal. A real position exactly equal to
                // (-100,-100,-100) would be skipped as a failure.
                if (targetPosition != defaultVector3)
                {
                    distanceFloatValue.Release();
                    return targetPosition;
                }
            }
            distanceFloatValue.Release();
            Debug.LogError("Check evaluate object position config settings. Create object in Owner position");
            return GetOwnerPosition(targetObject);
        }

        /// <summary>
        /// Returns the sentinel without a movable aspect. A zero movement direction defers to the
        /// facing rule. Otherwise the direction is used as given, so its length scales the offset:
        /// position (0,0,0), direction (1,0,0) and distance 3 give (3,0,0).
        /// </summary>
        private Vector3 GetOwnerMovingDirection(IGameObject targetObject)
        {
            var direction = Vector3.zero;
            var movableAspect = targetObject.GetActiveAspect<IMovableAspect>();
            if (movableAspect == null)
            {
                Debug.Log("Alarm!?! Movable aspect are null!");
                return defaultVector3;
            }
            direction = movableAspect.MovementDirection;
            if (direction.Equals(Vector3.zero))
            {
                return GetOwnerFireDirection(targetObject);
            }
            return targetObject.gameObject.transform.position + direction * distanceFloatValue.CurrentValue;
        }

        private Vector3 GetOwnerFireDirection(IGameObject targetObject)
        {
            var fireDirection = targetObject.GetActiveAspect<IFaceDirectionAspect>();
            if (fireDirection == null)
            {
                return defaultVector3;
            }
            return targetObject.gameObject.transform.position + fireDirection.FaceDirection * distanceFloatValue.CurrentValue;
        }
        
        /// <summary>
        /// Always logs and returns the sentinel, so this rule always falls through to the next one.
        /// </summary>
        private Vector3 GetOwnerAimTargetPosition(IGameObject targetObject)
        {
            Debug.LogError("Don't supported. Need create autoaim");
            return defaultVector3;
        }

        /// <summary>
        /// Returns the sentinel without logging, so this rule is skipped silently.
        /// </summary>
        private Vector3 OwnerSkillTargetDirection(IGameObject targetObject, ProcessContext context)
        {
            return defaultVector3;
        }

        /// <summary>
        /// transform.forward is a unit vector, so the result lies exactly distance units ahead of
        /// the owner.
        /// </summary>
        private Vector3 GetOwnerForward(IGameObject targetObject)
        {
            return targetObject.gameObject.transform.position + targetObject.gameObject.transform.forward * distanceFloatValue.CurrentValue;
        }

        private Vector3 GetOwnerPosition(IGameObject targetObject)
        {
            return targetObject.gameObject.transform.position;
        }

        /// <summary>
        /// Without a collider this logs and returns the transform position, which is not the
        /// sentinel, so any rules listed after this one are not reached.
        /// </summary>
        private Vector3 GetOwnerCentre(IGameObject targetObject)
        {
            if (targetObject.Collider != null)
            {
                return targetObject.Collider.bounds.center;
            }
            Debug.LogError($"Can't find collider in object! {targetObject.gameObject}");
            return GetOwnerPosition(targetObject);
        }

        private Vector3 GetRandomPointInRadius(IGameObject targetObject)
        {
            // insideUnitCircle lies in the XY plane; its y becomes z, so the offset lies on the
            // ground plane around the owner.
            Vector2 randomCircle = UnityEngine.Random.insideUnitCircle * distanceFloatValue.CurrentValue;
            Vector3 randomPosition = new Vector3(randomCircle.x, 0f, randomCircle.y);
            // The owner's y is kept, and the point can fall anywhere inside a disk of radius
            // CurrentValue.
            var postion = targetObject.gameObject.transform.position + randomPosition;

            return postion;
        }

        /// <summary>
        /// Returns the world origin, which is not the sentinel, so this rule always ends the
        /// search.
        /// </summary>
        private Vector3 GetOwnerSpawnPosition(IGameObject targetObject)
        {
            return Vector3.zero;
        }

        static ObjectPositionByPositionTypeSifterConfig()
        {
            defaultVector3 = new Vector3(-100f, -100f, -100f);
        }
    }
}
