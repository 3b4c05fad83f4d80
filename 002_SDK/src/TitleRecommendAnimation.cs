/*
 * Loops a pop-up effect on a PackedSprite through a two-state machine in Update that shares time
 * and state. State 0 waits for periodTime, then shows the sprite at startScale and startColor.
 * State 1 blends scale and color toward their end values and then returns to waiting. OnEnable
 * restarts the wait with the sprite hidden.
 */
using UnityEngine;

public class TitleRecommendAnimation : MonoBehaviour
{
	#region VARIABLES
	private PackedSprite sprite;
	private float time;
	private int state;

	public Vector3 startScale = Vector3.one;
	public Vector3 endScale = Vector3.one;
	public Color startColor = new Color(1f, 1f, 1f, 1f);
	public Color endColor = new Color(1f, 1f, 1f, 0f);
	public float changeColorTime = 1f;
	public float changeScaleTime = 1f;
	public float periodTime = 1f;
	#endregion
	
	#region UNITY_MONO_METHODS
	// Use this for initialization
	void Awake()
	{
		sprite = GetComponent<PackedSprite>();
		time = 0f;
	}

	// Update is called once per frame
	void Update()
	{
		switch(state) {
		// 待機中
		case 0 :

			if ( time < periodTime ) {
				time += Time.deltaTime;
			} else {

				time = 0f;
				state = 1;
				sprite.renderer.enabled = true;
				sprite.transform.localScale = startScale;
				sprite.SetColor(startColor);
			}

			break;
		
		// アニメーション中
		case 1 :
			
			// Scale and color use separate durations. With changeScaleTime 1 and changeColorTime
			// 2, at time 1.5 the scale is clamped at endScale while the color is 75% of the way
			// along, giving alpha 0.25 with the default colors.
			float scaleRate = time / changeScaleTime;
			float colorRate = time / changeColorTime;
			
			Vector3 scale = Vector3.Lerp(startScale, endScale, Mathf.Clamp01(scaleRate));
			Color color = Color.Lerp(startColor, endColor, Mathf.Clamp01(colorRate));
			
			if ( time >= changeScaleTime && time >= changeColorTime ) {
				
				time = 0f;
				state = 0;

			} else {
				sprite.transform.localScale = scale;
				sprite.SetColor(color);
				time += Time.deltaTime;
			}

			break;
		}
	}

	void OnEnable()
	{
		time = 0f;
		state = 0;
		if ( sprite != null ) {
			sprite.transform.localScale = endScale;
			sprite.SetColor(endColor);
			sprite.renderer.enabled = false;
		}
	}
	#endregion
}
