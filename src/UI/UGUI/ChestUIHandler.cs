/*
 * Shows one chest slot: which chest it is, a countdown until it can be opened, and ready and count
 * indicators. SetChest stores the chest id and catalog id, looks up the container info, rebuilds
 * the chest graphic and refreshes at once. After that, Update recomputes the remaining time every
 * frame and uses it to switch the timer, tap-to-open and get windows, tint the graphic and set the
 * animator's "ready" flag. Readiness comes from the open date and server time, plus the time-chest
 * count for the "Chest-Timer" slot. Clicks are passed to whoever set onClickDelegete.
 */
using System;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ChestUIHandler : MonoBehaviour
    {
        public delegate void OnClickDelegete(ChestUIHandler handler);
        public OnClickDelegete onClickDelegete;

        [SerializeField]
        protected Text timerLabel;
        [SerializeField]
        protected GameObject timerWindow;
        [SerializeField]
        protected Text moneyLabel;
        [SerializeField]
        protected Transform graphicPosition;
        [SerializeField]
        protected GameObject openNowWindow;
        [SerializeField]
        protected GameObject tapToOpenWindow;
        [SerializeField]
        protected bool updateColor;
        [SerializeField]
        protected Animator chestAnimator;
        [SerializeField]
        protected GameObject countBlock;
        [SerializeField]
        protected Text countText;

        /// <summary>
        /// Last count written by SetChestsCountText, so the labels only change when the count
        /// changes. Starts at 0, so an initial count of 0 leaves countBlock as it is in the scene.
        /// </summary>
        private int lastCount;
        
        protected string _id;
        public string Id
        {
	        get { return _id; }
        }
        
        protected string _catalogItemId;
        public string CatalogItemId
        {
	        get { return _catalogItemId; }
        }

        private GameObject _graphicObject;
        private ChestContainerInfo containerInfo;
        [SerializeField]
        private GameObject getWindow;

        void Update()
        {
            // Empty slots and unset ids are never refreshed, so their windows keep their last
            // state.
            if (string.IsNullOrEmpty(_id) || _id == "Chest-Empty") return;

            switch (_id)
            {                
                case "Chest-Timer":
                default:
                    UpdateTimer();
                    break;
            }

            // UpdateWindows runs after UpdateTimer because it reads getWindow's active state,
            // which UpdateTimer has just set.
            UpdateWindows();
            UpdateColor();
        }

        public void SetChest(string ID, string catalogItemId)
        {
            _id = ID;
            _catalogItemId = catalogItemId;
            // Cached here and read each frame by IsReadyForOpen and UpdateTimer; it can be null,
            // for example for the timer slot.
            containerInfo = PlayFabChestsCtrl.ContainerInfoWithId(Id);
                        
            // Destroys the previous graphic so that reusing the slot for another chest doesn't
            // stack graphics.
            if (_graphicObject) Destroy(_graphicObject);

            if (graphicPosition == null) graphicPosition = transform;            

            // Uses the "chests" catalog entry to build a sprite when it exists, and otherwise
            // builds the item from the bare catalog id.
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", _catalogItemId);
            if (catalogItem != null)
                _graphicObject = UIFactory.CreateItem(catalogItem, graphicPosition.gameObject, UIFactory.GraphicType.SimpleSprite);
            else
                _graphicObject = UIFactory.CreateItem(_catalogItemId, graphicPosition.gameObject);

            // Refreshes immediately so the new chest doesn't show stale windows until the next
            // frame.
            Update();
        }
        
        public void ClickOn()
        {
            onClickDelegete?.Invoke(this);
        }

        public void PlayKnockChestSound()
        {
            // Throws if SetChest has not created a graphic yet, because _graphicObject is
            // dereferenced without a check.
            var sound = _graphicObject.GetComponentInChildren<RandomizedSound>();
            if (sound != null)
                sound.PlayRandomizedSound();
        }

        /// <summary>
        /// Checks run in order. A "Chest-Timer" slot with stored time chests is ready at once and
        /// updates its count. Otherwise any remaining time means not ready. Once the time has run
        /// out, the timer slot is ready, and other chests are ready only if they have container
        /// info. This runs every frame through UpdateColor, so the count text updates as a side
        /// effect.
        /// </summary>
        public bool IsReadyForOpen()
        {
            if (_id == "Chest-Timer" && PlayFabChestsCtrl.TimeChestsCount > 0)
            {
                SetChestsCountText(PlayFabChestsCtrl.TimeChestsCount);
                return true;
            }
            
            if (GetTimeForOpen().Ticks > 0)
                return false;

            if (_id == "Chest-Timer")
                return true;

            return !(containerInfo == null);
        }

        public TimeSpan GetTimeForOpen()
        {
            return GetTimeForOpen(Id);
        }

        /// <summary>
        /// Positive while the chest is still locked. For example, an open date of 10:05 with a
        /// server time of 10:00 gives 5 minutes.
        /// </summary>
        public static TimeSpan GetTimeForOpen(string id)
        {
            return PlayFabChestsCtrl.GetChestOpenDate(id) - PlayFabCtrl.ServerTime;
        }

        /// <summary>
        /// Runs only when all three references are assigned. openNowWindow is always hidden.
        /// tapToOpenWindow shows when getWindow is hidden; without getWindow it is hidden only for
        /// the timer slot.
        /// </summary>
        void UpdateWindows()
        {
            if (tapToOpenWindow == null || openNowWindow == null || moneyLabel == null )
                return;

            openNowWindow.SetActive(false);
            if (getWindow == null)
            {
                bool GetTimerChestToken = Id == "Chest-Timer";
                tapToOpenWindow.SetActive(!GetTimerChestToken);
            }
            else
            {
                tapToOpenWindow.SetActive(!getWindow.activeSelf);
            }
        }

        void UpdateTimer()
        {
            if ((timerWindow == null) || (timerLabel == null))
                return;

            var showTime = GetTimeForOpen();
            // Once the open date has passed, the timer is hidden and the get window shown. A
            // remaining time of exactly zero falls through and still shows the timer.
            if (showTime.Ticks < 0)
            {
                timerWindow.SetActive(false);
                if(getWindow != null) getWindow.SetActive(true);
                return;
            }

            if (_id == "Chest-Timer" && PlayFabChestsCtrl.TimeChestsCount > 0)
            {
                SetChestsCountText(PlayFabChestsCtrl.TimeChestsCount);
                if (getWindow != null) getWindow.SetActive(true);
            }
            else
            {
                if (getWindow != null) getWindow.SetActive(false);
            }

            // Shows the countdown when there is no container info or the container reports that it
            // is opening.
            bool IsOpeningProgress = containerInfo == null || containerInfo.IsOpening();
            timerWindow.SetActive(IsOpeningProgress);
            if (IsOpeningProgress)
                timerLabel.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(showTime);
        }

        void UpdateColor()
        {
            var GetTimerChestToken = Id == "Chest-Timer";
            var done = IsReadyForOpen();
            
            if (updateColor && _graphicObject != null)
            {
                var images = _graphicObject.GetComponentsInChildren<Image>();
                // Only the last Image under the graphic is tinted: gray for a timer slot that
                // isn't ready, white otherwise.
                images[images.Length - 1].color = GetTimerChestToken && !done ? Color.gray : Color.white;
            }

            if(chestAnimator != null) chestAnimator.SetBool("ready", done);
        }
        
        public void PlayLevitationAnimation()
        {
	        if(chestAnimator != null) chestAnimator.SetBool("levitation", true);
        }

        public void SetChestsCountText(int count)
        {
            if (count == lastCount) return;
            lastCount = count;

            if (countText != null)
                countText.text = count.ToString();

            if (countBlock != null)
                countBlock.SetActive(count > 0);
        }
    }
}
