/*
 * Connects the app to the store. The first manager to awake is kept across scene loads and
 * initializes the store with its productIDs, and any later copy destroys itself. The store returns
 * its products through OnInitialized, which GetProduct then searches by id. Purchases the store
 * reports are passed on to OnPurchaseCompletedEvent subscribers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaseManager : MonoBehaviour, IStoreListener
{
	public static event Action<Product> OnPurchaseCompletedEvent;

	public string[] productIDs;

	static InAppPurchaseManager instance;
	static Product[] products;

	// The store is initialized once; the first manager is kept across scene loads.
	void Awake()
	{
		if (instance) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
		Store.Initialize (this, productIDs);
	}

	public static bool IsInitialized()
	{
		return instance && products != null;
	}

	public static Product GetProduct(string productID)
	{
		// Gives null before the store has initialized, and also when no product has that id.
		return IsInitialized () ? products.FirstOrDefault (p => p.definition.id == productID) : null;
	}

	public void OnInitialized(Product[] storeProducts)
	{
		products = storeProducts;
	}

	public void ProcessPurchase(Product product)
	{
		if (OnPurchaseCompletedEvent != null)
			OnPurchaseCompletedEvent (product);
	}
}
