/*
 * Fades the renderer's material _Color between startColor and endColor, changeTime seconds each
 * way, after an optional startWait delay.
 */
using UnityEngine;

public class MaterialColorAnimation : MonoBehaviour {
	public float startWait;
	public Color startColor = new Color(1f, 1f, 1f, 1f);
	public Color endColor = new Color( 1f, 1f, 1f, 0f );
	public float changeTime = 1.0f;
	public bool anmEnable = true;
	
	private Material mat;
	private float time;
	private bool pingpong;
	
	void Awake()
	{
		mat = renderer.material;
		time = 0;
		pingpong = false;
	}
	void Update () {
		if(!anmEnable) {
			return;
		}
		if(startWait > 0) {
			startWait -= Time.deltaTime;
			return;
		}
		
		// When time passes changeTime it wraps and the direction flips; with changeTime 1 and time
		// 1.2, time becomes 0.2, the direction reverses and the lerp factor is 0.8.
		time += Time.deltaTime;
		if(time >= changeTime) {
			time -= changeTime;
			if(pingpong == false) {
				pingpong = true;
			} else {
				pingpong = false;
			}
		}
		float param = time / changeTime;
		if(pingpong == false) {
			mat.SetColor("_Color", Color.Lerp(startColor, endColor, param));
		}
		else {
			mat.SetColor("_Color", Color.Lerp(startColor, endColor, 1f-param));
		}
	}
	
	void OnEnable()
	{
		time = 0;
		BeginPrepare();
		pingpong = false;
	}
	
	public void BeginPrepare()
	{
		if(mat == null) {
			return;
		}
		if(anmEnable) {
			mat.SetColor("_Color", startColor);
		} else {
			// Disabled animation leaves the material transparent white.
			mat.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
		}
	}
	
	public void EnableAnimation(bool sw)
	{
		if(sw) {
			if(mat != null) {
				mat.SetColor("_Color", startColor);
			}
			time = 0;
			anmEnable = true;
		} else {
			if(mat != null) {
				mat.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
			}
			anmEnable = false;
		}
	}
}
