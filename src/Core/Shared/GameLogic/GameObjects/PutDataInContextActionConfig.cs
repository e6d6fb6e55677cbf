/*
 * Declares an action config with two editor fields: an integer Element tagged ShowObjectId, the
 * same form that other actions here turn into a context key with ToString, and a string ContextId.
 * A public parameterless constructor is also declared.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Запихивает данные в контекст объекта")]
    public class PutDataInContextActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ElementId", "Объект, которому засовывается контекст")]
        [ShowObjectId]
        public int Element;

        [SerializeField]
        [SerializeFieldName("ContextId", "Идентификатор контекста")]
        public string ContextId;
        
        public PutDataInContextActionConfig()
        {
        }

        public override void Use(ProcessContext context)
        {
        }
    }
}
