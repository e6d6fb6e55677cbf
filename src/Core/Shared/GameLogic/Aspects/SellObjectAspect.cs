/*
 * Lets the owner of a unit or tower sell it. StartAspect caches the network identity, sets the buy
 * price from config and subscribes to hits on the owner. A hit opens the sell dialog only for the
 * local user who owns the object. Confirming the dialog sends a sell message with the object's net
 * id to the server. Release undoes the hit subscription and releases the price value.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    public class SellObjectAspect : BaseNetworkAspect, ISellableAspect
    {
        /// <summary>
        /// Constructed with 999, then re-initialized in StartAspect from the configured buy price
        /// for the owner's user id.
        /// </summary>
        public ComplexFloatValue BuyPrice { get; } = new ComplexFloatValue(999);

        /// <summary>
        /// Cached in StartAspect, so OnSellAction relies on StartAspect having run first.
        /// </summary>
        private NetworkIdentity networkIdentity;
        
        private SellObjectAspectConfig Config => GetConfig<SellObjectAspectConfig>();
        public Action OnSold { get; set; }
        public bool IsSold { get; private set; }


        public override void StartAspect()
        {
            networkIdentity = Owner.Cast<INetworkGameObject>().NetworkIdentity;
            IsSold = false;
            // Paired with the unsubscribe in Release; without it OnHitMe would keep firing after
            // the aspect is released.
            Client.Game.GameObjectHitter.SubscribeToHit(Owner, OnHitMe);

            BuyPrice.InitializeValue(Config.BuyPrice, Owner.UserId);
        }

        

        public override void Release()
        {
            BuyPrice.Release();
            Client.Game.GameObjectHitter.UnsubscribeToHit(Owner, OnHitMe);
        }

        public override void InitializeSerializableVariables()
        {
            // Registers BuyPrice with the aspect's serializable variables so it takes part in
            // network serialization.
            AddNewVariable(BuyPrice);
        }

        private void OnHitMe()
        {
            var user = Client.Game.Data.Users.GetCurrent();
            // Hits are ignored when selling is disabled, when there is no current user or user
            // object, or when the current user's id differs from the owner's id.
            if (!Config.IsAbleToSell || user == null || user.InGameUserModel.GetUserObject() == null || !user.InGameUserModel.GetUserObject().UserId.Equals(Owner.UserId))
            {
                return;
            }
            
            BuildableAreasController.ShowNodesMesh(false);
            // The offered amount truncates toward zero: a buy price of 99 with a coefficient of
            // 0.5 gives 49.5, shown as 49.
            Client.Game.UI.SellObjectManager.Show(Owner, (int)(BuyPrice.CurrentValue * Config.SellСoefficient), OnSellAction);
        }

        private void OnSellAction()
        {
            // Only the net id is sent; IsSold and OnSold are not changed here.
            var message = new SellObjectEventMessage
            {
                NetId = networkIdentity.netId.Value
            };

            Client.UnityNetworkController.SendMessageToServer(GameServerMsgTypes.OnSellObjectEvent, message);
            Debug.LogNetworkMessage($"Send OnSellObjectEvent");
        }

        private void UNetVersion()
        {
        }
    }
}
