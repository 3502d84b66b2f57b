// Stand-in for Unity IAP (UnityEngine.Purchasing): the store knows the game's products and answers every purchase unpaid, unless a test approves the next one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;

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
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider { }
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
	}

	/// <summary>The store has no price list of its own: prices are reported in USD, which the game prices from its own table.</summary>
	public class ProductMetadata
	{
		public string localizedPriceString { get { return ""; } }
		/// <summary>
		/// These two members are all the metadata there is, whereas Unity's ProductMetadata also
		/// has localizedPrice, localizedTitle and localizedDescription.
		/// </summary>
		public string isoCurrencyCode { get { return "USD"; } }
	}

	public class Product
	{
		internal Product(ProductDefinition d) { definition = d; }
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly Product[] items;
		internal ProductCollection(IEnumerable<Product> p) { items = p.ToArray(); }
		public Product[] all { get { return items; } }
		public Product WithID(string id) { return items.FirstOrDefault(p => p.definition.id == id); }
		public Product WithStoreSpecificID(string id) { return items.FirstOrDefault(p => p.definition.storeSpecificId == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		/// <summary>Reports OnInitialized on a later frame, then replays any paid purchase that was never confirmed.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new StandInStore.Controller(listener, builder.products);
			StandInStore.Post(() =>
			{
				listener.OnInitialized(controller, controller);
				foreach (StandInStore.Receipt r in StandInStore.Unconfirmed())
				{
					Product p = controller.products.WithStoreSpecificID(r.ProductId);
					if (p != null) controller.Deliver(p, r);
				}
			});
		}
	}

	/// <summary>The billing side of the stand-in: every purchase is unpaid (the buyer leaves the checkout) unless a test approves the next one.
	/// Approved purchases get a receipt that this store issues and records, which the receipt validators accept.</summary>
	public static class StandInStore
	{
		internal sealed class Receipt
		{
			public string ProductId, TransactionId, PackageName, PurchaseToken, Json, Signature, Payload, Unified;
			public DateTime PurchaseDate;
			public bool Confirmed, Redeemed;
		}

		static readonly List<Receipt> issued = new List<Receipt>();
		static bool approveNext;

		/// <summary>Test hook: the next purchase started is paid and succeeds.</summary>
		public static void ApproveNextPurchase() { lock (issued) approveNext = true; }

		internal static void Post(Action a) { StandInQueue.Post(a); }

		internal static Receipt[] Unconfirmed() { lock (issued) return issued.Where(r => !r.Confirmed).ToArray(); }

		/// <summary>The receipt this store issued whose fields match, or null.</summary>
		internal static Receipt Find(Func<Receipt, bool> match) { lock (issued) return issued.FirstOrDefault(match); }

		static Receipt Issue(string productId)
		{
			string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
			var r = new Receipt
			{
				ProductId = productId,
				TransactionId = "GPA." + RandomNumberGenerator.GetInt32(1000, 9999) + "-" + DateTime.UtcNow.Ticks,
				PackageName = Application.bundleIdentifier,
				PurchaseToken = token,
				PurchaseDate = DateTime.UtcNow,
				Signature = Convert.ToBase64String(RandomNumberGenerator.GetBytes(48)),
			};
			r.Json = JsonConvert.SerializeObject(new
			{
				orderId = r.TransactionId, packageName = r.PackageName, productId = r.ProductId,
				purchaseTime = new DateTimeOffset(r.PurchaseDate).ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = token
			});
			r.Payload = JsonConvert.SerializeObject(new { json = r.Json, signature = r.Signature });
			// Every receipt names GooglePlay as its store whatever platform the game runs on,
			// whereas Unity IAP names the store the purchase actually went through.
			r.Unified = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = r.TransactionId, Payload = r.Payload });
			lock (issued) issued.Add(r);
			return r;
		}

		internal sealed class Controller : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;
			bool inFlight;

			internal Controller(IStoreListener listener, IEnumerable<ProductDefinition> defs)
			{
				this.listener = listener;
				products = new ProductCollection(defs.Select(d => new Product(d)));
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				Product p = products.WithID(productId) ?? products.WithStoreSpecificID(productId);
				if (p == null) { Post(() => listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable)); return; }
				if (inFlight) { Post(() => listener.OnPurchaseFailed(p, PurchaseFailureReason.ExistingPurchasePending)); return; }
				bool paid;
				lock (issued) { paid = approveNext; approveNext = false; }
				inFlight = true;
				Post(() =>
				{
					inFlight = false;
					if (paid) Deliver(p, Issue(p.definition.storeSpecificId));
					else listener.OnPurchaseFailed(p, PurchaseFailureReason.UserCancelled);
				});
			}

			internal void Deliver(Product p, Receipt r)
			{
				p.transactionID = r.TransactionId;
				p.receipt = r.Unified;
				if (listener.ProcessPurchase(new PurchaseEventArgs(p)) == PurchaseProcessingResult.Complete) r.Confirmed = true;
			}

			public void ConfirmPendingPurchase(Product product)
			{
				Receipt r = Find(x => x.TransactionId == product.transactionID);
				if (r != null) r.Confirmed = true;
			}
		}
	}
}
