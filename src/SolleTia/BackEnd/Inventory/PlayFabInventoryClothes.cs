/*
 * Tracks the clothes-class items in the player's inventory and creates collectible items through
 * the "createItem" cloud script. SplitClothes is fed each new inventory snapshot and compares it
 * with the previous one for the same logged-in player, raising onNewItems with clothes whose
 * instance IDs were not there before. The first snapshot after the player ID changes only seeds
 * the stored set, so clothes the player already owned are not reported as new.
 * CreateCollectibleItem reports true only when the cloud script returns a status of "OK".
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;
using UnityEngine;

namespace SolleTia.BackEnd.Inventory
{
    public class PlayFabInventoryClothes
    {
        /// <summary>
        /// Player whose clothes are stored in _availableClothes; a different PlayFabId clears the
        /// stored set.
        /// </summary>
        private static string _currentUserPlayFabId;
        private static Dictionary<string, ItemInstance> _availableClothes = new Dictionary<string, ItemInstance>();
        
        /// <summary>
        /// Receives only the clothes that appeared since the previous snapshot for the same player.
        /// </summary>
        public static Action<List<ItemInstance>> onNewItems;
        
        #region Static

        public static void CreateCollectibleItem(string partsItemId, Action<bool> callBack)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "createItem",
                FunctionParameter = new
                {
                    customId = partsItemId
                }
            };

            var callbackSucces = new Action<ExecuteCloudScriptResult>(result =>
            {
                try
                {
                    // A result that is not a JSON object makes the lookup below throw, and the
                    // catch then reports false.
                    var JsonResult = result.FunctionResult as JsonObject;
                    var statusResult = JsonResult["status"] as string;
                    if (statusResult == "OK")
                    {
                        Debug.Log(result.FunctionResult);
                        callBack?.Invoke(true);
                    }
                    else
                    {
                        callBack?.Invoke(false);
                        Debug.LogError(result.FunctionResult);
                    }
                }
                catch (Exception e)
                {
                    callBack?.Invoke(false);
                    Debug.LogError("CreateItem parse: " + result.FunctionResult + " || " + e);
                }
            });

            // Request-level failures report false and pass the error on to the shared error
            // handler.
            var callbackFailure = new Action<PlayFabError>(error =>
            {
                callBack?.Invoke(false);
                PlayFabErrorCtrl.onError(error);
            });

            PlayFabClientAPI.ExecuteCloudScript(request, callbackSucces, callbackFailure);
        }

        /// <summary>
        /// Splits clothes
        /// </summary>
        /// <param name="inventorySnapshot">Inventory snapshot.</param>
        public static void SplitClothes(List<ItemInstance> inventorySnapshot)
        {
            // With no logged-in player the stored state is left unchanged.
            if (!PlayFabCtrl.IsLogged)
                return;
            
            // Example: on the first call after login the stored ID is still unset, so isNewUser is
            // true, the set is seeded and no event fires.
            var isNewUser = _currentUserPlayFabId != PlayFabCtrl.PlayFabId;

            if (isNewUser)
            {
                _currentUserPlayFabId = PlayFabCtrl.PlayFabId;
                _availableClothes.Clear();
            }

            var newClothes = new Dictionary<string, ItemInstance>();
            var newItems = new List<ItemInstance>();
            
            foreach (var item in inventorySnapshot)
            {
                if (item.ItemClass != PlayFabInventoryCtrl.ITEM_CLASS_CLOTHES)
                    continue;
                
                // Dictionary.Add throws on a repeated instance ID, which ends this split for the
                // whole snapshot.
                newClothes.Add(item.ItemInstanceId, item);
                if(!isNewUser && !_availableClothes.ContainsKey(item.ItemInstanceId))
                    newItems.Add(item);
            }
            
            // Replaced wholesale so clothes that left the inventory drop out, and the next call
            // compares against exactly this snapshot.
            _availableClothes = newClothes;
            if (newItems.Count > 0)
            {
                onNewItems?.Invoke(newItems);
            }
        }

        #endregion
    }
}
