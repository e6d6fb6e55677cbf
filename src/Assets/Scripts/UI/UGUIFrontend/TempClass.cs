/*
 * Asks the backend inventory controller to craft each gun id in a fixed list, one call per id.
 * After each craft reported as successful, it reinitializes the equipment screen's weapon selector
 * so that the crafted gun can appear.
 */
using System;
using Shared;
using Shared.Models;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.UGUIFrontend
{
    class TempClass : MonoBehaviour
    {
        public void Do()
        {
            string[] guns =
            {
                "Gun-SMG",
                "Gun-Sword",
                "Gun-Machinegun",
                "Gun-Shotgun",
                "Gun-HealGun",
                "Gun-Flamethrower",
                "Gun-Tesla",
                "Gun-Rocket"
            };

            foreach (string gun in guns)
            {
                // The try sits inside the loop, so an exception thrown for one id is logged and
                // the remaining ids are still requested.
                try
                {
                    SolleTia.BackEnd.PlayFabInventoryCtrl.CraftGun(gun, CraftCallBack);

                }                
                catch (Exception ex)
                {
                    Debug.LogError(ex);                    
                }
            }
        }

        /// <summary>
        /// Used as the completion callback for every CraftGun call; the crafted gun model itself is
        /// not used here.
        /// </summary>
        private void CraftCallBack(bool result, InGameGunModel craftedGun)
        {
            if (result)
            {
                RefreshEquipment();
            }
            else
                Debug.LogError("false");
        }

        private void RefreshEquipment()
        {
            EquipmentSlotsController.instance.selectEquipment.weaponsSelector.Init(null);
        }
    }
}
