/*
 * Plays back queued positions delayed by timeOffset seconds, interpolating linearly between the
 * two samples that bracket the delayed time. AddPoint enqueues timestamped samples, and
 * GetPosition consumes them as the delayed time passes them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial class InterpolationHelper
    {
        private readonly float timeOffset;

        public InterpolationHelper(Vector3 startPoint, float timeOffset = 0.35f)
        {
            points = new Queue<InterpolationPoint>(10);
            this.timeOffset = timeOffset;
            ResetStartPosition(startPoint);
        }

        public void ResetStartPosition(Vector3 startPoint)
        {
            points.Clear();
            // Start and end share one sample, so GetPosition returns this point until a newer
            // sample is consumed.
            end = start = new InterpolationPoint(startPoint, Time.time);
        }

        public void AddPoint(Vector3 position)
        {
            points.Enqueue(new InterpolationPoint(position, Time.time));
        }

        private bool NeedUpdateInterpolationPoints(float endPointTime)
        {
            return endPointTime < (Time.time - timeOffset);
        }

        public Vector3 GetPosition()
        {
            UpdateInterpolationPoints();
            float diff = Time.time - timeOffset - start.Time;
            // Epsilon avoids division by zero when start and end share a timestamp. At time 1.5
            // with offset 0.35, start 1.0 and end 1.2 give a factor of 0.75. Lerp clamps factors
            // above 1, so once the queue runs dry the position holds at end.
            float diffBetweenPoints = end.Time - start.Time + Mathf.Epsilon;
            return Vector3.Lerp(start.Position, end.Position, diff / diffBetweenPoints);
        }

        private void UpdateInterpolationPoints()
        {
            while (NeedUpdateInterpolationPoints(end.Time))
            {
                if (points.Count > 0)
                {
                    start = end;
                    end = points.Dequeue();
                }
                else
                {
                    break;
                }
            }
        }
    }
}
