using System;

namespace UI.UGUI.Offers
{
    /// <summary>
    /// Cloud-script argument of buyUserOffer: the offer bought for in-game currency.
    /// </summary>
    [Serializable]
    public class ItemPacketFunctionParameter
    {
        public string offerId;

        public ItemPacketFunctionParameter(string offerId)
        {
            this.offerId = offerId;
        }
    }
}
