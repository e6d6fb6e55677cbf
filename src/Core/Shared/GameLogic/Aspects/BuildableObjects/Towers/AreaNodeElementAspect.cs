/*
 * Aspect for an area node element. It holds no state, so Release does nothing.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.BuildableObjects.Towers
{
    public class AreaNodeElementAspect : BaseAspect, IAreaNodeElementAspect
    {
        public override void Release()
        {}
    }
}
