using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Static helpers over the premium expiry stored in user read-only data and over inventory
    /// items of the premium class.
    /// </summary>
    public class PlayFabPremiumCtrl
    {
        public const string CODE_PREMIUM_TIME = "premiumTime";
        public const string CODE_PREMIUM_ITEM_CLASS = "premium";

        public static Action onChange; //  триггер изменения данных пользователя;
        public static Action onBuy; //  при покупке премиум пропуска

        /// <summary>
        /// Проверить активен ли премиум статус у текущего игрока;
        /// </summary>
        /// <returns>True - If premium is active;</returns>
        public static bool UserHasPremium()
        {
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(CODE_PREMIUM_TIME))
                return false;

            // The stored value is epoch milliseconds as a string; long.Parse throws if it is not a
            // plain integer.
            var date = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(long.Parse(PlayFabUserInfoCtrl.userReadOnlyData[CODE_PREMIUM_TIME].Value));
            // An expiry equal to server time counts as not premium; only a strictly later expiry
            // is active.
            return (date - PlayFabCtrl.ServerTime).TotalSeconds > 0;
        }

        /// <summary>
        /// Время оставшееся до окончания премиум статуса;
        /// </summary>
        /// <returns>Исключаемые: -1 sec - значит премиум не активен</returns>
        public static TimeSpan GetUserPremiumTime()
        {
            if(!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(CODE_PREMIUM_TIME))
                return new TimeSpan(0,0,0, -1);
            
            var date = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(long.Parse(PlayFabUserInfoCtrl.userReadOnlyData[CODE_PREMIUM_TIME].Value));
            // Negative once the premium has expired, so callers must not treat any value other
            // than -1 s as active.
            return date - PlayFabCtrl.ServerTime;
        }

        /// <summary>
        /// Является ли предмет Premium предметом
        /// </summary>
        /// <param name="catalogItem"></param>
        /// <returns></returns>
        public static bool IsPremiumItem(CatalogItem catalogItem)
        {
            return catalogItem.ItemClass == CODE_PREMIUM_ITEM_CLASS;
        }

        /// <summary>
        /// Является ли предмет Premium предметом
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        public static bool IsPremiumItem(ItemInstance itemInstance)
        {
            return itemInstance.ItemClass == CODE_PREMIUM_ITEM_CLASS;
        }

        /// <summary>
        /// Найти и применить премиум предмет из инвентаря пользователя;
        /// В случаи если премиум предмег не находиться - то ничего не происходит;
        /// </summary>
        public static void FindAndApplyPremiums()
        {
            // Only the first matching item is activated per call; any further premium items stay
            // in the inventory until the next call.
            var premiumItems = PlayFabInventoryCtrl.GetItemsByClass(CODE_PREMIUM_ITEM_CLASS);
            if(premiumItems == null || premiumItems.Count <= 0)
                return;
            
            ApplyPremiumItem(premiumItems[0]);
        }
        
        /// <summary>
        /// Внутренний метод для запуска активации премиум предмета;
        ///  нет нужны вызывать его напрямую, для этого есть FindAndApplyPremiums
        /// </summary>
        /// <param name="item">ItemInstance of premium package</param>
        protected static void ApplyPremiumItem(ItemInstance item)
        {
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "activatePremium";
            // The cloud function identifies the item by instance id, so the exact instance found
            // in the inventory must be passed.
            request.FunctionParameter = new { instanceItemId = item.ItemInstanceId };
    
            Action<ExecuteCloudScriptResult> onSuccess = (result) => {
                try {
                    Action<bool> callBack = (infoResult) =>
                    {
                        onChange?.Invoke();
                        onBuy?.Invoke();

                    };
                    
                    // Chest info and user info are refreshed because activation changes
                    // server-side data; the events fire only after user info reloads, so listeners
                    // see the new premium time.
                    PlayFabChestsCtrl.UpdateChestContainersInfo();
                    PlayFabUserInfoCtrl.UpdateUserInfo(callBack);
                } catch (Exception e) {
                    Debug.LogError("Finish parse: " + result.FunctionResult + " || " + e);
                }
            };

            Action<PlayFabError> resque;
            resque = (error) => {
                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.ExecuteCloudScript (
                request,
                onSuccess,
                resque
            );
        }
    }
}
