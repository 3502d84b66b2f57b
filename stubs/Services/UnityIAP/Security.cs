// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): accepts only receipts the stand-in store issued for a paid purchase.
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException() { }
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string transactionID { get; }
		string productID { get; }
		DateTime purchaseDate { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public string transactionID { get; private set; }
		public string packageName { get; private set; }
		public string purchaseToken { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public int purchaseState { get; private set; }

		public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseTime, int purchaseState)
		{
			this.productID = productID; this.transactionID = transactionID; this.packageName = packageName;
			this.purchaseToken = purchaseToken; purchaseDate = purchaseTime; this.purchaseState = purchaseState;
		}
	}

	/// <summary>Keeps the tangle data it is given without reading it; trusts only the stand-in store's own record of paid purchases.</summary>
	public class CrossPlatformValidator
	{
		readonly string bundleId;

		/// <summary>
		/// The key and certificate arguments are ignored in this stub; Unity uses them to check
		/// each receipt's signature.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			bundleId = appBundleId;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			JObject o;
			try { o = JObject.Parse(unityIAPReceipt); }
			catch (Exception e) { throw new IAPSecurityException("Receipt is not valid JSON: " + e.Message); }
			string store = (string)o["Store"], payload = (string)o["Payload"];
			if (store != "GooglePlay" || string.IsNullOrEmpty(payload)) throw new IAPSecurityException("No Google Play receipt");
			StandInStore.Receipt r = StandInStore.Find(x => x.Payload == payload);
			if (r == null) throw new IAPSecurityException("Receipt signature is not valid");
			if (r.PackageName != bundleId) throw new IAPSecurityException("Receipt is for another app: " + r.PackageName);
			// Purchase state is always 0 here, where Unity reads it from the signed receipt.
			return new IPurchaseReceipt[] { new GooglePlayReceipt(r.ProductId, r.TransactionId, r.PackageName, r.PurchaseToken, r.PurchaseDate, 0) };
		}
	}
}
