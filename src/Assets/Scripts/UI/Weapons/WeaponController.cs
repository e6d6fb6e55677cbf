/*
 * Builds and reorders the weapon buttons for a unit's equipped guns.
 * CreateAndInitializeWeaponButtons destroys the old buttons and copies the unit's guns into
 * equippedGuns. It then places one button per gun in slots taken from the supplied callback and
 * registers each slot with the slots manager. Switching guns rotates equippedGuns so the chosen
 * gun moves to index 0, then re-initializes the existing buttons in the new order. Afterwards the
 * first slot's manager entry is pointed at the gun at index 1.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using UnityEngine;

namespace Assets.Scripts.UI.Weapons
{
    class DisarmState
    {
        public DisarmState(bool state, string weaponId)
        {
            State = state;
            WeaponId = weaponId;
        }

        public bool State { get; private set; }

        public string WeaponId { get; private set; }
    }

    public class WeaponController
    {
        private const int MainSlot = 0;

        private readonly List<UIWeaponButton> uiWeaponsButtons = new List<UIWeaponButton>();

        private readonly List<DisarmState> disarmStates = new List<DisarmState>();

        /// <summary>
        /// Scratch list for the reordered guns. RebuildEquippedGuns fills it, and
        /// SetRebuildedGunsToEquiped copies it into equippedGuns.
        /// </summary>
        private readonly List<Shared.Models.InGameGunModel> rebuildedGuns = new List<Shared.Models.InGameGunModel>();

        /// <summary>
        /// Current gun order. Index i matches uiWeaponsButtons[i], which ChangeGun relies on when
        /// re-initializing buttons.
        /// </summary>
        private readonly List<Shared.Models.InGameGunModel> equippedGuns = new List<Shared.Models.InGameGunModel>();

        public void CreateAndInitializeWeaponButtons(Func<RectTransform> getNextEmptySlot, IGameObject unitObject)
        {
            RemoveAllButtons();

            GenerateGunsButtons(getNextEmptySlot, unitObject);
        }

        /// <summary>
        /// Also empties both gun lists, which discards any rotated order from earlier switches.
        /// </summary>
        public void RemoveAllButtons()
        {
            if (uiWeaponsButtons != null)
            {
                foreach (var button in uiWeaponsButtons)
                {
                    UnityEngine.Object.Destroy(button.gameObject);
                }

                uiWeaponsButtons.Clear();
            }

            rebuildedGuns.Clear();
            equippedGuns.Clear();
        }

        private void GenerateGunsButtons(Func<RectTransform> getNextEmptySlot, IGameObject unitObject)
        {
            // A null unit, or one without an active equipment aspect, leaves the slots empty.
            IEquipmentAspect equipment = unitObject?.GetActiveAspect<IEquipmentAspect>();

            if (equipment == null)
                return;

            GenerateEquipedGuns(equipment.GetGuns());

            // When rebuildedGuns holds the same ids as the fresh list, the stored rotated order
            // replaces the order returned by GetGuns.
            if (ValidatePreviousGunsEquality())
            {
                SetRebuildedGunsToEquiped();
            }

            for (var index = 0; index < equippedGuns.Count; index++)
            {
                RectTransform currentRectTransform = getNextEmptySlot();
                var uiWeaponButton = UIBattleManager.Instance.ButtonFactory.GetWeaponButton(equippedGuns[index], true, true);
                currentRectTransform.AddInChildren(uiWeaponButton);
                uiWeaponsButtons.Add(uiWeaponButton);
                var panelSlotButtonTransform = currentRectTransform.transform.parent.GetComponent<SlotButtonElement>();
                // Registers the slot with the manager as a weapon slot keyed by the gun id.
                Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(panelSlotButtonTransform, SlotsButtonsType.Weapon, equippedGuns[index].GunId);
            }

            ChangeFirstWeaponButtonId();
        }

        /// <summary>
        /// True when both lists have the same length and every equipped gun id occurs in
        /// rebuildedGuns. Order is ignored, so [A,B] matches [B,A].
        /// </summary>
        private bool ValidatePreviousGunsEquality()
        {
            if (equippedGuns.Count != rebuildedGuns.Count)
                return false;

            foreach (var equipedGun in equippedGuns)
            {
                if (rebuildedGuns.Find(x => x.GunId == equipedGun.GunId) == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Ignores a null gun and any gun that is not equipped or is already at index 0, since
        /// GetGunIndex returns -1 or 0 for those.
        /// </summary>
        public void ChangeGunFromServer(IGun gun)
        {
            if (gun == null)
            {
                return;
            }

            int selectedGunId = GetGunIndex(gun.GunModel.GunId);

            if (selectedGunId <= 0)
            {
                return;
            }
	        ChangeGun(gun.GunModel.GunId);
        }

        public void ChangeGunFromClient(string gunId)
        {
            int selectedGunId = GetGunIndex(gunId);
            if (selectedGunId <= 0)
            {
                return;
            }

	        ChangeGun(gunId);
		}

			private void ChangeGun(string gunId)
	        {
				// With fewer than two guns there is nothing to rotate.
				if (equippedGuns.Count < 2)
				{
					return;
				}

				RebuildEquippedGuns(GetGunIndex(gunId));
				for (var i = 0; i < uiWeaponsButtons.Count; i++)
				{
					// Reuses the existing buttons in place, pairing button i with the gun now at
					// index i.
					uiWeaponsButtons[i].Initialize(equippedGuns[i], true);
					var slotButtonElement = (uiWeaponsButtons[i].transform.parent.parent).GetComponent<SlotButtonElement>();
					Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(slotButtonElement, SlotsButtonsType.Weapon, equippedGuns[i].GunId);
				}

	        ChangeFirstWeaponButtonId();
		}

        /// <summary>
        /// The first slot's manager entry is set to the gun at index 1, while its button shows the
        /// gun at index 0. Any exception is logged rather than rethrown.
        /// </summary>
        private void ChangeFirstWeaponButtonId()
        {
            try
            {
                if (equippedGuns.Count < 2)
                {
                    return;
                }

                var firstWeaponSlotButtonElement = uiWeaponsButtons[0].transform.parent.parent.GetComponent<SlotButtonElement>();
                Core.Client.Game.UI.SlotsElementsManager.SetButtonSlotByType(firstWeaponSlotButtonElement, SlotsButtonsType.Weapon, equippedGuns[1].GunId);
            }
            catch (Exception e)
            {
                Core.Debug.LogError("Posositos exception = " + e);
            }
        }

        /// <summary>
        /// Index 0 or 1 swaps the first two guns. A higher index moves that gun to the front, keeps
        /// guns 1..n-1 in order and appends the old first gun. For example, [A,B,C,D] with index 2
        /// becomes [C,B,D,A], and with index 1 becomes [B,A,C,D].
        /// </summary>
        private void RebuildEquippedGuns(int selectedGunId)
        {
            rebuildedGuns.Clear();

			if (selectedGunId == 0 || selectedGunId == 1)
			{
				rebuildedGuns.Add(equippedGuns[1]);
				rebuildedGuns.Add(equippedGuns[0]);

				for (int i = 2; i < equippedGuns.Count; i++)
				{
					rebuildedGuns.Add(equippedGuns[i]);
				}
			}
			else
			{
	            // Index -1 (gun not equipped) or an out-of-range index logs an error and leaves
	            // equippedGuns unchanged, although rebuildedGuns has already been cleared.
	            if (selectedGunId == -1 || equippedGuns == null || selectedGunId >= equippedGuns.Count)
	            {
	                Core.Debug.LogError("Some error while try get equiped guns!!!");
	                return;
	            }

	            rebuildedGuns.Add(equippedGuns[selectedGunId]);

	            for (int i = 1; i < equippedGuns.Count; i++)
	            {
	                if (i == selectedGunId)
	                    continue;

	                rebuildedGuns.Add(equippedGuns[i]);
	            }

	            rebuildedGuns.Add(equippedGuns[0]);
		    }

            SetRebuildedGunsToEquiped();
        }

        private void SetRebuildedGunsToEquiped()
        {
            equippedGuns.Clear();

            foreach (var gun in rebuildedGuns)
            {
                equippedGuns.Add(gun);
            }
        }

        /// <summary>
        /// Linear search by GunId that returns -1 when the id is absent. gunId must not be null,
        /// because Equals is called on it.
        /// </summary>
        private int GetGunIndex(string gunId)
        {
            for (var index = 0; index < equippedGuns.Count; index++)
            {
                var gunItem = equippedGuns[index];
                if (gunId.Equals(gunItem.GunId))
                {
                    return index;
                }
            }

            return -1;
        }

        private void GenerateEquipedGuns(Shared.Models.InGameGunModel[] guns)
        {
            equippedGuns.Clear();

            foreach (var gun in guns)
            {
                equippedGuns.Add(gun);
            }
        }

        private void OnDisarmStateChanged(bool isDisarmed, string weaponId)
        {
            UIWeaponButton button = uiWeaponsButtons.Find(weapon => weapon.WeaponId == weaponId);

            if (button != null)
            {
                button.SetDisarmState(isDisarmed);
                if (isDisarmed)
					disarmStates.Add(new DisarmState(true, weaponId));
                else
                    disarmStates.RemoveAll(e => e.WeaponId == weaponId);
            }
            else
            {
                Core.Debug.Log("Cant find disarmed weapon, id = " + weaponId);
            }
        }

        private void SetDisarmState(string weaponId)
        {
            UIWeaponButton button = uiWeaponsButtons.Find(weapon => weapon.WeaponId == weaponId);

            if (button != null)
            {
                button.SetDisarmState(true);
            }
        }
    }
}
