/*
 * Abstract aspect that adds a realization-switch callback and an abstract CopyEvents step for
 * taking over events from an old realization.
 */
using System;
using Core.Shared.GameLogic.Aspects;

namespace Core.GameLogic.Aspects {
    public abstract class BaseSwitchableAspect : BaseAspect, ISwitchAspectRealization
    {
        public Action<IAspect> OnSwitchAspectRealization { get; set; }

        public abstract void CopyEvents(IAspect oldRealization);
    }
}
