/*
 * Computes ballistic moves under Physics.gravity. A Target holds an end point and an arrival time,
 * either absolute in SynhStatic.Timestamp or relative. CreateByImpulce estimates a landing target
 * for a launch impulse. SimulateImpulce steps the trajectory with raycasts to find the first hit
 * and a reflected, damped bounce impulse. GravityOffsetter plays a move to a Target by solving for
 * the launch velocity that reaches the point in the available time, then evaluating the
 * closed-form position on each update.
 */
using System;
using Core.Shared.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Movable
{
    public partial class GravityEffector
    {
        const float INITIAL_GRAVITY_FACTOR = 1;
        
        /// <summary>
        /// Read once, when the type is initialised; it is negative for downward gravity, for
        /// example -9.81.
        /// </summary>
        private static float Gravity { get; } = Physics.gravity.y * INITIAL_GRAVITY_FACTOR;
        
        [Serializable]
        public partial class Target
        {
            public Vector3 Point;

            /// <summary>
            /// An absolute timestamp, or seconds from now when IsRelativeTime is set.
            /// </summary>
            public float Time;
            public bool IsRelativeTime;
            public int Mark;
            
            public Target()
            {
                this.Point = Vector3.zero;
            }
            
            /// <summary>
            /// endTimeDelay shortens the flight by that many seconds.
            /// </summary>
            public GravityOffsetter ToOffsetter(Vector3 fromPosition, float endTimeDelay = 0)
            {
                return new GravityOffsetter(this, fromPosition, endTimeDelay).MarkIndex(this.Mark);
            }
            
            /// <summary>
            /// Converts in place and returns the same instance; a second call does nothing. For
            /// example, relative 1.5 at timestamp 100 becomes 101.5.
            /// </summary>
            public Target ToAbsoluteTime()
            {
                if (this.IsRelativeTime)
                {
                    this.Time = SynhStatic.Timestamp + this.Time;
                    this.IsRelativeTime = false;
                }

                return this;
            }

            /// <summary>
            /// A relative target reports its stored seconds unchanged.
            /// </summary>
            public float TimeLeft
            {
                get
                {
                    return this.IsRelativeTime
                        ? this.Time
                        : this.Time - SynhStatic.Timestamp;
                }
            }
        }
        
        /// <summary>
        /// The launch point is raised by one unit. The minimal flight time is at least 0.5 s,
        /// minimalTime, and the time to rise and return to launch height: impulse.y 4.905 with
        /// gravity -9.81 gives -9.81 / -9.81 = 1 s. The horizontal reach is the horizontal impulse
        /// times that time, shortened by a raycast hit. The result has an absolute arrival time, or
        /// is null when no landing position is found.
        /// </summary>
        public static Target CreateByImpulce(Vector3 impulce, Vector3 startPoint, float minimalTime = 0)
        {
            var fromPoint = startPoint + Vector3.up * INITIAL_GRAVITY_FACTOR;
            var delta = Plane(impulce);
            var fromPointAbove = fromPoint;

            var minimalTimeFlying = Mathf.Max(0.5f, minimalTime, TimeForSpeedByAcceleration((-2) * impulce.y, Gravity));

            var flyingFar = delta * minimalTimeFlying;
            var finAwayPoint = flyingFar;
            // The ray has unlimited length and uses all layers. The reach is cut to the hit
            // distance when that distance is shorter than the length of the horizontal impulse.
            if (Physics.Raycast(new Ray(fromPointAbove, flyingFar), out var hit))
            {
                if (Sqr(hit.distance) < delta.sqrMagnitude)
                {
                    finAwayPoint = finAwayPoint.normalized * hit.distance;
                }
            }
            
            var point = fromPointAbove + finAwayPoint;
            var finalPoint = FindNearCorrectPosition(point);
            if (finalPoint != null)
            {
                finAwayPoint = finalPoint.Value - startPoint;//this is because in the begin we take into account the collider an try to foresee the ground plane to not enter ground y:
                
                var delta2 = Plane(delta);
                var endDeltaPoint = Plane(finAwayPoint);
                
                var flyTimeByFinalPoint = 0.0f;
                if (delta != Vector3.zero)
                {
                    // Scales the minimal flight time by the ratio of the horizontal landing
                    // distance to the horizontal impulse length; this stays 0 for a purely
                    // vertical impulse.
                    flyTimeByFinalPoint = minimalTimeFlying * (endDeltaPoint.magnitude / delta2.magnitude);
                }
                
                // Time to cover the vertical landing offset from rest: a drop of 4.905 under -9.81
                // gives sqrt(1) = 1 s.
                var heightTime = TimeForRangeByAcceleration(finAwayPoint.y, Gravity);
                
                heightTime = Mathf.Max(-flyTimeByFinalPoint/2, heightTime, minimalTime);
                var finalFlyTime = flyTimeByFinalPoint + heightTime;
                
                return new Target
                {
                    Point = finalPoint.Value,
                    Time = SynhStatic.Timestamp + finalFlyTime
                };
            }
            
            return null;
        }

        /// <summary>
        /// Advances options.TimeOffset by TimeDeley per iteration and casts a ray between
        /// consecutive sample points of the trajectory. The options object is mutated, so its
        /// TimeOffset ends at the returned time. The returned Target is relative in time and
        /// measured from startPoint's trajectory.
        /// </summary>
        public static Target SimulateImpulce(Vector3 startPoint, Vector3 impulce, out Vector3 nextImpulce, out Vector3? collisionNormale, SimulateOptions options = null)
        {
            if (options == null)
                options = new SimulateOptions();
            
            var iteration = 0;
            var point1 = startPoint;
            var point2 = Vector3.zero;
            while (true)
            {
                iteration++;
                options.TimeOffset += options.TimeDeley;
                point2 = startPoint + GravityOffsetter.InterpolateImpulce(impulce, options.TimeOffset, options.GravityFactor);
                var delta = point2 - point1;

                var dist = delta.magnitude;
                // A Layer of 0 or below, as with the default -1, falls back to the movement ground
                // mask.
                var layer = options.Layer > 0 ? options.Layer : SharedSingletons.ConfigsContainer.RaycastHelperConfig.MovementGrowndMask;
                if (Physics.Raycast(new Ray(point1, delta).DebugDraw(dist), out var hit, dist, layer))
                {
                    // Steps back in time in proportion to where the hit lies on the segment. For
                    // example, with TimeOffset 0.6, step 0.3 and a hit at half the segment, the
                    // time becomes 0.6 + (0.5 - 1) × 0.3 = 0.45.
                    options.TimeOffset =options.TimeOffset + (hit.distance / dist - 1) * options.TimeDeley;
                    collisionNormale = hit.normal;
                    nextImpulce = GravityOffsetter.InterpolateImpulceSpeed(impulce, options.TimeOffset, options.GravityFactor);
                    // The bounce impulse is the velocity at the hit time, scaled by Elasticity and
                    // mirrored across the surface normal.
                    nextImpulce = Vector3.Reflect(nextImpulce * options.Elasticity, collisionNormale.Value);

                    return new GravityEffector.Target
                    {
                        Point = hit.point + hit.normal * options.Radius, Time = options.TimeOffset,
                        IsRelativeTime = true
                    };
                }
                
                // MaxIteration 0 means no limit; the loop then ends on a hit or below
                // MinimalHeight, which is a world-space y value.
                if (options.MaxIteration > 0 && iteration >= options.MaxIteration)
                    break;
                
                if (point2.y <= options.MinimalHeight)
                    break;
                
                point1 = point2;
            }
            
            // Without a hit there is no normal, and the next impulse is the unreflected velocity
            // at the final time.
            collisionNormale = null;
            nextImpulce = GravityOffsetter.InterpolateImpulceSpeed(impulce, options.TimeOffset, options.GravityFactor);
            
            return new GravityEffector.Target
            {
                Point = point2,
                Time = options.TimeOffset,
                IsRelativeTime = true
            };
        }

        private static float TimeForSpeedByAcceleration(float speed, float acceleration)
        {
            // Used with -2 × vertical speed and negative gravity, this gives the positive time of
            // a full rise and fall.
            return speed / acceleration;
        }

        private static float TimeForRangeByAcceleration(float range, float acceleration)
        {
            var logic = 2 * range / acceleration;
            // Abs makes the result valid for both rising and falling offsets.
            return Mathf.Sqrt(Mathf.Abs(logic));
        }

        private static float Sqr(float value)
        {
            return value * value;
        }
        
        #region RigidbodyCalculations
            /// <summary>
            /// Drops the vertical component.
            /// </summary>
            private static Vector3 Plane(Vector3 v)
            {
                return new Vector3(v.x, 0, v.z);
            }
        #endregion

        public static Vector3? FindNearCorrectPosition(Vector3 flyPosition)
        {
            return null;
        }
        
        public class GravityOffsetter : UpdateOffsetter
        {
            public Vector3? ImpulceStart;

            /// <summary>
            /// The delay is the time left until arrival minus endTimeDelay, with a floor of 0.1 s.
            /// Absolute targets subtract the current timestamp; for example, Time 12 at 10 with
            /// endTimeDelay 0.5 gives 1.5.
            /// </summary>
            public GravityOffsetter(GravityEffector.Target target, Vector3 fromPosition, float endTimeDelay = 0)
            {
                var endTimeWithDelay = target.Time - endTimeDelay;
                var timingOffset = target.IsRelativeTime ? 0 : SynhTimeRange.Timestamp;
                var delay = Mathf.Max(endTimeWithDelay - timingOffset, 0.1f);
                
                this.Target = target;

                this.PointStart = fromPosition;
                this.DelayTime = delay;
            }

            public GravityEffector.Target Target;
            
            /// <summary>
            /// Solves dy = vy·t + g·t²/2 for the launch velocity: horizontally delta/t, vertically
            /// dy/t - g·t/2. Level ground with t=1 and g=-9.81 needs vy = 4.905.
            /// </summary>
            public void Recalculate()
            {
                var t = this.DelayTime;
                var delta = this.Target.Point - this.BeginPoint;
                var impulceheight = delta.y / t - Gravity * t / 2;

                this.ImpulceStart = GravityEffector.Plane(delta) / t + Vector3.up * impulceheight;
                this.DebugDraw(this.BeginPoint, Color.magenta, 2f);
            }

            /// <summary>
            /// Moving the start point re-solves the launch velocity for the new path.
            /// </summary>
            public override void SetStartPoint(Vector3 point)
            {
                base.SetStartPoint(point);
                this.Recalculate();
            }

            /// <summary>
            /// Solves lazily on first use. The position comes from proccessedTime clamped to
            /// 0..DelayTime rather than from the proccess argument, and is the displacement from
            /// launch.
            /// </summary>
            protected override Vector3 InterpolateTo(float proccess)
            {
                if (!this.ImpulceStart.HasValue)
                    this.Recalculate();
                
                var floatTime = Mathf.Clamp(this.proccessedTime, 0, this.DelayTime);
                var position = InterpolateImpulce(this.ImpulceStart.Value, floatTime);
                
                return position;
            }

            /// <summary>
            /// Sample spacing in seconds for the central-difference speed estimate.
            /// </summary>
            const float SPEED_DELTATIME = 0.05f;

            /// <summary>
            /// Closed-form displacement after time seconds, with gravity scaled by gravityFactor.
            /// Impulse (2, 4.905, 0) at t=1 gives (2, 0, 0).
            /// </summary>
            public static Vector3 InterpolateImpulce(Vector3 impulce, float time, float gravityFactor = 1)
            {
                var addForce = GravityEffector.Plane(impulce) * time;
                var gravity = Vector3.up * (impulce.y * time + gravityFactor * Gravity * GravityEffector.Sqr(time) / 2);
                var end = addForce + gravity;
                return end;
            }

            public static Vector3 InterpolateImpulceSpeed(Vector3 impulce, float time, float gravityFactor = 1)
            {
                // A central difference is exact for this quadratic path, so the result equals the
                // impulse plus gravityFactor × Gravity × time vertically.
                var result = InterpolateImpulce(impulce, time + SPEED_DELTATIME / 2, gravityFactor) - InterpolateImpulce(impulce, time - SPEED_DELTATIME / 2, gravityFactor);
                var resultDelta = result / SPEED_DELTATIME;
                return resultDelta;
            }
        }

        public class SimulateOptions
        {
            /// <summary>
            /// The point along the trajectory where simulation starts; SimulateImpulce advances it.
            /// </summary>
            public float TimeOffset;
            public float TimeDeley = 0.3f;
            
            public int MaxIteration = 0;
            public float Radius = 0.1f;
            public float MinimalHeight  = -50;
            public float Elasticity = 0.5f;
            
            public int Layer = -1;
            public float GravityFactor = 1;
        }
    }
}
