/*
 * Sets the UIProgressBar value from player or game-session data chosen by mode, re-reading it
 * every RefreshPeriod seconds and, when progressAnimationTime is not negative, easing from the
 * previous value to the new one. Refresh and RefreshDirect set the from/to pair and restart the
 * animation clock, which Update then advances. Start does the first refresh and marks the
 * component ready, so OnEnable refreshes only on later enables.
 */
using UnityEngine;

/**
 * ゲームの状態を表すプログレスバーのコンポーネント
 */
[RequireComponent(typeof(UIProgressBar))]
[AddComponentMenu("LKComponent/UIProgressBar(with GameStatusProgress)")]
public class GameStatusProgress : MonoBehaviour
{
	public enum Mode
	{
		None,
		Player_EnergyPercent,
		Game_GaugeHP,
		Game_GaugeMP,
		GameResult_Exp,
	}

	// Common
	public Mode mode = Mode.None;		//!< 表示モード
		
	/// リフレッシュ周期.<br>
	/// 単位：sec, 負の値：1度だけ
	public float	RefreshPeriod = 0.5f;
	/// プログレスアニメーション時間.<br>
	/// 単位：sec, 負の値：アニメーションなし
	public float	progressAnimationTime = -1.0f;

	private float progressFrom;		//!< アニメーション開始値
	private float progressTo;		//!< アニメーション終了値
	private float progressTime;		//!< アニメーション時間
	private float refreshProcessTime;	//!< リフレッシュ経過時間.<br> 単位：sec
	private bool isInitialize;		//!< リフレッシュ周期を初期化したかどうか
	UIProgressBar st;		//!< プログレスバー

	/**
	 * 初期化
	 */
	void Awake()
	{
		st = GetComponent<UIProgressBar>();
		progressFrom = 0.0f;
		progressTo = 0.0f;
		progressTime = -1.0f;
		refreshProcessTime = RefreshPeriod;
	}

	/**
	 * 更新
	 */
	void Start()
	{
		Refresh();
		isInitialize = true;
	}

	/**
	 * リソースが有効になったとき
	 */
	public void OnEnable()
	{
		if (isInitialize) Refresh(); 
	}

	/**
	 * 更新
	 */
	void Update()
	{
		if( RefreshPeriod > 0.0f ) {
			refreshProcessTime -= Time.deltaTime;
			if( refreshProcessTime < 0.0f ) {
				Refresh();
				// Adding the period rather than resetting keeps the cadence: with 0.5 s and 0.2 s
				// frames, 0.5, 0.3, 0.1, then -0.1 refreshes and the timer becomes 0.4.
				refreshProcessTime += RefreshPeriod;
			}
		}

		// progressTime starts at -1 and returns to -1 when finished, so nothing animates until a
		// refresh.
		if (progressAnimationTime < 0.0f || progressTime < 0.0f) return;
		
		//アニメーション処理
		if (progressTime >= progressAnimationTime) {
			st.Value = progressTo;
			progressTime = -1.0f;
		} else {
			// Example: from 0.2 to 0.8 over 1 s, at 0.5 s the bar shows 0.5.
			st.Value = Mathf.Lerp(progressFrom, progressTo, progressTime / progressAnimationTime);
			progressTime += Time.deltaTime;
		}
	}

	/**
	 * 進捗を更新(即時)
	 */
	public void RefreshDirect(float v)
	{
		progressFrom = progressTo;
		progressTo = v;
		//アニメーション処理
		progressTime = 0.0f;
		if (progressAnimationTime < 0.0f) {
			st.Value = v;
		} else {
			st.Value = progressFrom;
		}
	}

	/**
	 * 進捗アニメーションの始点・終点の更新
	 * @param from: 始点
	 * 		  to:   終点
	 */
	public void SetProgressFromTo(float from, float to)
	{
		// Changes only the end points; the bar and the animation clock are left as they are.
		progressFrom = from;
		progressTo = to;
	}

	/**
	 * 進捗更新
	 */
	public void Refresh()
	{
		// 表示指定なしは更新しない
		if (mode == Mode.None) return;

		float v = value_refresh();
		progressFrom = progressTo;
		progressTo = v;

		//アニメーション処理
		progressTime = 0.0f;
		if (progressAnimationTime < 0.0f) {
			st.Value = v;
		} else {
			st.Value = progressFrom;		//値は更新しない
		}
	}

	/**
	 * @brief 比率
	 */
	private float value_refresh()
	{
		Player player = App.currentPlayer;
		GameSession game = App.gameSession;

		// None, GameResult_Exp and a missing player or session all give 0.
		float sliderValue = 0f;
		switch( mode )
		{
		case Mode.Player_EnergyPercent:
			if (player != null) {
				sliderValue = ((float)player.energyRecoverying) / ((float)player.energyMax);
			}
			break;
			
		case Mode.Game_GaugeHP:
			if (game != null) {
				sliderValue = game.hp / game.hpMax;
			}
			break;
			
		case Mode.Game_GaugeMP:
			if (game != null) {
				sliderValue = game.mp / game.mpMax;
			}
			break;
		}
		
		return sliderValue;
	}

	/**
	 * @brief 子供のリフレッシュ
	 * @param go	親のゲームオブジェ
	 */
	static public void ChildsRefresh(GameObject go)
	{
		// GetComponentsInChildren also returns a component on go itself and skips inactive ones.
		GameStatusProgress[] g = go.GetComponentsInChildren<GameStatusProgress>();
		if(g == null) return;
		for(int i = 0; i < g.Length; ++i) {
			g[i].Refresh();
		}
		
		return;
	}
}
