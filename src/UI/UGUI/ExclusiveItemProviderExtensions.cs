
/*
 * Maps each exclusive item provider to the localization key that describes it, and returns an
 * empty string for any other provider.
 */
namespace UI.UGUI
{
	public static class ExclusiveItemProviderExtensions
	{
        public static string GetLocalizationDescription(this ExclusiveItemProvider item)
		{
			switch (item)
			{
			case ExclusiveItemProvider.DailyReward:
				return "daily_reward_unique_description";
			case ExclusiveItemProvider.LegendaryRank:
				return "playfab_item_info_legendary_hats";
			case ExclusiveItemProvider.Premium:
				return "playfab_item_info_premium_hats";
			default:
				return string.Empty;
			}
		}
	}
}
