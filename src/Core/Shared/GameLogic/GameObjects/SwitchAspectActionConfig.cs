/*
 * Switches which aspect implementation is active on one object found in the process context, then
 * runs a list of follow-up actions in array order with that same context.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен, который активирует аспект")]
    public class SwitchAspectActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Object", "Объект, у которого будет меняться Aspect")]
        [ShowObjectId]
        public int Object;

        [SerializeField]
        [SerializeFieldName("AspectConfig", "Конфиг аспекта, на который нужно свичнуть ")]
        public AspectConfig AspectConf;

        [SerializeField]
        [SerializeFieldName("AspectConfigs", "Список экшенов которые вызываются после свича аспекта ")]
        public ActionConfig[] ActionConfigs;

		public override void Use(ProcessContext processContext)
		{
			var testIGameObject = processContext.Get<IGameObject>((Object).ToString());
            // The object is looked up under the decimal string of Object. The aspect config
            // supplies both the interface type to switch and the concrete type to make active for
            // it.
            testIGameObject.SetActiveAspect(AspectConf.ObjectInterfaceType, AspectConf.ObjectType);


            foreach (var actionConfig in ActionConfigs)
            {
                actionConfig.Use(processContext);
            }
        }
    }
}
