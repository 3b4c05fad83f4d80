/*
 * Drives the Set tab, where the player picks which skill fills each of three deck slots and which
 * character to play. Pressing a slot radio (btnSet0–2) stores the slot in set_skillradioindex.
 * Pressing a skill button then writes that skill's id into pl.deckSet at that slot and redraws the
 * description from the master level tables. The second page lists characters: choosing one stores
 * its id in set_currentcharacter. btnUnitSelect then either applies it, or, when it is locked,
 * runs a purchase that charges hard currency, sets an unlock flag and reports to the server.
 */
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	private void menupage_set_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnSet0") {
			tabset_currentindex_change(0, ui);
		} else if (uiname == "btnSet1") {
			tabset_currentindex_change(1, ui);
		} else if (uiname == "btnSet2") {
			tabset_currentindex_change(2, ui);
		} else if (uiname == "btnSetArtilleryman") {
			tabset_current_skill(1, ui);
		} else if (uiname == "btnSetCarpenter") {
			tabset_current_skill(2, ui);
		} else if (uiname == "btnSetEngineer") {
			tabset_current_skill(3, ui);
		} else if (uiname == "btnSetGeneral") {
			tabset_current_skill(4, ui);
		} else if (uiname == "btnSetGunner") {
			tabset_current_skill(5, ui);
		} else if (uiname == "btnSetNinja") {
			tabset_current_skill(6, ui);
		} else if (uiname == "btnSetReinforce") {
			tabset_current_skill(0, ui);
		} else if (uiname == "btnSetHelp") {
			tabset_viewhelp();
		} else if (uiname == "btnSetPageR") {
			// The page is kept within 0..1, matching the two pages TabTypeToInfo gives the Set
			// tab. The common panels for page 0 and page 1 are swapped to match the page shown.
			set_currentpage++;
			if (set_currentpage > 1) {
				set_currentpage = 1;
			}
			StartCoroutine(scroll_animation_pagechange(set_currentpage));
			if (set_currentpage == 0) {
				set_unit_refresh_text();
			} else {
				set_unit_refresh_text();
			}
			pnCommonSetPage0.Dismiss();
			pnCommonSetPage1.BringIn();
		} else if (uiname == "btnSetPageL") {
			set_currentpage--;
			if (set_currentpage < 0) {
				set_currentpage = 0;
			}
			StartCoroutine(scroll_animation_pagechange(set_currentpage));
			if (set_currentpage == 0) {
				set_unit_refresh_text();
			} else {
				set_unit_refresh_text();
			}
			pnCommonSetPage0.BringIn();
			pnCommonSetPage1.Dismiss();
		} else if (uiname == "btnSetUnit0") {
			tabset_unit_currentindex_change(0, ui);
		} else if (uiname == "btnSetUnit1") {
			tabset_unit_currentindex_change(1, ui);
		} else if (uiname == "btnSetUnit2") {
			tabset_unit_currentindex_change(2, ui);
		} else if (uiname == "btnSetUnit3") {
			tabset_unit_currentindex_change(3, ui);
		} else if (uiname == "btnUnitSelect") {
			tabset_unit_changesubmit();
		}
	}
	
	public SpriteText txtDeckSetDescription;
	
	/// <summary>
	/// Builds the description for a skill. The *_curt fields hold the value at the skill's level,
	/// *_tt the sum up to it, and *_next and *_tn the same for the next level.
	/// </summary>
	private void skillset_refresh_text(string skillid) {
		// 対象
		float pu1_curt = 0, pu2_curt = 0, pu3_curt = 0;
		float pu1_next = 0, pu2_next = 0, pu3_next = 0;
		float pu1_tt = 0, pu2_tt = 0, pu3_tt = 0;
		float pu1_tn = 0, pu2_tn = 0, pu3_tn = 0;
		float um1_curt = 0, um1_next = 0;
		float um1_tt = 0, um1_tn = 0;
		int reqmp_curt = 0, reqmp_next = 0;
		int uln_curt = 0, uln_next = 0;

		// マスターデータ参照

		MasterSkill ms = MasterSkill.Get(skillid);
		Upgrade up = App.currentPlayer.UpgradeSkill(skillid);
		MasterSkillLevelUp msl = MasterSkillLevelUp.Get(skillid);
		// If any of the three records is missing, the description keeps its previous text.
		if (ms == null || msl == null || up == null) {
			return;
		}

		// Entries must be sorted by level, because the loop stops at the first entry above level +
		// 1. Example: upgrade1_value 10, 5, 5 at levels 1–3 with the skill at level 2 gives
		// pu1_curt 5, pu1_tt 15, pu1_next 5 and pu1_tn 20.
		for (int ix = 0; ix < msl.parameter.Length; ix++) {
			if (msl.parameter[ix].level <= up.level) {
				pu1_curt = msl.parameter[ix].upgrade1_value;
				pu2_curt = msl.parameter[ix].upgrade2_value;
				pu3_curt = msl.parameter[ix].upgrade3_value;
				pu1_tt += msl.parameter[ix].upgrade1_value;
				pu2_tt += msl.parameter[ix].upgrade2_value;
				pu3_tt += msl.parameter[ix].upgrade3_value;
				um1_curt = msl.parameter[ix].upgradeUnit_value;
				um1_tt += msl.parameter[ix].upgradeUnit_value;
				reqmp_curt = msl.parameter[ix].mpRequire;
				uln_curt = msl.parameter[ix].unlockLevel;
			}
			if (msl.parameter[ix].level <= up.level + 1) {
				pu1_next = msl.parameter[ix].upgrade1_value;
				pu2_next = msl.parameter[ix].upgrade2_value;
				pu3_next = msl.parameter[ix].upgrade3_value;
				pu1_tn += msl.parameter[ix].upgrade1_value;
				pu2_tn += msl.parameter[ix].upgrade2_value;
				pu3_tn += msl.parameter[ix].upgrade3_value;
				um1_next = msl.parameter[ix].upgradeUnit_value;
				um1_tn += msl.parameter[ix].upgradeUnit_value;
				reqmp_next = msl.parameter[ix].mpRequire;
				uln_next = msl.parameter[ix].unlockLevel;
			} else {
				break;
			}
		}
		// The template picks placeholders by position: {0}–{5} next-level values and totals,
		// {6}–{11} current ones, {12}–{15} unit counts, {16}–{17} MP cost, {18}–{19} required
		// level.
		int idx = MiscSettings.SkillIndexFromID(skillid);
		txtDeckSetDescription.Text = string.Format(Text.Get(MiscSettings.SkillDeckSetDescription[idx]),
			// 次回パラメータ	
			pu1_next,
			pu2_next,
			pu3_next,
			pu1_tn,
			pu2_tn,
			pu3_tn,
			// 現在パラメータ	
			pu1_curt,
			pu2_curt,
			pu3_curt,
			pu1_tt,
			pu2_tt,
			pu3_tt,
			// 次回所持数パラメータ	
			um1_next,
			um1_tn,
			// 現在所持数パラメータ	
			um1_curt,
			um1_tt,
			// 消費MP	
			reqmp_next,
			reqmp_curt,
			// 必要レベル	
			uln_next,
			uln_curt);
	}

	public GameObject set_HelpViews;

	private int set_skillradioindex;

	/// <summary>
	/// Resets to page 0, slot 0 and no chosen character, which stands for the default archer. The
	/// skill buttons are enabled or disabled to match their locked state. The first slot and first
	/// character radios are selected so the UI matches that reset state.
	/// </summary>
	private void tabpanel_bringprepare_set(PagePanel pagepanel, int currentpage) {
		Player pl = App.currentPlayer;

		set_currentpage = 0;
		set_skillradioindex = 0;
		set_currentcharacter = null;
		dismissImmidiate(pnCommonSetPage1);

		Upgrade up;
		// Buttons whose UI_name has no player skill record keep their current enabled state.
		ButtonFlow[] skillbtns = pagepanel.GetComponentsInChildren<ButtonFlow>();
		if (skillbtns != null) {
			for (int ix = 0; ix < skillbtns.Length; ix++) {
				if (string.IsNullOrEmpty(skillbtns[ix].UI_name)) {
					continue;
				}
				up = pl.UpgradeSkill(skillbtns[ix].UI_name);
				if (up != null) {
					UIActionBtn btn = skillbtns[ix].GetComponent<UIActionBtn>();
					if (up.locked) {
						btn.controlIsEnabled = false;
					} else {
						btn.controlIsEnabled = true;
					}
				}
			}
		}
		UIRadioBtn[] radios = pagepanel.GetComponentsInChildren<UIRadioBtn>();
		if (radios != null) {
			for (int ix = 0; ix < radios.Length; ix++) {
				if (radios[ix].name == "btnSet0") {
					radios[ix].Value = true;
				}
			}
			for (int ix = 0; ix < radios.Length; ix++) {
				if (radios[ix].name == "btnSetUnit0") {
					radios[ix].Value = true;
				}
			}
		}
		
		// deckSet holds null for an empty slot, and then the description is left as it was.
		if (pl.deckSet[set_skillradioindex] != null) {
			skillset_refresh_text(pl.deckSet[set_skillradioindex]);
		}
		if (!App.UI_ENABLE_TUTORIAL_SKILL && set_HelpViews != null) {
			set_HelpViews.SetActive(false);
		}
	}

	/// <summary>
	/// Choosing a slot only changes the target of the next skill press; the skill already in that
	/// slot is described again and its icons are refreshed.
	/// </summary>
	private void tabset_currentindex_change(int index, ButtonFlowBase ui) {
		Player pl = App.currentPlayer;

		set_skillradioindex = index;
		
		if (pl.deckSet[set_skillradioindex] != null) {
			skillset_refresh_text(pl.deckSet[set_skillradioindex]);
			GameStatusSprite.ChildsRefresh(ui.gameObject);
		}
	}

	/// <summary>
	/// Writes the pressed skill's id into the chosen slot. Other slots are not checked, so the same
	/// id can sit in more than one slot.
	/// </summary>
	private void tabset_current_skill(int index, ButtonFlowBase ui) {
		Player pl = App.currentPlayer;

		MasterSkill ms = MasterSkill.Get(ui.UI_name);
		if (ms == null) {
			return;
		}

		pl.deckSet[set_skillradioindex] = ui.UI_name;
		skillset_refresh_text(ui.UI_name);
		
		// pnTabPages[2] is the Set tab, id 2 in TabTypeToInfo.
		GameStatusSprite.ChildsRefresh(pnTabPages[2].gameObject);
	}

	// 計略アイコンからリンクを辿るヘルプ案内システム

	private void tabset_viewhelp() {
		Player pl = App.currentPlayer;

		// Returns early when no slot is chosen, the slot is empty, or the skill has no help entry
		// (negative index). Otherwise the group is locked here and tabset_viewhelp_dialog unlocks
		// it.
		if (set_skillradioindex < 0) {
			return;
		}
		
		if (pl.deckSet[set_skillradioindex] == null) {
			return;
		}

		int idx = MiscSettings.SkillIndexFromID(pl.deckSet[set_skillradioindex]);
		if (idx < 0) {
			return;
		}

		AppGoogleAnalytics.SendEvent("計略", "計略とは？", pl.deckSet[set_skillradioindex], pl.level);

		ButtonManager.Lock(BUTTON_GROUPINDEX);
		StartCoroutine(tabset_viewhelp_dialog(idx, pl.deckSet[set_skillradioindex]));
	}

	private IEnumerator tabset_viewhelp_dialog(int idx, string skillid) {
		genericDialog.Open("YesNo", Text.Get(MiscSettings.SkillHelpDialog[idx]),
			Text.Get("MENU_DIALOG_TUTORIAL_YES"), Text.Get("MENU_DIALOG_TUTORIAL_NO"));
			
		while (genericDialog.isOpen) {
			yield return null;
		}

		// Choosing yes sends the analytics event a second time and opens the skill's help URL. For
		// the WAKUWAKU publisher the URL text gets an _ALBERIO suffix.
		if (genericDialog.lastButton == 0) {
			AppGoogleAnalytics.SendEvent("計略", "計略とは？", skillid, App.currentPlayer.level);
			if (App.publisherType == PublisherType.WAKUWAKU) {
				Application.OpenURL(Text.Get(MiscSettings.SkillHelpURL[idx]) + "_ALBERIO");
			} else {
				Application.OpenURL(Text.Get(MiscSettings.SkillHelpURL[idx]));
			}
		}

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}
	
	public SpriteText txtUnitSetDescription;
	
	/// <summary>
	/// An empty id means the default archer. Other ids are compared with the first entry of each
	/// App.PLAYER_ANIMATION_* array, and an id matching none leaves the text unchanged.
	/// </summary>
	private void set_unit_refresh_text() {
		if (string.IsNullOrEmpty(set_currentcharacter)) {
			txtUnitSetDescription.Text = Text.Get("PLAYER_UNITDESCRIPTION_ARCHER");
		} else if (set_currentcharacter == App.PLAYER_ANIMATION_NINJA[0]) {
			txtUnitSetDescription.Text = Text.Get("PLAYER_UNITDESCRIPTION_INVITENINJA");
		} else if (set_currentcharacter == App.PLAYER_ANIMATION_HIMEBC[0]) {
			txtUnitSetDescription.Text = Text.Get("PLAYER_UNITDESCRIPTION_HIMEBC");
		} else if (set_currentcharacter == App.PLAYER_ANIMATION_WOMENARCHER[0]) {
			txtUnitSetDescription.Text = Text.Get("PLAYER_UNITDESCRIPTION_WOMENARCHER");
		}
	}
	
	private void tabset_unit_currentindex_change(int index, ButtonFlowBase ui) {
		set_currentcharacter = ui.UI_name;
		set_unit_refresh_text();
	}

	/// <summary>
	/// MenuEtcetera.IsCharacterLock decides between direct selection and the unlock flow.
	/// </summary>
	private void tabset_unit_changesubmit() {
		if (MenuEtcetera.IsCharacterLock(set_currentcharacter)) {
			StartCoroutine(tabset_unit_changecharacter_unlock(set_currentcharacter));
		} else {
			tabset_unit_changecharacter_change(set_currentcharacter);
		}
	}

	/// <summary>
	/// A null or empty id is stored as null, which selects the default character.
	/// </summary>
	private void tabset_unit_changecharacter_change(string curchr) {
		Player pl = App.currentPlayer;
		
		if (string.IsNullOrEmpty(curchr)) {
			pl.currentCharacter = null;
		} else {
			pl.currentCharacter = curchr;
		}
		
		GameStatusText.ChildsRefresh(pnTabPages[2].gameObject);
		GameStatusSprite.ChildsRefresh(pnTabPages[2].gameObject);
	}
	
	/// <summary>
	/// The invite ninja cannot be bought here, so it only gets an explanation. The two buyable
	/// characters take their price from their MasterItem and get an unlock flag name. The purchase
	/// first checks the server version. It then charges locally, sets the flag and saves, and only
	/// afterwards sends the buy notice and the server save, each retried until it succeeds.
	/// </summary>
	private IEnumerator tabset_unit_changecharacter_unlock(string curchr) {
		string buy_unlockflag = null;
		
		ButtonManager.Lock(BUTTON_GROUPINDEX);

		if (curchr == App.PLAYER_ANIMATION_NINJA[0]) {
			genericDialog.Open(dialog_ok, Text.Get("SET_LOCKING_UNIT_INVITENINJA"));
			while (genericDialog.isOpen) {
				yield return null;
			}
		} else {
			pnScrollTapguard.BringIn();
			
			MasterItem mi = MasterItem.Get(curchr);
			string buy_itemid = null;
			int hc = 0;
			if (mi != null) {
				buy_itemid = mi.item_id;
				
				if (curchr == App.PLAYER_ANIMATION_HIMEBC[0]) {
					hc = mi.price.hardCurrency;
					buy_unlockflag = "UNLOCK_PLAYER_HIMEBC";
				} else if (curchr == App.PLAYER_ANIMATION_WOMENARCHER[0]) {
					hc = mi.price.hardCurrency;
					buy_unlockflag = "UNLOCK_PLAYER_WOMENARCHER";
				}
			}
			
			// buy_unlockflag stays null for any other id or a missing MasterItem. That skips
			// straight to the cleanup at the end.
			if (buy_unlockflag != null) {
				string msg = string.Format(Text.Get("SET_LOCKING_UNIT_RELEASE_HARDCURRENCY"), hc);
				
				genericDialog.Open("YesNo", msg, Text.Get("SET_UNLOCK_DIALOG_YES"), Text.Get("SET_UNLOCK_DIALOG_NO"));
				while (genericDialog.isOpen) {
					yield return null;
				}
				
				if (genericDialog.lastButton == 0) {
					Player pl = App.currentPlayer;
					
					if (pl.money.hardCurrency < hc) {
						// In the UpgradeMoney dialog, button 0 leaves for the Shop tab. Button 1
						// shows a Tapjoy ad, falls back to the offer wall if the ad failed, then
						// asks again. Any other button ends the purchase.
						while (true) {
							genericDialog.Open("UpgradeMoney", Text.Get("UPGRADE_ERROR_REQHARDC"));
							while (genericDialog.isOpen) {
								yield return null;
							}
							if (genericDialog.lastButton == 0) {
								pnScrollTapguard.Dismiss();
								ButtonManager.Unlock(BUTTON_GROUPINDEX);
								tabchange(TabType.Shop);
								yield break;
							}
							if (genericDialog.lastButton != 1) {
								break;
							}
							yield return StartCoroutine(adview_tapjoy());
							if (lastErrorAdViewTapjoyResult) {
								yield return StartCoroutine(tapjoy_offerwall_freecurrency());
							}
							
							ButtonManager.Unlock(BUTTON_GROUPINDEX);
						}
					} else {
						bool retry = true;
						while (retry) {
							retry = false;
							ScreenIndicator.Begin();
							
							ServerVersion srvver = GetComponent<ServerVersion>();
							srvver.StartComm(true);
							while (!srvver.isDone) {
								yield return null;
							}
							
							// Maintenance, or a version mismatch that sends the player to the
							// store download page, ends the attempt. A plain communication error
							// asks whether to retry, and yes repeats the version check.
							if (App.is_maintenanceMode) {
								ScreenIndicator.End();
								genericDialog.Open(dialog_ok, Text.Get("TITLE_WARNING_MAINTENANCE"), Text.Get("GENERICDIALOG_OK"));
								while (genericDialog.isOpen) {
									yield return null;
								}
							} else if (srvver.error != null) {
								ScreenIndicator.End();
								if (App.is_versionNoneMatch) {
									genericDialog.Open(dialog_ok, Text.Get("STARTUP_REQUIRE_APPVERSIONUP"), Text.Get("STARTUP_REQUIRE_APPVERSIONUP_OK"));
									while (genericDialog.isOpen) {
										yield return null;
									}
									yield return null;
									App.OpenURLWithUserInfo("URL_MARKETDOWNLOAD_" + (int)App.subMarketType);
									yield return new WaitForSeconds(1);
								} else {
									genericDialog.Open("YesNo", Text.Get("SHOP_ERROR_COMM_FAIL"));
									while (genericDialog.isOpen) {
										yield return null;
									}
									if (genericDialog.lastButton == 0) {
										retry = true;
									}
								}
							} else {
								
								pl.DecreaseMoney(0, hc);

								App.unlock.SetRaw(buy_unlockflag, 1);

								GameTimeStatisticsManager.CommitTimeStamp();
								SaveData.Save();

								// This loop and the save loop after it exit only on success, with
								// an error dialog between tries.
								while (true) {
									ServerBuyItem buy = GetComponent<ServerBuyItem>();
									
									buy.StartComm(buy_itemid, 1);
									while (!buy.isDone) {
										yield return null;
									}
									if (buy.error == null) {
										break;
									}
									ScreenIndicator.End();
									genericDialog.Open(dialog_ok, Text.Get("GAMEOVER_COMM_ERROR"));
									while (genericDialog.isOpen) {
										yield return null;
									}
									ScreenIndicator.Begin();
								}

								while (true) {
									ServerSave save = GetComponent<ServerSave>();
									
									save.StartComm();
									while (!save.isDone) {
										yield return null;
									}
									if (save.error == null) {
										break;
									}
									ScreenIndicator.End();
									genericDialog.Open(dialog_ok, Text.Get("GAMEOVER_COMM_ERROR"));
									while (genericDialog.isOpen) {
										yield return null;
									}
									ScreenIndicator.Begin();
								}

								ScreenIndicator.End();

								// The character is applied only after both server calls succeeded;
								// the purchase analytics event is sent only when an id was chosen.
								if (string.IsNullOrEmpty(set_currentcharacter)) {
									pl.currentCharacter = null;
								} else {
									pl.currentCharacter = curchr;
									AppGoogleAnalytics.SendEvent("計略", "キャラ購入", curchr, pl.level);
								}
								GameStatusText.ChildsRefresh(pnCommon.gameObject);
								GameStatusText.ChildsRefresh(pnTabPages[2].gameObject);
								GameStatusSprite.ChildsRefresh(pnTabPages[2].gameObject);
								
							}
						}
					}
				}
			}
		}
		
		// Every path that does not leave for the shop ends here, removing the tap guard and the
		// button lock.
		pnScrollTapguard.Dismiss();
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	private int set_currentpage;
	private string set_currentcharacter;
	
	public UIPanel pnCommonSetPage0;
	public UIPanel pnCommonSetPage1;
}
