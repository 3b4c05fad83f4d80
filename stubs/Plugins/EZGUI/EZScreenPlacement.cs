// Stand-in for EZ GUI's EZScreenPlacement: places its object at a screen position through the
// main camera.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public Vector3 screenPos;

	public void UpdateCamera()
	{
		Camera cam = Camera.main;
		if (cam != null) transform.position = cam.ScreenToWorldPoint(screenPos);
	}
}
