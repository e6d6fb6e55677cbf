/*
 * Maps a ProcessContext to a value of type TValue through Evaluate.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    public interface IContextSift<TValue>
    {
        TValue Evaluate(ProcessContext context);
    }
}
