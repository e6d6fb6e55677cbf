/*
 * Aspect answering IChangeCreatableAreaTeamActionAspect. It inherits owner, config and hook
 * handling from BaseAspect, and its Release override does nothing.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    public class ActionOnChangeCreatableAreaAspect : Core.GameLogic.Aspects.BaseAspect, IChangeCreatableAreaTeamActionAspect
    {
        public ActionOnChangeCreatableAreaAspect()
        {

        }
        public override void Release()
        {
            
        }
    }
}
