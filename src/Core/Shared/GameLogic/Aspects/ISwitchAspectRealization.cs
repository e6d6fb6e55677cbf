namespace Core.Shared.GameLogic.Aspects
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Lets a new aspect realization copy events from the old one and announce the switch.
    /// </summary>
    public interface ISwitchAspectRealization
    {
        void CopyEvents(IAspect oldRealization);

        Action<IAspect> OnSwitchAspectRealization { get; set; }
    }
}
