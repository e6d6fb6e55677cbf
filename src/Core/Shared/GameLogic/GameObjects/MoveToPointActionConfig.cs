/*
 * Moves a game object chosen by the Who sifter to a position given by the To sifter, with both
 * resolved from the process context on each call. The object's active IMovableAspect does the
 * work. The MoveToObject setting chooses between setting a destination and two kinds of teleport.
 */
using System;
using UnityEngine;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Отправляет объект в указанную точку.")]
    public class MoveToPointActionConfig : ActionConfig
    {
        [SerializeField]
        public ContextSiftterVector3Config To;

        [SerializeFieldName("Siftter Who", "Сифтер обьекта который будет двигаться")]
        [SerializeField] public ContextSiftterIGameObjectConfig Who;
        [SerializeField]
        [SerializeFieldName("MoveToObject", "По какому условию будет происходить движение")]
        public MoveToObject MoveToObject;

		public override void Use(ProcessContext processContext)
		{
			IGameObject who = Who.Evaluate(processContext);
			Vector3 to = To.Evaluate(processContext); 
			IMovableAspect movableAspect = who.GetActiveAspect<IMovableAspect>();
			// An object without an active movable aspect gets an error log and is left where it
			// is.
			if (movableAspect == null)
			{
				Debug.LogError("You try move non movable aspect! Check action settings!");
				return;
			}

			switch (MoveToObject)
			{
				case MoveToObject.MovableToPoint:
					movableAspect.SetDestination(to, false);
					break;
				case MoveToObject.MovableToTarget:
					Debug.LogError("Doesn't support this type of moving!!!");
					break;
				case MoveToObject.Teleport:
					// Teleport and ClientSimulatedTeleport make the same TeleportTo call and
					// differ only in the TeleportType value passed with it.
					movableAspect.TeleportTo(to, TeleportType.BySkill);
					break;
				case MoveToObject.ClientSimulatedTeleport:
					movableAspect.TeleportTo(to, TeleportType.ByClientSimulation);
					break;
			}
		}
    }
}
