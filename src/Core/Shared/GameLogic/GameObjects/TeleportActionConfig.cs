/*
 * Links two trap objects, each resolved from the process context by its own sifter. Each one's
 * ITrapAspect, cast to PressureTrapAspect, is added to the other's DeactivatedTraps collection.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.TrapAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("тупо экшен для телепортов, чтобы синхранизировать их кулдауны")]
    public class TeleportActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Teleport", "телепорт, с которого мы телепортируемся на базу")]
        public ContextSiftterIGameObjectConfig Teleport;

        [SerializeField]
        [SerializeFieldName("TeleportBase", "телепорт, который на базе")]
        public ContextSiftterIGameObjectConfig TeleportToList;

        public override void Use(ProcessContext processContext)
        {
            var teleportObject = Teleport?.Evaluate(processContext);
            var teleportObj = TeleportToList?.Evaluate(processContext);

            var teleportAspect = teleportObject?.GetActiveAspect<ITrapAspect>();
            var teleportAspectObj = teleportObj?.GetActiveAspect<ITrapAspect>();

            // Links are made in both directions. A null sifter, object or aspect on one side skips
            // that side's Add, while the other side still calls Add, passing null for the missing
            // partner.
            teleportAspect?.DeactivatedTraps.Add(teleportAspectObj?.Cast<PressureTrapAspect>());
            teleportAspectObj?.DeactivatedTraps.Add(teleportAspect?.Cast<PressureTrapAspect>());
        }
    }
}
