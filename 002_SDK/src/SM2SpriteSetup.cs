/*
 * At start, copies the shared material's main texture onto the Sprite with full-texture UVs, then
 * removes this component so it runs once.
 */
using UnityEngine;

[RequireComponent(typeof(Sprite))]
public class SM2SpriteSetup : MonoBehaviour {
	void Start()
	{
		Sprite sprite = GetComponent<Sprite>();
		Material mat = renderer.sharedMaterial;
		Texture2D tex = (Texture2D)mat.GetTexture("_MainTex");
		if(tex != null) {
			sprite.SetTexture(tex);
			sprite.SetUVs(new Rect(0f, 0f, 1f, 1f));
		}
		Destroy(this);
	}
}
