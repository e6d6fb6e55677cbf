/*
 * Public-channel chat panel. It subscribes to the channel's onNewMessage in Awake and unsubscribes
 * in OnDestroy. The whole list is rebuilt on enable, on each new message from an unmuted sender,
 * and after sending. Sending is refused for empty input, and while chat-banned it shows a
 * notification instead.
 */
using SolleTia.BackEnd;
using UnityEngine;
using JetBrains.Annotations;

namespace UI.UGUI
{
	/// <summary>
	/// Public chat wrapper
	/// </summary>
	internal class PublicChatPanel : ChatPanelBase
	{
		[UsedImplicitly]
		protected override void Awake()
		{
			base.Awake();
			PhotonChatCtrl.publicChatChanel.onNewMessage += OnNewMessages;
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			PhotonChatCtrl.publicChatChanel.onNewMessage -= OnNewMessages;
		}
		
		[UsedImplicitly]
		private void OnEnable()
		{
			messageInput.text = string.Empty;
			UpdateMessages();
		}

		/// <summary>
		/// Sends a message to the public chat
		/// </summary>
		public override void OnSend()
		{
			if (!CanSendMessage()) return;
			if (PlayFabBanCtrl.IsChatBanned)
			{
				// The total ban duration is divided by 3600 before being placed into the localized
				// text.
				string message = string.Format(Localization.Get("reports_chat_ban_message"), PlayFabBanCtrl.ChatBanTotalDuration / 3600);
				NotificationViewManager.ShowInfoWindow(message);
				return;
			}
			
			// Create a personalized message with the parameters (premium and/or legendary visual effects)
			string[] msg = ConfigurePersonalizedMessage();
			PhotonChatCtrl.publicChatChanel.SendMessage(msg[0], PhotonChatCtrl.Message.Type.PersonalizedMessage, msg.Length > 1 ? msg[1] : string.Empty);
			
			// The input is cleared before the rebuild, so the sent text does not stay in the
			// field.
			messageInput.text = string.Empty;
			UpdateMessages();
		}

		public void OnBack()
		{
			gameObject.SetActive(false);
		}

		private void OnNewMessages(PhotonChatCtrl.Message msg, string chanel = "")
		{
			// A muted sender's message triggers no rebuild; muted senders are also filtered out
			// inside UpdateMessages.
			if (PlayFabFriendsCtrl.IsMutedPlayer(msg.userName))
			{
				return;
			}

			UpdateMessages();
		}

		/// <summary>
		/// Update the messages
		/// </summary>
		private void UpdateMessages()
		{
			var messages = PhotonChatCtrl.publicChatChanel.chanelMessages;
			// Every rebuild destroys all rows and recreates them from the full channel list.
			PrepareMessagesBeforeSend(messages);

			for (int i = 0; i < messages.Count; i++)
			{
				if (PlayFabFriendsCtrl.IsMutedPlayer(messages[i].userName))
				{
					continue;
				}

				InstantiateMessage(messages[i]);
			}

			RefreshLayout();
		}
	}
}
