/*
 * Draws a straight-line muzzle effect from this object to a target point, with a particle at the
 * target. Awake sizes the position buffer from the LineRenderer's own vertex count and lays out
 * the points. After that, LateUpdate runs only while the line is enabled: it moves the end
 * particle to the target, spaces the points evenly and scrolls the texture. Show and the particle
 * fader's visibility decide, through UpdateLineVision, whether the line and the end particle are
 * on. Width switches at once; it does not fade.
 */
using Core.Shared.GameLogic.Behaviours;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class LineMuzzleFlash : ParticleObject, ILineMuzzleFlash, IHasTransform
    {
        private Vector3[] positions;
        private Vector3 targetEndPos;

        [SerializeField] protected LineRenderer Line;
        [SerializeField] protected Vector2 LineUwSpeed;
        [SerializeField] protected Vector2 LineWidth;

        [SerializeField] protected ParticleSystem EndParticle;

        private bool show = true;

        public bool Show
        {
            get => show;
            set
            {
                // Turning on first collapses vertex 1 and the end particle onto the emitter.
                if (!show && value)
                {
                    EndParticle.transform.position = transform.position;
                    Line.SetPosition(1, transform.position);
                }

                show = value;
                UpdateLineVision();
            }
        }

        public void SetTargetPoint(Vector3 point, bool moveInstant = false)
        {
            targetEndPos = point;
            if (moveInstant)
            {
                EndParticle.transform.transform.position = targetEndPos;
                Line.SetPosition(1, targetEndPos);
            }
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            // Uses the line's configured vertex count. UpdatePoints divides by count − 1, so the
            // line needs at least two vertices.
            positions = new Vector3[Line.positionCount];
            base.Awake();
            Show = false;
            var pos = transform.position;
            EndParticle.transform.transform.position = pos;
            targetEndPos = pos;
            UpdatePoints();
            particleFader.OnChangeVisible += UpdateLineVision;
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            if (!SomeLineIsVisible())
                return;
            UpdatePositions();
            if (Line)
                Line.material.mainTextureOffset += LineUwSpeed * Time.deltaTime;
        }

        private void UpdatePositions()
        {
            EndParticle.transform.position = targetEndPos;
            UpdatePoints();
        }


        private bool SomeLineIsVisible()
        {
            return Line != null && Line.enabled;
        }

        private void UpdateLineVision()
        {
            if (Line)
            {
                // Width jumps straight to LineWidth or to zero. A LineWidth with magnitude 0.01 or
                // less keeps the line disabled even when shown.
                Vector3 v = show ? LineWidth : Vector2.zero;
                Line.enabled = particleFader.IsVisible && v.magnitude > 0.01f;
                if (Line.enabled)
                    Line.SetWidth(v.x, v.y);
            }

            if (show && particleFader.IsVisible)
            {
                if (!EndParticle.isPlaying)
                    EndParticle.Play();
            }
            else
            {
                if (EndParticle.isPlaying)
                    EndParticle.Stop();
            }
        }

        private void UpdatePoints()
        {
            // For example, 5 vertices give a perc of 0.25, which places the points at 0, 25, 50,
            // 75 and 100% of the way to the target.
            float perc = 1f / (positions.Length - 1);
            var fullVec = targetEndPos - transform.position;
            for (int i = 0; i < positions.Length; i++)
            {
                ref Vector3 position = ref positions[i];
                position = transform.position + fullVec * perc * i;
            }

            Line.SetPositions(positions);
        }
    }
}
