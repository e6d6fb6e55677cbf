/*
 * Season record of strings; SeasonIndex converts id with Convert.ToInt32, giving 0 for a null id
 * and throwing FormatException on non-numeric text.
 */
using System;

namespace Core.PlayFab.Structures
{
    public class SeasonData
    {
        public string id;
        public string title;
        public string startDate;
        public string endDate;

        public int SeasonIndex => Convert.ToInt32(id);
    }
}
