/*
 * Polls the shared purchase tickets and sends finished store purchases to PlayFab receipt
 * validation, on iOS and macOS players or on Android. Update asks PurchaseTicketsContainer for
 * tickets owned by Free or PlayFabValidator, filters them with TicketReadyForValidation, and
 * StartValidation records the ticket id in ticketsInProgress before the asynchronous request, so
 * later Update calls skip it while the callback is pending. On success it refreshes user info and
 * inventory, marks the ticket validated, hands it back to Free, and reports the purchase. On
 * error, the codes listed in IsBrakableError move the ticket to FreeWithError; any other code only
 * clears the in-progress mark, so the next Update sends the request again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Network.Purchases
{
	public class PlayFabInAppValidator
	{
		/// <summary>
		/// Owners whose tickets this validator may pick up. The container query uses them, and
		/// TicketReadyForValidation checks them again for each ticket.
		/// </summary>
		private readonly PurchaseTicket.ProcessOwner[] myProcessOwners = {
			PurchaseTicket.ProcessOwner.Free,
			PurchaseTicket.ProcessOwner.PlayFabValidator,
		};

		/// <summary>
		/// Ids of tickets with a validation request in flight. CompleteValidation, FaleValidation
		/// and FaileTicket each remove the id again.
		/// </summary>
		private readonly HashSet<string> ticketsInProgress = new HashSet<string>();

		public void Update()
		{	
			if(!PurchaseTicketsContainer.HasTickets())
				return;
			
			var tickets = PurchaseTicketsContainer.GeTickets(myProcessOwners);
			foreach (var ticket in tickets)
			{
				if(!TicketReadyForValidation(ticket))
					continue;
				
				StartValidation(ticket);
			}
		}

		/// <summary>
		/// A ticket qualifies only when all four hold: it has one of this validator's owners,
		/// PlayFab validation is not yet completed, the store purchase is completed, and no request
		/// for its id is pending.
		/// </summary>
		private bool TicketReadyForValidation(PurchaseTicket ticket)
		{
			if (!myProcessOwners.Contains(ticket.CurrentOwner))
				return false;

			if (ticket.ExternalData.PlayfabValidateData.IsCompleted)
				return false;
			
			if (!ticket.ExternalData.PurchaserData.IsCompleted)
				return false;
			
			if (ticketsInProgress.Contains(ticket.TicketId))
				return false;
			
			return true;
		}
		
		private void StartValidation(PurchaseTicket ticket)
		{
			// On any other platform nothing is added and no request is sent, so the ticket stays
			// as it is and is looked at again on every Update.
			if (Application.platform == RuntimePlatform.IPhonePlayer
			    || Application.platform == RuntimePlatform.OSXPlayer)
			{
				ticketsInProgress.Add(ticket.TicketId);
				ValidateIOSReceipt(ticket);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				ticketsInProgress.Add(ticket.TicketId);
				ValidateGooglePlayPurchase(ticket);
			}
		}

		private void CompleteValidation(PurchaseTicket ticket)
		{
			// The in-progress mark is dropped before the ticket is flagged completed and handed
			// back to Free, and the change is then written back to the container.
			ticketsInProgress.Remove(ticket.TicketId);
			
			ticket.ExternalData.PlayfabValidateData.IsCompleted = true;
			ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
			PurchaseTicketsContainer.UpdateTicket(ticket);
		}

		/// <summary>
		/// Error treated as passing: the owner and the validation flag stay unchanged, so the
		/// ticket qualifies again on the next Update and is resent.
		/// </summary>
		private void FaleValidation(PurchaseTicket ticket)
		{
			ticketsInProgress.Remove(ticket.TicketId);
		}

		/// <summary>
		/// Error that ends the ticket: FreeWithError is not one of myProcessOwners, so this
		/// validator no longer picks it up.
		/// </summary>
		private void FaileTicket(PurchaseTicket ticket)
		{
			ticketsInProgress.Remove(ticket.TicketId);
			ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
			PurchaseTicketsContainer.UpdateTicket(ticket);
		}

		
		private void ValidateIOSReceipt(PurchaseTicket ticket)
		{
			var purchaseResult = ticket.ExternalData.PurchaserData.PurchaseResult;
			var item = purchaseResult.Item;

			// The price sent is the catalog item's "RM" entry cast to int, with USD as the
			// currency code.
			var request = new ValidateIOSReceiptRequest
			{
				ReceiptData = purchaseResult.Payload,
				CurrencyCode = "USD",
				PurchasePrice = (int) item.VirtualCurrencyPrices["RM"]
			};
			
			// Account data is refreshed before the ticket is completed and the purchase is
			// reported.
			Action<ValidateIOSReceiptResult> onsuccess = (ValidateIOSReceiptResult obj) =>
			{
				PlayFabUserInfoCtrl.UpdateUserInfo(updateCurrency: true);
				PlayFabInventoryCtrl.UpdateInventory();
				CompleteValidation(ticket);
				SubmitPurchasedSuccess(item);
			};
			
			// Both branches also record a purchase-fail statistic under the short product name and
			// pass the error on to PlayFabErrorCtrl.
			Action<PlayFabError> onError = (PlayFabError error) =>
			{
				if(IsBrakableError(error))
				{
					FaileTicket(ticket);
				}
				else
				{
					FaleValidation(ticket);
				}

				StatisticCtrl.AddPurchaseFailEvent(GetProductNameShort(item.ItemId));
				PlayFabErrorCtrl.onError(error);
			};
			
			PlayFabClientAPI.ValidateIOSReceipt(request, onsuccess, onError);
		}

		
		private void ValidateGooglePlayPurchase(PurchaseTicket ticket)
		{
			var purchaseResult = ticket.ExternalData.PurchaserData.PurchaseResult;
			var item = purchaseResult.Item;

			// Same flow as the iOS path, but it sends the Google receipt JSON and signature
			// instead of a payload.
			var request = new ValidateGooglePlayPurchaseRequest
			{
				ReceiptJson = purchaseResult.ReceiptJson,
				Signature = purchaseResult.Signature,
				CurrencyCode = "USD",
				PurchasePrice = item.VirtualCurrencyPrices["RM"]
			};
			
			Action<ValidateGooglePlayPurchaseResult> onsuccess = (ValidateGooglePlayPurchaseResult obj) =>
			{
				PlayFabUserInfoCtrl.UpdateUserInfo(updateCurrency: true);
				PlayFabInventoryCtrl.UpdateInventory();
				CompleteValidation(ticket);
				SubmitPurchasedSuccess(item);
			};
			
			Action<PlayFabError> onError = (PlayFabError error) =>
			{
				if(IsBrakableError(error))
				{
					FaileTicket(ticket);
				}
				else
				{
					FaleValidation(ticket);
				}
				
				StatisticCtrl.AddPurchaseFailEvent(GetProductNameShort(item.ItemId));
				PlayFabErrorCtrl.onError(error);
			};
			
			PlayFabClientAPI.ValidateGooglePlayPurchase(request, onsuccess, onError);
		}


		private void SubmitPurchasedSuccess(CatalogItem item)
		{
			var product = PurchaseModule.GetProduct(item.ItemId);
			
			StatisticCtrl.AddPurchaseEvent(GetProductNameShort(item.ItemId));
			StatisticCtrl.SendPurchaseEvent(product);
			Core.Metrica.Metrica.ReportEventPurchase(item, product);

			// For example, an "RM" price of 199 gives a cost of 1.99.
			float productCost = (float) item.VirtualCurrencyPrices["RM"]/100f;
			
			var request = new ExecuteCloudScriptRequest
			{
				FunctionName = "buyedByRealNote",
				FunctionParameter = new
				{
					cost = productCost,
					itemId = item.ItemId
				},
				SpecificRevision = 782,
			};

			// Fire and forget: there is no success callback, and only errors are passed on.
			PlayFabClientAPI.ExecuteCloudScript(request, null, PlayFabErrorCtrl.onError);
		}
		
		private string GetProductNameShort(string itemId)
		{
			// Keeps the text after the last dot. For example, "com.game.gems_100" gives
			// "gems_100", and an id with no dot comes back whole.
			var idSubStrings = itemId.Split(".".ToCharArray());
			return idSubStrings[idSubStrings.Length - 1];
		}
		
		/// <summary>
		/// Returns true for the listed receipt, catalog, currency and Google service codes, which
		/// fail the ticket. Every other code, including any not listed here, counts as retryable.
		/// </summary>
		private bool IsBrakableError(PlayFabError error)
		{
			switch (error.Error)
			{
				case PlayFabErrorCode.InvalidReceipt:
				case PlayFabErrorCode.ReceiptAlreadyUsed:
				case PlayFabErrorCode.ReceiptCancelled:
				case PlayFabErrorCode.ReceiptDoesNotContainInAppItems:
				case PlayFabErrorCode.ReceiptContainsMultipleInAppItems:
				case PlayFabErrorCode.InvalidBundleID:
				case PlayFabErrorCode.NoMatchingCatalogItemForReceipt:
				case PlayFabErrorCode.InvalidCurrencyCode:
				case PlayFabErrorCode.NoRealMoneyPriceForCatalogItem:
				case PlayFabErrorCode.GoogleAPIServiceUnavailable:
				case PlayFabErrorCode.GoogleAPIServiceUnknownError:
				case PlayFabErrorCode.InvalidVirtualCurrency:
				case PlayFabErrorCode.MissingTitleGoogleProperties:
				case PlayFabErrorCode.DownstreamServiceUnavailable:
					return true;
				default:
					return false;
			}
		}
	}
}
