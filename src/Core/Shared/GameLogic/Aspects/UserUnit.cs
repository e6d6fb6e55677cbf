/*
 * Tracks the unit that an owner object controls, known by network id, resolving it lazily from the
 * client's object container and copying the owner's BelongsToUser flag onto it. SetUnit changes
 * the id, CacheUnit looks the object up, and SetCachedUnit swaps it in, firing OnUnitDestroyed for
 * the old unit and OnUnitCreated for the new one. A failed lookup is retried one frame later while
 * the owner is still set and the client is in game state.
 */
using System;
using System.Collections;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    public class UserUnit
    {
        public UserUnit(IGameObject owner)
        {
            Owner = owner;
            Owner.OnChangeBelongToUser += OnChangeOwnerBelongToUser;
        }

        public IGameObject Owner { get; set; }
        public Action OnUnitCreated { get; set; }
        public Action OnUnitDestroyed { get; set; }
        private IGameObject cachedUnit;
        /// <summary>
        /// Tries the lookup again on every read while nothing is cached.
        /// </summary>
        public IGameObject Unit
        {
            get
            {
                if (cachedUnit == null)
                {
                    CacheUnit();
                }
                return cachedUnit;
            }
        }
        private uint? UnitNetworkId;

        public void Release()
        {
            cachedUnit = null;
            UnitNetworkId = null;
            Owner.OnChangeBelongToUser -= OnChangeOwnerBelongToUser;
            Owner = null;
            OnUnitCreated = null;
            OnUnitDestroyed = null;
        }
        
        /// <summary>
        /// Equal or both-null values change nothing; the old unit has its flag cleared before the
        /// new one takes the owner's value.
        /// </summary>
        private void SetCachedUnit(IGameObject newCachedUnit)
        {
            if (Equals(newCachedUnit, cachedUnit))
            {
                return;
            }
            if (cachedUnit != null)
            {
                cachedUnit.BelongsToUser = false;
                OnUnitDestroyed?.Invoke();
            }

            cachedUnit = newCachedUnit;
            if (newCachedUnit != null)
            {
                cachedUnit.BelongsToUser = Owner.BelongsToUser;
                OnUnitCreated?.Invoke();
            }
        }

        /// <summary>
        /// A different id drops the cached unit first, while the same id keeps it, so calling
        /// SetUnit(7) twice fires no events.
        /// </summary>
        public IGameObject SetUnit(uint? unitNetworkId)
        {
            if (UnitNetworkId != unitNetworkId)
            {
                SetCachedUnit(null);
            }
            UnitNetworkId = unitNetworkId;
            CacheUnit();
            return cachedUnit;
        }
        private void CacheUnit()
        {
            if (!UnitNetworkId.HasValue)
            {
                SetCachedUnit(null);
                return;
            }

            SetCachedUnit(Client.Game.Data.ModeData.ObjectsContainer.GetObject(UnitNetworkId.Value));
            if (cachedUnit == null)
            {
                SharedSingletons.CoroutinesController.StartSimpleCoroutine(CacheCoroutine());
            }
        }

        private void OnChangeOwnerBelongToUser(bool newValue)
        {
            if (cachedUnit != null)
            {
                cachedUnit.BelongsToUser = newValue;
            }
        }

        /// <summary>
        /// Release sets Owner to null, which stops this retry.
        /// </summary>
        private IEnumerator CacheCoroutine()
        {
            yield return null;
            if (Owner != null && Client.StatusManager.IsInGameState())
            {
                CacheUnit();
            }
        }
    }
}
