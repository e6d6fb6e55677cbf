/*
 * Takes purchase tickets from a shared container and runs the ones that ask for an item purchase
 * through PurchaseModule. Update, polled from outside, picks eligible tickets owned by Free or
 * Purchaser, marks each as owned by Purchaser and starts its purchase. The module's callback then
 * finds the matching open ticket and completes or fails it, writing it back to the container.
 * ticketsInProgress keeps a ticket from being started again while its purchase is pending.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace Network.Purchases
{
    public class TicketsPurchaser 
    {
        /// <summary>
        /// Owners whose tickets this class may take. Purchaser is included, so a held ticket that
        /// is not completed and not in progress gets picked up again.
        /// </summary>
        private readonly PurchaseTicket.ProcessOwner[] myProcessOwners = new PurchaseTicket.ProcessOwner[]
        {
            PurchaseTicket.ProcessOwner.Free,
            PurchaseTicket.ProcessOwner.Purchaser
        };

        private readonly PurchaseModule purchaseModule = new PurchaseModule();

        private readonly HashSet<string> ticketsInProgress = new HashSet<string>();

        public TicketsPurchaser()
        {
            purchaseModule.OnPurchaseActionCallback += OnPurchaseActionCallback;
        }

        public void Initialize()
        {
            purchaseModule.Initialize();
        }

        public void Update()
        {
            // Update does nothing until the module reports ready, so Initialize has to come first.
            if (!PurchaseModule.IsPurchaserReady)
            {
                return;
            }

            if (!PurchaseTicketsContainer.HasTickets())
            {
                return;
            }

            var tickets = PurchaseTicketsContainer.GeTickets(myProcessOwners);
            foreach (var ticket in tickets)
            {
                if (!TicketReadyForPurchaser(ticket))
                {
                    continue;
                }

                StartPurchasing(ticket);
            }
        }

        /// <summary>
        /// Matches the callback to the first uncompleted Purchaser ticket with the same item id and
        /// handles only that one. If two tickets wait for the same item, the first in container
        /// order gets the result. With no match, the result is only logged.
        /// </summary>
        private void OnPurchaseActionCallback(bool result, PurchaseModule.PurchaseResult purchaseResult)
        {
            var tickets = PurchaseTicketsContainer.GeTickets(PurchaseTicket.ProcessOwner.Purchaser);

            foreach (var ticket in tickets)
            {
                if (ticket.ExternalData.PurchaserData.IsCompleted)
                {
                    continue;
                }

                if (ticket.ExternalData.PurchaserData.ItemIdForPurchase != purchaseResult.ItemId)
                {
                    continue;
                }

                if (result)
                {
                    CompletePurchasing(ticket, purchaseResult);
                }
                else
                {
                    FailePurchasin(ticket);
                }
                
                return;
            }

            Debug.LogError($"Purchaser can't complete purchasing of: {purchaseResult.ItemId}");
        }

        private bool TicketReadyForPurchaser(PurchaseTicket ticket)
        {
            if (!myProcessOwners.Contains(ticket.CurrentOwner))
            {
                return false;
            }

            if (!ticket.ExternalData.PurchaserData.IsPurchaseItem)
            {
                return false;
            }

            if (ticket.ExternalData.PurchaserData.IsCompleted)
            {
                return false;
            }

            // A ticket whose item is missing from the catalog is not failed. It is skipped on
            // every Update and stays waiting.
            var goodsInfo = SolleTia.BackEnd.PlayFabCatalogsCtrl.GetCatalogItem("5", ticket.ExternalData.PurchaserData.ItemIdForPurchase);
            if (goodsInfo == null)
            {
                return false;
            }

            if (ticketsInProgress.Contains(ticket.TicketId))
            {
                return false;
            }

            return true;
        }

        private void StartPurchasing(PurchaseTicket ticket)
        {
            // The new owner is saved to the container before the purchase starts.
            ticket.ExternalData.PurchaserData.IsCompleted = false;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Purchaser;
            PurchaseTicketsContainer.UpdateTicket(ticket);

            ticketsInProgress.Add(ticket.TicketId);

            var goodsInfo = SolleTia.BackEnd.PlayFabCatalogsCtrl.GetCatalogItem("5", ticket.ExternalData.PurchaserData.ItemIdForPurchase);
            purchaseModule.PurchaseItem(goodsInfo);
        }

        /// <summary>
        /// Frees the ticket with the result attached, and Update then skips it as completed.
        /// </summary>
        private void CompletePurchasing(PurchaseTicket ticket, PurchaseModule.PurchaseResult purchaseResult)
        {
            ticketsInProgress.Remove(ticket.TicketId);

            ticket.ExternalData.PurchaserData.IsCompleted = true;
            ticket.ExternalData.PurchaserData.PurchaseResult = purchaseResult;
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
            PurchaseTicketsContainer.UpdateTicket(ticket);
        }

        private void FailePurchasin(PurchaseTicket ticket)
        {
            ticketsInProgress.Remove(ticket.TicketId);

            // FreeWithError is not in myProcessOwners, so a failed ticket is not retried here.
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
            PurchaseTicketsContainer.UpdateTicket(ticket);
        }
    }
}
