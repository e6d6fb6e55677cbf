using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.Configs;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.Tests.Match
{
    /// <summary>
    /// The scene a match would hold: the configs container, the mode, and the network client that
    /// the client code runs as, connected to the game-server stand-in; plus the server's side:
    /// the spawn, state-update and owner messages it sends over the transport.
    /// </summary>
    public static class MatchWorld
    {
        private static readonly Dictionary<GameObjectConfig, GameObject> prefabs = new Dictionary<GameObjectConfig, GameObject>();

        public static T Mode<T>(Action<T> sceneFields = null) where T : InGameMode
        {
            var go = new GameObject("Mode");
            go.SetActive(false);
            var mode = go.AddComponent<T>();
            var total = ScriptableObject.CreateInstance<InGameModeTotalConfig>();
            total.TeamOptions.Alliances = new TeamMode.TeamModeOptions.AlliedTeams[0];
            TestWorld.Set(mode, "GameModeTotalConfig", total);
            sceneFields?.Invoke(mode);
            go.SetActive(true);
            GameServerStandIn.LocalGameServer.Start();
            new NetworkClient().Connect(GameServerStandIn.LocalGameServer.Address, GameServerStandIn.LocalGameServer.Port);
            FrameLoop.RunFrame();
            return mode;
        }

        public static GameObjectConfig ObjectConfig(string name, params AspectConfig[] startedAspects)
        {
            var config = ScriptableObject.CreateInstance<GameObjectConfig>();
            config.name = name;
            var containers = new List<AspectsConfigContainer>();
            foreach (var aspectConfig in startedAspects)
            {
                aspectConfig.name = name + "." + aspectConfig.GetType().Name;
                containers.Add(new AspectsConfigContainer { IsStarted = true, AspectConfig = aspectConfig });
            }
            TestWorld.Set(config, "AspectsConfigs", containers.ToArray());
            TestWorld.Set(config, "ClientAspectsConfigs", new AspectsConfigContainer[0]);
            TestWorld.Set(config, "ServerAspectsConfigs", new AspectsConfigContainer[0]);
            var groups = ScriptableObject.CreateInstance<global::Shared.Core.Groups.ObjectGroupsConfig>();
            groups.Groups = new[] { global::Shared.Core.Groups.ObjectGroup.Player };
            config.SetGroupConfig = groups;
            return config;
        }

        /// <summary>
        /// Loads the configs as the configs scene object does, and returns it.
        /// </summary>
        public static ConfigsContainer Configs(params ScriptableObject[] configs)
        {
            var lists = GameConfigsContainer.Instance;
            if (lists == null)
            {
                lists = new GameObject("GameConfigs").AddComponent<GameConfigsContainer>();
            }
            lists.GameObjectConfigs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<GameObjectConfig>(configs));
            lists.AffectorsConfigs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<Core.Shared.GameLogic.GameObjects.AffectorConfig>(configs));
            lists.SkillsConfigs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<Core.Shared.GameLogic.GameObjects.SkillConfig>(configs));
            lists.UpgradesConfigs = new Core.Shared.GameLogic.Configures.Upgrades.UpgradesConfig[0];
            lists.GunConfigs = new Core.GameLogic.Guns.GunConfig[0];
            lists.ParticleConfigs = new Core.Shared.Visual.Particles.ParticleConfig[0];
            lists.HatConfigs = new Core.Visual.HatConfig[0];
            lists.RaycastHelperConfig = ScriptableObject.CreateInstance<global::Shared.UnityHelpers.RaycastHelperConfig>();
            return new GameObject("Configs").AddComponent<ConfigsContainer>();
        }

        /// <summary>
        /// A spawned network object as the server sends it: a spawn message for the config's prefab
        /// (the object and its aspects) with the initial snapshot, read by the client scene.
        /// </summary>
        public static GameObject Spawn(GameObjectConfig config, uint netId, short userId, Action<NetworkWriter> aspectsState)
        {
            var payload = new NetworkWriter();
            payload.Write(false);
            payload.Write(netId);
            payload.Write(Core.SharedSingletons.ConfigsContainer.GetConfigNumber(config));
            payload.Write(userId);
            payload.Write(new Vector3(1, 0, 2));
            payload.Write(Vector3.zero);
            aspectsState?.Invoke(payload);

            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectSpawn);
            writer.Write(new NetworkInstanceId(netId));
            writer.Write(Prefab(config).GetComponent<NetworkIdentity>().assetId);
            writer.Write(new Vector3(1, 0, 2));
            writer.WriteBytesFull(payload.ToArray());
            writer.Write(Quaternion.identity);
            Send(writer);
            return ClientScene.FindLocalObject(new NetworkInstanceId(netId));
        }

        /// <summary>
        /// A scene object woken by the server: the scene-spawn message with its net id and no state.
        /// </summary>
        public static void SpawnScene(GameObject sceneObject, uint netId)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectSpawnScene);
            writer.Write(new NetworkInstanceId(netId));
            writer.WritePackedUInt32(0);
            writer.Write(sceneObject.transform.position);
            writer.WriteBytesFull(new byte[0]);
            Send(writer);
        }

        /// <summary>
        /// A state update as the server sends it: each behaviour's changed state in component order.
        /// </summary>
        public static void Update(GameObject spawned, Action<NetworkWriter> state)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.UpdateVars);
            writer.Write(spawned.GetComponent<NetworkIdentity>().netId);
            state(writer);
            Send(writer);
        }

        /// <summary>
        /// The owner message: the object becomes this client's player.
        /// </summary>
        public static void Own(GameObject spawned)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.Owner);
            writer.Write(spawned.GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32(0);
            Send(writer);
        }

        /// <summary>
        /// Sends a message to every client of the server and lets the transport deliver it.
        /// </summary>
        public static void Send(NetworkWriter writer)
        {
            writer.FinishMessage();
            foreach (var connection in NetworkServer.connections)
            {
                connection.SendWriter(writer, 0);
            }
            FrameLoop.RunFrame();
        }

        /// <summary>
        /// The config's prefab, as the game's prefab holds it: the network identity, the object and
        /// its network aspects; registered as spawnable.
        /// </summary>
        private static GameObject Prefab(GameObjectConfig config)
        {
            if (prefabs.TryGetValue(config, out var cached) && cached != null)
            {
                return cached;
            }
            var prefab = new GameObject(config.name);
            prefabs[config] = prefab;
            prefab.SetActive(false);
            prefab.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
            prefab.AddComponent<Core.Shared.GameLogic.GameObjects.NetworkObject>();
            foreach (var container in config.GetAspects())
            {
                prefab.AddComponent(container.AspectConfig.ObjectType);
            }
            ClientScene.RegisterPrefab(prefab);
            return prefab;
        }
    }
}
