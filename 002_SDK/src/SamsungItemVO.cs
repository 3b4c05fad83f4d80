// An item of SamsungIAPKit's list.
public class SamsungItemVO
{
	public string mItemId;
	public string mItemName;
	public string mItemDesc;
	public string mItemPriceString;
}
