using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using Shared.UnityHelpers;
using SolleTia.BackEnd;

namespace Game.Tests.Match
{
    /// <summary>
    /// The match as the program reaches it, with the configs that the server's content supplies;
    /// plus the server's side: the spawn, state-update and owner messages it sends over the
    /// transport.
    /// </summary>
    public static class MatchWorld
    {
        private static readonly Dictionary<GameObjectConfig, GameObject> prefabs = new Dictionary<GameObjectConfig, GameObject>();

        /// <summary>
        /// The match as the program reaches it, with the game's content given (object, affector and
        /// skill configs, in the start's configs asset, and each object config's network prefab
        /// among the network manager's spawnable prefabs): the start runs and signs in; once the
        /// profile is loaded the client searches for a game, as the menu's play button does, joins
        /// the game-server stand-in's game (water defence, its default, or the match type given) and
        /// loads the match scene that the start creates. Returns when the game has started and the
        /// matching screen has faded out.
        /// </summary>
        public static void Enter(params ScriptableObject[] content)
        {
            Enter(null, content);
        }

        public static void Enter(Core.Matchmaking.MatchType? matchType, params ScriptableObject[] content)
        {
            // As in a new process: no finger is on the screen.
            TouchScreen.Touches = new Touch[0];
            GameServerStandIn.LocalGameServer.Start();
            global::Start.Program.GameConfigs.AddRange(content);
            Action play = null;
            play = () =>
            {
                PlayFabCtrl.onLoadBasic -= play;
                foreach (var config in System.Linq.Enumerable.OfType<GameObjectConfig>(content))
                {
                    Client.UnityNetworkController.CustomNetworkManager.spawnPrefabs.Add(Prefab(config));
                }
                if (matchType != null)
                {
                    // A game with bots (the bot slot's toggle), of the match type whose page the player
                    // scrolls to; the client sends it.
                    Client.MatchmakingController.PlayWithBots = true;
                    Resources.FindObjectsOfTypeAll<UI.UGUI.MatchTypeUISelector>()[0].OnSelectionChangeEnd((int)matchType.Value);
                }
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() => Client.MatchmakingController.StartMatchmake(), 1f);
            };
            PlayFabCtrl.onLoadBasic += play;
            try
            {
                global::Start.Program.Run(300);
            }
            finally
            {
                global::Start.Program.GameConfigs.Clear();
            }
        }

        /// <summary>
        /// The server's spawn of the match scene's mode object (scene id 1) with its initial
        /// state: the mode's own part (what modeState writes, else water defence's: each team's
        /// water (none) and loss modifiers (none)), the users' data (the given users with nothing
        /// yet, or what usersData writes), and the finisher (no winner, not finished, no results).
        /// Returns the scene's mode.
        /// </summary>
        public static InGameMode SpawnMode(short[] userIds, Action<NetworkWriter> usersData = null, Action<NetworkWriter> modeState = null)
        {
            SpawnSceneObject(1, 51, w =>
            {
                if (modeState != null)
                {
                    modeState(w);
                }
                else
                {
                    w.Write(0); w.Write(0);
                    w.Write(0); w.Write(0);
                }
                if (usersData != null)
                {
                    usersData(w);
                }
                else
                {
                    w.Write((byte)userIds.Length);
                    foreach (var id in userIds)
                    {
                        w.Write(id); w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                    }
                }
                w.Write((byte)Team.NotSetted); w.Write(false); w.Write(0);
            });
            return Client.Game.Data.ModeData;
        }

        /// <summary>
        /// The server's users-models event (TransferUsersModels): this client's user id, then each
        /// user's model as the game server writes it, with the hero "Hero" and nothing equipped.
        /// </summary>
        public static void SendUsers(short currentUserId, params (short Id, string Name, Team Team)[] users)
        {
            var data = new NetworkWriter();
            data.Write(currentUserId);
            data.Write(users.Length);
            foreach (var user in users)
            {
                WriteUser(data, user.Id, user.Name, user.Team, new string[0], new string[0], new string[0]);
            }
            SendUsersEvent(data);
        }

        /// <summary>
        /// The users-models event for this client's user alone, its hero "Hero" (or the heroes
        /// given, the first one selected) each equipped as the player's loadout: the guns (by
        /// prototype), towers and abilities.
        /// </summary>
        public static void SendLoadout(string[] guns, string[] towers, string[] abilities, params string[] heroes)
        {
            var me = Client.Game.Data.Users.GetCurrent().InGameUserModel;
            var data = new NetworkWriter();
            data.Write(me.UniqueId);
            data.Write(1);
            WriteUser(data, me.UniqueId, me.UserName, me.Team, guns, towers, abilities, heroes.Length > 0 ? heroes : new[] { "Hero" });
            SendUsersEvent(data);
        }

        private static void WriteUser(NetworkWriter data, short id, string name, Team team, string[] guns, string[] towers, string[] abilities, string[] heroes = null)
        {
            heroes = heroes ?? new[] { "Hero" };
            data.Write(id); data.Write(0); data.Write(name); data.Write(heroes[0]); data.Write("PF" + id);
            data.Write(false); data.Write((byte)team); data.Write(heroes.Length);
            foreach (var hero in heroes)
            {
                data.Write(hero); data.Write(hero);
                foreach (var list in new[] { towers, abilities, new string[0], new string[0] })
                {
                    data.Write(list.Length);
                    foreach (var item in list)
                    {
                        data.Write(item);
                    }
                }
                data.Write(0);
                data.Write(guns.Length);
                foreach (var gun in guns)
                {
                    data.Write(gun); data.Write(gun); data.Write(0);
                }
                data.Write(0);
            }
        }

        private static void SendUsersEvent(NetworkWriter data)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(global::Shared.Core.GameServerMsgTypes.OnServerEvent);
            writer.WritePackedUInt32((uint)global::Shared.Core.ServerEvents.ServerEventsTypes.TransferUsersModels);
            writer.WriteBytesFull(data.ToArray());
            Send(writer);
        }

        /// <summary>
        /// The server's spawn message for an object of the match scene, named by its scene id (the
        /// scene's networked objects in order: the mode's object 1, the time 2, the fog 3, the
        /// in-match messages 4), with its initial state.
        /// </summary>
        public static void SpawnSceneObject(uint sceneId, uint netId, Action<NetworkWriter> state = null)
        {
            var payload = new NetworkWriter();
            state?.Invoke(payload);
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectSpawnScene);
            writer.Write(new NetworkInstanceId(netId));
            writer.WritePackedUInt32(sceneId);
            writer.Write(Vector3.zero);
            writer.WriteBytesFull(payload.ToArray());
            Send(writer);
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
        /// The player's user object, with its team and camera, as the server's content gives it.
        /// </summary>
        public static GameObjectConfig UserObject()
        {
            var camera = ScriptableObject.CreateInstance<CameraVisualConfig>();
            camera.DefaultCameraSettings = new CameraSettings();
            camera.ModeSettings = new List<CameraModeSettings>();
            var user = ObjectConfig("User", ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>(), ScriptableObject.CreateInstance<TeamAspectConfig>());
            user.GameObjectType = GameObjectType.UserObject;
            TestWorld.Set(user, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = camera } });
            return user;
        }

        /// <summary>
        /// The player's own user object spawned in the player's team, with no unit yet; returns the player.
        /// </summary>
        public static global::Shared.Models.InGameUserModel SpawnUser(GameObjectConfig user)
        {
            var player = Client.Game.Data.Users.GetCurrent().InGameUserModel;
            Own(Spawn(user, 41, player.UniqueId, w =>
            {
                w.Write(true); w.Write("Hero"); w.Write(0); w.Write(false); w.Write(false); w.Write(0f); // respawn: no unit yet
                w.Write(true); w.Write((byte)player.Team);
            }));
            return player;
        }

        /// <summary>
        /// A spawned network object as the server sends it: a spawn message for the config's prefab
        /// (the object and its aspects) with the initial snapshot, read by the client scene; at
        /// (1, 0, 2) unless a place is given.
        /// </summary>
        public static GameObject Spawn(GameObjectConfig config, uint netId, short userId, Action<NetworkWriter> aspectsState, Vector3? place = null)
        {
            var payload = new NetworkWriter();
            payload.Write(false);
            payload.Write(netId);
            payload.Write(Core.SharedSingletons.ConfigsContainer.GetConfigNumber(config));
            payload.Write(userId);
            payload.Write(place ?? new Vector3(1, 0, 2));
            payload.Write(Vector3.zero);
            aspectsState?.Invoke(payload);

            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectSpawn);
            writer.Write(new NetworkInstanceId(netId));
            writer.Write(Prefab(config).GetComponent<NetworkIdentity>().assetId);
            writer.Write(place ?? new Vector3(1, 0, 2));
            writer.WriteBytesFull(payload.ToArray());
            writer.Write(Quaternion.identity);
            Send(writer);
            return ClientScene.FindLocalObject(new NetworkInstanceId(netId));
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
        /// A finger's event on the HUD, as the event system hands it on: to each handler of the
        /// kind on the nearest object, from the one touched up, that has one; a frame runs after it.
        /// </summary>
        public static void Touch<THandler>(GameObject touched, Vector2 position, Action<THandler, UnityEngine.EventSystems.PointerEventData> handle)
        {
            var data = new UnityEngine.EventSystems.PointerEventData(null) { position = position };
            for (var target = touched.transform; target != null; target = target.parent)
            {
                var handlers = target.gameObject.GetComponents<THandler>();
                if (handlers.Length > 0)
                {
                    foreach (var handler in handlers)
                    {
                        handle(handler, data);
                    }
                    break;
                }
            }
            FrameLoop.RunFrame();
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
        /// its network aspects (a test adds the parts that its content's prefab holds beside them).
        /// </summary>
        public static GameObject Prefab(GameObjectConfig config)
        {
            if (prefabs.TryGetValue(config, out var cached) && cached != null)
            {
                return cached;
            }
            var prefab = new GameObject(config.name);
            prefabs[config] = prefab;
            prefab.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefab);
            prefab.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
            prefab.AddComponent<Core.Shared.GameLogic.GameObjects.NetworkObject>();
            foreach (var container in config.GetAspects())
            {
                prefab.AddComponent(container.AspectConfig.ObjectType);
            }
            return prefab;
        }
    }
}
