/*
 * Maps each ad type to the text, the analytics name and the reward amount shown for it, reading
 * the amounts from static values of AdsCtrl. The three switches cover the same types, except that
 * only the analytics and reward switches handle PostCombatAds. Types a switch does not handle give
 * an empty string or zero.
 */
using SolleTia.BackEnd;
using UI.ResultScreen;
using UI.UGUI;
using System.Linq;
using static SolleTia.BackEnd.AdsCtrl;

namespace UI.UGUI
{
	public static class AdsHelper
	{
		/// <summary>
		/// Free currency ads show the localized label with the amount on a new line. Speed-up ads
		/// show a minutes line first, then the label. The daily and premium labels serve as format
		/// strings that take the value.
		/// </summary>
		public static string GetCommonAdsDescription(AdsType adsType)
		{
			switch (adsType)
			{
				case AdsType.GetSoftCurrencyAds:
					string condition = Localization.Get("change_name_tab_price_free");
					return condition + string.Format("\n{0}", FreeSoftCurrencyAmount);

				case AdsType.GetHardCurrencyAds:
					condition = Localization.Get("change_name_tab_price_free");
					return condition + string.Format("\n{0}", FreeHardCurrencyAmount);

				case AdsType.DailyRewardAds:
					condition = Localization.Get("advertisement_increase_reward_by");
					// The bonus is stored as a fraction, so 0.25 shows as 25.
					return string.Format(condition, DailyRewardsBonusPercent * 100f);

				case AdsType.ChestSpeedUpAds:
					condition = Localization.Get("advertisement_reduce");
					return string.Format("- {0} {1}\n", ChestOpenSpeedUpTime, Localization.Get("common_minute_small")) + condition;

				case AdsType.UpgradeSpeedUpAds:
					condition = Localization.Get("advertisement_reduce");
					return string.Format("- {0} {1}\n", UpgradesSpeedUpTime, Localization.Get("common_minute_small")) + condition;

				case AdsType.PremiumProlongAds:
					condition = Localization.Get("premium_extend_by_minutes");
					return string.Format(condition, PremiumProlongTime);

				case AdsType.WorkshopSpeedUpAds:
					condition = Localization.Get("advertisement_reduce");
					return string.Format("- {0} {1}\n", WorkshopSpeedUpTime, Localization.Get("common_minute_small")) + condition;

				case AdsType.QuestAddProgressAds:
					condition = Localization.Get("advertisement_add_progress");
					return condition;

				default:
					return string.Empty;
			}
		}

		public static string GetTypeAdsMetrica(AdsType adsType)
		{
			switch (adsType)
			{
				case AdsType.GetSoftCurrencyAds:
					return "soft_currency";
				case AdsType.GetHardCurrencyAds:
					return "hard_currency";
				case AdsType.DailyRewardAds:
					return "daily_reward";
				case AdsType.ChestSpeedUpAds:
					return "chest_speed_up";
				case AdsType.UpgradeSpeedUpAds:
					return "upgrade_speed_up";
				case AdsType.PremiumProlongAds:
					return "premium_prolong";
				case AdsType.WorkshopSpeedUpAds:
					return "workshop_speed_up";
				case AdsType.QuestAddProgressAds:
					return "quest_add_progress";
				case AdsType.PostCombatAds:
					return "post_combat";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns the number the reward is built from: a currency amount, minutes, or a percentage
		/// for fractional bonuses.
		/// </summary>
		public static int GetRewardCount(AdsType adsType, string questId = null)
		{
			switch (adsType)
			{
				case AdsType.GetSoftCurrencyAds:
					return FreeSoftCurrencyAmount;

				case AdsType.GetHardCurrencyAds:
					return FreeHardCurrencyAmount;

				case AdsType.DailyRewardAds:
					return (int)(DailyRewardsBonusPercent * 100f);

				case AdsType.ChestSpeedUpAds:
					return ChestOpenSpeedUpTime;

				case AdsType.UpgradeSpeedUpAds:
					return UpgradesSpeedUpTime;

				case AdsType.PremiumProlongAds:
					return PremiumProlongTime;

				case AdsType.WorkshopSpeedUpAds:
					return WorkshopSpeedUpTime;

				case AdsType.PostCombatAds:
					return FinishGameInfoContainer.Bonuses.AdvertisementDetails;

				case AdsType.QuestAddProgressAds:
					// The boost list is indexed by the quest's level, so level 2 with a value of
					// 0.3 gives 30. Without a boost list the result is 50.
					var percs = QuestRewardBoostPercent;
					// questId must match an in-game quest, because First throws when none does.
					var quest = PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.First(q => q.id == questId);
					if(percs != null && quest != null)
						return (int)(percs[quest.level]*100f);
					return 50;

				default:
					return 0;
			}
		}
	}
}
