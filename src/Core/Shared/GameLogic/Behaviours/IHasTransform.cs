/*
 * Exposes a Transform through a lowercase property that matches the transform property of Unity
 * components.
 */
namespace Core.Shared.GameLogic.Behaviours
{
    using UnityEngine;

    public interface IHasTransform
    {
        Transform transform { get; }
    }
}
