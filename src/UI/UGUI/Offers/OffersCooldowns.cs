/*
 * Offer cooldown settings, stored as whole seconds in public int fields and exposed as TimeSpan
 * properties for time arithmetic.
 */
using System;

namespace UI.UGUI.Offers
{
    public class OffersCooldowns
    {
        public int commonCooldown;
        public int currencyCooldown;
        public int contentCooldown;

        public TimeSpan CommonCooldown
        {
            get
            {
                // Seconds only: a value of 90 becomes one minute thirty seconds.
                return new TimeSpan(0, 0, 0, commonCooldown);
            }
        }
        public TimeSpan CurrencyCooldown
        { 
            get
            {
                return new TimeSpan(0, 0, 0, currencyCooldown);
            }
        }
        public TimeSpan ContentCooldown
        {
            get
            {
                return new TimeSpan(0, 0, 0, contentCooldown);
            }
        }
    }
}
