// Stands in for Unity IAP (UnityEngine.Purchasing and .Security). Products are listed, but nothing is ever
// paid: a purchase answers OnPurchaseFailed, unless a test approves it, and then its receipt still never
// validates, since the key data (the tangles) is the maker's secret and none is made here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IPurchasingModule
	{
	}

	public abstract class AbstractPurchasingModule : IPurchasingModule
	{
	}

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}

		public string id { get; }

		public string storeSpecificId { get; }

		public ProductType type { get; }
	}

	/// <summary>
	/// The store's text for a product; the stand-in store has no prices.
	/// </summary>
	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = "";
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; }

		public ProductMetadata metadata { get; } = new ProductMetadata();

		public bool availableToPurchase
		{
			get { return true; }
		}

		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; }

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Lists the builder's products and reports the store ready (at once).
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, new ProductCollection(builder.definitions.Select(d => new Product(d)).ToArray()));
			listener.OnInitialized(store, store);
		}

		/// <summary>
		/// The stand-in store. Nothing was ever bought, so restoring finds nothing.
		/// </summary>
		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;
			private int transactions;

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; }

			/// <summary>
			/// Declined, unless a test approved purchases: then ProcessPurchase gets the product with a
			/// receipt that no validator accepts.
			/// </summary>
			public void InitiatePurchase(Product product)
			{
				if(!BillingStandIn.ApprovePurchases)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				transactions++;
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin-" + transactions + "\",\"Payload\":\"\"}";
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T extension ? extension : default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}
	}

	/// <summary>
	/// The tests' side of billing.
	/// </summary>
	public static class BillingStandIn
	{
		/// <summary>
		/// When set, a purchase reaches ProcessPurchase (with a receipt that never validates) instead of failing.
		/// </summary>
		public static bool ApprovePurchases { get; set; }

		static BillingStandIn()
		{
			Engine.OnReset(() => ApprovePurchases = false);
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }

		DateTime purchaseDate { get; }

		string transactionID { get; }
	}

	/// <summary>
	/// Checks receipts against the store keys. Without the keys no receipt is valid.
	/// </summary>
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("The receipt can't be validated: no store key is available");
		}
	}

	/// <summary>
	/// The obfuscated Google Play key; none is made.
	/// </summary>
	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	/// <summary>
	/// The obfuscated Apple root certificate; none is made.
	/// </summary>
	public class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
