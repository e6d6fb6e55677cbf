/*
 * Serializable pair that ties a GameObjectConfig to an int cap, MaxBuyableObjectCount, so both can
 * be set together in serialized data.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameModes
{
    [Serializable]
    public struct LimitiveObjectsMaxCountInfo
    {
        public GameObjectConfig BuyableObjectConfig;
        public int              MaxBuyableObjectCount;
    }
}
