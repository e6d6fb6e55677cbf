/*
 * Every frame, including in edit mode, pushes the color field into a Text or Image on this object,
 * and switches itself off when it finds neither.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [ExecuteInEditMode]
    public class AnimatedColor : MonoBehaviour
    {
        private Image sprite;

        private Text text;

        [Header("Ugui")]
        public Color color = Color.white;

        private TargetType type;
        private bool inited;

        public enum TargetType
        {
            Image,
            Text,
            Nothing
        }

        private void Awake()
        {
            type = TargetType.Nothing;

            sprite = GetComponent<Image>();
            if (sprite != null)
                type = TargetType.Image;

            // Text is checked after Image, so when an object carries both, only the Text is
            // coloured.
            text = GetComponent<Text>();
            if (text != null)
                type = TargetType.Text;

            inited = true;
        }

        private void Update()
        {
            // Waits until Awake has run, because Awake is what picks the target.
            if (!inited)
                return;

            if (type == TargetType.Nothing)
            {
                // The type is only set in Awake, so re-enabling this component later just turns it
                // off again on the next Update.
                enabled = false;
                return;
            }
            if (type == TargetType.Image)
                sprite.color = color;

            if (type == TargetType.Text)
                text.color = color;
        }
    }
}
