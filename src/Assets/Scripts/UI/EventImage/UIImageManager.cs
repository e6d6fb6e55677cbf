/*
 * Owns pools of flying event images and decides whether to launch them. Awake builds one pool of
 * five per prefab listed in waterImageSettings, gives each image the canvas, and caches the main
 * camera. ShowWaterImage drops a request when the world position is off screen, when
 * UITestPerformance or a tutorial state blocks it, or when this object is inactive; otherwise it
 * starts SpawnWaterDrops. ShowAndMove takes an image from a pool and sends it to the left or right
 * target set by SetWaterImagesDestinations.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.EventImage
{
    public partial class UIImageManager : MonoBehaviour
    {
        /// <summary>
        /// One settings block used both to build the pools and to set up every image taken from
        /// them.
        /// </summary>
        [Header("Settings Block")]
        [SerializeField] [UsedImplicitly]
        private UIImageSettings waterImageSettings;

        [Header("Canvas Block")] 
        [SerializeField]
        private Canvas canvas;

        /***********************************************************************
            PRIVATE FIELDS:
            ---------------
            List<MonoBehaviourPool<UIEventImage>> waterImagesPools : pool for water drop images UI, can contain multiple pools
            ***********************************************************************/

        private List<MonoBehaviourPool<UIEventImage>> waterImagesPools = new List<MonoBehaviourPool<UIEventImage>>();
        /// <summary>
        /// Cached in Awake; IsPositionVisible needs it.
        /// </summary>
        private Camera mainCamera;
        private Vector3 screenPoint = Vector3.zero;

        #region UI_INITIALIZE_METHODS

        private void Awake()
        {
            // Each prefab gets its own pool; an empty prefab array leaves the list empty.
            for (var i = 0; i < waterImageSettings.imagePrefabs.Length; i++)
            {
                waterImagesPools.Add(InitializePool(waterImageSettings.imagePrefabs[i], 5));
            }

            mainCamera = Camera.main;
        }

        private MonoBehaviourPool<UIEventImage> InitializePool(UIEventImage prefab, int count)
        {
            var pool = new MonoBehaviourPool<UIEventImage>(prefab, transform, count);
            // ImageInitializer hands the canvas to pooled images, which UIEventImage.Initialize
            // needs before any flight.
            pool.Initialize(ImageInitializer);
            return pool;
        }

        private void ImageInitializer(UIEventImage image)
        {
            image.Initialize(canvas);
        }

        #endregion

        #region PUBLIC_METHODS

        public void ShowWaterImage(Vector3 position, bool isMyTeam, bool useFogOfWar = true)
        {
            if (IsNeedToStop(position, useFogOfWar))
            {
                return;
            }

            StartCoroutine(SpawnWaterDrops(position, isMyTeam));
        }

        private IEnumerator SpawnWaterDrops(Vector3 position, bool isMyTeam)
        {
            Debug.LogError("REMOVEDDD");
            yield return new WaitForSeconds(waterImageSettings.spawnTimeOffset);
        }

        private void ShowAndMove(Vector3 position, MonoBehaviourPool<UIEventImage> imagesPool, UIImageSettings settings, bool isMyTeam)
        {
            // SetupImage must come before ShowAndMove so speed and fade values are reset for this
            // flight.
            UIEventImage image = imagesPool.Take();
            image.SetupImage(settings);
            // isMyTeam picks the left target and also mirrors the image's arc and scale.
            image.ShowAndMove(position, (isMyTeam) ? leftWaterImageDestination : rightWaterImageDestination, isMyTeam);
        }

        public void SetWaterImagesDestinations(Vector3 newLeftWaterImageDestination, Vector3 newRightWaterImageDestination)
        {
            // The two targets are moved in opposite directions by the same waterImageOffset.
            leftWaterImageDestination = newLeftWaterImageDestination + waterImageOffset;
            rightWaterImageDestination = newRightWaterImageDestination - waterImageOffset;
        }

        private bool IsNeedToStop(Vector3 position, bool useFogOfWar)
        {
            if (!IsPositionVisible(position))
            {
                return true;
            }
            // && binds tighter than ||, so this reads as (instance exists and cannot show text) or
            // a tutorial state or an inactive object.
            if (UITestPerformance.Instance != null && !UITestPerformance.Instance.CanShowText || GameState.AnyTutorialState() || !gameObject.activeInHierarchy)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region PRIVATE_HELPERS

        private bool IsPositionVisible(Vector3 position)
        {
            screenPoint = mainCamera.WorldToViewportPoint(position);
            // z > 0 means in front of the camera; the strict bounds count points exactly on a
            // screen edge as hidden.
            return screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
        }

        #endregion
    }
}
