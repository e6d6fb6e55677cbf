namespace Core.Shared.GameLogic.Aspects
{
    using UnityEngine;

    /// <summary>
    /// Direction the owner faces, which can differ from the direction it moves in.
    /// </summary>
    public interface IFaceDirectionAspect : IAspect
    {
        Vector3 FaceDirection { get; }

        void SetFaceDirection(Vector3 face);
    }
}
