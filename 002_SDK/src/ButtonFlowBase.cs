/*
 * Turns pointer and drag-and-drop callbacks from the button component on the same object into a
 * touch animation, a sound and a shared flowEvent call. Awake hooks inputDelegate (plus
 * dragdropDelegate in drag mode); these handlers record lastEvent and UI_screenPos, then use
 * TouchEvent to decide when on_event_touch fires and AnimationEvent to decide when
 * on_animation_touch plays. on_event_touch checks the group lock in ButtonManager and the static
 * pre-check delegates, locks the group, calls flowEvent directly or after the touch clip ends, and
 * schedules the unlock one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * ButtonFlowPreCheckEvent
 * 制御の順序が依存するためデリゲート機能を使わない
 */
public delegate bool ButtonFlowPreCheckEvent(string name,ButtonFlowBase self);
public delegate void ButtonFlowEvent(string name,int groupIndex,ButtonFlowBase self);

/**
 * ボタンの基礎クラス
 * タッチ時・ボタン状態以外のアニメーション再生
 * ボタンを有効にが遷移となるUIButton拡張
 */
public class ButtonFlowBase : MonoBehaviour
{
	/// <summary>
	/// Shared by every button; ButtonManager.Awake sets both to null, so handlers must be added
	/// after a ButtonManager has awoken.
	/// </summary>
	static public ButtonFlowEvent flowEvent = null;			///< イベントコールバック
	static public ButtonFlowPreCheckEvent flowPreCheckEvent = null;		///< 動作前のトリガ

	/// <summary>
	/// タッチされたときのイベント種別
	/// </summary>
	public Mode TouchEvent = Mode.PRESS;
	/// <summary>
	/// アニメーションされるタイミング
	/// </summary>
	public Mode AnimationEvent = Mode.PRESS;
	/// <summary>
	/// アニメーションされるSE
	/// </summary>
	public MenuSE TouchMenuSound;
	/// <summary>
	/// アニメーションされるアニメーションクリップ
	/// </summary>
	public AnimationClip TouchAnimation;
	/// <summary>
	/// ボタングループインデックス
	/// </summary>
	public int UI_groupIndex;
	/// <summary>
	/// ボタン値
	/// </summary>
	public int UI_value;
	/// <summary>
	/// ボタン名
	/// </summary>
	public string UI_name;

	public GameObject UI_gameObject { get; private set; }		//< 操作用prefabオーバーライド

	/// <summary>
	/// タッチ座標
	/// </summary>
	public Vector3 UI_screenPos { get; private set; }

	public Event lastEvent { get; private set; }	//< 最終イベント
	/// <summary>
	/// 0 from a press until its release is reported, then 1, so in drag mode one press yields at
	/// most one RELEASE whichever of release, tap or drag cancel comes first.
	/// </summary>
	private int dndState;							//< DragandDrop状態

	/**
	 * タッチ操作の種別
	 */
	public enum Event{
		TAP,		//< タップ操作
		PRESS,		//< 押下
		RELEASE,	//< リリース
		DROP,		//< ドロップ
		DRAGGING,	//< ドラッグ中
	};

	/**
	 * タッチモード定義
	 */
	public enum Mode{
		TAP,				//< タップで受ける
		PRESS,				//< 押されたら受ける
		RELEASE,			//< 押して離したら受ける
		RELEASE_AND_RELEASEOUT,	//< 押して離しかつボタン外で離しても受ける
		PRESS_REPEATABLE,	//< 連打できる押下(入力は無視去れ表示だけ)
		DRAG_AND_DROP,		//< ドラッグドロップ
	};

	/**
	 * 初期設定と状態の初期化
	 */
	void Awake()
	{
		// Only the first component found is hooked, checked in the order UIButton, UIButton3D,
		// UIRadioBtn, BTButton; drag delegates are added only for the first two, and TouchEvent is
		// read just once here.
		UIButton button = GetComponent<UIButton>();
		if( button != null ){
			if( TouchEvent == Mode.DRAG_AND_DROP ){
				button.AddDragDropDelegate(dragdropDelegate);
				button.AddInputDelegate(inputDelegate);
			}else{
				button.AddInputDelegate(inputDelegate);
			}
		}else{
			UIButton3D button3d = GetComponent<UIButton3D>();
			if( button3d != null ){
				if( TouchEvent == Mode.DRAG_AND_DROP ){
					button3d.AddDragDropDelegate(dragdropDelegate);
					button3d.AddInputDelegate(inputDelegate);
				}else{
					button3d.AddInputDelegate(inputDelegate);
				}
			}else{
				UIRadioBtn radioButton = GetComponent<UIRadioBtn>();
				if( radioButton != null ){
					radioButton.AddInputDelegate(inputDelegate);
				}else{
					BTButton btButton = GetComponent<BTButton>();
					if( btButton != null ){
						btButton.AddInputDelegate(inputDelegate);
					}
				}
			}
		}
		if( animation != null ){
			animation.cullingType = AnimationCullingType.BasedOnClipBounds;
		}
		UI_gameObject = null;
		dndState = 0;
	}

	/**
	 * アニメーション
	 */
	void on_animation_touch()
	{
		// ボタンロックを確認
        if (ButtonManager.IsLock(UI_groupIndex)) return;	//ロック時は無視

		// 事前チェック
		if( flowPreCheckEvent != null ){
			// The first delegate returning true cancels and the rest are skipped. The same checks
			// run again in on_event_touch, so when animation and event share a trigger a delegate
			// is called twice.
			foreach( ButtonFlowPreCheckEvent e in flowPreCheckEvent.GetInvocationList() ) {
				if( e(name, this) == true ) return;		//処理キャンセルが返された場合はキャンセル
			}
		}
		
		// タッチイベントアニメあり
		if( TouchAnimation != null ){
			// Stopping first makes a clip that is already playing restart; the queued clip plays
			// after it ends.
			animation.Stop();
			animation.Play(TouchAnimation.name);
			animation.PlayQueued("TransformIdentifier");
		}
		// SE鳴らす
		if( TouchMenuSound == MenuSE.SILENT ) return;	//SE指定なしは無視
		
		SoundSE se = SoundSE.GetMenuSEObjectInScene();
		if(se != null){
			se.Play(TouchMenuSound);
		}
	}
	
	/**
	 * @brief タッチインスタンス のデリゲートコールバック関数(内部用)
	 */
	protected void inputDelegate(ref POINTER_INFO ptr)
	{
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE ) return;

		//ドラッグアンドドロップ
		if( TouchEvent == Mode.DRAG_AND_DROP )
		{
			// In drag mode only the press passes the group lock check; the later RELEASE, DRAGGING
			// and DROP calls skip it. The touch animation never plays in this mode because this
			// branch returns first.
			if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ) {	//押下
				lastEvent = Event.PRESS;
				UI_screenPos = ptr.devicePos;
				dndState = 0;
				if (!on_event_touch(true)) return;	//ここのリターンは削除不可	
			} else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
			 		  ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ||
					  ptr.evt == POINTER_INFO.INPUT_EVENT.TAP )		//離したか範囲外に出たらリリース
			{		
				if( dndState == 0 ) {
					lastEvent = Event.RELEASE;
					UI_screenPos = ptr.devicePos;
					dndState = 1;
					if (!on_event_touch(false)) return;
				}
			}
			//ドラッグイベント処理はデリゲートで処理する
			return;
		}
		//ドラッグアンドドロップでないイベント
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{	//タップ
			lastEvent = Event.TAP;
			UI_screenPos = ptr.devicePos;
			// Animation and event are chosen separately: with AnimationEvent PRESS and TouchEvent
			// RELEASE, the press plays the clip and sound and the release fires flowEvent.
			if (AnimationEvent == Mode.TAP)	on_animation_touch();
			if (TouchEvent == Mode.TAP)
			{
				on_event_touch(true);
			}else if(TouchEvent == Mode.PRESS_REPEATABLE){
				// PRESS_REPEATABLE fires with a lock check on press and again, reported as RELEASE
				// and without the lock check, on tap, release or release outside.
				lastEvent = Event.RELEASE;
				on_event_touch(false);		//no lock
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{	//押下
			lastEvent = Event.PRESS;
			UI_screenPos = ptr.devicePos;
			if (AnimationEvent == Mode.PRESS) on_animation_touch();
			if (TouchEvent == Mode.PRESS || TouchEvent == Mode.PRESS_REPEATABLE){
				on_event_touch(true);
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{	//リリース
			lastEvent = Event.RELEASE;
			UI_screenPos = ptr.devicePos;
			if ((AnimationEvent == Mode.RELEASE) ||
			    (AnimationEvent == Mode.RELEASE_AND_RELEASEOUT)) {
				on_animation_touch();
			}
			if ((TouchEvent == Mode.RELEASE) ||
			    (TouchEvent == Mode.RELEASE_AND_RELEASEOUT)) {
				on_event_touch(true);
			}else if(TouchEvent == Mode.PRESS_REPEATABLE){
				on_event_touch(false);		//no lock
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{	//ボタン外でリリース
			lastEvent = Event.RELEASE;
			UI_screenPos = ptr.devicePos;
			if ((AnimationEvent == Mode.RELEASE_AND_RELEASEOUT)) {
				on_animation_touch();
			}
			if ((TouchEvent == Mode.RELEASE_AND_RELEASEOUT)) {
				on_event_touch(true);
			}else if(TouchEvent == Mode.PRESS_REPEATABLE){
				on_event_touch(false);		//no lock
			}
		}
	}
	
	/**
	 * @brief ドラッグ&ドロップ
	 * @param parms	パラメータ
	 */
	void dragdropDelegate(EZDragDropParams parms)
	{
        EZDragDropEvent evt = parms.evt;
		if( evt == EZDragDropEvent.Update ) {
			// Every drag update fires a DRAGGING event without a lock check, and each fired call
			// still locks the group for a frame.
			UI_screenPos = parms.ptr.devicePos;
			lastEvent = Event.DRAGGING;
			on_event_touch(false);
		}else if( evt == EZDragDropEvent.Cancelled ) {
			if( dndState == 0 ) {
				lastEvent = Event.RELEASE;
				UI_screenPos = parms.ptr.devicePos;
				dndState = 1;
				if (!on_event_touch(false)) return;
			}
		}else if( evt == EZDragDropEvent.CancelDone ){
			IEZDragDrop drag = parms.dragObj;
			// UI_gameObject exposes the drop target to flowEvent and is cleared once the drop is
			// handled; if the pre-check cancels, it stays set until the next non-drop drag event.
			UI_gameObject = drag.DropTarget;
			lastEvent = Event.DROP;
			UI_screenPos = parms.ptr.devicePos;
			if( UI_gameObject == null ) Debug.LogError("drop target null");
			if (!on_event_touch(false)) return;
			drag.DropHandled = true;
			drag.CancelDrag();					//ドロップしたら元に戻る
			UI_gameObject = null;				//使用後は初期化
		}else{
			UI_gameObject = null;
		}
	}

	/**
	 * @brief タッチイベント処理
	 */
	bool on_event_touch(bool lockcheck)
	{
		// Returns false when locked or cancelled and true once flowEvent is called or scheduled;
		// with no flowEvent it returns true without locking.
		if(lockcheck){
			if (ButtonManager.IsLock(UI_groupIndex)) return false;	//ロック時は無視
		}
		// 事前チェック
		if( flowPreCheckEvent != null ){
			foreach( ButtonFlowPreCheckEvent e in flowPreCheckEvent.GetInvocationList() ) {
				if( e(name, this) == true ) return false;	//処理キャンセルが返された場合はキャンセル
			}
		}
		
		if (flowEvent == null) return true;
		// Lock raises the group counter, which drops back one frame after flowEvent runs. Example:
		// counter 0 becomes 1 on a press, a second lock-checked press in the same group that frame
		// is ignored, and next frame it is 0 again.
		Lock();
		if( TouchAnimation != null ) {
			//アニメーション処理付き
			StartCoroutine(event_touch_process());
		}else{
            //アニメーション処理なし
			if (flowEvent != null) {
				flowEvent(name,UI_groupIndex,this);
			}
			ButtonManager.BeginAutoUnlock(UI_groupIndex,1);	//即時解除
		}
        return true;
	}
	
	/**
	 * アニメーション完了まで待つ
	 * 完了するとアンロック
	 * @return コルーチンパラメータ
	 */
	private IEnumerator event_touch_process() {
        // isPlaying stays true through the queued clip, so the group stays locked and flowEvent
        // waits until both clips have ended.
        if (TouchAnimation != null)
		{
			//アニメーション完了まで待つ
			Animation anm = animation;
			while (anm.isPlaying) yield return null;
			anm.Stop();
		}
		if (flowEvent != null) {
			flowEvent(name,UI_groupIndex,this);
		}
		ButtonManager.BeginAutoUnlock(UI_groupIndex,1);
	}

	/**
	 * @brief ロック
	 */
	public void Lock()
	{
		ButtonManager.Lock(UI_groupIndex);
	}

	/**
	 * @brief アンロック
	 */
	public void Unlock()
	{
		ButtonManager.Unlock(UI_groupIndex);
	}
}
