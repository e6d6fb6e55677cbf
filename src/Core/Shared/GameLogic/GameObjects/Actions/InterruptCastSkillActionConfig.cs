/*
 * Holds editor-set data for interrupting a skill cast: the skill config to stop and a list of
 * actions to run.
 */
using System;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [System.Serializable]
    [SerializeConfigInfo("Экшен, который прерывает каст скила")]
    public class InterruptCastSkillActionConfig : ActionConfig
    {
        /// <summary>
        /// Identifies which skill's cast is targeted.
        /// </summary>
        [UnityEngine.SerializeField]
        [SerializeFieldName("skillConfig", "Конфиг скила, который нужно остановить")]
        public SkillConfig skillConfig;
        
        [SerializeFieldName("Actions", "Список действий, которые выполнятся")]
        [UnityEngine.SerializeField]
        public ActionConfig[] ActionConfigs;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
