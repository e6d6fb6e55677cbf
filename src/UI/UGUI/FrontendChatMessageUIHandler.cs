/*
 * Renders one chat row. For personalized messages the name goes into either the plain label or the
 * friend label, depending on the friends list. The text is decoded through PersonalizedMessage,
 * and the name is coloured for legendary or premium senders. Other message types only set the
 * censored text. OnTapSenderName opens the user info panel with the stored name and id.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace UI.UGUI
{
	public class FrontendChatMessageUIHandler : MonoBehaviour
	{
		[SerializeField]
		protected Text layoutMessageLabel;

		[SerializeField]
		protected Text messageLabel;

		[SerializeField]
		protected Text nameLabel;

		[SerializeField]
		protected Text friendNameLabel;

		[SerializeField]
		protected GameObject friendIndicator;

		[SerializeField]
		protected Color premiumNameColor = Color.white;

		[SerializeField]
		protected Color legendaryNameColor = Color.white;

		private string playfabId;

		public void SetMessage(PhotonChatCtrl.Message msg, string correctedName)
		{
			if (msg.type == PhotonChatCtrl.Message.Type.PersonalizedMessage)
			{
				nameLabel.text = correctedName;
				friendNameLabel.text = correctedName;

				// The id is stored only for personalized messages; other rows keep whatever was
				// there before.
				playfabId = msg.userPlayFabId;

				var isUserFriend = PlayFabFriendsCtrl.ContainsFriendWithName(correctedName);

				// Show its own sign to a friend to differentiate between the two lables
				nameLabel.gameObject.SetActive(!isUserFriend);
				friendNameLabel.gameObject.SetActive(isUserFriend);
				friendIndicator.SetActive(isUserFriend);

				PhotonChatCtrl.PersonalizedMessage pm = new PhotonChatCtrl.PersonalizedMessage(msg.censoredMessage, msg.uncensoredMessage);
				messageLabel.text = pm.text.Trim();
				layoutMessageLabel.text = pm.text.Trim();

				// Configurate the label parameters
				if (pm.legendary)
				{
					// Legendary is checked before premium, so it wins when both are set. With
					// neither flag, the labels keep their current colour.
					friendNameLabel.color = new Color(1.0f, 0.517f, 0f);
					nameLabel.color = new Color(1.0f, 0.517f, 0f);
				} else if (pm.premium)
				{
					friendNameLabel.color = new Color(0.403f, 0.27f, 0.752f);
					nameLabel.color = new Color(0.403f, 0.27f, 0.752f);
				}
			}
			else
			{
				// Non-personalized rows leave the name labels and friend indicator untouched.
				messageLabel.text = msg.censoredMessage.Trim();
				layoutMessageLabel.text = msg.censoredMessage.Trim();
			}
		}

		// ugly, but I don't thing that we need some wrapper for a quick action
		public void OnTapSenderName()
		{
			FriendsOverlayPanel.ShowUserInfoPanel(nameLabel.text, playfabId);
		}
	}
}
