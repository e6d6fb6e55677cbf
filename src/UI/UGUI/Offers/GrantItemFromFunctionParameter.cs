using System;

namespace UI.UGUI.Offers
{
    /// <summary>
    /// Cloud-script argument of buyedUserOfferByIAPEvent: the bought in-app item and the offer it
    /// is exchanged for.
    /// </summary>
    [Serializable]
    public class GrantItemFromFunctionParameter
    {
        public string itemId;
        public string offerId;

        public GrantItemFromFunctionParameter(string itemId, string offerId)
        {
            this.itemId = itemId;
            this.offerId = offerId;
        }
    }
}
