// Stand-in for SpriteManager 2's sprites (SpriteRoot, SpriteBase, Sprite, AutoSpriteBase,
// PackedSprite): they keep what they are given; there is no mesh and no frames to play.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;

	Camera renderCamera;
	Texture2D texture;
	Material material;
	Rect uvs;

	public void SetCamera(Camera c)
	{
		renderCamera = c;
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
		texture = tex;
	}

	public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions, Material mat)
	{
		width = w;
		height = h;
		material = mat;
	}

	public void SetUVs(Rect uv)
	{
		uvs = uv;
	}
}

public class SpriteBase : SpriteRoot
{
	// The animation last asked for; with no frames it shows at once, so nothing waits on it.
	string animName;
	bool animPaused;

	public void PlayAnim(string name)
	{
		animName = name;
		animPaused = false;
	}

	public void PlayAnim(int index)
	{
		PlayAnim(index.ToString());
	}

	public void StopAnim()
	{
		animName = null;
	}

	public void PauseAnim()
	{
		animPaused = true;
	}

	public void UnpauseAnim()
	{
		animPaused = false;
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
