/*
 * Waits for one completed purchase, then marks ads as removed, saves PlayerPrefs, unsubscribes and
 * destroys its own object.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseRestoreManager : MonoBehaviour
{


	void
	Awake() {
		Debug.Log ("test 00 " + UniversalAds.IsAdsRemoved);
		// The object survives scene loads, so the subscription stays in place until a purchase
		// completes.
		DontDestroyOnLoad (gameObject);
		InAppPurchaseManager.OnPurchaseCompletedEvent += InAppPurchaseManager_OnPurchaseCompletedEvent;
	}

	void InAppPurchaseManager_OnPurchaseCompletedEvent (Product product)
	{
		Debug.Log ("test 000 " + product.definition.id);
		UniversalAds.IsAdsRemoved = true;
		PlayerPrefs.Save ();
		InAppPurchaseManager.OnPurchaseCompletedEvent -= InAppPurchaseManager_OnPurchaseCompletedEvent;
		Destroy (gameObject);
	}
}
