/*
 * Tutorial step that gives a player with an empty gun inventory two starting guns by crafting each
 * listed class through the inventory controller. A static counter tracks successful craft
 * callbacks. When it reaches two, the weapon selector is rebuilt from the weapon button prefabs so
 * the new guns appear.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using Shared.Models;
using UI.UGUI;
using UnityEngine;

public class TutorialAction_CVreateTwoWeapons :
		ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction
{
	string[] classesToCreate = new string[]
	{
		"Gun-SMG",
		"Gun-Sword"
	};
	
	/// <summary>
	/// Static and shared by all instances. The refresh fires only when the count equals exactly 2,
	/// so later successes push it past 2 and trigger nothing.
	/// </summary>
	private static int craftedGunsCount = 0; 
    public override void StartAction()
    {
		CraftTwoWeapons();
    }

	public void CraftTwoWeapons()
	{
		List<InGameGunModel> gunModels = PlayFabInventoryGuns.GetGuns();

		if (gunModels.Count > 0)
		{
			return;
		}

		foreach (string className in classesToCreate)
		{
			try
			{
				PlayFabInventoryCtrl.CraftGun(className, CraftCallBack);
			}
			catch (System.Exception e)
			{
				// A craft call that throws is still reported through the callback as a failure, so
				// it is never counted.
				CraftCallBack(false, new InGameGunModel(){});
				Debug.LogError(e);
			}
		}
		

	}

	private void CraftCallBack(bool result, InGameGunModel craftedGun)
	{
		if (result)
		{
			craftedGunsCount++;
				
			if (craftedGunsCount == 2)
			{
				RefreshEquipment();
			}
		}
	}

	private void RefreshEquipment()
	{
		EquipmentSlotsController.instance.selectEquipment.weaponsSelector.Init(GameButtonPrefabs.WeaponButtons);
	}
}
