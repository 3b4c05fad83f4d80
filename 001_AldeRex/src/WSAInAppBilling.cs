using System;
using System.Collections.Generic;

namespace AldeRex
{
	/// <summary>
	/// Every public operation calls its handler synchronously before returning, and each one
	/// reports failure with the message "not support environment".
	/// </summary>
	public sealed class WSAInAppBilling
	{
		public enum MarketProductType
		{
			Unknown,
			Durable,
			Consumable,
		}

		public sealed class MarketProductListing
		{
			public string FormattedPrice;
			public string Name;
			public string ProductId;
			public MarketProductType ProductType;
		}

		public sealed class MarketListingInformation
		{
			public uint AgeRating;
			public string CurrentMarket;
			public string Description;
			public string FormattedPrice;
			public string Name;
			/// <summary>
			/// Keyed by string, but no instance is ever built here, because Initialize hands its
			/// handler null information.
			/// </summary>
			public Dictionary<string, MarketProductListing> ProductListings;
		}

		public sealed class MarketFulfillmentResult
		{
			public Guid transactionId;
			public string offerId;
			public string receiptXML;
		}

		public sealed class UnfulfilledConsumableInfo
		{ 
			public string productId;
			public string offerId;
			public Guid transactionId;
		}

		public delegate void InitializeHandler(bool isSuccess, string message, MarketListingInformation information);
		public delegate void PurchaseSuccessHandler(Guid transactionId, MarketFulfillmentResult result);
		public delegate void PurchaseFailHandler(Guid transactionId, string error);
		public delegate void PurchaseCancelHandler(string error);
		public delegate void ConsumeSuccessHandler(Guid transactionId);
		public delegate void ConsumeFailHandler(Guid transactionId, string error);
		public delegate void UnfulfilmentList(List<UnfulfilledConsumableInfo> list);

		public WSAInAppBilling()
		{
		}

		bool isDebugLog = false;

		/// <summary>
		/// Calls initHandler once, with isSuccess false and null information, so callers must cope
		/// with a null listing.
		/// </summary>
		public void Initialize(bool isSimulator, bool isDebug, InitializeHandler initHandler)
		{
			isDebugLog = isDebug;
			initHandler(false, "not support environment", null);
		}

		public void Purchase(string productId, PurchaseSuccessHandler successHandler, PurchaseFailHandler failHandler, PurchaseCancelHandler cancelHandler)
		{
			// No transaction exists, so the failure carries Guid.Empty; successHandler and
			// cancelHandler are never invoked.
			failHandler(Guid.Empty, "not support environment");	
		}

		public void Consume(string producrId, Guid transactionId, ConsumeSuccessHandler successHandler, ConsumeFailHandler failHandler)
		{
			// Passes the caller's transactionId back unchanged, so the failure can be matched to
			// its consume request.
			failHandler(transactionId, "not support environment");
		}

		public void GetUnfulfilledConsumables(UnfulfilmentList listHandler)
		{
			// Passes null rather than an empty list, so handlers must check for null before
			// iterating.
			listHandler(null);
		}
	}
}
