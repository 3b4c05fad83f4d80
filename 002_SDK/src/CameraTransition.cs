/*
 * Shakes the object side to side around the world position recorded in Awake, with an amplitude
 * that shrinks linearly to zero over the given duration.
 */
using UnityEngine;
using System.Collections;

public class CameraTransition : MonoBehaviour
{
	public enum TransitionType {
		SideQuake,		// 左右揺れ
	}
	
	private const float	SIDEQUAKE_RADSPEED = 1.3f;		// 左右ブレの周波数（指定速度にかかる比率）
	
	private Vector3	initPosition;
	
	void Awake()
	{
		initPosition = transform.position;
	}
	
	public void StartTransition(TransitionType type, float duration, float speed, float scale)
	{
		// Stops a running shake first so two never move the transform at once.
		StopAllCoroutines();
		switch (type) {
		case TransitionType.SideQuake:
			StartCoroutine(side_quake(duration, speed, scale));
			break;
		}
	}

	private IEnumerator side_quake(float duration, float speed, float scale)
	{
		Vector3	ip = initPosition;
		float	tim = 0f;
		float	ang = 0f;
		
		while (tim < duration) {
			float sc = Mathf.Lerp(scale, 0f, tim / duration);
			var offsetX = Mathf.Cos(ang) * sc;
			transform.position = ip + new Vector3(offsetX, 0f, 0f);
			yield return null;
			tim += Time.deltaTime;
			// Phase advances by speed × 1.3 radians per second; speed 10 gives 13 rad/s, about two
			// swings a second.
			ang += Time.deltaTime * speed * SIDEQUAKE_RADSPEED;
		}
		
		transform.position = ip;
	}
}
