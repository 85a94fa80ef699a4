/*
 * Looks up its product by ProductID each time it is read, so it is null until the store has
 * initialized.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchasableProduct : MonoBehaviour
{
	public string ProductID;

	public Product Product {
		get {
			return InAppPurchaseManager.GetProduct (ProductID);
		}
	}
}
