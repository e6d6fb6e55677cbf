/*
 * Targets a player must reach at one quest level, one for each counter kind in
 * InGameQuestProgress. Every target is optional, and null ones are left out of serialized JSON. A
 * progress counter should be set only when its target here is set, because IsFinished reads the
 * target whenever the counter is non-null.
 */
using Newtonsoft.Json;
using PlayFab.Json;

namespace Core.Shared.Quests
{
    [System.Serializable]
    public class InGameQuestLevelProgressStatus
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress wins;
        /// <summary>
        /// Unlike the other targets, kills uses the subtype that also carries a type string.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public InGameKillsQuestProgress kills;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress pickBonus;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress capturePoint;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress buildTower;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SimpleInGameQuestProgress buyReinforcements;
    }
}
