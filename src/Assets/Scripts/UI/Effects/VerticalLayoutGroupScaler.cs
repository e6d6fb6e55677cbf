using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Effects
{
    /// <summary>
    /// The behaviour scaling up the VerticalLayoutGroup 
    /// if required height more then the rectTarnsform's height
    /// </summary>
    public class VerticalLayoutGroupScaler : MonoBehaviour
    {
        [SerializeField]
        private VerticalLayoutGroup layoutGroup;

        private RectTransform layoutTransform;

        /// <summary>
        /// Behaviour initialization
        /// </summary>
        [UsedImplicitly]
        private void Start()
        {
            layoutTransform = layoutGroup.transform as RectTransform;
            if (layoutGroup.preferredHeight > layoutTransform.rect.height)
            {
                UpdateLayoutSize();
            }
        }

        /// <summary>
        /// Scaling the layout transform if it's needed
        /// </summary>
        [UsedImplicitly]
        private void LateUpdate()
        {
            // This is checked every frame after layout, so children added at runtime are handled.
            // The layout only ever shrinks here; it is never scaled back up.
            if (layoutGroup.preferredHeight > layoutTransform.rect.height)
            {
                UpdateLayoutSize();
            }
        }

        /// <summary>
        /// Calculating the scaling factor and applying it to the transform
        /// </summary>
        private void UpdateLayoutSize()
        {
            var requiredHeight = layoutGroup.preferredHeight;
            var currentHeight = layoutTransform.rect.height;

            // For example, an available 300 with a required 600 gives a factor of 0.5. The rect is
            // then made 600 tall and drawn at half scale, so it fills the same 300 on screen.
            var scaleFactor = currentHeight/requiredHeight;

            // The y scale is applied to both x and y to keep the aspect ratio. z becomes 0 through
            // the Vector3 two-argument constructor.
            var newScale = layoutTransform.localScale.y*scaleFactor;

            // After this, the preferred height equals the rect height, so LateUpdate stops
            // resizing until the content grows again.
            layoutTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, requiredHeight);
            layoutTransform.localScale = new Vector3(newScale, newScale);
        }
    }
}
