/*
 * Shows a ranking fetched from the server in pages of twenty scores, split into two columns of ten
 * rows. Loading happens once per successful fetch: other_ranking_initialize starts a coroutine
 * that gets the records, works out the page count, builds the row objects and then calls
 * tabpanel_restart so the waiting tab-open animation can continue. After that, every page move
 * (arrows, first/last, or one of five numbered buttons) only changes ranking_currentpage and calls
 * other_ranking_viewupdate. That method fills the rows from rankingScoreRecord and relabels the
 * numbered buttons around the current page.
 */
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	public Transform                    refRank1Left;
	public Transform                    refRank1Right;
	public MenuScoreItem                prefabRankingScore;
	
	private bool                        is_loaded_ranking_data;
	private RankingScoreRecord[]        rankingScoreRecord;
	private MenuScoreItem[]             scoreItem;

	public UIButton3D[]                 btnRankingPage;
	private int                         ranking_currentpage;
	private int                         ranking_page_max;
	private int[]                       ranking_page_list;

	/// <summary>
	/// The arrow and first/last buttons keep the page inside 0 .. ranking_page_max - 1. The
	/// numbered buttons pass a slot index 0–4, not a page number, and other_ranking_pagechange maps
	/// that slot through ranking_page_list.
	/// </summary>
	private void other_ranking_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnRankingL") {
			ranking_currentpage--;
			if (ranking_currentpage < 0) {
				ranking_currentpage = 0;
			}
			other_ranking_viewupdate();
		} else if (uiname == "btnRankingFirst") {
			ranking_currentpage = 0;
			other_ranking_viewupdate();
		} else if (uiname == "btnRankingLast") {
			// ranking_page_max can be 0 when the server returns an empty, non-null list, so 0 - 1
			// = -1 is pulled back to 0.
			ranking_currentpage = ranking_page_max - 1;
			if (ranking_currentpage < 0) {
				ranking_currentpage = 0;
			}
			other_ranking_viewupdate();
		} else if (uiname == "btnRankingR") {
			ranking_currentpage++;
			if (ranking_currentpage >= ranking_page_max) {
				ranking_currentpage = ranking_page_max - 1;
			}
			other_ranking_viewupdate();
		} else if (uiname == "btnPage1") {
			other_ranking_pagechange(0);
		} else if (uiname == "btnPage2") {
			other_ranking_pagechange(1);
		} else if (uiname == "btnPage3") {
			other_ranking_pagechange(2);
		} else if (uiname == "btnPage4") {
			other_ranking_pagechange(3);
		} else if (uiname == "btnPage5") {
			other_ranking_pagechange(4);
		}
	}

	private void other_ranking_bringprepare(PagePanel pagepanel, int currentpage) {
		pnTabMenu.Dismiss();
		ranking_currentpage = 0;
		other_ranking_viewupdate();
	}

	/// <summary>
	/// Returns true only when a fetch was started, so the tab-open coroutine then waits for
	/// tabpanel_restart. After a successful load it returns false and the cached records are shown
	/// again without a new request.
	/// </summary>
	private bool other_ranking_initialize(PagePanel pagepanel, int currentpage) {
		if (is_loaded_ranking_data) {
			return false;
		}

		if (ranking_page_list == null) {
			// Sized from the button array, but other_ranking_pagebuttonupdate writes slots 0 to 4,
			// so at least five page buttons are needed.
			ranking_page_list = new int[btnRankingPage.Length];
		}
		
		StartCoroutine(other_ranking_initialize_proc());
		return true;
	}
	
	private IEnumerator other_ranking_initialize_proc() {
		ScreenIndicator.Begin();

		ServerGetRankingResult rank = GetComponentInChildren<ServerGetRankingResult>();
		rank.StartComm();
		while (!rank.isDone) {
			yield return null;
		}

		// On failure the list is left empty with one page, and tabpanel_restart still releases the
		// waiting tab animation. is_loaded_ranking_data stays false, so the next opening of the
		// tab fetches again.
		if (rank.error != null) {
			ScreenIndicator.End();
			ranking_currentpage = 0;
			ranking_page_max = 1;
			rankingScoreRecord = new RankingScoreRecord[0];
			tabpanel_restart();
			yield break;
		}

		rankingScoreRecord = rank.Records;
		rank.Halt();

		ranking_currentpage = 0;

		if (rankingScoreRecord == null) {
			ranking_page_max = 1;
			rankingScoreRecord = new RankingScoreRecord[0];
		} else {
			// This is a ceiling division. For 45 records, 45 / 20 = 2 with remainder 5, so one
			// page is added, giving 3. A null list has its page count set to 1 directly.
			ranking_page_max = rankingScoreRecord.Length / RANKING_SCOREINPAGE_NUM;
		}
		if ((rankingScoreRecord.Length % RANKING_SCOREINPAGE_NUM) != 0) {
			ranking_page_max++;
		}
		
		// Rows are built once and then reused. Indices 0–9 hang under refRank1Left and 10–19 under
		// refRank1Right, each 25 units below the previous one, so row 3 sits at y = -75. This
		// layout relies on RANKING_SCOREINPAGE_NUM being twice RANKING_SCOREROW_NUM.
		if (scoreItem == null) {
			scoreItem = new MenuScoreItem[RANKING_SCOREINPAGE_NUM];
			for (int ix = 0; ix < RANKING_SCOREROW_NUM; ix++) {
				scoreItem[ix] = (MenuScoreItem)Instantiate(prefabRankingScore);
				scoreItem[ix].transform.parent = refRank1Left;
				scoreItem[ix].transform.localPosition = new Vector3(0, ix * -RANKING_SCOREROW_HEIGHT, 0);
				scoreItem[ix].SetRecord(null);
			}
			for (int ix = 0; ix < RANKING_SCOREROW_NUM; ix++) {
				scoreItem[ix + RANKING_SCOREROW_NUM] = (MenuScoreItem)Instantiate(prefabRankingScore);
				scoreItem[ix + RANKING_SCOREROW_NUM].transform.parent = refRank1Right;
				scoreItem[ix + RANKING_SCOREROW_NUM].transform.localPosition = new Vector3(0, ix * -RANKING_SCOREROW_HEIGHT, 0);
				scoreItem[ix + RANKING_SCOREROW_NUM].SetRecord(null);
			}
		}
		
		yield return null;

		ScreenIndicator.End();

		yield return null;
		// The flag is raised only after the rows exist, because other_ranking_viewupdate indexes
		// scoreItem as soon as this flag is true.
		is_loaded_ranking_data = true;
		tabpanel_restart();
	}

	private void other_ranking_viewupdate() {
		if (!is_loaded_ranking_data) {
			other_ranking_pagebuttonupdate();
			return;
		}
		
		// Page 2 starts at record 40. With 45 records num is 5, so rows 0–4 get records and rows
		// 5–19 are cleared with null.
		int rowindex = ranking_currentpage * RANKING_SCOREINPAGE_NUM;
		int num = rankingScoreRecord.Length - rowindex;
		if (num >= RANKING_SCOREINPAGE_NUM) {
			num = RANKING_SCOREINPAGE_NUM;
		}
		
		int ix;
		for (ix = 0; ix < num; ix++) {
			scoreItem[ix].SetRecord(rankingScoreRecord[rowindex + ix]);
		}
		for (; ix < RANKING_SCOREINPAGE_NUM; ix++) {
			scoreItem[ix].SetRecord(null);
		}

		other_ranking_pagebuttonupdate();
	}

	private void other_ranking_pagebuttonupdate() {
		if (ranking_page_list == null) {
			return;
		}

		// The five slots cover the pages from two before to two after the current one.
		// Out-of-range slots become -1 and their buttons are blanked and disabled. Labels are
		// one-based: on page 0 of 3 the slots read blank, blank, 1, 2, 3.
		ranking_page_list[0] = ranking_currentpage - 2;
		ranking_page_list[1] = ranking_currentpage - 1;
		ranking_page_list[2] = ranking_currentpage + 0;
		ranking_page_list[3] = ranking_currentpage + 1;
		ranking_page_list[4] = ranking_currentpage + 2;

		for (int ix = 0; ix < ranking_page_list.Length; ix++) {
			if (ranking_page_list[ix] < 0) {
				ranking_page_list[ix] = -1;
			} else if (ranking_page_list[ix] >= ranking_page_max) {
				ranking_page_list[ix] = -1;
			}
			SpriteText txt = btnRankingPage[ix].GetComponent<SpriteText>();
			if (ranking_page_list[ix] >= 0) {
				txt.Text = (ranking_page_list[ix] + 1).ToString();
				btnRankingPage[ix].controlIsEnabled = true;
			} else {
				txt.Text = string.Empty;
				btnRankingPage[ix].controlIsEnabled = false;
			}
		}
	}

	private void other_ranking_pagechange(int page) {
		if (ranking_page_list == null) {
			return;
		}
		// A slot holding -1 is a blank button, so pressing it changes nothing.
		if (ranking_page_list[page] < 0) {
			return;
		}
		ranking_currentpage = ranking_page_list[page];
		other_ranking_viewupdate();
	}
}
