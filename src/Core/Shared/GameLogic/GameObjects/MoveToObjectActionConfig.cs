/*
 * Moves an object toward another game object, both picked by context sifters. Use takes the active
 * IMovableAspect of Who and then branches on MoveToObject. MovableToPoint uses To's transform
 * position. MovableToTarget hands To itself to SetDestinationTarget. The two teleport modes use
 * To.Position with the skill or client-simulation teleport type.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [SerializeConfigInfo("Отправляет объект в указанную точку. Использует IMovableAspect.SetDestination()")]
    [Serializable]
    public class MoveToObjectActionConfig : ActionConfig
    {
        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
        [UnityEngine.SerializeField]
		public ContextSiftterIGameObjectConfig Who;

        [SerializeFieldName("Siftter To", "Сифтер объекта к которому будем двигаться")]
        [UnityEngine.SerializeField]
		public ContextSiftterIGameObjectConfig To;

        [UnityEngine.SerializeField]
        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
		public MoveToObject MoveToObject;        
        
        public override void Use(ProcessContext processContext)
        {
            // Both sifters and the evaluated Who object must be non-null, since they are
            // dereferenced without checks.
            var who = Who.Evaluate(processContext);
            var to = To.Evaluate(processContext);

            var movableAspect = who.GetActiveAspect<IMovableAspect>();

			if (movableAspect == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}

            switch (MoveToObject)
            {
                case MoveToObject.MovableToPoint :
					// To must implement Behaviours.IHasTransform, or the cast throws
					// InvalidCastException.
					movableAspect.SetDestination(((Behaviours.IHasTransform) to).transform.position);
                    break;
                case MoveToObject.MovableToTarget:
					// Passes the object rather than a position, unlike the other branches.
					movableAspect.SetDestinationTarget(to);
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
