/*
 * Runs the Upgrade tab, which has three pages: archer stats on page 0 and skills on pages 1 and 2.
 * Each page remembers its selected item in upgrade1/2/3_targetid, and upgrade_refresh_text writes
 * that item's current and next-level values into the page's description. btnUpgradeStart starts
 * upgrade_upgrade, which checks the cost, confirms with the server, charges, raises the level and
 * reports the purchase. The same file holds the Tapjoy helpers: they show the offer wall, turn
 * earned points into hard currency and send events when certain tabs close.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	private void menupage_upgrade_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		// Pages are kept within 0..2. Page 0 redraws archer text and pages 1 and 2 skill text.
		if (uiname == "btnUpgradePageR") {
			upgrade_currentpage++;
			if (upgrade_currentpage > 2) {
				upgrade_currentpage = 2;
			}
			StartCoroutine(scroll_animation_pagechange(upgrade_currentpage));
			if (upgrade_currentpage == 0) {
				upgrade_refresh_text(false);
			} else {
				upgrade_refresh_text(true);
			}
		} else if (uiname == "btnUpgradePageL") {
			upgrade_currentpage--;
			if (upgrade_currentpage < 0) {
				upgrade_currentpage = 0;
			}
			StartCoroutine(scroll_animation_pagechange(upgrade_currentpage));
			if (upgrade_currentpage == 0) {
				upgrade_refresh_text(false);
			} else {
				upgrade_refresh_text(true);
			}
		} else if (uiname == "btnUpgradeStart") {
			// viewingCurrentPage, updated when a page scroll finishes, picks the target. Page 0
			// upgrades an archer stat and pages 1 and 2 a skill; a page with no target starts
			// nothing.
			if (viewingCurrentPage == 0 && upgrade1_targetid != null) {
				StartCoroutine(upgrade_upgrade(false, upgrade1_targetid));
			} else if (viewingCurrentPage == 1 && upgrade2_targetid != null ) {
				StartCoroutine(upgrade_upgrade(true, upgrade2_targetid));
			} else if (viewingCurrentPage == 2 && upgrade3_targetid != null ) {
				StartCoroutine(upgrade_upgrade(true, upgrade3_targetid));
			}
		} else if (uiname == "btnUpg1Castle_HP" ||
					uiname == "btnUpg1Corps" ||
					uiname == "btnUpg1Morale" ||
					uiname == "btnUpg1Power" ||
					uiname == "btnUpg1Speed")
		{
			upgrade1_targetid = ui.UI_name;
			upgrade_refresh_text(false);
		} else if (uiname == "btnUpg2Carpenter" ||
					uiname == "btnUpg2Engineer" ||
					uiname == "btnUpg2General" ||
					uiname == "btnUpg2Ninja" ||
					uiname == "btnUpg2Refinforce")
		{
			upgrade2_targetid = ui.UI_name;
			upgrade_refresh_text(true);
		} else if (uiname == "btnUpg3Artilleryman" ||
					uiname == "btnUpg3Gunner")
		{
			upgrade3_targetid = ui.UI_name;
			upgrade_refresh_text(true);
		}
	}

	/// <summary>
	/// Returns true for a start press exactly when the visible page has no target, the case in
	/// which menupage_upgrade_flow would start nothing. Otherwise a start press raises the tap
	/// guard at once, unless the group is already locked.
	/// </summary>
	private bool menupage_upgrade_flow_precheck(string uiname, ButtonFlowBase ui) {
		if (uiname == "btnUpgradeStart") {
			if (viewingCurrentPage == 0 && upgrade1_targetid == null) {
				return true;
			}
			if (viewingCurrentPage == 1 && upgrade2_targetid == null) {
				return true;
			}
			if (viewingCurrentPage == 2 && upgrade3_targetid == null) {
				return true;
			}

			if (!ButtonManager.IsLock(BUTTON_GROUPINDEX)) {
				pnScrollTapguard.BringIn();
			}
		}

		return false;
	}
	private string upgrade1_targetid;
	private string upgrade2_targetid;
	private string upgrade3_targetid;

	/// <summary>
	/// Changes as soon as a page arrow is pressed, while viewingCurrentPage changes only when the
	/// scroll ends. The description text follows this field.
	/// </summary>
	private int upgrade_currentpage;
	public  SpriteText[] txtUpgradeDescription;

	/// <summary>
	/// Becomes true on a skill upgrade attempt made while no skill is above level 1, and stays true
	/// until tapjoy_sendevent_tabchange_interrupt handles the Upgrade tab closing and clears it.
	/// </summary>
	private bool isFirstLevel2Up;

	private void upgrade_refresh_text(bool isskill) {
		// 対象
		float pu1_curt = 0, pu2_curt = 0, pu3_curt = 0;
		float pu1_next = 0, pu2_next = 0, pu3_next = 0;
		float pu1_tt = 0, pu2_tt = 0, pu3_tt = 0;
		float pu1_tn = 0, pu2_tn = 0, pu3_tn = 0;
		float um1_curt = 0, um1_next = 0;
		float um1_tt = 0, um1_tn = 0;
		float tu1_curt = 0, tu1_next = 0;
		int reqmp_curt = 0, reqmp_next = 0;
		int uln_curt = 0, uln_next = 0;

		string uitxt;
		if (upgrade_currentpage == 0) {
			uitxt = upgrade1_targetid;
		} else if (upgrade_currentpage == 1) {
			uitxt = upgrade2_targetid;
		} else {
			uitxt = upgrade3_targetid;
		}
		
		// No target chosen for this page leaves the text unchanged.
		if (uitxt == null) {
			return;
		}

		if (!isskill) {
			// For archers, the base id's ATTACK_RATE entries give cur at the current level and
			// next at the next level.
			Upgrade up_base = App.currentPlayer.UpgradeArcher(MiscSettings.ArcherAttackRateBaseID);
			MasterArcherLevelUp mal_base = MasterArcherLevelUp.Get(MiscSettings.ArcherAttackRateBaseID);
			if (mal_base == null || up_base == null) {
				return;
			}

			// 100 is used when no ATTACK_RATE entry is reached, so the scaling below then changes
			// nothing.
			float next = 100;
			float cur = 100;
			for (int ix = 0; ix < mal_base.parameter.Length; ix++) {
				if (mal_base.parameter[ix].level <= up_base.level) {
					if (mal_base.parameter[ix].special_type == ArcherAbillityType.ATTACK_RATE) {
						cur = mal_base.parameter[ix].special_value;
					}
				}
				if (mal_base.parameter[ix].level <= up_base.level + 1) {
					if (mal_base.parameter[ix].special_type == ArcherAbillityType.ATTACK_RATE) {
						next = mal_base.parameter[ix].special_value;
					}
				} else {
					break;
				}
			}
			
			Upgrade up = App.currentPlayer.UpgradeArcher(uitxt);
			MasterArcherLevelUp mal = MasterArcherLevelUp.Get(uitxt);
			if (mal == null || up == null) {
				return;
			}

			// Same running sums as the skill branch, for the single upgrade_value: *_curt and
			// *_next take the last matching entry, *_tt and *_tn add them all.
			for (int ix = 0; ix < mal.parameter.Length; ix++) {
				if (mal.parameter[ix].level <= up.level) {
					pu1_curt = mal.parameter[ix].upgrade_value;
					pu1_tt += mal.parameter[ix].upgrade_value;
				}
				if (mal.parameter[ix].level <= up.level + 1) {
					pu1_next = mal.parameter[ix].upgrade_value;
					pu1_tn += mal.parameter[ix].upgrade_value;
				} else {
					break;
				}
			}

			// A type with no upgrade index leaves the text unchanged.
			int oid = MiscSettings.ArcherUpgradeIndexFromID(mal.type);
			if (oid >= 0) {
				// Totals are scaled by the attack rate percentage and rounded. A total of 45 at a
				// rate of 120 shows 54.
				tu1_next = Mathf.RoundToInt(pu1_tn * (cur / 100.0f));
				tu1_curt = Mathf.RoundToInt(pu1_tt * (cur / 100.0f));
				// At max level a separate template is used, with the same argument order.
				if (mal.levelMax <= up.level) {
					txtUpgradeDescription[upgrade_currentpage].Text = string.Format(
						Text.Get(MiscSettings.ArcherLvMaxDescription[oid]),
						// 次回パラメータ	
						pu1_next,
						pu1_tn,
						// 現在パラメータ	
						pu1_curt,
						pu1_tt,
						// 攻撃レート
						next,
						cur,
						// 攻撃レート適用値
						tu1_next,
						tu1_curt);
				} else {
					txtUpgradeDescription[upgrade_currentpage].Text = string.Format(
						Text.Get(MiscSettings.ArcherUpgradeDescription[oid]),
						// 次回パラメータ	
						pu1_next,
						pu1_tn,
						// 現在パラメータ	
						pu1_curt,
						pu1_tt,
						// 攻撃レート
						next,
						cur,
						// 攻撃レート適用値
						tu1_next,
						tu1_curt);
				}
			}
		} else {
			MasterSkill ms = MasterSkill.Get(uitxt);
			Upgrade up = App.currentPlayer.UpgradeSkill(uitxt);
			MasterSkillLevelUp msl = MasterSkillLevelUp.Get(uitxt);
			if (ms == null || msl == null || up == null) {
				return;
			}

			// Skill values are summed the same way as in skillset_refresh_text. The entries must
			// be sorted by level, because the loop stops at the first entry above level + 1.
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

			// At max level the skill's LvMax template is used; otherwise the skill's own
			// description text, with the same argument order.
			if (msl.levelMax <= up.level) {
				int idx = MiscSettings.SkillIndexFromID(msl.skill_id);
				txtUpgradeDescription[upgrade_currentpage].Text = string.Format(Text.Get(MiscSettings.SkillLvMaxDescription[idx]),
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
			} else {
				txtUpgradeDescription[upgrade_currentpage].Text = string.Format(Text.Get(ms.description),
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
		}
	}

	/// <summary>
	/// Finds the level-table entry for level + 1; having none means the item is at its cap, and a
	/// dialog says so. That entry's expType decides whether soft or hard currency pays expRequire,
	/// and any other type cancels. A shortfall opens the UpgradeMoney dialog. Otherwise the server
	/// version is checked, money is taken, the level is raised and saved locally, and then the buy
	/// notice and the server save are each retried until they succeed.
	/// </summary>
	private IEnumerator upgrade_upgrade(bool isskill, string id) {
		Player pl = App.currentPlayer;
		
		string curdlgtext = null;
		int val = 0;
		string buy_itemid = string.Empty;
		ItemType reqtype = ItemType.INVALID;
		bool available = false;
		Upgrade upg = null;

		ButtonManager.Lock(BUTTON_GROUPINDEX);
		pnScrollTapguard.BringIn();
		
		if (!isskill) {
			upg = pl.UpgradeArcher(id);
			MasterArcherLevelUp lvt = MasterArcherLevelUp.Get(id);
			if (upg != null && lvt != null) {
				int tl = upg.level + 1;
				int idx = -1;
				for (int ix = 0; ix < lvt.parameter.Length; ix++) {
					if (lvt.parameter[ix].level == tl) {
						idx = ix;
						break;
					}
				}
				if (idx < 0) {
					// 強化不能
					genericDialog.Open(dialog_ok, Text.Get("UPGRADE_LEVELLIMIT_ARCHER"));
					while (genericDialog.isOpen) {
						yield return null;
					}
				} else {
					reqtype = lvt.parameter[idx].expType;
					val = lvt.parameter[idx].expRequire;
					available = true;
				}
			}
		} else if (MenuEtcetera.IsSkillLock(id)) {
			// A skill that MenuEtcetera.IsSkillLock still reports as locked cannot be upgraded;
			// the dialog text refers to the player's level.
			genericDialog.Open(dialog_ok, Text.Get("SHOP_LOW_LEVEL"));
			while (genericDialog.isOpen) {
				yield return null;
			}
		} else {
			upg = pl.UpgradeSkill(id);
			MasterSkillLevelUp lvt = MasterSkillLevelUp.Get(id);
			if (upg != null && lvt != null) {
				int tl = upg.level + 1;
				int idx = -1;
				for (int ix = 0; ix < lvt.parameter.Length; ix++) {
					if (lvt.parameter[ix].level == tl) {
						idx = ix;
						break;
					}
				}
				if (idx < 0) {
					// 強化不能
					genericDialog.Open(dialog_ok, Text.Get("UPGRADE_LEVELLIMIT_SKILL"));
					while (genericDialog.isOpen) {
						yield return null;
					}
				} else {
					reqtype = lvt.parameter[idx].expType;
					val = lvt.parameter[idx].expRequire;
					available = true;
				}
			}
		}

		if (available) {
			if (reqtype == ItemType.SOFTCURRENCY) {
				// Only a shortfall sets curdlgtext, and a set curdlgtext sends the flow into the
				// money dialog instead of the purchase.
				if (pl.money.softCurrency < val) {
					curdlgtext = Text.Get("UPGRADE_ERROR_REQSOFTC");
				}
			} else if (reqtype == ItemType.HARDCURRENCY) {
				if (pl.money.hardCurrency < val) {
					curdlgtext = Text.Get("UPGRADE_ERROR_REQHARDC");
				}
			} else {
				available = false;
			}
		}

		if (available) {
			if (curdlgtext != null) {
				// Button 0 goes to the Shop tab. Button 1 shows a Tapjoy ad, falls back to the
				// offer wall if the ad failed, then asks again. Any other button closes the
				// dialog. If the last battle ended in game over and the cost is hard currency, a
				// Tapjoy event is sent once before leaving.
				while (true) {
					genericDialog.Open("UpgradeMoney", curdlgtext);
					while (genericDialog.isOpen) {
						yield return null;
					}
					if (genericDialog.lastButton == 0) {
						pnScrollTapguard.Dismiss();
						ButtonManager.Unlock(BUTTON_GROUPINDEX);
						tabchange(TabType.Shop);
						yield break;
					} else if (genericDialog.lastButton == 1) {
						pnScrollTapguard.Dismiss();
						yield return StartCoroutine(adview_tapjoy());
						if (lastErrorAdViewTapjoyResult) {
							yield return StartCoroutine(tapjoy_offerwall_freecurrency());
						}
						
						ButtonManager.Unlock(BUTTON_GROUPINDEX);
						continue;
					}

					if (App.TAPJOY_ENABLE && lastGameResult == GameSession.SessionStatus.GameOver && reqtype == ItemType.HARDCURRENCY) {
						yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_6));
						// Reset so that the game-over event fires only once per result.
						lastGameResult = GameSession.SessionStatus.ForwordBegin;
					}
					break;
				}
			} else {
				// The check runs before upg.level++ below, so it tests the levels as they were
				// before this upgrade.
				if (!isFirstLevel2Up && isskill) {
					isFirstLevel2Up = true;
					Upgrade[] skill = App.currentPlayer.Skill;
					for (int ix = 0; ix < skill.Length; ix++) {
						if (skill[ix].level > 1) {
							isFirstLevel2Up = false;
						}
					}
				}

				bool retry = true;
				while (retry) {
					retry = false;
					ScreenIndicator.Begin();

					ServerVersion srvver = GetComponent<ServerVersion>();
					srvver.StartComm(true);
					while (!srvver.isDone) {
						yield return null;
					}
					
					// Maintenance, or a version mismatch that opens the store page, ends the
					// attempt. A plain communication error asks to retry, and yes repeats the
					// version check.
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
						if (reqtype == ItemType.SOFTCURRENCY) {
							pl.DecreaseMoney(val, 0);
						} else if (reqtype == ItemType.HARDCURRENCY) {
							pl.DecreaseMoney(0, val);
						}

						// The Upgrade record's id is what the server receives as the bought item.
						buy_itemid = upg.id;
						// The level is raised and saved locally before the server calls. The two
						// loops below leave only on success.
						upg.level++;
						if (isskill) {
							pl.UpdateSkillUnlock(id);
						}
						SaveData.Save();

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

						AppGoogleAnalytics.SendEvent("強化", "自軍強化", id, upg.level);
						
						ScreenIndicator.End();
						GameStatusText.ChildsRefresh(pnCommon.gameObject);
						GameStatusText.ChildsRefresh(pnTabPages[1].gameObject);
						GameStatusSprite.ChildsRefresh(pnTabPages[1].gameObject);
						
						bgm.PlauSubSound((int)BGMIndex.ME_UP);
						yield return StartCoroutine(viewCutinMovie("level_up", "level_up_ssa", 0, false));
						
						// cursor false keeps the chosen targets. upgrade_refresh_text(isskill)
						// then redraws the text for the page that was upgraded.
						tabpanel_bringprepare_upgrade_private(pnTabPages[1], 0, false);
						upgrade_refresh_text(isskill);
					}
				}
			}
		}

		pnScrollTapguard.Dismiss();
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// Clears every page's description, then selects the default targets (the Power, Refinforce and
	/// Gunner radios) and their ids.
	/// </summary>
	private void tabpanel_bringprepare_upgrade(PagePanel pagepanel, int currentpage) {
		upgrade_currentpage = 0;
		for (int ix = 0; ix < txtUpgradeDescription.Length; ix++) {
			txtUpgradeDescription[ix].Text = string.Empty;
		}
		
		tabpanel_bringprepare_upgrade_private(pagepanel, currentpage, true);
	}
	
	private void tabpanel_bringprepare_upgrade_private(PagePanel pagepanel, int currentpage, bool cursor) {
		if (cursor) {
			UIRadioBtn[] radios = pagepanel.GetComponentsInChildren<UIRadioBtn>();
			if (radios != null) {
				for (int ix = 0; ix < radios.Length; ix++) {
					if (radios[ix].name == "btnUpg1Power") {
						ButtonFlowRadioBtn cmd = radios[ix].GetComponent<ButtonFlowRadioBtn>();
						upgrade1_targetid = cmd.UI_name;
						radios[ix].Value = true;
					}
					else if (radios[ix].name == "btnUpg2Refinforce") {
						ButtonFlowRadioBtn cmd = radios[ix].GetComponent<ButtonFlowRadioBtn>();
						upgrade2_targetid = cmd.UI_name;
						radios[ix].Value = true;
					} else if (radios[ix].name == "btnUpg3Gunner") {
						ButtonFlowRadioBtn cmd = radios[ix].GetComponent<ButtonFlowRadioBtn>();
						upgrade3_targetid = cmd.UI_name;
						radios[ix].Value = true;
					}
				}
			}
		}

		upgrade_refresh_text(false);
	}

	/// <summary>
	/// Connects to Tapjoy first if needed. While the offer wall is open, the frame rate is set to 5
	/// and the BGM is stopped; both are restored afterwards. Earned points are converted at the
	/// end. isLastRewardOfferShow is set before waiting and stays set until a conversion finds
	/// points or finds none, so a later shop opening or menu start checks again.
	/// </summary>
	private IEnumerator tapjoy_offerwall_freecurrency() {
		isLastRewardOfferGetPoints = true;
		if (!tapjoy.isInitialize) {
			ScreenIndicator.Begin();
			
			tapjoy.RequestTapjoyConnect();
			while (!tapjoy.isDone) {
				yield return null;
			}
			
			ScreenIndicator.End();
			
			if (tapjoy.error != null) {
				genericDialog.Open(dialog_ok, "tapjoy connect error:\n" + tapjoy.error);
				while (genericDialog.isOpen) {
					yield return null;
				}
				isLastRewardOfferGetPoints = false;
				ButtonManager.Unlock(BUTTON_GROUPINDEX);
				yield break;
			}
		}

		Application.targetFrameRate = 5;
		isDenyResumeAction = true;

		bgm.Stop();
		AppGoogleAnalytics.SendEvent("Tapjoy", "オファーウォール", "表示", 0);
		tapjoy.ShowOffers();
		isLastRewardOfferShow = true;
		while (tapjoy.OpenedShowOffer) {
			yield return null;
		}

		Application.targetFrameRate = 0;
		bgm.Play();

		if (tapjoy.error != null) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			isDenyResumeAction = false;
			yield break;
		}

		yield return StartCoroutine(tapjoy_rewardpointtohardcurrency("オファーウォール", false, tapjoy));

		ButtonManager.Unlock(BUTTON_GROUPINDEX);
		isDenyResumeAction = false;
	}

	/// <summary>
	/// Sends a Tapjoy event, then converts any points the event produced.
	/// </summary>
	private IEnumerator tapjoyevent_send(string eventName, string val = null) {
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		tapjoy.SendEventTrack(eventName, val);

		while (!tapjoy.isDone) {
			yield return null;
		}
		

		if (tapjoy.error != null) {
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
		}
		ButtonManager.Unlock(BUTTON_GROUPINDEX);

		yield return StartCoroutine(tapjoy_rewardpointtohardcurrency("イベント", false, tapjoy));
	}

	/// <summary>
	/// Refreshes the point balance, asking to retry on failure. It then spends the whole balance on
	/// Tapjoy and credits it one to one as hard currency. Because the spend comes before the local
	/// credit, a failed spend credits nothing and leaves the points for a later call. The credit is
	/// counted in statistics by source and logged to the server, retried until it succeeds.
	/// isFullScreenAd chooses the counters and the log type: 1 for a full-screen ad, 0 for the
	/// offer wall.
	/// </summary>
	private IEnumerator tapjoy_rewardpointtohardcurrency(string parentAd, bool isFullScreenAd, AppTapjoy tapjoy) {
		ButtonManager.Lock(BUTTON_GROUPINDEX);

		while (true) {
			ScreenIndicator.Begin();
			yield return null;
			
			tapjoy.RefreshNowTapPoints();
			while (!tapjoy.isDone) {
				yield return null;
			}

			if (tapjoy.error == null) {
				break;
			}

			ScreenIndicator.End();
			genericDialog.Open("YesNo", Text.Get("SHOP_ERROR_COMM_FAIL"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			if (genericDialog.lastButton != 0) {
				ButtonManager.Unlock(BUTTON_GROUPINDEX);
				yield break;
			}
		}

		int point = tapjoy.TapPoint;
		
		if (point <= 0) {
			ScreenIndicator.End();
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			//オファーウォールでポイントが獲得できなかった場合は時間が経って
			//オファーウォールが無くなる可能性があるので、フラグを下げる。
			isLastRewardOfferShow = false;
			yield break;
		}

		tapjoy.SpentTapPoints(point);
		while (!tapjoy.isDone) {
			yield return null;
		}

		if (tapjoy.error != null) {
			ScreenIndicator.End();
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			
			ButtonManager.Unlock(BUTTON_GROUPINDEX);
			yield break;
		}

		// Points arrive as an int, so 30 points add 30 hard currency.
		App.currentPlayer.IncreaseMoney(0, point);
		if (isFullScreenAd) {
			++App.statistics.tapjoyAdCount;
			App.statistics.tapjoyAdSpend += point;
		} else {
			++App.statistics.tapjoyOfferwallCount;
			App.statistics.tapjoyOfferwallSpend += point;
		}
		GameTimeStatisticsManager.CommitTimeStamp();
		SaveData.Save();
		AppGoogleAnalytics.SendEvent("Tapjoy", parentAd, "小判獲得", point);
		
		// 小判取得口座係に報告
		while (true) {
			ServerLogRecord logrec = GetComponent<ServerLogRecord>();
			
			logrec.StartComm_TapjoyLog(isFullScreenAd ? 1 : 0, point);
			while (!logrec.isDone) {
				yield return null;
			}
			if (logrec.error == null) {
				break;
			}
			ScreenIndicator.End();
			genericDialog.Open(dialog_ok, Text.Get("SHOP_ERROR_COMM_FAIL"));
			while (genericDialog.isOpen) {
				yield return null;
			}
			
			ScreenIndicator.Begin();
		}
		
		ScreenIndicator.End();
		
		isLastRewardOfferShow = false;
		isLastRewardOfferGetPoints = false;
		GameStatusText.ChildsRefresh(pnCommon.gameObject);
		GameStatusProgress.ChildsRefresh(pnCommon.gameObject);
		
		ButtonManager.Unlock(BUTTON_GROUPINDEX);
	}

	/// <summary>
	/// Called from scroll_animation_open on each tab change when Tapjoy is on; opening the Closed
	/// state does nothing. Only the first matching case runs: closing Upgrade after a first skill
	/// level-up, closing Upgrade after a game over with hard currency at or below a threshold, or
	/// closing Shop after an offer-wall visit. The last two depend on a random roll. Each case
	/// clears its own flag even when no event is sent.
	/// </summary>
	private IEnumerator tapjoy_sendevent_tabchange_interrupt(TabType close, TabType open) {
		if (open == TabType.Closed) {
			yield break;
		}
		
		if (close == TabType.Upgrade && isFirstLevel2Up)
		{
			if (App.TAPJOY_ENABLE) {
				yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_4));
			}

			isFirstLevel2Up = false;
		} else if (close == TabType.Upgrade && lastGameResult == GameSession.SessionStatus.GameOver && App.currentPlayer.money.hardCurrency <= App.TAPJOY_EVENT_5_HARDCURRENCY) {
			if (UnityEngine.Random.Range(0, 100) <= App.TAPJOY_EVENT_5_PERCENT && App.TAPJOY_ENABLE) {
				yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_5));
			}
			lastGameResult = GameSession.SessionStatus.ForwordBegin;
		} else if (close == TabType.Shop && isLastRewardOfferGetPoints)
		{
			if (UnityEngine.Random.Range(0, 100) <= App.TAPJOY_EVENT_7_PERCENT && App.TAPJOY_ENABLE) {
				yield return StartCoroutine(tapjoyevent_send(App.TAPJOY_EVENTNAME_7));
			}
			isLastRewardOfferGetPoints = false;
		}
	}
}
