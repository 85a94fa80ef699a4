// Stand-in for the app store (UnityEngine.Purchasing, not Unity IAP): it lists the products it is asked for and answers unpaid.
// No purchase completes unless a test's own call to Store.CompletePurchase makes it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id;
	}

	public class ProductMetadata
	{
		public string localizedTitle;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool hasReceipt;
	}

	public interface IStoreListener
	{
		void OnInitialized(Product[] products);
		void ProcessPurchase(Product product);
	}

	public static class Store
	{
		/// <summary>The titles that the store listing gives; a product without one is titled by its id.</summary>
		public static readonly Dictionary<string, string> titles = new Dictionary<string, string>();
		static IStoreListener listener;
		static Product[] products = new Product[0];

		public static void Initialize(IStoreListener storeListener, params string[] productIds)
		{
			listener = storeListener;
			products = productIds.Select(id => new Product {
				definition = new ProductDefinition { id = id },
				metadata = new ProductMetadata { localizedTitle = titles.TryGetValue(id, out string title) ? title : id }
			}).ToArray();
			listener.OnInitialized(products);
		}

		/// <summary>For tests only: the store reports a completed purchase of the product.</summary>
		public static void CompletePurchase(string productId)
		{
			Product product = products.First(p => p.definition.id == productId);
			product.hasReceipt = true;
			listener.ProcessPurchase(product);
		}
	}
}
