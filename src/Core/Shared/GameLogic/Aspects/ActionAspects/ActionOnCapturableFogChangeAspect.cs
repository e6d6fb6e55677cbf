/*
 * Aspect bound to IActionOnCapturableFogChangeAspect that relies entirely on BaseAspect for owner,
 * config and lifecycle hooks; its Release override performs no work.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;

using Core.Aspects.Configs.CaptureConfigs;
using Core.Shared.GameLogic.GameModes;

namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
	public class ActionOnCapturableFogChangeAspect : Core.GameLogic.Aspects.BaseAspect, IActionOnCapturableFogChangeAspect
    {
        public ActionOnCapturableFogChangeAspect()
        {

        }
        public override void Release()
        {
	       
        }
    }
}
