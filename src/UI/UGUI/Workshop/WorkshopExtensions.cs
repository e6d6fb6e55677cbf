/*
 * Extension helpers for the workshop UI. They order item handlers in the hierarchy, turn
 * WorkshopHandlerState and WorkshopShowOption values into yes/no checks, and enable, disable or
 * price WorkShopButtonsInfo entries by state. The button helpers skip null entries in the array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI.Workshop
{
	public static class WorkshopExtensions
	{
		/// <summary>
		/// Inactive children are included. A null root or fewer than two handlers leaves the order
		/// unchanged; otherwise each handler's sibling index becomes its position in the sorted
		/// list.
		/// </summary>
		public static void SortWorkshopUIHandlers(this GameObject root)
		{
			WorkshopItemUIHandler[] workshopItemUIHandlers = root?.GetComponentsInChildren<WorkshopItemUIHandler>(true);
			if (workshopItemUIHandlers == null || workshopItemUIHandlers.Length <= 1)
			{
				return;
			}

			List<WorkshopItemUIHandler> list = new List<WorkshopItemUIHandler>(workshopItemUIHandlers);
			list.Sort(WorkshopItemHandlersComparer);
			for (var iOrder = 0; iOrder < list.Count; iOrder++)
			{
				list[iOrder].transform.SetSiblingIndex(iOrder);
			}
		}

		/// <summary>
		/// Content-locked handlers sort after all others. Within each group, handlers are ordered
		/// by ordinal comparison of Id, so "B" precedes "a".
		/// </summary>
		private static int WorkshopItemHandlersComparer(WorkshopItemUIHandler char1, WorkshopItemUIHandler char2)
		{
			if (char1.State == WorkshopHandlerState.ContentLocked && char2.State == WorkshopHandlerState.ContentLocked)
			{
				return string.CompareOrdinal(char1.Id, char2.Id);
			}

			if (char1.State == WorkshopHandlerState.ContentLocked)
			{
				return 1;
			}

			if (char2.State == WorkshopHandlerState.ContentLocked)
			{
				return -1;
			}

			return string.CompareOrdinal(char1.Id, char2.Id);
		}

		/// <summary>
		/// True for every state except Hide, SlotLocked and ContentLocked.
		/// </summary>
		public static bool IsContentUnlocked(this WorkshopHandlerState state)
		{
			return state != WorkshopHandlerState.Hide && 
			       state != WorkshopHandlerState.SlotLocked &&
			       !(state == WorkshopHandlerState.ContentLocked);
		}

		public static bool IsContentLocked(this WorkshopHandlerState state)
		{
			return state == WorkshopHandlerState.ContentLocked;
		}

		/// <summary>
		/// Unlike IsContentUnlocked, this lets content-locked items still get a graphic; only Hide
		/// and SlotLocked do not.
		/// </summary>
		public static bool NeedGraphic(this WorkshopHandlerState state)
		{
			return state != WorkshopHandlerState.Hide &&
			       !(state == WorkshopHandlerState.SlotLocked);
		}

		/// <summary>
		/// Timer and price apply only to InProduction, ReadyForProduction and InProductionReady.
		/// </summary>
		public static bool NeedTimerAndPrice(this WorkshopHandlerState state)
		{
			return state == WorkshopHandlerState.InProduction ||
			       state == WorkshopHandlerState.ReadyForProduction ||
			       state == WorkshopHandlerState.InProductionReady;
		}

		public static bool InProduction(this WorkshopHandlerState state)
		{
			return state == WorkshopHandlerState.InProduction;
		}

		public static bool InProductionReady(this WorkshopHandlerState state)
		{
			return state == WorkshopHandlerState.InProductionReady;
		}

		public static bool Produced(this WorkshopHandlerState state)
		{
			return state == WorkshopHandlerState.Produced;
		}

		public static bool IsChipsOption(this WorkshopShowOption option)
		{
			return option == WorkshopShowOption.Chips;
		}

		public static bool IsResourcesOption(this WorkshopShowOption option)
		{
			return option == WorkshopShowOption.Resources;
		}

		/// <summary>
		/// Enables every button whose HandlerState matches and leaves the others as they are.
		/// Calling DisableAllButtons first gives a set where only the matching buttons are enabled.
		/// </summary>
		public static void EnableButtonForState(this WorkShopButtonsInfo[] buttonsInfo, WorkshopHandlerState handlerState)
		{
			foreach (WorkShopButtonsInfo buttonInfo in buttonsInfo)
			{
				if (buttonInfo != null && buttonInfo.HandlerState == handlerState)
				{
					buttonInfo.EnableButton(true);
				}
			}
		}

		public static void DisableAllButtons(this WorkShopButtonsInfo[] buttonsInfo)
		{
			foreach (WorkShopButtonsInfo buttonInfo in buttonsInfo)
			{
				if (buttonInfo == null)
				{
					continue;
				}

				buttonInfo.EnableButton(false);
			}
		}

		/// <summary>
		/// Sets the price only on the first matching button, unlike EnableButtonForState, which
		/// enables all matches.
		/// </summary>
		public static void SetPriceForState(this WorkShopButtonsInfo[] buttonsInfo, WorkshopHandlerState handlerState, string currency, int price)
		{
			foreach (WorkShopButtonsInfo buttonInfo in buttonsInfo)
			{
				if (buttonInfo != null && buttonInfo.HandlerState == handlerState)
				{
					buttonInfo.SetPrice(currency, price);
					break;
				}
			}
		}
	}
}
