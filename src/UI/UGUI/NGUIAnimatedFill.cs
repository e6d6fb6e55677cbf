/*
 * Every frame, in play and edit mode, copies fillAmount clamped to 0–1 onto this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [ExecuteInEditMode]
    public class NGUIAnimatedFill : MonoBehaviour
    {
        //UGUI components
        Image sprite;

        [Range(0.0f, 1.0f)]
        public float fillAmount = 1;

        void Awake()
        {
            sprite = GetComponent<Image>();
        }

        void Update()
        {
            sprite.fillAmount = Mathf.Clamp01(fillAmount);
        }
    }
}
