/*
 * Converts world positions into anchored positions on a canvas, measured from its centre, for UI
 * that follows objects in the scene. Positions are projected with Camera.main, shifted by the
 * centre of the canvas pixel rect, and scaled by the ratio of canvas size to pixel size. Both
 * values are recomputed when the canvas size changes. When a start position and a skip count are
 * given, only one call in every skipFrameCount + 1 samples a new point, and results are smoothed
 * through InterpolationHelper.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class CanvasPositioningHelper
    {
        private readonly InterpolationHelper interpolationHelper;

        private Vector2 scaleFactor;
        private Vector2 cameraScreenCenter;
        private int skipedCount;
        private readonly int needSkipFrameCount;
        private readonly bool useInterpolation;
        private Canvas canvas;
        private Vector2 lastCanvasSize;
        private RectTransform canvasTransform;
        private const float averageFrameRate = 25;

        public CanvasPositioningHelper(Canvas canvas, Vector3? startWorldPosition = null, int skipFrameCount = 0)
        {
            this.canvas = canvas;
            this.canvasTransform = (RectTransform)this.canvas.transform;
            this.scaleFactor = CalculateCanvasScaleFactor(canvas);
            this.cameraScreenCenter = GetCameraScreenCentrPoint(canvas);
            needSkipFrameCount = skipFrameCount;

            if (startWorldPosition != null && skipFrameCount > 0)
            {
                // The interpolation time is the skip count divided by an assumed 25 frames per
                // second, so 5 skipped frames give 0.2.
                interpolationHelper = new InterpolationHelper(GetAnchoredPosition(startWorldPosition.Value), needSkipFrameCount/averageFrameRate);
                useInterpolation = true;
            }
        }

        /// <summary>
        /// Does nothing unless interpolation was set up in the constructor.
        /// </summary>
        public void ResetStartPosition(Vector3 startWorldPosition)
        {
            if (useInterpolation)
            {
                interpolationHelper.ResetStartPosition(GetAnchoredPosition(startWorldPosition));
            }
        }

        /// <summary>
        /// Ratio of canvas units to pixels on each axis; a 1920x1080 canvas in a 960x540 pixel rect
        /// gives (2, 2). Also records the canvas size so later changes can be detected.
        /// </summary>
        private Vector2 CalculateCanvasScaleFactor(Canvas canvas)
        {
            var cameraRectSize = canvas.pixelRect;
            lastCanvasSize = canvasTransform.sizeDelta;
            var scaleFactor = new Vector2(this.lastCanvasSize.x/cameraRectSize.width, this.lastCanvasSize.y/cameraRectSize.height);

            return scaleFactor;
        }

        private Vector2 GetCameraScreenCentrPoint(Canvas canvas)
        {
            var cameraRectSize = canvas.pixelRect;

            return new Vector2(MathHelper.Half(cameraRectSize.width), MathHelper.Half(cameraRectSize.height));
        }

        public Vector2 GetCanvasAnchorPosition(Vector3 worldPosition)
        {
            // A change in canvas size, such as a resolution change, refreshes the scale and centre
            // before projecting.
            if (Mathf.Abs(canvasTransform.sizeDelta.x - lastCanvasSize.x) > Mathf.Epsilon ||
                Mathf.Abs(canvasTransform.sizeDelta.y - lastCanvasSize.y) > Mathf.Epsilon)
            {
                this.scaleFactor = CalculateCanvasScaleFactor(canvas);
                cameraScreenCenter = GetCameraScreenCentrPoint(canvas);
            }

            if (useInterpolation)
            {
                // With a skip count of 2, the first two calls only count, and the third resets the
                // count and adds a point. Every call returns the interpolated position.
                if (skipedCount < needSkipFrameCount)
                {
                    skipedCount++;
                }
                else
                {
                    skipedCount = 0;
                    interpolationHelper.AddPoint(GetAnchoredPosition(worldPosition));
                }
                return interpolationHelper.GetPosition();
            }
            return GetAnchoredPosition(worldPosition);
        }

        private Vector2 GetAnchoredPosition(Vector3 worldPosition)
        {
            Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
            // With a centre of (480, 270) and a scale of (2, 2), the screen point (580, 270)
            // becomes (200, 0).
            Vector2 newPositionsFromCenter = screenPosition - cameraScreenCenter;
            var resultPosition = new Vector2(newPositionsFromCenter.x * scaleFactor.x, newPositionsFromCenter.y * scaleFactor.y);

            return resultPosition;
        }
    }
}
