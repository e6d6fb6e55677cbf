/*
 * Formats TimeSpan values for display. There are fixed clock strings, a variant that splits off
 * whole days with a localized suffix, and a compact form that lists a limited number of unit parts
 * with localized unit keys. The clock forms pad each part through IntOfTimeToString.
 */
using UI.UGUI;
using System;

namespace Core.Helpers
{
    public static class StringFormatHelper
    {
        public static string TimeSpanToString(TimeSpan span)
        {
            // Hours come from TotalHours, so they are not capped at 23: 26 h 5 m 3 s gives
            // "26:05:03".
            return $"{IntOfTimeToString((int)span.TotalHours)}:{IntOfTimeToString(span.Minutes)}:{IntOfTimeToString(span.Seconds)}";
        }

        public static string IntOfTimeToString(int value)
        {
            // Pads 0 to 9 to two digits, so 7 gives "07"; 10 and above are written unchanged.
            return (value < 10) ? $"0{value}" : value.ToString();
        }

        public static string TimeSpanToStringWithDays(TimeSpan span)
        {
            // Whole days are taken out of TotalHours and h keeps the rest. For example, 26.5 hours
            // gives days 1 and h 2, so the result is the day prefix followed by "02:30:00". With
            // no whole day the prefix is empty.
            int days = (int)(span.TotalHours / 24);
            int h = (int)(span.TotalHours - 24 * days);
            return string.Format("{0}{1}:{2}:{3}", new object[] { (days > 0) ? $"{days} {Localization.Get("common_days_short", true)} " : string.Empty, IntOfTimeToString(h), IntOfTimeToString(span.Minutes), IntOfTimeToString(span.Seconds) });
        }

        public static string TimeSpanForGay(this TimeSpan span, bool showZerows = false, uint maxPartsCount = 2)
        {
            // A unit is written if it is nonzero, or if it is zero but an earlier unit was written
            // and showZerows is set; writing stops after maxPartsCount units. With the defaults, 1
            // day 0 h 5 m 7 s gives the day and minute parts; with showZerows it gives the day and
            // hour parts. Each part ends in a space, and a zero span gives an empty string.
            bool isFirstPartShowed = false;
            int partsShowedCount = 0;
            string spanForShow = string.Empty;
            int days = (int)(span.TotalHours / 24);
            int h = (int)(span.TotalHours - 24 * days);
            if ((days > 0 || (isFirstPartShowed && showZerows)) && partsShowedCount < maxPartsCount)
            {
                spanForShow += $"{days}{Localization.Get("common_days_small", true)} ";
                isFirstPartShowed = true;
                partsShowedCount++;
            }

            if ((h > 0 || (isFirstPartShowed && showZerows)) && partsShowedCount < maxPartsCount)
            {
                spanForShow += $"{h}{Localization.Get("common_hour_small", true)} ";
                isFirstPartShowed = true;
                partsShowedCount++;
            }

            if ((span.Minutes > 0 || (isFirstPartShowed && showZerows)) && partsShowedCount < maxPartsCount)
            {
                spanForShow += $"{span.Minutes}{Localization.Get("common_minute_small", true)} ";
                isFirstPartShowed = true;
                partsShowedCount++;
            }

            if ((span.Seconds > 0 || (isFirstPartShowed && showZerows)) && partsShowedCount < maxPartsCount)
            {
                spanForShow += $"{span.Seconds}{Localization.Get("common_second_small", true)} ";
                isFirstPartShowed = true;
                partsShowedCount++;
            }

            return spanForShow;
        }
    }
}
