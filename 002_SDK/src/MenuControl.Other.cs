/*
 * Shows the help detail tab. It lists help entries from MasterHelp for the category in
 * other_help_detail_index, paged by the number of row objects. Choosing an entry downloads its
 * picture from ABPath.HelpStill and shows it with a mask texture until btnHelpClose sets
 * other_help_page_isclosebtn. The textures are then released and input is unlocked.
 */
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	public Sprite                       other_help_helpview_sprite;
	
	/// <summary>
	/// The right arrow shows only when there are more entries than one page holds.
	/// This is read from the rows per page.
	/// </summary>
	private void other_help_page_bringprepare(PagePanel pagepanel, int currentpage) {
		other_help_page_cursor = 0;
		other_help_page_cursor_l.SetActive(false);
		
		MasterHelp ms = MasterHelp.Get(other_help_detail_index);
		if (ms != null) {
			// With 9 entries and 4 rows, (9 + 3) / 4 = 3 pages.
			int maxpage = (ms.pages.Count + other_help_page_baseobject.Length - 1) / other_help_page_baseobject.Length;
			other_help_page_cursor_r.SetActive(maxpage > 1);
			other_help_page_refresh();
		}
	}
	
	private void other_help_page_refresh() {
		MenuTextIndex[] baseobj = other_help_page_baseobject;
		
		MasterHelp ms = MasterHelp.Get(other_help_detail_index);
		if (ms == null) {
			return;
		}
		
		int maxrow = other_help_page_baseobject.Length;
		// On page 1 with 4 rows and 9 entries, the rows start at entry 4 and all 4 are shown. Page
		// 2 shows entry 8 and hides the other three rows. Each row adds its own
		// MenuTextIndex.index to the page start.
		int maxrowindex = other_help_page_cursor * maxrow;
		int entryNum = ms.pages.Count - maxrowindex;
		if (entryNum > maxrow) {
			entryNum = maxrow;
		}
		
		for (int ix = 0; ix < maxrow; ix++) {
			if (ix < entryNum) {
				MasterHelp.Page mh = ms.pages[maxrowindex + baseobj[ix].index];
				baseobj[ix].id = mh.id;
				baseobj[ix].gameObject.SetActive(true);
				baseobj[ix].SetText(Text.Get(mh.text));
			} else {
				baseobj[ix].gameObject.SetActive(false);
			}
		}
	}
	
	private void other_help_viewpicture(int index) {
		MasterHelp ms = MasterHelp.Get(other_help_detail_index);
		if (ms == null) {
			return;
		}
		// index is the row on the current page. The first time an entry is viewed it is recorded
		// in statistics and saved.
		int cursor = other_help_page_cursor * other_help_page_baseobject.Length;
		MasterHelp.Page mh = ms.pages[cursor + index];
		other_help_page_isclosebtn = false;
		
		if (!App.statistics.IsHelpView(mh.id)) {
			App.statistics.SetHelpView(mh.id);
			
			GameTimeStatisticsManager.CommitTimeStamp();
			SaveData.Save();
		}
		
		AppGoogleAnalytics.SendEvent("その他", "ヘルプ", mh.id, App.currentPlayer.level);

		ButtonManager.Lock(BUTTON_GROUPINDEX);
		StartCoroutine(other_help_viewpuicture_process(mh));
	}
	
	private IEnumerator other_help_viewpuicture_process(MasterHelp.Page page) {
		string path = ABPath.HelpStill(page.pictureFile, App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);

		Texture2D tex;
		using (WWW texload = new WWW(path)) {
			yield return texload;
			
			// A failed download or missing texture unlocks the group and shows nothing.
			if (texload.error != null) {
				ButtonManager.Unlock(BUTTON_GROUPINDEX);
				yield break;
			}
			tex = texload.texture;
			if (tex == null) {
				ButtonManager.Unlock(BUTTON_GROUPINDEX);
				yield break;
			}
		}
		
		Texture2D tex_mask = Resources.Load("gui/help/helpmask", typeof(Texture2D)) as Texture2D;
		
		pnHelpView.BringIn();
		other_help_helpview_title.Text = Text.Get(page.text);
		other_help_helpview_sprite.SetTexture(tex);
		other_help_helpview_sprite.SetUVs(new Rect(0, 0, 1, 1));
		Material mat = other_help_helpview_sprite.renderer.material;
		mat.SetTexture("_MaskTex", tex_mask);
		
		other_help_page_isclosebtn = false;
		while (!other_help_page_isclosebtn) {
			yield return null;
		}
		
		pnHelpView.Dismiss();
		
		// Waits 0.5 s after Dismiss before the sprite loses its textures. The downloaded texture
		// is destroyed, while the mask is unloaded through Resources.
		yield return new WaitForSeconds(0.5f);
		mat.SetTexture("_MaskTex", null);
		other_help_helpview_sprite.SetTexture(null);
		Resources.UnloadAsset(tex_mask);
		DestroyImmediate(tex);
		
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}
}
