/*
 * Builds checkbox options for reporting or endorsing a player and sends how many were ticked.
 * InitReportWindow stores the target and mode, clears old options, and adds toxic and spam options
 * for chat reports, three options for other reports, or one endorse option when isReport is false.
 * On send, an empty selection is refused; otherwise the window hides and reports the player with
 * the count of checked options, not which ones were checked.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using ReportType = SolleTia.BackEnd.PlayFabFriendsCtrl.ReportType;
using UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class ReportPlayerWindow : MonoBehaviour
{
    private bool isReport;
    private string userName;
    private ReportType reportType;

    public Text titleLabel;
    public Button sendButton;
    public GameObject progressSpriteObject;
    public GameObject reportOptionsContainer;
    public GameObject checkmarkOptionPrefab;

    public void InitReportWindow(string username, bool isReport, ReportType type)
    {
        sendButton.gameObject.SetActive(true);
        progressSpriteObject.SetActive(false);

        this.isReport = isReport;
        this.userName = username;
        this.reportType = type;

        titleLabel.text = this.isReport ? Localization.Get("reports_window_report_title") : Localization.Get("reports_window_like_title");

        List<Transform> childs = reportOptionsContainer.GetChildList();
        // Unity's Destroy takes effect at the end of the frame, so old options vanish before the
        // next frame renders.
        foreach (Transform child in childs)
            GameObject.Destroy(child.gameObject);

        // For chat reports the isReport flag does not change the options offered.
        if (reportType == ReportType.ChatReport)
        {
            GameObject toxic = UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab);
            toxic.GetComponent<CheckMarkOption>().InitWithTitle("reports_window_toxic_behaviour_report");

            GameObject spam = UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab);
            spam.GetComponent<CheckMarkOption>().InitWithTitle("reports_window_spam_report");
        }
        else
        {
            if (this.isReport)
            {
                GameObject idle = UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab);
                idle.GetComponent<CheckMarkOption>().InitWithTitle("reports_window_afk_report");


                GameObject cheaters = UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab);
                cheaters.GetComponent<CheckMarkOption>().InitWithTitle("reports_window_cheater_report");

                GameObject destroying = UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab);
                destroying.GetComponent<CheckMarkOption>().InitWithTitle("reports_window_behaviour_report");
            }
            else
            {
                GameObject destroying = UIHelper.AddChild(reportOptionsContainer, checkmarkOptionPrefab);
                destroying.GetComponent<CheckMarkOption>().InitWithTitle("reports_window_endorse_report");
            }
        }
    }

    #region UIEvents

    public void OnTapBackground()
    {
        gameObject.SetActive(false);
    }

    public void OnPressReportPlayerButton()
    {
        int checkedOptions = 0;
        List<Transform> optionContainerChilds = reportOptionsContainer.GetChildList();
        foreach (Transform child in optionContainerChilds)
        {

            CheckMarkOption option = child.gameObject.GetComponent<CheckMarkOption>();
            // Children without a CheckMarkOption are skipped rather than counted.
            if (option != null && option.IsChecked())
            {
                checkedOptions++;
            }
        }

        if (checkedOptions == 0)
        {
            NotificationViewManager.ShowInfoWindow(Localization.Get("reports_window_no_selected_option_message"));

            return;
        }

        // Hidden before the backend call, and the call passes no callback, so no result is shown
        // to the player.
        gameObject.SetActive(false);

        // The type sent comes from the current client state, in game or on the finish screen
        // giving IngameReport and anything else ChatReport, not from the type given to
        // InitReportWindow.
        ReportType type = (Core.Client.StatusManager.IsInGameState() || Core.Client.StatusManager.IsInFinishGameState()) ? ReportType.IngameReport : ReportType.ChatReport;

        PlayFabFriendsCtrl.ReportPlayer(userName, checkedOptions, isReport, type, null);
    }

    #endregion
}
