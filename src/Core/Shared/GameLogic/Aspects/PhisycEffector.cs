/*
 * Serializable push applied directly to a Transform's position over a TimeRange; StartAffectFor
 * registers fixed-update, start and finish callbacks on the range and starts it. Radial acts
 * inside a ring between Radius2 and Radius, with power interpolated from Power2 at the inner edge
 * to Power at the outer. ToDirection moves along Direction at Power per second until
 * MaxWiggleShift is used up.
 */
using System;
using Core.Shared.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    [Serializable]
    public partial class PhisycEffector
    {
        public Vector3 Position;
        public Vector3 Direction;

        public TimeRange Timing;
        public EffectorType Type;
        
        public float Power;
        public float Power2;

        public float Radius;
        public float Radius2;

        public float MaxWiggleShift;

        public PhisycEffector()
        {
        }

        /// <summary>
        /// None, and any unhandled value, leaves the body untouched.
        /// </summary>
        public enum EffectorType
        {
            None,
            Radial,
            ToDirection = 2
        }

        /// <summary>
        /// Without an explicit range, the effector's own Timing is used.
        /// </summary>
        public void StartAffectFor(Transform body, TimeRange time = null)
        {
            if (time == null)
                time = this.Timing;

            time.GetCallback()
                .OnFixedUpdate(t => this.ProccessFixedUpdate(t, body))
                .OnStart(() => this.ProccessOnStart(time))
                .OnEnd(this.ProccessOnFinish).Start();
        }

        protected void ProccessFixedUpdate(float deltaFixedTime, Transform body)
        {
            if (body == null)
                return;

            switch (this.Type)
            {
                case EffectorType.Radial:
                    var vector = body.position - this.Position;
                    var magn = vector.magnitude;
                    // Example: Radius 5, Radius2 1, Power 2, Power2 10 at distance 3 gives factor
                    // 0.5 and power 6. Positive power moves the body 6 × dt toward Position;
                    // negative power pushes it away.
                    if (magn < this.Radius && magn > this.Radius2)
                    {
                        var lerpPower = Mathf.Lerp(this.Power2, this.Power, (magn - this.Radius2) / (this.Radius - this.Radius2));
                        var position = -lerpPower * (vector / magn) * deltaFixedTime;
                        body.position = body.position + position;
                    }
                    break;
                case EffectorType.ToDirection:
                    // The budget lives on the instance, so reusing the effector continues from
                    // what remains. The last step may go past the budget: 0.05 left with a 0.1
                    // step still moves 0.1.
                    if (this.MaxWiggleShift > 0)
                    {
                        var shiftWiggleValue = deltaFixedTime * this.Power;
                        body.position = body.position + this.Direction * shiftWiggleValue;
                        this.MaxWiggleShift -= shiftWiggleValue;
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the centre and ring edges for the range's delay, for debugging only.
        /// </summary>
        protected void ProccessOnStart(TimeRange time)
        {
            if (this.Type == EffectorType.Radial)
            {
                Debug.DrawRay(this.Position, Vector3.up * 5, Color.white, time.Delay);
                var debugDir = new[] { Vector3.left, Vector3.right, Vector3.back, Vector3.forward };
                foreach (var dir in debugDir)
                {
                    Debug.DrawLine(this.Position + dir * this.Radius, this.Position + dir * this.Radius2, Color.white, time.Delay);
                }
            }
        }

        protected void ProccessOnFinish()
        {
        }
    }
}
