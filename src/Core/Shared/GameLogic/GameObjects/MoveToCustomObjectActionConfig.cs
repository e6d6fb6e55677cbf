/*
 * Moves an object toward another object picked by a custom sifter. Use evaluates Who and To and
 * tolerates a null at each step. It takes the active IMovableAspect of Who and then branches on
 * MoveToObject. That branch either sets a path destination, teleports with the skill type,
 * teleports with the client-simulation type, or only logs an error for MovableToTarget. Each
 * branch uses To's Position.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Представялет собой действие движения к кастомнуму объекту")]
    public class MoveToCustomObjectActionConfig : ActionConfig
    {
        [UnityEngine.SerializeField]
        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
		public ContextSiftterIGameObjectConfig Who;

        [SerializeFieldName("Siftter To", "Сифтер объекта к которому будем двигаться")]
        [UnityEngine.SerializeField]
		public CustomIGameObjectSifterConfig To;

        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
        [UnityEngine.SerializeField]
		public MoveToObject MoveToObject;
        
        public override void Use(ProcessContext processContext)
        {
            // Null sifters or a null mover collapse to a null aspect, which the check below
            // reports as an error.
            var who = Who == null ? null : Who.Evaluate(processContext);
            var to = To == null ? null : To.Evaluate(processContext);
            var movableAspect = who == null ? null : who.GetActiveAspect<IMovableAspect>();

			if (movableAspect == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}
            
            // A missing destination returns quietly, without the error log used for a missing
            // mover.
            if (to == null)
                return;
            
            // An enum value outside these cases matches no branch, and nothing moves.
            switch (MoveToObject)
            {
                case MoveToObject.MovableToPoint :
					movableAspect.SetDestination(to.Position);
                    break;
                case MoveToObject.MovableToTarget:
                    Debug.LogError("Doesn't support this type of moving!!!");
                    break;
                case MoveToObject.Teleport:
					movableAspect.TeleportTo(to.Position, TeleportType.BySkill);
                    break;
                case MoveToObject.ClientSimulatedTeleport:
					movableAspect.TeleportTo(to.Position, TeleportType.ByClientSimulation);
                    break;
            }
        }
    }
}
