// Stand-in for the in-app billing v3 wrapper (play.billing.v3 over Com.Android.Vending.Billing). There is no
// Google Play here: nothing is ever bought, and a product query finds only the products a test has put in
// BillingService.Products (none otherwise).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;

namespace play.billing.v3
{
	public interface IPlayListener
	{
		void Connected();
		void Disconnected();
	}

	public static class Security
	{
		public static bool ExpectSignature = true;
	}

	public class Product
	{
		public string Sku { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Price { get; set; }
	}

	public class GetSkuDetails
	{
		public string ItemType { get; private set; }
		public int RequestId { get; private set; }
		public List<string> Skus { get; private set; }
		public GetSkuDetails(string itemType, int requestId, List<string> skus) { ItemType = itemType; RequestId = requestId; Skus = skus; }
	}

	public class SkuDetailsResponse
	{
		public bool Success { get; set; }
		public string Message { get; set; }
		public List<Product> Details { get; set; }
	}

	public class BillingService : IDisposable
	{
		public static readonly List<Product> Products = new List<Product>();

		public BillingService(Activity activity, IPlayListener listener, string publicKey) { }

		public Task<SkuDetailsResponse> SendRequest(GetSkuDetails request)
		{
			return Task.Run(() => new SkuDetailsResponse
			{
				Success = true,
				Message = "",
				Details = Products.Where(p => request.Skus.Contains(p.Sku)).ToList()
			});
		}

		public void Dispose() { }
	}
}

// Named in a using line only.
namespace Com.Android.Vending.Billing { internal class NamespaceMarker { } }
