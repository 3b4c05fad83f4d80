/*
 * Shows a busy indicator, either the built-in animated sprite or the Android native progress
 * dialog. The built-in sprite comes with a tap-blocking button and collider placed in front of the
 * main camera. The static helpers find the tagged instance, so callers need no reference to it.
 * isOpen blocks a second Begin until End, and playingNative records which kind End must close.
 */
using UnityEngine;

public class ScreenIndicator : MonoBehaviour
{
	public PackedSprite builtinIndicator;
	public bool Persistent = true;
	public bool isOpen { get; private set; }
	private bool playingNative;
	private UIButton3D tapguard;
	private BoxCollider tapguardcollider;
	
	void Awake()
	{
		playingNative = false;
		isOpen = false;
		tapguard = GetComponent<UIButton3D>();
		tapguardcollider = GetComponent<BoxCollider>();
		if(Persistent) {
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void Start()
	{
		builtinIndicator.StopAnim();
		builtinIndicator.renderer.enabled = false;
		tapguard.enabled = false;
		tapguardcollider.enabled = false;
	}
	
	/// <summary>
	/// Because the object may persist across scenes, the sprite is re-pointed at each new scene's
	/// main camera.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		builtinIndicator.SetCamera(Camera.main);
	}
	
	public void IndicatorBegin(bool native, string text)
	{
		if(isOpen) {
			return;
		}
		playingNative = native;
		if(!playingNative) {
			// Placed one unit along world z from the main camera so the guard collider catches
			// taps over the scene.
			transform.position = Camera.main.transform.position + new Vector3(0f, 0f, 1f);
			tapguard.enabled = true;
			tapguardcollider.enabled = true;
			builtinIndicator.PlayAnim(0);
			builtinIndicator.renderer.enabled = true;
		} else {
			if(string.IsNullOrEmpty(text)) {
				EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
			} else {
				EtceteraAndroid.showProgressDialog(string.Empty, text);
			}
		}
		isOpen = true;
	}
	
	public void IndicatorEnd()
	{
		if(!playingNative) {
			builtinIndicator.StopAnim();
			builtinIndicator.renderer.enabled = false;
			tapguard.enabled = false;
			tapguardcollider.enabled = false;
		} else {
			EtceteraAndroid.hideProgressDialog();
		}
		isOpen = false;
		playingNative = false;
	}
	
	public static void Begin()
	{
		ScreenIndicator si = GetObjectInScene();
		if(si == null) {
			return;
		}
		// The parameterless form always uses the native dialog with the localized connect text.
		si.IndicatorBegin(true, Text.Get("INDICATOR_CONNECT"));
	}
	public static void Begin(bool native, string text)
	{
		ScreenIndicator si = GetObjectInScene();
		if(si == null) {
			return;
		}
		si.IndicatorBegin(native, text);
	}
	public static void End()
	{
		ScreenIndicator si = GetObjectInScene();
		if(si == null) {
			return;
		}
		si.IndicatorEnd();
	}
	
	public static ScreenIndicator GetObjectInScene()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("screen_indicator");
		if(obj == null) {
			return null;
		}
		return obj.GetComponent<ScreenIndicator>();
	}
}
