/*
 * Hides its GameObject each time it is enabled when type is SHARE_FACEBOOK_BUTTON and
 * LocaleSettings.ENABLE_FACEBOOKSHARE is false; any other type leaves it active.
 */
using UnityEngine;

/**
 * 操作不可コンポーネント
 * ゲーム情報に応じてボタンの操作不可を表すコンポーネント
 */
public class GODisabler : MonoBehaviour
{
	public enum DisableType
	{
		NONE,						//< 無効値
		SHARE_FACEBOOK_BUTTON,		//< フェイスブック連携ボタン
	};

	public DisableType type;				//< 操作不可種別

	/**
	 * 表示有効状態
	 */
	void OnEnable()
	{
		switch (type)
		{
			case DisableType.SHARE_FACEBOOK_BUTTON:			//フェイスブック連携
				if (LocaleSettings.ENABLE_FACEBOOKSHARE)
					return;
				break;			//連携無効
			default:
				return;			//それ以外は処理しない
		}
		gameObject.SetActive(false);
	}
}
