// Stand-in for Prime31 StoreKit (iOS IAP) data classes: values the callers read, nothing more.
public class StoreKitProduct {
	public string productIdentifier { get; set; }
	public string title { get; set; }
	public string description { get; set; }
	public string formattedPrice { get; set; }
}

public class StoreKitTransaction {
	public string productIdentifier { get; set; }
	public string transactionIdentifier { get; set; }
	public string base64EncodedTransactionReceipt { get; set; }
	public int quantity { get; set; }
}

public class StoreKitDownload {
}
