/*
 * Runs the post-battle result screen as one coroutine, started when the GameResult tab is
 * prepared. The session's rewards and experience count up from zero over
 * App.UI_RESULT_ANIMATION_TIME, and the level bar steps through each level crossed. Then come, in
 * order, a level-up dialog, one dialog per unlocked achievement with optional Twitter or Facebook
 * posting, an invite notice, and either a review prompt or an advertisement. Button group 0 is
 * locked at the start and unlocked after that sequence. The btnGameResult press then sets
 * gameresult_next, and the coroutine builds a new game session and opens the Upgrade tab.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MenuControl : MonoBehaviour {
	/// <summary>
	/// Only raises a flag. tabpanel_gameresult_proc polls it once it has unlocked the buttons.
	/// </summary>
	private void menupage_gameresult_flow(string uiname, int groupIndex, ButtonFlowBase ui) {
		if (uiname == "btnGameResult") {
			gameresult_next = true;
		}
	}

	private bool                        gameresult_next;

	public  UIProgressBar               barResultExp;
	public  SpriteText                  txtResultExp;
	public  SpriteText                  txtResultSC;
	public  SpriteText                  txtResultHC;
	public  SpriteText                  txtResultDefeatUnit;
	public  SpriteText                  txtResultLifePer;
	public  SpriteText                  txtResultBossScore;
	public  SpriteText                  txtResultScore;
	
	public  PackedSprite                sprDialogArchievementHCMsg;
	
	public GameObject                   goResultVideoShare;
	public GameObject                   goResultVideoView;

	/// <summary>
	/// When the video recorder feature is on, only the share button's visibility is set here; the
	/// view object keeps whatever state it had.
	/// </summary>
	private void tabpanel_bringprepare_gameresult(PagePanel pagepanel, int currentpage) {
		gameresult_next = false;

		dismissImmidiate(pnCurrencyBoostBadge);
		
		if (AppSocial.ENABLE_VIDEORECORDER) {
			goResultVideoShare.SetActive(App.gameSession.isVideoRecord);
		} else {
			goResultVideoShare.SetActive(false);
			goResultVideoView.SetActive(false);
		}
		
		StartCoroutine(tabpanel_gameresult_proc(App.gameSession));
	}

	/// <summary>
	/// Returns the fraction of the range covered, clamped to 0..1. For example, midpgage(100, 300,
	/// 250) = 150 / 200 = 0.75. When vmin equals vmax, one of the two early returns always applies,
	/// so the division never runs with a zero span.
	/// </summary>
	private float midpgage(float vmin, float vmax, float now) {
		if (vmin >= now) {
			return 0;
		}
		if (vmax <= now) {
			return 1;
		}

		float vsub = vmax - vmin;
		float sub = now - vmin;
		return sub / vsub;
	}

	/// <summary>
	/// sc is the animation fraction from 0 to 1. Each value is lerped from zero and truncated, so
	/// 250 soft currency at sc = 0.5 shows 125. Life is the ratio hp / hpMax times 100, formatted
	/// with fmt.
	/// </summary>
	private void tabpanel_gameresult_updatevalue(GameSession gs, float sc, string fmt) {
		float res;

		res = Mathf.Lerp(0, gs.bonusCurrency.softCurrency, sc);
		txtResultSC.Text = ((int)res).ToString();
		
		res = Mathf.Lerp(0, gs.statistics.currency.hardCurrency, sc);
		txtResultHC.Text = ((int)res).ToString();

		res = Mathf.Lerp(0, gs.statistics.defeatUnit, sc);
		txtResultDefeatUnit.Text = ((int)res).ToString();

		res = Mathf.Lerp(0, gs.hp / gs.hpMax, sc) * 100;
		txtResultLifePer.Text = string.Format(fmt, (int)res);

		res = Mathf.Lerp(0, gs.bossscore, sc);
		txtResultBossScore.Text = ((int)res).ToString();

		res = Mathf.Lerp(0, gs.score, sc);
		txtResultScore.Text = ((int)res).ToString();
	}

	private IEnumerator tabpanel_gameresult_proc(GameSession gs) {
		Player pl = App.currentPlayer;

		// Keeps OnApplicationPause and the Escape check in Update from acting during the whole
		// result sequence.
		isDenyResumeAction = true;
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		yield return null;
		
		string fmtexp = Text.Get("GAMERESULT_EXPPERTOTAL");
		string fmthp = Text.Get("GAMERESULT_HPPER");

		int slevel = gs.stageStartLevel;
		
		// Experience is tracked as a running total: sexp at stage start and eexp after this
		// session's gain. Bar and text show progress inside the current level, measured from
		// baseexp. A negative GetLevelExp for the next level is treated as the level cap, and the
		// bar is then shown full.
		long sexp = gs.stageStartExp;
		long eexp = gs.stageStartExp + gs.exp;
		long baseexp = MasterPlayerLevelUp.GetLevelExp(slevel);
		long nextexp = MasterPlayerLevelUp.GetLevelExp(slevel + 1);

		float proctime = 0;

		if (nextexp < 0) {
			txtResultExp.Text = string.Empty;
			barResultExp.Value = 1;
		} else {
			// fmtexp receives the experience into this level and the size of the level. For sexp
			// 250 between thresholds 100 and 300, those are 150 and 200.
			txtResultExp.Text = string.Format(fmtexp, sexp - baseexp, nextexp - baseexp);
			barResultExp.Value = midpgage(baseexp, nextexp, sexp);
		}
		
		yield return new WaitForSeconds(App.UI_RESULT_WAIT_TIME);

		isDenyResumeAction = true;

		if (gs.archerModSoftCurrency > 1.0f) {
			pnCurrencyBoostBadge.BringIn();
		}

		if (gs.exp > 0) {
			se.Play((int)MenuSE.COUNTUP, true);
		}
		// Each frame interpolates experience between sexp and eexp. When the value passes nextexp,
		// the level advances once and the bar rebases on the new level. The loop ends after
		// App.UI_RESULT_ANIMATION_TIME, on the final values.
		while (true) {
			yield return null;
			proctime += Time.deltaTime;
			if (proctime >= App.UI_RESULT_ANIMATION_TIME) {
				// On the final frame the values are written at sc = 1. If the total has reached
				// the current threshold, one more level step is taken before the bar is drawn at
				// eexp; at the cap the bar stays full and the loop ends.
				tabpanel_gameresult_updatevalue(gs, 1, fmthp);
				proctime = App.UI_RESULT_ANIMATION_TIME;
				if (eexp >= nextexp) {
					slevel++;
					se.Play(MenuSE.ENTER);

					baseexp = MasterPlayerLevelUp.GetLevelExp(slevel);
					long nexp = MasterPlayerLevelUp.GetLevelExp(slevel + 1);
					if (nexp < 0) {
						txtResultExp.Text = string.Empty;
						barResultExp.Value = 1;
						break;
					}
					nextexp = nexp;
				}
				txtResultExp.Text = string.Format(fmtexp, eexp - baseexp, nextexp - baseexp);
				barResultExp.Value = midpgage(baseexp, nextexp, eexp);
				break;
			}

			float sc = proctime / App.UI_RESULT_ANIMATION_TIME;
			long v = (long)Mathf.Lerp(sexp, eexp, sc);
			// If the new level has no next threshold, nextexp becomes negative. The updates
			// guarded by nextexp >= 0 are then skipped and the bar stays full.
			if (v > nextexp) {
				slevel++;

				baseexp = MasterPlayerLevelUp.GetLevelExp(slevel);
				long nexp = MasterPlayerLevelUp.GetLevelExp(slevel + 1);
				if (nexp < 0) {
					txtResultExp.Text = string.Empty;
					barResultExp.Value = 1;
				} else {
					se.Play(MenuSE.ENTER);
				}
				nextexp = nexp;
			}
			if (nextexp >= 0) {
				txtResultExp.Text = string.Format(fmtexp, v - baseexp, nextexp - baseexp);
				barResultExp.Value = midpgage(baseexp, nextexp, Mathf.Lerp(sexp, eexp, sc));
			}

			tabpanel_gameresult_updatevalue(gs, sc, fmthp);
		}
		isDenyResumeAction = true;
		
		se.Stop();

		yield return new WaitForSeconds(1);

		// The dialog spans from the session's start level to the player's current level, so it
		// sums the rewards of every level crossed.
		if (gs.upLevel > 0) {
			yield return StartCoroutine(tabpanel_levlup_dialog(gs.stageStartLevel, App.currentPlayer.level));
		}
		
		// Each achievement that has both a master entry and an unlock record is reported to the
		// platform SDK, gets the jingle and cut-in, and waits for its share dialog before the next
		// one starts.
		if (gs.achievementList != null) {
			for (int ix = 0; ix < gs.achievementList.Count; ix++) {
				MasterTrophy mt = MasterTrophy.Get(gs.achievementList[ix]);
				if (mt == null) {
					continue;
				}
				
				AchievementRecord rec = App.unlock.GetAchievementRecord(mt.id);
				if (rec == null) {
					continue;
				}
				socialplatform_achievementunlock(mt, rec);
				
				bgm.PlauSubSound((int)BGMIndex.ME_UP);
				yield return StartCoroutine(viewCutinMovie("achievement_unlock", "achi_unlock_ssa", 0, false));
				
				yield return StartCoroutine(tabpanel_gameresult_snsdialog(pl, mt, rec,
					string.Format(Text.Get("GAMERESULT_DIALOG_ARCHIVEMENT_TXT"), Text.Get(mt.name), App.UNLOCK_ACHIEVEMENT_HARDCURRENCY, App.HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER),
					Text.Get("GAMERESULT_DIALOG_NEXT"),
					true));
			}
		}
		if (App.INVITATION_SYSTEM) {
			// Shown once per save: the UNLOCK_INVITE flag is set to 1 and saved right after the
			// dialog.
			if (pl.stageProgress >= App.INVITATION_BEGINSTAGE && App.unlock.GetRaw("UNLOCK_INVITE") == 0) {
				
				genericDialog.Open(dialog_ok, Text.Get("INVITE_DIALOG_MESSAGE"));
				while (genericDialog.isOpen) {
					yield return null;
				}
				App.unlock.SetRaw("UNLOCK_INVITE", 1);
				SaveData.Save();
			}
		}
		

		// Of the three prompts below, at most one runs per result: review first, then a Tapjoy
		// full-screen event, then the coupon view.
		if (LocaleSettings.ENABLE_ExternalLink) {
			//ストアの規約上、外部に繋がるクーポン、広告を非表示。
			if (App.loginPlayer.already_reviewed == 0 && gs.upLevel == 0 && pl.money.hardCurrency <= App.REVIEWD_LOWER_HARDCURRENCY &&
				((gs.sessionStatus == GameSession.SessionStatus.GameOver &&
				  App.statistics.continuousGameover == 1) ||
				 (gs.sessionStatus == GameSession.SessionStatus.Result))) {
				
				// Button 0 is the review choice. It grants App.HARDCURRENCY_INCREASE_REVIEWED hard
				// currency, sets already_reviewed so this prompt is not offered again, saves, and
				// opens the store page for the current sub-market.
				genericDialog.Open("YesNo", string.Format(Text.Get("GAMERESULT_DIALOG_REVIEW_TXT"), App.HARDCURRENCY_INCREASE_REVIEWED),
					Text.Get("GAMERESULT_DIALOG_REVIEW"), Text.Get("GAMERESULT_DIALOG_NEXT"));
				while (genericDialog.isOpen) {
					yield return null;
				}
				
				if (genericDialog.lastButton == 0) {
					pl.IncreaseMoney(0, App.HARDCURRENCY_INCREASE_REVIEWED);
					App.loginPlayer.already_reviewed = 1;
					SaveData.Save();
					App.OpenURLWithUserInfo("URL_MARKETREVIEW_" + (int)App.subMarketType);
				}
			} else if (App.TAPJOY_ENABLE && App.TAPJOY_RESULT_FULLSCREENAD_ENABLE &&
					   gs.sessionStatus == GameSession.SessionStatus.Result &&
					   UnityEngine.Random.Range(0, 100) <= App.TAPJOY_RESULT_FULLSCREENAD_PERCENT &&
					   gs.upLevel <= 0 &&
					   gs.achievementList == null &&
					   gs.IsAvailableBoss == false) {
				// Reached only for a cleared stage with no level-up, no achievements and no boss.
				// Random.Range(0, 100) gives 0 to 99, so the <= test passes in PERCENT + 1 cases
				// out of 100.
				yield return StartCoroutine(adview_tapjoy_event(App.TAPJOY_EVENTNAME_10));
				// adview_tapjoy_event clears isDenyResumeAction when it ends, so it is raised
				// again for the rest of this sequence.
				isDenyResumeAction = true;
			} else if (App.WAKUWAKU_ENABLE && gs.sessionStatus == GameSession.SessionStatus.Result) {
				if (((UnityEngine.Random.Range(0, 100) <= App.WAKUWAKU_RESULT_COUPON_PERCENT) ||
					(gs.achievementList != null)) ||
					(gs.upLevel > 0) ||
					(gs.IsAvailableBoss == true)) {
					yield return StartCoroutine(adview_alberio());
					isDenyResumeAction = true;
				}
			}
		}
		
		ButtonManager.Unlock(BUTTON_GROUPINDEX);

		yield return null;

		// Reset right before the wait, so only a press made after this point ends the result
		// screen.
		gameresult_next = false;
		while (!gameresult_next) {
			yield return null;
		}

		// A fresh GameSession replaces the finished one, so the selected stage is worked out again
		// from the player's progress.
		create_gamesession_instance();

		pnCommon.BringIn();
		pnTabMenu.BringIn();
		toTitlePanelTransition(true);
		
		ButtonManager.Lock(BUTTON_GROUPINDEX);
		dismissImmidiate(pnCurrencyBoostBadge);
		yield return StartCoroutine(scroll_animation_open(TabType.Upgrade));
		ButtonManager.Unlock(BUTTON_GROUPINDEX);

		isDenyResumeAction = false;
	}

	/// <summary>
	/// Energy gain is the energyMax difference between the two levels. Bonus currency sums
	/// bonusCurrency for every level above the start level: from level 3 to 5, levels 4 and 5. A
	/// skill is listed as unlocked when its first parameter's unlockLevel lies in (stageStartLevel,
	/// currentLevel]. Several such skills are joined with two spaces.
	/// </summary>
	private IEnumerator tabpanel_levlup_dialog(int stageStartLevel, int currentLevel) {
		bgm.PlauSubSound((int)BGMIndex.ME_UP);
		yield return StartCoroutine(viewCutinMovie("level_up", "level_up_ssa", 0, false));
		
		MasterPlayerLevelUp mplu_f = MasterPlayerLevelUp.Get(stageStartLevel);
		MasterPlayerLevelUp mplu_l = MasterPlayerLevelUp.Get(currentLevel);
		int el = mplu_l.energyMax - mplu_f.energyMax;
		int koban = 0;
		for (int ix = stageStartLevel + 1; ix <= currentLevel; ix++) {
			mplu_f = MasterPlayerLevelUp.Get(ix);
			if (mplu_f != null) {
				koban += mplu_f.bonusCurrency;
			}
		}

		string unlskill = null;
		MasterSkillLevelUp[] mslu = MasterSkillLevelUp.GetAll();
		if (mslu != null) {
			for (int ix = 0; ix < mslu.Length; ix++) {
				if (stageStartLevel < mslu[ix].parameter[0].unlockLevel &&
					currentLevel >= mslu[ix].parameter[0].unlockLevel) {
					MasterSkill skl = MasterSkill.Get(mslu[ix].skill_id);
					if (skl != null) {
						if (unlskill == null) {
							unlskill = Text.Get(skl.name);
						} else {
							unlskill = unlskill + "  " + Text.Get(skl.name);
						}
					}
				}
			}
		}
		
		string msg;
		// The NONSKILL template gets an empty string in place of the skill names, so both
		// templates take the same argument positions.
		if (string.IsNullOrEmpty(unlskill)) {
			msg = string.Format(Text.Get("GAMERESULT_DIALOG_LEVELUP_TXT_NONSKILL"), string.Empty, el, koban);
		} else {
			msg = string.Format(Text.Get("GAMERESULT_DIALOG_LEVELUP_TXT"), unlskill, el, koban);
		}
		
		genericDialog.Open(dialog_ok, msg);
		while (genericDialog.isOpen) {
			yield return null;
		}
	}

	/// <summary>
	/// lastButton 0 posts to Facebook and 1 to Twitter; any other button closes the dialog without
	/// posting. After a post attempt, time statistics are committed and saved. When popupmsg is
	/// false, the hard-currency balloon inside the dialog is hidden.
	/// </summary>
	private IEnumerator tabpanel_gameresult_snsdialog(Player pl, MasterTrophy mt, AchievementRecord rec, string message, string nextbtnmsg, bool popupmsg) {
		genericDialog.Open("Achivement", message, null, null, nextbtnmsg);
		if (!popupmsg) {
			sprDialogArchievementHCMsg.gameObject.SetActive(false);
		}
		while (genericDialog.isOpen) {
			yield return null;
		}
		if (genericDialog.lastButton == 0) {
			yield return StartCoroutine(tabpanel_gameresult_friendnotify_facebook(pl, mt, rec));
			AppGoogleAnalytics.SendEvent("実績", "Facebook", mt.id, pl.level);
			GameTimeStatisticsManager.CommitTimeStamp();
			SaveData.Save();
		}
		if (genericDialog.lastButton == 1) {
			yield return StartCoroutine(tabpanel_gameresult_friendnotify_twitter(pl, mt, rec));
			AppGoogleAnalytics.SendEvent("実績", "Twitter", mt.id, pl.level);
			GameTimeStatisticsManager.CommitTimeStamp();
			SaveData.Save();
		}
	}

	private IEnumerator tabpanel_gameresult_friendnotify_twitter(Player pl, MasterTrophy mt, AchievementRecord rec) {
		AppTwitter at = AppTwitter.GetObjectInScene();
		if (at == null) {
			yield break;
		}
		
		// Each of the four parameters comes from a text key suffixed with the sub-market number,
		// or is an empty string when that key is missing. They fill {0}..{3} of the achievement's
		// tweet template.
		string kp0 = string.Format("AC_TWITTER_PARAM0_{0}", (int)App.subMarketType);
		string kp1 = string.Format("AC_TWITTER_PARAM1_{0}", (int)App.subMarketType);
		string kp2 = string.Format("AC_TWITTER_PARAM2_{0}", (int)App.subMarketType);
		string kp3 = string.Format("AC_TWITTER_PARAM3_{0}", (int)App.subMarketType);
		if (Text.IsKey(kp0)) {
			kp0 = Text.Get(kp0);
		} else {
			kp0 = string.Empty;
		}
		if (Text.IsKey(kp1)) {
			kp1 = Text.Get(kp1);
		} else {
			kp1 = string.Empty;
		}
		if (Text.IsKey(kp2)) {
			kp2 = Text.Get(kp2);
		} else {
			kp2 = string.Empty;
		}
		if (Text.IsKey(kp3)) {
			kp3 = Text.Get(kp3);
		} else {
			kp3 = string.Empty;
		}
		
		string msg = string.Format(Text.Get(mt.twitter), kp0, kp1, kp2, kp3);
		
		at.PostTweet(msg);
		while (!at.isDone) {
			yield return null;
		}
		// Error and cancel both return before rec.twitter is set, so only a successful tweet marks
		// the record. The bonus is paid only when MenuEtcetera.IsAchievementSNSBonus accepts the
		// achievement at that moment.
		if (at.result == AppTwitter.Result.Error) {
			genericDialog.Open(dialog_ok, string.Format("{0}\n{1}", Text.Get("ACHIEVEMENT_TWITTER_FAIL"), at.resultMessage));
			while (genericDialog.isOpen) {
				yield return null;
			}
			yield break;
		}
		if (at.result == AppTwitter.Result.Cancel) {
			yield break;
		}
		
		genericDialog.Open(dialog_ok, Text.Get("ACHIEVEMENT_TWITTER_SUCCESS_TWEET"));
		while (genericDialog.isOpen) {
			yield return null;
		}
		
		if (MenuEtcetera.IsAchievementSNSBonus(mt.id)) {
			pl.IncreaseMoney(0, App.HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_TWITTER);
			GameStatusText.ChildsRefresh(pnCommon.gameObject);
		}
		
		rec.twitter = true;
	}

	private IEnumerator tabpanel_gameresult_friendnotify_facebook(Player pl, MasterTrophy mt, AchievementRecord rec) {
		AppFacebook at = AppFacebook.GetObjectInScene();
		if (at == null) {
			yield break;
		}
		
		// Offers one login attempt. If the player is still logged out afterwards, the share is
		// dropped without a message.
		if (!at.IsLogin()) {
			yield return StartCoroutine(relogin_facebook());
			if (!at.IsLogin()) {
				yield break;
			}
		}
		
		string kp0 = string.Format("AC_FACEBOOK_PARAM0_{0}", (int)App.subMarketType);
		string kp1 = string.Format("AC_FACEBOOK_PARAM1_{0}", (int)App.subMarketType);
		string kp2 = string.Format("AC_FACEBOOK_PARAM2_{0}", (int)App.subMarketType);
		string kp3 = string.Format("AC_FACEBOOK_PARAM3_{0}", (int)App.subMarketType);
		if (Text.IsKey(kp0)) {
			kp0 = Text.Get(kp0);
		} else {
			kp0 = string.Empty;
		}
		if (Text.IsKey(kp1)) {
			kp1 = Text.Get(kp1);
		} else {
			kp1 = string.Empty;
		}
		if (Text.IsKey(kp2)) {
			kp2 = Text.Get(kp2);
		} else {
			kp2 = string.Empty;
		}
		if (Text.IsKey(kp3)) {
			kp3 = Text.Get(kp3);
		} else {
			kp3 = string.Empty;
		}
		
		string msg = string.Format(Text.Get(mt.facebook), kp0, kp1, kp2, kp3);
		
		at.PublishMessage(msg,
			Text.Get("URL_FACEBOOK_SITE"),
			Text.Get("FACEBOOK_SITE_TITLE"),
			Text.Get("URL_FACEBOOK_ICON"),
			Text.Get("FACEBOOK_CAPTION"));

		while (!at.isDone) {
			yield return null;
		}
		if (at.result == AppFacebook.Result.Error) {
			genericDialog.Open(dialog_ok, string.Format("{0}\n{1}", Text.Get("ACHIEVEMENT_FACEBOOK_FAIL"), at.resultMessage));
			while (genericDialog.isOpen) {
				yield return null;
			}
			
			// After a failed post the session is logged out, so the next share goes through
			// relogin_facebook again.
			at.Logout();
			yield return null;
			yield break;
		}
		if (at.result == AppFacebook.Result.Cancel) {
			yield break;
		}
		
		genericDialog.Open(dialog_ok, Text.Get("ACHIEVEMENT_FACEBOOK_SUCCESS"));
		while (genericDialog.isOpen) {
			yield return null;
		}
		
		if (MenuEtcetera.IsAchievementSNSBonus(mt.id)) {
			pl.IncreaseMoney(0, App.HARDCURRENCY_INCREASE_ACHIEVEMENTNOTIFY_FACEBOOK);
			GameStatusText.ChildsRefresh(pnCommon.gameObject);
		}
		
		// Set only after a successful post, after any bonus has been paid.
		rec.facebook = true;
	}

	/// <summary>
	/// rec.uploadSocialPlatform is set only when the SDK reports success. That lets
	/// socialplatform_achievementunlock_unsend send the rest again later.
	/// </summary>
	private void socialplatform_achievementunlock(MasterTrophy mt, AchievementRecord rec) {
		SocialPlatformSDKBridge social = SocialPlatformSDKBridge.GetObjectInScene();
		if (social == null) {
			return;
		}
		if (social.SendAchievementUnlock(mt)) {
			rec.uploadSocialPlatform = true;
		}
	}

	/// <summary>
	/// Sends again every completed achievement whose platform upload flag is still false; records
	/// without a master entry are skipped.
	/// </summary>
	private void socialplatform_achievementunlock_unsend() {
		AchievementRecord[] achirec = App.unlock.AchievementRecord;
		if (achirec == null) {
			return;
		}
		
		for (int ix = 0; ix < achirec.Length; ix++) {
			if (achirec[ix].complete && !achirec[ix].uploadSocialPlatform) {
				MasterTrophy mt = MasterTrophy.Get(achirec[ix].id);
				if (mt != null) {
					socialplatform_achievementunlock(mt, achirec[ix]);
				}
			}
		}
	}
}
