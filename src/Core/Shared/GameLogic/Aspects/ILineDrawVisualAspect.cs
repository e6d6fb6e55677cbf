namespace Core.Shared.GameLogic.Aspects
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Draws a line effect between two points or two transforms; disposing the result removes the
    /// line.
    /// </summary>
    public interface ILineDrawVisualAspect : IAspect
    {
        IDisposable DrawLineEffect(Vector3 from, Vector3 to, Vector3? offset = null);

        IDisposable DrawLineEffect(Transform from, Transform to, Vector3? fromOffset = null, Vector3? toOffset = null, Vector3? offset = null, bool centered = false);
    }
}
