/*
 * Decides whether trophies have just been earned by comparing each master trophy's type and
 * thresholds with the current game session, the cumulative statistics and the player's progress.
 * CheckTrophy gives the result for one trophy id, and CheckTrophyAllWithGetNew runs it over every
 * master trophy and collects only the newly earned ids. Both only read shared App state and store
 * nothing, so a trophy keeps reporting NEW_UNLOCKED until its achievement record is written
 * somewhere else.
 */
using System;
using System.Collections.Generic;

public static class AchievementEtecetera {
	/// <summary>
	/// NONE means not earned or not checkable, NEW_UNLOCKED means the condition holds now and no
	/// record exists yet, and ALREADY_UNLOCKED means a record already exists.
	/// </summary>
	public enum TrophyResult {
		NONE,
		NEW_UNLOCKED,
		ALREADY_UNLOCKED,
	}

	/// <summary>
	/// The guards run in order: a missing session or statistics gives NONE, an existing record
	/// gives ALREADY_UNLOCKED even when the id has no master entry, and an unknown id gives NONE.
	/// Counter trophies compare a running total with data_value. Boss trophies only apply when the
	/// session's boss animation ID equals data_string2 and the session ended in Result.
	/// </summary>
	public static TrophyResult CheckTrophy(string trophy_id) {
		GameSession gameSession = App.gameSession;
		if(gameSession == null) {
			return TrophyResult.NONE;
		}
		
		Statistics lstats = App.statistics;
		if(lstats == null) {
			return TrophyResult.NONE;
		}
		
		AchievementRecord arecord = App.unlock.GetAchievementRecord(trophy_id);
		if(arecord != null) {
			return TrophyResult.ALREADY_UNLOCKED;
		}
		
		MasterTrophy mtrophy = MasterTrophy.Get(trophy_id);
		if(mtrophy == null) {
			return TrophyResult.NONE;
		}
		
		switch(mtrophy.trophy_type) {
		case MasterTrophy.AchievementType.TUTORIAL:
			if(App.currentPlayer.stageProgress >= MiscSettings.TutorialStage) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.HELP:
			MasterHelp.Page[] plist = MasterHelp.GetAllPages();
			// The view count must reach the page count, and every page id must also be marked
			// viewed. With 5 pages, a count of 6 with page 3 unseen still returns NONE.
			if(lstats.HelpViewCount >= plist.Length) {
				for(int i = 0;i < plist.Length;i++) {
					if(!lstats.IsHelpView(plist[i].id)) {
						return TrophyResult.NONE;
					}
				}
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.DEFEAT_TEPPOU_HEI:
			// These counters come from lstats.stageStatistics, the accumulated totals, not from
			// the per-session gameSession.statistics used by some cases below.
			if(lstats.stageStatistics.defeatUnitTeppou >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.DEFEAT_ARCHER:
			if(lstats.stageStatistics.defeatUnitArcher >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.DEFEAT_POISON:
			if(lstats.stageStatistics.defeatUnitPoison >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.USESKILLCOUNT:
			// Adds the uses of up to two skill ids and skips a null id. With data_value 10, uses
			// of 6 and 4 give 10 and unlock.
			int count = 0;
			if(mtrophy.data_string1 != null) {
				count += lstats.GetSkillUseCount(mtrophy.data_string1);
			}
			if(mtrophy.data_string2 != null) {
				count += lstats.GetSkillUseCount(mtrophy.data_string2);
			}

			if(count >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.DEFEAT_ARTILLERYMANONESHOT:
			if(lstats.stageStatistics.artilleyDefeatInOne >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.CLEARTIME_BOSS:
			// Needs a finished boss stage whose procTime is at or below data_value. A clear at 95
			// against a limit of 90 fails.
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				gameSession.bossMaster != null &&
				gameSession.procTime <= mtrophy.data_value) {

				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.NOATTACKGAMEOVER:
			// Uses the per-session arrowFire, so this means a game over in which no arrow was
			// fired during that session.
			if(gameSession.sessionStatus == GameSession.SessionStatus.GameOver &&
				gameSession.statistics.arrowFire <= 0) {

				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.NOARCHER:
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				gameSession.statistics.arrowFire <= 0) {

				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.LOGINCOUNT:
			if(lstats.countLogin >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.STAGECLEARCOUNT:
			if(lstats.countStageClear >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.DEFEAT_FORMATION:
			if(lstats.stageStatistics.defeatFormation >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.DEFEAT_FORMATION_COMPLETE:
			if(lstats.stageStatistics.defeatFormationComplete >= mtrophy.data_value) {
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.SKILLCOUNT:
			// Looks only at the current session's deck and skips null slots and slots without a
			// skill id. The first slot that matches data_string1 with enough uses unlocks.
			for(int i = 0;i < gameSession.skillDeck.Length;i++) {
				if(gameSession.skillDeck[i] == null) {
					continue;
				}
				if(gameSession.skillDeck[i].skill_id == null) {
					continue;
				}
				if(gameSession.skillDeck[i].skill_id == mtrophy.data_string1 &&
					gameSession.skillDeck[i].useCount >= mtrophy.data_value) {

					return TrophyResult.NEW_UNLOCKED;
				}
			}
			break;
		case MasterTrophy.AchievementType.ODA:
			// All boss trophies share this gate: without a boss, or with a different boss
			// animation ID, the case breaks out and returns NONE.
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			int useCountSupply = 0;
			// Totals the uses of every deck skill in this session, so any single use blocks the
			// trophy.
			for(int i = 0;i < gameSession.skillDeck.Length;i++) {
				if(gameSession.skillDeck[i] == null) {
					continue;
				}
				if(gameSession.skillDeck[i].skill_id == null) {
					continue;
				}
				useCountSupply += gameSession.skillDeck[i].useCount;
			}
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
			  useCountSupply <= 0) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.NAGASHINONOTATAKAI: 
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			// Needs the boss to have been finished by a BULLET weapon.
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
			   gameSession.defeatBossWeaponType == WeaponType.BULLET) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.HONNOUJINOHEN: 
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				gameSession.countUseBossSkill <= 0) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.SEKIGAHARANOTATAKAI: 
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			// The reverse of the HONNOUJINOHEN condition: at least one boss skill use is required,
			// and damageTougun must be false.
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				gameSession.countUseBossSkill > 0 &&
				!gameSession.damageTougun) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.OOSAKANATUNOJIN: 
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				!gameSession.damageTosshin) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.TOYOTIMI: 
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				gameSession.countUseBossSkill <= 0) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.UESUGI: 
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}
			int useCountSkill = 0;
			for(int i = 0;i < gameSession.skillDeck.Length;i++) {
				if(gameSession.skillDeck[i] == null) {
					continue;
				}
				if(gameSession.skillDeck[i].skill_id == null) {
					continue;
				}
				// A deck skill whose master entry is missing is skipped, so it never counts
				// against the trophy.
				MasterSkill mskl = MasterSkill.Get(gameSession.skillDeck[i].skill_id);
				if(mskl == null) {
					continue;
				}
				// Only non-active skills are counted here, so using active skills does not stop
				// this trophy; killing any musket unit does. Every skill of a known type is active.
				if(mskl.type != SkillType.INVALID) {
					continue;
				}

				useCountSkill += gameSession.skillDeck[i].useCount;
			}
			// defeatUnitTeppou here is the per-session count, unlike DEFEAT_TEPPOU_HEI, which
			// reads the cumulative total.
			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				useCountSkill <= 0 &&
				gameSession.statistics.defeatUnitTeppou <= 0) {
				
				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		case MasterTrophy.AchievementType.CHOUSOKABE:
			if(gameSession.bossMaster == null) {
				break;
			}
			if(gameSession.bossMaster.animationID != mtrophy.data_string2) {
				break;
			}

			if(gameSession.sessionStatus == GameSession.SessionStatus.Result &&
				gameSession.defeatHugeShip) {

				return TrophyResult.NEW_UNLOCKED;
			}
			break;
		}
		
		// Reached when a case's condition fails or when the type has no case.
		return TrophyResult.NONE;
	}
	
	/// <summary>
	/// Returns null instead of an empty list, both when no master trophies exist and when none is
	/// newly unlocked, so callers must check for null rather than test Count. Already unlocked
	/// trophies are left out because CheckTrophy reports them as ALREADY_UNLOCKED.
	/// </summary>
	public static List<string> CheckTrophyAllWithGetNew() {
		MasterTrophy[] tlist = MasterTrophy.GetAll();
		if(tlist == null || tlist.Length <= 0) {
			return null;
		}
		
		List<string> results = new List<string>();
		for(int i = 0;i < tlist.Length;i++) {
			if(CheckTrophy(tlist[i].id) == TrophyResult.NEW_UNLOCKED) {
				results.Add(tlist[i].id);
			}
		}
		if(results.Count <= 0) {
			return null;
		}
		
		return results;
	}
}
