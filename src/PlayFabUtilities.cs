using PlayFab.Json;
using System;
using System.Text.RegularExpressions;
using UI.UGUI;
using UnityEngine;

public class PlayFabUtilities
{
    protected const string SEPARATOR_VISIBLE = ":";
    /// <summary>
    /// The same colon made fully transparent (alpha 00), so a pulsing separator keeps its width and
    /// the digits do not shift.
    /// </summary>
    protected const string SEPARATOR_INVISIBLE = "<color=#FFFFFF00>:</color>";
    
    /// <summary>
    /// The Unix epoch in UTC ticks, the base for JavaScript millisecond timestamps.
    /// </summary>
    private static readonly long DatetimeMinTimeTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

    /// <summary>
    /// Converts a DateTime (in local time) to JavaScript MS (in UTC)
    /// </summary>
    /// <returns>The milliseconds since the unix epoch.</returns>
    public static long ToJavaScriptMilliseconds(DateTime dt)
    {
        // ToUniversalTime treats an Unspecified kind as local time. Integer division drops
        // sub-millisecond ticks: 1970-01-01 00:00:01.5 UTC gives 1500.
        return (dt.ToUniversalTime().Ticks - DatetimeMinTimeTicks) / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// Converts JavScript MS (in UTC) to DateTime (in UTC)
    /// </summary>
    /// <returns>The converted time</returns>
    public static DateTime ToDateTimeFromJavaMilliseconds(long ms)
    {
        // The result has DateTimeKind.Unspecified although the value is UTC. Example: 86400000
        // gives 1970-01-02 00:00.
        return new DateTime(1970, 1, 1) + new TimeSpan(ms * TimeSpan.TicksPerMillisecond);
    }
    
    /// <summary>
    /// Converts JavScript MS (in UTC) to DateTime (in UTC)
    /// </summary>
    /// <returns>The converted time</returns>
    public static DateTime ToDateTimeFromJavaMilliseconds(string javaMsString)
    {
        long ms = 0;
        // Null or non-numeric input returns the current UTC time instead of throwing.
        if (long.TryParse(javaMsString, out ms))
        {
            return new DateTime(1970, 1, 1) +
                   new TimeSpan(ms*TimeSpan.TicksPerMillisecond);
        }
        return DateTime.UtcNow;
    }

    public static string TimeSpanToString(TimeSpan span, bool timerMode = false, bool pulsation = false)
    {
        // Negative spans are shown by their absolute length.
        if (span.Ticks < 0)
        {
            span = -span;
        }
        // больше суток
        if (span.TotalDays > 1)
        {
            // Adding 0.05 rounds up spans just short of a whole day: 1.96 days gives 2, while 1.5
            // days gives 1.
            var res = (float) span.TotalDays + 0.05f;
            return $"{Mathf.FloorToInt(res)} {Localization.Get("common_days_short", true)}";
        }
        // With pulsation the colon is hidden on odd seconds, so it blinks once per second.
        var dots = !pulsation || span.Seconds % 2 == 0 ? SEPARATOR_VISIBLE : SEPARATOR_INVISIBLE;
        if (span.TotalHours >= 1)
        {
            // Outside timer mode, whole hours are shown as hours only and the seconds are ignored.
            if (span.Minutes == 0 && !timerMode)
            {
                return $"{Mathf.FloorToInt((float) span.TotalHours)} {Localization.Get("common_hour", true)}";
            }
            // Example: 1 h 5 min 3 s gives 1:05:03.
            return $"{Mathf.FloorToInt((float) span.TotalHours)}{dots}{span.Minutes:00}{dots}{span.Seconds:00}";
        }
        // Minutes are not padded: 125 seconds gives 2:05.
        return $"{span.Minutes}{dots}{span.Seconds:00}";
    }

    public static string GetDaysFromTimeSpan(TimeSpan span)
    {
        // Whole days are floored and followed by a trailing space. Under one day the result is an
        // empty string.
        if (span.TotalDays >= 1)
        {
            return $"{Mathf.FloorToInt((float) span.TotalDays)} {Localization.Get("common_days_short", true)} ";
        }
        return string.Empty;
    }

    /// <summary>
    /// Вычисление кол-ва дней между двумя датами.
    /// Данный способ вычислеия берется из библиотеки Joda-Time (как используется на сервере)
    /// Он выглядит чуть-чуть дурацки, но делайте так, сохранятся совместимость с серверным.
    /// </summary>
    /// <param name="first">Первая дата</param>
    /// <param name="second">Вторая дата</param>
    /// <returns>Кол-во дней, разница между датами, если результат меньше нуля - даты промежутка идут в обратном порядке</returns>
    public static int DaysBetween(DateTime first, DateTime second)
    {
        // Time of day is dropped, so 23:59 to 00:01 the next day counts as 1 day.
        var one = new DateTime(first.Year, first.Month, first.Day);
        var two = new DateTime(second.Year, second.Month, second.Day);
        return (int) (two - one).TotalDays;
    }

    public static string ClearOutName(string nameValue)
    {
        try
        {
            // Removes all whitespace, then the listed punctuation: " Bob Smith! " becomes
            // "BobSmith".
            string clearedOut = Regex.Replace(nameValue.Trim(), @"\s+", String.Empty);
            clearedOut = Regex.Replace(clearedOut, @"[:!@#$%^&*()}{|"":?><\[\]\;'/.,~]", String.Empty);
            return clearedOut;
        }
        catch (Exception trim)
        {
            // Any failure, including null input throwing in Trim, is logged and the input is
            // returned as given.
            Debug.LogError(trim);
        }

        return nameValue;
    }

    /// <summary>
    /// Depth-first search returning the value of the first matching key. A null result means either
    /// no match or a key whose value is null.
    /// </summary>
    public static object FindJsonObject(string jsonAsString, string key)
    {
        var jsonObj = JsonWrapper.DeserializeObject<JsonObject>(jsonAsString);
        return FindJsonObject(jsonObj, key);
    }

    /// <summary>
    /// Only objects and arrays are searched; strings, numbers and other values yield null.
    /// </summary>
    public static object FindJsonObject(object jsonSome, string key)
    {
        if (jsonSome == null)
        {
            return null;
        }
        else if (jsonSome is JsonObject)
        {
            var result = FindJsonObject(jsonSome as JsonObject, key);
            if (result != null)
            {
                return result;
            }
        }
        else if (jsonSome is JsonArray)
        {
            var array = jsonSome as JsonArray;
            foreach (var item in array)
            {
                var result = FindJsonObject(item, key);
                if (result != null)
                {
                    return result;
                }
            }
        }
        return null;
    }

    public static object FindJsonObject(JsonObject jsonObject, string key)
    {
        if (jsonObject == null)
        {
            return null;
        }
        // Direct keys are checked before nested ones, then children in order, so a match inside an
        // earlier child wins over one in a later child.
        if (jsonObject.ContainsKey(key))
        {
            return jsonObject[key];
        }
        for (int i = 0; i < jsonObject.Count; i++)
        {
            var result = FindJsonObject(jsonObject[i], key);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }
}
