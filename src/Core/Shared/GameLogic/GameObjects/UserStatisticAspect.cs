/*
 * Network aspect on user objects that owns the per-user statistics trackers. When the object
 * belongs to the local user it creates the performance, hero-spawn and battle-finish trackers, and
 * it rebuilds or drops them as ownership changes. It ticks BattleFinish every frame. It forwards
 * the two client RPCs carrying damage figures to HeroSpawn and BattleFinish.
 */
using Core.GameLogic.Aspects;
using Core.Matchmaking;
using Core.Metrica;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes.UsersData;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine.Networking;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Configures;
using JetBrains.Annotations;

namespace Core.Shared.GameLogic.GameObjects
{
    [NetworkAspectProcessor(GameObjectType.UserObject)]
    public class UserStatisticAspect : BaseNetworkAspect, IUserStatisticAspect
    {
        public HeroSpawn HeroSpawn { get; private set; }
        public BattlePerformance BattlePerformance;
        public BattleFinish BattleFinish;
        public UserStatisticAspectConfig Config => GetConfig<UserStatisticAspectConfig>();

        public override void AllAspectsStarted()
        {
            // Subscribed before the ownership check, so an object that is not the user's at start
            // still gets trackers once it becomes so.
            Owner.OnChangeBelongToUser += OnChangeBelongToUser;

            if (!Owner.BelongsToUser)
            {
                return;
            }
            
            BattlePerformance = new BattlePerformance();
            HeroSpawn = new HeroSpawn(Owner);
            BattleFinish = new BattleFinish(Owner);
        }

        [UsedImplicitly]
        protected void Update()
        {
            BattleFinish?.Update();
        }

        protected void OnChangeBelongToUser(bool belongToUser)
        {
            // Losing ownership drops the performance and spawn trackers but keeps BattleFinish;
            // gaining it builds all three anew.
            if (!belongToUser)
            {
                BattlePerformance = null;
                HeroSpawn = null;
                return;
            }
            
            BattleFinish = new BattleFinish(Owner);
            BattlePerformance = new BattlePerformance();
            HeroSpawn = new HeroSpawn(Owner);
        }

        public override void Release()
        {
            // Null-conditional because trackers are created only for an object that belongs to the
            // user.
            HeroSpawn?.ReleaseAspect();
            BattleFinish?.Release();
            Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
        }
        
        [ClientRpc]
        public void RpcGameStatistic(int damage, int incomingDamage, string supportCount)
        {
            HeroSpawn?.ReportMetric(damage, incomingDamage, supportCount);
        }
        
        [ClientRpc]
        public void RpcGameStatisticBattleFinish(int damage, string sessionFinishType)
        {
            BattleFinish?.SetDamage(damage, sessionFinishType);
        }

        #region Network

        /// <summary>
        /// Reads arguments in parameter order, packed unsigned ints cast to int and then a string,
        /// so the read order must match the order the sender wrote them.
        /// </summary>
        protected static void InvokeRpcRpcGameStatistic(NetworkBehaviour obj, NetworkReader reader)
        {
            // Runs only when a network client is active; otherwise it logs an error and drops the
            // call.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcGameStatistic called on server.");
                return;
            }
            ((UserStatisticAspect)obj).RpcGameStatistic((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadString());
        }

        protected static void InvokeRpcRpcGameStatisticBattleFinish(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcGameStatisticBattleFinish called on server.");
                return;
            }
            ((UserStatisticAspect)obj).RpcGameStatisticBattleFinish((int)reader.ReadPackedUInt32(), reader.ReadString());
        }

        /// <summary>
        /// Ids under which the handlers are registered; an incoming RPC is routed by id, so each id
        /// must stay paired with its handler.
        /// </summary>
        static int kRpcRpcGameStatistic = 120569142;
        static int kRpcRpcGameStatisticBattleFinish = 426450188;
        /// <summary>
        /// Runs once before the type is first used, registering both RPC handlers and the behaviour
        /// name with the network layer.
        /// </summary>
        static UserStatisticAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserStatisticAspect), kRpcRpcGameStatistic, InvokeRpcRpcGameStatistic);
            NetworkBehaviour.RegisterRpcDelegate(typeof(UserStatisticAspect), kRpcRpcGameStatisticBattleFinish, InvokeRpcRpcGameStatisticBattleFinish);
            NetworkCRC.RegisterBehaviour("UserStatisticAspect", 0);
        }

        #endregion Network
    }
}
