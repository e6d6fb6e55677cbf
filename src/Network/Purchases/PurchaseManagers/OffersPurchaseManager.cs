/*
 * Drives offer purchases through shared purchase tickets. CreateTicket queues an Offer ticket. A
 * named singleton coroutine, started by StartPurchaseCoroutine, polls the ticket container once
 * per frame while the game is InMenu and advances each Offer ticket according to its offer state.
 * A New ticket takes one of two paths: the in-app path releases ownership to Free and waits for
 * IsPurchasedAndValidated before a server exchange, while the virtual-currency path keeps
 * ownership and calls the buy request directly. Either request's success callback sets Completed;
 * the next pass then closes the ticket and reports to both the per-call callback and the static
 * BuyCallBack event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Network.Purchases.TicketData;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UI.UGUI.Offers;

namespace Network.Purchases.PurchaseManagers
{
    public static class OffersPurchaseManager
    {
        /// <summary>
        /// Raised together with the callback given to StartPurchaseCoroutine, with true when a
        /// completed ticket is closed and false when one fails; the error argument is null at every
        /// invocation here.
        /// </summary>
        public static event Action<bool, OfferUIInfo, PlayFabError> BuyCallBack;

        /// <summary>
        /// The coroutine is keyed by COROUTINE_NAME in the shared controller, and buyCallBack stays
        /// captured for as long as the coroutine runs.
        /// </summary>
        public static void StartPurchaseCoroutine(Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            SharedSingletons.CoroutinesController.StartSingletonCoroutine(COROUTINE_NAME,
                PurchaseCoroutine(buyCallBack));
        }

        public static void StopPurchaseCoroutine()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(COROUTINE_NAME);
        }

        /// <summary>
        /// Only enqueues the ticket; nothing is bought until the running coroutine finds it while
        /// the game is InMenu.
        /// </summary>
        public static void CreateTicket(OfferUIInfo offer)
        {
            PurchaseTicket ticket = new PurchaseTicket(PurchaseTicket.TicketType.Offer);
            ticket.ExternalData.PurchasableOfferData = new PurchasableOfferData {OfferInfo = offer};
            PurchaseTicketsContainer.AddTicket(ticket);
        }

        /////////////////////////////////////////////////////////----BODY----///////////////////////////////////////////////////////// 
        private static IEnumerator PurchaseCoroutine(Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            // Loops until stopped, at most one pass per frame, and only while the game state is
            // InMenu, where the offers are bought.
            while (true)
            {
                yield return null;

                if (GameState.activeState != GameState.State.InMenu) continue;
                // The cheap HasTickets() test lets an empty container skip the type-filtered
                // lookup.
                if (PurchaseTicketsContainer.HasTickets() == false ||
                    PurchaseTicketsContainer.HasTickets(PurchaseTicket.TicketType.Offer) == false) continue;

                List<PurchaseTicket> tickets =
                    PurchaseTicketsContainer.GeTickets(PurchaseTicket.TicketType.Offer);
                foreach (PurchaseTicket ticket in tickets)
                {
                    // A ticket that any process marked FreeWithError, or one without offer data,
                    // is closed as a failure; with null offer data the listeners receive the
                    // default OfferUIInfo.
                    if (ticket.CurrentOwner == PurchaseTicket.ProcessOwner.FreeWithError ||
                        ticket.ExternalData.PurchasableOfferData == null)
                    {
                        FaileTicket(ticket, buyCallBack);
                        continue;
                    }

                    // Tickets held by another owner are skipped until they come back as Free or
                    // owned by this manager.
                    if (ticket.CurrentOwner != PurchaseTicket.ProcessOwner.Free &&
                        ticket.CurrentOwner != PurchaseTicket.ProcessOwner.OffersPurchaseManager)
                        continue;

                    // States without a case, such as WaitingInapExchange, are left untouched while
                    // a server request is outstanding; only its callback moves the ticket to
                    // Completed.
                    switch (ticket.ExternalData.PurchasableOfferData.State)
                    {
                        case PurchasableOfferData.ManagerState.New:
                            StartTicketPurchase(ticket);
                            break;

                        case PurchasableOfferData.ManagerState.Completed:
                            CloseTicket(ticket, buyCallBack);
                            break;

                        case PurchasableOfferData.ManagerState.WaitingInapPurchase:
                            ProcessWaitingInapPurchase(ticket);
                            break;

                        case PurchasableOfferData.ManagerState.WaitingVirtualCurencyPurchase:
                            ProcessWaitingVirtualCurencyPurchase(ticket);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Success path: removes the ticket from the container, reports the offer to both
        /// listeners, then passes the ticket to CheckGuestNotification.
        /// </summary>
        private static void CloseTicket(PurchaseTicket ticket, Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            PurchaseTicketsContainer.CloseTicket(ticket);
            
            var parameter = ticket.ExternalData.PurchasableOfferData?.OfferInfo ?? default;
            buyCallBack?.Invoke(true, parameter, null);
            BuyCallBack?.Invoke(true, parameter, null);
            
            PurchaseTicketsManager.CheckGuestNotification(ticket);
        }

        /// <summary>
        /// Failure path; the try block logs an exception thrown by either listener instead of
        /// letting it escape into the coroutine loop.
        /// </summary>
        private static void FaileTicket(PurchaseTicket ticket, Action<bool, OfferUIInfo, PlayFabError> buyCallBack)
        {
            PurchaseTicketsContainer.CloseTicket(ticket);
            try
            {
                var parameter = ticket.ExternalData.PurchasableOfferData?.OfferInfo ?? default;
                buyCallBack?.Invoke(false, parameter, null);
                BuyCallBack?.Invoke(false, parameter, null);
            }
            catch (Exception e)
            {
                Debug.LogError($"CloseTicket. CallBack Error: {e}");
            }
        }

        private static void StartTicketPurchase(PurchaseTicket ticket)
        {
            var offerInfo = ticket.ExternalData.PurchasableOfferData.OfferInfo;
            // Currency "IAP" selects the store path, where the item id is the PurchaseModule
            // prefix followed by offerInfo.IAP, e.g. prefix "p_" and IAP "gems" give "p_gems".
            if (offerInfo.Currency == "IAP")
            {
                string itemForPurchase = PurchaseModule.PurchasableItemPrefix() + offerInfo.IAP;

                // Ownership goes back to Free so the ticket is open to the store purchase flow;
                // this manager resumes it only once IsPurchasedAndValidated is true.
                ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;
                ticket.ExternalData.PurchaserData.ItemIdForPurchase = itemForPurchase;
                ticket.ExternalData.PurchasableOfferData.State =
                    PurchasableOfferData.ManagerState.WaitingInapPurchase;
                PurchaseTicketsContainer.UpdateTicket(ticket);
                OffersConfigureHelper.MetricOffer(ticket.ExternalData.PurchasableOfferData.OfferInfo, "purchase");
            }
            else
            {
                // Any other currency is bought by this manager itself, so it keeps ownership
                // through the request.
                ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
                ticket.ExternalData.PurchasableOfferData.State =
                    PurchasableOfferData.ManagerState.WaitingVirtualCurencyPurchase;
                PurchaseTicketsContainer.UpdateTicket(ticket);
            }
        }

        /// <summary>
        /// Ids of tickets whose exchange request was sent; nothing removes entries, so each ticket
        /// id is exchanged at most once while the app runs.
        /// </summary>
        private static List<string> ticketWaitingInapPurchase = new List<string>();

        private static void ProcessWaitingInapPurchase(PurchaseTicket ticket)
        {
            if (ticket.IsPurchasedAndValidated == false) return;
            if (ticketWaitingInapPurchase.Contains(ticket.TicketId)) return;

            CatalogItem itemForPurchase = ticket.ExternalData.PurchaserData.ItemForPurchase;
            if (itemForPurchase == null) return;

            // Moving to WaitingInapExchange before the request makes later passes fall through the
            // switch until the callback answers.
            ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
            ticket.ExternalData.PurchasableOfferData.State = PurchasableOfferData.ManagerState.WaitingInapExchange;
            PurchaseTicketsContainer.UpdateTicket(ticket);

            // Only success changes the ticket; on failure it stays in WaitingInapExchange under
            // this owner.
            Action<bool> callback = result =>
            {
                if (result)
                {
                    ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
                    ticket.ExternalData.PurchasableOfferData.State = PurchasableOfferData.ManagerState.Completed;
                    PurchaseTicketsContainer.UpdateTicket(ticket);
                }
            };


            PlayFabOffersCtrl.ExchangeOfferInapToItems(itemForPurchase,
                ticket.ExternalData.PurchasableOfferData.OfferInfo.Id, callback);

            ticketWaitingInapPurchase.Add(ticket.TicketId);
        }

        private static List<string> ticketWaitingVirtualCurencyPurchase = new List<string>();

        private static void ProcessWaitingVirtualCurencyPurchase(PurchaseTicket ticket)
        {
            // The state stays WaitingVirtualCurencyPurchase until the callback runs, so this id
            // check alone stops a repeat request on every frame.
            if (ticketWaitingVirtualCurencyPurchase.Contains(ticket.TicketId)) return;

            Action<bool> callback = result =>
            {
                if (result)
                {
                    ticket.CurrentOwner = PurchaseTicket.ProcessOwner.OffersPurchaseManager;
                    ticket.ExternalData.PurchasableOfferData.State = PurchasableOfferData.ManagerState.Completed;
                    PurchaseTicketsContainer.UpdateTicket(ticket);
                }
                else
                {
                    // FreeWithError makes the next coroutine pass close the ticket through
                    // FaileTicket.
                    ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;
                    PurchaseTicketsContainer.UpdateTicket(ticket);
                }
            };

            var offer = ticket.ExternalData.PurchasableOfferData.OfferInfo;
            PlayFabOffersCtrl.BuyOfferItemNoIap(offer.Id, callback);

            ticketWaitingVirtualCurencyPurchase.Add(ticket.TicketId);
        }


        private static string COROUTINE_NAME = "OffersPurchaserC";
    }
}
