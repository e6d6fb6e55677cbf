/*
 * A quest reward entry: a type, a currency name and an integer amount.
 */
namespace Core.Shared.Quests
{
    [System.Serializable]
    public class InGameQuestReward
    {
        public string type;
        public string currency;
        public int value;
    }
}
