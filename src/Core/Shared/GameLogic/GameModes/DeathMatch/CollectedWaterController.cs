/*
 * Client-side tracker of collected water bottles. It holds each team's total and each player's
 * bottle count, fills them from UNet state updates in OnDeserialize, and raises events when they
 * change. When a team's total lands on WaterForWin minus waterDifference, the other team is marked
 * as going to lose through the session finisher. A client RPC shows a floating +1 bottle message
 * at the pickup point; the static constructor registers the handler for that RPC.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.ElementsSpawners;
using Core.Shared.GameLogic.Configs;
using Core.Shared.GameLogic.GameModes.UsersData;
using JetBrains.Annotations;
using UI.UGUI;
using UI.UGUI.HUD;
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace Core.Shared.GameLogic.GameModes.DeathMatch
{
    public partial class CollectedWaterController : NetworkBehaviour
    {
        [SerializeField]
        private Vector3 waterMessageOffcet;

        [SerializeField, UsedImplicitly] private WaterBattlesSpawner waterSpawner;

        /// <summary>
        /// Per-player bottle counts keyed by user unique id, overwritten entry by entry from state
        /// updates.
        /// </summary>
        private Dictionary<short, int> playersWater = new Dictionary<short, int>();
        private int waterBottlesForWin;
        private int team0WaterCount;
        private int team1WaterCount;
        private const string BottleIconString = "BottleIcon";
        private int waterDifference = 2;
        /// <summary>
        /// Flag for bit 0 of the delta-update dirty byte, which signals that the team counters and
        /// the player dictionary follow.
        /// </summary>
        private byte WaterCounterBit = 1 << 0;

        public int WaterBottlesForWin => waterBottlesForWin;
        public event Action<int> OnWaterForWinDeserialized;
        public Action<int, int> OnTeamWatersChanged { get; set; }
        public Action<short, int> OnPlayerWaterChanged { get; set; }
        public Action<Team> OnMaxWaterCollected { get; set; }

        public int Team0WaterCount
        {
            get => team0WaterCount;
            private set
            {
                // Returns early on an unchanged value, so the event and the losing-state check
                // fire only on a real change.
                if (team0WaterCount == value)
                {
                    return;
                }

                team0WaterCount = value;
                OnTeamWatersChanged?.Invoke(Team0WaterCount, Team1WaterCount);
                // Uses == against UIKillsCounter.WaterForWin minus waterDifference, so only
                // landing exactly on the threshold triggers. With WaterForWin 10, Team0 reaching 8
                // marks Team1, while jumping from 7 to 9 does not.
                if (team0WaterCount == UIKillsCounter.WaterForWin - waterDifference)
                {
                    Client.Game.Data.ModeData.SessionFinisher.SetTeamGoingToLooseState(Team.Team1);
                }
            }
        }

        public int Team1WaterCount
        {
            get => team1WaterCount;
            private set
            {
                if (team1WaterCount == value)
                {
                    return;
                }

                team1WaterCount = value;
                OnTeamWatersChanged?.Invoke(Team0WaterCount, Team1WaterCount);
                // Mirror of the Team0 setter: Team1 reaching the threshold marks Team0 as going to
                // lose.
                if (team1WaterCount == UIKillsCounter.WaterForWin - waterDifference)
                {
                    Client.Game.Data.ModeData.SessionFinisher.SetTeamGoingToLooseState(Team.Team0);
                }
            }
        }
        
        /// <summary>
        /// A tie, including 0 to 0, gives NotSetted.
        /// </summary>
        public Team Leader
        {
            get
            {
                if (Team0WaterCount > Team1WaterCount)
                {
                    return Team.Team0;
                }

                if (Team1WaterCount > Team0WaterCount)
                {
                    return Team.Team1;
                }

                return Team.NotSetted;
            }
        }

        private bool IsBitSerialized(byte bit, byte mask)
        {
            return (mask & bit) != 0;
        }

        public Vector3 LastBottleGetPosition { get; private set; }

        /// <summary>
        /// Looking up an unknown id inserts 0 for it, so this getter also grows the dictionary.
        /// </summary>
        public int GetCurrentBottlesCount(short userId)
        {
            if (playersWater.ContainsKey(userId) is false)
            {
                playersWater[userId] = 0;
            }

            return playersWater[userId];
        }

        public int GetTeamWaterCount(Team team)
        {
            if (team == Team.Team0)
            {
                return Team0WaterCount;
            }

            if (team == Team.Team1)
            {
                return Team1WaterCount;
            }

            // Any team other than Team0 or Team1 counts as 0.
            return 0;
        }

        public int LeaderWaterCount
        {
            get
            {
                switch (Leader)
                {
                    case Team.Team0:
                        return Team0WaterCount;
                    case Team.Team1:
                        return Team1WaterCount;
                    default:
                        // On a tie, the win target is returned instead of either team's count.
                        return waterBottlesForWin;
                }
            }
        }

        /// <summary>
        /// The read order must match the server's writer. The initial state carries the win target,
        /// Team0, Team1 and then the player dictionary. A delta starts with a dirty byte and
        /// carries the same counters and dictionary only when bit 0 is set.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                waterBottlesForWin = reader.ReadInt32();
                // Fires before the team counters are read, so listeners see the new target while
                // the old counts are still in place.
                OnWaterForWinDeserialized?.Invoke(waterBottlesForWin);
                // Assigning through the properties fires OnTeamWatersChanged for each team. After
                // Team0 is set, the event reports the old Team1 value until the next line runs.
                Team0WaterCount = reader.ReadInt32();
                Team1WaterCount = reader.ReadInt32();
                DeserializeWaterDictionary(reader);
            }
            else
            {
                byte dirtyBits = reader.ReadByte();
                if (IsBitSerialized(WaterCounterBit, dirtyBits))
                {
                    Team0WaterCount = reader.ReadInt32();
                    Team1WaterCount = reader.ReadInt32();
                    DeserializeWaterDictionary(reader);
                }
            }
        }

        private void DeserializeWaterDictionary(NetworkReader reader)
        {
            // Reads an int32 count, then count pairs of short id and int32 value. Players missing
            // from the stream keep their previous value.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                short key = reader.ReadInt16();
                int value = reader.ReadInt32();
                playersWater[key] = value;
                OnPlayerWaterChanged?.Invoke(key, value);
            }
        }

        [ClientRpc]
        void RpcWaterMessage(int waterCount, Vector3 targetPosition, Team team)
        {
            LastBottleGetPosition = targetPosition;
            // Team0 maps to 0, Team1 to 1, and anything else to -1 for the text manager.
            int teamId = team == Team.Team0 ? 0 : (team == Team.Team1 ? 1 : -1);
            string text = "+1" + BottleIconString;
            SingletonMonobehaviour<UIBattleManager>.Instance.TextManager.ShowCollectWaterInfo(text, targetPosition + waterMessageOffcet, teamId);
        }

        #region Network

        /// <summary>
        /// Reads the arguments in the order packed uint, Vector3, int; the server must write them
        /// in the same order. Logs an error and does nothing when no client is active.
        /// </summary>
        protected static void InvokeRpcRpcWaterMessage(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcWaterMessage called on server.");
                return;
            }
            ((CollectedWaterController)obj).RpcWaterMessage((int)reader.ReadPackedUInt32(), reader.ReadVector3(), (Team)reader.ReadInt32());
        }

        /// <summary>
        /// Key under which the static constructor registers the RPC handler.
        /// </summary>
        static int kRpcRpcWaterMessage = -1347069721;
        /// <summary>
        /// Runs once before the type is first used, registering the RPC handler and adding the
        /// behaviour to UNet's CRC registry.
        /// </summary>
        static CollectedWaterController()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(CollectedWaterController), kRpcRpcWaterMessage, InvokeRpcRpcWaterMessage);
            NetworkCRC.RegisterBehaviour("CollectedWaterController", 0);
        }

        #endregion Network
    }
}
