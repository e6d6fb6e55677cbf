/*
 * Scene component that drives ticket processing. Each frame it updates the ticket purchaser and
 * the PlayFab in-app validator, and it initializes the purchaser when PlayFab reports the basic
 * load. The event is subscribed in Awake and removed in OnDestroy.
 */
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

namespace Network.Purchases
{
	public class PurchaseTicketsManager : MonoBehaviour
	{
		private readonly TicketsPurchaser ticketsPurchaser = new TicketsPurchaser();
		private readonly PlayFabInAppValidator playFabInAppValidator = new PlayFabInAppValidator();

		public static void CheckGuestNotification(PurchaseTicket ticket)
		{
			// Acts only for tickets that include a real-money purchase and are fully validated; a
			// guest-only account is then warned and offered its account settings.
			if (!ticket.ExternalData.PurchaserData.IsPurchaseItem || !ticket.IsPurchasedAndValidated)
				return;
			
			if (SolleTia.BackEnd.PlayFabAccountCtrl.IsGuestOnlyAccount())
			{
				NotificationViewManager.ShowRedirectToLinkSettingsWindow(Localization.Get("shop_screen_purchase_warning_message", true), OnGoToSettingsBtnPressed, null);
			}
		}
		
		private static void OnGoToSettingsBtnPressed(bool value)
		{
			WindowManager.PushPanel(PanelType.SettingsPanel, true, panelObject =>
			{
				var settingsPanel = panelObject.GetComponent<SettingsPanel>();
				settingsPanel.OnAccountTabPressed();
			});
		} 

		[UsedImplicitly]
		protected void Awake()
		{
			SolleTia.BackEnd.PlayFabCtrl.onLoadBasic += OnLoadBasic;
		}

		[UsedImplicitly]
		protected void OnDestroy()
		{
			SolleTia.BackEnd.PlayFabCtrl.onLoadBasic -= OnLoadBasic;
		}

		protected void OnLoadBasic()
		{
			ticketsPurchaser.Initialize();
		}

		protected void Update()
		{
			ticketsPurchaser.Update();
			playFabInAppValidator.Update();
		}
	}
}
