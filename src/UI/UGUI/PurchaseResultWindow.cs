/*
 * Shows purchased catalog items as cards created under contentHolder, and keeps the created
 * objects so the next call can remove them.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PlayFab.ClientModels;
using UnityEngine;

namespace UI.UGUI
{
    public class PurchaseResultWindow : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] private RectTransform contentHolder;

        private List<GameObject> showedItems = new List<GameObject>();

        public void OnCloseWindow()
        {
            // Only hides the window; the cards stay until the next ShowItems call destroys them.
            gameObject.SetActive(false);
        }

        public void ShowItems(List<CatalogItem> items)
        {
            // Clears earlier cards first so repeated calls do not stack results.
            DestroyItems();

            foreach (var item in items)
            {
                var obj = UIFactory.CreateItem(item, contentHolder.gameObject, UIFactory.GraphicType.CardContent);
                showedItems.Add(obj);
            }
        }

        public void ShowItems(List<ItemInstance> items)
        {
            throw new Exception("нуна сделат");
        }

        private void DestroyItems()
        {
            foreach (GameObject showedItem in showedItems)
            {
                Destroy(showedItem);
            }

            showedItems.Clear();
        }
    }
}
