/*
 * Shows a level number on a circle and drives its animator to an open or closed state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIUnlockableLevelCircle : MonoBehaviour
    {
        [SerializeField]
        private Text levelLabel = null;
        [SerializeField]
        private Animator animator = null;

        public void Initialize(int level, bool isOpened)
        {
            // Exactly one of the two triggers is set, so the circle starts in a definite state.
            this.animator.SetTrigger(isOpened?"Open":"Closed");
            this.levelLabel.text = level.ToString();
        }

        public void Open()
        { 
            this.animator.SetTrigger("Open");
        }
    }
}
