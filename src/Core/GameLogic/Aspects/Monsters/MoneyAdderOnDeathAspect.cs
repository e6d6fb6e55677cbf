/*
 * Shows a gold amount chosen by the server on one targeted client, for units and towers. The
 * static constructor registers InvokeRpcTargetSyncMoney under a fixed id. On an active client,
 * that handler reads the amount as a packed unsigned integer, casts it to int and passes it to
 * TargetSyncMoney. TargetSyncMoney then forwards the amount to the owner's gold visual aspect.
 */
using Core.GameLogic.Aspects.GoldVisual;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.Monsters
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class MoneyAdderOnDeathAspect : BaseNetworkAspect, IMoneyAdderOnDeath
    {
        public override void Release()
        {
        }

        [TargetRpc]
        public void TargetSyncMoney(NetworkConnection target, int moneysCount)
        {
            var goldVisualAspect = Owner.GetActiveAspect<IGoldVisualAspect>();
            if (goldVisualAspect == null)
            {
                Debug.LogError($"Can't find gold visual aspect on monster + {Owner.gameObject.name}!!!");
                return;
            }
            Owner.GetActiveAspect<IGoldVisualAspect>().ShowGold(moneysCount);
        }

        #region Network

        protected static void InvokeRpcTargetSyncMoney(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC TargetSyncMoney called on server.");
                return;
            }
            ((MoneyAdderOnDeathAspect)obj).TargetSyncMoney(ClientScene.readyConnection, (int)reader.ReadPackedUInt32());
        }

        static int kTargetRpcTargetSyncMoney = 407523635;
        static MoneyAdderOnDeathAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(MoneyAdderOnDeathAspect), kTargetRpcTargetSyncMoney, InvokeRpcTargetSyncMoney);
            NetworkCRC.RegisterBehaviour("MoneyAdderOnDeathAspect", 0);
        }

        #endregion Network
    }
}
