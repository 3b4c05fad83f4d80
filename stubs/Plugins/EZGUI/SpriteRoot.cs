// Stand-in for SpriteManager 2's sprites (SpriteRoot, SpriteBase, Sprite, AutoSpriteBase,
// PackedSprite): they keep what they are given; there is no mesh and no frames to play.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;

	public void SetCamera(Camera c)
	{
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetTexture(Texture2D tex)
	{
	}

	public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions, Material mat)
	{
		width = w;
		height = h;
	}

	public void SetUVs(Rect uv)
	{
	}
}

public class SpriteBase : SpriteRoot
{
	// With no frames an animation shows at once, so nothing waits on it.
	public void PlayAnim(string name)
	{
	}

	public void PlayAnim(int index)
	{
		PlayAnim(index.ToString());
	}

	public void StopAnim()
	{
	}

	public void PauseAnim()
	{
	}

	public void UnpauseAnim()
	{
	}
}

public class Sprite : SpriteBase
{
}

public class AutoSpriteBase : SpriteBase
{
}

public class PackedSprite : AutoSpriteBase
{
}
