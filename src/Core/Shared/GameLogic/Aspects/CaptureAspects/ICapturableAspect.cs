/*
 * Contract for a capture point. Capture progress is given as CapturedValue against
 * NecessaryCaptureValue, with per-team values held in a dictionary. It also exposes capture and
 * defence radii, a lock state, a default team, and left and right CapturablePointAspect links.
 * Settable callbacks report a capture together with the capturing team, a loss, lock changes and
 * percent changes.
 */
namespace Core.Shared.GameLogic.Aspects.CaptureAspects
{
    using System;
using System.Collections.Generic;

    using global::Core.Shared.GameLogic.GameObjects   ;
    using global::Core.Shared.GameLogic.Configures   ;
    using global::Core.Shared.ComplexValue   ;
    
    
    

    public interface ICapturableAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        bool IsCaptured { get;}

        float CapturedValue { get; }

        float NecessaryCaptureValue { get; }

        float CaptureRadius { get; }

        float GetCapturePercent { get; }

        float CapturePower { get; }

        CapturableElementState ElementState { get; }

        Team PointTeam { get; }

        bool IsLocked { get; }

        float DefenceRadius { get; }

        Team DefaultTeam { get; }

        CapturablePointAspect LeftPoint { get; }
        CapturablePointAspect RightPoint { get; }

        Action<Team, ICapturableAspect> OnCaptured            { get; set; }
        Action<Team>                    OnLoosed              { get; set; }
        Action<bool>                    OnLockStateChanged    { get; set; }
        Action<float>                   OnCapturablePercentChanged { get; set; }

        /// <summary>
        /// The dictionary is settable as a whole, so the instance itself can be replaced, not only
        /// its entries.
        /// </summary>
        Dictionary<Team, float> TeamsCapturedValues { get; set; }

        float GetCapturePercentForTeam(Team team);
    }
}
