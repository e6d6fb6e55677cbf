/*
 * Reads quest progress numbers out of InGameQuest data and finds quests by id in the list held by
 * PlayFabQuestsCtrl.Instance. One method gives the count the player has reached, the other gives
 * the target for the quest's current level. QuestRewardPanel and QuestsUIHandler call the two
 * together, clamp the current count to the target, and divide one by the other.
 */
namespace Quests {
    using Core.Shared.Quests;
    using SolleTia.BackEnd;
    using UnityEngine;

    public class QuestsHelper : MonoBehaviour {

        /// <summary>
        /// The six progress fields are checked in a fixed order, and each non-null one overwrites
        /// value. If several are set, the last one in this order decides the result, with wins
        /// checked last. With none set, the result is 0. The int is returned as a float, so callers
        /// can divide without casting.
        /// </summary>
        public static float CalculateQuestCurrentProgress(InGameQuest quest)
        {
            int value = 0;

            if (quest.progress.buildTower != null)
            {
                value = quest.progress.buildTower.Value;
            }

            if (quest.progress.buyReinforcements != null)
            {
                value = quest.progress.buyReinforcements.Value;
            }

            if (quest.progress.capturePoint != null)
            {
                value = quest.progress.capturePoint.Value;
            }

            if (quest.progress.kills != null)
            {
                value = quest.progress.kills.Value;
            }

            if (quest.progress.pickBonus != null)
            {
                value = quest.progress.pickBonus.Value;
            }

            if (quest.progress.wins != null)
            {
                value = quest.progress.wins.Value;
            }

            return value;
        }
        
        /// <summary>
        /// Uses the same field order as CalculateQuestCurrentProgress, but reads the entry of
        /// levels at quest.level, so level must be a valid index into levels. Defaults to 1 when no
        /// field is set, so callers that divide current progress by this value never divide by
        /// zero.
        /// </summary>
        public static float CalculateQuestProgressStatus(InGameQuest quest) {

            int value = 1;

            var status = quest.levels[quest.level].progressStatus;

            if (status.buildTower != null)
            {
                value = status.buildTower.value;
            }

            if (status.buyReinforcements != null)
            {
                value = status.buyReinforcements.value;
            }

            if (status.capturePoint != null)
            {
                value = status.capturePoint.value;
            }

            if (status.kills != null)
            {
                value = status.kills.value;
            }

            if (status.pickBonus != null)
            {
                value = status.pickBonus.value;
            }

            if (status.wins != null)
            {
                value = status.wins.value;
            }

            return value;

        }

        /// <summary>
        /// Linear search by exact id. Returns null when the controller, the info or the quest list
        /// is null, or when no quest matches. With duplicate ids, the first match is returned.
        /// </summary>
        public static InGameQuest GetQuest(string questId)
        {
            if (PlayFabQuestsCtrl.Instance?.InGameQuestsInfo?.quests != null)
            {
                foreach (var quest in PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests)
                {
                    if (quest.id == questId)
                    {
                        return quest;
                    }
                }
            }

            return null;
        }
    }
}
