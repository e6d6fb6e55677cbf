/*
 * Computes a position offset from a context object along its movement or facing direction. The
 * position is anchored to its transform or its collider centre, or is found by a NavMesh search.
 * Evaluate takes the object from the context by GameObjectId. GetPosition loads the distance for
 * the root user and tries the direction rules in order until one yields a non-sentinel result.
 * Direction rules hand off to CalculatePosition, which picks the anchor by ObjectPositionType and
 * adds GetOffset, or calls NavMeshPosition. When SkillAimTarget is set and the context holds a
 * "SkillTarget" object with a transform, the distance to that object replaces the configured
 * distance.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Behaviours;
    using ComplexValue;
    using UnityEngine;
    using UnityEngine.AI;
    using Random = UnityEngine.Random;

    [Serializable]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionByTargetPositionTypeSifterConfig ", menuName = "Configs/ContextSifts/EvaluateObjectPositionByTargetPositionTypeSifterConfig")]
    [SerializeConfigInfo(" Создает позицию относительно объекта, по вектору стрельбы или мувмента")]
    public partial class ObjectPositionByTargetPositionTypeSifterConfig : ContextSiftterVector3Config
    {
        /// <summary>
        /// Selects the anchor in CalculatePosition; any value other than the three handled ones
        /// gets the transform position plus GetOffset.
        /// </summary>
        [SerializeField]
        public ObjectPositionType ObjectPositionType;
        /// <summary>
        /// Only has an effect while the context holds a "SkillTarget" object whose transform is
        /// non-null.
        /// </summary>
        [SerializeField]
        public bool SkillAimTarget;

        /// <summary>
        /// Tried in order; the first rule giving a non-sentinel position is returned.
        /// </summary>
        [SerializeField]
        public ObjectDirectionType[] PointPosition = new ObjectDirectionType[0];
        [SerializeField]
        public float Distance;
        public ComplexFloatData DistanceFloatData = new ComplexFloatData();
        /// <summary>
        /// When set, GetOffset uses this per-object offset rotated to face the direction, and both
        /// Distance and SkillAimTarget stop affecting the non-NavMesh anchors.
        /// </summary>
        [SerializeField]
        public global::Core.GameLogic.Aspects.Configs.TargetingSystem.PersonalOffsetConfig OffsetConfig;
        private static Vector3 defaultVector3;
        private ComplexFloatValue distanceFloatValue;

        public ObjectPositionByTargetPositionTypeSifterConfig()
        {
            DistanceFloatData = new ComplexFloatData();

            distanceFloatValue = new ComplexFloatValue(1);
        }

        public override Vector3 Evaluate(ProcessContext context)
        {
            var targetObject = context.Get<IGameObject>(GameObjectId.ToString());
            var result = GetPosition(PointPosition, targetObject, context);
            return result;
        }
        
        protected Vector3 GetPosition(ObjectDirectionType[] objectTargetsTypes, IGameObject targetObject, ProcessContext context)
        {
            var targetPosition = defaultVector3;

            DistanceFloatData.BaseValue = Distance;
            distanceFloatValue.InitializeValue(DistanceFloatData, context.RootObject.UserId);
            
            // A null target returns the sentinel to the caller itself, because there is no owner
            // to fall back on.
            if (targetObject == null)
            {
                Debug.LogError($"Target are null{targetObject}");
                return defaultVector3;
            }

            foreach (var createObjectTargetType in objectTargetsTypes)
            {
                switch (createObjectTargetType)
                {
                    case ObjectDirectionType.OwnerMovingDirection:
                    {
                        targetPosition = GetOwnerMovingDirection(targetObject, context);
                        break;
                    }
                    case ObjectDirectionType.OwnerFireDirection:
                    {
                        targetPosition = GetOwnerFireDirection(targetObject, context);
                        break;
                    }
                    
                    case ObjectDirectionType.OwnerSkillTargetDirection:
                    {
                        targetPosition = OwnerSkillTargetDirection(targetObject, context);
                        break;
                    }
                    default:
                        Debug.LogError($"Don't find createObjectTargetType: {createObjectTargetType}");
                        break;
                }
                distanceFloatValue.Release();
                if (targetPosition != defaultVector3)
                    return targetPosition;
            }
            // Reached when every rule gave the sentinel or the list is empty.
            Debug.LogError("Check evaluate object position config settings. Create object in Owner position");
            return GetOwnerPosition(targetObject);
        }

        /// <summary>
        /// No movable aspect yields the sentinel; a zero movement direction falls back to the
        /// facing direction.
        /// </summary>
        private Vector3 GetOwnerMovingDirection(IGameObject targetObject, ProcessContext context)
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
                return GetOwnerFireDirection(targetObject, context);
            }

            return CalculatePosition(targetObject, direction, context);
        }

        private Vector3 GetOwnerFireDirection(IGameObject targetObject, ProcessContext context)
        {
            var fireDirection = targetObject.GetActiveAspect<IFaceDirectionAspect>();
            if (fireDirection == null)
            {
                return defaultVector3;
            }
            return CalculatePosition(targetObject, fireDirection.FaceDirection, context);
        }

        /// <summary>
        /// Always the sentinel, so this rule never succeeds.
        /// </summary>
        private Vector3 OwnerSkillTargetDirection(IGameObject targetObject, ProcessContext context)
        {
            return defaultVector3;
        }

        private Vector3 CalculatePosition(IGameObject targetObject, Vector3 direction, ProcessContext context)
        {
            switch (ObjectPositionType)
            {
                // Uses the collider bounds centre when a collider exists, else the transform
                // position, with the same offset in both cases.
                case ObjectPositionType.TargetCenterPosition :
                {
                    if (targetObject.Collider == null)
                    {
                        return targetObject.gameObject.transform.position + GetOffset(targetObject, direction, context);
                    }

                    return targetObject.Collider.bounds.center + GetOffset(targetObject, direction, context);
                }
                case ObjectPositionType.TargetPosition:
                   
                    return targetObject.gameObject.transform.position + GetOffset(targetObject, direction, context);
               
                case ObjectPositionType.TargetPositionByNavMesh:
                {
                    // With a skill target, the search length is the straight-line distance between
                    // the two objects: target at (0,0,0) and skill target at (0,0,8) search 8
                    // units along direction.
                    if (SkillAimTarget && context.Get<IGameObject>("SkillTarget") != null && (context.Get<IGameObject>("SkillTarget") as IHasTransform).transform != null)
                    {
                        var distanceT = Vector3.Distance((targetObject as IHasTransform).transform.position, (context.Get<IGameObject>("SkillTarget") as IHasTransform).transform.position);
                        return NavMeshPosition(targetObject.gameObject.transform.position, direction, distanceT);
                    }
                    return NavMeshPosition(targetObject.gameObject.transform.position, direction, distanceFloatValue.CurrentValue);
                }


            }
                
            return targetObject.gameObject.transform.position + GetOffset(targetObject, direction, context);
        }
        
        /// <summary>
        /// Samples six points along the ray, starting at the far end and stepping back toward the
        /// start. It returns a NavMesh point near the farthest pair of consecutive samples that
        /// both land on the mesh. Example: direction (0,0,1) and distance 12 give stepSize 2 and
        /// samples at z 12, 10, 8, 6, 4, 2. If the samples at 12 and 10 both hit, the gap is about
        /// 2, which is at least 1, so the midpoint near 11 is searched within radius 1.
        /// </summary>
        Vector3 NavMeshPosition(Vector3 targetPosition, Vector3 direction, float distance)
        {
            var startHit = new NavMeshHit();
            var hit = new NavMeshHit();
            
            var rVector = direction * distance;

            // maxRange is the search radius for each sample; farestDistance is passed as the area
            // mask argument of NavMesh.SamplePosition.
            var maxRange = 6;
            var farestDistance = 1;
            var onMeshCounter = 6;
            var stepSize = rVector.magnitude / onMeshCounter;
            var startHitIndex = -1;
            var startHitPosition = Vector3.zero;
            
            for (int i = 0; i < onMeshCounter; i++)
            {
                // At i = 0 the sample is six steps out; at i = 5 it is one step out, so the start
                // point itself is never sampled.
                var position = targetPosition + direction * (stepSize * (onMeshCounter - i));

                if (NavMesh.SamplePosition(position, out startHit, maxRange, farestDistance ))
                {
                    var onMeshVector = startHit.position - position;
                    onMeshVector.y = 0;
                    if (onMeshVector.magnitude <= 3) //Точки иногда выходят на меш с катастрофической ошибкой на 10м. Из-за чего, даже если на заначение расстояния было бы выбрано кривое вычисление, во избежание бага с выступом, алгоритм бы вычислил длину к не самой дальней точке и пробиться бы не получилось.
                    {
                        // startHitIndex is always below i, so this only pairs a hit with the hit
                        // from the immediately previous sample.
                        if (startHitIndex >= 0 && i - startHitIndex <= 1)
                        {
                            var distanceBetween = (position - startHitPosition).magnitude;
                            if (distanceBetween >= (stepSize / 2))
                            {
                                // The midpoint search radius is half the gap, so the result stays
                                // between the two accepted samples.
                                if (NavMesh.SamplePosition((position + startHitPosition) / 2, out hit, distanceBetween / 2, farestDistance))
                                {
                                    return hit.position;
                                }
                            }
                        }
                        startHitIndex = i;
                        startHitPosition = startHit.position;
                    }
                }
            }

            // If no pair of adjacent hits is found, the unmodified start position is returned
            // rather than the sentinel.
            return targetPosition;
        }

        /// <summary>
        /// Without OffsetConfig this is direction times either the skill-target distance or the
        /// configured distance; with it, the configured offset is turned so its forward axis
        /// follows direction.
        /// </summary>
        private Vector3 GetOffset(IGameObject targetObject, Vector3 direction, ProcessContext context)
        {
            if (OffsetConfig == null)
            {
                if (SkillAimTarget && context.Get<IGameObject>("SkillTarget") != null && (context.Get<IGameObject>("SkillTarget") as IHasTransform).transform != null)
                {
                    var distanceT = Vector3.Distance((targetObject as IHasTransform).transform.position, (context.Get<IGameObject>("SkillTarget") as IHasTransform).transform.position);
                    return (direction * distanceT);
                }
                return (direction * distanceFloatValue.CurrentValue);
            }
            return Quaternion.LookRotation(direction) * OffsetConfig.GetOffcet(targetObject.GameObjectConfig);
        }

        private Vector3 GetOwnerPosition(IGameObject targetObject)
        {
            return targetObject.gameObject.transform.position;
        }

        /// <summary>
        /// Sets the shared sentinel once for all instances.
        /// </summary>
        static ObjectPositionByTargetPositionTypeSifterConfig()
        {
            defaultVector3 = new Vector3(-100f, -100f, -100f);
        }
    }
}
