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
    /// the client code runs as; plus what the transport does with snapshots and RPCs.
    /// </summary>
    public static class MatchWorld
    {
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
            new NetworkClient();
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
            return new GameObject("Configs").AddComponent<ConfigsContainer>();
        }

        /// <summary>
        /// A spawned network object as the server sends it: the object and its aspects, read from
        /// the initial snapshot in component order.
        /// </summary>
        public static GameObject Spawn(GameObjectConfig config, uint netId, short userId, Action<NetworkWriter> aspectsState)
        {
            var go = new GameObject("Spawned");
            go.AddComponent<NetworkIdentity>();
            var networkObject = go.AddComponent<Core.Shared.GameLogic.GameObjects.NetworkObject>();
            foreach (var container in config.GetAspects())
            {
                go.AddComponent(container.AspectConfig.ObjectType);
            }

            var writer = new NetworkWriter();
            writer.Write(false);
            writer.Write(netId);
            writer.Write(Core.SharedSingletons.ConfigsContainer.GetConfigNumber(config));
            writer.Write(userId);
            writer.Write(new Vector3(1, 0, 2));
            writer.Write(Vector3.zero);
            aspectsState?.Invoke(writer);
            var reader = new NetworkReader(writer);
            foreach (var behaviour in go.GetComponents<NetworkBehaviour>())
            {
                behaviour.OnDeserialize(reader, true);
            }
            return go;
        }
    }
}
