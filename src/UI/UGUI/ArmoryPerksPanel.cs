/*
 * Decides which perk slot of a gun an upgrade goes into, and asks the player only when no slot can
 * be chosen automatically. The public InsertPerk tries, in order: the slot already holding the
 * same item, the next free slot, then the first expired active perk. If none applies, it shows a
 * gun preview and stores the gun, upgrade and callback for OnPerk1, OnPerk2 or OnClose. The
 * private InsertPerk reports a metric, sends the upgrade request with the callback and hides the
 * panel.
 */
using System;
using SolleTia.BackEnd.Inventory;
 using Core.Metrica;
 using SolleTia.BackEnd;
 using Shared;
using Shared.Models;
using UnityEngine;

namespace UI.UGUI
{
    public class ArmoryPerksPanel: MonoBehaviour
    {
        [SerializeField]
        private Transform gunPreviewPos;

        private string _gunId;
        private string _upgradeId;
        private Action<bool> _callBack;

        public void InsertPerk(string gunClass, string upgradeId, Action<bool> callBack)
        {
            var gunModel =  PlayFabInventoryGuns.GetGunModelByPrototype(gunClass);
            var upgrade = PlayFabInventoryGunUpgrades.GetUpgrade(upgradeId);
            var perks = gunModel.PerksList;
            for (var i = 0; i < perks.Length; i++)
            {
                // Reinstalling the same upgrade reuses the slot it already occupies.
                if( perks[i] != upgrade.ItemId)
                    continue;
                
                InsertPerk(gunClass, upgradeId, i, callBack);
                return;
            }

            // A free slot exists when fewer perks are listed than the gun allows: PerksCount 2
            // with one listed perk gives index 1.
            if( perks.Length < gunModel.PerksCount)
            {
                InsertPerk(gunClass, upgradeId, perks.Length, callBack);
                return;
            }

            if (gunModel.ActivePerks != null)
            {
                for (var i = 0; i < gunModel.ActivePerks.Length; i++)
                {
                    // Perks still in force are skipped, so the first expired one is replaced.
                    if (gunModel.ActivePerks[i].expirationDate > DateTime.UtcNow)
                    {
                        continue;
                    }


                    InsertPerk(gunClass, upgradeId, i, callBack);
                    return;
                }
            }
            UIExtensions.DestroyAllChilds(gunPreviewPos.gameObject);

            var gunButtonPrefab = GameButtonPrefabs.WeaponIdToButton(gunModel.Prototype);
            
            var gun = UIHelper.AddChild(gunPreviewPos.gameObject, gunButtonPrefab);
            gun.GetComponent<WeaponUIHandler>().Refresh();
            gun.GetComponent<WeaponUIHandler>().DontShowLevelAndTimer = true;
            // Stored so the slot buttons and OnClose can finish the request later.
            _gunId = gunClass;
            _upgradeId = upgradeId;
            _callBack = callBack;
            Show();
        }

        public void OnClose()
        {
            if (_callBack != null)
            {
                // Closing without a choice reports false to the caller.
                _callBack(false);
            }

            Hide();
        }

        public void OnPerk1()
        {
            InsertPerk(_gunId, _upgradeId, 0, _callBack);
        }

        public void OnPerk2()
        {
            InsertPerk(_gunId, _upgradeId,1, _callBack);
        }
        
        private void Hide()
        {
            // Clearing the stored state means a later OnClose invokes no callback.
            _gunId = string.Empty;
            _upgradeId = string.Empty;
            _callBack = null;
            gameObject.SetActive(false );
        }

        private void Show()
        {
            gameObject.SetActive(true);
        }

        private void InsertPerk(string gunClass, string upgradeId, int perkIndex, Action<bool> callBack)
        {
            // A failure while reporting the metric is caught and logged, so the upgrade request
            // below still runs.
            try
            {
                var gunModel =  PlayFabInventoryGuns.GetGunModelByPrototype(gunClass);
                var upgrade = PlayFabInventoryCtrl.GetUpgrade(upgradeId);
                var perks = gunModel.PerksList;
                // "none" is reported when a free slot remains; otherwise it reports the name of
                // the perk at the chosen index.
                Metrica.ReportPerkInstall(upgrade.ItemId, perks.Length < gunModel.PerksCount ? "none" : gunModel.ActivePerks[perkIndex].Name);
            }
            catch (Exception e)
            {
                Core.Debug.LogError($"Метрика обосралась при передачи перков. {e.Message} | {e}");    
            }
           
            PlayFabInventoryCtrl.UpgardeGun(gunClass, upgradeId, perkIndex, callBack);
            
            Hide();
        }
    }
}
