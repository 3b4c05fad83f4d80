using UnityEngine;

/// <summary>
/// Scrolls a texture sideways while IsUVScroll is set, scroll_x texture widths a second.
/// Nothing is drawn here, so the offset is only tracked (wrapped into [0, 1)).
/// </summary>
public class EFXUVScroll : MonoBehaviour
{
	public bool IsUVScroll = false;
	public float scroll_x = 0.0f;

	Vector2 uvOffset = Vector2.zero;

	void Update()
	{
		if (!IsUVScroll) return;
		uvOffset.x = Mathf.Repeat(uvOffset.x + scroll_x * Time.deltaTime, 1.0f);
	}

	public void UVReset()
	{
		uvOffset = Vector2.zero;
	}
}
