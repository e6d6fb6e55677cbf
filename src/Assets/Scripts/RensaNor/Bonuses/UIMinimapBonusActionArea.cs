/*
 * Makes a minimap indicator's icon blink. Initialization splits blinkTime evenly between a fade-in
 * and a fade-out and starts the icon fully transparent. StartBlinking runs an endless
 * show-then-hide coroutine, and StopBlinking ends it and hides the icon again. OnDestroy sets a
 * flag so that StopBlinking does not stop coroutines once the object is being destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Extensions;
using System.Collections;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.MiniMap.Indicators;

namespace Assets.Scripts.RensaNor.Bonuses
{
    public class UIMinimapBonusActionArea : UIMiniMapIndicator
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private float blinkTime = 1f;
        [SerializeField]
        private Image icon;

        private float showTime;
        private float hideTime;
        private bool _isDestroyed = false;

        protected override void InternalInitialize()
        {
            // With the default blinkTime of 1, each half of the cycle lasts 0.5 seconds.
            showTime = blinkTime / 2f;
            hideTime = blinkTime / 2f;
            icon.SetAlpha(0f);
        }

        public void StartBlinking()
        {
            // Unity cannot start a coroutine on an inactive object, so calling this while the
            // indicator is hidden does nothing.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(StartBlinkingCoroutine());
            }
        }

        public void StopBlinking()
        {
            if (!_isDestroyed)
            {
                StopAllCoroutines();
            }
            icon.SetAlpha(0f);
        }

        private IEnumerator StartBlinkingCoroutine()
        {
            while (true)
            {
                // Each yield waits for the nested fade to finish, so the show and hide fades never
                // overlap. The loop runs until StopAllCoroutines is called or the object is
                // disabled.
                yield return StartCoroutine(icon.Show(showTime));
                yield return StartCoroutine(icon.Hide(hideTime));
            }
        }

        private void OnDestroy()
        {
            _isDestroyed = true;
        }
    }
}
