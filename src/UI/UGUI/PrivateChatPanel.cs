using SolleTia.BackEnd;
using UnityEngine;
using JetBrains.Annotations;

namespace UI.UGUI
{
	/// <summary>
	/// A private chat UI that chats beetween friends
	/// </summary>
	public class PrivateChatPanel : ChatPanelBase
	{
		[Header("Private features")]
		[SerializeField]
		private GameObject messageSelectFriend;

		protected string playFabId;
		protected string userName;
		
		[UsedImplicitly]
		protected override void Awake()
		{
			base.Awake();
			// Subscribed for the panel's lifetime, not only while visible; OnDestroy removes it.
			PhotonChatCtrl.onNewPrivateMessage += OnNewMessage;
		}
		
		[UsedImplicitly]
		private void OnDestroy()
		{
			PhotonChatCtrl.onNewPrivateMessage -= OnNewMessage;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			UpdateMessages();
			// With no friend chosen, the select-friend hint shows instead of a thread.
			if (!string.IsNullOrEmpty(playFabId))
			{
				PhotonChatCtrl.unreadedMessagesFrom.Remove(playFabId);
				MarkAsReaded(playFabId);
				messageSelectFriend.SetActive(false);
			}
			else
			{
				messageSelectFriend.SetActive(true);
			}
		}

		/// <summary>
		/// Reseting the input text and selected friend
		/// </summary>
		public void Reset()
		{
			playFabId = string.Empty;
			userName = string.Empty;
			if (messageInput != null)
			{
				messageInput.text = string.Empty;
			}
		}

		/// <summary>
		/// Select a friend
		/// </summary>
		/// <param name="playFabId">Friend playfab ID</param>
		/// <param name="userName">Friend name</param>
		public void SetFriend(string playFabId, string userName)
		{
			this.userName = userName;
			this.playFabId = playFabId;
			// Shows the select-friend hint when the id is empty.
			messageSelectFriend.SetActive(string.IsNullOrEmpty(playFabId));
			UpdateMessages();
			MarkAsReaded(playFabId);
		}

		/// <summary>
		/// Sends a private message to the selected friend
		/// </summary>
		public override void OnSend()
		{
			// Private sends need a chosen friend as well as non-blank text.
			if (!CanSendMessage() || string.IsNullOrEmpty(playFabId)) return;
			string[] msg = ConfigurePersonalizedMessage();
			PhotonChatCtrl.SendPrivateMessage(playFabId, msg[0], PhotonChatCtrl.Message.Type.PersonalizedMessage, msg.Length > 1 ? msg[1] : string.Empty);
			UpdateMessages();
			messageInput.text = string.Empty;
		}

		public void OnBack()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Mark messages from user as read
		/// </summary>
		/// <param name="fromPlayFabId">The readed muser ID</param>
		public void MarkAsReaded(string fromPlayFabId)
		{
			PhotonChatCtrl.unreadedMessagesFrom.Remove(fromPlayFabId);
			MatchingUIController.FriendsPanel.OnFriendsChange();

			var friendUIController = WindowManager.GetWindow<FriendsOverlayPanel>();
			friendUIController?.UpdateUnreadedMessagesCount();
		}

		/// <summary>
		/// Handles new message
		/// </summary>
		/// <param name="msg">The incoming messages</param>
		private void OnNewMessage(PhotonChatCtrl.Message msg, string chanel = "")
		{
			// Messages are ignored until a friend is selected.
			if (string.IsNullOrEmpty(playFabId))
			{
				return;
			}

			if (msg.type != PhotonChatCtrl.Message.Type.Text && msg.type != PhotonChatCtrl.Message.Type.PersonalizedMessage)
			{
				return;
			}

			// Only messages from the open friend refresh the view, and only while the panel is
			// visible.
			if (msg.userPlayFabId == playFabId && gameObject.activeInHierarchy)
			{
				if (PlayFabFriendsCtrl.IsMutedPlayer(msg.userName))
				{
					return;
				}

				UpdateMessages();
				MarkAsReaded(msg.userPlayFabId);
			}
		}

		/// <summary>
		/// Update the messages between friends
		/// </summary>
		private void UpdateMessages()
		{
			if (string.IsNullOrEmpty(playFabId))
			{
				return;
			}

			// Rebuilds the whole thread each time, skipping muted senders.
			var messages = PhotonChatCtrl.GetPrivateMessages(playFabId);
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
