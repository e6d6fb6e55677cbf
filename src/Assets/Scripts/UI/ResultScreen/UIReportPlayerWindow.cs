/*
 * Drives a modal window where the player reports or endorses another player. One of two
 * InitReportWindow overloads stores the target and mode, then InternalInitWindow rebuilds the
 * checkbox options for that mode. When the send button is pressed, the checked options are
 * counted. A human target is reported to the backend with that count. A bot target only gets a
 * local notification. The optional callback is told whether the window closed by sending (true) or
 * by tapping the background (false).
 */
using SolleTia.BackEnd;
using Shared.Models;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UIReportPlayerWindow : MonoBehaviour
	{
		[SerializeField]
		private Text titleLabel = null;
		[SerializeField]
		private Button sendButton = null;
		[SerializeField]
		private GameObject progressSpriteObject = null;
		[SerializeField]
		private LayoutGroup reportOptionsGrid = null;
		[SerializeField]
		private GameObject checkmarkOptionPrefab = null;

		/// <summary>
		/// True for a report, false for a like/endorsement. Picks the title, the option set and the
		/// bot notification text.
		/// </summary>
		private bool isReport;
		private string userName;
		/// <summary>
		/// Bot targets never reach the backend; they only get a notification.
		/// </summary>
		private bool isAIPlayer = false;
		private PlayFabFriendsCtrl.ReportType reportType;

		private System.Action<bool> closePanelCallback;
		/// <summary>
		/// Only read for bot targets. Null is treated the same as "already sent".
		/// </summary>
		private bool? reportOrLikeSended;

		/// <summary>
		/// A null user model is treated as a bot with an empty name.
		/// </summary>
		public void InitReportWindow(InGameUserModel inGameUserModel, bool isReport, PlayFabFriendsCtrl.ReportType type, bool? reportOrLikeSended, System.Action<bool> callback = null)
		{
            closePanelCallback = callback;
			this.isReport = isReport;
			this.reportOrLikeSended = reportOrLikeSended;
			this.reportType = type;

            if (inGameUserModel == null)
			{
				this.isAIPlayer = true;
				this.userName = string.Empty;
			}
			else
			{
				this.userName = inGameUserModel.UserName;
				this.isAIPlayer = inGameUserModel.IsBotByDefault;
			}
			this.InternalInitWindow();
		}

		/// <summary>
		/// This overload sets no callback and no sent flag, so the callback and flag from an
		/// earlier call on this window are kept.
		/// </summary>
		public void InitReportWindow(string userName, bool isReport, PlayFabFriendsCtrl.ReportType type)
		{
			this.isReport = isReport;
			this.reportType = type;
			this.userName = userName;
			this.isAIPlayer = false;
			this.InternalInitWindow();
		}

		private void InternalInitWindow()
		{
			// Moving the window to the last sibling draws it above the other UI under the same
			// parent.
			this.gameObject.SetActive(true);
			var rectTransform = this.GetComponent<RectTransform>();
			rectTransform?.SetAsLastSibling();

			this.sendButton.gameObject.SetActive(true);
			this.progressSpriteObject.SetActive(false);
			this.titleLabel.text = (this.isReport) ? Localization.Get("reports_window_report_title") : Localization.Get("reports_window_like_title");

			// Options from the previous opening are destroyed before the new set is built, so
			// options do not pile up across openings.
			UICheckMarkOption[] checkMarkOptions = this.gameObject.GetComponentsInChildren<UICheckMarkOption>();
			foreach (UICheckMarkOption option in checkMarkOptions)
			{
				Object.Destroy(option.gameObject);
			}
			// Chat reports always offer toxic and spam options, whatever isReport says.
			if (this.reportType == PlayFabFriendsCtrl.ReportType.ChatReport)
			{
				GameObject toxicCheckMarkObj = UITools.AddChild(this.reportOptionsGrid.gameObject, this.checkmarkOptionPrefab);
				UICheckMarkOption toxicCheckMarkOption = toxicCheckMarkObj.GetComponent<UICheckMarkOption>();
				toxicCheckMarkOption.InitWithTitle("reports_window_toxic_behaviour_report");
				GameObject spamCheckMarkObj = UITools.AddChild(this.reportOptionsGrid.gameObject, this.checkmarkOptionPrefab);
				UICheckMarkOption spamCheckMarkOption = spamCheckMarkObj.GetComponent<UICheckMarkOption>();
				spamCheckMarkOption.InitWithTitle("reports_window_spam_report");
			}
			else if (this.isReport)
			{
				GameObject afkCheckMarkObj = UITools.AddChild(this.reportOptionsGrid.gameObject, this.checkmarkOptionPrefab);
				UICheckMarkOption afkCheckMarkOption = afkCheckMarkObj.GetComponent<UICheckMarkOption>();
				afkCheckMarkOption.InitWithTitle("reports_window_afk_report");
				GameObject cheaterCheckMarkObj = UITools.AddChild(this.reportOptionsGrid.gameObject, this.checkmarkOptionPrefab);
				UICheckMarkOption cheaterCheckMarkOption = cheaterCheckMarkObj.GetComponent<UICheckMarkOption>();
				cheaterCheckMarkOption.InitWithTitle("reports_window_cheater_report");
				GameObject behaviourCheckMarkObj = UITools.AddChild(this.reportOptionsGrid.gameObject, this.checkmarkOptionPrefab);
				UICheckMarkOption behaviourCheckMarkOption = behaviourCheckMarkObj.GetComponent<UICheckMarkOption>();
				behaviourCheckMarkOption.InitWithTitle("reports_window_behaviour_report");
			}
			else
			{
				GameObject CheerCheckMarkObj = UITools.AddChild(this.reportOptionsGrid.gameObject, this.checkmarkOptionPrefab);
				UICheckMarkOption cheerCheckMarkOption = CheerCheckMarkObj.GetComponent<UICheckMarkOption>();
				cheerCheckMarkOption.InitWithTitle("reports_window_endorse_report");
			}
		}

		public void OnTapBackground()
		{
			this.gameObject.SetActive(false);
            closePanelCallback?.Invoke(false);
        }

		/// <summary>
		/// Only the number of checked boxes is sent, not which ones were checked.
		/// </summary>
		public void OnPressReportPlayerButton()
		{
			int numReports = 0;
			foreach (Transform checkBoxTransform in this.reportOptionsGrid.transform)
			{
				UICheckMarkOption checkOption = checkBoxTransform.gameObject.GetComponent<UICheckMarkOption>();
				if (checkOption != null && checkOption.IsChecked())
				{
					numReports++;
				}
			}
			// With nothing checked, the window stays open and shows a prompt.
			if (numReports == 0)
			{
				string message = "reports_window_no_selected_option_message";
                UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow(UILinkNotificationWindow.WindowType.Notification, Localization.Get(message), null);
				return;
			}

			// The window closes and reports success to the callback before any backend call is
			// made.
			this.gameObject.SetActive(false);
            closePanelCallback?.Invoke(true);

            if (isAIPlayer)
			{
				if (this.reportOrLikeSended.HasValue)
				{
					ShowReportOrLike(isReport, this.reportOrLikeSended.Value);
				}
				else
				{
					// With no sent flag, a bot is shown the "already reported/liked" message.
					ShowReportOrLike(isReport, true);
				}
			}
			else
			{
				// The report type sent is chosen from the current game state, not from the type
				// given at initialisation.
				PlayFabFriendsCtrl.ReportType type = (Core.Client.StatusManager.IsInGameState() || Core.Client.StatusManager.IsInFinishGameState()) ? PlayFabFriendsCtrl.ReportType.IngameReport : PlayFabFriendsCtrl.ReportType.ChatReport;
				PlayFabFriendsCtrl.ReportPlayer(this.userName, numReports, this.isReport, type);
			}
		}

		/// <summary>
		/// Routes to the report or like message; alreadySended picks between the "already sent" and
		/// "success" texts.
		/// </summary>
		private void ShowReportOrLike(bool report, bool alreadySended)
		{
			if (report)
				this.ShowSendReportForBotNotification(alreadySended);
			else
				this.ShowSendLikeForBotNotification(alreadySended);
		}

		private void ShowSendReportForBotNotification(bool reportSended)
		{
			string message = reportSended ? "playfab_error_player_already_reported" : "reports_send_success_message";
            UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow(UILinkNotificationWindow.WindowType.Notification, Localization.Get(message), null);
		}

		private void ShowSendLikeForBotNotification(bool likeSended)
		{
			string message = likeSended ? "playfab_error_player_already_liked" : "reports_like_send_success_message";
            UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow(UILinkNotificationWindow.WindowType.Notification, Localization.Get(message), null);
		}
	}
}
