/*
 * Each LateUpdate estimates horizontal speed from the change in position and smooths it. It feeds
 * that speed to the Animator as a fraction of runSpeed, then slides the texture of every listed
 * CaterpillarUVAnim by the move layer's normalized time. UpdateMovement depends on lastPosition,
 * localVelocity and velocitySpeed keeping their values from one frame to the next.
 */
using UnityEngine;
using Core;

namespace SolleTia.Animations
{
    public partial class CaterpillarCtrl : MonoBehaviour
    {
        private const string ANIMATOR_MOVE_LAYER = "MoveLayer";
        private static int ANIM_SPEED = Animator.StringToHash("moveAnimSpeed");

        private Animator _animator;

        private int _moveLayerIndex;

        [SerializeField] protected float runSpeed = 8.0f;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _moveLayerIndex = _animator.GetLayerIndex(ANIMATOR_MOVE_LAYER);
        }

        protected void UpdateMovement()
        {
            if (!_animator.isInitialized)
            {
                return;
            }

            // For example, moving 0.4 units in a 0.05 s frame gives 8 units/s; once the 0.2 s
            // smoothing catches up, animSpeed is 1 with the default runSpeed.
            Vector3 velocityV3 = (transform.position - lastPosition) / Time.deltaTime;
            // Vertical motion is dropped, so falling or climbing doesn't speed up the animation.
            velocityV3.y = 0;
            localVelocity = Vector3.SmoothDamp(localVelocity, velocityV3, ref velocitySpeed, 0.2f, float.MaxValue, Time.deltaTime);
            float velocity = localVelocity.magnitude;
            float animSpeed = velocity / runSpeed;

            _animator.SetFloat(ANIM_SPEED, animSpeed);

            // Stored after use so that the next frame's delta is measured from here.
            lastPosition = transform.position;

        }

        [SerializeField]
        protected CaterpillarUVAnim[] caterpillarUVAnimators = null;
        private void LateUpdate()
        {
            if (!_animator.isInitialized)
            {
                return;
            }

            UpdateMovement();
            float normalizedTime = _animator.GetCurrentAnimatorStateInfo(_moveLayerIndex).normalizedTime;

            foreach (CaterpillarUVAnim caterpillarUVAnimator in caterpillarUVAnimators)
            {
                caterpillarUVAnimator.SlideByRelativ(normalizedTime);
            }
        }
    }
}
