// Stand-in for Prime31 Google In-App Billing (Android): init does nothing; data classes hold values only.
public static class GoogleIAB {
	public static void init(string publicKey) {
	}
}

public class GooglePurchase {
	public string orderId { get; set; }
	public string productId { get; set; }
	public string developerPayload { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}

public class GoogleSkuInfo {
	public string productId { get; set; }
	public string title { get; set; }
	public string description { get; set; }
	public string price { get; set; }
}
