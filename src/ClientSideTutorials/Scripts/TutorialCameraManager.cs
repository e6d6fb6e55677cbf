/*
 * Smoothly moves the tutorial camera toward a goal point. Each LateUpdate either recomputes the
 * goal from the target transform or keeps a goal fixed by MoveCameraTo or LookAtWorldPos. It
 * clamps the goal's height, moves this object part of the way using unscaled time, and places the
 * main camera there, pulled onto the CameraConstrain polygon when outside it. SetTargetTransform
 * resumes following, and TeleportTo jumps without smoothing. The static methods and properties all
 * reach the single Instance set in Awake.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts
{
    public partial class TutorialCameraManager : MonoBehaviour
    {
        public static TutorialCameraManager Instance;
        protected const string ANIMATION_BLUR = "Blur";
        protected const float SLOW_MOVE_SPEED = 3f;
        protected const float FAST_MOVE_SPEED = 8f;

        /// <summary>
        /// x is the lowest and y the highest allowed camera height.
        /// </summary>
        public Vector2 heightRange = new Vector2(19f, 25f);
        private Animator animator;
        private static Camera currentCamera;

        private float cameraSmooth = 2f;

        [SerializeField]
        public Transform DefaultPositionTransform;
        private Transform targetTransform;
        private Vector3 cameraOffset;
        private Vector3 movingCameraOffset;
        private Vector3 targetPosition;
        private Vector3 previousTargetPosition;
        private Vector3 newPosition;


        /// <summary>
        /// The starting world position becomes cameraOffset, which LookAt adds to every point.
        /// Example: a camera starting at (0,20,-10) looking at (5,0,5) aims for (5,20,-5).
        /// </summary>
        private void Awake()
        {
            Instance = this;
            SetTargetTransform(DefaultPositionTransform);

            cameraOffset = transform.position;
            targetPosition = transform.position;

            animator = GetComponent<Animator>();
            currentCamera = Camera.main;
        }

        public void Start()
        {
            if (targetTransform)
            {
                SetTargetTransform(targetTransform);
            }
        }

        public static Vector3 PreviousTargetPosition { get { return Instance.previousTargetPosition; } }
        public static Vector3 LastTargetPosition { get { return Instance.targetPosition; } }

        /// <summary>
        /// Holding the goal stops LateUpdate from recomputing it from the target until
        /// SetTargetTransform is called.
        /// </summary>
        public static void MoveCameraTo(Vector3 pos)
        {
            Instance.targetPosition = pos;
            Instance.holdRequestedTarget = true;
        }

        public static void LookAtWorldPos(Vector3 pos, bool instant = false)
        {
            if (Instance == null)
                return;

            if (instant)
            {
                TeleportTo(Instance.LookAt(pos));
            }
            else
            {
                Instance.targetPosition = Instance.LookAt(pos);
                Instance.holdRequestedTarget = true;
            }
        }

        public static bool Blur => Instance == null ? false : Instance.animator.GetBool(ANIMATION_BLUR);

        void OnDestroy()
        {
            currentCamera = null;
        }

        /// <summary>
        /// Adds cameraOffset and clamps the height, then adds movingCameraOffset after the clamp.
        /// LateUpdate clamps the height again.
        /// </summary>
        private Vector3 LookAt(Vector3 at)
        {
            Plane p = new Plane(Vector3.up, Vector3.zero);
            Vector3 vpWorld = PlayerInputController.PlaneRayIntersection(p, new Ray(at + cameraOffset, transform.forward));
            Vector3 towards = Vector3.zero;

            Vector3 lookAt = (at + cameraOffset) - towards;
            lookAt.y = Mathf.Clamp(lookAt.y, heightRange.x, heightRange.y);
            lookAt = lookAt + movingCameraOffset;

            return lookAt;
        }

        private Vector3 facingDir = Vector3.zero;
        private Vector3 curentVelocity = Vector3.zero;
        private bool holdRequestedTarget;

        private void LateUpdate()
        {
            // Saved before the goal changes, so PreviousTargetPosition reports last frame's goal.
            previousTargetPosition = targetPosition;

            Vector3 tempFacingDir = Vector3.zero;

            // With a zero target vector, facingDir only decays toward zero over roughly 0.75 s.
            facingDir = Vector3.SmoothDamp(facingDir, tempFacingDir, ref curentVelocity, 0.75f);

            if (!holdRequestedTarget)
            {
                targetPosition = LookAt(targetTransform.position + facingDir);
            }
            Vector3 finishPos = targetPosition;

            // Trace: cameraSmooth starts at 2, which is not above 3, so Clamp(2.08, 3, 3) gives 3.
            // Every later frame also ends at 3.
            float appendSmooth = SLOW_MOVE_SPEED;
            if (cameraSmooth > appendSmooth)
            {
                cameraSmooth = appendSmooth;
            }
            else
            {
                cameraSmooth = Mathf.Clamp(cameraSmooth += 0.08f, SLOW_MOVE_SPEED, appendSmooth);
            }

            finishPos.y = Mathf.Clamp(finishPos.y, heightRange.x, heightRange.y);

            // At 60 fps, t is about 1/60 × 3 = 0.05, so each frame covers about 5% of the
            // remaining distance, unaffected by time scale.
            float t = Mathf.Clamp01(Time.unscaledDeltaTime * cameraSmooth);
            newPosition = Vector3.Lerp(transform.position, finishPos, t);
            transform.position = newPosition;

            // Only the camera is pulled onto the polygon. This object keeps the unconstrained
            // position for the next frame's lerp.
            if (!CameraConstrain.Instance.IsPointBelongPolygon(newPosition))
            {
                newPosition = CameraConstrain.Instance.GetPolygonIntersectionPoint(newPosition);
            }

            currentCamera.transform.position = newPosition;
        }


        /// <summary>
        /// Jumps horizontally and keeps the current height, clamped to heightRange. It does not
        /// hold the goal, so while following a target the next LateUpdate replaces it.
        /// </summary>
        public static void TeleportTo(Vector3 pos)
        {
            Instance.targetPosition = pos;

            pos = new Vector3(pos.x, Instance.transform.position.y, pos.z);
            pos.y = Mathf.Clamp(pos.y, Instance.heightRange.x, Instance.heightRange.y);
            Instance.transform.position = pos;
        }

        public static void SetTargetTransform(Transform newTargetTransform)
        {
            Instance.targetTransform = newTargetTransform;
            Instance.holdRequestedTarget = false;
        }
    }
}
