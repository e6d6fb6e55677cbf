/*
 * Fills a container with one button per item of a player's in-game equipment, and clears it again.
 * Initialize asks the shared UIButtonFactory for ability, tower, reinforcement and weapon buttons,
 * in that order, and parents each one under equipmentParent. Hide destroys whatever children are
 * there, so calling Hide before a second Initialize keeps two sets from stacking.
 */
using Shared.Models;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Towers;
using Assets.Scripts.UI.Weapons;
using Assets.Scripts.UI.Reinforcements;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIEquipment : MonoBehaviour
  {
    [SerializeField]
    private RectTransform equipmentParent;

    public void Hide()
    {
      // The child count is read once before the loop. Unity's Destroy only takes effect at the end
      // of the frame, so GetChild(i) still finds every original child while the loop runs.
      for (int count = equipmentParent.childCount, i = 0; i < count; i++)
        Destroy(equipmentParent.GetChild(i).gameObject);
    }

    public void Initialize(InGameUserEquipmentModel equipment, InGameUserUpgradesModel upgradeModel)
    {
      var buttonFactory = Patterns.SingletonGameObject<UIButtonFactory>.Instance;
      var abilities = equipment.Abilities;
      UIAbilityButton button;
      foreach (var model in abilities)
      {
        if (UniqueItemsManager.IsUniqueItem(model))
          continue;
        button = buttonFactory.GetAbilityButton(model);
        // Passing false keeps the button's local layout values instead of its world position, so
        // the parent's layout places it.
        button.transform.SetParent(equipmentParent, false);
      }
      var towers = equipment.Towers;
      UITowerButton towerButton;
      foreach (var tower in towers)
      {
        towerButton = buttonFactory.GetTowerButton(tower);
        towerButton.transform.SetParent(equipmentParent, false);
        // Tower and reinforcement buttons have DisableElements called only after they are
        // parented.
        towerButton.DisableElements();
      }
      var reinforcements = equipment.Reinforcements;
      UIReinforcementButton reinforcementButton;
      foreach (var reinforcement in reinforcements)
      {
        reinforcementButton = buttonFactory.GetReinforcementButton(reinforcement);
        reinforcementButton.transform.SetParent(equipmentParent, false);
        reinforcementButton.DisableElements();
      }

      var guns = equipment.Guns;
      UIWeaponButton weaponButton;
      foreach (var gun in guns)
      {
        // Guns whose prototype equals GunManager.DEFAULT_GUN_ID, or that count as unique items,
        // get no button.
        if (gun.Prototype == GunManager.DEFAULT_GUN_ID) continue;
        if (UniqueItemsManager.IsUniqueItem(gun.Prototype)) continue;
        weaponButton = buttonFactory.GetWeaponButton(gun.Prototype);
        weaponButton.ShowPerks(true, gun.Perks, gun.Prototype);

        var stars = 0;
        // The star rank prefers the upgrade entry keyed by the prototype id plus "_upgrade". A
        // null upgradeModel, a null Weapons map or a missing key falls back to CalculateStars on
        // the gun itself.
        if (upgradeModel?.Weapons != null && upgradeModel.Weapons.ContainsKey(gun.Prototype + "_upgrade"))
        {
          stars = GunVisualCtrl.CalculateStarsLevel(upgradeModel.Weapons[gun.Prototype + "_upgrade"]);
        }
        else
        {
          stars = GunVisualCtrl.CalculateStars(gun);
        }
        weaponButton.EnableRankBackground(stars);
        weaponButton.transform.SetParent(equipmentParent, false);
      }
    }
  }
}
