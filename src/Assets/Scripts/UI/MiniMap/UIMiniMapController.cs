/*
 * Sets up the minimap for one viewing team and keeps the indicators on it. InitMinimapForViewer
 * triggers initialization only when the team changes. Initialization configures the indicator
 * factory and camera controller with the same bounds and rotation flag, flips the rotatable items
 * and replays indicators queued before the factory was ready. AddMinimapIndicator creates and
 * tracks one indicator per aspect, RemoveMinimapIndicator destroys it and drops any queued
 * request, and Update moves every tracked indicator whose owner is still set.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core;
using Core.GameLogic.Aspects;
using static Core.SharedSingletons;
using Core.Shared.GameLogic.Aspects.Visual;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMiniMapController : MonoBehaviour
    {
        /// <summary>
        /// Every arm is a guard on observerTeam, so the match type never changes the result: the
        /// map is rotated only for Team1 viewers.
        /// </summary>
        public bool NeedRotate => Core.SharedSingletons.GameTypeHandler.CurrentGameMatchType switch
        {
            _ when observerTeam == Team.Team1 => true,
            _ => false
        };

        [SerializeField] private GameObject rotatableItems;
        [SerializeField] private Bounds worldBounds;
        [SerializeField] private Bounds containerBounds;
        [SerializeField] private UIMiniMapCameraController cameraController;
        [SerializeField] private UIMiniMapIndicatorFactory indicatorFactory;


        private Team observerTeam;
        /// <summary>
        /// Keyed by aspect, so each aspect has at most one live indicator.
        /// </summary>
        private Dictionary<IMinimapIndicatorAspect, IMovableIndicator> movableIndicators = new Dictionary<IMinimapIndicatorAspect, IMovableIndicator>();
        /// <summary>
        /// Requests made before the factory is initialized, replayed in order by
        /// InternalInitialize.
        /// </summary>
        private List<DelayedMinimapIndicatorInfo> delayedIndicatorsInfoList = new List<DelayedMinimapIndicatorInfo>();

        public void InitMinimapForViewer(Team viewerTeam)
        {
            if(viewerTeam.Equals(observerTeam))
            {
                return;
            }
            observerTeam = viewerTeam;
            InternalInitialize();
        }

        /// <summary>
        /// Returns the new indicator, or null when the request is queued, when the factory creates
        /// nothing, when the aspect already has an indicator, or when an exception is caught and
        /// logged.
        /// </summary>
        public IMovableIndicator AddMinimapIndicator(IMinimapIndicatorAspect minimapAspect, UIMiniMapIndicator indicatorPrefab)
        {
            try
            {
                if (indicatorFactory.IsInitialized)
                {
                    var newIndicator = indicatorFactory.CreateIndicator(minimapAspect, indicatorPrefab);
                    if (newIndicator != null)
                    {
                        // A second request for the same aspect is logged and answered with null.
                        if (movableIndicators.ContainsKey(minimapAspect))
                        {
                            Core.Debug.LogError("Такой индикатор уже есть в списке! object: " + minimapAspect.Owner?.GameObjectConfig?.name);
                            return null;
                        }
                        movableIndicators.Add(minimapAspect, newIndicator);
                    }
                    return newIndicator;
                }
                delayedIndicatorsInfoList.Add(new DelayedMinimapIndicatorInfo(minimapAspect, indicatorPrefab));
            }
            catch (System.Exception e)
            {
                Core.Debug.LogErrorUI("AddMinimapIndicator Exception: \n" + e);
            }
            return null;
        }

        public void RemoveMinimapIndicator(IMinimapIndicatorAspect minimapAspect)
        {
            if (movableIndicators.ContainsKey(minimapAspect))
            {
                var indicator = movableIndicators[minimapAspect];
                if (indicator != null)
                {
                    indicator.Destroy();
                }

                movableIndicators.Remove(minimapAspect);
            }

            // Stepping i back after RemoveAt keeps the next entry, which shifts into slot i, from
            // being skipped, so all queued copies for the aspect are removed.
            for (var i = 0; i < delayedIndicatorsInfoList.Count; i++)
            {
                if (delayedIndicatorsInfoList[i].indicatorAspect == minimapAspect)
                {
                    delayedIndicatorsInfoList.RemoveAt(i);
                    i--;
                }
            }
        }

        private void InternalInitialize()
        {
            gameObject.SetActive(true);
            // The factory and the camera controller get identical bounds and rotation so indicator
            // placement and tap-to-camera mapping agree.
            indicatorFactory.Initialize(worldBounds, containerBounds, NeedRotate);
            cameraController.Initialize(worldBounds, containerBounds, NeedRotate);

            if (this.NeedRotate && rotatableItems != null)
            {
                // A 180° turn about Z flips the items for Team1 viewers.
                rotatableItems.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }

            // Replayed requests reach the factory directly if it now reports itself initialized;
            // the list is cleared only after the loop.
            foreach (var info in delayedIndicatorsInfoList)
            {
                AddMinimapIndicator(info.indicatorAspect, info.indicatorPrefab);
            }
            delayedIndicatorsInfoList.Clear();
        }

        private void OnActionModeStateChanged(bool isEnabled)
        {
            cameraController.enabled = !isEnabled;
        }

        [UsedImplicitly]
        private void Update()
        {
            foreach (var item in movableIndicators)
            {
                var indicator = item.Value;
                if (indicator?.Owner != null)
                {
                    indicator.UpdatePosition();
                }
            }
        }

    }

    internal class DelayedMinimapIndicatorInfo
    {
        public IMinimapIndicatorAspect indicatorAspect;
        public UIMiniMapIndicator indicatorPrefab;

        public DelayedMinimapIndicatorInfo(IMinimapIndicatorAspect aspect, UIMiniMapIndicator prefab)
        {
            indicatorAspect = aspect;
            indicatorPrefab = prefab;
        }
    }
}
