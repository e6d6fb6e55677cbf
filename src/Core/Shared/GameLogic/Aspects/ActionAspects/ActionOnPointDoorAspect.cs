/*
 * Aspect answering IPointDoorActionAspect. BaseAspect supplies owner, config and hooks, and
 * Release performs no work.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;
using Core.Shared.GameLogic.GameModes;

namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    public class ActionOnPointDoorAspect : Core.GameLogic.Aspects.BaseAspect, IPointDoorActionAspect
    {
        public ActionOnPointDoorAspect()
        {

        }
        public override void Release()
        {

        }
    }
}
