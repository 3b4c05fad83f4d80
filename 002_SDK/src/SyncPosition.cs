using UnityEngine;

/// <summary>
/// Keeps this object at syncObj's world position, after the frame's movement.
/// </summary>
public class SyncPosition : MonoBehaviour
{
	public Transform syncObj;

	void LateUpdate()
	{
		if (syncObj != null) {
			transform.position = syncObj.position;
		}
	}
}
