/*
 * Aspect answering IRespawnPhaseActionAspect. Owner, config and hook handling come from
 * BaseAspect, and its Release override performs no work.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;
using Core.Shared.GameLogic.GameModes;

namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    public class ActionOnRespawnPhaseAspect : Core.GameLogic.Aspects.BaseAspect, IRespawnPhaseActionAspect
    {
        public ActionOnRespawnPhaseAspect()
        {

        }
        public override void Release()
        {

        }
    }
}
