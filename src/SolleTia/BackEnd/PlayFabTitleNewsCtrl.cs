/*
 * Fetches up to 20 title news items from PlayFab, tracks which ones the player has read in
 * PlayerPrefs, and parses tournament and streamer entries out of title data. UpdateTitleNews
 * replaces the static news list and then raises onNewsUpdated, while HasUnreadedNews reloads and
 * SetNewsAsReaded rewrites a 20-slot read list kept alongside it, both skipping items titled as
 * tournament notices. When a component instance starts it subscribes to title data updates, and
 * each update re-parses the tournament and streamer JSON from the entry whose bundlId equals the
 * running app's identifier. All state is static, so every instance shares it.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabTitleNewsCtrl : MonoBehaviour
    {
		public const string TAG_TOURNAMENT = "TourneyNotification";
		public const string TAG_STREAM_NOTIFICATIONS = "StreamNotifications";


		public static Action onNewsUpdated;

		public static List<TitleNewsItem> titleNews = new List<TitleNewsItem>();
		protected static List<string> readedNews = new List<string>();
		public static List<Streamer> streamers = new List<Streamer>();
		public static Tournament tournament;

		public static void UpdateTitleNews(Action<bool> callBack = null)
		{
			GetTitleNewsRequest request = new GetTitleNewsRequest { Count = 20 };
			// On success the callback gets true before onNewsUpdated listeners run; on error it
			// gets false and titleNews keeps its previous contents.
			PlayFabClientAPI.GetTitleNews(request, 
				result =>
				{
					titleNews = result.News;
					callBack?.Invoke(true);
					onNewsUpdated?.Invoke();
				},
				error =>
				{
					PlayFabErrorCtrl.onError(error);
					callBack?.Invoke(false);
                });
		}

		private void Start()
		{
			// Parsing only happens through this subscription, so tournament and streamers stay
			// empty until title data arrives after Start.
			PlayFabTitleDataCtrl.onTitleDataUpdated += OnTitleDataUpdated;
		}

        private void OnTitleDataUpdated()
        {
			// Each key is parsed only if present; an absent key leaves the previous tournament or
			// streamers values untouched.
			if (PlayFabTitleDataCtrl.TitleData.ContainsKey(TAG_TOURNAMENT))
			{
				ParceTournamentNews();
			}

			if (PlayFabTitleDataCtrl.TitleData.ContainsKey(TAG_STREAM_NOTIFICATIONS))
            {
				ParceStreamers();
			}
		}

        //вернёт true если есть непрочитанные новости
        public static bool HasUnreadedNews()
		{
			UpdateReadedNews();
			foreach (TitleNewsItem news in titleNews)
			{
				// Tournament-titled items never count as unread, matching SetNewsAsReaded, which
				// never stores them.
				if(news.Title == TAG_TOURNAMENT) continue;
				if (!readedNews.Contains(news.NewsId))
					return true;
			}
			return false;
		}

		protected static void UpdateReadedNews()
		{
            readedNews.Clear();
            // Always yields exactly 20 entries, one per PlayerPrefs slot, in slot order.
            for (int i=0; i< 20; i++)
            {
				readedNews.Add(PlayerPrefs.GetString("RNews-" + i, string.Empty));
            }
		}

		public static void SetNewsAsReaded()
		{
			List<string> newNews = new List<string>();
			for (int i=0;i< titleNews.Count; i++)
			{
				if (titleNews[i].Title == TAG_TOURNAMENT) continue;
				newNews.Add(titleNews[i].NewsId);
			}
			// New ids go in front, so older ones fall off the end: 3 new ids plus 20 stored gives
			// 23, trimmed back to 20 by dropping the last 3.
			readedNews.InsertRange(0, newNews);
            if (readedNews.Count> 20)
                readedNews.RemoveRange(20, readedNews.Count- 20);
            SaveReadedNews();
		}

		protected static void SaveReadedNews()
        {
			// Writes the first 20 entries to slots RNews-0 to RNews-19, so readedNews must hold at
			// least 20 entries, as it does after UpdateReadedNews.
			for (int i = 0; i < 20; i++)
				PlayerPrefs.SetString("RNews-" + i, readedNews[i]);
			PlayerPrefs.Save();
		}


		public class Streamer
		{
			public string name;
			public string url;

			public DateTime endDate;
		}

		public class Tournament
        {
			public DateTime startingDate;
			public DateTime endDate;

			public string mutchTitle;
			public string title;
			public string description;
			public string aboutUrl;

			public List<Streamer> streamers = new List<Streamer>();
        }

		public static bool HasSomeValidStream()
		{
			if (streamers == null || streamers.Count<=0) return false;
			foreach (Streamer stream in streamers)
            {
				if (stream == null) continue;
				// A stream is valid while its end is strictly after server time; an end one second
				// past ServerTime gives 1 > 0 and returns true.
				TimeSpan timeLeft = stream.endDate - PlayFabCtrl.ServerTime;
				if (timeLeft.TotalSeconds > 0)
					return true;
            }
			return false;
		}

		protected static void ParceStreamers()
		{
			try
			{
				// Cleared first, so an exception partway leaves only the streamers added before
				// it.
				streamers.Clear();
				string dataStr = PlayFabTitleDataCtrl.TitleData[TAG_STREAM_NOTIFICATIONS];
				List<object> streamerBundles = JsonWrapper.DeserializeObject<List<object>>(dataStr);
				// Only the first entry whose bundlId matches is used; the break after its
				// streamers stops the search.
				foreach (object entiry in streamerBundles)
				{
					var jsonAttr = entiry as JsonObject;
					if (!jsonAttr.ContainsKey("bundlId") || (jsonAttr["bundlId"] as string) != Application.identifier)
						continue;

					if (!jsonAttr.ContainsKey("streamers"))
						continue;

					var streamersArr = jsonAttr["streamers"] as JsonArray;
					if (streamersArr == null) continue;

					foreach (object obj in streamersArr)
					{
						var streamer = new Streamer();
						var streamObj = obj as JsonObject;
						long endTicks;
						// If end is not a numeric string, TryParse leaves endTicks at 0.
						long.TryParse(streamObj["end"] as string, out endTicks);
						streamer.endDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(endTicks);

						streamer.name = streamObj["name"] as string;
						streamer.url = streamObj["url"] as string;
						streamers.Add(streamer);
					}
					break;
				}
			}
			catch(Exception ex)
			{
				Debug.LogError("ParceStreamers: " + ex);
			}
		}

		protected static void ParceTournamentNews()
		{
            try
			{
				// Cleared first so an exception leaves no tournament; the built one is only
				// published at the end.
				tournament = null;
				Tournament tourney = null;
				string dataStr = PlayFabTitleDataCtrl.TitleData[TAG_TOURNAMENT];
				List<object> tourneyList = JsonWrapper.DeserializeObject<List<object>>(dataStr);
				foreach (object entiry in tourneyList)
				{
					var jsonAttr = entiry as JsonObject;
					if (!jsonAttr.ContainsKey("bundlId") || (jsonAttr["bundlId"] as string) != Application.identifier)
						continue;

					tourney = new Tournament();

					long startTicks;
					long.TryParse(jsonAttr["start"] as string, out startTicks);
					long endTicks;
					long.TryParse(jsonAttr["end"] as string, out endTicks);
					tourney.startingDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(startTicks);
					tourney.endDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(endTicks);
					tourney.mutchTitle = jsonAttr["mTitle"] as string;
					tourney.title = jsonAttr["title"] as string;
					tourney.description = jsonAttr["desc"] as string;
					tourney.aboutUrl = jsonAttr["aboutUrl"] as string;


					var streamers = jsonAttr["streamers"] as JsonArray;
					// Without a streamer array the search moves on, but tourney still holds this
					// entry unless a later matching entry replaces it.
					if (streamers == null) continue;

					foreach (object obj in streamers)
                    {
						var streamer = new Streamer();
						var streamObj = obj as JsonObject;
						endTicks = 0;
						long.TryParse(streamObj["end"] as string, out endTicks);
						streamer.endDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(endTicks);

						streamer.name = streamObj["name"] as string;
						streamer.url = streamObj["url"] as string;
						tourney.streamers.Add(streamer);
					}

					break; //Берём первый матч из списка. сейчас он нам нужен. Не знаю зачем нам больше.
				}
				// If no entry matched, tournament stays null.
				tournament = tourney;
			}
			catch (Exception ex)
            {
				Debug.LogError("ParceTournamentNews: " + ex);
			}
		}
    }
}
