using UnityEngine;

/// <summary>
/// Fits the GUI camera to the device screen. The screen here has a fixed size, so there is
/// nothing to fit.
/// </summary>
public class GUICameraResize : MonoBehaviour
{
	public void Refresh()
	{
	}
}
