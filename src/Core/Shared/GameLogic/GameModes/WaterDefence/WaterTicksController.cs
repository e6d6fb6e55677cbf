/*
 * Keeps per-team water state for the water defence mode and keeps it in step over the network.
 * TeamWaters is built lazily, one TeamWaterElement per configured team, seeded from the capture
 * state of the mode's capturable points. Point capture and loss events recompute each team's
 * additive modificator count. Client RPCs and the initial deserialize set water counts and add
 * loss modificators. Every water count change checks whether some team has fallen below the losing
 * threshold and should be warned. Element callbacks are forwarded as OnModificatorsCountChanged.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameModes.WaterDefence
{
    public class WaterTicksController : NetworkBehaviour
    {
        /// <summary>
        /// Water below this value marks a team as going to lose. The session finisher is told this
        /// at most once per team.
        /// </summary>
        const int waterToNotificationLooseCount = 75;

        [SerializeField]
        public int BaseWaterLossPerTick;
        [SerializeField]
        public int WaterTickTime;
        [SerializeField]
        public int BaseWaterCount;
        /// <summary>
        /// Arrays received by the RPCs are matched to teams by the enumeration order of TeamWaters,
        /// which is built from this array. Entries must be distinct, because Dictionary.Add throws
        /// on a duplicate key.
        /// </summary>
        [SerializeField]
        private Team[] gameTeams;

        public System.Action<WaterTicksController, bool> OnWaterCountChanged;
        public System.Action<WaterTicksController> OnModificatorsCountChanged; 
        private Dictionary<Team, TeamWaterElement> teamWaters;
        /// <summary>
        /// Built on first access, not in Awake, so the capture state it reads is the one current at
        /// that moment. Additive count = -(number of points) + (points captured by this team).
        /// Example: 3 points, team holds 2, result -1.
        /// </summary>
        public Dictionary<Team, TeamWaterElement> TeamWaters
        {
            get
            {
                if (teamWaters == null)
                {
                    teamWaters = new Dictionary<Team, TeamWaterElement>();
                    foreach (Team team in gameTeams)
                    {
                        TeamWaterElement teamWaterElement = new TeamWaterElement(BaseWaterCount);
                        foreach (var captureAspect in Client.Game.Data.ModeData.CapturablePointsAspects)
                        {
                            if (captureAspect.IsCaptured)
                            {
                                if (captureAspect.PointTeam.Equals(team))
                                {
                                    teamWaterElement.AdditiveWaterModificatorsCount++;
                                }
                            }
                        }

                        // Subscribed only after the counting loop, so the increments above do not
                        // raise OnModificatorsCountChanged.
                        teamWaterElement.OnWaterModificatorsChanged += OnWaterModificatorsChanged;
                        teamWaters.Add(team, teamWaterElement);
                    }
                }

                return teamWaters;
            }
        }

        /// <summary>
        /// Teams already reported to the session finisher, so each team gets the losing warning
        /// only once.
        /// </summary>
        private List<Team> loosedTeamShowedNotifications = new List<Team>();

        private float nextUpdateTime;
	
        /// <summary>
        /// OnCaptured goes through OnPointCaptured to drop its aspect argument. OnLoosed calls
        /// OnPointChanged directly. The controller also listens to its own water change event to
        /// drive the losing warning.
        /// </summary>
        private void Awake()
        {
            var capturablePoints = Client.Game.Data.ModeData.CapturablePointsAspects;
            foreach (var item in capturablePoints)
            {
                item.OnCaptured += OnPointCaptured;
                item.OnLoosed += OnPointChanged;
            }

            OnWaterCountChanged += OnCurrentWaterCountChanged;
        }

        /// <summary>
        /// Because of the break, at most one new team is reported per event. If two teams drop
        /// below 75 together, the second is reported on the next water change.
        /// </summary>
        private void OnCurrentWaterCountChanged(WaterTicksController waterTicksController, bool showAnimation)
        {
            foreach (var teamWaterElement in waterTicksController.TeamWaters)
            {
                if (teamWaterElement.Value.WaterCount < waterToNotificationLooseCount &&
                    !loosedTeamShowedNotifications.Contains(teamWaterElement.Key))
                {
                    loosedTeamShowedNotifications.Add(teamWaterElement.Key);
                    Client.Game.Data.ModeData.SessionFinisher.SetTeamGoingToLooseState(teamWaterElement.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made in Awake, so destroyed controllers no longer receive
        /// point events.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var item in Client.Game.Data.ModeData.CapturablePointsAspects)
            {
                item.OnCaptured -= OnPointCaptured;
                item.OnLoosed -= OnPointChanged;
            }
        }

        private void OnPointCaptured(Team team, ICapturableAspect capturableAspect)
        {
            OnPointChanged(team);
        }

        /// <summary>
        /// Rebuilds every team's count from scratch: it resets to 0, then subtracts one for each
        /// point not captured by that team. Example: 4 points, team holds 1, 0 - 3 = -3, the same
        /// as the initial formula. Each assignment raises the element's callback, so
        /// OnModificatorsCountChanged fires once per step.
        /// </summary>
        private void OnPointChanged(Team team)
        {
            foreach (var element in TeamWaters)
            {
                element.Value.AdditiveWaterModificatorsCount = 0;
                foreach (var item in Client.Game.Data.ModeData.CapturablePointsAspects)
                {
                    if (item.IsCaptured)
                    {
                        if (item.PointTeam.Equals(element.Key))
                        {
                            continue;
                        }
                    }

                    element.Value.AdditiveWaterModificatorsCount--;
                }
            }
        }

        /// <summary>
        /// Runs on clients. Listeners are notified through the element callback chain and again
        /// directly after the add.
        /// </summary>
        [ClientRpc]
        private void RpcSyncModificator(Team team, float time, int value)
        {
            TeamWaters[team].AddLossModificator(time, value);
            OnModificatorsCountChanged?.Invoke(this);
        }

        [ClientRpc]
        private void RpcSyncWatersCount(int[] waterCounts)
        {
            int index = 0;
            foreach (var item in TeamWaters)
            {
                item.Value.SetWaterCount(waterCounts[index]);
                index++;
            }

            OnWaterCountChanged?.Invoke(this, true);
        }

        /// <summary>
        /// Same position-based assignment as RpcSyncWatersCount, but listeners get showAnimation =
        /// false.
        /// </summary>
        [ClientRpc]
        private void RpcSyncWatersCountWithoutAnimation(int[] waterCounts)
        {
            int index = 0;
            foreach (var item in TeamWaters)
            {
                item.Value.SetWaterCount(waterCounts[index]);
                index++;
            }

            OnWaterCountChanged?.Invoke(this, false);
        }

        private void OnWaterModificatorsChanged()
        {
            OnModificatorsCountChanged?.Invoke(this);
        }

        /// <summary>
        /// Only the initial state is read; later updates are ignored. For each team in enumeration
        /// order it reads: int32 water count, int32 modificator count, then that many (float
        /// deactivate time, int32 value) pairs. The writer must use the same order.
        /// </summary>
        public override void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                foreach (var teamWater in TeamWaters)
                {
                    teamWater.Value.SetWaterCount(networkReader.ReadInt32());
                    int modificatorsCount = networkReader.ReadInt32();
                    for (int i = 0; i < modificatorsCount; i++)
                    {
                        var modificatorDeactivateTime = networkReader.ReadSingle();
                        var modificatorValue = networkReader.ReadInt32();
                        teamWater.Value.AddLossModificator(modificatorDeactivateTime, modificatorValue);
                    }
                }

                OnWaterCountChanged?.Invoke(this, true);
            }
        }

        #region Network

        /// <summary>
        /// Arguments are read as int32 team, float time, packed uint32 value cast to int. They must
        /// match the order the sender writes. Without an active client it only logs and returns.
        /// </summary>
        protected static void InvokeRpcRpcSyncModificator(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncModificator called on server.");
                return;
            }
            ((WaterTicksController)obj).RpcSyncModificator((Team)reader.ReadInt32(), reader.ReadSingle(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the count array and dispatches it to RpcSyncWatersCount. Without an active client
        /// it only logs an error and does nothing.
        /// </summary>
        protected static void InvokeRpcRpcSyncWatersCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncWatersCount called on server.");
                return;
            }
            ((WaterTicksController)obj).RpcSyncWatersCount(Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader));
        }

        protected static void InvokeRpcRpcSyncWatersCountWithoutAnimation(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncWatersCountWithoutAnimation called on server.");
                return;
            }
            ((WaterTicksController)obj).RpcSyncWatersCountWithoutAnimation(Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader));
        }

        /// <summary>
        /// Keys under which the three RPC handlers are registered in the static constructor.
        /// Incoming RPC messages carry the same key to reach their handler.
        /// </summary>
        static int kRpcRpcSyncModificator = 2132202089;
        static int kRpcRpcSyncWatersCount = 932255487;
        static int kRpcRpcSyncWatersCountWithoutAnimation = -520974917;
        /// <summary>
        /// Runs once per type, before first use, so the handlers are registered before any RPC for
        /// this behaviour can be dispatched.
        /// </summary>
        static WaterTicksController()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(WaterTicksController), kRpcRpcSyncModificator, InvokeRpcRpcSyncModificator);
            NetworkBehaviour.RegisterRpcDelegate(typeof(WaterTicksController), kRpcRpcSyncWatersCount, InvokeRpcRpcSyncWatersCount);
            NetworkBehaviour.RegisterRpcDelegate(typeof(WaterTicksController), kRpcRpcSyncWatersCountWithoutAnimation, InvokeRpcRpcSyncWatersCountWithoutAnimation);
            NetworkCRC.RegisterBehaviour("WaterTicksController", 0);
        }

        #endregion Network
    }
}
