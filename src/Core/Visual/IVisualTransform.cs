/*
 * A node in a tree of visual transforms, with a fader, a settable parent and a set of children.
 * AddChild attaches a child under a named node or a given Transform and returns a bool.
 */
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual
{
    public interface IVisualTransform : IHasTransform
    {
        Core.FogOfWar.Faders.IFaderElement Fader { get; }
        IVisualTransform Parent { get; set; }
        
        bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true);
        bool AddChild(IVisualTransform child, Transform targetTransform);
        HashSet<IVisualTransform> CildTransforms { get; }
        
    }
}
