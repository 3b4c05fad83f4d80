/*
 * Adds App.shopIndexOffset to the value of any GameStatusSprite, GameStatusText or ButtonFlow on
 * this object in Awake, then destroys this component so the offset is added only once.
 */
using UnityEngine;

public class ShopIndexOffset : MonoBehaviour {
	
	void Awake () {
		if( App.shopIndexOffset != 0 ) { // 全部0だと意味がないので、オフセットのあるときだけ実行
			GameStatusSprite gss = GetComponent<GameStatusSprite>();
			if( gss != null ) {
				gss.value += App.shopIndexOffset;
			}
			GameStatusText gst = GetComponent<GameStatusText>();
			if( gst != null ) {
				gst.value += App.shopIndexOffset;
			}
			ButtonFlow bf = GetComponent<ButtonFlow>();
			if( bf != null ) {
				bf.UI_value += App.shopIndexOffset;
			}
		}
		Object.Destroy( this );
	}
}
