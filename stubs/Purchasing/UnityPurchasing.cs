// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service whose store answers every purchase unpaid, unless a test's own call sets a paid answer.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider { }
	public interface IPurchasingModule { }
	public interface IStoreConfiguration { }

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal readonly string id;
		/// <summary>
		/// Prices stay 0 and every product is purchasable here, whereas Unity IAP fills these in
		/// from the store.
		/// </summary>
		internal Product(string productId) { id = productId; metadata = new ProductMetadata(); availableToPurchase = true; }

		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public ProductMetadata metadata { get; private set; }
	}

	public class ProductCollection
	{
		readonly List<Product> m_products = new List<Product>();
		internal ProductCollection(IEnumerable<string> ids) { foreach (var id in ids) m_products.Add(new Product(id)); }

		public Product WithID(string id) { return m_products.Find(p => p.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

		public Product purchasedProduct { get; private set; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return s_instance; }
	}

	public class ConfigurationBuilder
	{
		class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			/// <summary>
			/// The key is dropped here, whereas Unity IAP uses it to validate Google Play
			/// purchases.
			/// </summary>
			public void SetPublicKey(string key) { }
		}

		readonly GooglePlayConfiguration m_googlePlay = new GooglePlayConfiguration();
		internal readonly List<string> m_productIds = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)m_googlePlay; }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_productIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// What the store does when a purchase starts: it answers unpaid. Only a test's own call sets another answer.
		public static Action<IStoreListener, Product> purchaseAnswer = Unpaid;

		public static void Unpaid(IStoreListener listener, Product product)
		{
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		// A paid answer with this receipt, for a test's own call to set as purchaseAnswer.
		public static Action<IStoreListener, Product> Paid(string receipt)
		{
			return (listener, product) =>
			{
				product.receipt = receipt;
				// A Pending answer from ProcessPurchase is ignored here, whereas Unity IAP keeps
				// such a purchase pending until ConfirmPendingPurchase is called.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			};
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// OnInitialized is called at once, within this call; Unity IAP answers later, after
			// querying the store, and may call OnInitializeFailed instead.
			listener.OnInitialized(new StoreController(listener, builder.m_productIds), new ExtensionProvider());
		}

		class ExtensionProvider : IExtensionProvider { }

		class StoreController : IStoreController
		{
			readonly IStoreListener m_listener;
			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, List<string> ids)
			{
				m_listener = listener;
				products = new ProductCollection(ids);
			}

			public void InitiatePurchase(Product product) { purchaseAnswer(m_listener, product); }

			// Nothing is ever left pending by this store.
			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
