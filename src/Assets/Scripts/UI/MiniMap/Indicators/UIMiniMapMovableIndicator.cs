/*
 * Wraps a minimap indicator and moves it to follow an owner object, converting world XZ
 * coordinates into the container's anchored coordinates. UpdatePosition either snaps directly or
 * samples the owner every ninth call and feeds InterpolationHelper, which plays the samples back
 * smoothly with a delay. The aspect constructors register the wrapper with the owner's aspect. The
 * pooled constructor makes Destroy return the indicator to its pool.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIMiniMapMovableIndicator<T> : IMovableIndicator where T : UIMiniMapIndicator
    {
        private IMinimapIndicatorAspect ownerAspect;

        private GameObject owner;

        private Bounds worldBounds;
        private Bounds containerBounds;

        private RectTransform indicatorTransform;
        private InterpolationHelper interpolationHelper;

        private MonoBehaviourPool<T> indicatorPool;

        private T indicator;

        private int skipedCount;

        private const int needSkipFrameCount = 8;
        
        private bool needRotate;

        private Vector2 lastObjectPosition;
        private Vector2 lastIndicatorPosition;

        private bool moveImmediately;

        public UIMiniMapMovableIndicator(GameObject ownerObject, T indicator, Bounds worldBounds, Bounds containerBounds, bool needRotate)
        {
            this.needRotate = needRotate;
            this.indicator = indicator;
            this.containerBounds = containerBounds;
            this.worldBounds = worldBounds;
            owner = ownerObject;
            indicatorTransform = indicator.transform as RectTransform;
            if (interpolationHelper == null)
            {
                // Seeding the helper with the owner's current minimap position gives GetPosition a
                // valid point before any sample arrives.
                interpolationHelper = new InterpolationHelper(GetIndicatorPosition());
            }
        }

        public UIMiniMapMovableIndicator(IMinimapIndicatorAspect minimapAspect, T indicator, Bounds worldBounds, Bounds containerBounds, bool needRotate) 
            : this(minimapAspect.Owner.gameObject, indicator, worldBounds, containerBounds, needRotate)
        {
            ownerAspect = minimapAspect;
            ownerAspect.SetIndicator(this);
        }

        public UIMiniMapMovableIndicator(IMinimapIndicatorAspect minimapAspect,
            T indicator, 
            Bounds worldBounds, 
            Bounds containerBounds, 
            MonoBehaviourPool<T> indicatorPool, 
            bool needRotate)
            : this(minimapAspect, indicator, worldBounds, containerBounds, needRotate)
        {
            this.indicatorPool = indicatorPool;
        }

        public GameObject Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Replaces the tracked owner; with isNeedMoveImmediately true, UpdatePosition snaps to the
        /// owner on every call and skips interpolation.
        /// </summary>
        public void Initialize(GameObject newOwner, bool isNeedMoveImmediately)
        {
            owner = newOwner;
            moveImmediately = isNeedMoveImmediately;

        }

        public void SetActiveContent(bool active)
        {
            indicator?.SetBattleTypeActiveState(active);
        }

       
        public void SetTeamColorType(IndicatorTeamColorType colorType)
        {
            indicator?.SetTeamColorType(colorType);
        }

        public void UpdatePosition()
        {
            if (UITestPerformance.Instance != null && UITestPerformance.Instance.DisableIndicators)
            {
                return;
            }
            if (moveImmediately)
            {
                indicatorTransform.anchoredPosition = GetIndicatorPosition();
                return;
            }

            // skipedCount climbs from 0 to 8 over eight calls and the ninth call records a sample,
            // so there is one sample per nine calls.
            if (skipedCount >= needSkipFrameCount)
            {
                skipedCount = 0;
                interpolationHelper.AddPoint(GetIndicatorPosition());
            }
            else
            {
                skipedCount++;
            }

            // SetBattleTypeActiveState(true) sets this flag. It causes a single snap and clears
            // the queued samples, so the indicator does not glide in from a stale position.
            if (indicator.isMoveImmediately)
            {
                indicator.isMoveImmediately = false;
                var position = GetIndicatorPosition();
                indicatorTransform.anchoredPosition = position;
                interpolationHelper.ResetStartPosition(position);
            }
            else
            {
                indicatorTransform.anchoredPosition = interpolationHelper.GetPosition();
            }
        }

        private Vector2 GetIndicatorPosition()
        {
            // A missing owner logs an error and yields zero rather than throwing.
            if (Owner == null || Owner.transform == null)
            {
                Debug.LogError("Owner are null for minimap indicator!");
                return Vector3.zero;
            }

            var ownerPosition = new Vector2(Owner.transform.position.x, Owner.transform.position.z);
            // The mapping is recomputed only when the owner moved more than Epsilon on the ground
            // plane; otherwise the cached result is returned.
            if (Vector2.Distance(lastObjectPosition, ownerPosition) > Mathf.Epsilon)
            {
                lastObjectPosition = ownerPosition;
                var difference = ownerPosition - worldBounds.LeftBottom;
                // World X maps inverted to container Y, and world Z maps to container X. Take a
                // world corner (0,0), world size (100,200) and an owner at X 25, Z 50: this gives
                // xClamp 0.75 and yClamp 0.25. With container corner (-50,-50) and size (100,100)
                // the result is (-25,25), and needRotate turns it into (25,-25).
                float xClamp = 1 - difference.x / worldBounds.Size.x;
                float yClamp = difference.y / worldBounds.Size.y;

                xClamp = needRotate ? 1 - xClamp : xClamp;
                yClamp = needRotate ? 1 - yClamp : yClamp;

                lastIndicatorPosition = new Vector2(
                    yClamp * containerBounds.Size.x + containerBounds.LeftBottom.x,
                    xClamp * containerBounds.Size.y + containerBounds.LeftBottom.y);
            }
            return lastIndicatorPosition;
        }

        public void Destroy()
        {
            // Pooled indicators go back to their pool; others have their GameObject destroyed.
            if (indicatorPool != null)
            {
                indicatorPool.Release(indicator);
            }
            else
            {
                GameObject.Destroy(indicatorTransform.gameObject);
            }
        }
    }
}
