/*
 * Keeps the current PlayFab user's purchase tickets in memory and mirrors them to PlayerPrefs
 * under "PurchaseTickets" as a JSON list with one entry per user. OnLogIn saves and clears the
 * previous user, then loads the new user's entry, and each add, update or close rewrites the
 * stored entry at once. Saving skips oversized tickets and prunes the stored list by age and
 * count, while the in-memory list stays as it is until the next load. All changes are refused,
 * with an error logged, while no PlayFab id is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Newtonsoft.Json;
using UnityEngine;
using Debug = Core.Debug;

namespace Network.Purchases
{
	public static class PurchaseTicketsContainer
	{
		/// <summary>
		/// Tickets whose age in whole days exceeds this are dropped when saving: a ticket aged 7
		/// days 23 hours is kept, one aged 8 days is dropped.
		/// </summary>
		private const int TICKET_LIVE_TIME_IN_DAYS = 7;
		/// <summary>
		/// At most this many tickets per user are stored; the oldest are removed first.
		/// </summary>
		private const int TICKET_COUNT_FOR_ONE_USER = 3;
		/// <summary>
		/// A ticket whose JSON is longer than this many characters is left out of the save.
		/// </summary>
		private const int TICKET_SERIALIZE_MAX_LENGTH = 4000;
		
		[Serializable]
		private struct TicketsManagerData
		{
			public string PlayFabId;
			public List<PurchaseTicket> Tickets;
		}
		
		private static List<PurchaseTicket> tickets = new List<PurchaseTicket>();

		private static string currentPlayFabId;
		
		public static bool HasFreeTickets => HasTickets(PurchaseTicket.ProcessOwner.Free);

		public static void OnLogIn(string playFabId)
		{
			// Saves the previous user's tickets before switching; if the new user has no stored
			// entry, the list stays empty.
			OnLogOut();
			currentPlayFabId = playFabId;
			
			Load();
		}

		public static void OnLogOut()
		{
			if (!string.IsNullOrEmpty(currentPlayFabId))
			{
				Save();
			}
			
			currentPlayFabId = null;
			
			tickets.Clear();
		}

		public static bool AddTicket(PurchaseTicket ticket)
		{
			if (!CheckLogin())
				return false;

			// Tickets are matched by TicketId, so a ticket whose id is already present is
			// rejected.
			int indexOf = tickets.FindIndex(x=> x.TicketId == ticket.TicketId);
			if (indexOf < 0)
			{
				tickets.Add(ticket);
				Save();
				return true;
			}
			else
			{
				Debug.LogError("This ticket already Added!");
				return false;
			}
		}

		public static bool UpdateTicket(PurchaseTicket ticket)
		{
			if (!CheckLogin())
				return false;
			
			int indexOf = tickets.FindIndex(x=> x.TicketId == ticket.TicketId);
			if (indexOf >= 0)
			{
				tickets[indexOf] = ticket;
				Save();
				return true;
			}
			else
			{
				Debug.LogError("Can't update ticket. miss them!");
				return false;
			}
		}

		public static bool CloseTicket(PurchaseTicket ticket)
		{
			if (!CheckLogin())
				return false;
			
			int indexOf = tickets.FindIndex(x=> x.TicketId == ticket.TicketId);
			if (indexOf >= 0)
			{
				tickets.RemoveAt(indexOf);
				Save();
				return true;
			}
			else
			{
				Debug.LogError("Can't remove ticket. miss them!");
				return false;
			}
		}

		public static bool HasTickets()
		{
			return tickets != null && tickets.Count > 0;
		}
		
		public static bool HasTickets(PurchaseTicket.ProcessOwner processOwner)
		{
			return HasTickets() && tickets.FindIndex(t => t.CurrentOwner == processOwner) >= 0;
		}
		
		public static bool HasTickets(PurchaseTicket.TicketType type)
		{
			return HasTickets() && tickets.FindIndex(t => t.Type == type) >= 0;
		}
		
		public static PurchaseTicket? GeTicket(string ticketId)
		{
			int foundIndex = tickets.FindIndex(t => t.TicketId == ticketId);
			return foundIndex >= 0 ? tickets[foundIndex] : (PurchaseTicket?)null;//return null if not finded
		}
		
		public static List<PurchaseTicket> GeTickets(PurchaseTicket.TicketType ticketType)
		{
			// Returns new lists of struct copies, so callers may iterate them while the container
			// changes, and their edits need UpdateTicket.
			return new List<PurchaseTicket>(tickets.Where(t => t.Type == ticketType));
		}
		
		public static List<PurchaseTicket> GeTickets(PurchaseTicket.ProcessOwner processOwner)
		{
			return new List<PurchaseTicket>(tickets.Where(t => t.CurrentOwner == processOwner));
		}
		
		public static List<PurchaseTicket> GeTickets(PurchaseTicket.ProcessOwner[] processOwners)
		{
			return new List<PurchaseTicket>(tickets.Where(t => processOwners.Contains(t.CurrentOwner)));
		}
		
		private static void Save()
		{
			if (!CheckLogin())
			{
				return;
			}
			
			try
			{
				var itemDataForSave = GetDataForSave();

				// Other users' entries are kept; the current user's entry is replaced or appended.
				var savedList = GetUsersDate();
				int foundItemIndex = savedList.FindIndex(x => x.PlayFabId == currentPlayFabId);
				if (foundItemIndex >= 0)
				{
					//finded! change
					savedList[foundItemIndex] = itemDataForSave;
				}
				else
				{
					//not finded! add
					savedList.Add(itemDataForSave);
				}

				//clear for hasbig count && old items
				ValidateAndClearUserDate(savedList);

				string stringData = JsonConvert.SerializeObject(savedList);

				PlayerPrefs.SetString("PurchaseTickets", stringData);
				PlayerPrefs.Save();
			}
			catch (Exception e)
			{
				Debug.LogError($"Error when save tickets: {e}");
			}
		}

		private static TicketsManagerData GetDataForSave()
		{
			var dataForSave = new TicketsManagerData()
			{
				PlayFabId = currentPlayFabId,
				Tickets = new List<PurchaseTicket>()
			};

			foreach (var ticket in tickets)
			{
				try
				{
					//Some Validation
					var ticketSerialized = JsonConvert.SerializeObject(ticket);
					if (ticketSerialized.Length > TICKET_SERIALIZE_MAX_LENGTH)
					{
						Debug.LogError($"We has weri BIG_DIG_STRING! for ticket! length: {ticketSerialized.Length}");
						// The skipped ticket stays in memory but is not written.
						continue;
					}
					
					dataForSave.Tickets.Add(ticket);
				}
				catch (System.Exception e)
				{
					Debug.LogError($"Error when GetDataForSave: {e}");
				}
			}
			
			return dataForSave;
		}

		private static List<TicketsManagerData> GetUsersDate()
		{
			try
			{
				string itemsRowData = PlayerPrefs.GetString("PurchaseTickets", null);
				// A missing or unreadable value yields an empty list, so the next save writes only
				// the current user's data.
				var savedList = string.IsNullOrEmpty(itemsRowData) ? new List<TicketsManagerData>() : JsonConvert.DeserializeObject<List<TicketsManagerData>>(itemsRowData);
				return savedList;
			}
			catch (System.Exception e)
			{
				Debug.LogError($"Error when GetValidatedUsersDate: {e}");
			}

			return new List<TicketsManagerData>();
		}

		private static void ValidateAndClearUserDate(List<TicketsManagerData> savedList)
		{
			try
			{
				for (int i = 0; i < savedList.Count; i++)
				{
					//clear old
					for (int j = 0; j < savedList[i].Tickets.Count; j++)
					{
						// Days is the whole-day part of the age; j steps back after each removal
						// so the ticket shifted into place is not skipped.
						if ((DateTime.UtcNow - savedList[i].Tickets[j].CreationTime).Days > TICKET_LIVE_TIME_IN_DAYS)
						{
							savedList[i].Tickets.RemoveAt(j);
							j--;
						}
					}

					//clear for has big count
					while (savedList[i].Tickets.Count > TICKET_COUNT_FOR_ONE_USER)
					{
						// Finds the ticket with the largest age, meaning the earliest, and removes
						// it until the count fits; e.g. a user with 5 tickets loses the 2 oldest.
						int foundIndex = 0;
						var foundTimeSpan = DateTime.UtcNow - savedList[i].Tickets[0].CreationTime;
						for (int j = 1; j < savedList[i].Tickets.Count; j++)
						{
							var curTimeSpan = DateTime.UtcNow - savedList[i].Tickets[j].CreationTime;
							if (curTimeSpan > foundTimeSpan)
							{
								foundTimeSpan = curTimeSpan;
								foundIndex = j;
							}
						}
						
						//Remove old!
						savedList[i].Tickets.RemoveAt(foundIndex);
					}
					
					//if zero - remove!
					if (savedList[i].Tickets.Count <= 0)
					{
						// Users left with no tickets are removed, and i steps back the same way.
						savedList.RemoveAt(i);
						i--;
					}	
				}
					
			}
			catch (System.Exception e)
			{
				Debug.LogError($"Error when GetValidatedUsersDate: {e}");
			}
		}
		

		private static void Load()
		{
			if (!CheckLogin())
			{
				return;
			}
			
			try
			{
				string itemsRowData = PlayerPrefs.GetString("PurchaseTickets", null);
				var savedList =
					string.IsNullOrEmpty(itemsRowData)
						? new List<TicketsManagerData>()
						: JsonConvert.DeserializeObject<List<TicketsManagerData>>(itemsRowData);

				int foundItemIndex = savedList.FindIndex(x => x.PlayFabId == currentPlayFabId);

				if (foundItemIndex >= 0)
				{
					// Takes over the stored list itself; a failed parse leaves the list that
					// OnLogOut cleared.
					tickets = savedList[foundItemIndex].Tickets;
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError($"Error when load tickets: {e}");
			}
		}
		
		private static bool CheckLogin()
		{
			if (string.IsNullOrEmpty(currentPlayFabId))
			{
				Debug.LogError("Skip Ticket's operation for null PlayFabId!");
				return false;
			}
			
			return true;
		}
	}
}
