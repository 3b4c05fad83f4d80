/*
 * Shows one help page, a picture and a title, as a loading overlay that survives scene changes.
 * The static Begin and End find the tagged instance and call BringIn and Dismiss. BringIn starts a
 * coroutine that picks a page from a static shuffled list, records the page as seen and loads its
 * picture. The coroutine then shows the panel, holds it until Dismiss sets the halt flag, hides it
 * and frees the textures. ReshuffleList must fill the list before BringIn, or the object destroys
 * itself instead.
 */
using UnityEngine;
using System.Collections;

public class LoadingHelp : MonoBehaviour
{
	public bool IsView { get; private set; }
	public string baseTextID;
	public SpriteText stLoading;
	public SpriteText stTitle;
	public Sprite sprWall;
	public UIPanel pnBase;
	public Camera camui;
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		camui.enabled = false;
		IsView = false;
	}
	
	public void BringIn()
	{
		signalHalt = 0;
		IsView = false;
		
		// With no list, or an index already past its end, no page can be shown, so the whole
		// object is destroyed and later Begin calls find nothing.
		if(mhList == null || mhList.Length <= 0) {
			DestroyObject(gameObject);
			return;
		}
		if(currentIndex >= mhList.Length) {
			DestroyObject(gameObject);
			return;
		}
		
		StartCoroutine(loadingui_process());
	}
	
	IEnumerator loadingui_process()
	{
		MasterHelp.Page page = nextCurrent();
		if(page == null) {
			IsView = false;
			yield break;
		}
		// A page's first view is stored and saved at once, so the flag persists even if loading is
		// interrupted.
		if(!App.statistics.IsHelpView(page.id)) {
			App.statistics.SetHelpView(page.id);
			GameTimeStatisticsManager.CommitTimeStamp();
			SaveData.Save();
		}
		
		Texture2D tex = null;
		string path = ABPath.HelpStill(page.pictureFile, App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);
		using(WWW texload = new WWW(path)) {
			yield return texload;
			// On a load error the texture stays null and the wall keeps whatever texture it had.
			if(texload.error == null) {
				tex = texload.textureNonReadable;
			}
			if(tex != null) {
				sprWall.SetTexture(tex);
				sprWall.SetUVs(new Rect(0f, 0f, 1f, 1f));
			}
		}
		
		Texture2D tex_mask = (Texture2D)Resources.Load("gui/help/helpmask", typeof(Texture2D));
		Material mat = sprWall.renderer.material;
		mat.SetTexture("_MaskTex", tex_mask);
		
		pnBase.BringIn();
		yield return null;
		
		stTitle.Text = Text.Get(page.text);
		stLoading.Text = Text.Get(baseTextID);
		
		camui.enabled = true;
		IsView = true;
		
		float tm = Time.realtimeSinceStartup;
		// A minimum display time applies only while the selected stage minus one is below the
		// tutorial stage count.
		if(App.gameSession.SelectedStage-1 < MiscSettings.TutorialStage) {
			while(Time.realtimeSinceStartup > 0 && (Time.realtimeSinceStartup - tm) <= App.UI_LOADINGHELP_MIN_TIME) {
				yield return null;
			}
		}
		// Blocks until Dismiss sets the flag; BringIn resets it to zero, so an earlier Dismiss
		// does not carry over.
		while(signalHalt == 0) {
			yield return null;
		}
		
		pnBase.Dismiss();
		yield return new WaitForSeconds(1f);
		yield return null;
		// The camera and textures are released only after the panel has deactivated itself, so its
		// dismiss animation never loses its image.
		while(pnBase.gameObject.activeSelf) {
			yield return null;
		}
		
		camui.enabled = false;
		mat.SetTexture("_MaskTex", null);
		sprWall.SetTexture(null);
		Resources.UnloadAsset(tex_mask);
		DestroyImmediate(tex);
		
		IsView = false;
	}
	
	public void Release()
	{
		DestroyObject(gameObject);
	}
	
	/// <summary>
	/// A page whose tutorialStage equals the selected stage is returned at once without moving the
	/// index. Otherwise the index advances cyclically until a page's stage range and level
	/// requirement fit; stage is stageProgress + 1, so progress 4 checks 5 against
	/// reqStageBegin..reqStageEnd. After as many extra steps as the list has pages, the current
	/// page is returned even if it does not fit.
	/// </summary>
	private MasterHelp.Page nextCurrent()
	{
		Player player = App.currentPlayer;
		int _count = 0;
		int _c = mhList.Length;
		int _stage = (player.stageProgress + 1);
		
		for(int i = 0; i < _c; i++) {
			if(App.gameSession.SelectedStage == mhList[i].tutorialStage) {
				return mhList[i];
			}
		}
		
		currentIndex++;
		if(currentIndex >= _c) {
			currentIndex = 0;
		}
		while(_stage < mhList[currentIndex].reqStageBegin
		 || _stage > mhList[currentIndex].reqStageEnd
		 || player.level < mhList[currentIndex].reqLevel) {
			if(_count >= _c) {
				break;
			}
			_count++;
			
			currentIndex++;
			if(currentIndex >= _c) {
				currentIndex = 0;
			}
		}
		
		return mhList[currentIndex];
	}

	public void Dismiss()
	{
		signalHalt = 1;
	}
	
	public static void ReshuffleList()
	{
		currentIndex = 0;
		mhList = null;
		
		MasterHelp.Page[] list = MasterHelp.GetAllPages();
		if(list == null) {
			return;
		}
		
		int size = list.Length;
		for(int i = 0; i < size; i++) {
			// The integer Range excludes its maximum, so n runs from 0 to size-2; with size 3,
			// each slot swaps with slot 0 or 1.
			int n = UnityEngine.Random.Range(0, size-1);
			MasterHelp.Page tmp = list[i];
			list[i] = list[n];
			list[n] = tmp;
		}
		mhList = list;
	}
	
	public static void Begin()
	{
		LoadingHelp lol = GetObjectInScene();
		if(lol == null) {
			return;
		}
		lol.BringIn();
	}
	
	public static void End()
	{
		LoadingHelp lol = GetObjectInScene();
		if(lol == null) {
			return;
		}
		lol.Dismiss();
	}
	
	public static LoadingHelp GetObjectInScene()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("loadingUI");
		if(obj == null) {
			return null;
		}
		return obj.GetComponent<LoadingHelp>();
	}
	
	/// <summary>
	/// Static, so the shuffled list and position are shared by every instance and survive the
	/// object's destruction.
	/// </summary>
	private static int currentIndex;
	private static MasterHelp.Page[] mhList;
	private int signalHalt;
}
