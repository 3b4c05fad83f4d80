/*
 * Keeps the font UV assets and materials for the current language in static arrays shared by all
 * instances. Other code reads them through FontAssets and FontMaterial. Awake loads them only if
 * no instance has yet. RefreshLanguage reloads them after the language changes, and OnDestroy
 * clears them.
 */
using UnityEngine;

public class CurrentFontAsset : MonoBehaviour 
{
	public bool Persistent = true;

	public string currentLanguage { get; private set; }

	/// <summary>
	/// Indexed by the FontType value, two slots. Returns null until RefreshLanguage has run or
	/// after OnDestroy.
	/// </summary>
	public static TextAsset FontAssets (FontResource.FontType index)
	{
		if (in_currentAssets == null)
			return null;
		
		return in_currentAssets[ (int)index ];
	}
	
	public static Material FontMaterial (FontResource.FontType index)
	{
		if (in_currentMaterial == null)
			return null;
		
		return in_currentMaterial [(int)index];
	}
	
	void Awake ()
	{
		if( Persistent )
			DontDestroyOnLoad(gameObject);
		
		if (! already_initialize)
			this.RefreshLanguage ();
	}
	
	void OnDestroy ()
	{
		in_currentAssets = null;
		in_currentMaterial = null;
		already_initialize = false;
	}
	
	/// <summary>
	/// Language is taken from the login player, else from App.lang639, and the device locale is
	/// queried if it is still empty. The previous FontResource is released before the new one
	/// loads.
	/// </summary>
	public void RefreshLanguage ()
	{
		if (App.loginPlayer != null) {
			currentLanguage = App.loginPlayer.codeLanguage;
		} else {
			currentLanguage = App.lang639;
		}
		
		if (string.IsNullOrEmpty (currentLanguage)) {
			App.GetCurrentLocale();
			currentLanguage = App.lang639;
		}
		
		if (font_res != null) {
			font_res.Release ();
			font_res = null;
			in_currentAssets = null;
			in_currentMaterial = null;
		}

		in_currentAssets = new TextAsset[2];
		in_currentMaterial = new Material[2];
		
		font_res = new FontResource ();
		font_res.Load (ABPath.Font (currentLanguage, null));
		for (FontResource.FontType i=FontResource.FontType.Normal; (int)i < 2; ++i) {
			in_currentAssets [(int)i] = font_res.GetUVAsset (i);
			in_currentMaterial [(int)i] = font_res.GetMaterial(i);
		}
		
		already_initialize = true;
	}
	
	public static CurrentFontAsset GetObjectInScene ()
	{
		GameObject go = GameObject.FindGameObjectWithTag ("CurrentFontAsset");
		if (go == null)
			return null;
		
		return go.GetComponent<CurrentFontAsset> ();
	}

	private static TextAsset[]	in_currentAssets = null;
	private static Material[]	in_currentMaterial = null;
	private static bool			already_initialize = false;
	
	// リソースデータ
	static FontResource font_res = null;
}
