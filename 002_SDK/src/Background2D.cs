/*
 * Loads a set of background textures and shows one of them on this object's renderer material,
 * cross-fading from the texture shown before. Awake caches the material, and Start begins loading
 * when LoadAtStart is set and a player is logged in. The load coroutine fills bgTexLoaded,
 * optionally shows index 0, then sets isDone. SetBGIndex swaps the two shader textures and arms a
 * fade that Update runs down over MixerTime seconds, while Release and AllRelease free textures
 * and material and hide the renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Background2D : MonoBehaviour
{
	public float		MixerTime = 0.5f;
	public bool			ViewAtStart = true;
	public bool			LoadAtStart = true;

	public	bool		isDone { get; private set; }
	public	Material	material { get; private set; }

	public	string		error;
	public	bool		LocalizationPath;
	public	bool		ResourceLoad;

	public	string[]	FileNames;

	private float		transition_time;
	private bool		transition;

	private Texture2D	bgTex1;
	private Texture2D	bgTex2;
	private Texture2D[]	bgTexLoaded;

	private void Awake()
	{
		isDone = false;
		transition = false;
		transition_time = -1f;
		material = renderer.material;
		bgTex1 = null;
		bgTex2 = null;
		error = null;
	}

	private void Start()
	{
		// Sets full 0 to 1 UVs on an attached Sprite so the whole texture is shown.
		var	sp = GetComponent<Sprite>();
		if (sp != null) sp.SetUVs(new Rect(0f,0f,1f,1f));

		if (FileNames != null && LoadAtStart){
			// Loading waits for a logged-in player, whose language and region pick the paths;
			// isDone stays false when it returns here.
			if (App.loginPlayer == null) return;
			ReloadFile();
		}
	}

	// スワンプ画面遷移時にメモリ解放
	public void Unload()
	{
		if (bgTexLoaded != null) {
			for (int i = 0; i < bgTexLoaded.Length; i++) {
				DestroyImmediate(bgTexLoaded[i]);
				bgTexLoaded[i] = null;
			}
		}
		// With MixerTime at zero, later SetBGIndex calls switch textures at once instead of
		// fading.
		MixerTime = 0f;
	}
	
	public void Release()
	{
		StopAllCoroutines();
		bgTex1 = null;
		bgTex2 = null;
		if (bgTexLoaded != null) {
			// Textures loaded through WWW are destroyed, while ones from Resources are unloaded
			// instead.
			if (!ResourceLoad) {
				for (int i = 0; i < bgTexLoaded.Length; i++) {
					DestroyImmediate(bgTexLoaded[i]);
				}
			} else {
				for (int i = 0; i < bgTexLoaded.Length; i++) {
					Resources.UnloadAsset(bgTexLoaded[i]);
				}
			}
			bgTexLoaded = null;
		}
		if (material != null) {
			UnityEngine.Object.Destroy(material);
			material = null;
		}
		material = null;
		renderer.enabled = false;
	}

	private void set_error(string msg)
	{
		// isDone is set even on failure, so code waiting on it must also check error.
		isDone = true;
		error = msg;
		Debug.LogError(msg);
	}

	public void ReloadFile()
	{
		isDone = false;
		StartCoroutine(proc_load_bgtex(FileNames));
	}
	public void ReloadFile(string reloadfile)
	{
		isDone = false;
		StartCoroutine(proc_load_bgtex(new string[]{reloadfile}));
	}

	private IEnumerator proc_load_bgtex(string[] files)
	{
		// A fresh array for each load; on a WWW failure the entries from the failing file onward
		// stay null.
		bgTexLoaded = new Texture2D[files.Length];

		if (!ResourceLoad)
		{
			for (int i=0; i<files.Length; i++) {
				string	path;
				if (LocalizationPath) {
					if (App.IsPlayPhonePlatform) {
						// This rewrite goes into the passed array, so with ReloadFile() it changes
						// FileNames itself.
						if (files[i] == "title") {
							files[i] = "title_ppsw";
						}
						path = ABPath.Still(files[i],
											LocaleSettings.DefaultLanguage,
											LocaleSettings.DefaultCountry);
					}
					else {
						path = ABPath.Still(files[i],
											App.loginPlayer.codeLanguage,
											App.loginPlayer.codeRegion);
					}
				}
				else {
					path = ABPath.Still(files[i]);
				}
				using (var bgload = new WWW(path)) {
					if (bgload == null) {
						set_error("背景画像読込失敗:"+files[i]);
						yield break;
					}
					yield return bgload;
					if (!bgload.isDone || bgload.error != null) {
						set_error("背景画像読込失敗:"+files[i]+"|"+bgload.error);
						yield break;
					}
					bgTexLoaded[i] = bgload.texture;
				}
			}
		}
		else
		{
			// Resource paths always carry a language and region, whatever LocalizationPath says.
			for (int i=0; i<files.Length; i++) {
				string	path;
				if (App.IsPlayPhonePlatform) {
					if (files[i] == "title") {
						files[i] = "title_ppsw";
					}
					path = ABPath.StillResource(files[i],
												LocaleSettings.DefaultLanguage,
												LocaleSettings.DefaultCountry);
				}
				else {
					path = ABPath.StillResource(files[i],
												App.loginPlayer.codeLanguage,
												App.loginPlayer.codeRegion);
				}
				bgTexLoaded[i] = (Texture2D)Resources.Load(path, typeof(Texture2D));
			}
		}

		// Index 0 is shown before isDone turns true, so a waiter finds the texture already in
		// place.
		if (ViewAtStart) SetBGIndex(0);

		isDone = true;
	}

	void Update()
	{
		if (transition) {
			if (material != null) {
				transition_time -= Time.deltaTime;
				if (transition_time < 0.0f) {
					transition_time = 0.0f;
					transition = false;
				}
				// Equals transition_time / MixerTime, falling from 1 to 0: with MixerTime 0.5,
				// after 0.2 s the time left is 0.3 and scale is 0.6.
				float	scale = 1.0f - (MixerTime-transition_time)/MixerTime;
				if (material != null) {
					material.SetFloat("_MixScale", scale);
				}
			}
		}
	}

	public void SetBGIndex(int index)
	{
		// The shown texture becomes the fade source, and an out-of-range index shows no texture;
		// bgTexLoaded must already exist.
		bgTex2 = bgTex1;
		if (index >= 0 && index < bgTexLoaded.Length) {
			bgTex1 = bgTexLoaded[index];
		} else {
			bgTex1 = null;
		}

		if (MixerTime > 0.0f) {
			transition_time = MixerTime;
			transition = true;
			if (material != null) {
				material.SetFloat("_MixScale", 1f);
			}
		} else {
			if (material != null) {
				material.SetFloat("_MixScale", 0f);
			}
		}
		
		if (material != null) {
			material.SetTexture("_MainTex", bgTex1);
			material.SetTexture("_MainTex2", bgTex2);
		}
	}

	public void SetColor(Color col)
	{
		if (material != null) {
			material.SetColor("_Color", col);
		}
	}

	public static void AllRelease()
	{
		// Releases every object tagged background2d that carries this component.
		GameObject[] go = GameObject.FindGameObjectsWithTag("background2d");
		if (go == null) return;
		for (int i=0; i<go.Length; i++) {
			Background2D bg = go[i].GetComponent<Background2D>();
			if (bg != null) bg.Release();
		}
	}
}
