/*
 * Drives the Menu scene end to end through HostRun. Each test starts from a fresh data folder, and
 * many first run once to reach the Menu. They then change the save through HostRun.Saved and
 * relaunch with typed commands. The printed output is split on the "> screen" markers. A test
 * checks three things: the panel, label and scene lines of each segment, the save file as the game
 * reloads it, and server.json, which the server side keeps in the same data folder.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The Menu scene through the start command: the jobs of its tabs, from a first launch on to the Menu.
public class MenuTests
{
	// The first Menu with its login bonus closed and the guide it offers declined.
	const string Menu = HostRun.ToMenu + ";tap btnLoginBonusNext;wait 1;tap btnDialog1;wait 1";
	/// <summary>
	/// Index 0 holds everything printed before the first screen command. Each later segment holds
	/// one screen dump plus the output of the commands typed before the next dump, such as a
	/// "(nothing to tap: ...)" line.
	/// </summary>
	static string[] Screens(string folder, string commands)
	{
		return HostRun.Run(folder, commands).Split("> screen");
	}

	/// <summary>
	/// Spaces are dropped so that key and value checks like "soft_currency":"700" match however the
	/// file is spaced.
	/// </summary>
	static string Server(string folder)
	{
		return File.ReadAllText(Path.Combine(folder, "server.json")).Replace(" ", "");
	}

	[Fact]
	public void LoginBonusIsPaidOnTheFirstMenuOfEachDay()
	{
		string folder = HostRun.NewFolder();
		// s[1] is taken as soon as the Menu is up, with the bonus panel open; s[2] comes after
		// btnLoginBonusNext has closed it.
		string[] s = Screens(folder, HostRun.ToMenu + ";screen;tap btnLoginBonusNext;wait 1;screen");
		// Day 1: 30 koban on top of the 5 a new player has.
		Assert.Contains("panel pnLoginBonus", s[1]);
		Assert.Contains("loginBonus: Login bonus: Koban x30", s[1]);
		Assert.Contains("koban: 35", s[1]);
		Assert.DoesNotContain("pnLoginBonus", s[2]);
		// Reloading the save shows that the bonus koban were written to disk, not only displayed.
		Assert.Equal(35, HostRun.Saved(folder).money.hardCurrency);

		// A second launch on the same day finds the stamp dates already set by the first Menu, so
		// no panel appears and the koban stay at 35.
		s = Screens(folder, HostRun.Relaunch + ";screen");
		Assert.DoesNotContain("pnLoginBonus", s[1]);
		Assert.Contains("koban: 35", s[1]);

		// The next day goes on with the chain: day 2 gives 2 x 100 coins.
		HostRun.Saved(folder, p => { p.beginStampDate = p.beginStampDate.AddDays(-1); p.lastStampDate = p.lastStampDate.AddDays(-1); });
		// This is Relaunch without its final dialog tap, so the screen is taken while the day-2
		// bonus panel is still open.
		s = Screens(folder, "wait 9;tap btnStart;wait 3;tap btnCampaignClose;wait 5;screen");
		Assert.Contains("panel pnLoginBonus", s[1]);
		// 1200 is the 1000 coins a new player holds plus the 200 of the day-2 bonus.
		Assert.Contains("coins: 1200", s[1]);
		Assert.Equal(1200, HostRun.Saved(folder).money.softCurrency);
	}

	[Fact]
	public void StageArrowsKeepToTheUnlockedStagesAndStartSpendsEnergy()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		// A stageProgress of 2 means two stages are cleared, so stage 3 is the furthest the arrows
		// can reach.
		HostRun.Saved(folder, p => p.stageProgress = 2);
		// Trace: the Menu opens on stage 3, and right has nothing to tap. Left twice reaches stage
		// 1, and the next left has nothing to tap. Right then moves to stage 2, which is the stage
		// started.
		string[] s = Screens(folder, HostRun.Relaunch + ";screen;tap btnStageR;screen;tap btnStageL;tap btnStageL;screen;tap btnStageL;tap btnStageR;screen;tap btnStageStart;wait 3;screen");
		// The next stage to play is selected; right stops there, left stops at stage 1.
		Assert.Contains("stage: Stage 3", s[1]);
		Assert.Contains("(nothing to tap: btnStageR)", s[1]);
		Assert.Contains("stage: Stage 3", s[2]);
		Assert.Contains("stage: Stage 1", s[3]);
		Assert.Contains("(nothing to tap: btnStageL)", s[3]);
		Assert.Contains("stage: Stage 2", s[4]);
		Assert.Contains("scene Game", s[5]);
		// Starting the stage takes one energy, leaving 9.
		Assert.Equal(9, HostRun.Saved(folder).energy);
	}

	[Fact]
	public void DayEventPageStartsAStageAndLeadsBackToBattle()
	{
		// btnEventChange switches between the battle page and the day event page. The first tap
		// shows the event page, the second returns to the battle page, and the third opens the
		// event page again, from which btnStageStart starts stage 1.
		string[] s = Screens(HostRun.NewFolder(), Menu + ";tap btnEventChange;wait 2;screen;tap btnEventChange;wait 2;screen;tap btnEventChange;wait 2;tap btnStageStart;wait 3;screen");
		Assert.Contains("panel pnBattleDayEventPage0", s[1]);
		Assert.Contains("stage: Stage 1", s[1]);
		Assert.Contains("panel pnBattlePage0", s[2]);
		Assert.Contains("scene Game", s[3]);
	}

	[Fact]
	public void StartWithoutEnoughEnergyOffersTheRefill()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		// lastEnergyDate is stamped with the current time, so no time has passed for energy to
		// come back before the start is tried with 0.
		HostRun.Saved(folder, p => { p.energy = 0; p.lastEnergyDate = DateTime.UtcNow; });
		// btnDialog1 declines the refill. On the second try btnDialog0 accepts it, and the stage
		// starts straight after.
		string[] s = Screens(folder, HostRun.Relaunch + ";tap btnStageStart;wait 1;screen;tap btnDialog1;wait 1;screen;tap btnStageStart;wait 1;tap btnDialog0;wait 3;screen");
		Assert.Contains("Refill your energy for 30 koban?", s[1]);
		// Declined: no stage.
		Assert.Contains("scene Menu", s[2]);
		Assert.Contains("energy: 0/10", s[2]);
		// Refilled for 30 of the 35 koban, then the stage starts.
		Assert.Contains("scene Game", s[3]);
		Player p = HostRun.Saved(folder);
		Assert.Equal(5, p.money.hardCurrency);
		// Trace: the refill costs 30 of 35 koban, leaving 5. It fills energy to 10, and the stage
		// start takes one, leaving 9.
		Assert.Equal(9, p.energy);
	}

	[Fact]
	public void UpgradeSpendsCoinsRaisesTheLevelAndTellsTheServer()
	{
		string folder = HostRun.NewFolder();
		// Trace: on the Upgrade tab Arrow Power is selected at first. Its upgrade takes coins from
		// 1000 to 900. The next page's general skill upgrade then costs 200 more, leaving 700.
		string[] s = Screens(folder, Menu + ";tap tab2Upgrade;wait 2;screen;tap btnUpgradeStart;wait 3;screen;tap btnUpgradePageR;wait 1;tap btnUpg2General;tap btnUpgradeStart;wait 3;screen");
		Assert.Contains("lv_power: Lv 1", s[1]);
		// Arrow Power, chosen first, to level 2 for 100 coins.
		Assert.Contains("lv_power: Lv 2", s[2]);
		Assert.Contains("coins: 900", s[2]);
		Assert.Contains("lv_skill_general: Lv 2", s[3]);
		Assert.Contains("coins: 700", s[3]);
		Player p = HostRun.Saved(folder);
		Assert.Equal(2, p.UpgradeArcher("power").level);
		Assert.Equal(2, p.UpgradeSkill("skill_general").level);
		Assert.Equal(700, p.money.softCurrency);
		// The server receives the upgraded item id and the new coin total, which is sent as a
		// string.
		Assert.Contains("\"item_id\":\"skill_general\"", Server(folder));
		Assert.Contains("\"soft_currency\":\"700\"", Server(folder));
	}

	[Fact]
	public void UpgradeWithoutEnoughKobanOffersTheShop()
	{
		string folder = HostRun.NewFolder();
		// The shortfall panel is dismissed once with btnDialog2. It is raised again and answered
		// with btnDialog0, and s[2] is taken after that answer.
		string[] s = Screens(folder, Menu + ";tap tab2Upgrade;wait 2;tap btnUpg1Morale;tap btnUpgradeStart;wait 1;screen;tap btnDialog2;wait 1;tap btnUpgradeStart;wait 1;tap btnDialog0;wait 3;screen");
		// Morale level 2 costs 50 koban; the player has 35.
		Assert.Contains("panel UpgradeMoney", s[1]);
		Assert.Contains("Not enough koban.", s[1]);
		// The first button goes to the Shop, which opens with what the store stand-in answers.
		Assert.Contains("Could not get the shop data.", s[2]);
		Assert.Contains("koban: 35", s[2]);
		// The morale level stays at 1 and the koban stay at 35: the refused upgrade spent nothing.
		Assert.Equal(1, HostRun.Saved(folder).UpgradeArcher("morale").level);
	}

	[Fact]
	public void DeckSlotsTakeSkillsAndKobanUnlocksACharacter()
	{
		string folder = HostRun.NewFolder();
		// Trace: btnSet1 picks the second deck slot and btnSetGeneral puts skill_general into it.
		// On the next page btnSetUnit3 picks the archeress, and btnUnitSelect asks for the unlock.
		// btnDialog0 pays 30 of the 35 koban, leaving 5. Escape then leaves through the save.
		string[] s = Screens(folder, Menu + ";tap tab3Set;wait 2;tap btnSet1;tap btnSetGeneral;tap btnSetPageR;wait 1;tap btnSetUnit3;tap btnUnitSelect;wait 1;screen;tap btnDialog0;wait 2;screen;key escape;wait 3;screen");
		Assert.Contains("Unlock this character for 30 koban?", s[1]);
		Assert.Contains("unitDescription: Archeress", s[1]);
		Assert.Contains("koban: 5", s[2]);
		// The Back key leaves for the Title, saving on the way.
		Assert.Contains("scene Title", s[3]);
		Player p = HostRun.Saved(folder);
		// Slot 0 keeps the skill_reinforce a new player starts with, slot 1 takes skill_general,
		// and slot 2 stays empty.
		Assert.Equal(new[] { "skill_reinforce", "skill_general", null }, p.deckSet);
		Assert.Equal("womenarcher", p.currentCharacter);
		Assert.Equal(1, App.unlock.GetRaw("UNLOCK_PLAYER_WOMENARCHER"));
		Assert.Contains("\"item_id\":\"womenarcher\"", Server(folder));
	}

	[Fact]
	public void CharacterUnlockWithoutEnoughKobanChangesNothing()
	{
		string folder = HostRun.NewFolder();
		// btnSetUnit2's character costs more than the 35 koban held, so the unlock is refused.
		// btnDialog2 closes the panel, and btnToTitle leaves so that the save is written before it
		// is read.
		string[] s = Screens(folder, Menu + ";tap tab3Set;wait 2;tap btnSetPageR;wait 1;tap btnSetUnit2;tap btnUnitSelect;wait 1;tap btnDialog0;wait 1;screen;tap btnDialog2;wait 1;tap btnToTitle;wait 3");
		Assert.Contains("Not enough koban.", s[1]);
		Player p = HostRun.Saved(folder);
		// Nothing changed: no character is set, the koban are untouched and the unlock flag is
		// still 0.
		Assert.Null(p.currentCharacter);
		Assert.Equal(35, p.money.hardCurrency);
		Assert.Equal(0, App.unlock.GetRaw("UNLOCK_PLAYER_HIMEBC"));
	}

	[Fact]
	public void ShopPacksAreNotSoldHereEnergyAndExperienceCostKoban()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		// Three energy against a maximum of 10 leaves room for a refill, and 100 koban cover each
		// purchase traced below.
		HostRun.Saved(folder, p => { p.energy = 3; p.lastEnergyDate = DateTime.UtcNow; p.money.hardCurrency = 100; });
		// Segments: s[1] is the shop opened with no product data. s[2] is a pack tapped and
		// refused. s[3] is after the energy refill, s[4] after the experience purchase and s[5]
		// after the offerwall.
		string[] s = Screens(folder, HostRun.Relaunch + ";tap tab4Shop;wait 2;screen;tap btnDialog0;wait 1;tap btnShop0;wait 2;screen;tap btnDialog0;wait 1;" +
			"tap btnShopEnergyCharge;wait 1;tap btnDialog0;wait 1;screen;tap btnShopExpCharge;wait 1;tap btnDialog0;wait 2;screen;tap btnDialog0;wait 1;" +
			"tap btnShopFreeCurrency;wait 1;screen;tap btnDialog0;wait 1;tap btnShopShikinkessai;wait 1");
		// The store stand-in has no products and takes no payment.
		Assert.Contains("Could not get the shop data.", s[1]);
		Assert.Contains("shop0: 10 koban", s[2]);
		Assert.Contains("Purchases are not available.", s[2]);
		Assert.Contains("koban: 100", s[2]);
		Assert.Contains("energy: 10/10", s[3]);
		// The refill takes koban from 100 to 70 and energy from 3 to the full 10.
		Assert.Contains("koban: 70", s[3]);
		// 100 experience for 10 koban: level 2, which gives 1 koban and fills the larger energy.
		Assert.Contains("Level up!", s[4]);
		Assert.Contains("level: 2", s[4]);
		Assert.Contains("energy: 11/11", s[4]);
		// Trace: 70 minus 10 for the experience leaves 60, and the level-up adds 1, giving 61.
		// Level 2 raises the energy maximum from 10 to 11 and fills it.
		Assert.Contains("koban: 61", s[4]);
		// The offerwall: Tapjoy does not connect, nothing is granted.
		Assert.Contains("tapjoy connect error", s[5]);
		Assert.Contains("koban: 61", s[5]);
		Assert.Contains("OpenURL: https://www.example.com/law", s[5]);
		Player p = HostRun.Saved(folder);
		Assert.Equal(61, p.money.hardCurrency);
		Assert.Equal(2, p.level);
	}

	[Fact]
	public void EnergyRefillWithoutEnoughKobanIsRefused()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		// Ten koban are short of the 30 a refill costs, so the energy and the koban are left as
		// they were.
		HostRun.Saved(folder, p => { p.energy = 3; p.lastEnergyDate = DateTime.UtcNow; p.money.hardCurrency = 10; });
		string[] s = Screens(folder, HostRun.Relaunch + ";tap tab4Shop;wait 2;tap btnDialog0;wait 1;tap btnShopEnergyCharge;wait 1;tap btnDialog0;wait 1;screen");
		Assert.Contains("Not enough koban.", s[1]);
		Assert.Contains("energy: 3/10", s[1]);
		Assert.Contains("koban: 10", s[1]);
	}

	[Fact]
	public void AchievementsTurnPagesAndSharingFailsWithoutBonus()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		HostRun.Saved(folder, p => {
			// Marking trophy_clear1 complete in the save before relaunching makes the list show
			// its title instead of "???".
			AchievementRecord rec = new AchievementRecord("trophy_clear1");
			rec.complete = true;
			App.unlock.SetAchievementRecord(rec.id, rec);
		});
		// Trace: btnAchive1 picks the first trophy and btnAchiveSNS offers the share. btnDialog1
		// takes the first posting route, which fails in s[3]. After that, btnDialog0 takes the
		// second route, which fails at login in s[4]. btnAchivePageR turns to the second page in
		// s[5].
		string[] s = Screens(folder, HostRun.Relaunch + ";tap tab5Other;wait 2;tap btnOtherArchivement;wait 2;screen;tap btnAchive1;tap btnAchiveSNS;wait 1;screen;" +
			"tap btnDialog1;wait 1;screen;tap btnDialog0;wait 1;tap btnAchiveSNS;wait 1;tap btnDialog0;wait 1;screen;tap btnDialog0;wait 1;tap btnAchivePageR;screen");
		Assert.Contains("txtAchive1: First Victory", s[1]);
		Assert.Contains("txtAchive2: ???", s[1]);
		Assert.Contains("Share it for 5 koban!", s[2]);
		// Twitter and Facebook stand-ins fail: no bonus.
		Assert.Contains("Could not post to Twitter.", s[3]);
		Assert.Contains("login failed:", s[4]);
		Assert.Contains("koban: 35", s[4]);
		// Nine trophies: the second page holds the ninth.
		Assert.Contains("txtAchive1: ???", s[5]);
		Assert.DoesNotContain("txtAchive2", s[5]);
		// Neither share succeeded, so the 35 koban are still in the save.
		Assert.Equal(35, HostRun.Saved(folder).money.hardCurrency);
	}

	[Fact]
	public void HelpShowsCategoriesPagesAndThePicture()
	{
		string folder = HostRun.NewFolder();
		// Trace: btnHelp2 opens the skills category, btnHelpPage1 opens its first page in
		// pnHelpView, and btnHelpClose shuts that view.
		string[] s = Screens(folder, Menu + ";tap tab5Other;wait 2;tap btnOtherHelp;wait 2;screen;tap btnHelp2;wait 2;screen;tap btnHelpPage1;wait 1;screen;tap btnHelpClose;wait 1;screen");
		Assert.Contains("helpTitle0: Basics", s[1]);
		Assert.Contains("helpTitle1: Skills", s[1]);
		Assert.DoesNotContain("helpTitle2", s[1]);
		Assert.Contains("txtHelpPage1: How to use skills", s[2]);
		Assert.Contains("panel pnHelpView", s[3]);
		Assert.Contains("helpTitle: How to use skills", s[3]);
		Assert.DoesNotContain("pnHelpView", s[4]);
		HostRun.Saved(folder);
		// The viewed help page is recorded by its id in the statistics, and the record is still
		// there after a reload.
		Assert.True(App.statistics.IsHelpView("help_skill_1"));
	}

	[Fact]
	public void RankingShowsTwentyAPage()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		string file = Path.Combine(folder, "server.json");
		JsonNode state = JsonNode.Parse(File.ReadAllText(file));
		// Adds 25 rivals whose best scores run from 100 to 2500 in steps of 100. Page 1 should
		// list ranks 1 to 20, from 2500 down to 600, and page 2 ranks 21 to 25, ending at 100.
		for (int i = 1; i <= 25; i++)
			state["players"][(900000000 + i).ToString()] = new JsonObject { ["pid"] = (900000000 + i).ToString(), ["best"] = 100 * i, ["player"] = new JsonObject { ["name"] = "Rival" } };
		File.WriteAllText(file, state.ToJsonString());
		string[] s = Screens(folder, HostRun.Relaunch + ";tap tab5Other;wait 2;tap btnOtherRanking;wait 3;screen;tap btnPage4;screen;tap btnRankingFirst;screen");
		// The trailing newline keeps "rank: 20" from also matching a longer number, and the \r is
		// removed so the check holds with either line ending.
		Assert.Contains("rank: 20\n", s[1].Replace("\r", ""));
		Assert.Contains("score: 2500", s[1]);
		Assert.DoesNotContain("rank: 21", s[1]);
		// Twenty rows to a page means 25 entries need two pages, so the btnPage4 button carries
		// page 2.
		Assert.Contains("btnPage4: 2", s[1]);
		Assert.Contains("rank: 25", s[2]);
		Assert.Contains("score: 100", s[2]);
		Assert.DoesNotContain("score: 2500", s[2]);
		Assert.Contains("score: 2500", s[3]);
	}

	[Fact]
	public void EmptyRankingOpensWithOnePage()
	{
		// With no rivals there is one page: btnPage3 shows 1, no rows are printed and btnPage4 has
		// nothing to tap. btnToOtherReturn then goes back to the Other tab.
		string[] s = Screens(HostRun.NewFolder(), Menu + ";tap tab5Other;wait 2;tap btnOtherRanking;wait 3;screen;tap btnRankingR;tap btnPage4;screen;tap btnToOtherReturn;wait 2;screen");
		Assert.Contains("panel pnRankingPage0", s[1]);
		Assert.Contains("btnPage3: 1", s[1]);
		Assert.DoesNotContain("rank:", s[1]);
		Assert.Contains("(nothing to tap: btnPage4)", s[1]);
		Assert.Contains("panel pnOtherPage0", s[3]);
		// The whole run, all segments together, must print no exception.
		Assert.DoesNotContain("Exception", string.Concat(s));
	}

	[Fact]
	public void OptionsAreSavedAndTheMigrationCodeShown()
	{
		string folder = HostRun.NewFolder();
		// Each slider is dragged to a screen x position, and the volumes these positions leave are
		// checked after the reload at the end.
		string[] s = Screens(folder, Menu + ";tap tab5Other;wait 2;tap btnOtherOption;wait 2;drag sliderBGM 530 0;drag sliderSE 380 0;drag sliderVoice 580 0;tap btnRadVideoRec_On;" +
			"tap btnToOtherReturn;wait 2;tap btnOtherMigration;wait 2;screen;tap btnDialog0;wait 1;tap btnToTitle;wait 3;screen");
		// No video recorder here: the video choice stays hidden and off.
		Assert.Contains("(nothing to tap: btnRadVideoRec_On)", s[0]);
		// The code is read from server.json for the player this run registered, so the test can
		// compare it with what the dialog printed.
		string code = (string)JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "server.json")))["players"]["100000001"]["migration_code"];
		// The \r is removed so the message and the code are joined by a single \n on every
		// platform.
		Assert.Contains("Your migration code:\n" + code, s[1].Replace("\r", ""));
		Assert.Contains("scene Title", s[2]);
		HostRun.Saved(folder);
		Assert.Equal(0.75f, App.appConfig.volumeBGM);
		Assert.Equal(0f, App.appConfig.volumeSE);
		Assert.Equal(1f, App.appConfig.volumeVoice);
	}

	[Fact]
	public void ResultAfterAClearShowsExpLevelUpAndAchievementThenTheUpgradeTab()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, Menu);
		HostRun.Saved(folder, p => p.exp = 40);
		// Trace: after the clear, btnDialog0 closes the level-up and s[2] shows the achievement.
		// btnDialog1 tries to share it, which fails in s[3]. Two btnDialog0 taps close the rest,
		// and btnGameResult opens the Upgrade tab in s[4].
		string[] s = Screens(folder, HostRun.Relaunch + ";tap btnStageStart;wait 7;touch 700 360;wait 3;touch 700 450;wait 4;touch 700 270;wait 4;wait 7;screen;" +
			"tap btnDialog0;wait 2;screen;tap btnDialog1;wait 1;screen;tap btnDialog0;wait 1;tap btnDialog0;wait 1;tap btnGameResult;wait 3;screen;tap btnToTitle;wait 3;screen");
		// 40 + 30 experience: level 2, 20 of the 100 to level 3.
		Assert.Contains("txtResultExp: 20 / 100", s[1]);
		Assert.Contains("Level up!", s[1]);
		Assert.Contains("Achievement: First Victory", s[2]);
		Assert.Contains("Could not post to Twitter.", s[3]);
		Assert.Contains("panel pnUpgradePage0", s[4]);
		Assert.Contains("level: 2", s[4]);
		Assert.Contains("scene Title", s[5]);
		Player p = HostRun.Saved(folder);
		Assert.Equal(2, p.level);
		// A stageProgress of 1 records that stage 1 was cleared.
		Assert.Equal(1, p.stageProgress);
		Assert.True(App.unlock.IsAchievementUnlocked("trophy_clear1"));
	}
}
