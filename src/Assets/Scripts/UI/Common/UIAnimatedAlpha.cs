/*
 * Copies the alpha field every LateUpdate, in edit mode too, onto a CanvasGroup or, if there is
 * none, onto an Image. Writing it in LateUpdate lets an animated value take effect in the same
 * frame.
 */
using Assets.Scripts.UI.Extensions;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    [ExecuteInEditMode]
    public class UIAnimatedAlpha : MonoBehaviour
    {
        [Range(0.0f, 1f)]
        public float alpha = 1;

        private CanvasGroup canvasGroup;
        private Image image;

        /// <summary>
        /// Components are looked up only once, so any added after Start are not used.
        /// </summary>
        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            image = GetComponent<Image>();
        }

        private void LateUpdate()
        {
            // When both components exist, only the CanvasGroup is driven.
            if (canvasGroup != null)
            {
                canvasGroup.alpha = alpha;
            }
            else if (image != null)
            {
                image.SetAlpha(alpha);
            }
        }
    }
}
