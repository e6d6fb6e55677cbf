/*
 * Builds the perk icon rows for a gun in the armory panel. Each public entry first clears the
 * containers. It then adds one button per unexpired active perk to a grid and pads that grid with
 * "emptySlot" buttons up to two. It can also add a highlighted preview of an upgrade perk inside a
 * glow border. perksCount is shared by these steps and is reset only in Clear, so the counts from
 * every grid filled after one Clear add up.
 */
using System;
using Shared.Models;
using UnityEngine;

namespace UI.UGUI
{
    public class ArmoryPanelPerksVisualCtrl : MonoBehaviour
    {
        [SerializeField] private GameObject perks;
        [SerializeField] private GameObject perksLayouotPanel;
        [SerializeField] private GameObject perksUpgrade;
        [SerializeField] private GameObject perkUpgradePos;
        [SerializeField] private GameObject perksAnimation;
        

        /// <summary>
        /// Number of perk buttons added since the last Clear; FillEmpty pads only the slots below
        /// two that this leaves.
        /// </summary>
        private int perksCount = 0;

        public void ShowPerks(InGameGunModel gun)
        {
            Clear();

            // The same perks are drawn into the plain grid here and into the upgrade grid by
            // ShowGunUpgradePerks, with perksCount carried over between the two.
            ShowPerks(gun.ActivePerks, perks);
            FillEmpty(perks);

            ShowGunUpgradePerks(gun);
        }

        public void ShowPerks(InGameGunModel gun, string upgradeId)
        {
            Clear();

            perksLayouotPanel.SetActive(true);
            ShowPerks(gun.ActivePerks, perksUpgrade);
            FillEmpty(perksUpgrade);
            // The upgrade preview is added after padding, so it never takes the place of an empty
            // slot.
            ShowUpgrade(upgradeId);
        }

        public void ShowGunUpgradePerks(InGameGunModel gun)
        {
            ShowPerks(gun.ActivePerks, perksUpgrade);
            FillEmpty(perksUpgrade);
        }


        void Clear()
        {
            perks.DestroyAllChilds();
            perksUpgrade.DestroyAllChilds();
            perkUpgradePos.DestroyAllChilds();
            perksLayouotPanel.SetActive(true);
            perksCount = 0;
            
            perksAnimation.SetActive(false);
        }
 
        public void HidePerksPanel()
        {
            perksLayouotPanel.SetActive(false);
        }

        public void ShowPerksPanel()
        {
            perksLayouotPanel.SetActive(true);
        }


        private void ShowPerks(PerkModel[] perkList, GameObject grid)
        {
            if (perkList != null && perkList.Length > 0)
            {

                for (var i = 0; i < perkList.Length; i++)
                {
                    var perkButtonPrefab = GameButtonPrefabs.PerkIdToButton(perkList[i].Name);
                    
                    if (perkButtonPrefab != null)
                    {
                        // Expired perks are skipped and not counted, so FillEmpty shows an empty
                        // slot in their place.
                        if (perkList[i].expirationDate <= DateTime.UtcNow)
                        {
                            continue;
                        }

                        var go = UIHelper.AddChild(grid, perkButtonPrefab);
                        go.GetComponent<PerkUIHandler>().SetExpiration(perkList[i].expirationDate, true);
                        go.GetComponent<PerkUIHandler>().SetDurationLabelState(false);
                        perksCount++;
                    }
                    else
                    {
                        // A perk with no matching prefab is logged and not counted.
                        Debug.LogError("CANT FIND PERK BUTTON: " + perkList[i].Name);
                    }
                }
            }
        }

        void ShowUpgrade(string upgradePerk)
        {
            // With no upgrade id, no preview is added and the animation object stays as Clear left
            // it, inactive.
            if (string.IsNullOrEmpty(upgradePerk))
            {
                return;
            }

            var upgradeBorder = GameButtonPrefabs.CustomIdToButton("iconPerkUpdateGlow");
            var perkButtonPrefab = GameButtonPrefabs.PerkIdToButton(upgradePerk);

            if (perkButtonPrefab != null && upgradeBorder != null)
            {
                var border = UIHelper.AddChild(perkUpgradePos, upgradeBorder);
                // The perk button is nested inside the glow border object rather than placed
                // beside it.
                var go = UIHelper.AddChild(border, perkButtonPrefab);
                go.GetComponent<PerkUIHandler>().ShowDuration();
                go.GetComponent<PerkUIHandler>().SetDurationLabelState(true);
                perksCount++;
            }

            // The animation turns on even when one of the two prefab lookups fails and no preview
            // was added.
            perksAnimation.SetActive(true);
        }

        void FillEmpty(GameObject grid)
        {
            // For example, perksCount 1 adds one empty slot, and 2 or more adds none.
            for (var i = perksCount; i < 2; i++)
            {
                var perkButtonPrefab = GameButtonPrefabs.PerkIdToButton("emptySlot");

                if (perkButtonPrefab != null)
                {
                    UIHelper.AddChild(grid, perkButtonPrefab);
                }
            }
        }
    }
}
