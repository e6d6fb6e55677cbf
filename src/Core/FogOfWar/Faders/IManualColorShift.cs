using UnityEngine;

namespace Core.FogOfWar.Faders
{
    /// <summary>
    /// Put on a renderer's object to set its colour shift by hand instead of by team.
    /// </summary>
    public interface IManualColorShift
    {
        Vector3 GetColorShift { get; }
    }
}
