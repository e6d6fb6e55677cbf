/*
 * Builds and keeps one menu character model under this transform, and rebuilds it when the shown
 * player's equipment, inventory, character choice or weapon upgrades change. CreatePlayer records
 * a copy of the equipment, the team, the player id and a gun key. It skips the rebuild when these
 * match the current visual, and only recolors when the team changes. Static events are subscribed
 * in Awake and removed in OnDestroy. Each event path ends in OnUpdateEqupment, which rebuilds only
 * in Automatic mode, once a model exists, and when the displayed id is the local player's.
 */
using System;
using Core;
using Core.Visuals;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using Shared;
using Shared.Models;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

public class MenuCharacterAnimCtrl : MonoBehaviour
{
	public GameObject playerPrefab;

	private Mode mode;

	private Equipment _equipment;
	private string _gunHash;
	private int _team;
	private string _playFabId;

	public GameObject PlayerObject { get; private set; }

	private void Awake()
	{
		PlayFabEquipmentCtrl.onUpdateEquipment += this.OnUpdateEqupment;
		PlayFabInventoryCtrl.onUpdateInventory += this.OnUpdateInventory;
		CharactersPanel.OnCharacterChanged += OnCharacterChanged;
		PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;
	}

	private void OnItemUpgraded(string itemId)
	{
		var info = UnlockableItemsManager.GetGameplayItemInfo(itemId);
		if (info != null && info.itemType.IsWeapon())
			OnUpdateInventory();
	}

	private void OnDestroy()
	{
		PlayFabEquipmentCtrl.onUpdateEquipment -= this.OnUpdateEqupment;
		PlayFabInventoryCtrl.onUpdateInventory -= this.OnUpdateInventory;
		CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
		PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
	}

	private void OnCharacterChanged(string s, CharacterState characterState)
	{
		OnUpdateInventory();
	}

	/// <summary>
	/// Only a model showing the local player reacts; models of other players stay as built.
	/// </summary>
	private void OnUpdateInventory()
	{
		if (PlayFabCtrl.PlayFabId != _playFabId)
			return;

		OnUpdateEqupment();
	}

	public void CreatePlayer(Mode mode, Equipment customEquipment = null, int team = 0, string playFabId = "")
	{
		this.mode = mode;

		// Manual mode needs equipment from the caller. Other modes fall back to EquipmentManager's
		// current equipment.
		if (customEquipment == null)
		{
			if (mode == Mode.Manual)
			{
				Debug.LogError("Not null equiipment for character display!");
				return;
			}
			customEquipment = EquipmentManager.GetEquipment();
		}

		// For the local player the selected character is used. Otherwise, or when no character is
		// selected, the equipment's own character is used.
		var characterId = (PlayFabCtrl.PlayFabId == playFabId
							? EquipmentManager.SelectedCharacterId
							: customEquipment.characterId)
							?? customEquipment.characterId;

		if (EqualToCurrentVisual(customEquipment, playFabId, characterId))
		{
			if (PlayerObject != null && _team != team)
			{
				_team = team;
				// Team 1 shows as Team.Team1. Any other value shows as Team.Team0.
				PlayerObject.transform.UpdateColor(team == 1 ? Team.Team1 : Team.Team0);
			}
			return;
		}

		DestroyPlayer();

		// The stored equipment, id and gun key are what EqualToCurrentVisual compares against on
		// the next call.
		_equipment = customEquipment.Clone();
		_team = team;
		_playFabId = playFabId;
		_gunHash = GetGunHash(characterId);

		var unit = characterId.CreateModelForMenu(transform, _equipment?.clothes);
		unit.UpdateColor(team == 1 ? Team.Team1 : Team.Team0);
		PlayerObject = unit?.gameObject;
	}

	bool EqualToCurrentVisual(Equipment newEquipment, string playFabId, string characterId)
	{
		if (_equipment == null)
			return false;

		if (_playFabId != playFabId)
			return false;

		if(_gunHash != GetGunHash(characterId))
			return false;

		return _equipment.EqualsVisual(newEquipment);
	}

	/// <summary>
	/// The key is the id of the character's first unique gun with its star count appended, so a gun
	/// with 3 stars gives the id followed by "3". With no guns the key is an empty string, so two
	/// characters without guns compare equal here.
	/// </summary>
	string GetGunHash(string characterId)
	{
		var guns = UniqueItemsManager.UniqueGuns(characterId);
		if (guns == null || guns.Length <= 0)
			return String.Empty;

		var gun = PlayFabInventoryGuns.GetGunModelByPrototype(guns[0]);
		var stars = GunVisualCtrl.CalculateStars(gun);

		return gun.GunId + stars;
	}

	/// <summary>
	/// Clearing _equipment makes the next EqualToCurrentVisual return false, which forces a
	/// rebuild.
	/// </summary>
	void DestroyPlayer()
	{
		if(PlayerObject)
			Destroy(PlayerObject);
		_equipment = null;
		_playFabId = null;
		_team = 0;
	}

	private void OnUpdateEqupment()
	{
		if (mode != Mode.Automatic || !PlayerObject)
			return;

		// Exceptions during the rebuild are logged and not passed back to whoever raised the
		// event.
		try
		{
			if (PlayFabCtrl.PlayFabId == _playFabId)
				CreatePlayer(mode, EquipmentManager.GetEquipment(), _team, _playFabId);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}
	
	[Serializable]
	public enum Mode
	{
		Automatic,
		U_ROLE_SELECTION,
		O_ROLE_SELECTION,
		Manual = 100,
	}
}
