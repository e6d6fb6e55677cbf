/*
 * Rebuilds the list of title news entries from PlayFabTitleNewsCtrl.titleNews each time the object
 * is enabled, and then marks the news as read.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using Object = UnityEngine.Object;


namespace UI.UGUI
{
    public class TitleNewsPanel : MonoBehaviour
    {
        public GameObject nesContainer;
        public GameObject newsPrefab;

        protected List<TitleNewsUnit> newsUnits = new List<TitleNewsUnit>();


        private void OnEnable()
        {
            ShowNews();
        }

        private void ShowNews()
        {
            // Entries from the previous opening are destroyed and the list is cleared, so entries
            // never pile up across openings.
            foreach (TitleNewsUnit newsUnit in newsUnits)
            {
                Object.Destroy(newsUnit.gameObject);
            }
            
            newsUnits.Clear();
            
            foreach (TitleNewsItem titleNewsItem in PlayFabTitleNewsCtrl.titleNews)
            {
                // Items titled TourneyNotification are left out of the list, but the read marking
                // below still runs after them.
                if(titleNewsItem.Title == "TourneyNotification") continue;
                
                GameObject newsContainer = UIHelper.AddChild( nesContainer, newsPrefab);
                TitleNewsUnit newsUnit = newsContainer.GetComponent<TitleNewsUnit>();
                newsUnits.Add(newsUnit);
                newsUnit.SetNews( titleNewsItem.Title, titleNewsItem.Body);
            }
            
            PlayFabTitleNewsCtrl.SetNewsAsReaded();
        }
    }
}
