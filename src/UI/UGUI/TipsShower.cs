/*
 * Shows a random localized tip taken from the TipsCtrl on tipsCtrlPrefab, with an optional image
 * placed under tipsImagePos. When autoChange is set, Update replaces the tip every changeDelay
 * seconds of unscaled time. The defaultTipImage placeholder is shown only in water-defence
 * matches, and only while the current tip has no image of its own.
 */
using JetBrains.Annotations;
using SolleTia.Matching;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    public class TipsShower : MonoBehaviour
    {
        public Text tipsLabel;
        public GameObject tipsImagePos;
        public GameObject defaultTipImage;
        public GameObject tipsCtrlPrefab;

        /// <summary>
        /// Seconds of unscaled time, so tips keep rotating while the time scale is 0.
        /// </summary>
        public float changeDelay = 12;

        public bool autoChange = false;

        private GameObject _tipImage;
        private float _nextChangeTime;

        [UsedImplicitly]
        private void Start()
        {
            ShowNewTip();

            if (!autoChange)
            {
                // Disabling the component stops Update, leaving the first tip in place.
                enabled = false;
            }
            _nextChangeTime = Time.unscaledTime + changeDelay;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            if (defaultTipImage)
            {
                defaultTipImage.SetActive(PhotonMatchType.isWaterDefence);
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            // Example: Start at 5 s with a 12 s delay schedules the next tip for 17 s; the first
            // frame after 17 s shows it and schedules 29 s.
            if (!(Time.unscaledTime > _nextChangeTime))
            {
                return;
            }

            _nextChangeTime = Time.unscaledTime + changeDelay;
            ShowNewTip();
        }

        public void ShowNewTip()
        {
            if (tipsCtrlPrefab == null)
            {
                return;
            }

            // Reads TipsCtrl straight from the prefab without instantiating it.
            ShowTip(tipsCtrlPrefab.GetComponent<TipsCtrl>().GetRandomTip());
        }

        private void ShowTip(TipsCtrl.Tip tip)
        {
            // The previous tip image is destroyed first, so at most one tip image exists.
            if (_tipImage != null)
            {
                Destroy(_tipImage);
            }

            // A null tip blanks the label and hides the default image.
            if (tip == null)
            {
                tipsLabel.text = string.Empty;
                if (defaultTipImage)
                {
                    defaultTipImage.SetActive(false);
                }
                return;
            }

            tipsLabel.text = Localization.Get(tip.text);

            // A tip with its own image hides the default image. Without one, the default image is
            // shown only in water-defence matches.
            if (tip.imagePrefab != null)
            {
                _tipImage = tipsImagePos.AddChild(tip.imagePrefab);
                if (defaultTipImage)
                {
                    defaultTipImage.SetActive(false);
                }
            }
            else
            {
                if (defaultTipImage)
                {
                    defaultTipImage.SetActive(PhotonMatchType.isWaterDefence);
                }
            }
        }
    }
}
