/*
 * Fades a PackedSprite's colour between startColor and endColor, changeTime seconds each way,
 * after an optional startWait delay.
 */
using UnityEngine;

public class SpriteColorAnimation : MonoBehaviour {
	public float startWait;
	public Color startColor = new Color(1f, 1f, 1f, 1f);
	public Color endColor = new Color( 1f, 1f, 1f, 0f );
	public float changeTime = 1.0f;
	public bool anmEnable = true;
	
	private PackedSprite sprite;
	private float time;
	private bool pingpong;
	
	void Awake()
	{
		// Update calls SetColor on this sprite, so the object needs a PackedSprite.
		sprite = GetComponent<PackedSprite>();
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
		
		time += Time.deltaTime;
		// Wrapping time flips direction; with changeTime 2 and time 2.5, time becomes 0.5 and the
		// factor runs back from 0.75.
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
			sprite.SetColor(Color.Lerp(startColor, endColor, param));
		}
		else {
			sprite.SetColor(Color.Lerp(startColor, endColor, 1f-param));
		}
	}
	
	/// <summary>
	/// Each enable restarts from startColor in the forward direction.
	/// </summary>
	void OnEnable()
	{
		time = 0;
		BeginPrepare();
		pingpong = false;
	}
	
	public void BeginPrepare()
	{
		if(sprite == null) {
			return;
		}
		if(anmEnable) {
			sprite.SetColor(startColor);
		} else {
			sprite.SetColor(new Color(1f, 1f, 1f, 0f));
		}
	}
	
	public void EnableAnimation(bool sw)
	{
		if(sw) {
			if(sprite != null) {
				sprite.SetColor(startColor);
			}
			time = 0;
			anmEnable = true;
		} else {
			if(sprite != null) {
				sprite.SetColor(new Color(1f, 1f, 1f, 0f));
			}
			anmEnable = false;
		}
	}
}
