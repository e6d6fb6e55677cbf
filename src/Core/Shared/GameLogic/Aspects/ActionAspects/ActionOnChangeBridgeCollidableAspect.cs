/*
 * Aspect answering IChangeBridgeCollidableAspect. Owner, config and hooks come from BaseAspect,
 * and its Release override does nothing.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    public class ActionOnChangeBridgeCollidableAspect : Core.GameLogic.Aspects.BaseAspect, IChangeBridgeCollidableAspect
    {
        public ActionOnChangeBridgeCollidableAspect()
        {
        }

        public override void Release()
        {
            
        }
    }
}
