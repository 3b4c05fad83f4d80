/*
 * Clears the debug-open flag in Awake and dismisses the debug panel in Start.
 */
using UnityEngine;

public class MenuDebugUI : MonoBehaviour {
	public UIPanel	pnDebug;
	public Transform	guiroot;
	public Texture2D	whiteTexture;

	private bool	debugOpen;
	
	void Awake()
	{
		// デバッグモードの初期化
		debugOpen = false;
	}
	
	void Start()
	{
		// 最初は非表示にする
		pnDebug.Dismiss();
	}
}
