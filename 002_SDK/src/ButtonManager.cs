using UnityEngine;
using System.Collections;

/// <summary>
/// ボタン管理の上限
/// </summary>
public class ButtonManager : MonoBehaviour {
	/// <summary>
	/// Group indexes must lie between 0 and 3; any other value throws on the lock table.
	/// </summary>
	public const int BLOCKGROUP_MAX = 4;	//!< バトンフローボタンのグループ最大数
	/// <summary>
	/// Holds the same array as isBlockState, so the lock counts can be inspected in the inspector.
	/// </summary>
	public	int[]	blockstate;				//!< ロック状態のテーブル
	private	int[]	isBlockState;			//!< ロック状態

	static private ButtonManager g_instance = null;	//! シングルトン
	
	/**
	 * 初期化 
	 */
	void Awake()
	{
		// Lock state is a count, not a flag: nested Lock calls need the same number of unlocks,
		// and counts never go below zero.
		isBlockState = new int[BLOCKGROUP_MAX];
		// インスタンスの生成	
		if( g_instance == null ) g_instance = this;

		blockstate = isBlockState;
		
		//処理を一度初期化しとく.
		ButtonFlowBase.flowEvent = null;
		ButtonFlowBase.flowPreCheckEvent = null;
	}

	/**
	 * 破棄時の処理
	 */
	void OnDestroy()
	{
		if (g_instance != this) return;
		ButtonFlowBase.flowEvent = null;
		ButtonFlowBase.flowPreCheckEvent = null;
		g_instance = null;
	}
	
	/**
	 * @brief ボタングループアンロック
	 * @param blockGroup	ボタングループ
	 * @param frame			待つ時間
	 */
	public void UnblockLate(int blockGroup,int frame)
	{
		StartCoroutine(process_unblock_late(blockGroup,frame));
	}
	
	/**
	 * ボタングループアンロック
	 * @param blockGroup	ボタングループ
	 * @param frame			待つ時間
	 * @return				コルーチンパラメータ
	 */
	IEnumerator process_unblock_late(int blockGroup,int frame)
	{
		while (frame-->0) yield return null;
		isBlockState[blockGroup]--;
		if (isBlockState[blockGroup] < 0) isBlockState[blockGroup] = 0;
	}

	/**
	 * @brief	ボタングループアンロック
	 * @param	blockGroup	ボタングループ
	 * @param	frame		待つ時間
	 */
	static public void BeginAutoUnlock(int blockGroup,int frame)
	{
		// With no manager in the scene, locks are never taken, and IsLock always returns false.
		if (g_instance == null) return;
		g_instance.UnblockLate(blockGroup,frame);
	}

	/**
	 * @brief ロック状態確認
	 * @param blockGroup	ボタングループ
	 * @return ロック状態
	 */
	static public bool IsLock(int blockGroup)
	{
		if (g_instance == null) return false;
		return (g_instance.isBlockState[blockGroup] > 0) ? true : false;
	}

	/**
	 * @brief ロック
	 * @param blockGroup	ボタングループ
	 */
	static public void Lock(int blockGroup)
	{
		if (g_instance == null) return;
		g_instance.isBlockState[blockGroup]++;
	}

	/**
	 * @brief アンロック
	 * @param blockGroup	ボタングループ
	 */
	static public void Unlock(int blockGroup)
	{
		if (g_instance == null) return;
		g_instance.isBlockState[blockGroup]--;
		if (g_instance.isBlockState[blockGroup] < 0) g_instance.isBlockState[blockGroup] = 0;
	}

	/**
	 * ロックリセット
	 */
	static public void AllReset()
	{
		if (g_instance == null) return;
		for (int i = 0; i < g_instance.isBlockState.Length; ++i)
			g_instance.isBlockState[i] = 0;
	}

	/**
	 * @brief シーン内のインスタンスを返す
	 */
	public static ButtonManager GetObjectInScene(){
		// Drops the old instance first, so a failed lookup leaves no manager and every lock call
		// does nothing.
		g_instance = null;
		GameObject smObject = GameObject.FindGameObjectWithTag ("ButtonManager");
		if(smObject == null) return null;
		
		ButtonManager sm = smObject.GetComponent<ButtonManager>();
		if(sm == null) return null;
		g_instance = sm;
		return sm;		
	}
}
