/*
 * Drives an ability button whose icon is cloned from a prefab picked by id, with a locked look and
 * an interactable state. Initialize must run first: it sets the id, replaces any earlier icon,
 * then resets the button to unlocked and not interactable. Locked state has no field of its own
 * and is read back from whether the lock sprite is active. IsInteractable depends on that state,
 * and changes to either state reach subclasses through the protected virtual hooks.
 */
using Core;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIUnlockableButton : MonoBehaviour
    {
        public Assets.Scripts.UI.Common.UnlockButtonInformation UnlockButtonInformation;

        private bool isInteractable;

        [SerializeField]
        private RectTransform iconHolder;

        [SerializeField]
        private Image[] iconPrefabs;

        [SerializeField]
        private GameObject lockedSprite;

        [SerializeField]
        private Text unlockLevel;

        [SerializeField]
        private GameObject background;

        [SerializeField]
        private Color lockedIconColor = Color.gray;

        public bool IsInteractable
        {
            get
            {
                // Both parts must hold, so a locked button reports false whatever its stored flag
                // says.
                return !IsLocked && this.isInteractable;
            }

            protected set
            {
                // The stored flag is always updated, even while locked; the callback fires only
                // when the combined getter changes.
                var wasInteractable = this.IsInteractable;
                this.isInteractable = value;
                if (wasInteractable != this.IsInteractable)
                {
                    this.OnInteractableStateChanged(this.IsInteractable);
                }
            }
        }

        public int UnlockLevel
        {
            set
            {
                if (this.unlockLevel)
                {
                    // The label is one higher than the value, so a value of 4 shows "5".
                    this.unlockLevel.text = (value + 1).ToString();
                }
            }
        }

        public bool IsLocked
        {
            get
            {
                // Without an assigned lock sprite the button always reads as unlocked.
                return this.lockedSprite && this.lockedSprite.activeSelf;
            }
            set
            {
                // Nothing is stored here; the hook's toggling of the lock sprite is what later
                // reads of the getter see.
                this.OnLockedStateChanged(value);
            }
        }

        protected Image CurrentIcon { get; private set; }

        public string Id { get; private set; }

        public virtual void Initialize(string id)
        {
            this.Id = id;

            if (this.CurrentIcon != null)
            {
                Destroy(this.CurrentIcon.gameObject);
            }

            try
            {
                // Prefabs are matched by object name against the id, and null entries in the array
                // are passed over.
                var icon = this.iconPrefabs.FirstOrDefault((prefab) => prefab?.name == id);

                if (icon == null)
                {
                    Core.Debug.LogErrorUI("Can't find icon for ID: " + id + " - using first icon in list=)");
                    // An empty array throws here, and the catch below only logs it.
                    icon = this.iconPrefabs[0];
                }

                var currentIcon = Instantiate(icon);
                currentIcon.transform.SetParent(this.iconHolder, false);
                this.CurrentIcon = currentIcon;
                this.CurrentIcon.gameObject.SetActive(true);
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorUI("Error in Buttons. with id - " + id + "\n" + e);
            }

            // These run even if icon creation failed, so the lock sprite and level text are still
            // reset.
            this.IsLocked = false;
            this.IsInteractable = false;
        }

        public virtual void ShowBackground(bool show)
        {
            if (background != null)
            {
                background.SetActive(show);
            }
        }

        public virtual void ShowAsPreview()
        {
        }

        protected virtual void OnInteractableStateChanged(bool isInteractable)
        {
        }

        /// <summary>
        /// The lock sprite is toggled first so that IsLocked, and through it IsInteractable,
        /// already reflect the new state when the interactable hook runs at the end. That hook runs
        /// on every lock change, even when the combined state did not change, and is skipped when
        /// there is no icon.
        /// </summary>
        protected virtual void OnLockedStateChanged(bool lockState)
        {
            if (this.lockedSprite)
            {
                this.lockedSprite.SetActive(lockState);
            }

            if (this.unlockLevel)
            {
                this.unlockLevel.enabled = lockState;
            }

            if (!this.CurrentIcon)
            {
                return;
            }

            this.CurrentIcon.color = lockState ? this.lockedIconColor : Color.white;
            this.OnInteractableStateChanged(this.IsInteractable);
        }

        protected virtual void OnButtonDown()
        {
        }
    }
}
