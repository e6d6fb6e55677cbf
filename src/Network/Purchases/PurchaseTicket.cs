/*
 * Describes one stored purchase ticket: a unique id, its UTC creation time, its type, its current
 * owner and the data of each purchase step.
 */
using System;
using Network.Logins;
using Network.Purchases.TicketData;
using Newtonsoft.Json;

namespace Network.Purchases
{
	[Serializable]
	public struct PurchaseTicket
	{
		public string TicketId;
		public DateTime CreationTime;
		public TicketType Type;
		public ProcessOwner CurrentOwner;
		public PurchaseTicketExternalData ExternalData;
		
		[JsonIgnore]
		public bool IsPurchasedAndValidated => (!ExternalData.PurchaserData.IsPurchaseItem || (ExternalData.PurchaserData.IsCompleted && ExternalData.PlayfabValidateData.IsCompleted)) && (!ExternalData.PurchasableItemData.IsPurchasableItem || ExternalData.PurchasableItemData.IsCompleted);
		
		public PurchaseTicket(TicketType type)
		{
			TicketId = DeviceHelper.GenerateGuidSmart();
			CreationTime = DateTime.UtcNow;
			Type = type;
			CurrentOwner = ProcessOwner.Free;
			ExternalData = new PurchaseTicketExternalData();
		}
		
		[Serializable]
		public enum TicketType
		{
			Unknown = 0,
			Shop = 10,
			Character = 20,
			Miner = 30,
			Equipment = 40,
			Offer = 50
		}

		[Serializable]
		public enum ProcessOwner
		{
			Free = 0,
			FreeWithError = 1,
			
			Private = 10,
			Purchaser = 20,
			PlayFabValidator = 30,
			PurchasableItemExchange = 40,
			OffersPurchaseManager = 50,
		}
	}
}
