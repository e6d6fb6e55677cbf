/*
 * Kill target that extends the simple integer target with a type string.
 */
namespace Core.Shared.Quests
{
    [System.Serializable]
    public class InGameKillsQuestProgress : SimpleInGameQuestProgress
    {
        public string type;
    }
}
