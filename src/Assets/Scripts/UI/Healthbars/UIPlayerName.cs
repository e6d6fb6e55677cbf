/*
 * Sets a name label's text and colour, ally or enemy, and decides whether it is visible. The label
 * is hidden when isShow is false. Otherwise it is hidden only for the local player's own name.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UIPlayerName : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private Text playerNameLabel;
        [SerializeField]
        [UsedImplicitly]
        private Color allyColor = Color.blue;
        [SerializeField]
        [UsedImplicitly]
        private Color enemyColor = Color.red;

        public void Initialize(string playerName, bool isAlly, bool isLocalPlayer, bool isShow)
        {
            if (!isShow)
            {
                playerNameLabel.gameObject.SetActive(isShow);
            }
            else
            {
                playerNameLabel.gameObject.SetActive(!isLocalPlayer);
            }

            // Text and colour are set even when the label is hidden, so activating it later shows
            // the right name.
            playerNameLabel.text = playerName;
            playerNameLabel.color = isAlly ? allyColor : enemyColor;
        }
    }
}
