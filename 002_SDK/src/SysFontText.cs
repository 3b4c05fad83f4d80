/*
 * Draws a string into a texture with SystemFontDraw and puts that texture on its own IconSprite
 * and on each of up to eight shadow sprites that are set. Text wider than textureWidth is cut and
 * ended with a replacement suffix by stringLimitation. Awake moves the Sprite color into fontColor
 * and sets the sprite to white, so the color is drawn into the texture instead of tinting it.
 */
using System;
using UnityEngine;

/*
 * SystemFontDrawにて描画したテキストの描画を行うクラス
 */
[RequireComponent(typeof(IconSprite))]
[AddComponentMenu("LKComponent/SysFontText")]
public class SysFontText : MonoBehaviour 
{
	public Texture2D texture {get{return (texText);}}
	
	public SpriteText stText;
	public IconSprite shadowL, shadowR, shadowU, shadowD;
	public IconSprite shadowLT, shadowRT, shadowLB, shadowRB;

	public int textureWidth = 256;
	public int textureHeight = 32;
	public int fontSize = 28;

	/// <summary>
	/// Owned by this component. It is destroyed before each new texture is made and in Release.
	/// </summary>
	Texture2D texText = null;
	IconSprite icSprite = null;

	Color fontColor = Color.white;
	
	void Awake() 
	{
		icSprite = GetComponent<IconSprite>();
		texText = null;

		Sprite sprite;
		if ((sprite = GetComponent<Sprite>()) != null) {
			fontColor = sprite.color;
			sprite.SetColor (Color.white);
		}
	}
	
	public void Release()
	{
		if (texText != null) {
			UnityEngine.GameObject.DestroyImmediate(texText);
			texText = null;
		}
		icSprite.SetTexture(null, false, 1.0f);
		
		if (shadowL != null) shadowL.SetTexture(null, false, 1.0f);
		if (shadowR != null) shadowR.SetTexture(null, false, 1.0f);
		if (shadowU != null) shadowU.SetTexture(null, false, 1.0f);
		if (shadowD != null) shadowD.SetTexture(null, false, 1.0f);
		if (shadowLT != null) shadowLT.SetTexture(null, false, 1.0f);
		if (shadowRT != null) shadowRT.SetTexture(null, false, 1.0f);
		if (shadowLB != null) shadowLB.SetTexture(null, false, 1.0f);
		if (shadowRB != null) shadowRB.SetTexture(null, false, 1.0f);
	}

	/// <summary>
	/// 文字列を指定エリアに指定サイズで描画可能かを得る
	/// </summary>
	/// <param name="text">String.</param>
	/// <param name="replace">String.</param>
	public int GetLength (string text, string replace)
	{
		// Measures the trimmed text with a temporary drawer that is released afterwards; nothing
		// is drawn and no texture changes.
		int ret = 0;

		// 描画設定
		SystemFontDraw dc = new SystemFontDraw();
		dc.Initialize (textureWidth, textureHeight, fontSize);

		string final_text = stringLimitation (dc, textureWidth, text, replace);
		ret = dc.ChkWidth (final_text);

		dc.Release();

		return ret;
	}
	
	/*
	 * 文字列を画像化して、そのテクスチャを自身のGameObject同一上にあるSprite系へセットする
	 * 返り値は、セットした文字列が実際どれくらいの幅だったかを返す
	 */
	public int SetText(string text)
	{
		// Null text becomes the literal "null", and trimming always uses "…". The width from
		// DrawStringRGBA is returned. If CreateTexture fails, it returns 0 without calling
		// SetRawText.
		float actual_height;
		int ret = 0;
		if (texText != null) {
			UnityEngine.GameObject.DestroyImmediate(texText);
			texText = null;
		}

		if (text == null)
			text = "null";

		// 描画設定
		SystemFontDraw dc = new SystemFontDraw();
		int fw = textureWidth;
		int fh = textureHeight;
		int fs = fontSize;
		dc.Initialize(fw, fh, fs);

		string final_text = stringLimitation (dc, textureWidth, text, "…");

		// テクスチャ作成
		ret = dc.DrawStringRGBA(final_text, this.fontColor);
		actual_height = dc.ActualHeight;
		texText = SystemFontDraw.CreateTexture( fw, fh );
		if (texText == null) {
			dc.Release ();
			return 0;
		}
		dc.ApplyTexture(texText, fw, fh);
		dc.Release();
		
		SetRawText (final_text, texText, ret, actual_height);
		return ret;
	}
	/// <summary>
	/// Same as the other overload, but trimming happens only when enableOmit is set, and the caller
	/// picks the suffix.
	/// </summary>
	public int SetText(string text, bool enableOmit, string replace)
	{
		float actual_height;
		int ret = 0;
		if (texText != null) {
			UnityEngine.GameObject.DestroyImmediate(texText);
			texText = null;
		}
		
		if (text == null)
			text = "null";
		
		// 描画設定
		SystemFontDraw dc = new SystemFontDraw();
		int fw = textureWidth;
		int fh = textureHeight;
		int fs = fontSize;
		dc.Initialize(fw, fh, fs);
		
		string final_text = text;
		if (enableOmit)
			final_text = stringLimitation (dc, textureWidth, text, replace);
		
		// テクスチャ作成
		ret = dc.DrawStringRGBA(final_text, this.fontColor);
		actual_height = dc.ActualHeight;
		texText = SystemFontDraw.CreateTexture( fw, fh );
		if (texText == null) {
			dc.Release ();
			return 0;
		}
		dc.ApplyTexture(texText, fw, fh);
		dc.Release();
		
		SetRawText (final_text, texText, ret, actual_height);
		return ret;
	}
	public void SetRawText(string text, Texture2D tex, float actualWidth, float actualHeight)
	{
		if (text == null)
			text = "null";
		
		// The SpriteText is emptied so only the texture shows. The scale ratio is fixed at 1.
		stText.Text = string.Empty;

		float scaleratio = 1f;

		icSprite.SetTexture(tex, true, scaleratio);
		
		if (shadowL != null) {
			shadowL.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowR != null) {
			shadowR.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowU != null) {
			shadowU.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowD != null) {
			shadowD.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowLT != null) {
			shadowLT.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowRT != null) {
			shadowRT.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowLB != null) {
			shadowLB.SetTexture(tex, true, scaleratio);
		}
		
		if (shadowRB != null) {
			shadowRB.SetTexture(tex, true, scaleratio);
		}
	}

	/// <summary>
	/// 指定したテキストについて、サイズ内に収まる文字列を算出する
	/// 収まらない場合の後部文字列指定可能
	/// </summary>
	/// <param name="sfd">Sfd.</param>
	/// <param name="limit_size">Limit_size.</param>
	/// <param name="text">Text.</param>
	/// <param name="replace">Replace.</param>
	public string stringLimitation (SystemFontDraw sfd, int limit_size, string text, string replace)
	{
		// Text that already fits is returned unchanged. Otherwise the prefix from BreakString is
		// shortened one character at a time, or two for a surrogate pair so a pair is never split.
		// The suffix is added and the width measured again until it fits. For example, with
		// BreakString giving 8 for "Hello World", it tries "Hello W…", then "Hello …", and so on.
		int len;
		
		int text_width = sfd.ChkWidth (text);
		len = sfd.BreakString(text, limit_size);
		if (len > text.Length)
			len = text.Length;
		string limit_text = text.Substring (0, len);

		while (text_width > limit_size && len > 0) {
			// サロゲートペアの扱いを考えると、1文字削るたびに幅チェックが入るべき
			
			if (len >= 2 && limit_text.Length >= 2 && char.IsSurrogatePair(limit_text.ToCharArray()[limit_text.Length - 2], limit_text.ToCharArray()[limit_text.Length - 1])) {
				len -= 2;
			}
			else {
				len--;
			}

			limit_text = limit_text.ResizeAndReplaceEnd (len, null);
			text = limit_text + replace;

			// 再度サイズチェック
			text_width = sfd.ChkWidth(text);
		}
		
		return text;
	}
}
