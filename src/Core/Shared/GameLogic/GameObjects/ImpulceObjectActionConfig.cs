/*
 * Holds editor-set data for pushing an object: the subject sifter, an impulse mode, its power, a
 * minimal time and follow-up actions.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Desctiption action")]
    public class ImpulceObjectActionConfig : ActionConfig
    {
        [SerializeFieldName("Siftter Subject", "Сифтер обьекта который будет двигаться")]
        [SerializeField]
		public ContextSiftterIGameObjectConfig Subject;

        [SerializeField]
        public ImpulceType type;
        
        /// <summary>
        /// Defaults to 1 for newly created configs.
        /// </summary>
        [SerializeField]
        public float ImpulsePower = 1;

        [SerializeField]
        public float MinimalTime;

        [SerializeField]
        [ObjectIsCreated]
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
        public ActionConfig[] PostCreateActions;

        public override void Use(ProcessContext context)
        {
        }

        /// <summary>
        /// Values are explicit and out of order (0, 6, 5), and saved configs hold these numbers, so
        /// renumbering would change what existing data means.
        /// </summary>
        public enum ImpulceType
        {
            BY_VECTOR = 0,
            BY_FACE_DIRECTION = 6,
            BY_MOVE_DIRECTION = 5
        }
    }
}
