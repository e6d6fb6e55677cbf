/*
 * Serializable config holding a PlayFabId and the UpgradeElement entries that define upgradable
 * fields; it creates no runtime object.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Shared.GameLogic.Configures.Upgrades
{
    [System.Serializable]
    public class UpgradesConfig : Config<IUpgrade, IGameObject>, IPlayfabIdConfig
    {
        [SerializeField] public string playFabId;
        public List<UpgradeElement> Upgrades = new List<UpgradeElement>();

        public string PlayFabId
        {
            get { return playFabId; }
            set { playFabId = value; }
        }

        public override IUpgrade Create(IGameObject owner)
        {
            // Only logs a message and returns null, so callers of Create get no IUpgrade.
            Debug.Log("Возможно пригодится при создании прокачиваемых сущностей.");
            return null;
        }
    }
}
