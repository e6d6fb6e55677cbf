/*
 * Runs the in-battle message feed and the emoticone picker. Start stores the instance in the
 * static This field and restores the recent-emoticone list. It then creates pools for kill,
 * connection and kill-notification messages under messagesParent and builds the picker buttons.
 * The static entry points route through This, so they only work after Start. Clicking a button
 * sends an InGameChatMessage through the current user's object, records the id as recent and saves
 * it. Update hides the picker after emoticonesPanelTimeOut seconds of real time.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using SolleTia.BackEnd;
using Core.GameLogic.InGameMessages;
using Core;

// ReSharper disable InconsistentNaming
// ReSharper disable SuggestVarOrType_Elsewhere
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Assets.Scripts.UI.Chat
{
    public class UIBattleChat : MonoBehaviour
    {
        /// <summary>
        /// Set in Start; ShowEmoticone and AddKillMessage return quietly while it is still null.
        /// </summary>
        private static UIBattleChat This;
        [SerializeField] private int emoticonesShowCount = 4;
        [SerializeField] private float emoticonesPanelTimeOut = 6f;
#pragma warning disable 0414
        [UsedImplicitly, SerializeField]
        private UIConnectionMessage connectionMessagePrefab;
        [UsedImplicitly, SerializeField]
        private UIKillMessage killMessagePrefab;
        private MonoBehaviourPool<UIKillMessage> killMessagesPool;
        private MonoBehaviourPool<UIConnectionMessage> connectionMessagePool;
        private MonoBehaviourPool<UIKillNotificationMessage> killNotificationMessagesPool;
        [UsedImplicitly, SerializeField]
        private UIEmoticoneMessage emoticoneMessagePrefab;
        [UsedImplicitly, SerializeField]
        private UIKillNotificationMessage notificationMessagePrefab;
        [UsedImplicitly, SerializeField]
        private UIEmoticoneButton emptyEmoticoneButtonPrefab;
#pragma warning restore 0414
        [UsedImplicitly, SerializeField] private GameObject messagesParent;
        [UsedImplicitly, SerializeField] private GameObject emoticonesGrid;
        [UsedImplicitly, SerializeField] private GameObject emoticonesRoot;
        [UsedImplicitly, SerializeField] private UnityEngine.UI.Image emoticonesBackSprite;
        [UsedImplicitly, SerializeField] private GameObject emoticonesBtn;

        private Dictionary<string, UIEmoticoneButton> emoticoneButtons = new Dictionary<string, UIEmoticoneButton>();
        /// <summary>
        /// Starts at uint.MaxValue and is lowered once in CreateEmoticones to number the button
        /// names.
        /// </summary>
        private uint _emoticoneSortIndexer = uint.MaxValue;
        private Dictionary<string, float> _emoticoneLastSendTime = new Dictionary<string, float>();
        /// <summary>
        /// Unscaled time at which the picker last went from hidden to shown; UpdateAutoClose
        /// measures the timeout from it.
        /// </summary>
        private float _emoticonesShowingTime;

        private LastEmoticonesController lastEmoticonesController;

#pragma warning disable 0414
        [UsedImplicitly]
        public static void ShowKillNotification(string notificationImageId, string userName, int teamId, bool completeBeforeDestroy)
        {
            // Takes a pooled notification and attaches it under messagesParent with
            // worldPositionStays false, so it keeps its local layout.
            var killNotification = This.killNotificationMessagesPool.Take();
            killNotification.transform.SetParent(This.messagesParent.transform, false);
            killNotification.ShowKillNotification(notificationImageId, userName, teamId, completeBeforeDestroy);
        }

        void Start()
        {
            This = this;
            lastEmoticonesController = new LastEmoticonesController(emoticonesShowCount);
            lastEmoticonesController.RestoreLatestEmoticones();
            killMessagesPool = new MonoBehaviourPool<UIKillMessage>(killMessagePrefab, messagesParent.transform, 5);
            connectionMessagePool = new MonoBehaviourPool<UIConnectionMessage>(connectionMessagePrefab, messagesParent.transform, 5);
            killNotificationMessagesPool = new MonoBehaviourPool<UIKillNotificationMessage>(notificationMessagePrefab, messagesParent.transform, 5);

            CreateEmoticones();
        }

        void Update()
        {
            UpdateAutoClose();
        }

        [UsedImplicitly]
        public static void ShowEmoticone(InGameChatMessage message)
        {
            if (This == null)
            {
                return;
            }

            AddEmoticoneMessage(message);
        }

        /// <summary>
        /// Uses unscaled time, so the picker still closes while Time.timeScale is 0. With the
        /// default 6 s timeout, a picker opened at 10.0 closes on the first frame at or after 16.0.
        /// </summary>
        private void UpdateAutoClose()
        {
            if (!emoticonesRoot.activeSelf)
                return;

            if (Time.unscaledTime - _emoticonesShowingTime >= emoticonesPanelTimeOut)
            {
                ShowEmoticonePanel(false);
            }
        }

        private void CreateEmoticones()
        {
            // Recent ids are added first, then every loaded emoticone. AddNewEmoticoneButton skips
            // ids that are already registered, so each id gets at most one visible button and
            // recent ones are inserted first.
            foreach (string id in lastEmoticonesController.LastEmoticones)
            {
                AddNewEmoticoneButton(id);
            }

            foreach (var id in PlayFabEmoticonesCtrl.emoticones)
            {
                AddNewEmoticoneButton(id);
            }

            // Names run from uint.MaxValue - count + 1 up to uint.MaxValue, in dictionary
            // enumeration order. With 3 buttons they are 4294967293, 4294967294 and 4294967295.
            _emoticoneSortIndexer -= (uint)emoticoneButtons.Count;

            var newIndex = 0;
            foreach (var key in emoticoneButtons.Keys)
            {
                newIndex++;
                emoticoneButtons[key].gameObject.name = (_emoticoneSortIndexer + newIndex).ToString();
            }

            ShowEmoticonePanel(false);
        }

        private void ShowEmoticonePanel(bool show)
        {
            // The timer starts only on the hidden-to-shown change, so reopening a picker that is
            // already open does not extend it.
            if (show && !emoticonesRoot.activeSelf)
                _emoticonesShowingTime = Time.unscaledTime;

            emoticonesRoot.SetActive(show);
            emoticonesBtn.SetActive(!show);
            emoticonesBackSprite.gameObject.SetActive(show);

            if (!show)
                return;

            // Reactivates every registered button. Buttons without an icon were never registered,
            // so they stay hidden.
            foreach(var key in emoticoneButtons.Keys)
            {
                emoticoneButtons[key].gameObject.SetActive(true);
            }
        }

        public void OnShowEmoticones()
        {
            ShowEmoticonePanel(true);
        }

        public void OnShowAllEmoticones()
        {
            ShowEmoticonePanel(true);
        }
        
        /// <summary>
        /// Closes the picker first. With no current user object, nothing is sent and the recent
        /// list is unchanged. Otherwise the message carries the sender's UserId and the emoticone
        /// id, and the recent list is saved to PlayerPrefs on every click.
        /// </summary>
        private void OnClickEmoticoneCallback(string emoticoneId)
        {
            ShowEmoticonePanel(false);
            IGameObject gameObject = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.GetUserObject();
            if (gameObject != null)
            {
                InGameChatMessage msg = new InGameChatMessage();
                msg.Initialize(gameObject.UserId, emoticoneId);
                gameObject.GetActiveAspect<Core.Shared.GameLogic.Aspects.ControlAspects.IInGameMessagesControlAspect>().TransferMessageToServer(msg);
                lastEmoticonesController.SetLastEmoticone(emoticoneId);
                lastEmoticonesController.SaveLatestEmoticones();
            }
        }

        [UsedImplicitly]
        public static void AddKillMessage(IGameObject killer, IGameObject victim, GameObjectConfig killerConfig)
        {
            // Skips the message before Start, when there is no victim, or when neither a killer
            // nor a killer config is given; UIKillMessage.ShowDeath handles the remaining null
            // cases.
            if (This == null || This.killMessagesPool == null || victim == null || (killer == null && killerConfig == null))
                return;

            var headerMessage = This.killMessagesPool.Take();
            headerMessage.ShowDeath(killer, victim, killerConfig);
        }

        private static void AddEmoticoneMessage(InGameChatMessage message)
        {
            // Emoticone messages are instantiated, not pooled; UIEmoticoneMessage destroys itself
            // when its lifetime ends.
            var headerMessage = Instantiate(This.emoticoneMessagePrefab);
            headerMessage.transform.SetParent(This.messagesParent.transform, false);
            headerMessage.ShowEmoticone(message);
        }

        private void AddNewEmoticoneButton(string id)
        {
            if (emoticoneButtons.ContainsKey(id))
                return;

            // A button whose icon is not found stays in the grid inactive and is never registered,
            // so ShowEmoticonePanel never turns it on.
            var button = Instantiate(emptyEmoticoneButtonPrefab);
            button.transform.SetParent(This.emoticonesGrid.transform, false);
            var emoticoneFound = button.SetEmoticone(id, OnClickEmoticoneCallback);

            if (!emoticoneFound)
            {
                button.gameObject.SetActive(false);
                return;
            }

            emoticoneButtons.Add(id, button);
        }
    }
}
