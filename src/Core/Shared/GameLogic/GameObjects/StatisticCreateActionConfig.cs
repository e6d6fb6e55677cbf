/*
 * Declares an action config with one serialized field, TargetConfig, a
 * ContextSiftterCustomIGameObjectElement sifter over the process context; its Use override
 * receives that context.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("экшен, с помощью которого отправляем в статистику юзнули ли мы реинфорсмента или товер")]
    public class StatisticCreateActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("TargetConfig", "Сифтер для вытягивания конфига, по которому создаётся объект")]
        public ContextSiftterCustomIGameObjectElement TargetConfig;
        
        public override void Use(ProcessContext context)
		{
        }
}
}
