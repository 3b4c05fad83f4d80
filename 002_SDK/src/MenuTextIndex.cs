/*
 * Sets a SpriteText's text and shrinks its character size so that single-line text fits maxWidth,
 * always measuring at the first positive character size seen.
 */
using UnityEngine;

public class MenuTextIndex : MonoBehaviour
{
	public int index;
	public string id { get; set; }
	public SpriteText sprtext;
	float initial_fontsize;

	public void SetText(string text)
	{
		var st = sprtext;

		if( initial_fontsize <= 0.0f ) {
			initial_fontsize = st.characterSize;
		}

		st.SetCharacterSize( initial_fontsize );
		float w = st.GetWidth(text);
		// 幅が指定されている かつ 折り返しなしで幅を超える場合、フォント倍率を落とす
		if( !st.multiline && st.maxWidth > 0.0f && st.maxWidth < w ) {
			// For example, maxWidth 200 and a measured width 250 give scale 0.8.
			float scale = st.maxWidth / w;
			st.SetCharacterSize( initial_fontsize * scale );
		}
		else {
			st.SetCharacterSize( initial_fontsize );
		}

		st.Text = text;
	}
}
