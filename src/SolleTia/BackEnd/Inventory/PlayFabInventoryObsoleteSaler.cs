/*
 * Finds inventory items whose catalog entries are tagged "obsolete" or "exchange" and sells them
 * one at a time through the cloud script "sellObsolete". SellObsoleteItems creates a GameObject
 * carrying this component when needed and starts a coroutine. The coroutine queues matching
 * instance ids from PlayFabInventoryCtrl.InventorySnapshot and sends one request at a time,
 * checking each frame whether OnSell has cleared it before sending the next. The first failed sale
 * stops the run and reports false. A full pass reports true, refreshes inventory and user info,
 * and destroys the GameObject.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolleTia.BackEnd.Inventory
{
    public class PlayFabInventoryObsoleteSaler : MonoBehaviour
    {
        #region constants
        /// <summary>
        /// Key in a catalog item's CustomData JSON whose value IsObsolete passes to
        /// PhotonNet.ValidateGameVersion.
        /// </summary>
        private const string CUSTOM_DATA_OBSOLETE_VERSION = "ObsoleteVersion";
        #endregion constants 


        #region runtime_support_methods_and_fields
        /// <summary>
        /// Checks whether snapshot has some obsolete items.
        /// </summary>
        /// <returns><c>true</c>, if obsolete items was hased, <c>false</c> otherwise.</returns>
        public static bool HasObsoleteItems()
        {
            foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (IsObsolete(item))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Determines whether items are obsolete
        /// </summary>
        /// <returns><c>true</c> if item is obsolete; otherwise, <c>false</c>.</returns>
        /// <param name="item">Item.</param>
        public static bool IsObsolete(ItemInstance item)
        {
            if (item == null)
                return false;

            // Items that are not in the locally loaded catalogs are never treated as obsolete.
            var catalog = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogVersion, item.ItemId);

            if (catalog == null)
                return false;

            // Either tag qualifies the item; with no Tags, or with neither tag, the item is kept.
            if (catalog.Tags == null || (!catalog.Tags.Contains("obsolete") && !catalog.Tags.Contains("exchange")))
                return false;

            if (!string.IsNullOrEmpty(catalog.CustomData)) {
                var obsoleteJO = JsonWrapper.DeserializeObject<JsonObject>(catalog.CustomData);

                // With an ObsoleteVersion entry the answer is whatever
                // PhotonNet.ValidateGameVersion returns; a non-string value reaches it as null
                // through the as cast.
                if (obsoleteJO != null && obsoleteJO.ContainsKey(CUSTOM_DATA_OBSOLETE_VERSION))
                    return PhotonNet.ValidateGameVersion(obsoleteJO[CUSTOM_DATA_OBSOLETE_VERSION] as string);
            }

            // A tagged item with empty CustomData or no ObsoleteVersion key counts as obsolete
            // unconditionally.
            return true;
        }

        /// <summary>
        /// Sells all obsolete items.
        /// </summary>
        /// <param name="callBack">On sell client side process complete. Parameter is result of full selling success.</param>
        public static void SellObsoleteItems(Action<bool> callBack)
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a new
            // host GameObject is created after each finished or aborted run.
            if (_obsoleteSaler == null)
                _obsoleteSaler = new GameObject("obsoleteProcessor", typeof(PlayFabInventoryObsoleteSaler)).GetComponent<PlayFabInventoryObsoleteSaler>();

            _obsoleteSaler.StartSaling(callBack);
        }

        /// <summary>
        /// Sells item.
        /// </summary>
        /// <param name="callBack">Call back. If item was sold successfully, it will pass into parameters. If somesing went wrong - it will return with false parameters.</param>
        protected static void SellObsoleteItem(string itemInstanceId, SellCallBack callBack)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "sellObsolete",
                FunctionParameter = new { ItemInstanceId = itemInstanceId },
            };
            // The caller's callback runs before any logging; result.Error is written to the error
            // log together with the parsed cloud script logs.
            Action<ExecuteCloudScriptResult> onResutt = (ExecuteCloudScriptResult result) => {
                if(callBack != null)
                    callBack(true, itemInstanceId);
                if (result.Error != null)
                    Debug.LogError("sellObsolete Error! itemInstance: " + itemInstanceId + " || " + 
                        result.Error.Message + "\n" + result.Error.StackTrace + "\n" + 
                        PlayFabCloudScriptsCtrl.ParceResultLogs(result));

                Debug.Log("sell Obsolete return value: " + result.FunctionResult);
                };
            // Request failures report false, which OnSell treats as a reason to abort the whole
            // run, and are then passed to the shared error handler.
            Action<PlayFabError> onError = (PlayFabError error) =>
            {
                if (callBack != null)
                    callBack(false, itemInstanceId);
                PlayFabErrorCtrl.onError(error);
                
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onResutt, onError);
        }
        #endregion runtime_support_methods_and_fields


        #region callback_workflow
        /// <summary>
        /// Carries the instance id back so OnSell can match the response to the item in flight.
        /// </summary>
        protected delegate void SellCallBack(bool result, string itemInstanceId);
        #endregion callback_workflow


        #region oop_workflow
        /// <summary>
        /// Starts the obsolete items selling workflow.
        /// </summary>
        public void StartSaling(Action<bool> callBack)
        {
            // Ends any run already in progress on this component, so its caller receives false
            // before the new callback is stored.
            StopSaling(false);

            _callBack = callBack;
            StartCoroutine(ObsoleteSaleCoroutine());

            // Keeps the host object alive across scene loads until the coroutine or OnSell
            // destroys it.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Stops the process.
        /// </summary>
        /// <param name="result">If set to <c>true</c> to result.</param>
        protected void StopSaling(bool result)
        {
            if (_callBack != null)
                _callBack(result);

            // Clearing the callback after invoking it means a later StopSaling on the same run
            // cannot report a second time.
            _callBack = null;
            // Also halts ObsoleteSaleCoroutine, so an aborted run never reaches its final
            // StopSaling(true).
            StopAllCoroutines();
        }

        IEnumerator ObsoleteSaleCoroutine()
        {
            // The queue is rebuilt from the current snapshot on every run, so ids left over from
            // an aborted run are discarded.
            itemsForSale.Clear();

            foreach (ItemInstance item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                if (IsObsolete(item))
                    itemsForSale.Add(item.ItemInstanceId);
            }

            // With nothing to sell, the caller gets true immediately and no inventory refresh is
            // requested.
            if (itemsForSale.Count <= 0)
            {
                StopSaling(true);
                Destroy(gameObject);
                yield break;
            }


            // Keeps looping while ids are waiting or a request is still in flight, so it exits
            // only after OnSell has removed the last id.
            while (itemsForSale.Count > 0 | itemsCurrentSaling.Count > 0)
            {
                yield return null;

                // At most one request is outstanding at a time. Example with ids A and B: A is
                // sent on the first frame; B waits until OnSell removes A and goes out on a later
                // frame.
                if (itemsCurrentSaling.Count < 1 && itemsForSale.Count > 0)
                {
                    string itemInstanceId = itemsForSale[0];

                    itemsForSale.RemoveAt(0);
                    itemsCurrentSaling.Add(itemInstanceId);

                    SellObsoleteItem(itemInstanceId, OnSell);
                }
            }

            // Every sale succeeded: report true, then refresh inventory and user info so the local
            // data matches the server.
            StopSaling(true);

            PlayFabInventoryCtrl.UpdateInventory();
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true);

            Destroy(gameObject);
        }

        protected void OnSell(bool result, string itemInstanceId)
        {
            // A failed sale, or a response for an id that is not in flight, aborts the run with
            // false, and the ids still queued are not sold.
            if (!result || !itemsCurrentSaling.Contains(itemInstanceId))
            {
                StopSaling(false);
                Destroy(gameObject);
                return;
            }

            itemsCurrentSaling.Remove(itemInstanceId);
        }
        #endregion oop_workflow


        #region singleton_pattern
        /// <summary>
        /// Host component reused by SellObsoleteItems calls until it is destroyed.
        /// </summary>
        protected static PlayFabInventoryObsoleteSaler _obsoleteSaler;
        protected static Coroutine _obsoleSaleCoroutine;

        protected Action<bool> _callBack;

        /// <summary>
        /// Instance ids waiting to be sold, in snapshot order.
        /// </summary>
        protected List<string> itemsForSale = new List<string>();
        /// <summary>
        /// Ids whose request has been sent but not yet answered through OnSell; holds at most one.
        /// </summary>
        protected List<string> itemsCurrentSaling = new List<string>();

        #endregion singleton_pattern
    }
}
