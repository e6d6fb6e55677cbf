/*
 * Runs the post-login loading steps as coroutines and finishes or abandons the login once all have
 * reported. Each step's outcome sits in one slot of basicCoroutinesResults: null while pending,
 * then true or false. The controllers each step calls fill these slots, as PlayFabCatalogsCtrl
 * does for the catalog slot through Instance. Dependent steps poll every 0.1 s: inventory waits
 * for catalogs, guns and upgrades wait for inventory, and equipment waits for the gun refresh.
 * UpdateUserData waits for all eight slots and then completes the login or logs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using static Core.Client;

using SolleTia.BackEnd.Inventory;

using PlayFab;
using PlayFab.ClientModels;

using UI.UGUI;

using UnityEngine;

namespace SolleTia.BackEnd
{
	public class PlayFabBasicLoader : MonoBehaviour
	{
        /// <summary>
        /// Set in Awake, so the last instance to wake is the one other controllers report results
        /// to.
        /// </summary>
        private static PlayFabBasicLoader instance;
        /// <summary>
        /// Slot order matches the result properties below, indexes 0 to 7.
        /// </summary>
        private bool?[] basicCoroutinesResults;
		private WaitForSeconds waiter = new WaitForSeconds(0.1f);
		public bool IsForceUpdateInventory;

        public static PlayFabBasicLoader Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
        }

		public void StartLoading(Action<bool> callback)
		{
            // A fresh array puts every slot back to pending. The result properties index this
            // array, so they throw until StartLoading has run once.
            basicCoroutinesResults = new bool?[8];
			IsProceedAfterLoad = true;
			LoadBasicCoroutines(callback);
		}

		/// <summary>
		/// Stays true while the login may still complete. BreakLogin clears it to abandon loading,
		/// and UpdateUserData clears it when the login goes through.
		/// </summary>
		public bool IsProceedAfterLoad { get; set; }

		public bool? UserInfoResult
		{
			get { return basicCoroutinesResults[0]; }
			set { basicCoroutinesResults[0] = value; }
		}

        public bool? CatalogResult
		{
			get { return basicCoroutinesResults[1]; }
			set { basicCoroutinesResults[1] = value; }
		}

        public bool? InventoryResult
		{
			get { return basicCoroutinesResults[2]; }
			set { basicCoroutinesResults[2] = value; }
		}

		public bool? GunRefreshResult
		{
			get { return basicCoroutinesResults[3]; }
			set { basicCoroutinesResults[3] = value; }
		}

		public bool? EquipmentResult
		{
			get { return basicCoroutinesResults[4]; }
			set { basicCoroutinesResults[4] = value; }
		}

		public bool? UserDataResult
		{
			get { return basicCoroutinesResults[5]; }
			set { basicCoroutinesResults[5] = value; }
		}

        public bool? RefreshOfUpgradesResult
		{
			get { return basicCoroutinesResults[6]; }
			set { basicCoroutinesResults[6] = value; }
		}

	    public bool? RefreshChipsUpgradesResult
	    {
	        get { return basicCoroutinesResults[7]; }
	        set { basicCoroutinesResults[7] = value; }
	    }

		public Dictionary<string, UserDataRecord> userDataDictionary { get; set; }

		/// <summary>
		/// True once every step has reported, whether it succeeded or failed.
		/// </summary>
		public bool IsReadyToUpdateUserData()
		{
			return UserInfoResult.HasValue && CatalogResult.HasValue && GunRefreshResult.HasValue &&
			       InventoryResult.HasValue && EquipmentResult.HasValue && UserDataResult.HasValue
			       && RefreshOfUpgradesResult.HasValue && RefreshChipsUpgradesResult.HasValue;
		}

		/// <summary>
		/// Every step must have succeeded, except the gun refresh, which only has to have reported;
		/// a false there does not block the login.
		/// </summary>
		public bool IsAbleToUpdateUserData()
		{
			return UserInfoResult == true && CatalogResult == true && GunRefreshResult.HasValue &&
			       InventoryResult == true && EquipmentResult == true && UserDataResult == true
			       && RefreshOfUpgradesResult == true && RefreshChipsUpgradesResult == true;
		}

		/// <summary>
		/// All steps start in the same frame; ordering between them comes only from the polling
		/// loops inside each step.
		/// </summary>
		private void LoadBasicCoroutines(Action<bool> callBack)
		{
			StartCoroutine(UpdateUserInfo());
			StartCoroutine(UpdateCatalog());
			StartCoroutine(RefreshGuns());
			StartCoroutine(UpdateInventory());
			StartCoroutine(UpdateEquip());
		    StartCoroutine(RefreshUpgrades());
            StartCoroutine(RefreshChipsUpgrades());
			StartCoroutine(UpdatePrivateData());
			StartCoroutine(UpdateUserData(callBack));
		}

		private IEnumerator UpdateUserInfo()
		{
			if (IsProceedAfterLoad)
				UI.UGUI.UserPanel.SetProgresString("Update info");
			PlayFabUserInfoCtrl.CheckLevelSystem(null);
			yield return null;
		}

		private IEnumerator UpdateCatalog()
		{
			if (IsProceedAfterLoad)
				UI.UGUI.UserPanel.SetProgresString("Update items");
            PlayFabCatalogsCtrl.UpdateAllCatalogs();
			PlayFabUserInfoCtrl.UpdateStatistics();
			PlayFabTitleNewsCtrl.UpdateTitleNews(null);
			yield return null;
		}

		private IEnumerator UpdateInventory()
		{
			// Inventory is only requested after the catalog step reports, either way.
			while (!CatalogResult.HasValue)
				yield return waiter;
			PlayFabErrorCtrl.AddDebugMessage("success login playfab.");
			if (IsProceedAfterLoad)
				UI.UGUI.UserPanel.SetProgresString("Update inventory");
			PlayFabInventoryCtrl.UpdateInventory();
			PlayFabCtrl.ProcessChange();
			yield return null;
		}

		private IEnumerator RefreshGuns()
		{
			while (!InventoryResult.HasValue)
				yield return waiter;
			PlayFabErrorCtrl.AddDebugMessage("refreshing guns");
			if (IsProceedAfterLoad)
				UI.UGUI.UserPanel.SetProgresString("Refreshing guns");
			PlayFabInventoryGunsRefresher.RefreshGuns();
			yield return null;
		}

        private IEnumerator RefreshUpgrades()
        {
            while (!InventoryResult.HasValue)
                yield return waiter;
            PlayFabErrorCtrl.AddDebugMessage("refreshing guns");
            if (IsProceedAfterLoad)
                UI.UGUI.UserPanel.SetProgresString("Baking cupcakes");
            PlayFabUpgradesRefresher.RefreshUpgrades();
            yield return null;
        }

         private IEnumerator RefreshChipsUpgrades()
         {
            while (!InventoryResult.HasValue)
                yield return waiter;
            PlayFabUpgradesRefresher.RefreshChipsUpgrades();
            yield return null;
        }
         
		private IEnumerator UpdateEquip()
		{
			while (!GunRefreshResult.HasValue)
				yield return waiter;
			// Equipment is loaded only when the inventory step succeeded.
			if (InventoryResult == true)
			{
				PlayFabErrorCtrl.AddDebugMessage("success update inventory.");
				if (IsProceedAfterLoad)
					UI.UGUI.UserPanel.SetProgresString("Load equipment");
				EquipmentManager.Load();
				PlayFabCtrl.ProcessChange();
			}
		}

		/// <summary>
		/// Private data is requested straight away, without waiting on any other step.
		/// </summary>
		private IEnumerator UpdatePrivateData()
		{
			PlayFabErrorCtrl.AddDebugMessage("success load equipment.");
			if (IsProceedAfterLoad)
				UI.UGUI.UserPanel.SetProgresString("Load Player data");
			PlayFabUserInfoCtrl.LoadPrivateData(GetPrivateDataKeys());
			yield return null;
		}

		/// <summary>
		/// A new list is built on each call, so callers may change it freely.
		/// </summary>
		public static List<string> GetPrivateDataKeys()
		{
			return new List<string>
			{
				"LastRoom",
				"ReconnectId",
				"TutorialInfo",
				"tutoralPart1Completed",
				"changeNameCount",
				"changeNameViewed",
				"DynamicTutorial"
			};
		}

		/// <summary>
		/// The callback is invoked without a null check, so StartLoading must be given a non-null
		/// callback.
		/// </summary>
		private IEnumerator UpdateUserData(Action<bool> callBack)
		{
			while (!IsReadyToUpdateUserData())
				yield return waiter;
			if (!IsAbleToUpdateUserData())
				callBack(false);
			else
			{
				if (IsForceUpdateInventory)
					PlayFabInventoryCtrl.UpdateInventory();
				// A false flag here means BreakLogin ran during loading, so the else branch logs
				// out instead of completing the login.
				if (IsProceedAfterLoad)
				{
					IsProceedAfterLoad = false;
					UI.UGUI.UserPanel.LockBackButton();
					if (UserDataResult == true)
					{
						TutorialManager.LoadTutorialState(userDataDictionary);
						PlayFabUserNameCtrl.ConfigureChangeNameStateWithUserData(userDataDictionary);
                        UnlockableItemsManager.LoadPlayerUnlockableItemsState(null, null);
					}
					// On the success path the caller's callback is handed on, so its result
					// arrives from the Photon token request rather than from this method.
					PlayFabCtrl.GetPhotonToken(callBack);
					PlayFabFriendsCtrl.UpdateFriendList(true, null);
					Network.Purchases.PurchaseTicketsContainer.OnLogIn(PlayFabCtrl.PlayFabId);
                    UI.UGUI.Offers.PlayFabOffersCtrl.UpdateOffers();
				    PlayFabMinerCtrl.RefreshMinersInfo();
                    PlayFabWorkshopCtrl.Initialize();
                    
                    WindowManager.ClearRedirectToShopAction();
				}
				else
				{
					PlayFabLoginCtrl.LogOut();
					UI.UGUI.UserPanel.CallOnBack();
					UI.UGUI.UserPanel.UnlockBackButton();
				}
			}
			// Runs on every path, including failure and abandoned logins.
			PlayFabCtrl.ProcessChange();
		}

		/// <summary>
		/// If the login has already completed, or StartLoading never ran, the flag is false, and
		/// this logs out at once. Otherwise it only clears the flag, and UpdateUserData logs out
		/// once all steps have reported.
		/// </summary>
		public void BreakLogin()
		{
			if (!IsProceedAfterLoad)
			{
				PlayFabLoginCtrl.LogOut();
				UI.UGUI.UserPanel.CallOnBack();
				UI.UGUI.UserPanel.UnlockBackButton();
				return;
			}
			IsProceedAfterLoad = false;
			UI.UGUI.UserPanel.SetProgresString("Try to stop Authorization process");
		}
	}
}
