/*
 * Redeems a coupon through PlayFab. RedeemCoupon sends packageName as the catalog version and
 * passes both callbacks straight to the client API.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

namespace SolleTia.BackEnd
{
    public class PlayFabRedeemCtrl
    {
        
        //RedeemCoupon
        public static void RedeemCoupon(string couponCode, string packageName, Action<RedeemCouponResult> logSuccess, Action<PlayFabError> logFailure)
        {
            var req = new RedeemCouponRequest
            {
                CatalogVersion = packageName,
                CouponCode = couponCode
            };
            PlayFabClientAPI.RedeemCoupon(req, logSuccess, logFailure);
        }
        
    }
}
