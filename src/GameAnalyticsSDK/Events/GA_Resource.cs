namespace GameAnalyticsSDK.Events
{
	using GameAnalyticsSDK.Wrapper;

	/// <summary>
	/// Resources have two primary uses within GA. We call them Sink and Source. 
	/// Source describes a resourceId or array of resourceIds from which the player gains that resource.
	/// Sink describes a reourceId or array of resourceIds to which the player spends that resource.
	/// </summary>
	public static class GA_Resource
	{
		/// <summary>
		/// Pass-through to the wrapper. The amount is a float here, unlike the int amount of
		/// business events.
		/// </summary>
		public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
		}
	}
}
