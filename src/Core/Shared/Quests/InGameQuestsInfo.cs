/*
 * Player quest state read from PlayFab data: the active quests, timing values, the quest limit,
 * replacement costs and the change count. Deserialize parses a JSON string into this type with
 * PlayFabSimpleJson.
 */
using PlayFab.Json;

namespace Core.Shared.Quests
{
    public class InGameQuestsInfo
    {
        public InGameQuest[] quests;
        public double lastGivenTime;
        public int maxQuestsCount;
        public int questStartTime;
        public int delayBetweenQuests;
        public int[] replaceCost;
        public double lastChange;
        public int changeCount;

        public static InGameQuestsInfo Deserialize(string playFabData)
        {
            return PlayFabSimpleJson.DeserializeObject<InGameQuestsInfo>(playFabData, null);
        }
    }
}
