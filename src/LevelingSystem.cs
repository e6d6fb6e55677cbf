/*
 * Holds the shared list of level experience values, filled from the "LevelsExperience" title-data
 * entry, which is a JSON list of numeric strings. If the title data or the key is missing, the
 * list is left unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using PlayFab.Json;
using SolleTia.BackEnd;
using Debug = UnityEngine.Debug;

public static class LevelingSystem
{
    [Header("You can edit EX for levels on PlayFab")]
    static List<int> levels = new List<int>();
    public static List<int> Levels
    {
        get { return levels; }
    }

    public static void UpdateLevels()
    {
        try
        {
            if (PlayFabTitleDataCtrl.TitleData == null) { return; }
            if (!PlayFabTitleDataCtrl.TitleData.ContainsKey("LevelsExperience")) { return; }
            var arr = JsonWrapper.DeserializeObject<List<string>>(PlayFabTitleDataCtrl.TitleData["LevelsExperience"]);
            // The list is cleared only after deserialization succeeds, so bad JSON keeps the old
            // list. A bad number partway through leaves the list partly filled, and the error is
            // only logged.
            levels.Clear();
            foreach (var item in arr)
            {
                levels.Add(int.Parse(item));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("UpdateLevels: " + e);
        }
    }
}
