// A purchase reported by SamsungIAPKit.
public class SamsungPurchaseVO
{
	public string mPurchaseId;
}
