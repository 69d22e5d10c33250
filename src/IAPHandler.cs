/*
 * Wraps SimpleIAP for one remove-ads product. Initialize hooks the purchase event once and loads
 * products when they are not loaded. PurchaseRemoveAds buys the product, or, before products are
 * loaded, only starts initialization, so the player must tap again. Buying or restoring that
 * product switches ads off through AdsHelper.
 */
using UnityEngine;

/// <summary>
/// IAP handler.
/// </summary>
public class IAPHandler
{
	/// <summary>
	/// The Android base64 public key
	/// </summary>
	public const string ANDROID_BASE64_PUBLIC_KEY = "YOUR_ANDROID_BASE64_PUBLIC_KEY";

	/// <summary>
	/// Removes the ads.
	/// </summary>
	public static IAPProduct IAP_REMOVE_ADS = new IAPProduct ("com.norritro.hitthepillar.iap.removeads", IAPProductType.NonConsumable);

	/// <summary>
	/// A static guard so ProductPurchased is subscribed once, although GameHandler.Awake calls
	/// Initialize on every scene load.
	/// </summary>
	static bool _eventsInitialized = false;


	public static void Initialize ()
	{
		SetupEventsIfNeeded();

		if (!SimpleIAP.IsProductsLoaded) {
			SimpleIAP.Initialize (ANDROID_BASE64_PUBLIC_KEY, new IAPProduct[] { IAP_REMOVE_ADS });
			
			SimpleIAP.LoadProducts();
		}		
	}

	public static void PurchaseRemoveAds() 
	{
		if (!SimpleIAP.IsProductsLoaded)
		{
			Initialize();
			return;
		}

		SimpleIAP.PurchaseProduct(IAP_REMOVE_ADS);
	}

	public static void RestorePurchases()
	{
		SimpleIAP.RestorePurchases();
	}


	static void SetupEventsIfNeeded ()
	{
		if (_eventsInitialized == true)
			return;

		SimpleIAP.productPurchased += ProductPurchased;
		_eventsInitialized = true;
	}

	static void ProductPurchased(IAPProduct product)
	{
		if (product == IAP_REMOVE_ADS)
		{
			//Handle remove ads here
			Debug.Log ("Remove Ads Purchased/Restored.");

			// Restores reach this handler as well, so reinstalling and restoring also turns ads
			// off.
			AdsHelper.IsAdsEnabled = false;
		}
	}
}
