/*
 * Opens modal notification windows through static calls. Most Show methods build a
 * NotificationViewParams with one of its factories and pass it to
 * ShowNotificationWindowWithParameters. The premium, upgrade and insufficient-funds methods
 * instead load their prefab themselves and instantiate it under the scene instance's
 * notificationsPanel. The parameter path loads the prefab named in the parameters and attaches it
 * to the matching-UI canvas when that is enabled, or to notificationsPanel otherwise. It then
 * initialises the window's NotificationViewHandler, records it in a static list, wires its
 * onCloseHandler to CloseNotification and shows it. A scene instance must have run Awake before
 * windows can open, unless notifications are redirected to the other canvas.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UI.UGUI.Workshop;
using UnityEngine;

namespace UI.UGUI
{
	public class NotificationViewManager : MonoBehaviour
	{
		#region Constants

		/// <summary>
		/// Base prefab for the Default* parameter factories. The Old* factories use the next path
		/// and turn off animation, and the custom windows that go through parameters start from the
		/// Old settings and swap only the resource path.
		/// </summary>
		public const string DEFAULT_NOTIFICATION_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/NotificationViews/DefaultNotificationWindow";
		public const string OLD_NOTIFICATION_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/NotificationViews/OldNotificationWindow";

		/// <summary>
		/// Custom window prefabs. The ones opened through NotificationViewParams are tracked only
		/// if the prefab carries a NotificationViewHandler. The premium, upgrade and
		/// insufficient-funds prefabs are instantiated directly by their own methods.
		/// </summary>
		public const string GUEST_ONLY_LOGOUT_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/GuestOnlyLogoutWindow";
		public const string REDIRECT_LINK_SETTINGS_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/RedirectToLinkSettingsWindow";
		public const string INSUFFICIENT_FUNDS_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/InsufficientFundsWindow";
		public const string CHECK_EQUIPMENT_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/EquipmentWarningWindow";
		public const string PREMIUM_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/PremiumUnlockWarningWindow";
		public const string PREMIUM_UNLOCK_WARNING_VIEW_FOR_SLOTS_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/PremiumUnlockWarningWindowForSlots";
		public const string PREMIUM_UNLOCK_WORKSHOP_SLOTS_WARNING_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/PremiumUnlockWorkshopSlots";
		public const string UPGRADE_WARNING_CONFLICT_WINDOW_RESOURCE = "UGUI/WindowManagement/CustomViews/UpgradeConflictWarningWindow";

		public const string MONEY_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/RedirectShopMoneyWindow";

		public const string OLD_VERSION_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/OldVersionWarningWindow";

		public const string PREFAB_RESOURCE_PURCHASE_RESULT_WINDOW = "UGUI/WindowManagement/CustomViews/PurchaseResultWindow";

		#endregion

		#region Unity Inspector Variables

		/// <summary>
		/// Default parent for windows. The direct-instantiation methods always use it; the
		/// parameter path uses it only when the matching-UI canvas is not enabled.
		/// </summary>
		[SerializeField] protected GameObject notificationsPanel;

		#endregion

		#region Private Static Variables

		/// <summary>
		/// Handlers opened through ShowNotificationWindowWithParameters that are not closed yet.
		/// The list is static, so it outlives any single manager instance, and CloseNotification
		/// only destroys handlers found in it.
		/// </summary>
		protected static List<NotificationViewHandler> notificationViewList = new List<NotificationViewHandler>();
		/// <summary>
		/// Set by Awake and cleared by OnDestroy; IsInitialized checks it before any window opens.
		/// </summary>
		protected static NotificationViewManager Instance;

		#endregion

		#region Native Methods

		[UsedImplicitly]
		private void Awake()
		{
			Instance = this;
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			Instance = null;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// The Old* variants use the non-animated old prefab. The callback travels inside the
		/// parameters to the handler's InitializeWithParameters.
		/// </summary>
		public static void ShowOldInfoWindow(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams parameters = NotificationViewParams.OldInfoViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowOldErrorWindow(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams parameters = NotificationViewParams.OldErrorViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowOldActionWindow(string text, NotificationViewCallback callback)
		{
			NotificationViewParams parameters = NotificationViewParams.OldActionViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowInfoWindow(string text, GameObject customParent = null, NotificationViewCallback callback = null)
		{
			NotificationViewParams parameters = NotificationViewParams.DefaultInfoViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowErrorWindow(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams parameters = NotificationViewParams.DefaultErrorViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowActionWindow(string text, NotificationViewCallback callback)
		{
			NotificationViewParams parameters = NotificationViewParams.DefaultActionViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		/// <summary>
		/// The text comes from the localization key rather than from a parameter; the window is a
		/// yes/no view on the guest-only logout prefab.
		/// </summary>
		public static void ShowGuestLogoutActionWindow(NotificationViewCallback callback)
		{
			string text = Localization.Get("linked_accounts_device_id_only_logout");
			NotificationViewParams parameters = NotificationViewParams.GuestOnlyLogoutViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowRedirectToLinkSettingsWindow(string text, NotificationViewCallback callback, string buttonText = null)
		{
			NotificationViewParams parameters = NotificationViewParams.RedirectToLinkSettingsViewParams(text, callback, buttonText);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void MoneyUnlockWarningWindow(string text, NotificationViewCallback callback)
		{
			NotificationViewParams parameters = NotificationViewParams.MoneyUnlockWarningViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		/// <summary>
		/// These windows skip the parameter path: they are not added to notificationViewList,
		/// ignore the redirected canvas and always go under notificationsPanel. InitWithItemId runs
		/// before ShowWindow receives the buy callback.
		/// </summary>
		public static void ShowPremiumUnlockWarningWindow(string itemId, OnTapBuyPressed onBuyCallback)
		{
			if (!IsInitialized())
			{
				return;
			}

			GameObject prefab = Resources.Load<GameObject>(PREMIUM_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE);
			GameObject warningWindowObject = Instantiate(prefab, Instance.notificationsPanel.transform, false);

			warningWindowObject.GetComponent<PremiumUnlockWarningPanel>().InitWithItemId(itemId);
			warningWindowObject.GetComponent<PremiumUnlockWarningPanel>().ShowWindow(onBuyCallback);
		}

		public static void ShowPremiumWarningWindowForSlots()
		{
			if (!IsInitialized())
			{
				return;
			}

			GameObject prefab = Resources.Load<GameObject>(PREMIUM_UNLOCK_WARNING_VIEW_FOR_SLOTS_PREFAB_RESOURCE);
			Instantiate(prefab, Instance.notificationsPanel.transform, false);
		}

		public static void ShowPremiumWarningForWorkshopSlots(WorkshopWarningOption workshopWarningOption)
		{
			if (!IsInitialized())
			{
				return;
			}

			GameObject prefab = Resources.Load<GameObject>(PREMIUM_UNLOCK_WORKSHOP_SLOTS_WARNING_PREFAB_RESOURCE);
			GameObject warningWindowObject = Instantiate(prefab, Instance.notificationsPanel.transform, false);

			warningWindowObject.GetComponent<PremiumWorkshopSlotsWarningWindow>().ShowWindow(workshopWarningOption);
		}

		public static void ShowPremiumUpgradeWarningWindow(string itemId, string newItemId)
		{
			if (!IsInitialized())
			{
				return;
			}

			GameObject prefab = Resources.Load<GameObject>(UPGRADE_WARNING_CONFLICT_WINDOW_RESOURCE);
			GameObject warningWindowObject = Instantiate(prefab, Instance.notificationsPanel.transform, false);

			warningWindowObject.GetComponent<UpgradeWarningConflictWindow>().SetItemInfo(itemId, newItemId);

			warningWindowObject.GetComponent<UpgradeWarningConflictWindow>().ShowWindow();
		}

		/// <summary>
		/// necessaryFundsCount and the window type (Money by default) go to the window. The
		/// transfer action and the custom text may be null.
		/// </summary>
		public static void ShowInsufficientFundsWindow(
			int necessaryFundsCount,
			InsufficientFundsWindowType type = InsufficientFundsWindowType.Money,
			Action onClickTransferButton = null,
			string customText = null)
		{
			if (!IsInitialized())
			{
				return;
			}

			GameObject prefab = Resources.Load<GameObject>(INSUFFICIENT_FUNDS_VIEW_PREFAB_RESOURCE);
			GameObject warningWindowObject = Instantiate(prefab, Instance.notificationsPanel.transform, false);

			warningWindowObject.GetComponent<InsufficientFundsWindow>().ShowWindow(type, necessaryFundsCount, onClickTransferButton, customText);
		}

		public static void ShowEquipmentWarningWindow(string text, NotificationViewCallback callback)
		{
			NotificationViewParams parameters = NotificationViewParams.CheckEquipmentViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

		public static void ShowOldVersionWarningWindow(string text, NotificationViewCallback callback)
		{
			NotificationViewParams parameters = NotificationViewParams.OldVersionViewParams(text, callback);
			ShowNotificationWindowWithParameters(parameters);
		}

        /// <summary>
        /// Opens any prefab by resource path with otherwise default parameters. animated stays true
        /// from the field initialiser, text, title and callback stay null, and type takes its enum
        /// default.
        /// </summary>
        public static GameObject ShowWindowSimple(string windowName)
        {
            return ShowNotificationWindowWithParameters(new NotificationViewParams
            {
                windowResourceName = windowName
            });
        }

		public static GameObject ShowNotificationWindowWithParameters(NotificationViewParams parameters)
		{
			if (!IsInitialized())
			{
				return null;
			}

			// A missing or misnamed resource logs an error and returns null, so the result may be
			// null.
			GameObject prefab = Resources.Load<GameObject>(parameters.windowResourceName);
			if (prefab == null)
			{
				Debug.LogError("Can't load prefab resource for NotificationViewManager!");
				return null;
			}

			// When the matching-UI canvas is enabled, the window goes to its custom parent even if
			// no manager instance exists; IsInitialized lets that case through.
			GameObject parent = MatchingUIController.ParentCanvasEnabled
				? MatchingUIController.CustomNotificationsParent
				: Instance == null ? null : Instance.notificationsPanel;
			if (parent == null)
			{
				Debug.LogError("Target notifications panel is null!");
				return null;
			}

			// Parameters are applied before Show so the handler presents the configured text and
			// type. An object without a NotificationViewHandler is still returned, but it is
			// neither tracked nor shown here, so CloseNotification cannot remove it.
			GameObject presentedObject = UIHelper.AddChild(parent, prefab);
			NotificationViewHandler presentedObjectHandler = presentedObject.GetComponent<NotificationViewHandler>();
			if (presentedObjectHandler != null)
			{
				presentedObjectHandler.InitializeWithParameters(parameters);
				presentedObjectHandler.onCloseHandler += CloseNotification;

				notificationViewList.Add(presentedObjectHandler);

				presentedObject.SetStretchAnchors();
				presentedObjectHandler.Show();
			}

			return presentedObject;
		}

		/// <summary>
		/// Handlers that are unknown or already closed are ignored, so a second close of the same
		/// handler does nothing.
		/// </summary>
		public static void CloseNotification(NotificationViewHandler handler)
		{
			if (!IsInitialized())
			{
				return;
			}

			if (notificationViewList.Contains(handler))
			{
				notificationViewList.Remove(handler);
				Destroy(handler.gameObject);
			}
		}

		/// <summary>
		/// Returns true when an instance exists, or when none exists but windows are redirected to
		/// the matching-UI canvas. Otherwise it logs an error and returns false.
		/// </summary>
		private static bool IsInitialized()
		{
			if (Instance == null)
			{
				if (MatchingUIController.ParentCanvasEnabled)
				{
					Debug.Log("Notification was redirected on another canvas.");
					return true;
				}

				Debug.LogError("Notification View Manager isn't initialized!");
				return false;
			}

			return true;
		}

		#endregion
	}
}
