/*
 * Shows a pooled line for a player connecting or disconnecting. Show picks the matching label and
 * colours the name with Team1Color for team 0 and Team2Color for any other team. After lifeTime
 * seconds of real time the group fades from 1 to 0 over half a second. OnNeedRelease is then
 * raised with this instance so its owner can take it back.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Chat
{
    public class UIConnectionMessage : MonoBehaviour, IAutoReleasable<UIConnectionMessage>
    {
#pragma warning disable 0649
        [UsedImplicitly,SerializeField]
        private CanvasGroup canvasGroup;
        [UsedImplicitly, SerializeField]
        private GameObject connectionLabel;
        [UsedImplicitly, SerializeField]
        private GameObject disconnectionLabel;
        [UsedImplicitly, SerializeField]
        private Text playerNameLabel;
        [UsedImplicitly, SerializeField]
        private float lifeTime = 4f;
#pragma warning restore 0649

        public event Action<UIConnectionMessage> OnNeedRelease;

        public void Show(string playerName, int playerTeam, bool isConnected)
        {
            // Restores full opacity, because a reused instance ends its previous run fully faded.
            canvasGroup.alpha = 1;
            connectionLabel.SetActive(isConnected);
            disconnectionLabel.SetActive(!isConnected);

            var uiCommonSettings = SingletonMonobehaviour<UIBattleManager>.Instance.CommonSettings;

            playerNameLabel.text = playerName;
            playerNameLabel.color = playerTeam == 0 ? uiCommonSettings.Team1Color : uiCommonSettings.Team2Color;

            StartCoroutine(DelayedHideMessage(lifeTime));
        }

        private IEnumerator DelayedHideMessage(float time)
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(time));

            yield return StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, .5f));

            OnNeedRelease.SafeInvoke(this);
        }
    }
}
