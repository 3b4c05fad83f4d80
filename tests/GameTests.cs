using System;
using System.IO;
using UnityEngine;
using Xunit;

// The Game scene through the start command: from the Menu's btnStageStart a stage is played with typed input.
// Stage 1 is one formation of three foot soldiers on lanes 4, 6 and 8 (screen y 400, 320, 240); the archers
// stand at the castle on the left and shoot at the touched point. A stage starts about 5 s after btnStageStart;
// the skill gauges are full 8 s later.
public class GameTests
{
	const string ToGame = HostRun.ToMenu + ";tap btnStageStart;wait 5";
	// Aims at lane 6, then 4, then 8 as the soldiers come in: each dies from two arrows.
	const string AimAll = "touch 700 360;wait 3;touch 700 450;wait 4;touch 700 270;wait 4";

	static string[] Screens(string shown)
	{
		return shown.Split("> screen");
	}

	[Fact]
	public void StageIsClearedByAimingTheArchers()
	{
		string folder = HostRun.NewFolder();
		string[] s = Screens(HostRun.Run(folder, ToGame + ";screen;wait 2;" + AimAll + ";screen;wait 7;screen"));
		Assert.Contains("scene Game", s[1]);
		Assert.Contains("txtHP: 100", s[1]);
		Assert.Contains("txtCurrency: 1000", s[1]);
		// Three kills of 10 coins each; the castle untouched.
		Assert.Contains("txtCurrency: 1030", s[2]);
		Assert.Contains("txtHP: 100", s[2]);
		// The result: 3 kills far from the castle score 1 each, doubled for full life, times 100; the first
		// clear with half life or more gives 1 koban.
		Assert.Contains("scene Menu", s[3]);
		Assert.Contains("resultTitle: STAGE CLEAR", s[3]);
		Assert.Contains("txtResultScore: 600", s[3]);
		Assert.Contains("txtResultDefeatUnit: 3", s[3]);
		Assert.Contains("txtResultLifePer: 100%", s[3]);
		Assert.Contains("txtResultHC: 1", s[3]);
		// Ranking and save reached the server through AsyncComm.
		string server = File.ReadAllText(Path.Combine(folder, "server.json"));
		Assert.Contains("\"best\":600", server.Replace(" ", ""));
		// The first clear records its time.
		Assert.True(HostRun.Saved(folder).stageRecord[0].clearTime > 0);
	}

	[Fact]
	public void LostCastleOffersTheContinueThenEndsTheStage()
	{
		string folder = HostRun.NewFolder();
		// The login bonus brings the koban to 35; a continue costs 30.
		string[] s = Screens(HostRun.Run(folder, ToGame + ";wait 20;screen;wait 12;screen;tap btnDialog0;wait 12;screen;wait 40;screen"));
		Assert.Matches("txtHP: [1-9][0-9]?\r?\n", s[1]);
		Assert.Contains("panel YesNo", s[2]);
		Assert.Contains("txtHP: 0", s[2]);
		Assert.Contains("Continue for 30 koban?", s[2]);
		// Bought, saved and healed: the castle is whole again.
		Assert.Contains("scene Game", s[3]);
		Assert.Contains("txtHP: 100", s[3]);
		Assert.Contains("txtHardCurrency: 5", s[3]);
		Assert.Contains("\"continue\"", File.ReadAllText(Path.Combine(folder, "server.json")));
		// Lost again without the koban for a continue: the result.
		Assert.Contains("scene Menu", s[4]);
		Assert.DoesNotContain("STAGE CLEAR", s[4]);
	}

	[Fact]
	public void SkillsDroppedOnTheFieldRunForMorale()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, HostRun.ToMenu);
		HostRun.Saved(folder, pl => pl.deckSet = new[] { "skill_reinforce", "skill_kunoichi", "skill_general" });
		string[] s = Screens(HostRun.Run(folder, HostRun.Relaunch + ";tap btnStageStart;wait 5;wait 11;screen;" +
			"drag btnSkill0 100 320;wait 0.2;screen;drag btnSkill0 600 320;wait 0.2;screen;wait 4;screen;" +
			"drag btnSkill2 600 320;wait 0.2;screen;wait 2;drag btnSkill1 600 320;wait 0.2;screen;wait 3;screen"));
		Assert.Contains("txtMP: 100", s[1]);
		// Dropped on the castle: the reinforcements do not go there.
		Assert.Contains("txtMP: 100", s[2]);
		// On the field: 20 morale, then it comes back little by little.
		Assert.Contains("txtMP: 80", s[3]);
		Assert.Matches("txtMP: 8[1-9]", s[4]);
		// The princess costs 30, the kunoichi 20 more; the soldiers fall.
		Assert.Matches("txtMP: 5[0-9]", s[5]);
		Assert.Matches("txtMP: 3[0-9]", s[6]);
		Assert.Contains("txtCurrency: 1030", s[7]);
	}

	[Fact]
	public void PauseFreezesThePlayAndQuitAsksFirst()
	{
		string[] s = Screens(HostRun.Run(HostRun.NewFolder(), ToGame + ";wait 20;tap btnPause;wait 1;screen;wait 10;screen;" +
			"tap btnPlay;wait 4;screen;tap btnPause;wait 1;tap btnMenu;wait 0.5;screen;tap btnDialog1;wait 0.5;screen;" +
			"tap btnHome;wait 0.5;tap btnDialog0;wait 3;screen"));
		Assert.Contains("panel pnPause", s[1]);
		string hp = s[1].Substring(s[1].IndexOf("txtHP:")).Split('\n')[0];
		// Paused: the soldiers at the gate do not strike.
		Assert.Contains(hp, s[2]);
		Assert.DoesNotContain("panel pnPause", s[3]);
		Assert.DoesNotContain(hp, s[3]);
		Assert.Contains("Quit the battle and return to the menu?", s[4]);
		Assert.Contains("scene Game", s[5]);
		Assert.Contains("panel pnPause", s[5]);
		Assert.Contains("scene Title", s[6]);
	}

	[Fact]
	public void BossStageEndsWithTheBossDefeated()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, HostRun.ToMenu);
		// A player who has cleared nine stages, with the princess: the Menu offers stage 10, a boss stage.
		HostRun.Saved(folder, pl => { pl.stageProgress = 9; pl.currentCharacter = App.PLAYER_ANIMATION_HIMEBC[0]; });
		string[] s = Screens(HostRun.Run(folder, HostRun.Relaunch + ";screen;tap btnStageStart;wait 5;" +
			"touch 700 360;wait 8;touch 700 450;wait 4;touch 700 270;wait 5;screen;touch 700 360;wait 30;screen"));
		Assert.Contains("stage: Stage 10", s[1]);
		// The formation is down; the boss comes in on lane 6, walks, falls back and charges under the arrows.
		Assert.Contains("scene Game", s[2]);
		Assert.Contains("resultTitle: STAGE CLEAR", s[3]);
		Assert.Contains("txtResultDefeatUnit: 5", s[3]);
		Assert.Matches("txtResultBossScore: [1-9][0-9]+", s[3]);
	}
}

// The rules the stage rests on, as plain functions of the game's classes, on the patch data.
public class GameRulesTests
{
	static Player NewPlayer()
	{
		Engine.PersistentDataPath = Directory.CreateTempSubdirectory("rules").FullName;
		App.Initialize();
		string data = Path.Combine(AppContext.BaseDirectory, "patch", "data");
		Assert.Equal(0, MiscSettings.Initialize(Path.Combine(data, "MiscSettings.txt")));
		Assert.Equal(0, MasterPlayerLevelUp.Initialize(Path.Combine(data, "MasterPlayerLevelUp.txt")));
		Assert.Equal(0, MasterArcherLevelUp.Initialize(Path.Combine(data, "MasterArcherLevelUp.txt")));
		Assert.Equal(0, MasterSkill.Initialize(Path.Combine(data, "MasterSkill.txt")));
		Assert.Equal(0, MasterSkillLevelUp.Initialize(Path.Combine(data, "MasterSkillLevelUp.txt")));
		App.currentPlayer.ResetStartedParam();
		App.gameSession = new GameSession();
		return App.currentPlayer;
	}

	[Fact]
	public void CastleMoraleAndArrowsComeFromTheArcherUpgrades()
	{
		Player pl = NewPlayer();
		GameSession gs = App.gameSession;
		gs.StageBegin(pl);
		Assert.Equal(100f, gs.hpMax);
		Assert.Equal(100f, gs.mp);
		Assert.Equal(1, gs.archerCorps);
		// An arrow hits for power x attack rate: 10 x 1.0; the bow reloads in (180 - 120) frames.
		Assert.Equal(10f, gs.archerPower);
		Assert.Equal(1f, gs.attackRate);
		Assert.Equal(1f, gs.archerReloadFrameTime, 3);
		pl.UpgradeArcher("power").level = 2;
		pl.UpgradeArcher("castle_hp").level = 3;
		gs.StageBegin(pl);
		Assert.Equal(15f, gs.archerPower);
		Assert.Equal(200f, gs.hp);
	}

	[Fact]
	public void SkillNeedsAFullGaugeAndItsMorale()
	{
		Player pl = NewPlayer();
		GameSession gs = App.gameSession;
		gs.StageBegin(pl);
		SkillDeckStatus sds = gs.skillDeck[0];
		Assert.Equal("skill_reinforce", sds.skill_id);
		Assert.Equal(20, sds.mpRequire);
		Assert.Equal(3, sds.reinforceUnit.Count);
		Assert.False(sds.RecoveryProcess(App.SKILL_RECOVERY_TIME / 2));
		Assert.False(sds.IsUse());
		Assert.True(sds.RecoveryProcess(App.SKILL_RECOVERY_TIME / 2 + 0.1f));
		Assert.True(sds.IsUse());
		gs.mp = 19;
		Assert.False(sds.IsUse());
	}

	[Fact]
	public void ThePrincessRecoversMoraleByHerMoraleBoost()
	{
		Player pl = NewPlayer();
		pl.currentCharacter = App.PLAYER_ANIMATION_HIMEBC[0];
		// As a PLAYER_HIMEBC_MP_RECOVERY_BOOST row in the app settings sets it.
		App.PLAYER_HIMEBC_MP_RECOVERY_BOOST = 1.5f;
		App.gameSession.StageBegin(pl);
		App.PLAYER_HIMEBC_MP_RECOVERY_BOOST = 1.0f;
		Assert.Equal(1.5f, App.gameSession.archerModMPRecovery);
		Assert.Equal(1f, App.gameSession.archerModSkillRecovery);
	}
}
