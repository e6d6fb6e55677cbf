/*
 * Turns purchase tickets into buy callbacks. CreateBuyTicket fills a ticket with the ids to buy
 * and stores it in PurchaseTicketsContainer. A coroutine for each ticket type, run by the shared
 * coroutine controller, polls that container every frame. When a ticket of its type ends in error,
 * or is free and fully purchased and validated, the coroutine closes it and reports the outcome to
 * the caller's callback. Start and Stop must get the same ticket type, because both build the
 * routine key from it.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using CoroutinesController = Core.CoroutinesController;
using Debug = Core.Debug;

namespace Network.Purchases.PurchaseManagers
{
	public static class SmartPurchasableItemManager
	{
		/// <summary>
		/// Joined with the enum name to key one routine per ticket type, e.g. "PurMan" + Shop gives
		/// "PurManShop".
		/// </summary>
		private const string PURCHASE_ROUTINES_PREFIX = "PurMan";
		
		public static void StartPurchaseCoroutine(PurchaseTicket.TicketType ticketType, System.Action<bool, List<BuyedItem>, PlayFab.PlayFabError> buyCallBack)
		{
			SharedSingletons.CoroutinesController.StartSingletonCoroutine(PURCHASE_ROUTINES_PREFIX + ticketType, PurchaseCoroutine(ticketType, buyCallBack));
		}

		public static void StopPurchaseCoroutine(PurchaseTicket.TicketType ticketType)
		{
			SharedSingletons.CoroutinesController.StopSingletonCoroutine(PURCHASE_ROUTINES_PREFIX + ticketType);
		}
		
		public static void CreateBuyTicket(string itemId, PurchaseTicket.TicketType ticketType)
		{
			var ticket = new PurchaseTicket(ticketType);
			// An id known to PurchasableItemsManager that lacks the platform store prefix becomes
			// a target item, and a real-money one also gets its store id, so that ticket needs
			// both steps. Any other id is bought directly. The ticket is stored only while a
			// PlayFab id is set.
			if (PurchasableItemsManager.IsPurchasableItem(itemId) && !PurchaseModule.IsPurchasableItem(itemId))
			{
				var info = PurchasableItemsManager.GetPurchasableItemInfo(itemId);
				ticket.ExternalData.PurchasableItemData.TargetItemId = info.ItemId;
				if (PurchasableItemsManager.IsRealMoneyBuyableItem(itemId))
					ticket.ExternalData.PurchaserData.ItemIdForPurchase = info.IAPItemId;
			}
			else
			{
				ticket.ExternalData.PurchaserData.ItemIdForPurchase = itemId;
			}
			PurchaseTicketsContainer.AddTicket(ticket);
		}
		
		private static IEnumerator PurchaseCoroutine(PurchaseTicket.TicketType ticketType, System.Action<bool, List<BuyedItem>, PlayFab.PlayFabError> buyCallBack)
		{
			// Runs until stopped; tickets are processed only in the menu (InMenu), where the shop
			// is used.
			while (true)
			{
				yield return null;
				if (GameState.activeState != GameState.State.InMenu)
					continue;
				
				if (!PurchaseTicketsContainer.HasTickets() || !PurchaseTicketsContainer.HasTickets(ticketType))
					continue;
		
				// A copy of the matching tickets, so CloseTicket can remove entries inside this
				// loop.
				var tickets = PurchaseTicketsContainer.GeTickets(ticketType);
				foreach (var ticket in tickets)
				{
					if (ticket.CurrentOwner == PurchaseTicket.ProcessOwner.FreeWithError)
					{
						// Closed before the callback, so a callback that throws does not leave the
						// ticket to be reported again next frame.
						PurchaseTicketsContainer.CloseTicket(ticket);
						try
						{
							buyCallBack(false, null, null);
						}
						catch (System.Exception e)
						{
							Debug.LogError($"Tiket CallBack Error: {e}");
						}
					}
					else if (ticket.CurrentOwner == PurchaseTicket.ProcessOwner.Free && ticket.IsPurchasedAndValidated)
					{
						PurchaseTicketsContainer.CloseTicket(ticket);
						try
						{
							var item = ticket.ExternalData.PurchasableItemData.IsPurchasableItem ? ticket.ExternalData.PurchasableItemData.TargetItem : ticket.ExternalData.PurchaserData.ItemForPurchase;
							var itemId = ticket.ExternalData.PurchasableItemData.IsPurchasableItem ? ticket.ExternalData.PurchasableItemData.TargetItemId: ticket.ExternalData.PurchaserData.ItemIdForPurchase;
							var buyedItems = new List<BuyedItem>() { new BuyedItem() { CatalogItem = item, ItemId = itemId } };
							buyCallBack(true, buyedItems, null);
							
							PurchaseTicketsManager.CheckGuestNotification(ticket);
						}
						catch (System.Exception e)
						{
							Debug.LogError($"Tiket CallBack Error: {e}");
						}
					}
				}
			}
		}

		public struct BuyedItem
		{
			public string ItemId;
			public PlayFab.ClientModels.CatalogItem CatalogItem;
		}
	}
}
