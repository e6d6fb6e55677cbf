/*
 * Shows the money count for the local player only, updated from the users-data money change event
 * subscribed to in Awake.
 */
namespace Assets.Scripts.UI.Progress
{
	using Core;
	using UnityEngine;
	using UnityEngine.UI;

	public class MoneyLabel : MonoBehaviour
	{
		[SerializeField]
		private Text moneyLabel;

		public void Awake()
		{
			Client.Game.Data.ModeData.UserDataNetworkHandler.UsersDataContainer.OnMoneysCountChanged += this.OnMoneysCountChanged;
		}

		private void OnMoneysCountChanged(short index, int count)
		{
			if (index.Equals(Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId))
			{
				this.moneyLabel.text = count.ToString();
			}
		}
	}
}
