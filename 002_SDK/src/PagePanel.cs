/*
 * Groups a page's UIPanels into shared commons and per-page panels and shows or hides each group
 * together, skipping null arrays and null entries. An immediate dismissal ends the panel's dismiss
 * transition at once.
 */
using UnityEngine;

/// <summary>
/// ページ内で使われているパネルをグループ化する
/// 部分的に使い回す箇所が出てくる場合の解決のために
/// Panelを共通と全ページにわける
/// </summary>
public class PagePanel : MonoBehaviour {
	// 共用部分を全ページHide-Showする
	public UIPanel[] commons;
	// 各ページ分
	public UIPanel[] pages;
	
	public void BringInCommons()
	{
		if( commons == null ) {
			return;
		}
		for(int i = 0; i<commons.Length; i++) {
			if( commons[i] != null ) {
				commons[i].BringIn();
			}
		}
	}

	public void DismissCommons(bool immidiate)
	{
		if( commons == null ) {
			return;
		}
		for(int i = 0; i<commons.Length; i++) {
			if( commons[i] != null ) {
				if (immidiate) {
					dismissImmidiate (commons [i]);
				} else {
					commons[i].Dismiss();
				}
			}
		}
	}

	// アクティブなページ分の共通パネルを表示
	public void BringInPages(int actpage)
	{
		if( pages == null ) {
			return;
		}
		// The count is clamped, so asking for more pages than exist shows all of them. For
		// example, actpage 5 with 3 pages shows pages 0 to 2, and 0 or less shows none.
		if( actpage > pages.Length ) {
			actpage = pages.Length;
		}
		for(int i = 0; i<actpage; i++) {
			if( pages[i] != null ) {
				pages[i].BringIn();
			}
		}
	}

	// 全ページ分の各ページパネルを非表示
	public void DismissPages(bool immidiate = false)
	{
		if( pages == null ) {
			return;
		}
		for(int i = 0; i<pages.Length; i++) {
			if( pages[i] != null ) {
				if (immidiate) {
					dismissImmidiate (pages [i]);
				} else {
					pages[i].Dismiss();
				}
			}
		}
	}

	void dismissImmidiate(UIPanel panel)
	{
		// done for Dismiss
		panel.Dismiss();
		// Dismissのトランジションをその場で終了させて、即座に非表示にする
		panel.GetTransition((int)UIPanelManager.SHOW_MODE.DismissForward).End();
		
	}
}
