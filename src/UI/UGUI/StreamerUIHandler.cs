/*
 * Represents one streamer row. SetStreamer stores the name and link, and a click opens the stored
 * link; until a non-empty link is set, clicks do nothing.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class StreamerUIHandler : MonoBehaviour
    {
        [SerializeField]
        public Text nameLabel;

        private string _streamUrl = string.Empty;

        public void SetStreamer (PlayFabTitleNewsCtrl.Streamer streamer)
        {
            nameLabel.text = streamer.name;
            _streamUrl = streamer.url;
        }

        public void OnClickButton()
        {
            if (string.IsNullOrEmpty(_streamUrl))
                return;

            Application.OpenURL(_streamUrl);
        }
    }
}
