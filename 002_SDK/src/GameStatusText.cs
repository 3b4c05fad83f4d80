/*
 * Picks one value from the current player, the game session, master tables or app statistics
 * according to mode, formats it, and writes it into the SpriteText on the same object. Start
 * records the text's unscaled character size and refreshes once. When RefreshPeriod is positive,
 * Start also starts a coroutine that rewrites the text every period; OnDisable stops that
 * coroutine and OnEnable restarts it once Start has run. Refresh resets to the recorded size
 * before measuring and shrinks single-line text to fit maxWidth. text_refresh returns null to
 * leave the current text in place and string.Empty to blank it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteText))]
[AddComponentMenu("LKComponent/SpriteText(with GameStatusText)")]
public class GameStatusText : MonoBehaviour
{
	/// <summary>
	/// Each mode names the value text_refresh produces; modes with no case there, such as
	/// Achievement_Title, yield null and leave the text unchanged.
	/// </summary>
	public enum Mode{
		None			=0,
		Player_Level,
		Player_Exp,
		Player_NextLevelExp,
		Player_RequireNextLevelExp,		
		Player_SoftCurrency,
		Player_HardCurrency,
		Player_Energy,
		Player_EnergyMaxSet,
		Player_EnergyRechargeTime,
		Upgrade_Upgrade_Description,
		Upgrade_Archer_Name,
		Upgrade_Archer_Level,
		Upgrade_Archer_RequireNextLevelCost,
		Upgrade_Skill_Name,
		Upgrade_Skill_Level,
		Upgrade_Skill_RequireNextLevelCost,
		StageSelect_SelectedStage,
		StageSelect_RequireEnergy,
		StageSelect_Score,
		StageSelect_ResultStageBonus,
		Shop_Title,
		Shop_RealPrice,
		LoginBonus_Item,
		LoginBonus_Message,
		Achievement_Title,
		Help_Title,
		GameScene_Stage,
		GameScene_GetSoftCurrency,
		GameScene_HP,
		GameScene_HPMAX,
		GameScene_MP,
		GameScene_MPMAX,
		GameScene_SoftCurrency,
		GameResult_Score,
		GameResult_HPPer,
		GameResult_BossScore,
		GameResult_DefeatUnit,
		GameResult_BonusSoftCurrency,
		GameResult_BonusHardCurrency,
		GameResult_ExpPerTotal,
		GameResult_Title,
		Shop_EnergyChargePrice,
		GameScene_HardCurrency,
		GameScene_RequreSkillMP,
		Upgrade_Skill_RequirePlayerLevel,
		TodayTotalScore,
		ConsumerID,
		Shop_ExpChargePrice,
		Shop_ExpChargeTitle,
		GameResult_ScaleSoftCurrency,
		Set_CharacterChargePrice,
		Status_SkillRecoveryScale,
		Status_MPRecoveryScale,
	};

	public GameStatusText.Mode mode;
	/// <summary>
	/// Mode-specific number: shop position, login bonus day, skill deck slot or help title index,
	/// or 0 to hide a locked skill's level in Upgrade_Skill_Level.
	/// </summary>
	public int value;
	/// <summary>
	/// Mode-specific string: a text key used as a format template, an archer or skill upgrade id,
	/// or an item id.
	/// </summary>
	public string data;
	private bool isInitialize;
	/// <summary>
	/// Character size before any fit-to-width shrink; 0 until it is first read from the SpriteText.
	/// </summary>
	private float initial_fontsize;

	/// <summary>
	/// Seconds between automatic rewrites; zero or negative means no coroutine, and setting it
	/// non-positive while the coroutine runs ends its loop.
	/// </summary>
	public float RefreshPeriod = -1.0f;

	void Start()
	{
		SpriteText ST=gameObject.GetComponent<SpriteText>();
		// An earlier Refresh, e.g. through ChildsRefresh, may already have recorded the size;
		// reading it again here could capture a shrunk size.
		if (initial_fontsize <= 0.0f) {
			initial_fontsize = ST.characterSize;
		}

		if (RefreshPeriod > 0.0f) {
			StartCoroutine(auto_refresh());
		}

		// Refresh runs from OnEnable only after Start has recorded the font size, so the first
		// enable before Start is skipped and Start refreshes instead.
		isInitialize = true;
		Refresh();
	}

	/// <summary>
	/// Counts down by frame time and carries the overshoot into the next period, e.g. with period
	/// 1.0 and 0.3 s frames t runs 0.7, 0.4, 0.1, -0.2, refreshes, then becomes 0.8. Text set here
	/// bypasses the width fit done in Refresh.
	/// </summary>
	IEnumerator auto_refresh()
	{
		float t = RefreshPeriod;
		SpriteText st = gameObject.GetComponent<SpriteText>();
		if (st == null) {
			yield break;
		}
		while (RefreshPeriod > 0.0f) {
			yield return null;

			t -= Time.deltaTime;
			if (t < 0.0f) {
				string s = text_refresh();
				if (s != null) {
					st.Text = s;
				}
				t += RefreshPeriod;
			}
		}
	}
	
	/// <summary>
	/// Restarts the periodic coroutine that OnDisable stopped, so a re-enabled label keeps
	/// updating.
	/// </summary>
	public void OnEnable()
	{
		if(isInitialize){
			Refresh();
			if (RefreshPeriod > 0.0f) {
				StartCoroutine(auto_refresh());
			}
		}
	}

	public void OnDisable()
	{
		StopAllCoroutines();
	}

	public void Refresh()
	{
		string txt = text_refresh();
		if (txt != null) {
			SpriteText st = gameObject.GetComponent<SpriteText>();
			if (st != null) {
				if (initial_fontsize <= 0.0f) {
					initial_fontsize = st.characterSize;
				}
				// Restores the unscaled size first so the width is measured at full size; without
				// this each refresh would shrink an already shrunk size further.
				st.SetCharacterSize(initial_fontsize);
				float txtwidth = st.GetWidth(txt);
				// Single-line text wider than maxWidth is shrunk by maxWidth/width, e.g. 200/250
				// gives 0.8 of the initial size; shorter text gets the initial size back.
				if (!st.multiline && st.maxWidth>0 && st.maxWidth < txtwidth) {
					float ScaleRatio = st.maxWidth / txtwidth;
					st.SetCharacterSize(initial_fontsize * ScaleRatio);
				}
				st.Text = txt;
			}
		}
	}

	string text_refresh()
	{
		// Either source can be null; cases that read p or gs check them and otherwise leave str
		// null.
		Player p=App.currentPlayer;
		GameSession gs=App.gameSession;
		string str = null;
	
		Upgrade u = null;
		switch(mode)
		{
		case Mode.Player_Level:
			if(p!=null){
				// With no data the bare number is shown; otherwise data is a text key whose
				// template receives the level as {0}.
				if(String.IsNullOrEmpty(data)){
					str = p.level.ToString();
				}
				else{
					str = String.Format(Text.Get(data),p.level);
				}
			}
			break;
		case Mode.Player_Exp:
			if(p!=null){
				if(String.IsNullOrEmpty(data)){
					str = p.exp.ToString();		
				}
				else{
					str = String.Format(Text.Get(data),p.exp);
				}
			}
			break;
		case Mode.Player_NextLevelExp:
			if(p!=null){
				// A negative threshold blanks the label instead of showing a number.
				long levelExp=MasterPlayerLevelUp.GetLevelExp(p.level);
				if(0<=levelExp){
					if(String.IsNullOrEmpty(data)){
						str = levelExp.ToString();		
					}
					else{
						str = String.Format(Text.Get(data),levelExp);
					}
				}
				else
				{
					str=string.Empty;
				}

			}
			break;
		case Mode.Player_RequireNextLevelExp:
			if(p!=null){
				// Remaining exp is the next level's threshold minus current exp; the plain branch
				// clamps a surplus, e.g. threshold 500 with 520 exp shows 0.
				long levelExp=MasterPlayerLevelUp.GetLevelExp(p.level+1);
				if(0<=levelExp){
					if(String.IsNullOrEmpty(data)){
						levelExp-=p.exp;
						if(levelExp<0){
							levelExp=0;
						}
						str = levelExp.ToString();		
					}
					else{
						str = String.Format(Text.Get(data),(levelExp-p.exp));
					}
				}
				else
				{
					str=string.Empty;
				}
			}
			break;
		case Mode.Player_SoftCurrency:
			if(p!=null){
				// Only the displayed number is capped at SOFTCURRENCY_VIEW_MAX; the stored amount
				// is not changed.
				int view	=p.money.softCurrency;
				if(App.SOFTCURRENCY_VIEW_MAX<=view){
					view	=App.SOFTCURRENCY_VIEW_MAX;
				}
				str = view.ToString();
			}
			break;
		case Mode.Player_HardCurrency:
			if(p!=null){
				int view	=p.money.hardCurrency;
				if(App.HARDCURRENCY_VIEW_MAX<=view){
					view	=App.HARDCURRENCY_VIEW_MAX;
				}
				str = view.ToString();
			}
			break;
		case Mode.Player_Energy:
			if(p!=null){
				str = p.energyRecoverying.ToString();
			}
			break;
		case Mode.Player_EnergyMaxSet:
			if(p!=null){
				str = string.Format("{0}/{1}",p.energyRecoverying,p.energyMax);
			}
			break;
		case Mode.Player_EnergyRechargeTime:
			if(p!=null){
				int secs;
				p.RecoveryEnergy(System.DateTime.UtcNow,false,out secs);
				if(secs<0){
					str=string.Empty;
				}
				else{
					// Shows minutes and seconds within the hour, e.g. 3725 s gives 02:05; whole
					// hours are dropped.
					str = string.Format("{0:d2}:{1:d2}",(secs%3600)/60,secs%60);
				}
			}						
			break;
					
		case Mode.Upgrade_Archer_Name:
			if(p!=null){
				// ArcherUpgradeID and ArcherNeme are parallel arrays; the name key is taken at the
				// index where data matches, and no match leaves str null.
				for(int cnt=0;cnt<MiscSettings.ArcherUpgradeID.Length;cnt++)
				{
					if(MiscSettings.ArcherUpgradeID[cnt]==data){
						str=Text.Get(MiscSettings.ArcherNeme[cnt]);
						break;
					}
				}
			}						
			break;
		case Mode.Upgrade_Archer_Level:
			if(p!=null){
				u = p.UpgradeArcher(data);
				if(u==null){
					break;
				}
				str = 	string.Format(Text.Get("MENU_TXTUPGARCHER_LEVEL"),u.level.ToString());
			}
			break;
		case Mode.Upgrade_Archer_RequireNextLevelCost:
			if(p!=null){
				u = p.UpgradeArcher(data);
				if(u==null){
					break;
				}
				// At exactly max level a fixed max-cost text is shown; below it the cost is the
				// next level's expRequire, e.g. level 3 reads parameter 4.
				int maxLv=MasterArcherLevelUp.GetMaxLevel(u.id);
				if(maxLv==u.level){
					str=Text.Get("UPGRADE_LEVELMAX_COST");
				}

				else if(u.level< MasterArcherLevelUp.GetMaxLevel(u.id)){
					MasterArcherLevelUp master=MasterArcherLevelUp.Get(u.id);
					MasterArcherLevelUp.Parameter par=master.Get(u.level+1);
					if(par != null)
					{
						str = par.expRequire.ToString();
					}
				}
			}
			break;
		case Mode.Upgrade_Skill_Name:
			if(p!=null){
				MasterSkill masSkl=MasterSkill.Get(data);
				if(masSkl==null){
					break;
				}
				str=Text.Get(masSkl.name);
			}
			break;
		case Mode.Upgrade_Skill_Level:
			if(p!=null){
				u = p.UpgradeSkill(data);
				if(u==null){
					str=string.Empty;
					break;
				}
				str = 	string.Format(Text.Get("MENU_TXTUPGSKILL_LEVEL"),u.level.ToString());

				// With value 0 the level text is hidden while the player's level is below the
				// unlock level of the skill's current level parameter.
				if(value==0){
					u = p.UpgradeSkill(data);
					if(u==null){
						break;
					}
					MasterSkillLevelUp skilUpMaster=MasterSkillLevelUp.Get(u.id);
					if(skilUpMaster==null){
						break;
					}
					//初期値	
					bool blockf=true;
					MasterSkillLevelUp.Parameter	condition=skilUpMaster.Get(u.level);
					if(condition==null){
						break;
					}
					if(p.level>=condition.unlockLevel){
						blockf=false;
					}
					//有効化状態ではない
					if(blockf){
					//以下表示していない条件
					str=string.Empty;
					}
				}	
				}

			break;
		case Mode.Upgrade_Skill_RequirePlayerLevel:
			if(p!=null){
				// Starts blank so an unlocked or missing skill clears the label instead of keeping
				// old text.
				str=string.Empty;
				//初期値	
				u = p.UpgradeSkill(data);
				if(u==null){
					break;
				}
				u = p.UpgradeSkill(data);
				if(u==null){
					break;
				}
				MasterSkillLevelUp skilUpMaster=MasterSkillLevelUp.Get(u.id);
				if(skilUpMaster==null){
					break;
				}
				//初期値
				bool blockf=true;
				// The requirement shown is the unlockLevel of the current level's parameter, the
				// same check Upgrade_Skill_Level uses.
				MasterSkillLevelUp.Parameter	condition=skilUpMaster.Get(u.level);
				if(condition==null){
					break;
				}
				//プレイヤーレベルが解放条件を満たしている。
				if(p.level>=condition.unlockLevel){
					blockf=false;
				}
				if(blockf){
					//初期値の場合は値を取得し、解放条件を表示させる。
					str=string.Format(Text.Get("MENU_TXTUPGSKILL_REQUIRE_PLLEVEL"),condition.unlockLevel.ToString());
				}
			}
			break;

		case Mode.Upgrade_Skill_RequireNextLevelCost:
			if(p!=null){
				u = p.UpgradeSkill(data);
				if(u==null){
					break;
				}
				// Same rule as the archer cost: max level shows the max-cost text, lower levels
				// read parameter level+1.
				int maxLv=MasterSkillLevelUp.GetMaxLevel(u.id);
				if(maxLv==u.level){
					str=Text.Get("UPGRADE_LEVELMAX_COST");
				}
				else if(u.level< MasterSkillLevelUp.GetMaxLevel(u.id)){
					MasterSkillLevelUp master=MasterSkillLevelUp.Get(u.id);
					MasterSkillLevelUp.Parameter par=master.Get(u.level+1);
					if(par != null)
					{
						str = par.expRequire.ToString();
					}
				}
			}
			break;
		case Mode.StageSelect_SelectedStage:
			if(gs!=null){
				str = string.Format(Text.Get("STAGE_LABEL_STAGE"),gs.SelectedStage);
			}
			break;
		case Mode.StageSelect_RequireEnergy:
			if(gs!=null){
				str = string.Format(Text.Get("STAGE_LABEL_REQUIREENERGY"),gs.CalculateRequireEnergy());
			}
			break;
		case Mode.StageSelect_Score:
			// SelectedStage is 1-based: stage 1 reads stageRecord[0].
			if(p!=null && gs!=null){
				//ステージ解放フラグを最初に調べて、flagが0ならロック中の文章を挿入する。
				int flag = p.stageRecord[gs.SelectedStage - 1].clearFlag;
				if (flag == 0) {
					//ロック中文章を追加
					str = Text.Get("STAGE_LABEL_SCORE_LOCK");
				}else{
					//解放されているならいつもの文章を表示
					str = string.Format(Text.Get("STAGE_LABEL_SCORE"), p.stageRecord[gs.SelectedStage - 1].score);
				}
			}
			break;
		case Mode.StageSelect_ResultStageBonus:
			if(p!=null && gs!=null){
				// clearFlag 0 is locked, 1 normal clear and 2 perfect clear; any other value
				// leaves str null.
				int flag = p.stageRecord[gs.SelectedStage - 1].clearFlag;
				if (flag == 0) {
					//ロック中文章
					str=Text.Get("STAGE_LABEL_KOBAN_LOCK");
				}else if (flag == 1) {
					//ノーマルクリアの文章
					str=string.Format(Text.Get("STAGE_LABEL_KOBAN"), 1);
				}else if (flag == 2) {
					//パーフェクトクリアの文章
					str=Text.Get("STAGE_LABEL_COMPLETE");
				}
			}
			break;
		case Mode.Shop_Title:
		{
			// value is the shop slot; an active campaign switches to the campaign description.
			int shopPosition=value;
			MasterCurrencyShop master=MasterCurrencyShop.GetFromShopPositon(shopPosition);
			if(master==null){break;}
			if(MenuEtcetera.IsCurrencyShopCampaign(master)){
				str=Text.Get(master.campaign_description);
			}
			else{
				str=Text.Get(master.description);
			}
		break;
		}
		case  Mode.Shop_RealPrice:
			int shopPosition2=value;
			MasterCurrencyShop master2=MasterCurrencyShop.GetFromShopPositon(shopPosition2);
			if(master2==null){break;}
			MasterPurchase master3;
			// The purchase entry, and so the price, follows the same campaign test as Shop_Title,
			// so title and price switch together.
			if(MenuEtcetera.IsCurrencyShopCampaign(master2)){
				master3=MasterPurchase.Get(master2.campaign_purchase_id);
			}
			else{
				master3=MasterPurchase.Get(master2.purchase_id);
			}
			if(master3==null){break;}
			str=string.Format(Text.Get("SHOP_CURRENCY_PRICE"),master3.sku_viewPrice);
			break;
			
		case Mode.Shop_EnergyChargePrice:
			//FCはハードカレンシー
			MasterItem fcMaster=MasterItem.Get(App.GAME_ENERGYFULLCHARGE_SERVERNOTIFY_ITEMID);
			if(fcMaster!=null){
				if(0<fcMaster.price.hardCurrency){
					str=App.GAME_ENERGYCHARGE_HARDCURRENCY_COST.ToString();
				}
				else if(0<fcMaster.price.softCurrency){
					str=App.GAME_ENERGYCHARGE_HARDCURRENCY_COST.ToString();
				}
			}
			break;

		case  Mode.Shop_ExpChargePrice:
			MasterItem ecMaster=MasterItem.Get(App.GAME_EXPCHARGE_ITEMID);
			if(ecMaster!=null){
				// The hard currency price wins when positive; if neither price is positive str
				// stays null.
				if(0<ecMaster.price.hardCurrency){
					str=ecMaster.price.hardCurrency.ToString();
				}
				else if(0<ecMaster.price.softCurrency){
					str=ecMaster.price.softCurrency.ToString();
				}
			}
			break;

		case Mode.Shop_ExpChargeTitle:
			MasterItem etMaster=MasterItem.Get(App.GAME_EXPCHARGE_ITEMID);
			if(etMaster!=null){
				if(etMaster.name!=null){
					str=Text.Get(etMaster.name);
				}
			}
			break;

		case  Mode.LoginBonus_Item:
			// value is the bonus day, and only the first itemProb entry is named.
			MasterLoginBonus master4=MasterLoginBonus.Get(value);
			if(master4==null){break;}
			//ログインボーナスを取得したとき用なので、比率などによる期間ボーナスは無し
			MasterItem master5=MasterItem.Get(master4.itemProb[0].item_id);
			if(master5==null){break;}
			str=Text.Get(master5.name);
		break;

		case Mode.LoginBonus_Message:
			if(p!=null){
				int chain=MenuEtcetera.CalculateLoginBonusChainDay(p);
				// A chain below 1 leaves str null.
				if(chain<1){break;}

				//連日記録がボーナスの日数より上
				chain=(chain-1)%MasterLoginBonus.MaxDay+1;


				// chain was wrapped into 1..MaxDay, e.g. with MaxDay 7 a 9-day chain gives
				// (9-1)%7+1 = 2 and a 7-day chain gives 7.
				MasterLoginBonus master6=MasterLoginBonus.Get(chain);
				if(master6==null){break;}
				// The {1} argument is special_power truncated to int times the first entry's
				// count, e.g. 2.5 and 3 give 6.
				MasterItem master7=MasterItem.Get(master6.itemProb[0].item_id);
				if(master7==null){break;}
				//名称、数、説明の３つが語尾で変換。
				str=string.Format(
					Text.Get(data),
					Text.Get(master7.name),
					(int)master7.special_power*master6.itemProb[0].count,
					Text.Get(master7.description));
			}
			break;
		case Mode.GameScene_Stage:
			if(gs!=null){
				str=gs.SelectedStage.ToString();
			}
			break;
		case Mode.GameScene_GetSoftCurrency:
			if(gs!=null){
				str=gs.statistics.currency.softCurrency.ToString();
			}
			break;
		case Mode.GameScene_HP:
			if(gs!=null){
				// The cast drops any fraction, e.g. 12.9 shows 12.
				str=((int)(gs.hp)).ToString();
			}
			break;
		case Mode.GameScene_HPMAX:
			if(gs!=null){
				str=((int)(gs.hpMax)).ToString();
			}
			break;
		case Mode.GameScene_MP:
			if(gs!=null){
				str=((int)(gs.mp)).ToString();
			}
			break;
		case Mode.GameScene_MPMAX:
			if(gs!=null){
				str=((int)(gs.mpMax)).ToString();
			}
			break;
		case Mode.GameScene_SoftCurrency:
			if(p!=null && gs!=null){
				// The shown total is the stored amount plus what this session has earned, capped
				// first at the storage limit and then at the display limit.
				int view	=p.money.softCurrency+gs.statistics.currency.softCurrency;
				if(App.SOFTCURRENCY_MAX<=view){
					view	=App.SOFTCURRENCY_MAX;
				}
				if(App.SOFTCURRENCY_VIEW_MAX<=view){
					view	=App.SOFTCURRENCY_VIEW_MAX;
				}
				str=view.ToString();
			}
			break;
		case Mode.GameScene_HardCurrency:
			if(p!=null && gs!=null){
				int view	=p.money.hardCurrency+gs.statistics.currency.hardCurrency;
				if(App.HARDCURRENCY_MAX<=view){
					view	=App.HARDCURRENCY_MAX;
				}
				if(App.HARDCURRENCY_VIEW_MAX<=view){
					view	=App.HARDCURRENCY_VIEW_MAX;
				}
				str=view.ToString();
			}
			break;
		case Mode.GameScene_RequreSkillMP:
			if(gs!=null){
				// value is the deck slot; an empty slot or a slot without skill_id blanks the
				// label.
				if(gs.skillDeck[value]==null){
					str=string.Empty;
					break;
				}
				if(gs.skillDeck[value].skill_id==null){
					str=string.Empty;
					break;
				}
				str=gs.skillDeck[value].mpRequire.ToString();
			}
			break;
		case Mode.GameResult_Score:
			if(gs!=null){
				str=gs.score.ToString();
			}
			break;
		case Mode.GameResult_HPPer:
			if(gs!=null){
				// Percentage of remaining HP, truncated toward zero.
				str=string.Format(Text.Get("GAMERESULT_HPPER"),(int)((gs.hp/gs.hpMax)*100));
			}
			break;
		case Mode.GameResult_BossScore:
			if(gs!=null){
				// Boss score is stage times STAGE_BOSSSCORE_BASE once any boss is defeated, e.g.
				// stage 3 with a base of 500 shows 1500.
				if(0<gs.statistics.defeatBoss){
					str=(gs.SelectedStage*App.STAGE_BOSSSCORE_BASE).ToString();
				}
				else{
					str="0";
				}
			}
			break;
		case Mode.GameResult_DefeatUnit:
			if(gs!=null){
				str=gs.statistics.defeatUnit.ToString();
			}
			break;
		case Mode.GameResult_BonusSoftCurrency:
			if(gs!=null){
				str=gs.statistics.currency.softCurrency.ToString();
			}
			break;
		case Mode.GameResult_BonusHardCurrency:
			if(gs!=null){
				str=gs.statistics.currency.hardCurrency.ToString();
			}
			break;
		case Mode.GameResult_ExpPerTotal:
			if(gs!=null){
			}
			break;
		case Mode.GameResult_Title:
			if(gs!=null){
				// Statuses other than Result and GameOver leave str null.
				if(gs.sessionStatus==GameSession.SessionStatus.Result){
					str=Text.Get("GAMERESULT_STAGECLEAR");
				}else if(gs.sessionStatus==GameSession.SessionStatus.GameOver){
					str=Text.Get("GAMERESULT_GAMEOVER");
				}
			}
			break;
		case Mode.Help_Title:
			// The key is built from value, e.g. 3 reads HELP_TITLE_3.
			str=Text.Get(string.Format("HELP_TITLE_{0}",value));	
			break;
			
		case Mode.TodayTotalScore:
			if(App.statistics!=null){
				//日付けが変わっていたら、本日のスコアをクリアしリセットする
				App.statistics.UpdateTodayTotalScoreDate();
				str = String.Format(Text.Get("MENU_TODAYSCORE"),App.statistics.todayTotalScore.ToString());	
			}
			break;
			
		case Mode.ConsumerID:
			if(App.loginPlayer!=null){
				//日付けが変わっていたら、本日のスコアをクリアリセットする
				App.statistics.UpdateTodayTotalScoreDate();
				str = String.Format(Text.Get("OPTION_CONSUMERID"),App.loginPlayer.sequence_id);	
			}
			break;
		case Mode.GameResult_ScaleSoftCurrency:
			if(gs!=null){
				// data is the template key, and the session's archer soft-currency modifier fills
				// {0}.
				str = String.Format(Text.Get(data),gs.archerModSoftCurrency);
			}
			break;
			
		case Mode.Set_CharacterChargePrice:
			// A character for which IsCharacterLock is true shows its price, hard currency if
			// positive and soft otherwise; any other character blanks the label.
			if(MenuEtcetera.IsCharacterLock(data)){
				MasterItem cMaster=MasterItem.Get(data);
				if(cMaster==null){
					break;
				}
				if(0<cMaster.price.hardCurrency){
					str=cMaster.price.hardCurrency.ToString();
				}
				else{
					str=cMaster.price.softCurrency.ToString();
				}
			}
			else{
				str=string.Empty;
			}
			break;

		case  Mode.Status_SkillRecoveryScale:
			if(gs!=null){
				// One decimal place after an x, e.g. 2 shows x2.0.
				str = string.Format("x{0:f1}",gs.archerModSkillRecoveryView);
			}
			break;

		case Mode.Status_MPRecoveryScale:
			if(gs!=null){
				str = string.Format("x{0:f1}",gs.archerModMPRecovery);
			}
			break;
		}
		return str;
	}
	
	/// <summary>
	/// Also reaches active children that have not run Start yet; their initial size is then
	/// taken from the current size.
	/// </summary>
	public static void ChildsRefresh(GameObject go){
		GameStatusText[] gst=go.GetComponentsInChildren<GameStatusText>();
		if(gst==null){
			return;
		}
		for(int cnt=0;cnt<gst.Length;cnt++){
			gst[cnt].Refresh();
		}
	}
}
