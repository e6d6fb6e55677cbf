/*
 * Settable holder for a user ID (default -1), a position and a game object config.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.Factories
{
    class ProxyNetworkGameObjectStorage
    {
        public short UserId { get; set; } = -1;

        public Vector3 Position { get; set; }

        public GameObjectConfig GameObjectConfig { get; set; }
    }
}
