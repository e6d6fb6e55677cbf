/*
 * Optional quest conditions; level stays null when absent and is omitted when serialized.
 */
using Newtonsoft.Json;
using PlayFab.Json;

namespace Core.Shared.Quests
{
    [System.Serializable]
    public class InGameQuestConditions
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? level;
    }
}
