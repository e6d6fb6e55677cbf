namespace GameAnalyticsSDK.Events
{
	using GameAnalyticsSDK.Wrapper;

public static class GA_Design
{
	/// <summary>
	/// Adds a design event optional event value
	/// </summary>
	/// <param name="eventName">The event name.</param>
	/// <param name="eventValue">The event value</param>
	public static void NewEvent(string eventName, float eventValue)
	{
		CreateNewEvent(eventName, eventValue);
	}

	/// <summary>
	/// Adds a design event without an optional event value
	/// </summary>
	/// <param name="eventName">The event name.</param>
	public static void NewEvent(string eventName)
	{
		CreateNewEvent(eventName, null);
	}

	/// <summary>
	/// Single funnel for design events: a null value selects the wrapper call that sends no value.
	/// </summary>
	private static void CreateNewEvent(string eventName, float? eventValue)
	{
		// A value of 0 is still sent as a value; only null omits it.
		if (eventValue != null)
		{
			GA_Wrapper.AddDesignEvent(eventName, (float)eventValue);
		}
		else
		{
			GA_Wrapper.AddDesignEvent(eventName);
		}
	}
}
}
