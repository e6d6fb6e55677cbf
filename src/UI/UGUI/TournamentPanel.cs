/*
 * Shows the current tournament's title, description, countdown to its start and the streamers
 * whose streams have not ended. SetTournament fills everything once, while Update refreshes only
 * the timer each frame from the static tournament, writing "Live!" once the start time has passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using UI;
using SolleTia.BackEnd;

namespace UI.UGUI {
    public class TournamentPanel : MonoBehaviour {

        public Text tetle;
        public Text description;
        public Text timer;
        public GameObject streamersGrid;
        public GameObject streamerPrefab;
        private string aboutUrl;


        void OnEnable() {
            if(PlayFabTitleNewsCtrl.tournament != null) SetTournament(PlayFabTitleNewsCtrl.tournament);
        }

        public void SetTournament(PlayFabTitleNewsCtrl.Tournament tournament) {
            tetle.text = tournament.title;
            description.text = tournament.description;
            // Kept for OnAboutBtn, which opens nothing when it is null or empty.
            aboutUrl = tournament.aboutUrl;

            TimeSpan timeLeft = tournament.startingDate - PlayFabCtrl.ServerTime;
            timer.text = timeLeft.TotalSeconds > 0 ? Core.Helpers.StringFormatHelper.TimeSpanForGay(timeLeft, false) : "Live!";

            // streamer
            UIExtensions.DestroyAllChilds(streamersGrid);
            foreach(PlayFabTitleNewsCtrl.Streamer streamer in tournament.streamers) {
                // Streamers whose end date is before server time are skipped; one ending exactly
                // now is still shown.
                if((streamer.endDate - PlayFabCtrl.ServerTime).TotalSeconds < 0) continue;
                GameObject unit = UIHelper.AddChild(streamersGrid, streamerPrefab);
                (unit.GetComponent<StreamerUIHandler>() as StreamerUIHandler).SetStreamer(streamer);
            }
            UIExtensions.SortChilds(streamersGrid);
        }

        void Update() {
            UpdateTimer();
        }

        void UpdateTimer() {
            // Without a tournament the timer keeps its last text.
            if(PlayFabTitleNewsCtrl.tournament == null) return;
            TimeSpan timeLeft = PlayFabTitleNewsCtrl.tournament.startingDate - PlayFabCtrl.ServerTime;
            timer.text = timeLeft.TotalSeconds > 0 ? Core.Helpers.StringFormatHelper.TimeSpanForGay(timeLeft, false) : "Live!";
        }

        public void OnAboutBtn() {
            if(string.IsNullOrEmpty(aboutUrl)) return;
            Application.OpenURL(aboutUrl);
        }

        public void OnClose() {
            gameObject.SetActive(false);
        }



    }

}
