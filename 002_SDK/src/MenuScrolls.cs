/*
 * Draws the menu's paged background. Each tab type maps to an index into pageResFiles and
 * emblemResFiles, whose textures are loaded from Resources into private copies of the base
 * materials and assigned to every page and emblem sprite. The loaded index is cached, so repeated
 * calls for the same resource only reposition the sprites. Release destroys the material copies
 * and unloads the textures, and the reset cache makes the next SetBackground reload.
 */
using UnityEngine;

public class MenuScrolls : MonoBehaviour {
	public Material	baseMaterialPage;
	public Material	baseMaterialEmblem;
	public Transform[]	page;
	public Transform[]	emblem;
	public string[]	pageResFiles;
	public string[]	emblemResFiles;
	
	Material	materialPage;
	Material	materialEmblem;
	Texture2D	loadedPage, loadedEmblem;
	/// <summary>
	/// -1 means nothing is loaded. Every resource index is 0 to 4, so the first SetBackground
	/// always loads.
	/// </summary>
	int			already_loaded_pageresource = -1;
	
	void Awake()
	{
		// 使用するマテリアルを、コピーしておく
		materialPage = new Material(baseMaterialPage);
		// Texture swaps change only these copies, not the base materials, and the copies must be
		// destroyed in Release.
		materialEmblem = new Material(baseMaterialEmblem);
		// テクスチャを初期化
		loadedPage = null;
		loadedEmblem = null;
	}
	
	/// <summary>
	/// 論理的に取得した素材の解放を行う。
	/// Monoヒープ上にアロケーションしたMaterialの解放
	/// Ex) new Material
	/// なにしろ、ワークマネージャはMaterialを作らないので、マネージャから解放しろといえないので
	/// ここに解放処理を持たしておいて、解放処理が呼ばれたら解放するようにしておく
	/// </summary>
	public void Release()
	{
		if(materialPage != null) {
			Destroy(materialPage);
			materialPage = null;
		}
		if(materialEmblem != null) {
			Destroy(materialEmblem);
			materialEmblem = null;
		}
		release_texture();
	}
	
	/// <summary>
	/// リソースロード分を解放する
	/// </summary>
	void release_texture()
	{
		if(loadedPage != null) {
			Resources.UnloadAsset(loadedPage);
			loadedPage = null;
		}
		if(loadedEmblem != null) {
			Resources.UnloadAsset(loadedEmblem);
			loadedEmblem = null;
		}
		// Resetting the cache forces the next SetBackground to reload even if the tab's resource
		// is unchanged.
		already_loaded_pageresource = -1;
	}
	
	/// <summary>
	/// Sets the background.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='pages'>
	/// Pages.
	/// </param>
	public void SetBackground(MenuControl.TabType type, int pages, Vector3 emblemOffset, Vector3 posLeftAnchor, Vector3 posRightAnchor)
	{
		string pageResFile, emblemResFile;
		int	resource;
		
		switch(type)
		{
		case MenuControl.TabType.Battle:
			resource = 0;
			break;
		case MenuControl.TabType.Upgrade:
			resource = 1;
			break;
		case MenuControl.TabType.Set:
			resource = 2;
			break;
		case MenuControl.TabType.Shop:
			resource = 3;
			break;
		// All Other_* tabs share resource index 4, and GameResult reuses Battle's index 0.
		case MenuControl.TabType.Other:
		case MenuControl.TabType.Other_Achievement:
		case MenuControl.TabType.Other_Option:
		case MenuControl.TabType.Other_Ranking:
		case MenuControl.TabType.Other_Help:
		case MenuControl.TabType.Other_HelpDetail:
			resource = 4;
			break;
		case MenuControl.TabType.GameResult:
			resource = 0;
			break;
		// Unknown tab types return before any texture or position change.
		default:
			return; // 未知のメニュータイプなので何もできない
		}
		
		// Textures reload only when the index changes. For example, switching from Other_Option to
		// Other_Help keeps index 4 and skips loading.
		if(already_loaded_pageresource != resource) {
			// releaseと
			release_texture();
			// loadして
			pageResFile = pageResFiles[resource];
			emblemResFile = emblemResFiles[resource];
			// マテリアルを決める
			loadedPage = (Texture2D)Resources.Load(pageResFile, typeof(Texture2D));
			loadedEmblem = (Texture2D)Resources.Load(emblemResFile, typeof(Texture2D));
			
			materialPage.SetTexture("_MainTex", loadedPage);
			materialEmblem.SetTexture("_MainTex", loadedEmblem);
			
			for(int i=0; i<page.Length; i++) {
				page[i].renderer.material = materialPage;
			// UV割り当てをちゃんとやっておくために、UVアサインし直しておく
				Sprite sprite = page[i].GetComponent<Sprite>();
				// A full 0 to 1 UV rect makes the sprite show the whole newly assigned texture.
				sprite.SetUVs(new Rect(0, 0, 1, 1));
			}
			for(int i=0; i<emblem.Length; i++) {
				emblem[i].renderer.material = materialEmblem;
			// UV割り当てをちゃんとやっておくために、UVアサインし直しておく
				Sprite sprite = emblem[i].GetComponent<Sprite>();
				sprite.SetUVs(new Rect(0, 0, 1, 1));
			}
			
			already_loaded_pageresource = resource;
		}
		
		// Distance between the anchors. For example, left x -240 and right x 240 give sub_x 480.
		float sub_x = Mathf.Abs(posRightAnchor.x - posLeftAnchor.x);
		
		// 上で設定したrenderキューが有効になるように上描画されてるものを下に下げなおす
		page[0].localPosition = Vector3.zero;
		// Emblem 0 sits half that width left of the origin, plus the offset. With sub_x 480 and
		// offset x 20, its x is -220.
		emblem[0].localPosition = new Vector3( -(sub_x/2) + emblemOffset.x, emblem[0].localPosition.y, emblem[0].localPosition.z );
		
		// 1ページ用スロットや1まいのときは、rendererを無効にしておいて、真っ黒のままになるようにしておく
		if(pages <= 1) {
			for(int i=1; i<page.Length; i++) {
				page[i].renderer.enabled = false;
				emblem[i].renderer.enabled = false;
			}
		}
		else {
			for(int i=1; i<page.Length; i++) {
				page[i].renderer.enabled = true;
				emblem[i].renderer.enabled = true;
				
				// 今張ったページ(先頭)を、左右に移動させて位置させる
				page[i].localPosition = page[i-1].localPosition + new Vector3(-sub_x, 0, 1);
				emblem[i].localPosition = emblem[0].localPosition;
			}
		}
	}
}
