/*
 * Fills a campaign dialog's widgets from master data. SetCampaignSaleCurrency resolves a news-feed
 * currency entry through the currency shop, item and purchase tables into one bonus-currency slot.
 * SetBonusItem shows the present item's icon and count. The lookups run in a chain, and a miss at
 * any step hides the slot instead of filling it.
 */
using UnityEngine;
public class CampaignDialogUI : MonoBehaviour 
{	
	public SpriteText				stTitle;
	public SpriteText				stBody;
	
	public UIScrollList 			slUI;
	
	public PackedSprite 			sprPresentItem;
	public SpriteText 				txtPresentItemCount;
	
	public SpriteText 				txtAccessPeriod;
	public PackedSprite[]			sprBonusCurrency;
	public SpriteText[]				txtBonusCurrencyTitle;
	public SpriteText[]				txtBonusCurrencyPrice;
	public SpriteText[]				txtBonusCurrencyBadge;

	/// <summary>
	/// index selects matching entries in the sprBonusCurrency, txtBonusCurrencyTitle,
	/// txtBonusCurrencyPrice and txtBonusCurrencyBadge arrays, so it must be in range for all four.
	/// </summary>
	public void SetCampaignSaleCurrency(int index, MasterNewsFeed.CurrencyInfo info)
	{
		if( info.purchase_id == null )
		{
			sprBonusCurrency[index].gameObject.SetActive(false);
		}
		else
		{
			var purchase = MasterCurrencyShop.Get(info.purchase_id);
			
			if( purchase == null )
			{
				sprBonusCurrency[index].gameObject.SetActive(false);
			}
			else
			{
				var item = MasterItem.Get(purchase.item_id);
				
				if( item == null )
				{
					sprBonusCurrency[index].gameObject.SetActive(false);
				}
				else
				{
					var info_purchase = MasterPurchase.Get(purchase.campaign_purchase_id);
					
					if( info_purchase == null )
					{
						sprBonusCurrency[index].gameObject.SetActive(false);
					}
					else
					{
						// Item types other than soft and hard currency leave the sprite's current
						// animation as it is, while the texts below are still filled.
						switch (item.type)
						{
							case ItemType.SOFTCURRENCY:	sprBonusCurrency[index].PlayAnim("SoftCurrency");	break;
							case ItemType.HARDCURRENCY:	sprBonusCurrency[index].PlayAnim("HardCurrency");	break;
						}
						
						txtBonusCurrencyTitle[index].Text = Text.Get(purchase.campaign_description);
						txtBonusCurrencyPrice[index].Text = string.Format(Text.Get("SHOP_CURRENCY_PRICE"),info_purchase.cost);
					
						txtBonusCurrencyBadge[index].Text = info.badge_text;
						
						// txtAccessPeriod is a single shared field, so when several slots are
						// filled the last one called sets the date span shown.
						txtAccessPeriod.Text = string.Format(Text.Get("DATESPAN_FORMAT"), purchase.access.begin, purchase.access.end);
					}
				}
			}
		}
	}
	
	public void SetBonusItem(string itemid)
	{
		var item = MasterItem.Get(itemid);

		if (item != null)
		{
			switch (item.type)
			{
			case ItemType.SOFTCURRENCY:sprPresentItem.PlayAnim("SoftCurrency");	break;
			case ItemType.HARDCURRENCY:sprPresentItem.PlayAnim("HardCurrency");	break;
			}
			
			// The count is special_power truncated to int, so 500.7 shows "500". An itemid that is
			// not found leaves both widgets unchanged.
			this.txtPresentItemCount.Text = ((int)item.special_power).ToString();
		}
	}
}
