using UnityEngine;
using System;

/// <summary>
/// カテゴリに分類されない雑多な処理をひっくるめとくメソッド。
/// アプリ全体から使いたいような雑処理用？
/// 既存のツールにstaticメソッドが多いのでそういう形になっている。
/// </summary>
public static class MenuEtcetera {
	public enum LoginBonusStatus {
		None = 0,
		BeginDay,
		GetBonus,
		
	}
	
	/// <summary>
	/// ログインボーナス用スタンプの日付を更新する
	/// 引数には、stamp更新判定を行うPlayer情報と、現在日時を渡す
	/// </summary>
	public static LoginBonusStatus UpdateStampDate(Player pl, System.DateTime nowtime) {
		// 日本時間で日付計算が必要なので、計算していく
		// ・JST(日本時間)の、HH::mm::ss == 0:0:0を持つ、プレイヤー最終ログイン日を計算する
		// nowtimeをJSTに変換
		DateTime nJST = new DateTimeOffset(nowtime, TimeSpan.Zero).ToOffset(App.timezone).DateTime;
		// pl.lastStampDateをJSTに変換
		DateTime pJST = new DateTimeOffset(pl.lastStampDate, TimeSpan.Zero).ToOffset(App.timezone).DateTime;
		// pJSTをHH::mm::ss==0::0::0に変換
		DateTime pJST0 = new DateTimeOffset(pJST.Year, pJST.Month, pJST.Day, 0, 0, 0, TimeSpan.Zero).DateTime;
		// 日数の差を調べる
		TimeSpan timeSpan = nJST - pJST0;
		// 判定
		if(timeSpan.Days == 0) {
			// 何もしない
			return LoginBonusStatus.None;
		}
		// A clock set back before the last stamp leaves the streak and stamp untouched.
		if(timeSpan.Days < 0) {
			// 何もしない
			return LoginBonusStatus.None;
		}
		// Missing one or more days restarts the streak, e.g. last stamp on day 3, now day 5: begin
		// and last both become now.
		if(timeSpan.Days >= 2) {
			// 連続ログイン記録をリセットする
			// 初日になるので
			pl.beginStampDate = nowtime;
			// 最終ログインをリセット
			pl.lastStampDate = nowtime;
			// プレゼントはウインドウ上で表示させなくていけないので
			// 初日のを表示させる場合は「ログインボーナス：初日」をshowDayIndexに
			// 入れることにする。
			
			return LoginBonusStatus.BeginDay;
		}
		// Exactly the next calendar day extends the streak; only lastStampDate moves, so
		// beginStampDate keeps the first day.
		if(timeSpan.Days == 1) {
			// 最終ログインだけ更新
			pl.lastStampDate = nowtime;
			
			// プレゼントはウインドウ上で表示させなくていけないので
			// 2日目以降のを表示させる場合は、
			// beginStampDate - lastStampDateから計算して、showDayIndexにいれなくてはいけない
			
			return LoginBonusStatus.GetBonus;
		}
		
		return LoginBonusStatus.None;
	}
	
	/// <summary>
	/// ログインボーナスチェインの日数を計算する。
	/// playerの最終ログインと、最後のスタンプ日から計算。(beginStampDate - lastStampDate)
	/// </summary>
	/// <param name='pl'>
	/// Player現在値
	/// </param>
	public static int CalculateLoginBonusChainDay(Player pl) {
		// Streak length in calendar days, counting both ends: begin day 3, last day 5 gives 3.
		// Returns 0 if last lies before begin.
		int dayIndex = 0;
		// JST時間に変換、
		DateTime jstBegin = new DateTimeOffset(pl.beginStampDate, TimeSpan.Zero).ToOffset(App.timezone).DateTime;
		DateTime jstLast = new DateTimeOffset(pl.lastStampDate, TimeSpan.Zero).ToOffset(App.timezone).DateTime;
		// HHMMSS == 000000に変換する
		DateTime jstHHMMSSbegin = new DateTime(jstBegin.Year, jstBegin.Month, jstBegin.Day, 0, 0, 0,
		                                   DateTimeKind.Utc);
		DateTime jstHHMMSSlast = new DateTime(jstLast.Year, jstLast.Month, jstLast.Day, 0, 0, 0,
		                                      DateTimeKind.Utc);
		// この二つの日付の差が、連続日数になる
		TimeSpan ts = jstHHMMSSlast - jstHHMMSSbegin;
		
		if(ts.Days >= 0) {
			dayIndex = ts.Days + 1;
		}
		return dayIndex;
	}
	
	/// <summary>
	/// CurrencyShopが期間内にあるか調べる 
	/// </summary>
	/// <param name='mcs'>
	/// Mcs.
	/// </param>
	public static bool IsCurrencyShopCampaign(MasterCurrencyShop mcs) {
		// Compared in UTC, so the access period must be held in UTC.
		return mcs.access.Contains(DateTime.UtcNow);
	}
	
	/// <summary>
	/// 達成報酬SNSボーナスが受け取り可能な状態にしておく
	/// </summary>
	/// <returns>
	/// The achievement bonus.
	/// </returns>
	/// <param name='trophy_id'>
	/// 
	/// </param>
	public static bool IsAchievementSNSBonus(string trophy_id) {
		AchievementRecord rec = App.unlock.GetAchievementRecord(trophy_id);
		if(rec == null) {
			return false;
		}
		
		// 達成していない場合はfalse
		if(!rec.complete) {
			return false;
		}
		// シェアだけである場合（SNSボーナスの報酬が0の場合も含む）は
		// 不可能にする。
		if(!rec.twitter && !rec.facebook) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Skillをlockしているかどうか判定する
	/// </summary>
	/// <returns>
	/// <c>true</c> if is skill lock the specified skillid; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='skillid'>
	/// </param>
	public static bool IsSkillLock(string skillid) {
		// Locked when the skill is not owned, unknown to the master data, has no entry for its
		// current level, or the player level is below that entry's unlockLevel.
		Player pl = App.currentPlayer;
		Upgrade up = pl.UpgradeSkill(skillid);
		if(up == null) {
			// 持ってなくて、lockしている
			return true;
		}
		MasterSkillLevelUp msklevelup = MasterSkillLevelUp.Get(up.id);
		if(msklevelup == null) {
			// そんなスキル知らない
			return true;
		}
		// 無効化する条件はスキルのレベル
		bool lockIns = true;
		MasterSkillLevelUp.Parameter levelUpParam = msklevelup.Get(up.level);
		if(levelUpParam != null) {
			if(pl.level >= levelUpParam.unlockLevel) {
				lockIns = false;
			}
		}
		
		return lockIns;
	}
	
	/// <summary>
	/// キャラクターがLockされているか調べる
	/// </summary>
	/// <returns>
	/// The skill lock.
	/// </returns>
	/// <param name='characterid'>
	/// Characterid.
	/// </param>
	public static bool IsCharacterLock(string characterid) {
		// Only the three listed characters can be locked, and only while their unlock value is 0;
		// empty, null or any other id is unlocked.
		bool result = false;
		if(string.IsNullOrEmpty(characterid)) {
			result = false;
		}
		else if(characterid == App.PLAYER_ANIMATION_NINJA[0]) {
			if(App.unlock.GetRaw("UNLOCK_PLAYER_INVITENINJA") == 0) {
				result = true;
			}
		}
		else if(characterid == App.PLAYER_ANIMATION_HIMEBC[0]) {
			if(App.unlock.GetRaw("UNLOCK_PLAYER_HIMEBC") == 0) {
				result = true;
			}
		}
		else if(characterid == App.PLAYER_ANIMATION_WOMENARCHER[0]) {
			if(App.unlock.GetRaw("UNLOCK_PLAYER_WOMENARCHER") == 0) {
				result = true;
			}
		}
		
		return result;
	}
}
