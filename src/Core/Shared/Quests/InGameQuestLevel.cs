/*
 * One quest level: the targets needed to finish it and its rewards.
 */
namespace Core.Shared.Quests
{
    [System.Serializable]
    public class InGameQuestLevel
    {
        public InGameQuestLevelProgressStatus progressStatus;
        public InGameQuestReward[] reward;
    }
}
