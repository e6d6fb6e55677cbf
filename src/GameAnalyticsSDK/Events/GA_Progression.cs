namespace GameAnalyticsSDK.Events
{
	using GameAnalyticsSDK.Wrapper;

	/// <summary>
	/// This class contains all progression events of the SDK
	/// </summary>
	public static class GA_Progression
	{
		/// <summary>
		/// Adds a progression event ProgressionStatus01">Progression01
		/// </summary>
		/// <param name="progressionStatus">Progression start/complete/fail</param>
		/// <param name="progression01">"World number"</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			// The unused levels 02 and 03 go to the wrapper as null.
			CreateEvent(progressionStatus, progression01, null, null, null);
		}

		/// <summary>
		/// Adds a progression event ProgressionStatus01">Progression01:Progression02
		/// </summary>
		/// <param name="progressionStatus">Progression start/complete/fail</param>
		/// <param name="progression01">"World number"</param>
		/// <param name="progression02">"Level number"</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			// The unused level 03 goes to the wrapper as null.
			CreateEvent(progressionStatus, progression01, progression02, null, null);
		}

		/// <summary>
		/// Adds a progression event ProgressionStatus01">Progression01:Progression02:Progression03
		/// </summary>
		/// <param name="progressionStatus">Progression start/complete/fail</param>
		/// <param name="progression01">"World number"</param>
		/// <param name="progression02">"Level number"</param>
		/// <param name="progression03">Optional - further levels</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			// No score is sent with this overload.
			CreateEvent(progressionStatus, progression01, progression02, progression03, null);
		}

		/// <summary>
		/// Adds a progression event ProgressionStatus01">Progression01:Score
		/// </summary>
		/// <param name="progressionStatus">Progression start/complete/fail</param>
		/// <param name="progression01">"World number"</param>
		/// <param name="score">Score</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			// The score is attached directly to level 01, and levels 02 and 03 are null.
			CreateEvent(progressionStatus, progression01, null, null, score);
		}

		/// <summary>
		/// Adds a progression event ProgressionStatus01">Progression01:Progression02:Score
		/// </summary>
		/// <param name="progressionStatus">Progression start/complete/fail</param>
		/// <param name="progression01">"World number"</param>
		/// <param name="progression02">"Level number"</param>
		/// <param name="score">Score</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			// The score is attached with level 03 left null.
			CreateEvent(progressionStatus, progression01, progression02, null, score);
		}

		/// <summary>
		/// Adds a progression event ProgressionStatus01">Progression01:Progression02:Progression03:Score
		/// </summary>
		/// <param name="progressionStatus">Progression start/complete/fail</param>
		/// <param name="progression01">"World number"</param>
		/// <param name="progression02">"Level number"</param>
		/// <param name="progression03">Optional - further levels</param>
		/// <param name="score">Score</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			// Every level is filled, and the score is sent as well.
			CreateEvent(progressionStatus, progression01, progression02, progression03, score);
		}

		/// <summary>
		/// All overloads end here, and only the score decides which wrapper call is used.
		/// </summary>
		private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
		{
			// A score of 0 is still sent with the score; only a null score takes the plain call.
			if (score != null)
			{
				GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, (int)score);
			}
			else
			{
				GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
			}
		}
	}
}
