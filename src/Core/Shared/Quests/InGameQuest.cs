/*
 * Describes a quest in its JSON shape: id, translation keys, optional conditions, an array of
 * levels, the current level index and the player's progress counters. IsFinished compares each
 * progress counter that is set against the matching target in levels[level].progressStatus. It
 * returns true only when no set counter is below its target, so reaching a target exactly is
 * enough. Null counters are skipped, so a quest whose progress has no counter set counts as
 * finished.
 */
using System;
using Newtonsoft.Json;
using PlayFab.Json;

namespace Core.Shared.Quests
{
    [Serializable]
    public class InGameQuest
    {
        public string id;
        public string translationTitle;
        public string translationDesc;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public InGameQuestConditions conditions;
        public InGameQuestLevel[] levels;
        public int level;
        public InGameQuestProgress progress;

        public bool IsFinished()
        {
            var isFinished = true;
            // level must be a valid index into levels; the current level's status supplies every
            // target compared below.
            var questStatus = levels[level].progressStatus;

            if (progress.buildTower != null)
            {
                // Each set progress counter needs a matching target at this level; for example
                // buildTower 5 against a target of 5 gives !(5 < 5), which keeps the quest
                // finished.
                isFinished = isFinished && !(progress.buildTower < questStatus.buildTower.value);
            }

            if (progress.buyReinforcements != null)
            {
                isFinished = isFinished && !(progress.buyReinforcements < questStatus.buyReinforcements.value);
            }

            if (progress.capturePoint != null)
            {
                isFinished = isFinished && !(progress.capturePoint < questStatus.capturePoint.value);
            }

            if (progress.kills != null)
            {
                isFinished = isFinished && !(progress.kills < questStatus.kills.value);
            }

            if (progress.pickBonus != null)
            {
                isFinished = isFinished && !(progress.pickBonus < questStatus.pickBonus.value);
            }

            if (progress.wins != null)
            {
                isFinished = isFinished && !(progress.wins < questStatus.wins.value);
            }

            return isFinished;
        }
    }
}
