/*
 * Draws a heal beam as one or two LineRenderer curves from this object to a target point, bending
 * through a wandering middle point, with a particle at the end. SetTargetPoint sets where the end
 * point heads. Each LateUpdate smooths the end and middle transforms toward their targets and
 * re-randomises the middle target at random intervals. It then samples a Hermite spline through
 * the nodes into points and scrolls the line textures. Show and the particle fader's visibility
 * drive UpdateLineVision, which fades the line widths toward their configured size or zero. It
 * enables the lines and the end particle only while visible.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Behaviours;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class HealGunParticleHelper : ParticleObject, ILineMuzzleFlash, IHasTransform
    {
        private Vector3 _targetEndPos;
        private Vector3 _targetMidlePos;
        private Vector3 endVelocity;
        private Vector3 midleVelocity;
        /// <summary>
        /// Sampled line positions, 3 + subPointsCount * 2 of them. Both lines share this buffer;
        /// line2 receives it shifted upward.
        /// </summary>
        private Vector3[] points;

        [SerializeField] protected float line2Offcet = 0.05f;
        [SerializeField] protected float targetMoveSpeed = 10;
        [SerializeField] protected LineRenderer line1;
        [SerializeField] protected Vector2 line1Speed;
        /// <summary>
        /// With the default of 2, each line has 7 vertices.
        /// </summary>
        [SerializeField] protected int subPointsCount = 2;
        [SerializeField] protected LineRenderer line2;
        [SerializeField] protected Vector2 line2Speed;
        [SerializeField] protected Transform midlePoint;
        [SerializeField] protected Transform endPoint;
        [SerializeField] protected float midleSmoothMove = 6;
        [SerializeField] protected float endSmoothMove = 4;
        [SerializeField] protected ParticleSystem endParticle;
        [SerializeField] protected Vector2 midleReposTime;
        [SerializeField] protected Vector2 midleSideOffcet;
        [SerializeField] protected ModesOfRendering modesOfRendering = ModesOfRendering.AllRandom;
        [SerializeField] protected bool moveBackIfNoUpdate;
        [SerializeField] protected float midleHight = 1;
        /// <summary>
        /// Time.time at which the middle target is next re-randomised.
        /// </summary>
        private float _nextMidleTimeRepos;
        [SerializeField] protected float widthSmoothMove = 5;
        [SerializeField] protected Vector2 line1Width;
        [SerializeField] protected Vector2 line2Width;
        private Vector2 _line1CurrentWidth;
        private Vector2 _line2CurrentWidth;
        private Vector2 _line1CurrentWidthVelocity;
        private Vector2 _line2CurrentWidthVelocity;

        /// <summary>
        /// Spline nodes are start, start, middle, end, end. Doubling the start and end gives
        /// segments 1 (start to middle) and 2 (middle to end) a previous and a next node.
        /// </summary>
        private List<Transform> mNodes = new List<Transform>();
        private bool _show = true;

        public bool Show
        {
            get => _show;
            set
            {
                // Turning on snaps the end and middle points back to the emitter, so the beam
                // grows out from it instead of appearing at the old target.
                if (!_show && value)
                {
                    endPoint.position = transform.position;
                    midlePoint.position = transform.position;
                }

                var changed = _show != value;
                _show = value;
                // LateUpdate moves the width every frame; a set only adds a step on a change, so
                // repeated sets do not speed up the fade.
                if (changed)
                    UpdateLineVision();
            }
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            // For example, a subPointsCount of 2 gives 7 points, and the line vertex counts are
            // set to match.
            points = new Vector3[3 + subPointsCount * 2];
            if (line1)
                line1.SetVertexCount(3 + subPointsCount * 2);
            if (line2)
                line2.SetVertexCount(3 + subPointsCount * 2);
            mNodes.Add(transform);
            mNodes.Add(transform);
            mNodes.Add(midlePoint);
            mNodes.Add(endPoint);
            mNodes.Add(endPoint);
            // _show starts true, so this assignment counts as a change and runs UpdateLineVision
            // once in the hidden state.
            Show = false;
            endPoint.transform.position = transform.position;
            midlePoint.transform.position = transform.position;
            // Fader visibility changes also re-run the width, enable and particle update.
            particleFader.OnChangeVisible += UpdateLineVision;
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            // Runs even while hidden, so a fading width keeps moving to zero until the lines
            // disable themselves.
            UpdateLineVision();
            if (!SomeLineIsVisible())
                return;
            if (Time.time >= _nextMidleTimeRepos)
                CalculateNewMidleTargetPos();
            // The smooth time scales with the frame time. While hidden, the middle point uses the
            // end point's smoothing factor.
            endPoint.transform.position = Vector3.SmoothDamp(endPoint.transform.position, _targetEndPos, ref endVelocity,
                endSmoothMove * Time.deltaTime);
            midlePoint.transform.position = Vector3.SmoothDamp(midlePoint.transform.position, _targetMidlePos,
                ref midleVelocity, (Show ? midleSmoothMove : endSmoothMove) * Time.deltaTime);
            UpdatePoints();
            if (line1)
                line1.material.mainTextureOffset += line1Speed * Time.deltaTime;
            if (line2)
                line2.material.mainTextureOffset += line2Speed * Time.deltaTime;
        }

        public void SetTargetPoint(Vector3 point, bool moveInstant = false)
        {
            _targetEndPos = point;
            // An instant move also picks a fresh middle target and places the middle point there,
            // so the curve is right on the first frame.
            if (moveInstant)
            {
                endPoint.transform.position = _targetEndPos;
                CalculateNewMidleTargetPos();
                midlePoint.transform.position = _targetMidlePos;
            }
        }

        private void UpdateLineVision()
        {
            if (line1)
            {
                // The width changes each time UpdateLineVision runs, every frame from LateUpdate and
                // on a Show or fader visibility change, so a fade reaches its target over frames.
                _line1CurrentWidth = Vector2.SmoothDamp(_line1CurrentWidth, _show ? line1Width : Vector2.zero,
                    ref _line1CurrentWidthVelocity, Time.deltaTime * widthSmoothMove, float.MaxValue, Time.deltaTime);
                // A line is enabled only when the fader is visible and its width vector's
                // magnitude is above 0.01; a disabled line stops LateUpdate's movement once both
                // are off.
                line1.enabled = particleFader.IsVisible && _line1CurrentWidth.magnitude > 0.01f;
                if (line1.enabled)
                    line1.SetWidth(_line1CurrentWidth.x, _line1CurrentWidth.y);
            }
            if (line2)
            {
                _line2CurrentWidth = Vector2.SmoothDamp(_line2CurrentWidth, _show ? line2Width : Vector2.zero,
                    ref _line2CurrentWidthVelocity, Time.deltaTime * widthSmoothMove, float.MaxValue, Time.deltaTime);
                line2.enabled = particleFader.IsVisible && _line2CurrentWidth.magnitude > 0.01f;
                if (line2.enabled)
                    line2.SetWidth(_line2CurrentWidth.x, _line2CurrentWidth.y);
            }

            // While no line shows, the middle point jumps straight to its target.
            if (!SomeLineIsVisible())
                midlePoint.position = _targetMidlePos;

            if (_show && particleFader.IsVisible)
            {
                if (!endParticle.isPlaying)
                    endParticle.Play();
            }
            else
            {
                if (endParticle.isPlaying)
                    endParticle.Stop();
            }
        }

        private bool SomeLineIsVisible()
        {
            return (line1 != null && line1.enabled) || (line2 != null && line2.enabled);
        }

        private void CalculateNewMidleTargetPos()
        {
            // Offsets are based on the end point's current position, not its target.
            Vector3 targetVec = endPoint.transform.position - transform.position;
            //чтоб отклонялся в бок
            Vector3 randomMoveToSide = Quaternion.AngleAxis(90, Vector3.up) * targetVec *
                                       Random.Range(midleSideOffcet.x, midleSideOffcet.y);
            // Along-beam jitter is up to a sixth of the beam with a random sign. On a 12-unit
            // beam, the middle moves up to 2 units toward or away from the end. The side offset is
            // the beam rotated 90 degrees about up, scaled by a value in midleSideOffcet.
            Vector3 randomMoveBigger = targetVec / 6 * Random.value;
            if (Random.value > 0.5f)
                randomMoveBigger *= -1;
            if (Random.value > 0.5f)
                randomMoveToSide *= -1;
            // FixedHeight replaces the jitter's y with a value in midleHight ± 0.5. That value is
            // added to the height of the beam midpoint.
            if (modesOfRendering == ModesOfRendering.FixedHeight)
                randomMoveBigger.y = Random.Range(midleHight - 0.5f, midleHight + 0.5f);
            // WithoutRandom uses the exact midpoint, but the re-position timer below still
            // advances.
            if (modesOfRendering == ModesOfRendering.WithoutRandom)
                _targetMidlePos = transform.position + targetVec / 2;
            else
                _targetMidlePos = transform.position + targetVec / 2 + randomMoveToSide + randomMoveBigger;
            _nextMidleTimeRepos = Time.time + Random.Range(midleReposTime.x, midleReposTime.y);
        }

        private void UpdatePoints()
        {
            // With 7 points midleIndex is 3. Indices 0–2 sample segment 1 at 0, 1/3 and 2/3.
            // Indices 3–6 sample segment 2 at 0, 1/3, 2/3 and 1, so the last point lands on the
            // end node.
            int midleIndex = points.Length / 2;
            for (int i = 0; i < points.Length; i++)
            {
                float p = 0;
                if (i < midleIndex)
                    p = (float)i / midleIndex;
                else
                    p = (float)(i - midleIndex) / midleIndex;
                ref Vector3 point = ref points[i];
                point = GetInterpPos(p, i < midleIndex ? 1 : 2);
            }
            if (line1)
                line1.SetPositions(points);

            // Shifts every point up by line2Offcet in world y after line1 has taken them, so line2
            // runs parallel above line1.
            for (int i = 0; i < points.Length; i++)
                points[i] = points[i] + new Vector3(0, line2Offcet);
            if (line2)
                line2.SetPositions(points);
        }

        private Vector3 GetInterpPos(float param, int mCurrentIdx)
        {
            // Easing applies only below 1. The final p of 1 is passed unchanged and yields the
            // segment's end node.
            if (param < 1)
                param = MathUtilsSplines.Ease(param, 0f, 1f);
            return GetHermiteInternal(mCurrentIdx, param);
        }

        private Vector3 GetHermiteInternal(int idxFirstPoint, float t)
        {
            float tSquared = t * t;
            float tCubed = tSquared * t;
            Vector3 previous = mNodes[idxFirstPoint - 1].position;
            Vector3 start = mNodes[idxFirstPoint].position;
            Vector3 end = mNodes[idxFirstPoint + 1].position;
            Vector3 next = mNodes[idxFirstPoint + 2].position;
            // Catmull-Rom tangents are half the difference of the neighbouring nodes. With doubled
            // end nodes, the tangent at the start is half of (middle − start).
            Vector3 startTangent = 0.5f * (end - previous);
            Vector3 endTangent = 0.5f * (next - start);
            // Cubic Hermite basis: at t = 0 the result is start, and at t = 1 it is end.
            float startWeight = (float)(2.0 * tCubed - 3.0 * tSquared + 1.0);
            float endWeight = (float)(-2.0 * tCubed + 3.0 * tSquared);
            float startTangentWeight = tCubed - 2f * tSquared + t;
            float endTangentWeight = tCubed - tSquared;
            return startWeight * start + endWeight * end + startTangentWeight * startTangent + endTangentWeight * endTangent;
        }
    }
}
