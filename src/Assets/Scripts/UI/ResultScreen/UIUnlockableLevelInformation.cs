/*
 * Shows one level marker on the progress bar together with the unlockable item buttons granted at
 * that level. Initialize must run first because it sets RectTransform and the button list that the
 * parent controller and Open rely on. Open plays the unlock animation, unlocks the buttons and
 * registers them as new items.
 */
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Weapons;
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIUnlockableLevelInformation : MonoBehaviour
    {
        private const string ANIM_UNLOCK = "Unlock";
        private const string ANIM_UNLOCK_INSTANT = "UnlockInstant";

        [SerializeField]
        private Animator animator = null;
        [SerializeField]
        private Text levelTextField = default;
        [SerializeField]
        private RectTransform buttonsParent = null;

        private UIButtonFactory buttonFactory;

        public RectTransform RectTransform { get; private set; }

        private bool _isOpened = false;
        private List<UIUnlockableButton> unlockableButtons = new List<UIUnlockableButton>();

        /// <summary>
        /// If the marker is re-enabled after being opened, it shows the unlocked state straight
        /// away without replaying the full unlock animation.
        /// </summary>
        private void OnEnable()
        {
            if (_isOpened)
            {
                this.animator.SetTrigger(ANIM_UNLOCK_INSTANT);
            }
        }

        public void Initialize(int level, bool isOpened)
        {
            this.RectTransform = this.transform as RectTransform;
            this.buttonFactory = UIBattleManager.Instance.ButtonFactory;

            this.levelTextField.text = level.ToString();           
            this._isOpened = isOpened;
            // Level 1 has no buttons, so the factory is skipped for it.
            if (level == 1) return;
            // The factory is keyed by the previous level, so marker level L shows the items for L
            // - 1.
            this.unlockableButtons = buttonFactory.GetUnlockedButtons(level - 1, isOpened);
            for (int i = 0; i < unlockableButtons.Count; i++)
            {
                this.unlockableButtons[i].gameObject.transform.SetParent(this.buttonsParent, false);
                this.unlockableButtons[i].UnlockLevel = level;
            }
        }

        public void Open()
        {
            this.animator.SetTrigger(ANIM_UNLOCK);
            foreach (var unlockedButton in unlockableButtons)
            {
                unlockedButton.IsLocked = false;
                // The second argument marks whether the unlocked item is a weapon.
                NewItemsCtrl.AddNewItem(unlockedButton.Id, unlockedButton is UIWeaponButton);
            }
        }
    }
}
