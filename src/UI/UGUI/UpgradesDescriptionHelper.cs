/*
 * Builds display text for upgrade descriptions by localizing keys with Localization.Get and
 * filling their placeholders from space-separated numbers. CombineAdditionalDescriptions picks one
 * AdditionalDescription by index and pairs each localization key with the characteristic value at
 * the same position. It joins the results with newlines, and TranslateWithExtraParams does the
 * substitution for each pair.
 */
using System.Text;
using SolleTia.CharacterUpgrades.UI;
using System;
using System.Globalization;
using UnityEngine;

namespace UI.UGUI
{
    public static class UpgradesDescriptionHelper
    {
        /// <summary>
        /// Logs an error and returns an empty string for a null array or an out-of-range index. A
        /// key with no matching value is localized without substitution, so keys [a, b] with values
        /// ["5"] give a filled with 5, a newline, then plain b.
        /// </summary>
        public static string CombineAdditionalDescriptions(AdditionalDescription[] additionalDescriptions, int index)
        {
            string combineDescription = string.Empty;
            if (additionalDescriptions == null || additionalDescriptions.Length <= index || index < 0)
            {
                Debug.LogError("No description for index " + index);
                return combineDescription;
            }

            for (int i = 0; i < additionalDescriptions[index].additionalDescriptions.Length; i++)
            {
                string characteristicValue = additionalDescriptions[index].characteristicsValues.Length > i ? additionalDescriptions[index].characteristicsValues[i] : string.Empty;
                combineDescription += TranslateWithExtraParams(additionalDescriptions[index].additionalDescriptions[i], characteristicValue);
                if (i < additionalDescriptions[index].additionalDescriptions.Length - 1)
                {
                    combineDescription += "\n";
                }
            }
            return combineDescription;
        }
        /// <summary>
        /// All values are parsed as integers unless any one fails, in which case all are parsed as
        /// floats, so "2 1.5" becomes [2.0, 1.5].
        /// </summary>
        private static string TranslateWithExtraParams(string localizeString, string levelParameter)
        {
            if (string.IsNullOrEmpty(levelParameter))
            {
                return Localization.Get(localizeString, true);
            }
            string[] lvlParameterStrings = levelParameter.Split(' ');
            int[] levelParamInt = null;
            float[] levelParamFloat = null;
            bool isInt = true;
            try
            {
                levelParamInt = Array.ConvertAll(lvlParameterStrings, int.Parse);
            }
            catch (FormatException)
            {
                // float.Parse uses the invariant culture, so the decimal separator it accepts
                // does not depend on the device locale.
                levelParamFloat = Array.ConvertAll(lvlParameterStrings, s => float.Parse(s, CultureInfo.InvariantCulture));
                isInt = false;
            }
            string formattedString = Localization.Get(localizeString, true);
            StringBuilder resultString = new StringBuilder();
            int currentIndex = 0;
            // Each '%' becomes the next value followed by a percent sign, and each '#' becomes the
            // bare next value; both share one counter. With "+% damage, # range" and "10 3" the
            // result is "+10% damage, 3 range".
            foreach (var symbol in formattedString)
            {
                switch (symbol)
                {
                    case '%':
                        resultString.Append(string.Format("{0}%", isInt ? GetLevelIndex(levelParamInt, currentIndex) : GetLevelIndex(levelParamFloat, currentIndex)));
                        currentIndex++;
                        break;
                    case '#':
                        resultString.Append(isInt ? GetLevelIndex(levelParamInt, currentIndex) : GetLevelIndex(levelParamFloat, currentIndex));
                        currentIndex++;
                        break;
                    default:
                        resultString.Append(symbol);
                        break;
                }
            }
            return resultString.ToString();
        }

        /// <summary>
        /// Returns 0 for an empty array and the last element for an index past the end, so surplus
        /// placeholders repeat the last value; the float overload below does the same.
        /// </summary>
        private static int GetLevelIndex(int[] levels, int index)
        {
            if (levels.Length == 0)
            {
                return 0;
            }
            if (index >= levels.Length)
            {
                return levels[levels.Length - 1];
            }
            return levels[index];
        }

        private static float GetLevelIndex(float[] levels, int index)
        {
            if (levels.Length == 0)
            {
                return 0;
            }
            if (index >= levels.Length)
            {
                return levels[levels.Length - 1];
            }
            return levels[index];
        }
    }
}
