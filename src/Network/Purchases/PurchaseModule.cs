/*
 * Wraps the Unity IAP store as an IStoreListener. Initialize registers each item of catalog "5"
 * whose id carries the platform's store prefix as a consumable, and OnInitialized stores the
 * static controller and fires OnInitializeCallback. PurchaseItem starts a store purchase, and the
 * outcome comes back later through ProcessPurchase or OnPurchaseFailed, which both report through
 * OnPurchaseActionCallback. Because the controller is static, readiness and product queries work
 * without an instance once one has initialized.
 */
using System;
using Core;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Purchasing;
using Debug = Core.Debug;

namespace Network.Purchases
{
	public class PurchaseModule : IStoreListener
	{
		public const string REAL_MONEY_CODE = "RM";
		
	    private static IStoreController storeController;
	    private static IExtensionProvider storeExtensionProvider;
	    
	    public Action<bool, PurchaseResult> OnPurchaseActionCallback;//our callback
	    public static Action OnInitializeCallback;

	    /// <summary>
	    /// True only after OnInitialized has stored both objects; a failed initialization only logs
	    /// and leaves this false.
	    /// </summary>
	    public static bool IsInitialized => storeController != null && storeExtensionProvider != null;
	    public static bool IsPurchaserReady => IsInitialized && IsCorrectPlatform;

	    public static bool IsCorrectPlatform =>
		    Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.Android;
			
	    public static Product GetProduct(string productId)
	    {
	    	if (IsPurchaserReady)
	    	{
				return storeController.products.WithID(productId);
	    	}

	    	return null;
	    }

	    /// <summary>
	    /// Android uses the Android pattern; every other platform, the editor included, gets the
	    /// iOS pattern.
	    /// </summary>
	    public static string PurchasableItemPrefix()
	    {
		    return Application.platform == RuntimePlatform.Android ? PlayFabCatalogsCtrl.ANDROID_PURCHASE_ITEM_ID_PATTERN : PlayFabCatalogsCtrl.IOS_PURCHASE_ITEM_ID_PATTERN;
	    }
	    
	    public static bool IsPurchasableItem(string productId)
	    {
		    return productId.StartsWith(PurchasableItemPrefix());
	    }
	    
	    public static string GetProductLocalizedInfo(string productId)
	    {
		    if (IsPurchaserReady)
		    {
			    var product = storeController.products.WithID(productId);
				if (product != null && product.availableToPurchase)
				{
					return product.metadata.localizedPriceString;
				}    
		    }
		    
		    // Empty when the store is not ready or the product cannot be bought now.
		    return string.Empty;
	    }

	    public void Initialize()
	    {
		    // Returns early once initialized, so repeated calls do not start a second
		    // initialization.
		    if (IsInitialized)
		    {
			    return;
		    }

		    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		    var catalog = PlayFabCatalogsCtrl.GetCatalog("5");
		    foreach (CatalogItem p in catalog)
		    {
			    if (IsPurchasableItem(p.ItemId))
				    builder.AddProduct(p.ItemId, ProductType.Consumable);
		    }

		    UnityPurchasing.Initialize(this, builder);
	    }

	    public void RestorePurchases()
	    {
		    if (!IsInitialized)
		    {
			    return;
		    }
		    
		    // Restoring runs only on Apple platforms; elsewhere the call does nothing.
		    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		    {
			    var appleExtension = storeExtensionProvider.GetExtension<IAppleExtensions>();
			    appleExtension.RestoreTransactions(result =>
			    {
			    });
		    }
	    }

	    public void PurchaseItem(CatalogItem item)
	    {
		    if (IsPurchaserReady)
		    {
			    var product = storeController.products.WithID(item.ItemId);
			    if (product != null && product.availableToPurchase)
			    {
				    storeController.InitiatePurchase(product);
				    return;
			    }
		    }

		    // Reached when the store is not ready or the product is missing or unavailable; the
		    // failure is reported at once instead of through the store.
		    OnPurchaseActionCallback?.Invoke(false, new PurchaseResult()
		    {
			    ItemId = item.ItemId
		    });
	    }
	    
	    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	    {
		    storeController = controller;
		    storeExtensionProvider = extensions;
		    
		    OnInitializeCallback?.Invoke();
	    }

	    public void OnInitializeFailed(InitializationFailureReason error)
	    {
		    Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
	    }

	    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	    {
		    // The receipt JSON holds a Payload string that is itself JSON; payload parses it again
		    // on each read to get json and signature.
		    var savedReceipt = PlayFabSimpleJson.DeserializeObject<ReceiptData>(args.purchasedProduct.receipt);

		    var purchaseResult = new PurchaseResult()
		    {
			    ItemId = args.purchasedProduct.definition.storeSpecificId,
			    Payload = savedReceipt.Payload,
			    ReceiptJson = (string)savedReceipt.payload.json,
			    Signature = (string)savedReceipt.payload.signature
		    };
		    
		    OnPurchaseActionCallback?.Invoke(true, purchaseResult);
		    // Complete finishes the transaction with the store right after the callback returns.
		    return PurchaseProcessingResult.Complete;
	    }

	    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	    {
		    // The failed product's store id is looked up in catalog "5" to report the catalog item
		    // id.
		    var item = PlayFabCatalogsCtrl.GetCatalogItem("5", product.definition.storeSpecificId);
		    OnPurchaseActionCallback?.Invoke(false, new PurchaseResult()
		    {
			    ItemId = item.ItemId
		    });
	    }
	    
		[Serializable]
		public class ReceiptData
		{
			public string Payload;

			/// <summary>
			/// Parsed anew from Payload on every access rather than stored.
			/// </summary>
			public PayloadData payload => PlayFabSimpleJson.DeserializeObject<PayloadData>(Payload);

			[Serializable]
			public class PayloadData
			{
				public object json;
				public object signature;
			}
		}
	    
	    [Serializable]
	    public struct PurchaseResult
	    {
		    public string ItemId;
		    public string ReceiptJson;
		    public string Signature;
		    public string Payload;

		    [JsonIgnore]
		    public CatalogItem Item => PlayFabCatalogsCtrl.GetCatalogItem("5", ItemId);
	    }
	}
}
