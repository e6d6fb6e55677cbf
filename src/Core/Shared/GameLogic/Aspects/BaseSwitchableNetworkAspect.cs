/*
 * Network aspect variant that adds a realization-switch callback and an abstract CopyEvents step,
 * matching the non-network switchable aspect.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Core.Shared.GameLogic.Aspects
{
    public abstract class BaseSwitchableNetworkAspect : BaseNetworkAspect, ISwitchAspectRealization
    {
        public Action<IAspect> OnSwitchAspectRealization { get; set; }
        public abstract void CopyEvents(IAspect oldRealization);
    }
}
