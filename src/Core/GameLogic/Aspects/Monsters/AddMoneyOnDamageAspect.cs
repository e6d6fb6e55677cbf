/*
 * Shows a gold amount taken from config on one client when the server targets that client with
 * TargetSyncMoney on a unit or tower. The static constructor registers InvokeRpcTargetSyncMoney
 * under a fixed id so that incoming calls reach this type. That handler returns early unless a
 * client is active, then calls TargetSyncMoney, which finds the owner's gold visual aspect and
 * passes it the configured count.
 */
using Core.GameLogic.Aspects.GoldVisual;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.Monsters
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class AddMoneyOnDamageAspect : BaseNetworkAspect, IMoneyAdderOnDamage
    {
        private AddMoneyOnDamageAspectConfig Config
        {
            get { return GetConfig<AddMoneyOnDamageAspectConfig>(); }
        }

        public override void Release()
        {
        }

        [TargetRpc]
        public void TargetSyncMoney(NetworkConnection target)
        {
            // If the owner has no gold visual aspect, nothing is shown and an error names the
            // owner's game object.
            var goldVisualAspect = Owner.GetActiveAspect<IGoldVisualAspect>();
            if (goldVisualAspect == null)
            {
                Debug.LogError($"Can't find gold visual aspect on monster + {Owner.gameObject.name}!!!");
                return;
            }
            Owner.GetActiveAspect<IGoldVisualAspect>().ShowGold(Config.MoneysCount);
        }

        #region Network

        /// <summary>
        /// The reader is never read, because this call carries no arguments besides the target
        /// connection.
        /// </summary>
        protected static void InvokeRpcTargetSyncMoney(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC TargetSyncMoney called on server.");
                return;
            }
            ((AddMoneyOnDamageAspect)obj).TargetSyncMoney(ClientScene.readyConnection);
        }

        static int kTargetRpcTargetSyncMoney = -966453872;
        static AddMoneyOnDamageAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(AddMoneyOnDamageAspect), kTargetRpcTargetSyncMoney, InvokeRpcTargetSyncMoney);
            NetworkCRC.RegisterBehaviour("AddMoneyOnDamageAspect", 0);
        }

        #endregion Network
    }
}
