/*
 * Shows a texture on a Sprite through its renderer material; the texture comes from the inspector
 * texture in Awake or is downloaded from a URL. SetTexture swaps the material's main texture and
 * rebuilds the sprite either at its current size or at the texture's pixel size times a scale.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Sprite))]
[AddComponentMenu("LKComponent/IconSprite")]
public class IconSprite : MonoBehaviour 
{
	public Texture2D initialTexture;
	
	private Material istMat;
	private Sprite spr;

	void Awake () 
	{
		istMat	=renderer.material;
		spr		=GetComponent<Sprite>();

		if(initialTexture!=null){
			SetTexture(initialTexture,false,1f);
		}
	}

	public void SetColor(Color col)
	{
		spr.SetColor(col);
	}
	public void SetTexture(Texture2D tex,bool pixelResize,float texscale)
	{
		istMat.SetTexture("_MainTex",tex);
		// A null texture clears the material's texture but skips the sprite setup.
		if(tex==null)
		{
			return;
		}
		//---------------
		Vector2 uv2=new Vector2(tex.width-1,tex.height-1);
		//-------
		if(!pixelResize){
			spr.Setup(spr.width,spr.height,Vector2.zero,uv2,istMat);
		}else{
			// e.g. a 128x64 texture at scale 0.5 gives a 64x32 sprite.
			spr.Setup((tex.width*texscale),(tex.height*texscale),Vector2.zero,uv2,istMat);

		}
		spr.SetUVs(new Rect(0f,0f,1f,1f));//-- ここでUVを設定しないとRotationが正常に戻らない。
	}

	public void LoadTextureFromURL(string imageUrl)
	{
		StartCoroutine(Load(imageUrl));
	}
	
	private IEnumerator Load(string imageURL)
	{
		using (WWW www = new WWW(imageURL))
		{
			yield return www;
			// A failed download leaves the current texture; an unusable format falls back to
			// initialTexture.
			if (www.error != null)
			{
				www.Dispose();
				yield break;
			}		
	
			//無効なテクスチャフォーマットだったら初期テクスチャを使う
			if(!www.isAvailableTextureFormat())
			{
				if(initialTexture!=null){
					SetTexture(initialTexture,false,1f);
				}
				www.Dispose();
				yield break;			
			}
			
			SetTexture(www.textureNonReadable,false,1f);
			
			www.Dispose();
			yield break;
		}
	}

}
