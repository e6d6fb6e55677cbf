/*
 * Button handler that opens the configured URL with Application.OpenURL and does nothing if the
 * URL is null or empty.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class SocialBoardLinkButton : MonoBehaviour
    {
        public string redirectUrl;

        public void onLinkPressed()
        {
            if (!string.IsNullOrEmpty(redirectUrl))
            {
                Application.OpenURL(redirectUrl);
            }
        }
    }
}
