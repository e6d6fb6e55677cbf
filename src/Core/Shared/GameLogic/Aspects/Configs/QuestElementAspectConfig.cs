/*
 * Asset type pairing IQuestElementAspect with QuestElementAspect and holding the QuestEntityType
 * values, in QuestEntityes, for one quest element.
 */
using UnityEngine;
using Core.Quests;
using Scripts.Core.GameLogic.Aspects;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "QuestElementAspectConfig", menuName = "Configs/AspectConfigs/QuestsElements/QuestElementAspectConfig")]
    public class QuestElementAspectConfig : AspectConfigBase<IQuestElementAspect, QuestElementAspect>
    {
        public QuestEntityType[] QuestEntityes;
    }
}
