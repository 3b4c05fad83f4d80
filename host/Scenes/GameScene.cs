// Builds the Game scene as Unity would load it from its scene file: what its scripts read.
using UnityEngine;

static partial class Scenes
{
	// Game: GameCtrl plays the stage. Game space is world space less refGameWorldOrigin; with the cameras at
	// the world origin a game position is the screen pixel (960x640): the castle gate at x 160 on the left,
	// 13 lanes from y 560 (lane 0) down to y 80, the enemies enter at x 980. Colliders stand in front (z > 0).
	const int GuiLayer = 8, SkillLayer = 9;

	/// <summary>
	/// Builds the Game scene's objects top to bottom and wires each one into a GameCtrl field. A
	/// field is filled before the block that reads it: camera2d is looked up before cameraGame
	/// exists, and each gauge's Renderer is added before GetComponent fetches it.
	/// </summary>
	static void Game()
	{
		GameObject root = Kit.Common("Game");
		GameObject go = Kit.GO("GameCtrl", root);
		go.AddComponent<ServerComm>();
		go.AddComponent<ServerBuyItem>();
		go.AddComponent<ServerSave>();
		GameCtrl gc = go.AddComponent<GameCtrl>();
		// A second object gets its own ServerComm and ServerSave instances, so AsyncComm's
		// requests use components separate from those on GameCtrl's object.
		GameObject comm = Kit.GO("AsyncComm", root, "asynccomm");
		comm.AddComponent<ServerComm>();
		comm.AddComponent<ServerSendRankingSource>();
		comm.AddComponent<ServerSave>();
		comm.AddComponent<AsyncComm>();

		// This runs before cameraGame is created on the next lines, so the search under root
		// cannot return that camera.
		gc.camera2d = root.GetComponentInChildren<Camera>();
		GameObject cam = Kit.GO("cameraGame", root);
		gc.cameraGame = cam.AddComponent<Camera>();
		gc.cameraTransition = cam.AddComponent<CameraTransition>();
		// These are layer masks built from the layer numbers that Gui and SkillArea give their
		// colliders: 1 << 8 = 256 and 1 << 9 = 512.
		gc.guiLayer = 1 << GuiLayer;
		gc.skillLayer = 1 << SkillLayer;
		GameObject se = Kit.GO("seGame", root);
		se.AddComponent<AudioSource>();
		gc.seGame = se.AddComponent<SoundSE>();
		gc.seGame.sndClips = se.AddComponent<SoundClips>();
		// Every GameSE value gets a slot, but all slots stay null because no clip is loaded into
		// them.
		gc.seGame.sndClips.soundClips = new AudioClip[(int)GameSE.MAX];
		gc.genericDialog = Kit.Dialog(root);
		gc.ssCutinMovie = Kit.GO("ssCutinMovie", root).AddComponent<SsSprite>();

		// The field's anchors (game positions).
		GameObject field = Kit.GO("field", root);
		gc.refGameWorldOrigin = Ref("refGameWorldOrigin", field, 0, 0);
		// At game (-5000, -5000), world (-5480, -5320), far outside the 960x640 screen.
		gc.refDisplayOut = Ref("refDisplayOut", field, -5000, -5000);
		gc.refGateLine = new Transform[13];
		gc.refUnitReinforce = new Transform[13];
		for (int i = 0; i < 13; i++) {
			// Lane i lies at game y 560 - 40i, from 560 for lane 0 down to 80 for lane 12.
			// Reinforcements stand 60 px to the right of the gate line, at x 220.
			gc.refGateLine[i] = Ref("refGateLine" + i, field, 160, 560 - 40 * i);
			gc.refUnitReinforce[i] = Ref("refUnitReinforce" + i, field, 220, 560 - 40 * i);
		}
		gc.refUnitArcher = new Transform[5];
		// The offset alternates around y 300 as i goes 0 to 4: offsets 0, -1, +1, -2, +2 give y
		// 300, 260, 340, 220, 380.
		for (int i = 0; i < 5; i++) gc.refUnitArcher[i] = Ref("refUnitArcher" + i, field, 80, 300 + 40 * (i % 2 == 0 ? i / 2 : -(i + 1) / 2));
		// This assigns the same array, not a copy, so both fields hold the same five Transforms.
		gc.refUnitArcher_TypeB = gc.refUnitArcher;
		gc.refUnitKunoichiStart = new Transform[3];
		gc.refUnitKunoichi = new Transform[3];
		gc.refUnitKunoichiCastle = new Transform[3];
		for (int i = 0; i < 3; i++) {
			// The three columns are at x 300, 450 and 600. Units start at y 700, above the
			// 640-high screen, and then stand at y 600.
			gc.refUnitKunoichiStart[i] = Ref("refUnitKunoichiStart" + i, field, 300 + 150 * i, 700);
			gc.refUnitKunoichi[i] = Ref("refUnitKunoichi" + i, field, 300 + 150 * i, 600);
			// The castle spots are at x 120 and y 200, 320 and 440.
			gc.refUnitKunoichiCastle[i] = Ref("refUnitKunoichiCastle" + i, field, 120, 200 + 120 * i);
		}
		gc.refLongRangeAnchor = new Transform[4];
		// Four anchors sit on the middle row (y 320), at x 500, 560, 620 and 680.
		for (int i = 0; i < 4; i++) gc.refLongRangeAnchor[i] = Ref("refLongRangeAnchor" + i, field, 500 + 60 * i, 320);
		gc.refRightAnchor = Ref("refRightAnchor", field, 980, 320);
		gc.refBossBackAnchor = Ref("refBossBackAnchor", field, 820, 320);
		gc.refOdaSaku = Ref("refOdaSaku", field, 700, 320);
		gc.refUnitKunoichiAreaL = Ref("refUnitKunoichiAreaL", field, 200, 320);
		gc.refUnitKunoichiAreaR = Ref("refUnitKunoichiAreaR", field, 960, 320);
		gc.refUnitKunoichiMiss = Ref("refUnitKunoichiMiss", field, 980, 320);
		// At x -60 this start point is off the left edge. The starts at y 700 below are above the
		// top edge.
		gc.refUnitGeneralStart = Ref("refUnitGeneralStart", field, -60, 320);
		gc.refUnitGeneral = Ref("refUnitGeneral", field, 100, 320);
		gc.refUnitCarpenterStart = Ref("refUnitCarpenterStart", field, -60, 160);
		gc.refUnitCarpenter = Ref("refUnitCarpenter", field, 130, 200);
		gc.refUnitCarpenter2 = Ref("refUnitCarpenter2", field, 130, 440);
		gc.refUnitCarpenterEfx = Ref("refUnitCarpenterEfx", field, 120, 320);
		gc.refUnitReinforceStart = Ref("refUnitReinforceStart", field, 80, 700);
		gc.refUnitTeppouheiStart = Ref("refUnitTeppouheiStart", field, 80, 700);
		gc.refUnitEngineerStart = Ref("refUnitEngineerStart", field, -60, 320);
		gc.refUnitArtillerymanStart = Ref("refUnitArtillerymanStart", field, 60, 500);
		gc.refUnitHugeShip = Ref("refUnitHugeShip", field, 760, 320);
		gc.refUnitNinjaLimit = Ref("refUnitNinjaLimit", field, 300, 600);
		gc.refUnitNinjaStart = Ref("refUnitNinjaStart", field, 980, 600);
		gc.refBossThunder = Ref("refBossThunder", field, 480, 320);
		// The top and bottom lines lie 40 px beyond lane 0 (y 560) and lane 12 (y 80).
		gc.refGateLineTop = Ref("refGateLineTop", field, 160, 600);
		gc.refGateLineBottom = Ref("refGateLineBottom", field, 160, 40);
		gc.refScoreBorder1 = Ref("refScoreBorder1", field, 640, 320);
		gc.refScoreBorder2 = Ref("refScoreBorder2", field, 320, 320);
		// Each fire field is an array with a single anchor.
		gc.refGameOverFire1 = new[] { Ref("refGameOverFire1", field, 100, 480) };
		gc.refGameOverFire2 = new[] { Ref("refGameOverFire2", field, 100, 360) };
		gc.refGameOverFire3 = new[] { Ref("refGameOverFire3", field, 100, 240) };
		gc.refGameOverFire4 = new[] { Ref("refGameOverFire4", field, 100, 120) };

		// What GObject and the effects copy.
		gc.prefabUnit = Kit.Prefab("unit");
		gc.prefabUnit.AddComponent<SsSprite>();
		gc.prefabBullet = Kit.Prefab("bullet");
		gc.prefabBullet.AddComponent<PackedSprite>();
		gc.prefabEffect = Kit.Prefab("effect");
		gc.prefabEffect.AddComponent<PackedSprite>();
		gc.prefabHPBar = Kit.Prefab("hpbar");
		gc.prefabHPBar.AddComponent<UIProgressBar>();
		gc.prefabHPBar.AddComponent<GameStatusProgress>();
		// This field and the next hold the added component, not the prefab GameObject.
		gc.prefabPlayerEfx = Kit.Prefab("playerefx").AddComponent<PackedSprite>();
		gc.prefabUISsSprite = Kit.Prefab("uissprite").AddComponent<SsSprite>();

		// The HUD: the status (bars, texts, gate, pause) and the skill gauges, each a base panel.
		gc.refObjects = Kit.GO("refObjects", root);
		GameObject status = Kit.Panel("pnStatus", gc.refObjects, true);
		gc.ezspStatus = status.AddComponent<EZScreenPlacement>();
		// Game (480, 320) is the centre of the 960x640 screen.
		gc.ezspStatus.screenPos = new Vector3(480, 320, 0);
		gc.barHP = Bar("barHP", status, GameStatusProgress.Mode.Game_GaugeHP);
		gc.barMP = Bar("barMP", status, GameStatusProgress.Mode.Game_GaugeMP);
		gc.txtHP = Hud("txtHP", status, GameStatusText.Mode.GameScene_HP);
		gc.txtMP = Hud("txtMP", status, GameStatusText.Mode.GameScene_MP);
		gc.txtCurrency = Hud("txtCurrency", status, GameStatusText.Mode.GameScene_SoftCurrency);
		gc.txtHardCurrency = Hud("txtHardCurrency", status, GameStatusText.Mode.GameScene_HardCurrency);
		GameObject gate = Kit.GO("sprFieldGate", status);
		gate.AddComponent<PackedSprite>();
		gc.sprFieldGate = gate.AddComponent<GameStatusSprite>();
		gc.sprFieldGate.mode = GameStatusSprite.Mode.Game_FieldGate;
		gc.sprSkillRecoveryScale = Kit.GO("sprSkillRecoveryScale", status);
		gc.sprMPRecoveryScale = Kit.GO("sprMPRecoveryScale", status);
		// The pause button is placed near the top-right corner and is put on the GUI layer.
		Gui(Kit.Button("btnPause", status).gameObject, 920, 600);

		gc.pnSkill = Kit.Panel("pnSkill", gc.refObjects, true).GetComponent<UIPanel>();
		gc.skillGauge = new GameSkillGauge[App.DECKSET_NUM];
		for (int i = 0; i < App.DECKSET_NUM; i++) {
			GameObject b = Kit.Button("btnSkill" + i, gc.pnSkill.gameObject, 0, ButtonFlowBase.Mode.DRAG_AND_DROP).gameObject;
			// The gauges form a row along the bottom edge, spaced 90 px apart: x 60, 150, 240 and
			// so on.
			Gui(b, 60 + 90 * i, 60);
			b.AddComponent<Renderer>();
			GameSkillGauge g = b.AddComponent<GameSkillGauge>();
			g.deckIndex = i;
			g.gauge = b.GetComponent<Renderer>();
			g.fire = Kit.GO("fire", b).transform;
			g.fire.localPosition = new Vector3(0, 30, 0);
			g.fire.gameObject.AddComponent<Renderer>();
			g.fireFix = Kit.GO("fireFix", b).transform;
			g.fireFix.gameObject.AddComponent<Renderer>();
			g.icon = Kit.GO("icon", b).AddComponent<PackedSprite>();
			g.gaugeFullEfx = Kit.GO("gaugeFullEfx", b).AddComponent<PackedSprite>();
			gc.skillGauge[i] = g;
		}
		// Only these two HUD panels are bases. The blackout and pause panels below hang from root,
		// not from refObjects.
		gc.pnBases = new[] { status.GetComponent<UIPanel>(), gc.pnSkill };

		// Where a dragged skill may be dropped: the field (region 0) and the castle (region 1, the carpenter).
		gc.skillFieldRegion = new[] { Kit.GO("skillFieldRegion0", root), Kit.GO("skillFieldRegion1", root) };
		// Centred at x 580 with width 760, this area spans x 200 to 960. The castle area, centred
		// at x 100 with width 200, spans x 0 to 200, so the two areas meet without overlapping.
		SkillArea("skillAreaField", root, 580, 760, SkillType.REFINFORCE, SkillType.GENERAL, SkillType.KUNOICHI,
			SkillType.ENGINEER, SkillType.TEPPOUHEI, SkillType.ARTILLERYMAN);
		SkillArea("skillAreaCastle", root, 100, 200, SkillType.CARPENTER);
		gc.sprSkillGuideLine = new GameObject[13];
		// There is one guide line object per lane, 13 in all, matching refGateLine.
		for (int i = 0; i < 13; i++) gc.sprSkillGuideLine[i] = Kit.GO("sprSkillGuideLine" + i, root);

		gc.pnBlackout = Kit.Panel("pnBlackout", root, true).GetComponent<UIPanel>();
		gc.pnPause = Kit.Panel("pnPause", root, true).GetComponent<UIPanel>();
		// The pause buttons get no position or collider from Gui.
		foreach (string n in new[] { "btnPlay", "btnMenu", "btnHome" }) Kit.Button(n, gc.pnPause.gameObject);
	}

	// An anchor at a game position (the origin is at world (-480, -320)).
	static Transform Ref(string name, GameObject parent, float x, float y)
	{
		Transform t = Kit.GO(name, parent).transform;
		// Game (x, y) maps to world (x - 480, y - 320, 0). For example, the lane-0 gate point
		// (160, 560) becomes (-320, 240).
		t.position = new Vector3(x - 480, y - 320, 0);
		return t;
	}

	static GameStatusProgress Bar(string name, GameObject parent, GameStatusProgress.Mode mode)
	{
		// A UIProgressBar sits on the same object. The mode is set on the GameStatusProgress
		// returned to GameCtrl.
		GameObject go = Kit.GO(name, parent);
		go.AddComponent<UIProgressBar>();
		GameStatusProgress p = go.AddComponent<GameStatusProgress>();
		p.mode = mode;
		return p;
	}

	static GameStatusText Hud(string name, GameObject parent, GameStatusText.Mode mode)
	{
		GameStatusText t = Kit.Text(name, parent).gameObject.AddComponent<GameStatusText>();
		t.mode = mode;
		return t;
	}

	// A control on the GUI layer at a screen position: touches there do not aim the archers.
	static void Gui(GameObject go, float x, float y)
	{
		go.layer = GuiLayer;
		// Screen position is converted the same way as in Ref, but at z 5, with an 80x80 box
		// collider.
		go.transform.position = new Vector3(x - 480, y - 320, 5);
		go.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
	}

	// A skill-layer area over the full height of the screen, centred on screen x cx, width w.
	static void SkillArea(string name, GameObject parent, float cx, float w, params SkillType[] types)
	{
		GameObject go = Kit.GO(name, parent);
		go.layer = SkillLayer;
		// World y 0 is screen y 320, so a height of 640 covers the whole screen from y 0 to y 640.
		go.transform.position = new Vector3(cx - 480, 0, 10);
		go.AddComponent<BoxCollider>().size = new Vector3(w, 640, 1);
		// The area keeps the passed params array as the list of skill types it accepts.
		go.AddComponent<SkillAreaInfo>().targetSkillType = types;
	}
}
