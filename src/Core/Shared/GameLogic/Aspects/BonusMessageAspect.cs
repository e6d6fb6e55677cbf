/*
 * Shows a localized bonus notice on clients at the owner's current position when the server
 * invokes RpcBonusMessage. The text comes from the localization key in BonusMessageAspectConfig.
 * The static constructor registers the RPC handler with Unity networking so that incoming calls
 * reach the instance method.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    ///     Аспект выводит сообщение о бонусе.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Projectile)]
    public class BonusMessageAspect : BaseNetworkAspect, IBonusMessageAspect
    {
        private BonusMessageAspectConfig Config => GetConfig<BonusMessageAspectConfig>();

        [ClientRpc]
        private void RpcBonusMessage()
        {
            // The position is read when the RPC arrives, so the popup appears wherever the owner
            // is on this client at that moment.
            UIBattleManager.Instance.TextManager.ShowBonusInfo(global::UI.UGUI.Localization.Get(Config.LocalizationNameBonus), Owner.transform.position);
        }

        public override void AllAspectsStarted()
        {

        }

        public override void Release()
        {

        }

        #region Network

        protected static void InvokeRpcRpcBonusMessage(NetworkBehaviour obj, NetworkReader reader)
        {
            // The handler runs only on an active client. A server-side call logs an error and
            // returns without showing anything.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBonusMessage called on server.");
                return;
            }
            ((BonusMessageAspect)obj).RpcBonusMessage();
        }

        /// <summary>
        /// Hash that identifies this RPC in network messages. Sender and receiver must agree on it
        /// for the call to be routed.
        /// </summary>
        static int kRpcRpcBonusMessage = 1033822157;
        static BonusMessageAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(BonusMessageAspect), kRpcRpcBonusMessage, InvokeRpcRpcBonusMessage);
            NetworkCRC.RegisterBehaviour("BonusMessageAspect", 0);
        }

        #endregion Network
    }
}
