/*
 * Exposes the Unity GameObject behind an implementer, on top of what IHasTransform gives.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Behaviours
{
    public interface IMonoBehaviour : IHasTransform
    {
        GameObject gameObject { get; }
    }
}
