/*
 * An offsetter that moves from the start point to start plus Offset. The path is a straight line,
 * or, when useSpeed is set, a cubic Bezier curve whose inner control points lean along Speed0 at
 * the start and against Speed1 at the end. Before each update it raises OnPreUpdate, except in
 * DebugMode, so a listener can change Offset or the speeds for that step. SetStartPoint keeps the
 * end point fixed when the start moves.
 */
using System;
using Core.Shared.GameLogic.Aspects.Movable;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Util
{
    public class UpdateBezierOffsetter : UpdateOffsetter
    {
        public Vector3 Offset;
        public Vector3 Speed0;
        public Vector3 Speed1;

        #region constants

        private const float BASE_CURVE_SPEED_COEF = 0.2f;

        #endregion

        public bool useSpeed = false;

        private float _coef;

        public event Action<UpdateBezierOffsetter> OnPreUpdate;

        /// <summary>
        /// An offsetter with no source effector, set up by its initializer.
        /// </summary>
        public UpdateBezierOffsetter() : this(null)
        {
        }

        public UpdateBezierOffsetter(BazierEffector source)
        {
            Speed0 = Vector3.zero;
            Speed1 = Vector3.zero;
            _coef = -1;
            Effector = source;
        }

        /// <summary>
        /// Scale for Speed0 and Speed1 when building control points; -1 in _coef means unset and is
        /// swapped for 0.2 on first read.
        /// </summary>
        float Coef
        {
            get
            {
                if (_coef == -1)
                {
                    _coef = BASE_CURVE_SPEED_COEF;
                }

                return _coef;
            }
        }

        public BazierEffector Effector { get; private set; }

        protected override void PreUpdate()
        {
            base.PreUpdate();

            if (DebugMode)
            {
                return;
            }

            // Runs before the time step in Update, so changes made by a listener already shape
            // this update's position.
            OnPreUpdate?.Invoke(this);
        }

        public override void SetStartPoint(Vector3 point)
        {
            // Example: BeginPoint (0,0,0), Offset (10,0,0) and a new start (2,0,0) give Offset
            // (8,0,0), so the end stays at (10,0,0).
            var endPoint = BeginPoint + Offset;

            PointStart = point;
            Offset = endPoint - PointStart.Value;
        }

        private Vector3 InterpolateToDefault(float proccess)
        {
            return Vector3.Lerp(Vector3.zero, Offset, proccess);
        }

        protected override Vector3 InterpolateTo(float proccess)
        {
            if (!useSpeed)
            {
                return InterpolateToDefault(proccess);
            }

            var startPos = Vector3.zero;

            // Control points relative to the start: Speed0 times 0.2 ahead of it and Speed1 times
            // 0.2 back from the end; e.g. Speed0 (5,0,0) gives (1,0,0).
            var end0 = startPos + Speed0 * Coef;
            var end1 = Offset - Speed1 * Coef;
            var endPos = Offset;

            var t = proccess;

            var t2 = t * t;
            var t3 = t * t * t;

            // Expanded cubic Bezier per axis: t=0 gives zero and t=1 gives Offset, so both ends
            // match the straight-line mode.
            return new Vector3(
                t3 * (endPos.x - 3 * end1.x + 3 * end0.x - startPos.x) +
                t2 * (3 * end1.x - 6 * end0.x + 3 * startPos.x) +
                t * (3 * end0.x - 3 * startPos.x) +
                startPos.x,

                t3 * (endPos.y - 3 * end1.y + 3 * end0.y - startPos.y) +
                t2 * (3 * end1.y - 6 * end0.y + 3 * startPos.y) +
                t * (3 * end0.y - 3 * startPos.y) +
                startPos.y,

                t3 * (endPos.z - 3 * end1.z + 3 * end0.z - startPos.z) +
                t2 * (3 * end1.z - 6 * end0.z + 3 * startPos.z) +
                t * (3 * end0.z - 3 * startPos.z) +
                startPos.z);
        }
    }
}
