using UnityEngine;

using CommonParts;//共通パーツ

/// <summary>
/// SysFontText用拡張クラス
/// </summary>
[RequireComponent(typeof(SysFontText))]//SysFontTextは必須
[AddComponentMenu("LKComponent/SysFontText(with GameStatusSysFont)")]
public class GameStatusSysFont : MonoBehaviour
{
	/// <summary>
	/// モード指定
	/// </summary>
	public enum Mode
	{
		None = 0,

		/// <summary>プレイヤー君名称</summary>
		Player_Name = 1,
	}

	/// <summary>
	/// モード
	/// </summary>
	public Mode mode;

	/// <summary>
	/// 整数データ
	/// マスタデータID等
	/// </summary>
	public int value;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		// Unlike the sprite helper there is no OnEnable refresh, so the text is set once at start
		// and later only by explicit Refresh calls.
		Refresh();
	}

	/// <summary>
	/// 状態更新
	/// </summary>
	public void Refresh()
	{
		// A null result keeps the current text, so a missing player does not blank the label.
		string text_str = text_refresh();
		// テキストがnullの場合は何もしない
		if (text_str != null)
		{
			// SysFontText取得
			SysFontText syst = GetComponent<SysFontText>();
			if (syst != null)
			{
				// テキスト設定
				syst.SetText(text_str);
			}
		}
	}

	/// <summary>
	/// プレイヤー君専用のSysFont更新
	/// </summary>
	string text_refresh()
	{
		Player player = App.currentPlayer;
		string text = null;
		
		switch (this.mode)
		{
			// プレイヤー君名称
			case Mode.Player_Name:
			{
				if (player != null)
				{
					// The name is set as it is, and an empty name clears the label.
					text = player.name;
				}
				break;
			}
		}
		return text;
	}
}
