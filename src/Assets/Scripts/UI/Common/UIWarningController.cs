/*
 * Shows in-match warning text and kill-streak announcements. Awake picks the timed message list
 * for the match type, builds a pool of warning widgets and creates hidden double-kill and
 * unstoppable banners. Each frame, Update shows and removes every timed message whose time the
 * game clock has reached, so each one fires once. ShowAnnouncement posts a kill notification to
 * the battle chat for any player, and shows the banner only for the local user. Show puts text
 * into a pooled widget unless a tutorial is running.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Chat;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.InGameMessages;
using SolleTia.Matching;
using UnityEngine;
using UI.UGUI;

namespace Assets.Scripts.UI.Common
{
	public class UIWarningController : MonoBehaviour
	{
		[Serializable]
		public class PredefinedMessage
		{
			public float	sessionMessageTime;
			public float	showingTime;
			public string	text;
			public AudioClip	clip;
		}

		private const string DOUBLEKILL = "hud_doublekill";
		private const string UNSTOPPABLE = "hud_unstoppable";

		[SerializeField]
		private List<PredefinedMessage>  capturePointsPredifinedMessages = new List<PredefinedMessage>();

		[SerializeField]
		private List<PredefinedMessage>  deathMatchPredifinedMessages = new List<PredefinedMessage>();

		[SerializeField]
		private UIWarningMessage textTemplate = null;

		[SerializeField]
		private GameObject doubleKillMessagePrefab;
		[SerializeField]
		private GameObject UnstoppableMessagePrefab;

		[SerializeField]
		private RectTransform killStriksHolder;

		[SerializeField]
		private RectTransform warningsGrid;

		private UIAnnouncementMessage doubleKillMessage;
		private UIAnnouncementMessage UnstoppableMessage;

		private List<PredefinedMessage> predefinedMessages = new List<PredefinedMessage>();
		private MonoBehaviourPool<UIWarningMessage> textPool;

		private void Awake()
		{
			this.textPool = new MonoBehaviourPool<UIWarningMessage>(this.textTemplate, this.warningsGrid, 2);

			// The serialized list itself is assigned, not a copy, so the removals in Update shrink
			// it.
			this.predefinedMessages = PhotonMatchType.isTeamDeathMatch
								    ? this.deathMatchPredifinedMessages
								    : this.capturePointsPredifinedMessages;

			var go = Instantiate(this.doubleKillMessagePrefab, this.killStriksHolder, false);
			this.doubleKillMessage = go.GetComponent<UIAnnouncementMessage>();
			go.SetActive(false);

			go = Instantiate(this.UnstoppableMessagePrefab, this.killStriksHolder, false);
			this.UnstoppableMessage = go.GetComponent<UIAnnouncementMessage>();
			go.SetActive(false);
		}

		private void Update()
		{
			for (int index = 0; index < this.predefinedMessages.Count; index++)
			{
				if (this.predefinedMessages[index].sessionMessageTime <= Core.Client.Game.Data.ModeData.TimeController.InGameTime.TotalGameTime)
				{
					string message = Localization.Get(this.predefinedMessages[index].text, true);

					this.Show(message, this.predefinedMessages[index].showingTime);
					GuiSoundsController.PlayClip(predefinedMessages[index].clip, 
						GuiSoundsController.Chanel.SpeechCommentator, false, false);
					this.predefinedMessages.RemoveAt(index);
					// Stepping back after RemoveAt stops the item that moved into this slot from
					// being skipped. With times 10, 20 and 30 at game time 25, the 10 and 20
					// entries both go in one frame and 30 waits.
					index--;
				}
			}
		}

		public void ShowAnnouncement(short userId, SpecialKillMessageType type, Team team)
		{
			try
			{
				var userInfo = Core.Client.Game.Data.Users.GetCurrent();
				var isCurrentUser = userInfo.InGameUserModel.UniqueId.Equals(userId);
				var nickname = Core.Client.Game.Data.Users.GetUser(userId).InGameUserModel.UserName;
				// Any team other than Team0 maps to 1.
				var teamNumber = team.Equals(Team.Team0) ? 0 : 1;

				switch (type)
				{
					case SpecialKillMessageType.DoubleKill:
						UIBattleChat.ShowKillNotification(DOUBLEKILL, nickname, teamNumber, !isCurrentUser);

						// Only the local player's own streak gets the banner.
						if (isCurrentUser)
						{
							this.doubleKillMessage.Show(nickname);
						}
						break;

					case SpecialKillMessageType.Unstoppable:
						UIBattleChat.ShowKillNotification(UNSTOPPABLE, nickname, teamNumber, !isCurrentUser);

						if (isCurrentUser)
						{
							this.UnstoppableMessage.Show(nickname);
						}
						break;

					default:
						// Unknown types land in the catch below and are only logged.
						throw new ArgumentOutOfRangeException("type", type, null);
				}
			}
			catch (Exception e)
			{
				Core.Debug.LogErrorUI(e);
			}
		}

		public void Show(string message, float time)
		{
			// During any tutorial state, warnings are dropped, not queued.
			if (GameState.AnyTutorialState())
			{
				return;
			}

			var msgWidget = this.textPool.Take();
			msgWidget.Show(message: message, time: time);
		}
	}
}
