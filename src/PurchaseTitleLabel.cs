/*
 * Shows a purchasable product's store title on a Text, with any text from the first parenthesis on
 * removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseTitleLabel : MonoBehaviour {
	public PurchasableProduct product;
	private Text titleText;

	void Awake() {
		titleText = GetComponent<Text>();
	}


	void Start() {
		if (InAppPurchaseManager.IsInitialized()) {
			// Given "Gold (Store)", the label shows "Gold ".
			int i = product.Product.metadata.localizedTitle.IndexOf('(');
			if(i<0) i=product.Product.metadata.localizedTitle.Length;
			titleText.text = product.Product.metadata.localizedTitle.Substring(0, i);
		}
	}
}
