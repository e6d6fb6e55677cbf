/*
 * Marks an object dead once its health reaches zero. Update keeps looking for the health aspect
 * until one is found and then subscribes to its changes once. The first change that leaves health
 * at or below zero latches IsDead, raises OnDeath with two null arguments and sends the owner to
 * cache.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine.Networking;
using ISerializer = Shared.UnityHelpers.NetworkExtension.ISerializer;

namespace ClientSideTutorials.Aspects
{
    public class TutorialDeathAspect : BaseNetworkAspect, IDeathAspect
    {
        public event Action<IGameObject, IGameObject> OnDeath;
        public bool IsDead { get; private set; }

        private IHealthAspect healthAspect;
        /// <summary>
        /// Guards the subscription so the handler is added only once.
        /// </summary>
        private bool isHealthAspectsSetted;

        /// <summary>
        /// Resetting IsDead here lets a reused object die again.
        /// </summary>
        public override void AllAspectsStarted()
        {
            IsDead = false;
        }

        public void Update()
        {
            // Death is seen only on health changes after this subscription. Health already at zero
            // waits for the next change.
            if (!isHealthAspectsSetted)
            {
                if (healthAspect == null)
                {
                    healthAspect = Owner.GetActiveAspect<IHealthAspect>();
                }

                if (healthAspect != null)
                {
                    isHealthAspectsSetted = true;
                    healthAspect.OnHealthChange += OnHealthChange;
                }
            }
        }

        private void OnHealthChange(float f)
        {
            if (!IsDead)
            {
                if (healthAspect.CurrentHealth <= 0f)
                {
                    IsDead = true;
                    // OnDeath passes null for both objects; handlers must allow that.
                    OnDeath?.Invoke(null, null);
                    Owner.SendToCache();
                }
            }
        }

        /// <summary>
        /// Setting IsDead stops later health changes from raising OnDeath again.
        /// </summary>
        public override void Release()
        {
            IsDead = true;
        }

        #region Network

        /// <summary>
        /// Serialization adds nothing beyond the base.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
