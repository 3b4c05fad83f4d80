// Stand-in for EZ GUI's SpriteText: keeps its text; widths are a plain estimate (half the
// character size a character), as there is no font to measure with.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public float characterSize = 1f;
	public float maxWidth;
	public bool multiline = true;

	public string Text {
		get { return text; }
		set { text = value; }
	}

	public float GetWidth(string s)
	{
		return s == null ? 0f : s.Length * characterSize * 0.5f;
	}

	public float TotalWidth {
		get { return GetWidth(text); }
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void SetFont(TextAsset fontDef, Material fontMaterial)
	{
	}

	public void UpdateMesh()
	{
	}
}
