using SolleTia.BackEnd;
using UnityEngine;
using JetBrains.Annotations;

namespace UI.UGUI
{
	/// <summary>
	/// Room chat for matchmaking messages
	/// </summary>
	internal class RoomChatPanel : ChatPanelBase
	{
		[UsedImplicitly]
		protected override void Awake()
		{
			base.Awake();
			// Subscribed for the object's lifetime; OnDestroy unsubscribes.
			PhotonChatCtrl.roomChatChanel.onNewMessage += OnNewMessages;
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			PhotonChatCtrl.roomChatChanel.onNewMessage -= OnNewMessages;
		}
		
		[UsedImplicitly]
		private void OnEnable()
		{
			messageInput.text = string.Empty;
			UpdateMessages();
		}

		public override void OnSend()
		{
			if (!CanSendMessage())
				return;

			// Create a personalized message with the parameters (premium and/or legendary visual effects)
			string[] msg = ConfigurePersonalizedMessage();
			PhotonChatCtrl.roomChatChanel.SendMessage(msg[0], PhotonChatCtrl.Message.Type.PersonalizedMessage, msg.Length > 1 ? msg[1] : string.Empty);

			// Redrawn right after sending so the sent message appears in the list.
			UpdateMessages();
			messageInput.text = string.Empty;
		}

		public void OnBack()
		{
			gameObject.SetActive(false);
		}
		/// <summary>
		/// The event handler for the new message, arrived in the matchmaking hall
		/// </summary>
		/// <param name="msg">Got message</param>
		private void OnNewMessages(PhotonChatCtrl.Message msg, string chanel = "")
		{
			if (PlayFabFriendsCtrl.IsMutedPlayer(msg.userName))
			{
				return;
			}

			UpdateMessages();
		}

		/// <summary>
		/// Update messages from server and instantiate all the messages
		/// </summary>
		private void UpdateMessages()
		{
			var messages = PhotonChatCtrl.roomChatChanel.chanelMessages;
			PrepareMessagesBeforeSend(messages);

			for (int i = 0; i < messages.Count; i++)
			{
				// Only text and personalized messages are drawn; other room message types are
				// skipped.
				if (messages[i].type != PhotonChatCtrl.Message.Type.Text && 
					messages[i].type != PhotonChatCtrl.Message.Type.PersonalizedMessage)
				{
					continue;
				}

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
