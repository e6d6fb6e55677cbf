/*
 * Shows one received emoticone in the message feed with the sender's name in its team colour, then
 * removes itself. After 4 seconds of real time it fades out over half a second and destroys its
 * GameObject.
 */
using System.Collections;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Effects;
using Core.GameLogic.InGameMessages;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Chat
{
    public class UIEmoticoneMessage : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField] private Image icon;
        [UsedImplicitly]
        [SerializeField] private Text userNameLabel;
        [UsedImplicitly]
        [SerializeField] private Color t0Color;
        [UsedImplicitly]
        [SerializeField] private Color t1Color;
        [UsedImplicitly]
        [SerializeField] private Color neutralColor;
        [UsedImplicitly]
        [SerializeField] private CanvasGroup canvasGroup;

        private float messageLife = 4f;

        public void ShowEmoticone(InGameChatMessage message)
        {
            var user = Core.Client.Game.Data.Users.GetUser(message.OwnerId);

            // An unknown sender leaves the message unfilled, and the timed removal is not started.
            if (user == null)
                return;

            userNameLabel.text = user.InGameUserModel.UserName;
            icon.sprite = UIResourceLoader.LoadEmoticoneIcon(message.MessageId);
            // Team0 gets t0Color; every other team gets t1Color.
            userNameLabel.color = user.InGameUserModel.Team == Core.Team.Team0 ? t0Color : t1Color;

            StartCoroutine(DeathCorotinue(messageLife));
        }

        private IEnumerator DeathCorotinue(float time)
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(time));

            yield return StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, .5f));

            Destroy(gameObject);
        }
    }
}
