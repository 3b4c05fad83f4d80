// Builds the Menu scene as Unity would load it from its scene file: what its scripts read.
using UnityEngine;

static partial class Scenes
{
	// Menu (MenuControl.cs, MenuControl.*.cs): the tab pages, the panels over them, the scroll they slide on, the
	// dialog, the loading screen prefab and the shop's charge object. Texts that show the player's state are
	// GameStatusTexts, as the scripts refresh them.
	static void Menu()
	{
		// Kit.Common builds the root with its ButtonManager and main camera; everything else in
		// the scene hangs under it or sits at the top level.
		GameObject root = Kit.Common("Menu");
		GameObject go = Kit.GO("MenuControl", root);
		// The server scripts are added to this object before MenuControl, so all seven are already
		// there when MenuControl is added.
		foreach (System.Type t in new[] { typeof(ServerComm), typeof(ServerSrvTime), typeof(ServerSave), typeof(ServerGetMigrationID), typeof(ServerBuyItem), typeof(ServerVersion), typeof(ServerLogRecord) })
			go.AddComponent(t);
		// RankingResult is a child with its own ServerComm, so ranking requests use a ServerComm
		// separate from the one on MenuControl.
		GameObject ranking = Kit.GO("RankingResult", go);
		ranking.AddComponent<ServerComm>();
		ranking.AddComponent<ServerGetRankingResult>();
		MenuControl mc = go.AddComponent<MenuControl>();

		// The charge object has its own copies of ServerComm, ServerVersion, ServerSave and
		// ServerSrvTime, separate from those on MenuControl.
		GameObject charge = Kit.GO("InApplicationCharge", root);
		foreach (System.Type t in new[] { typeof(ServerComm), typeof(ServerVersion), typeof(ServerSave), typeof(ServerSrvTime), typeof(ServerPurchaseDiamond) })
			charge.AddComponent(t);
		mc.inappCharge = charge.AddComponent<InApplicationCharge>();
		mc.genericDialog = Kit.Dialog(root);
		// Kit.Dialog makes every panel inactive, so includeInactive must be true or the search
		// finds nothing. The name has to match Kit.Dialog's spelling "Achivement".
		foreach (UIPanel dp in mc.genericDialog.GetComponentsInChildren<UIPanel>(true))
			if (dp.name == "Achivement") mc.sprDialogArchievementHCMsg = Kit.GO("sprDialogArchievementHCMsg", dp.gameObject).AddComponent<PackedSprite>();
		mc.ssCutinMovie = Kit.GO("ssCutinMovie", root).AddComponent<SsSprite>();
		mc.back2dClipDummy = MenuSprite("back2dClipDummy", root);
		mc.prefabLoadingUI = MenuLoadingPrefab();

		// The scroll the pages slide on, its anchors and the side tabs (each with its UV scroll and border).
		mc.scrollLeftAnchor = Kit.GO("scrollLeftAnchor", root).transform;
		// Only the left anchor is moved, to x = -480; the right anchor stays at the origin.
		mc.scrollLeftAnchor.position = new Vector3(-480, 0, 0);
		mc.scrollRightAnchor = Kit.GO("scrollRightAnchor", root).transform;
		mc.scrollShadow = Kit.GO("scrollShadow", root).AddComponent<Renderer>();
		MenuScrolls scrolls = mc.scrolls = Kit.GO("scrolls", root).AddComponent<MenuScrolls>();
		scrolls.baseMaterialPage = new Material();
		scrolls.baseMaterialEmblem = new Material();
		// Each slot list holds two entries, while each resource list holds five paths in tab
		// order: battle, upgrade, set, shop, other.
		scrolls.page = new[] { MenuSprite("page0", scrolls.gameObject).transform, MenuSprite("page1", scrolls.gameObject).transform };
		scrolls.emblem = new[] { MenuSprite("emblem0", scrolls.gameObject).transform, MenuSprite("emblem1", scrolls.gameObject).transform };
		scrolls.pageResFiles = new[] { "gui/menu/page_battle", "gui/menu/page_upgrade", "gui/menu/page_set", "gui/menu/page_shop", "gui/menu/page_other" };
		scrolls.emblemResFiles = new[] { "gui/menu/emblem_battle", "gui/menu/emblem_upgrade", "gui/menu/emblem_set", "gui/menu/emblem_shop", "gui/menu/emblem_other" };
		GameObject tabs = Kit.GO("scrollTabs", root);
		// The literal 12 sizes both the array and the loop, so change the two together. It also
		// equals the number of entries in pnTabPages.
		mc.scrollTab = new Transform[12];
		for (int i = 0; i < 12; i++) {
			// Each tab is named scrollTab0..scrollTab11 and has the children "uv" and "border".
			GameObject tab = Kit.GO("scrollTab" + i, tabs);
			Kit.GO("uv", tab).AddComponent<EFXUVScroll>();
			Kit.GO("border", tab).AddComponent<PackedSprite>();
			mc.scrollTab[i] = tab.transform;
		}

		// The panels over the pages.
		GameObject common = Kit.Panel("pnCommon", root, true);
		mc.pnCommon = common.GetComponent<UIPanel>();
		MenuStatus("level", common, GameStatusText.Mode.Player_Level);
		MenuStatus("coins", common, GameStatusText.Mode.Player_SoftCurrency);
		MenuStatus("koban", common, GameStatusText.Mode.Player_HardCurrency);
		// Only the two energy texts set RefreshPeriod to 0.5; the other status texts keep the
		// default period.
		MenuStatus("energy", common, GameStatusText.Mode.Player_EnergyMaxSet).RefreshPeriod = 0.5f;
		MenuStatus("energyRechargeTime", common, GameStatusText.Mode.Player_EnergyRechargeTime).RefreshPeriod = 0.5f;
		// This button is not stored on MenuControl; the flow tells it apart by its name alone.
		Kit.Button("tab4ShopCommon", common);
		mc.btnSocial = Kit.Button("btnSocial", common).gameObject;
		GameObject tabMenu = Kit.Panel("pnTabMenu", root, true);
		mc.pnTabMenu = tabMenu.GetComponent<UIPanel>();
		foreach (string n in new[] { "tab1Battle", "tab2Upgrade", "tab3Set", "tab4Shop", "tab5Other" }) Kit.Button(n, tabMenu);
		// MenuPanel makes a shown panel with one ButtonFlow per name given; pnBlackout and
		// pnHelpView get none.
		mc.pnToTitle = MenuPanel("pnToTitle", root, "btnToTitle");
		mc.pnLoginBonus = MenuPanel("pnLoginBonus", root, "btnLoginBonusNext");
		MenuStatus("loginBonus", mc.pnLoginBonus.gameObject, GameStatusText.Mode.LoginBonus_Message, "LOGINBONUS_MESSAGE");
		mc.pnBlackout = MenuPanel("pnBlackout", root);
		mc.pnHelpView = MenuPanel("pnHelpView", root);
		Kit.Button("btnHelpClose", mc.pnHelpView.gameObject, 1);	// the menu (group 0) is locked while a help picture shows
		mc.other_help_helpview_title = Kit.Text("helpTitle", mc.pnHelpView.gameObject);
		mc.other_help_helpview_sprite = MenuSprite("helpPicture", mc.pnHelpView.gameObject);
		mc.pnScrollTapguard = MenuPanel("pnScrollTapguard", root);
		mc.pnCurrencyBoostBadge = MenuPanel("pnCurrencyBoostBadge", root);

		// The tab pages (MenuControl.TabTypeToInfo gives their order), on the scroll.
		GameObject s = scrolls.gameObject;
		// MenuTab with one page and no commons gives a PagePanel whose only panel is
		// "pnBattlePage0".
		PagePanel battle = MenuTab("pnBattle", s, 1);
		PagePanel dayEvent = MenuTab("pnBattleDayEvent", s, 1);
		foreach (PagePanel stages in new[] { battle, dayEvent }) {	// both pages select and start a stage
			// The stage texts and buttons go on page 0 of each page, so the battle and day-event
			// pages carry duplicate names.
			GameObject sp = stages.pages[0].gameObject;
			MenuStatus("stage", sp, GameStatusText.Mode.StageSelect_SelectedStage);
			MenuStatus("stageEnergy", sp, GameStatusText.Mode.StageSelect_RequireEnergy);
			MenuStatus("stageScore", sp, GameStatusText.Mode.StageSelect_Score);
			Kit.Button("btnStageStart", sp);
			Kit.Button("btnEventChange", sp);
		}
		GameObject p = battle.pages[0].gameObject;
		// Only the two stage cursors use PRESS_REPEATABLE; every other Kit.Button here keeps the
		// default PRESS.
		mc.battle_cursor_l = Kit.Button("btnStageL", p, 0, ButtonFlowBase.Mode.PRESS_REPEATABLE).gameObject;
		mc.battle_cursor_r = Kit.Button("btnStageR", p, 0, ButtonFlowBase.Mode.PRESS_REPEATABLE).gameObject;
		mc.battle_videorec_view = Kit.Button("btnVideoCommunity", p).gameObject;
		mc.battle_videorec_facetoggle = Kit.GO("battle_videorec_facetoggle", p).AddComponent<UIStateToggleBtn>();
		// The toggle's states run "checked" first and "unchecked" second, in that order.
		mc.battle_videorec_facetoggle.states = new[] { "checked", "unchecked" };

		// The "common" argument becomes a panel named "pnUpgradeCommon", because MenuTab replaces
		// "common" with the tab name plus "Common".
		PagePanel upgrade = MenuTab("pnUpgrade", s, 3, "common");
		foreach (string n in new[] { "btnUpgradeStart", "btnUpgradePageL", "btnUpgradePageR" }) Kit.Button(n, upgrade.commons[0].gameObject);
		// Each row lists pairs of button name and UI name, one row per upgrade page. The pages
		// hold five, five and two radio buttons.
		string[][] upgrades = {
			new[] { "btnUpg1Power", "power", "btnUpg1Speed", "speed", "btnUpg1Corps", "corps", "btnUpg1Castle_HP", "castle_hp", "btnUpg1Morale", "morale" },
			new[] { "btnUpg2Refinforce", "skill_reinforce", "btnUpg2General", "skill_general", "btnUpg2Ninja", "skill_kunoichi", "btnUpg2Engineer", "skill_engineer", "btnUpg2Carpenter", "skill_carpenter" },
			new[] { "btnUpg3Gunner", "skill_teppouhei", "btnUpg3Artilleryman", "skill_artilleryman" },
		};
		// One description text goes on each of the three upgrade pages, which is why the array has
		// length 3 to match MenuTab's page count.
		mc.txtUpgradeDescription = new SpriteText[3];
		for (int i = 0; i < 3; i++) {
			p = upgrade.pages[i].gameObject;
			// The loop steps by 2 and reads j + 1, so every row needs an even length. Page 0's
			// first pass makes radio "btnUpg1Power" with UI name "power", plus a child text
			// "lv_power" that uses Upgrade_Archer_Level, data "power" and value 1.
			for (int j = 0; j < upgrades[i].Length; j += 2) {
				GameObject b = MenuRadio(upgrades[i][j], p, upgrades[i][j + 1]);
				// Page 0 uses Upgrade_Archer_Level, while pages 1 and 2 use Upgrade_Skill_Level.
				// The UI name goes into data, so each status text knows which upgrade it shows.
				MenuStatus("lv_" + upgrades[i][j + 1], b, i == 0 ? GameStatusText.Mode.Upgrade_Archer_Level : GameStatusText.Mode.Upgrade_Skill_Level, upgrades[i][j + 1], 1);
			}
			mc.txtUpgradeDescription[i] = Kit.Text("upgradeDescription" + i, p);
		}

		// These common names are not "common", so MenuTab uses them as they stand:
		// "pnCommonSetPage0" and "pnCommonSetPage1".
		PagePanel set = MenuTab("pnSet", s, 2, "pnCommonSetPage0", "pnCommonSetPage1");
		p = set.pages[0].gameObject;
		// The deck slot radios sit under their own "deck" child, so they form a group apart from
		// the skill buttons and the unit radios.
		GameObject slots = Kit.GO("deck", p);
		for (int i = 0; i < App.DECKSET_NUM; i++) MenuRadio("btnSet" + i, slots, null);
		foreach (string[] k in new[] { new[] { "Reinforce", "skill_reinforce" }, new[] { "General", "skill_general" }, new[] { "Ninja", "skill_kunoichi" },
			new[] { "Engineer", "skill_engineer" }, new[] { "Carpenter", "skill_carpenter" }, new[] { "Gunner", "skill_teppouhei" }, new[] { "Artilleryman", "skill_artilleryman" } })
			Kit.Button("btnSet" + k[0], p).UI_name = k[1];
		p = set.pages[1].gameObject;
		// btnSetUnit0 gets the empty string as its UI name. btnSetUnit1 to btnSetUnit3 each take
		// element 0 of their App animation array.
		string[] units = { "", App.PLAYER_ANIMATION_NINJA[0], App.PLAYER_ANIMATION_HIMEBC[0], App.PLAYER_ANIMATION_WOMENARCHER[0] };
		for (int i = 0; i < units.Length; i++) MenuRadio("btnSetUnit" + i, p, units[i]);
		mc.pnCommonSetPage0 = set.commons[0];
		mc.pnCommonSetPage1 = set.commons[1];
		// Common panel 0 holds the right page cursor, the help button and the deck text; common
		// panel 1 holds the left cursor, unit select and the unit text.
		p = set.commons[0].gameObject;
		Kit.Button("btnSetPageR", p);
		Kit.Button("btnSetHelp", p);
		mc.txtDeckSetDescription = Kit.Text("deckDescription", p);
		p = set.commons[1].gameObject;
		Kit.Button("btnSetPageL", p);
		Kit.Button("btnUnitSelect", p);
		mc.txtUnitSetDescription = Kit.Text("unitDescription", p);

		PagePanel shop = MenuTab("pnShop", s, 1, "common");
		p = shop.pages[0].gameObject;
		p.AddComponent<SyncPosition>();
		for (int i = 0; i < 3; i++) {
			// The button's UI_value and the Shop_Title text's value share the index, so btnShop2
			// has UI_value 2 and goes with text "shop2", which has value 2.
			Kit.Button("btnShop" + i, p).UI_value = i;
			MenuStatus("shop" + i, p, GameStatusText.Mode.Shop_Title, null, i);
		}
		foreach (string n in new[] { "btnShopEnergyCharge", "btnShopExpCharge", "btnShopFreeCurrency", "btnShopShikinkessai" }) Kit.Button(n, p);
		MenuStatus("energyChargePrice", p, GameStatusText.Mode.Shop_EnergyChargePrice);
		MenuStatus("expChargePrice", p, GameStatusText.Mode.Shop_ExpChargePrice);
		p = shop.commons[0].gameObject;
		Kit.Button("btnShopPageL", p);
		// Both page cursors are built, but only the right one is stored on MenuControl.
		mc.shop_cursor_r = Kit.Button("btnShopPageR", p).gameObject;

		PagePanel other = MenuTab("pnOther", s, 1);
		p = other.pages[0].gameObject;
		foreach (string n in new[] { "btnOtherArchivement", "btnOtherHelp", "btnOtherOption", "btnOtherRanking", "btnOtherMigration" }) Kit.Button(n, p);
		mc.btnSoundTrackLink = Kit.Button("btnOtherSoundtrack", p).gameObject;
		mc.btnPromotionCodeLink = Kit.Button("btnOtherPromotionCode", p).gameObject;
		// The player name is drawn with the system font; the consumer ID is a status text.
		mc.stxtOtherPlayerName = MenuSysFont("playerName", p);
		MenuStatus("consumerId", p, GameStatusText.Mode.ConsumerID);

		PagePanel rank = MenuTab("pnRanking", s, 1);
		p = rank.pages[0].gameObject;
		mc.refRank1Left = Kit.GO("refRank1Left", p).transform;
		mc.refRank1Right = Kit.GO("refRank1Right", p).transform;
		// btnToOtherReturn is built again on the option, achievement and help pages, so each page
		// has a button with that name.
		foreach (string n in new[] { "btnRankingL", "btnRankingR", "btnRankingFirst", "btnRankingLast", "btnToOtherReturn" }) Kit.Button(n, p);
		mc.btnRankingPage = new UIButton3D[5];
		for (int i = 0; i < 5; i++) {
			// The page buttons are named btnPage1..btnPage5 for i from 0 to 4, and each object
			// holds a SpriteText and a ButtonFlowButton3D.
			GameObject b = Kit.GO("btnPage" + (i + 1), p);
			b.AddComponent<SpriteText>();
			b.AddComponent<ButtonFlowButton3D>();
			mc.btnRankingPage[i] = b.GetComponent<UIButton3D>();
		}
		// The ranking row and its rank, score and name cells are all made by Kit.Prefab, outside
		// the scene. The cells are then parented to the row, and MenuScoreItem on the row points
		// at their text components.
		GameObject row = Kit.Prefab("rankingScore");
		GameObject[] cells = { Kit.Prefab("rank"), Kit.Prefab("score"), Kit.Prefab("name") };
		foreach (GameObject c in cells) c.transform.parent = row.transform;
		MenuScoreItem item = mc.prefabRankingScore = row.AddComponent<MenuScoreItem>();
		item.txRank = cells[0].AddComponent<SpriteText>();
		item.txScore = cells[1].AddComponent<SpriteText>();
		// The name cell uses the GameObject overload, so the cell itself gets a Renderer, a
		// SysFontText and its SpriteText.
		item.sftName = MenuSysFont(cells[2]);

		PagePanel option = MenuTab("pnOption", s, 1);
		p = option.pages[0].gameObject;
		MenuOtherOptionSlider.Type[] sliders = { MenuOtherOptionSlider.Type.BGM, MenuOtherOptionSlider.Type.SE, MenuOtherOptionSlider.Type.Voice };
		// The sliders are named from the enum, such as "sliderBGM", and stacked 50 units apart
		// downward, so BGM sits at y 0, SE at -50 and Voice at -100, each 200 wide.
		for (int i = 0; i < sliders.Length; i++) {
			GameObject sl = Kit.GO("slider" + sliders[i], p);
			sl.transform.localPosition = new Vector3(0, -50 * i, 0);
			sl.AddComponent<UISlider>().width = 200;
			sl.AddComponent<MenuOtherOptionSlider>().type = sliders[i];
		}
		// Both video radios sit under the "videoRec" child, so they form one group with nothing
		// else in it.
		mc.goOptionVideoGroupUI = Kit.GO("videoRec", p);
		mc.btnRadVideoRec_On = MenuRadio("btnRadVideoRec_On", mc.goOptionVideoGroupUI, null).GetComponent<UIRadioBtn>();
		mc.btnRadVideoRec_Off = MenuRadio("btnRadVideoRec_Off", mc.goOptionVideoGroupUI, null).GetComponent<UIRadioBtn>();
		foreach (string n in new[] { "btnOptionFacebook", "btnOptionTwitter", "btnToOtherReturn" }) Kit.Button(n, p);

		PagePanel achievement = MenuTab("pnAchievement", s, 1);
		p = achievement.pages[0].gameObject;
		// MenuRows makes btnAchive1..btnAchive8 and renames their label texts
		// txtAchive1..txtAchive8.
		mc.other_achivement_baseobject = MenuRows("btnAchive", p, 8);
		mc.other_achivement_page_cursor_l = Kit.Button("btnAchivePageL", p).gameObject;
		mc.other_achivement_page_cursor_r = Kit.Button("btnAchivePageR", p).gameObject;
		Kit.Button("btnAchiveSNS", p);
		Kit.Button("btnToOtherReturn", p);
		mc.stOther_achivement_ballonHC = Kit.GO("ballonHC", p).AddComponent<PackedSprite>();

		// Help has two pages plus "pnHelpCommon". The index i / 4 puts btnHelp1..btnHelp4 on page
		// 0 and btnHelp5..btnHelp8 on page 1, and each Help_Title text carries value i from 0 to
		// 7.
		PagePanel help = MenuTab("pnHelp", s, 2, "common");
		for (int i = 0; i < 8; i++) {
			GameObject b = Kit.Button("btnHelp" + (i + 1), help.pages[i / 4].gameObject).gameObject;
			MenuStatus("helpTitle" + i, b, GameStatusText.Mode.Help_Title, null, i);
		}
		p = help.commons[0].gameObject;
		foreach (string n in new[] { "btnHelpCategoryL", "btnHelpCategoryR", "btnToOtherReturn" }) Kit.Button(n, p);

		PagePanel result = MenuTab("pnGameResult", s, 1);
		p = result.pages[0].gameObject;
		MenuStatus("resultTitle", p, GameStatusText.Mode.GameResult_Title);
		mc.barResultExp = Kit.GO("barResultExp", p).AddComponent<UIProgressBar>();
		mc.txtResultExp = Kit.Text("txtResultExp", p);
		mc.txtResultSC = Kit.Text("txtResultSC", p);
		mc.txtResultHC = Kit.Text("txtResultHC", p);
		mc.txtResultDefeatUnit = Kit.Text("txtResultDefeatUnit", p);
		mc.txtResultLifePer = Kit.Text("txtResultLifePer", p);
		mc.txtResultBossScore = Kit.Text("txtResultBossScore", p);
		mc.txtResultScore = Kit.Text("txtResultScore", p);
		Kit.Button("btnGameResult", p);
		// btnVideoCommunity already exists on the battle page, so both pages have a button with
		// this name.
		mc.goResultVideoShare = Kit.Button("btnVideoShare", p).gameObject;
		mc.goResultVideoView = Kit.Button("btnVideoCommunity", p).gameObject;

		PagePanel helpDetail = MenuTab("pnHelpDetail", s, 1);
		p = helpDetail.pages[0].gameObject;
		// Four rows btnHelpPage1..btnHelpPage4 are made, and their texts are renamed
		// txtHelpPage1..txtHelpPage4.
		mc.other_help_page_baseobject = MenuRows("btnHelpPage", p, 4);
		mc.other_help_page_cursor_l = Kit.Button("btnHelpPageL", p).gameObject;
		mc.other_help_page_cursor_r = Kit.Button("btnHelpPageR", p).gameObject;
		mc.other_help_page_cursor_r.SetActive(false);	// shown when a category has more pages than rows
		Kit.Button("btnToHelpCategoryReturn", p);

		// dayEvent is built second but placed last, at index 11; the array holds 12 entries.
		mc.pnTabPages = new[] { battle, upgrade, set, shop, other, rank, option, achievement, help, result, helpDetail, dayEvent };
		// Option pages get an empty array rather than null.
		mc.pnOptionPages = new PagePanel[0];
	}

	// A tab's PagePanel: its pages and its common panels (by name), each a UIPanel.
	static PagePanel MenuTab(string name, GameObject parent, int pages, params string[] commons)
	{
		// Every page is named after the tab plus "Page" and its index, for example "pnSetPage1"
		// for the second page of pnSet.
		GameObject go = Kit.GO(name, parent);
		PagePanel pp = go.AddComponent<PagePanel>();
		pp.pages = new UIPanel[pages];
		// MenuTab creates every page and common panel shown, unlike Kit.Panels, which hides its
		// panels.
		for (int i = 0; i < pages; i++) pp.pages[i] = Kit.Panel(name + "Page" + i, go, true).GetComponent<UIPanel>();
		pp.commons = new UIPanel[commons.Length];
		// Names other than "common" are used verbatim. With name "pnShop" and commons {"common"},
		// the only common panel is "pnShopCommon".
		for (int i = 0; i < commons.Length; i++) pp.commons[i] = Kit.Panel(commons[i] == "common" ? name + "Common" : commons[i], go, true).GetComponent<UIPanel>();
		return pp;
	}

	// A panel with its buttons.
	static UIPanel MenuPanel(string name, GameObject parent, params string[] buttons)
	{
		GameObject go = Kit.Panel(name, parent, true);
		foreach (string b in buttons) Kit.Button(b, go);
		return go.GetComponent<UIPanel>();
	}

	// A text the scripts refresh from the player, the session or the master data.
	static GameStatusText MenuStatus(string name, GameObject parent, GameStatusText.Mode mode, string data = null, int value = 0)
	{
		// The label and the GameStatusText share one object. With the defaults, data stays null
		// and value stays 0.
		GameStatusText st = Kit.Text(name, parent).gameObject.AddComponent<GameStatusText>();
		st.mode = mode;
		st.data = data;
		st.value = value;
		return st;
	}

	// A radio button of the flow (the buttons under one parent are one group); uiName is what it stands for.
	static GameObject MenuRadio(string name, GameObject parent, string uiName)
	{
		// The radio buttons under one parent form one group, and a null uiName leaves UI_name
		// null.
		GameObject go = Kit.GO(name, parent);
		go.AddComponent<UIRadioBtn>();
		Kit.Text("label", go);
		go.AddComponent<ButtonFlowRadioBtn>().UI_name = uiName;
		return go;
	}

	// Rows <prefix>1..n, each a button whose text MenuControl fills (MenuTextIndex, index = row on the page).
	static MenuTextIndex[] MenuRows(string prefix, GameObject parent, int n)
	{
		// With prefix "btnAchive" and n = 8, the loop makes btnAchive1..btnAchive8 with index
		// 0..7.
		MenuTextIndex[] rows = new MenuTextIndex[n];
		for (int i = 0; i < n; i++) {
			ButtonFlow b = Kit.Button(prefix + (i + 1), parent);
			rows[i] = b.gameObject.AddComponent<MenuTextIndex>();
			rows[i].index = i;
			rows[i].sprtext = b.GetComponentInChildren<SpriteText>();
			// Substring(3) drops the first three characters, so "btnHelpPage" gives "HelpPage" and
			// the first row's text becomes "txtHelpPage1". A prefix shorter than three characters
			// would throw here.
			rows[i].sprtext.name = "txt" + prefix.Substring(3) + (i + 1);
		}
		return rows;
	}

	static Sprite MenuSprite(string name, GameObject parent)
	{
		// The Sprite is added after a Renderer on the same object.
		GameObject go = Kit.GO(name, parent);
		go.AddComponent<Renderer>();
		return go.AddComponent<Sprite>();
	}

	// Text drawn with the system font (SysFontText on a sprite).
	static SysFontText MenuSysFont(string name, GameObject parent)
	{
		return MenuSysFont(Kit.GO(name, parent));
	}

	static SysFontText MenuSysFont(GameObject go)
	{
		go.AddComponent<Renderer>();
		SysFontText sf = go.AddComponent<SysFontText>();
		// The SpriteText sits on the same object as the SysFontText it is assigned to.
		sf.stText = go.AddComponent<SpriteText>();
		return sf;
	}

	// The loading screen shown on the way to the Game scene (LoadingHelp, tag loadingUI).
	static LoadingHelp MenuLoadingPrefab()
	{
		// The loading screen is a prefab tagged "loadingUI" and is not placed in the scene.
		GameObject go = Kit.Prefab("LoadingUI", "loadingUI");
		GameObject[] parts = { Kit.Prefab("camera"), Kit.Prefab("pnBase"), Kit.Prefab("loading"), Kit.Prefab("title"), Kit.Prefab("wall") };
		// Index 0 (camera) and index 1 (pnBase) go under LoadingUI, while index 2 to 4 (loading,
		// title, wall) go under pnBase, so reordering parts changes the hierarchy.
		for (int i = 0; i < parts.Length; i++) parts[i].transform.parent = (i < 2 ? go : parts[1]).transform;
		LoadingHelp lh = go.AddComponent<LoadingHelp>();
		// The loading text comes from the game text id "LOADING_MESSAGE".
		lh.baseTextID = "LOADING_MESSAGE";
		lh.camui = parts[0].AddComponent<Camera>();
		lh.pnBase = parts[1].AddComponent<UIPanel>();
		lh.stLoading = parts[2].AddComponent<SpriteText>();
		lh.stTitle = parts[3].AddComponent<SpriteText>();
		parts[4].AddComponent<Renderer>();
		lh.sprWall = parts[4].AddComponent<Sprite>();
		return lh;
	}
}
