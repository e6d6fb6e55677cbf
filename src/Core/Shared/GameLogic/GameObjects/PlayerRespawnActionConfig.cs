/*
 * Declares an action config carrying one serialized float, ModificationValue, which defaults to 1
 * and is exposed to the editor by name and description.
 */
using System;
using UnityEngine;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен, который респавнит плеера, пока что должен каститься от лица юзер обьекта")]
    public class PlayerRespawnActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ModificationValue", "Имя значения, на сколько процентов будет уменьшено здоровье")]
        public float ModificationValue = 1f;        

		public override void Use(ProcessContext processContext)
		{
			
        }
    }
}
