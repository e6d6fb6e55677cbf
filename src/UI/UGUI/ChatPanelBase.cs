/*
 * Base for the chat panels. A subclass rebuilds its view by passing the channel's messages to
 * PrepareMessagesBeforeSend, which clears the old rows and builds the name map. It then calls
 * InstantiateMessage for each message it keeps, and finally RefreshLayout. Awake finds the
 * InputField, which CanSendMessage and ConfigurePersonalizedMessage read when a subclass's OnSend
 * runs.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
	/// <summary>
	/// Abstract wrapper for Chat UI
	/// </summary>
	public abstract class ChatPanelBase : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		protected GameObject messagePrefab;

		[SerializeField]
		protected GameObject messageLocalPrefab;

		[SerializeField]
		protected GameObject messagePos;

		[SerializeField]
		protected Text messageForSend;

		[SerializeField]
		protected OptimizeContentSizeFitter optimizedFitter;
		#endregion

		#region protected

		/// <summary>
		/// Maps a sender's PlayFab id to the name from that sender's last message in the list, so
		/// every row of that sender shows the same name.
		/// </summary>
		protected Dictionary<string, string> correctNames = new Dictionary<string, string>();
		/// <summary>
		/// Handlers of the rows currently shown; they are destroyed and cleared on every rebuild.
		/// </summary>
		protected List<FrontendChatMessageUIHandler> messagesHandlers = new List<FrontendChatMessageUIHandler>();

		protected InputField messageInput;

		protected virtual void Awake()
		{
			messageInput = GetComponentInChildren<InputField>();
			if (messageInput == null)
				Debug.LogError("Don't find InputField component!");
		}

		protected bool CanSendMessage()
		{
			// Input made only of whitespace fails the Trim check and cannot be sent.
			return !string.IsNullOrEmpty(messageInput.text) && messageInput.text.Trim().Length > 0;
		}

		protected string[] ConfigurePersonalizedMessage()
		{
			// Create a personalized message with the parameters (premium and/or legendary visual effects)
			var pm = new PhotonChatCtrl.PersonalizedMessage
			{
				text = messageInput.text,
				premium = PlayFabPremiumCtrl.UserHasPremium(),
				legendary = PlayFabUserInfoCtrl.rank >= PlayFabUserInfoCtrl.MAX_RANK_FULL
			};
			// Callers send element 0 as the text and pass element 1 only when the array has more
			// than one entry.
			return pm.ToFilteredArray();
		}

		/// <summary>
		/// Executed before instantiating the messages
		/// </summary>
		/// <param name="messages">Incoming messages that will be instantiated</param>
		protected void PrepareMessagesBeforeSend(List<PhotonChatCtrl.Message> messages)
		{
			correctNames.Clear();
			// Walking from the end means the last entry per sender wins. For example, [A:"Old",
			// A:"New"] maps A to "New".
			for (var i = messages.Count - 1; i >= 0; i--)
			{
				var message = messages[i];
				if (!correctNames.ContainsKey(message.userPlayFabId))
				{
					correctNames[message.userPlayFabId] = message.userName;
				}
			}

			foreach (var messageHandler in messagesHandlers)
			{
				Destroy(messageHandler.gameObject);
			}
			messagesHandlers.Clear();
		}

		protected void InstantiateMessage(PhotonChatCtrl.Message message)
		{
			// The local prefab is used when the sender id equals the player's own PlayFab id.
			var chatLocalMessageObject = messagePos.AddChild
												(message.userPlayFabId == PlayFabCtrl.PlayFabId
																	  ? messageLocalPrefab
																	  : messagePrefab);
			var messageHandler = chatLocalMessageObject.GetComponent<FrontendChatMessageUIHandler>();
			messagesHandlers.Add(messageHandler);
			messageHandler.SetMessage(message, GetCorrectedName(message));
		}
		private string GetCorrectedName(PhotonChatCtrl.Message message)
		{
			string playerName = correctNames.ContainsKey(message.userPlayFabId) ? 
														correctNames[message.userPlayFabId] : 
														message.userName;
			return playerName;
		}

		protected virtual void RefreshLayout() { }

		public abstract void OnSend();

		#endregion
	}
}
