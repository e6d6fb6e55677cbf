/*
 * Finds inventory items that hold more parts than their limit allows and sells the excess through
 * PlayFabPurchaseCtrl. StartSale first rebuilds the _excessParts map; if it is empty the callback
 * gets true at once, otherwise a coroutine sends sell requests until the sell callback has removed
 * every entry. The sell callback removes an entry whatever its result, so a failed sale is not
 * retried in the same run. After the loop the inventory is refreshed, which rescans for excess
 * parts, and the caller's callback is handed to PlayFabUserInfoCtrl.UpdateUserInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;

namespace SolleTia.BackEnd.Inventory
{
    public class ExcessPartsSaler : MonoBehaviour
    {
        /// <summary>
        /// ItemInstanceId, Count of excess parts
        /// </summary>
        protected Dictionary<string, int> _excessParts = new Dictionary<string, int>();
        /// <summary>
        /// Instance IDs whose sell request has been sent and whose callback has not yet arrived;
        /// the coroutine keeps this at two entries or fewer.
        /// </summary>
        protected List<string> _currentSellingExcessParts = new List<string>();
        
        #region Static

        /// <summary>
        /// Reuses an existing component on the object instead of adding a second one.
        /// </summary>
        public static ExcessPartsSaler AddTo(GameObject toObject)
        {
            ExcessPartsSaler result = toObject.GetComponent<ExcessPartsSaler>();

            if (result == null)
            {
                result = toObject.AddComponent<ExcessPartsSaler>();
            }

            return result;
        }

        #endregion

        #region Public

        public void StartSale(Action<bool> callBack)
        {
            FindExcessParts();

            if (_excessParts.Count <= 0)
            {
                callBack?.Invoke(true);
                return;
            }

            StartCoroutine(SellExcessPartsCoroutine(callBack));
        }
        
        public bool HasExcessParts
        {
            get { return _excessParts.Count > 0; }
        }
        
        #endregion

        #region Protected

        /// <summary>
        /// Rebuilds the map from the current inventory snapshot, keeping only items with a positive
        /// excess count. An exception for one item is logged and that item is skipped, so the scan
        /// still covers the rest.
        /// </summary>
        public void FindExcessParts()
        {
            _excessParts.Clear();
            var count = 0;
            foreach (var item in PlayFabInventoryCtrl.InventorySnapshot)
            {
                try
                {
                    var value = ShopCollectedProductUIHandler.CountExcessParts(item);
                    if (value <= 0) continue;
                    _excessParts[item.ItemInstanceId] = value;
                    count += value;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
        
        protected IEnumerator SellExcessPartsCoroutine(Action<bool> callBack)
        {
            _currentSellingExcessParts.Clear();
            var startCount = _excessParts.Count;

            while (_excessParts.Count > 0)
            {
                // Waiting a frame before each step means at most one new request per frame and
                // gives sell callbacks time to arrive.
                yield return null;
                if (_currentSellingExcessParts.Count >= 2) continue;
                var keys = new List<string>(_excessParts.Keys);
                // Picks the first entry with no request pending; when every remaining entry is
                // pending, Find returns null and the loop just waits.
                var key = keys.Find(obj => !_currentSellingExcessParts.Contains(obj));
                if (string.IsNullOrEmpty(key)) continue;
                _currentSellingExcessParts.Add(key);
                PlayFabPurchaseCtrl.SellExcessParts(key, OnSellExcessPartsCallBack);
            }
            
            Debug.Log("SALING DONE!");
            PlayFabInventoryCtrl.UpdateInventory(OnEndOfExcessPartsSaling);
            PlayFabUserInfoCtrl.UpdateUserInfo(callBack, true, false);
        }

        /// <summary>
        /// Clears both the pending mark and the map entry, which is what lets the coroutine's while
        /// loop end.
        /// </summary>
        protected void OnSellExcessPartsCallBack(bool result, string itemInstanceId)
        {
            _currentSellingExcessParts.RemoveAll(obj => obj == itemInstanceId);
            _excessParts.Remove(itemInstanceId);
        }
        
        /// <summary>
        /// Rescans after the refresh so HasExcessParts reflects the new snapshot rather than the
        /// emptied map.
        /// </summary>
        protected void OnEndOfExcessPartsSaling(bool result)
        {
            FindExcessParts();
        }
        
        #endregion
    }
}
