using System;

namespace UI.UGUI.Offers
{
    /// <summary>
    /// Cloud-script argument of showedUserOffersPassage: the offers the player was shown, and
    /// whether they were shown in the popup.
    /// </summary>
    [Serializable]
    public class ShowedOffersPassageParameter
    {
        public string[] offerIds;
        public bool popup;

        public ShowedOffersPassageParameter(string[] offerIds, bool popup)
        {
            this.offerIds = offerIds;
            this.popup = popup;
        }
    }
}
