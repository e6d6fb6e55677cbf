/*
 * Two actions move an object to a position given by a Vector3 sifter. The first guards every
 * input. It returns silently on null sifters or a zero-vector destination. It switches on
 * MoveToObject and then runs PostCreateActions. The second dereferences Who, To and the evaluated
 * object without checks. It also skips the zero-vector test and the post actions. In both,
 * MovableToTarget only logs an error, and the other modes set a destination or teleport with the
 * skill or client-simulation type.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Представялет собой действие движения к кастомной позиции")]
    public partial class MoveToCustomPointActionConfig : ActionConfig
    {
        [SerializeField]
        public ContextSiftterVector3Config To;

        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
        [UnityEngine.SerializeField]
		public ContextSiftterIGameObjectConfig Who;

        [UnityEngine.SerializeField]
        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
		public MoveToObject MoveToObject; 
        
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [ObjectIsCreated]
        [UnityEngine.SerializeField]
        public ActionConfig[] PostCreateActions;
        
        public override void Use(ProcessContext processContext)
        {
            // Null sifters end the action silently, before anything is evaluated.
            if (To == null)
                return;
            if (Who == null)
                return;
            
            var who = Who.Evaluate(processContext);
            // Position resolved before the zero test, so the sifter is always evaluated when both
            // sifters exist.
            var toFinished = To.Evaluate(processContext);

            // Vector3.zero counts as no destination; for example, a sifter yielding (0,0,0)
            // returns here with no move and no post actions.
            if (toFinished == Vector3.zero)
                return;
            
            // A null mover leads to a null aspect, which logs an error and returns before the post
            // actions run.
            var movableAspect = who == null ? null : who.GetActiveAspect<IMovableAspect>();

			if (movableAspect == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}
            
            switch (MoveToObject)
            {
                case MoveToObject.MovableToPoint :
					movableAspect.SetDestination(toFinished);
                    break;
                case MoveToObject.MovableToTarget:
                    Debug.LogError("Doesn't support this type of moving!!!");
                    break;
                case MoveToObject.Teleport:
					movableAspect.TeleportTo(toFinished, TeleportType.BySkill);
                    break;
                case MoveToObject.ClientSimulatedTeleport:
					movableAspect.TeleportTo(toFinished, TeleportType.ByClientSimulation);
                    break;
            }
            
            // Runs after every branch, including the MovableToTarget error branch and unmatched
            // modes. PostCreateActions must be non-null here.
            foreach (var actionConfig in PostCreateActions)
                actionConfig.Use(processContext);
        }
    }

    [Serializable]
    [SerializeConfigInfo("")]
    public partial class MoveToCustomPointByObjectContextActionConfig : ActionConfig
    {
        [SerializeField]
        public ContextSiftterVector3Config To;

        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
        [UnityEngine.SerializeField]
        public ContextSiftterIGameObjectConfig Who;

        [UnityEngine.SerializeField]
        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
        public MoveToObject MoveToObject;

        
        /// <summary>
        /// Who, To and the evaluated object must be non-null. A (0,0,0) destination is used as a
        /// real position here.
        /// </summary>
        public override void Use(ProcessContext processContext)
        {
            var who = Who.Evaluate(processContext);
            var to = To.Evaluate(processContext);
            
            // Direct call, so a null mover throws instead of reaching the error log below.
            var movableAspect = who.GetActiveAspect<IMovableAspect>();

            if (movableAspect == null)
            {
                Debug.LogError("You try move non movable aspect! Check action settings!");
                return;
            }
            
            switch (MoveToObject)
            {
                case MoveToObject.MovableToPoint :
                    movableAspect.SetDestination(to);
                    break;
                case MoveToObject.MovableToTarget:
                    Debug.LogError("Doesn't support this type of moving!!!");
                    break;
                case MoveToObject.Teleport:
                    movableAspect.TeleportTo(to, TeleportType.BySkill);
                    break;
                case MoveToObject.ClientSimulatedTeleport:
                    movableAspect.TeleportTo(to, TeleportType.ByClientSimulation);
                    break;
            }
        }
    }
}
