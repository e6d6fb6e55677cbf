using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Friends button laid over the menu panels, with the number of friends whose messages are
    /// unread. The panels that have their own social view hide it through Show. Tapping it opens
    /// the friends chat panel.
    /// </summary>
    public class FriendsOverlayPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject content;

        [SerializeField]
        private Text unreadCountLabel;

        [SerializeField]
        private GameObject unreadMark;

        private static bool show = true;

        /// <summary>
        /// Kept while no overlay exists, so an overlay created later starts as asked.
        /// </summary>
        public static bool Show
        {
            get { return show; }
            set
            {
                show = value;
                var overlay = WindowManager.GetWindow<FriendsOverlayPanel>();
                if (overlay != null)
                {
                    overlay.content.SetActive(value);
                }
            }
        }

        public static void ShowUserInfoPanel(string userName, string playfabId)
        {
            var userInfoPanel = MatchingUIController.UserInfoPanel;
            userInfoPanel.gameObject.SetActive(true);
            userInfoPanel.InitWithPlayfabId(userName, playfabId, string.Empty);
        }

        public static void UpdateUnreadCount()
        {
            var overlay = WindowManager.GetWindow<FriendsOverlayPanel>();
            if (overlay != null)
            {
                overlay.UpdateUnreadedMessagesCount();
            }
        }

        public void UpdateUnreadedMessagesCount()
        {
            int count = PhotonChatCtrl.unreadedMessagesFrom.Count;
            unreadCountLabel.text = count.ToString();
            unreadMark.SetActive(count > 0);
        }

        /// <summary>
        /// Set on the overlay's button.
        /// </summary>
        public void OnClick()
        {
            MatchingUIController.ShowFriendsChatPanel(true);
        }

        private void OnEnable()
        {
            content.SetActive(show);
            UpdateUnreadedMessagesCount();
        }
    }
}
