/*
 * Holds a game-object sifter CasterInMonitor, an array of ConditionMonitorConfig entries and a
 * list of follow-up actions tagged ObjectIsCreated. Use reads only the follow-up list and runs
 * each action in array order with the same process context. The sifter and the monitor array are
 * not read in Use.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Удаляем кондишен монитор у выбранного объекта")]
    public class RemoveConditionMonitorActionConfig : ActionConfig
    {
        [SerializeField]
        [ShowObjectId]
        [SerializeFieldName("CasterInMonitor", "У кого будем удалять монитор")]
        public ContextSiftterIGameObjectConfig CasterInMonitor;

        [SerializeField]
        [SerializeFieldName("ConditionMonitor", "Мониторы, которые должны быть удалены")]
        public ConditionMonitorConfig[] ConditionMonitors;
        
        [SerializeField]
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
		[ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

		public override void Use(ProcessContext processContext)
		{
            // Every action gets the same context object, so later actions see any changes that
            // earlier ones make to it.
            foreach (var postCreateAction in PostCreateActions)
            {
                postCreateAction.Use(processContext);
            }
        }

	}
}
