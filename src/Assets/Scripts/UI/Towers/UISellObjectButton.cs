/*
 * Sell button that shows a price and runs a one-shot sell callback when pressed. Its RectTransform
 * is cached the first time it is needed.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Towers
{
    public class UISellObjectButton : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField] Text costLabel = null;

        public bool IsShowed
        {
            get;
            private set;
        }

        [CanBeNull]
        private Action sellAction = null;

        private bool isInitialized = false;

        private RectTransform rectTransform;
        public RectTransform RectTransform
        {
            get
            {
                LazyInitialize();
                return rectTransform;
            }
            private set
            {
                rectTransform = value;
            }
        }


        /// <summary>
        /// Each call replaces any earlier callback, so only the latest one runs on sell.
        /// </summary>
        public void Show(int sellPrice, Action sellCallback)
        {
            LazyInitialize();

            IsShowed = true;
            gameObject.SetActive(true);

            sellAction = sellCallback;

            costLabel.text = sellPrice.ToString();
        }

        public void OnSell()
        {
            gameObject.SetActive(false);
            // The callback is cleared after it runs, so a repeated OnSell invokes nothing until
            // Show provides a new one.
            sellAction?.Invoke();
            sellAction = null;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            sellAction = null;
        }

        /// <summary>
        /// Runs on the first Show or RectTransform access and only once; it caches the transform
        /// cast to a RectTransform.
        /// </summary>
        private void LazyInitialize()
        {
            if (isInitialized)
            {
                return;
            }

            RectTransform = transform as RectTransform;

            isInitialized = true;
        }
    }
}
