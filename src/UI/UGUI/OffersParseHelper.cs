/*
 * Typed reads from a PlayFab JsonObject that fall back to a default value. ArrGet tries the key as
 * a whole, then as a one-level dotted path. GetValueFromJsonByType then converts by T: bool,
 * string[], int, float and DateTime? have their own parsers, and any other type is cast directly.
 * Any exception during conversion is logged and the default is returned.
 */
using PlayFab.Json;
using System;
using System.Globalization;
using Core;

namespace UI.UGUI
{
    public static class OffersParseHelper
    {
        /// <summary>
        /// Extension method. A null object returns def.
        /// </summary>
        public static T ArrGet<T>(this JsonObject json, string key, T def = default)
        {
            if (json == null)
            {
                return def;
            }

            if (json.ContainsKey(key)) 
            { 
                return GetValueFromJsonByType(json, key, def);
            }

            // Only the first two segments are used. For "price.amount", the code reads
            // json["price"] as a JsonObject and then "amount"; in "a.b.c", the "c" is ignored.
            string[] arKeys = key.Split('.');
            if (arKeys.Length >= 2 && json.ContainsKey(arKeys[0]))
            {
                JsonObject jsonSecondKey = json[arKeys[0]] as JsonObject;
                if (jsonSecondKey != null)
                {
                    return GetValueFromJsonByType(jsonSecondKey, arKeys[1], def);
                }
            }

            return def;
        }

        private static T GetValueFromJsonByType<T>(JsonObject json, string key, T def = default)
        {
            try
            {
                if (!json.ContainsKey(key)) { return def; }
                // Each parser returns a boxed object that is unboxed to T. A mismatch throws and
                // ends in the catch.
                if (typeof(T) == typeof(bool)) { return (T)GetBool(json, key); }
                if (typeof(T) == typeof(string[])) { return (T)GetStringArray(json, key); }
                if (typeof(T) == typeof(int)) { return (T)GetInt(json, key); }
                if (typeof(T) == typeof(float)) { return (T)GetFloat(json, key); }
                if (typeof(T) == typeof(DateTime?)) { return (T)GetDateTime(json, key); }
                return (T)json[key];
            }
            catch (Exception e)
            {
                Debug.LogError("Error while json parse " + e.Message);
            }

            return def;
        }

        private static object GetBool(JsonObject json, string key)
        {
            // Strings are taken as-is, other values through ToString. "0" and "1" map to false and
            // true, and anything else goes to bool.Parse, which accepts true or false in any
            // letter case.
            string strValue = json[key] as string ?? json[key].ToString();
            if (strValue == "0" || strValue == "1")
            {
                return strValue == "1";
            }
            return bool.Parse(strValue);
        }

        private static object GetStringArray(JsonObject json, string key)
        {
            // A value that is not an array gives null and throws on Count, caught by the caller.
            // Elements that are not strings become null.
            JsonArray jsonArray = json[key] as JsonArray;
            string[] values = new string[jsonArray.Count];
            for (int i = 0; i < jsonArray.Count; i++)
            {
                string arrValue = jsonArray[i] as string;
                values[i] = arrValue;
            }

            return values;
        }

        private static object GetInt(JsonObject json, string key)
        {
            string strValue = json[key] as string ?? json[key].ToString();
            return int.Parse(strValue);
        }

        private static object GetFloat(JsonObject json, string key)
        {
            string strValue = json[key] as string ?? json[key].ToString();
            // Commas become dots and the invariant culture is used, so "1,5" and "1.5" both give
            // 1.5 on any device locale.
            return float.Parse(strValue.Replace(",", "."), CultureInfo.InvariantCulture);
        }

        private static object GetLong(JsonObject json, string key)
        {
            string strValue = json[key] as string ?? json[key].ToString();
            return long.Parse(strValue);
        }

        private static object GetDateTime(JsonObject json, string key)
        {
            object result = GetLong(json, key);
            // The stored long is treated as a millisecond count and converted to a nullable
            // DateTime.
            DateTime? convertedDataTime = PlayFabUtilities.ToDateTimeFromJavaMilliseconds((long)result);
            return convertedDataTime;
        }
    }
}
