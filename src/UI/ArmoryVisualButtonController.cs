/*
 * Shows a single gun button under selectedCharacterTransform and rebuilds it whenever the
 * equipment controller raises OnUpdateCharacter or another class calls UpdateElementVisual. The
 * static instance is set in Awake and cleared in OnDestroy, so the static call does nothing when
 * no controller is alive. SetCharacter destroys the previous button, picks one gun from the
 * inventory and instantiates that gun's button prefab with its perks visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using Shared.Models;
using UI.UGUI;
using UnityEngine;

namespace UI
{
	public class ArmoryVisualButtonController : MonoBehaviour
	{
		private static ArmoryVisualButtonController instance;
		
		private GameObject lastElementObject;
		
		[SerializeField]
		private Transform selectedCharacterTransform;

		private void Awake()
		{
			ArmoryVisualButtonController.instance = this;
            SolleTia.BackEnd.PlayFabEquipmentCtrl.OnUpdateCharacter += OnUpdateCharacter;
            SetCharacter();
        }

        private void OnDestroy()
        {
            ArmoryVisualButtonController.instance = null;
            SolleTia.BackEnd.PlayFabEquipmentCtrl.OnUpdateCharacter -= OnUpdateCharacter;
        }

        private void OnUpdateCharacter()
        {
			SetCharacter();
		}

		public static void UpdateElementVisual()
		{
			if (instance != null)
			{
				instance.SetCharacter();
			}
		}

		/// <summary>
		/// The gun with the latest unexpired perk wins; failing that, the last unique gun allowed
		/// for the current character; failing that, the first gun. Example: A has a perk ending in
		/// two days and B is a unique gun for this character. A sets the flag, so B is not chosen.
		/// </summary>
		private void SetCharacter()
		{
			try
			{
				if (lastElementObject != null)
				{
					Destroy(lastElementObject);
				}
				// The first inventory gun is the fallback; an empty inventory leaves it null, and
				// no button is created.
				InGameGunModel selectedGun = null;
				List<InGameGunModel> guns = PlayFabInventoryGuns.GetGuns();
                bool perkOrUniqueGunFind = false;
                if (guns.Count > 0)
                {
                    selectedGun = guns[0];
                }

				var uniqueGunList = UniqueItemsManager.UniqueGuns();

                var perkGunEngTime = new DateTime();
				
				foreach (var gun in guns)
				{
                    var isUniqueGun = uniqueGunList.Contains(gun.Prototype);
                    if (isUniqueGun)
                    {
                        // A unique gun that belongs to another character is skipped entirely, so
                        // its perks are never considered.
                        if (!UniqueItemsManager.IsUniqueItemForCurrentCharacter(gun.Prototype))
                        {
                            continue;
                        }
                        
                        if (!perkOrUniqueGunFind)
                        {
                            selectedGun = gun;
                        }
                    }
                    
                    // perkGunEngTime starts at DateTime's minimum value, so the first unexpired
                    // perk always qualifies, and each later perk must expire later still.
                    foreach (var perk in gun.ActivePerks)
						if (perk.expirationDate > DateTime.UtcNow && perk.expirationDate > perkGunEngTime)
						{
							selectedGun = gun;
							perkGunEngTime = perk.expirationDate;
							perkOrUniqueGunFind = true;
						}
				}

				if (selectedGun != null)
				{
					var buttonPrefab = GameButtonPrefabs.WeaponIdToButton(selectedGun.Prototype);
					lastElementObject = UIHelper.AddChild(selectedCharacterTransform, buttonPrefab);
					lastElementObject.GetComponent<WeaponUIHandler>().ShowPerks(true);
				}
			}
			catch (Exception)
			{
				Debug.LogError("Error while set weapons!");
			}
		}
	}
}
