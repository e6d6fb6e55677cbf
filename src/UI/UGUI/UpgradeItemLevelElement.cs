using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// One level row of the upgrades description: its level number, description, progress fill
    /// and arrow to the next row. A completed level shows its complete mark, any other the lock;
    /// KeepLockedState holds the lock on a just-completed row until its finish animation plays.
    /// </summary>
    public class UpgradeItemLevelElement : MonoBehaviour
    {
        private static readonly int FinishTrigger = Animator.StringToHash("Finish");

        [SerializeField]
        private Text levelLabel;

        [SerializeField]
        private Text descriptionLabel;

        [SerializeField]
        private Image fillImage;

        [SerializeField]
        private GameObject arrow;

        [SerializeField]
        private GameObject completeMark;

        [SerializeField]
        private GameObject lockedMark;

        [SerializeField]
        private GameObject currentMark;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Color upgradableNowColor = Color.green;

        private bool complete;
        private bool keepLocked;

        /// <summary>
        /// The current row keeps its fill, which SetFillAmount drives; the others are full when
        /// complete and empty otherwise.
        /// </summary>
        public void ConfigureItem(int level, bool isComplete, string description, bool isCurrent)
        {
            levelLabel.text = level.ToString();
            descriptionLabel.text = description;
            complete = isComplete;
            currentMark.SetActive(isCurrent);
            if (!isCurrent)
            {
                fillImage.fillAmount = complete ? 1f : 0f;
            }
            ApplyState();
        }

        public void HideArrow()
        {
            arrow.SetActive(false);
        }

        public void SetFillAmount(float value)
        {
            fillImage.fillAmount = value;
        }

        /// <summary>
        /// Marks the description of the level that can be upgraded now.
        /// </summary>
        public void SetUpgradableNowDescriptionColor()
        {
            descriptionLabel.color = upgradableNowColor;
        }

        public void KeepLockedState()
        {
            keepLocked = true;
            ApplyState();
        }

        public void PlayFinishUpgradeAnimation()
        {
            keepLocked = false;
            complete = true;
            fillImage.fillAmount = 1f;
            ApplyState();
            if (animator != null)
            {
                animator.SetTrigger(FinishTrigger);
            }
        }

        private void ApplyState()
        {
            bool showComplete = complete && !keepLocked;
            completeMark.SetActive(showComplete);
            lockedMark.SetActive(!showComplete);
        }
    }
}
