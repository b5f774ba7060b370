// Store stand-in (UnityEngine.Purchasing): initialises with the products the builder added; every purchase
// answers unpaid (OnPurchaseFailed). Only a test's own call to StoreController.completePurchaseForTest marks one paid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { NoProductsAvailable }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public interface IStoreExtension { }
	public interface IStoreConfiguration { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	// Store-specific ids of one product: collection initialiser {{id, store}, ...}.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		internal Product(ProductDefinition definition) { this.definition = definition; availableToPurchase = true; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IPurchasingModule { }
	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
		private readonly GoogleConfig google = new GoogleConfig();
		private ConfigurationBuilder() { }
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public T Configure<T>() where T : IStoreConfiguration { return google is T t ? t : default(T); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			definitions.RemoveAll(d => d.id == id);
			string specific;
			// The stub keeps only the GooglePlay id, falling back to the product id, whatever
			// store runs, while Unity IAP uses the id of the store in use.
			if (storeIDs == null || !storeIDs.byStore.TryGetValue(GooglePlay.Name, out specific)) specific = id;
			definitions.Add(new ProductDefinition(id, specific));
			return this;
		}
		// Receipts are not verified here, so the key is not kept.
		private class GoogleConfig : IGooglePlayConfiguration
		{
			public void SetPublicKey(string key) { }
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.definitions.Count == 0) {
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StoreController store = new StoreController(listener, builder.definitions);
			StoreController.last = store;
			// OnInitialized runs before Initialize returns here, while Unity IAP reports
			// initialisation later, asynchronously.
			listener.OnInitialized(store, store);
		}
	}

	public class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		internal static StoreController last;
		private readonly IStoreListener listener;
		private readonly ProductCollection collection = new ProductCollection();
		private int transactions;

		internal StoreController(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			foreach (ProductDefinition d in definitions) collection.all.Add(new Product(d));
		}

		public ProductCollection products { get { return collection; } }

		public void InitiatePurchase(Product product)
		{
			bool known = product != null && collection.all.Contains(product);
			listener.OnPurchaseFailed(product, known ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable);
		}

		public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

		// Nothing here keeps past purchases, so there is nothing to restore.
		public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(false); }

		// Receipts of paid purchases and their product ids; the server stand-in takes each once for that product.
		internal static readonly Dictionary<string, string> paidReceipts = new Dictionary<string, string>();

		// TEST-ONLY (internal, visible to the tests alone): marks a purchase of productId on the last initialised
		// store as paid with this receipt and delivers it to the listener's ProcessPurchase.
		internal static bool completePurchaseForTest(string productId, string receipt)
		{
			Product p = last?.collection.WithID(productId);
			if (p == null) return false;
			p.receipt = receipt;
			paidReceipts[receipt] = productId;
			p.transactionID = "T" + (++last.transactions);
			// The Complete or Pending result is ignored here and nothing is kept, while Unity IAP
			// holds a Pending purchase and delivers it again until it is confirmed.
			last.listener.ProcessPurchase(new PurchaseEventArgs(p));
			return true;
		}
	}
}
