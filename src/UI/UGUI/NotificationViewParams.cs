/*
 * Carries what a NotificationViewHandler needs to present one window, with static factories for
 * each kind of window. DefaultInfoViewParams builds the base values. Every other factory calls it
 * or OldInfoViewParams and then overwrites only the type, the animation flag or the prefab path,
 * so a change to a base factory reaches every window built on it.
 */
namespace UI.UGUI
{
	public class NotificationViewParams
	{
		/// <summary>
		/// True unless a factory turns it off. ShowWindowSimple relies on this initialiser because
		/// it sets only the resource path.
		/// </summary>
		public bool animated = true;
		/// <summary>
		/// Resources path loaded by NotificationViewManager; a path that fails to load makes the
		/// manager log an error and return null.
		/// </summary>
		public string windowResourceName;

		/// <summary>
		/// Every factory sets it to an empty string.
		/// </summary>
		public string title;
		public string text;
		public string okButtonText;
		public NotificationViewType type;
		public NotificationViewCallback callback;
		/// <summary>
		/// Every factory leaves it false.
		/// </summary>
		public bool closeByTapBackground;
		
		/// <summary>
		/// Base factory: info type, empty title, animated, and okButtonText null unless buttonText
		/// is given.
		/// </summary>
		public static NotificationViewParams DefaultInfoViewParams(string text, NotificationViewCallback callback = null, string buttonText = null)
		{
			return new NotificationViewParams
			{
				windowResourceName = NotificationViewManager.DEFAULT_NOTIFICATION_VIEW_PREFAB_RESOURCE,
				title = string.Empty,
				text = text,
				okButtonText = buttonText,
				type = NotificationViewType.InfoNotificationView,
				animated = true,
				closeByTapBackground = false,
				callback = callback
			};
		}

		/// <summary>
		/// The Warning, Error and Action variants change only the type. They inherit the default
		/// prefab and animation and cannot set a button text.
		/// </summary>
		public static NotificationViewParams DefaultWarningViewParams(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams result = DefaultInfoViewParams(text, callback);
			result.type = NotificationViewType.WarningNotificationView;
			return result;
		}

		public static NotificationViewParams DefaultErrorViewParams(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams result = DefaultInfoViewParams(text, callback);
			result.type = NotificationViewType.ErrorNotificationView;
			return result;
		}

		public static NotificationViewParams DefaultActionViewParams(string text, NotificationViewCallback callback)
		{
			NotificationViewParams result = DefaultInfoViewParams(text, callback);
			result.type = NotificationViewType.YesNoActionView;
			return result;
		}

		/// <summary>
		/// Switches to the old prefab without animation; every custom-window factory below builds
		/// on this one.
		/// </summary>
		public static NotificationViewParams OldInfoViewParams(string text, NotificationViewCallback callback = null, string buttonText = null)
		{
			NotificationViewParams result = DefaultInfoViewParams(text, callback, buttonText);
			result.animated = false;
			result.windowResourceName = NotificationViewManager.OLD_NOTIFICATION_VIEW_PREFAB_RESOURCE;
			return result;
		}
		
		public static NotificationViewParams OldWarningViewParams(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.type = NotificationViewType.WarningNotificationView;
			return result;
		}

		public static NotificationViewParams OldErrorViewParams(string text, NotificationViewCallback callback = null)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.type = NotificationViewType.ErrorNotificationView;
			return result;
		}

		public static NotificationViewParams OldActionViewParams(string text, NotificationViewCallback callback)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.type = NotificationViewType.YesNoActionView;
			return result;
		}

		
		/// <summary>
		/// Custom windows keep the old non-animated settings and replace the prefab path. Guest
		/// logout and equipment check become yes/no views and the old-version window becomes a
		/// warning, while link redirect and money unlock keep the info type.
		/// </summary>
		public static NotificationViewParams GuestOnlyLogoutViewParams(string text, NotificationViewCallback callback)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.windowResourceName = NotificationViewManager.GUEST_ONLY_LOGOUT_VIEW_PREFAB_RESOURCE;
			result.type = NotificationViewType.YesNoActionView;
			return result;
		}
		
		/// <summary>
		/// The only custom factory that forwards a button text; the others leave okButtonText null.
		/// </summary>
		public static NotificationViewParams RedirectToLinkSettingsViewParams(string text, NotificationViewCallback callback, string buttonText = null)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback, buttonText);
			result.windowResourceName = NotificationViewManager.REDIRECT_LINK_SETTINGS_VIEW_PREFAB_RESOURCE;
			return result;
		}

		public static NotificationViewParams MoneyUnlockWarningViewParams(string text, NotificationViewCallback callback)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.windowResourceName = NotificationViewManager.MONEY_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE;
			return result;
		}

		public static NotificationViewParams CheckEquipmentViewParams(string text, NotificationViewCallback callback)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.windowResourceName = NotificationViewManager.CHECK_EQUIPMENT_VIEW_PREFAB_RESOURCE;
			result.type = NotificationViewType.YesNoActionView;
			return result;
		}

		public static NotificationViewParams OldVersionViewParams(string text, NotificationViewCallback callback)
		{
			NotificationViewParams result = OldInfoViewParams(text, callback);
			result.windowResourceName = NotificationViewManager.OLD_VERSION_VIEW_PREFAB_RESOURCE;
			result.type = NotificationViewType.WarningNotificationView;
			return result;
		}
	}
}
