// Stand-in for UnityEngine.Purchasing (Unity IAP 1.x): a store that sells the catalog's products and declines payment unless a test makes it pay.
using System;
using System.Collections.Generic;
using LitJson;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension {}
	public interface IPurchasingModule {}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class StoreID
	{
		public string store, id;
	}

	public class ProductCatalogItem
	{
		public string id, price;
		public ProductType type;
		public readonly List<StoreID> allStoreIDs = new List<StoreID>();
	}

	public class ProductCatalog
	{
		public readonly List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

		// Resources/IAPProductCatalog.json: {"products": [{"id", "type" (ProductType name), "price", "storeIDs": [{"store", "id"}]}]}
		public static ProductCatalog LoadDefaultCatalog()
		{
			var catalog = new ProductCatalog();
			var asset = Resources.Load("IAPProductCatalog") as TextAsset;
			if (asset == null) return catalog;
			JsonData products = JsonMapper.ToObject(asset.text)["products"];
			for (int i = 0; i < products.Count; i++) {
				JsonData p = products[i];
				var item = new ProductCatalogItem { id = (string)p["id"], price = (string)p["price"], type = (ProductType)Enum.Parse(typeof(ProductType), (string)p["type"]) };
				JsonData ids = p["storeIDs"];
				for (int j = 0; j < ids.Count; j++) item.allStoreIDs.Add(new StoreID { store = (string)ids[j]["store"], id = (string)ids[j]["id"] });
				catalog.allProducts.Add(item);
			}
			return catalog;
		}
	}

	public class IDs
	{
		public readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores) byStore[store] = id;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase;
	}

	public class ProductCollection
	{
		public readonly List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class ConfigurationBuilder
	{
		public readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// Both modules are ignored here, whereas Unity IAP builds its store from them.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string specific;
			if (storeIDs == null || !storeIDs.byStore.TryGetValue(FakeStore.storeName, out specific)) specific = id;
			products.Add(new ProductDefinition { id = id, storeSpecificId = specific, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new FakeStore(listener);
			var catalog = ProductCatalog.LoadDefaultCatalog();
			foreach (var definition in builder.products) {
				var known = catalog.allProducts.Find(c => c.id == definition.id);
				// Availability and price come from the local catalog rather than from a store
				// query, so a product missing from IAPProductCatalog is unavailable.
				var product = new Product { definition = definition, availableToPurchase = known != null };
				if (known != null) product.metadata.localizedPriceString = known.price;
				store.products.all.Add(product);
			}
			bool any = store.products.all.Exists(p => p.availableToPurchase);
			NextFrame.Run(() => {
				if (any) listener.OnInitialized(store, store);
				else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			});
		}
	}

	// The store behind UnityPurchasing. Tests set pays (the next purchases are paid) or nextFailure (the next purchase fails so); purchases lists what was paid.
	public class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public const string storeName = "fake";
		public static bool pays;
		public static PurchaseFailureReason? nextFailure;
		public static readonly List<string> purchases = new List<string>();

		static FakeStore()
		{
			Engine.onReset.Add(() => { pays = false; nextFailure = null; purchases.Clear(); });
		}

		readonly IStoreListener listener;
		public ProductCollection products { get; private set; }

		public FakeStore(IStoreListener listener)
		{
			this.listener = listener;
			products = new ProductCollection();
		}

		public void InitiatePurchase(Product product)
		{
			// Unlike a real store, a purchase of an available product is declined with
			// PaymentDeclined unless pays is set or nextFailure names another reason; every
			// purchase clears nextFailure.
			PurchaseFailureReason? failure = product == null || !product.availableToPurchase ? PurchaseFailureReason.ProductUnavailable
				: nextFailure ?? (pays ? (PurchaseFailureReason?)null : PurchaseFailureReason.PaymentDeclined);
			nextFailure = null;
			NextFrame.Run(() => {
				if (failure != null) {
					listener.OnPurchaseFailed(product, failure.Value);
				} else {
					purchases.Add(product.definition.id);
					// The returned Pending or Complete is ignored. Unity IAP would keep a pending
					// purchase and deliver it again.
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
			});
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			// Any extension type this class implements is handed out, whatever the platform.
			return this is T ? (T)(object)this : default(T);
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// Restoring replays no earlier purchases and always reports success.
			NextFrame.Run(() => callback(true));
		}
	}
}
