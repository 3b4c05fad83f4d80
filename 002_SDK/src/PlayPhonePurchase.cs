// A purchase reported by PlayPhoneIAPKit.
public class PlayPhonePurchase
{
	public string Id;
	public int Quantity;
	public string Receipt;
}
