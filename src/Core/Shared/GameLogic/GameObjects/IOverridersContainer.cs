/*
 * Collects override pairs and, for a given Unity object, returns the object to use in its place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IOverridersContainer
    {
        void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides);
        TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object;
    }
}
