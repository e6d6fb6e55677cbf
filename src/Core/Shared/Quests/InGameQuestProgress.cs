/*
 * The player's current count for each quest counter kind. A null counter means the quest does not
 * track it: IsFinished skips it, and NullValueHandling.Ignore leaves it out of serialized JSON.
 */
using Newtonsoft.Json;
using PlayFab.Json;

namespace Core.Shared.Quests
{
    public class InGameQuestProgress
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? wins;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? kills;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? pickBonus;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? capturePoint;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? buildTower;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? buyReinforcements;
    }
}
