/*
 * Single integer target that a quest progress counter must reach or exceed.
 */
namespace Core.Shared.Quests
{
    [System.Serializable]
    public class SimpleInGameQuestProgress
    {
        public int value;
    }
}
