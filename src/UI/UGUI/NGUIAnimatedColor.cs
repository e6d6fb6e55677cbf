/*
 * In play and edit mode, copies the public color field every frame onto the Image or Text on this
 * object, or copies its alpha onto a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [ExecuteInEditMode]
    public class NGUIAnimatedColor : MonoBehaviour
    {
        public enum TargetType : int
        {
            Image = 0,
            Text,
            Nothing,
            Alpha,
        }

        [Header("This is UGUI component")]
        public Color color = Color.white;

        //UGUI components
        Image sprite;
        Text text;
        CanvasGroup canvasGroup;

        TargetType type;
        bool inited = false;

        /// <summary>
        /// Later checks override earlier ones, so a CanvasGroup wins over Text, and Text wins over
        /// Image, when several are present.
        /// </summary>
        void Awake()
        {
            type = TargetType.Nothing;

            sprite = GetComponent<Image>();
            if (sprite != null) { type = TargetType.Image; }

            text = GetComponent<Text>();
            if (text != null) { type = TargetType.Text; }

            canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null) { type = TargetType.Alpha; }

            inited = true;
        }

        void Update()
        {
            if (!inited) return;

            // With no supported component the script disables itself and stops updating.
            if (type == TargetType.Nothing)
            {
                enabled = false;
                return;
            }
            if (type == TargetType.Image)
            {
                sprite.color = color;
            }

            if (type == TargetType.Text)
            {
                text.color = color;
            }

            if (type == TargetType.Alpha)
            {
                // Only the alpha channel is used, clamped to the range 0–1.
                canvasGroup.alpha = Mathf.Clamp01(color.a);
            }
        }
    }
}
