using System;
using Core.Shared.GameLogic.Aspects;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// -/- метод аттача обьекта на зону строительства
    /// </summary>
    [Serializable]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Конфиг для аттача объекта к строительной зоне")]
    public class AttachObjectOnBuildableAreaActionConfig : ActionConfig
    {
        /// <summary>
        /// Сифтер для вытягивания конфига, созданного объекта, который нужно приаттачить
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Target", "Сифтер для вытягивания конфига, созданного объекта, который нужно приаттачить")]
        public ContextSiftterIGameObjectConfig Target;

        /// <summary>
        /// Идентификатор предмета из контекста, который необходимо привязать к зоне строительства
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ElementId", "Идентификатор предмета из контекста, который необходимо привязать к зоне строительства")]
        public string ElementId;

        /// <summary>
        /// Идентификатор, откуда вытягивается информация по ноде, на которую необходимо ставить объект
        /// </summary>
        [SerializeField]
        [SerializeFieldName("NodeId", "Идентификатор, откуда вытягивается информация по ноде, на которую необходимо ставить объект")]
        public string NodeId;

        /// <summary>
        /// Идентификатор, откуда вытягивается информация по зоне, у которой берётся нода, на которую необходимо ставить объект
        /// </summary>
        [SerializeField]
        [SerializeFieldName("BuildableAreaId", "Идентификатор, откуда вытягивается информация по зоне, у которой берётся нода, на которую необходимо ставить объект")]
        public string BuildableAreaId;

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
        }
    }
}
