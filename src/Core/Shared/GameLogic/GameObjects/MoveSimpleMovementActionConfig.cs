/*
 * Holds editor-set data for a simple move: the mover sifter, its speed, distance and time, and
 * follow-up actions.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Desctiption action")]
    public class MoveSimpleMovementActionConfig : ActionConfig
    {
        /// <summary>
        /// Context sifter selecting the object that moves.
        /// </summary>
        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
        [UnityEngine.SerializeField]
		public ContextSiftterIGameObjectConfig Who;

        [UnityEngine.SerializeField]
        public float Speed;

        [UnityEngine.SerializeField]
        public float Distance;

        [UnityEngine.SerializeField]
        public float Time;
        
        /// <summary>
        /// Tagged ObjectIsCreated, grouping them with the follow-up actions of other configs.
        /// </summary>
        [UnityEngine.SerializeField]
        [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;
        
        public override void Use(ProcessContext processContext)
        {
        }
    }
}
