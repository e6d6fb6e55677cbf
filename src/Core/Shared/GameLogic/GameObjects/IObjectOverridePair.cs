/*
 * Maps one Unity object to the object that replaces it.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IObjectOverridePair
    {
        Object From { get; }
        Object To   { get; }
    }
}
