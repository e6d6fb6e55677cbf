/*
 * Holds the cloud script revision that GetNewCharacter pins its ExecuteCloudScript request to, and
 * formats a cloud script result's log entries into one string.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using Core.PlayFab;
using PlayFab.Json;
using Core;

namespace SolleTia.BackEnd
{
    public static class PlayFabCloudScriptsCtrl
    {

        public const int LastCloudRevision = 782;

        public const int NewAdsRevision = 760;

        /// <summary>
        /// Returns an empty string when there are no logs. Otherwise it appends each non-null entry
        /// as "&lt;Level&gt; Message || Data" after a header, with no separator between entries.
        /// </summary>
        public static string ParceResultLogs(ExecuteCloudScriptResult result)
        {
            if (result == null || result.Logs == null || result.Logs.Count <= 0)
                return string.Empty;

            string log = "LOG:\n";
            foreach (var item in result.Logs)
            {
                if (item == null) continue;
                log += "<" + item.Level + "> " + item.Message + " || " + item.Data;
            }
            return log;
        }
    }
}
