/*
 * Describes one movement leg for SimpleMovableAspect: a start and end Point, either a duration or
 * a speed, and an optional gravity mode. The class is serializable so it can travel in
 * RpcSubmitTask. Each Point is an offset from an optional target object, so an end can track a
 * moving object. AcceptedToAspect fills gaps when the task is submitted. ToOffsetter later
 * converts the task into a gravity or Bezier offsetter, re-aiming a following end before each
 * update.
 */
using Core.Shared.GameLogic.Aspects.Movable;
using Core.Shared.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    public partial class SimpleMovableTask
    {
        private const float MIN_SPEED = 0.1f;

        [System.Serializable]
        public partial class Point
        {
            public Vector3 position;

            public enum FollowType
            {
                NONE,
                FOLLOW,
                FOLLOW_ENDLESS
            }

            [SerializeField]
            public uint targetId;
            [System.NonSerialized]
            private IGameObject targetObject;
            [SerializeField]
            public FollowType follow; 

            public IGameObject TargetObject
            {
                get
                {
                    // Resolves the object lazily from targetId; if the lookup fails, the id is
                    // reset to 0 so the lookup is not tried again.
                    if (targetId > 0 && targetObject == null)
                    {
                        targetObject = Client.Game.Data.ModeData.ObjectsContainer.GetObject(targetId);
                        if (targetObject == null)
                            targetId = 0;
                    }
                    return targetObject;
                }
                set { targetObject = value; }
            }
            public bool IsFollow { get { return follow != FollowType.NONE; } }
            public bool IsEndless { get { return follow == FollowType.FOLLOW_ENDLESS; } }




            public Point(IGameObject @object, FollowType following = FollowType.NONE, Vector3? relativePoint = null)
            {
                TargetObject = @object;

                // The offset defaults to zero, which is the object's own reference position.
                position = relativePoint.HasValue ? relativePoint.Value : Vector3.zero;
                follow = following;
            }

            public Point(Vector3 absalutePoint, IGameObject relativeObject = null)
            {
                TargetObject = relativeObject;
                // Stores the point relative to the object: absolute (5,0,5) with the target at
                // (1,0,1) keeps (4,0,4), and if the target moves to (2,0,2), ResultPosition
                // becomes (6,0,6). With no object the position stays absolute.
                position = absalutePoint - TargetObjectPos;
            }
            public Point()
            {

            }

            /// <summary>
            /// Prefers the collider's bounds center, then the object's position, and falls back to
            /// the origin when there is no object.
            /// </summary>
            private Vector3 TargetObjectPos { get { return TargetObject?.Collider?.bounds.center ?? TargetObject?.Position ?? Vector3.zero; } }
            public Vector3 ResultPosition { get { return position + TargetObjectPos; } }
        }

        [SerializeField]
        public Point FromPoint;

        [SerializeField]
        public Point ToPoint;
        [SerializeField]
        public bool GravityMode;
        /// <summary>
        /// A negative Time or Speed means the value is unset.
        /// </summary>
        [SerializeField]
        public float Time = -1;
        [SerializeField]
        public float Speed = -1;


        public SimpleMovableTask(Point to)
        {
            ToPoint = to;
        }

        public SimpleMovableTask(GravityEffector.Target target)
        {
            Time = -1f;
            Speed = -1f;

            ToPoint = new Point(target.Point);
            // A non-positive TimeLeft leaves Time at -1, so the duration is later derived from
            // speed.
            SetGravity(true, target.TimeLeft);
        }

        public SimpleMovableTask()
        {

        }



        public void AcceptedToAspect(IMovableExtensionAspect aspect)
        {
            if (FromPoint == null)
                FromPoint = new Point(aspect.Owner);

            // Time counts as missing only when negative. In that case a positive Speed is kept;
            // otherwise the aspect's DefaultSpeed is used with a floor of 0.1, so a DefaultSpeed
            // of 0 still gives 0.1.
            if (Time < 0)
                SetSpeed(Speed > 0 ? Speed : Mathf.Max(aspect.DefaultSpeed, MIN_SPEED));
        }

        public SimpleMovableTask SetGravity(bool value, float time = -1)
        {
            GravityMode = value;

            if (time > 0)
                SetTime(time);
            return this;
        }

        public SimpleMovableTask SetSpeed(float speed)
        {
            // Clearing Time makes GetCalcalanedTime derive the duration from the distance.
            Time = -1;
            Speed = speed;
            return this;
        }

        public SimpleMovableTask SetFromPoint(Point point)
        {
            FromPoint = point;
            return this;
        }

        public SimpleMovableTask SetToPoint(Point point)
        {
            ToPoint = point;
            return this;
        }

        public SimpleMovableTask SetTime(float time)
        {
            Time = time;
            return this;
        }

        public float GetCalcalanedTime(bool refresh = false)
        {
            // Distance over speed, cached in Time: 10 units at speed 2 gives 5 seconds, and later
            // calls return 5 even if the ends move, unless refresh is set.
            if ((Time <= 0 && Speed > 0) || refresh)
                Time = (FromPoint.ResultPosition - ToPoint.ResultPosition).magnitude / Speed;
            return Time;
        }

        public UpdateOffsetter ToOffsetter()
        {
            float time = GetCalcalanedTime();
            if (GravityMode)
            {
                return new GravityEffector.Target() { Point = ToPoint.ResultPosition, Time = time, IsRelativeTime = true }.ToOffsetter(FromPoint.ResultPosition, 0);
            }

            UpdateBezierOffsetter offsetter = new UpdateBezierOffsetter(null)
            {
                PointStart = FromPoint.ResultPosition,
                Offset = ToPoint.ResultPosition - FromPoint.ResultPosition,
                DelayTime = time
            };

            if (ToPoint.IsFollow)
            {
                offsetter.OnPreUpdate += (UpdateBezierOffsetter o) => {
                    // Before every update the offset is recomputed from the target's current
                    // position, so the leg keeps following a moving end point.
                    o.Offset = ToPoint.ResultPosition - o.PointStart.Value;
                };

                if (ToPoint.IsEndless)
                {
                    offsetter.SetEndless(true);
                }
            }
            return offsetter;
        }
    }
}
