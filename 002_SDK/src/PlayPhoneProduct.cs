// A product of PlayPhoneIAPKit's list.
public class PlayPhoneProduct
{
	public string purchase_id;
	public int cost;
}
