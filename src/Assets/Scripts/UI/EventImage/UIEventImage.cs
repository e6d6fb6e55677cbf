/*
 * Drives one pooled UI image that flies across a screen-space canvas toward a destination along an
 * arched path. Initialize must run first to cache the RectTransform and the canvas helper. After
 * that, each flight is SetupImage, which copies settings, then ShowAndMove, which places the
 * image, resets per-flight state and starts MoveAsync. Each frame ChangeUIPosition advances a
 * straight-line virtual position, adds a sideways sine offset, speeds up past a threshold and
 * starts the fade-out near the end. On arrival MoveAsync raises OnNeedRelease so the owner can
 * take the image back.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.EventImage
{
    public partial class UIEventImage : MonoBehaviour, IAutoReleasable<UIEventImage>
    {
        /***********************************************************************
        PRIVATE CONSTANTS:
        ------------------
        float ARCH_OFFSET_VALUE :   define the cover of the image offset
        ***********************************************************************/
        private const float ARCH_OFFSET_VALUE = 600f;

        /***********************************************************************
        SERIALIZABLE PUBLIC FIELDS TOO BE SET BY UNITY EDITOR:
        ------------------------------------------------------
        Image selfImage: self image component
        ***********************************************************************/
        [UsedImplicitly, SerializeField]
        private Image selfImage;

        /***********************************************************************
        PROPERTIES
        ***********************************************************************/
        public event Action<UIEventImage> OnNeedRelease;

        private RectTransform rectTransform;
        private CanvasPositioningHelper positioningHelper;
        /// <summary>
        /// Radius of the circle the start point is jittered onto, added in world space by
        /// ShowAndMove.
        /// </summary>
        private float startOffsetRadius;
        /// <summary>
        /// Either 1 or -1; it mirrors the sideways arc for images where isMine is true.
        /// </summary>
        private int xMoveOffsetCoefficient = 1;
        /// <summary>
        /// Straight distance from the jittered start to the destination, fixed per flight. The
        /// progress fraction and the arc angle both divide by it.
        /// </summary>
        private float maxDistance;
        private bool isArriveToPosition;
        private Vector2 offsetVectorCoefficient;
        private float speedIncreaseCoefficient;
        /// <summary>
        /// Goes from 0 at the start to 180 at the destination, so its sine makes the arc rise and
        /// fall back to zero.
        /// </summary>
        private float currentDegree;
        private bool isNeedToRotate;
        private float angleStep;
        private float speed;
        /// <summary>
        /// Peak arc size, which scales with trip length.
        /// </summary>
        private float maxOffsetDistance;
        private Color imageColor;
        /// <summary>
        /// x is the travelled fraction by which fade-in completes; y is the travelled fraction
        /// after which fade-out begins.
        /// </summary>
        private Vector2 fadeVector;
        /// <summary>
        /// Remaining fraction of the trip over which the fade-out runs.
        /// </summary>
        private float fadeMaxOffset;
        private float offset;
        private bool isFadeStart;
        private bool isSpeedIncreased;
        private float speedIncreasePercentage;
        private float speedIncreaseStep;
        private float TEMPCONST;
        private float maxSpeed;
        /// <summary>
        /// Chosen per flight in SetUpValues and called every frame, so it is never left unassigned
        /// during a flight.
        /// </summary>
        private DelegateMethod rotatingMethod;
        private Vector3 rotatingVector = Vector3.one;
        private delegate void DelegateMethod();

        /***********************************************************************
        PUBLIC INITIALIZE METHOD
        ***********************************************************************/
        public void Initialize(Canvas canvas)
        {
            // Called once per instance from the manager's pool initializer; later flights reuse
            // these cached references.
            rectTransform = transform as RectTransform;
            positioningHelper = new CanvasPositioningHelper(canvas);
        }

        /// <summary>
        /// Must run before each ShowAndMove, because this is the only place speed and
        /// speedIncreaseStep are reset after a previous flight raised them.
        /// </summary>
        public void SetupImage(UIImageSettings imageSettings)
        {
            startOffsetRadius = imageSettings.startRadiusOffset;
            offsetVectorCoefficient = imageSettings.offsetVectorCoefficient;
            speed = imageSettings.minSpeed;
            maxSpeed = imageSettings.maxSpeed;
            // Captures the current RGB so the fade coroutines only change alpha.
            imageColor = selfImage.color;
            // Example: with fadeVector.y at 0.8, the fade-out spans the last 0.2 of the trip.
            fadeMaxOffset = 1.0f - fadeVector.y;
            isNeedToRotate = imageSettings.isNeedToRotate;
            speedIncreasePercentage = imageSettings.speedStartIncreasePercant;
            speedIncreaseStep = imageSettings.speedIncreaseStep;
            speedIncreaseCoefficient = imageSettings.speedIncreaseCoefficient;
        }

        /***********************************************************************
        PRIVATE METHOD'S SETTING ON POSITION
        ***********************************************************************/
        private void SetWorldPosition(Vector3 position)
        {
            rectTransform.anchoredPosition = positioningHelper.GetCanvasAnchorPosition(position);
        }
        private Vector3 GeneratePointOnCircle()
        {
            // The int overload of Range excludes 360, so the angle is a whole degree from 0 to
            // 359, converted to radians.
            var angle = UnityEngine.Random.Range(0, 360) * Mathf.PI / 180 ;
            return new Vector3((Mathf.Cos(angle) * startOffsetRadius),
                               (Mathf.Sin(angle) * startOffsetRadius),
                                0.0f);
        }

        /***********************************************************************
        PUBLIC METHOD'S MOVEMENT
        ***********************************************************************/
        public void ShowAndMove(Vector3 position, Vector2 newDestinationPosition, bool isMine)
        {
            // Ends any earlier flight's movement and fade coroutines, so a reused image never runs
            // two loops at once.
            StopAllCoroutines();
            SetWorldPosition(position);
            destinationPosition = newDestinationPosition;
            // Spreads images spawned at the same position onto a random point of the start circle.
            rectTransform.position += GeneratePointOnCircle();
            // Must follow the jitter, because maxDistance is measured from the shifted position.
            SetUpValues(isMine);
            StartCoroutine(MoveAsync());
        }

        private void SetUpValues(bool isMine)
        {
            xMoveOffsetCoefficient = isMine ? -1 : 1;
            // virtualVector is the straight-line position without the arc; the offset is added on
            // top each frame.
            virtualVector = rectTransform.position;
            offsetVector = Vector2.zero;
            if (isNeedToRotate)
            {
                if (isMine)
                {
                    // A negative X scale mirrors the image for isMine flights.
                    rectTransform.localScale = new Vector3(-1,1,1);
                    rotatingMethod = LeftRotating;
                }
                else
                {
                    rectTransform.localScale = new Vector3(1,1,1);
                    rotatingMethod = RightRotating;
                }
            }
            else
            {
                rotatingMethod = DontRotate;
            }
            isArriveToPosition = false;
            maxDistance = Vector3.Distance(rectTransform.position, destinationPosition);
            isFadeStart = false;
            isSpeedIncreased = false;
            // Example: a 1200-unit trip gives 1200 / 600 = 2, so the offset peaks at twice
            // offsetVectorCoefficient.
            maxOffsetDistance = maxDistance / ARCH_OFFSET_VALUE;
            StartCoroutine(ShowImage());
        }

        private void ChangeUIPosition()
        {  
            // MoveTowards never overshoots, so virtualVector lands exactly on the destination and
            // the equality check can end the flight.
            virtualVector = Vector3.MoveTowards(virtualVector, destinationPosition, speed * Time.deltaTime);
            if (virtualVector == destinationPosition) 
            {
                // Returns before the offset is applied, so the image keeps the arched position
                // from the previous frame.
                isArriveToPosition = true;
                return;
            }
            // isFadeStart makes the fade-out start only once, on the first frame past
            // fadeVector.y.
            if (!isFadeStart && DistancePercantage() > fadeVector.y)
            {
                StartCoroutine(HideImage());
                isFadeStart = true;
            }
            // Example: halfway through the trip the angle is 90, its sine is 1, and the sideways
            // offset is at its largest.
            currentDegree = Degree(Vector3.Distance(virtualVector, destinationPosition));
            rotatingMethod();
            offset = Mathf.Sin(currentDegree * Mathf.PI / 180);
            offsetVector.x = offset * xMoveOffsetCoefficient * offsetVectorCoefficient.x * maxOffsetDistance;
            // Only the x component is mirrored; the arc always bows the same way vertically.
            offsetVector.y = offset * offsetVectorCoefficient.y * maxOffsetDistance;
            IncreaseSpeed();
            rectTransform.position = virtualVector + offsetVector;
        }

        private float Degree(float currentDistance)
        {
            // Example: maxDistance 1000 and 250 remaining give 750 / 1000 * 180 = 135 degrees.
            return (maxDistance - currentDistance) / maxDistance * 180f;
        }

        private float DistancePercantage()
        {
            // Travelled fraction, 0 at the start and 1 at the destination. For example, 1000 total
            // with 250 left gives 0.75.
            return 1f - Vector3.Distance(virtualVector, destinationPosition) / maxDistance;
        }

        private IEnumerator MoveAsync()
        {
            while (!isArriveToPosition)
            {
                // Yields before each step, so the first move happens on the frame after
                // ShowAndMove.
                yield return null;
                ChangeUIPosition();
            }
            // Raised only after arrival; a flight ended by StopAllCoroutines raises nothing.
            if (OnNeedRelease != null)
            {
                OnNeedRelease.Invoke(this);
            }
        }

        private void IncreaseSpeed()
        {
            if (isSpeedIncreased)
            {
                return;
            }
            if (DistancePercantage() > speedIncreasePercentage)
            {
                if (speed < maxSpeed)
                {
                    // The acceleration itself grows: the step rises by coefficient times TEMPCONST
                    // per second, and speed rises by the step per second.
                    speedIncreaseStep += (speedIncreaseCoefficient * TEMPCONST) * Time.deltaTime;
                    speed += speedIncreaseStep * Time.deltaTime;
                }
                else
                {
                    // Clamps to maxSpeed and sets the flag, which freezes speed for the rest of
                    // this flight.
                    speed = maxSpeed;
                    isSpeedIncreased = true;
                } 
            }
        }

        private IEnumerator ShowImage()
        {
            var percent = DistancePercantage();
            while(percent < fadeVector.x)
            {
                percent = DistancePercantage();
                // Alpha rises linearly with the travelled fraction. For example, with fadeVector.x
                // at 0.2, a fraction of 0.1 gives 1 - 0.1 / 0.2 = 0.5.
                imageColor.a = 1f - (fadeVector.x - percent) / fadeVector.x;
                selfImage.color = imageColor;
               yield return null; 
            }
            // Forces full opacity once the fade-in threshold is passed, since the last loop value
            // can fall short of 1.
            imageColor.a = 1f;
            selfImage.color = imageColor;
        }

        private IEnumerator HideImage()
        {
            StopCoroutine(ShowImage());
            var percent = DistancePercantage();
            while (percent < 1.0f)
            {
                percent = DistancePercantage();
                // Example: with fadeMaxOffset 0.2, a fraction of 0.9 gives (1 - 0.9) / 0.2 = 0.5.
                imageColor.a = (1f - percent) / fadeMaxOffset;
                selfImage.color = imageColor;
                yield return null;
            }
        }

        /// <summary>
        /// Assigned when rotation is off, so ChangeUIPosition can call rotatingMethod without a
        /// null check.
        /// </summary>
        private void DontRotate()
        {

        }

        private void RightRotating()
        {
            Debug.LogError("REMOVED");
        }
        private void LeftRotating()
        {
            Debug.LogError("REMOVED");
        }
    }
}
