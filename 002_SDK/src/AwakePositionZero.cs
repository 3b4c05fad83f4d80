/*
 * Resets the object's local position to the origin as soon as it awakes.
 */
using UnityEngine;

public class AwakePositionZero : MonoBehaviour
{
	void Awake()
	{
		transform.localPosition = Vector3.zero;
	}
}
