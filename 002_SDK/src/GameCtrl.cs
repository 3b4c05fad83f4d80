/*
 * Runs one battle scene as a Unity MonoBehaviour, one part of the partial GameCtrl class. Awake
 * builds a unit list for each gate line and masks both cameras. Start turns the world positions of
 * many reference Transforms into game coordinates, measured from refGameWorldOrigin, then builds
 * the clip bounds, initializes GObject and starts the StateInitialize coroutine. Update and
 * LateUpdate drive gamemain_update and gamemain_lateupdate only while isMainLoop is set and the
 * game is not paused. Sound effects asked for with playSE are counted during a frame and played
 * once each in LateUpdate. The same file also holds the AI handlers for bonus units and the state
 * setup for bosses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameCtrl : MonoBehaviour
{
	private const int GAMEUI_GROUPINDEX = 0;
	/// <summary>
	/// Stored in a unit's aiTargetUnitID to make the castle its target, while -1 means no target,
	/// so it shares the value space of unit ids.
	/// </summary>
	public const int GAMEUNIT_ID_CASTLE = 0;
	private const string dialog_ok = "Ok";
	private const string dialog_yesno = "YesNo";
	private const int TOPPUCOUNT = 20;
	
	/// <summary>
	/// Added once to the full width and once to the full height of the clip box built in Start, and
	/// a Bounds size is centred, so 60 gives a margin of 30 beyond each screen edge.
	/// </summary>
	public float clipExtentSize = 60.0f;

	public Camera cameraGame = null;
	public Camera camera2d = null;
	public CameraTransition cameraTransition = null;
	public GenericDialog genericDialog = null;

	public SsSprite ssCutinMovie = null;
	
	/// <summary>
	/// Hold the cameras' original culling masks, saved in Awake before the masks are overwritten.
	/// </summary>
	private int cameraGame_layer = 0;
	private int camera2d_layer = 0;

	public GameObject refObjects = null;

	private IAppVideoRecorder videoRecorder;

	/// <summary>
	/// Each ref Transform is read only in Start, where it becomes a game-space position in the
	/// matching pos field; moving one later has no effect on the game.
	/// </summary>
	public Transform refGameWorldOrigin = null;	// world
	public Transform[] refGateLine = null;		// world
	public Transform[] refUnitArcher = null;	// world
	public Transform[] refUnitArcher_TypeB = null;	// world
	public Transform[] refUnitKunoichiStart = null;	// world
	public Transform[] refUnitKunoichi = null;		// world
	public Transform refUnitKunoichiAreaL = null;		// world
	public Transform refUnitKunoichiAreaR = null;		// world
	public Transform refUnitKunoichiMiss = null;		// world
	public Transform[] refUnitKunoichiCastle = null;	// world
	public Transform refUnitGeneralStart = null;	// world
	public Transform refUnitGeneral = null;			// world
	public Transform refUnitCarpenterStart = null;	// world
	public Transform refUnitCarpenter = null;		// world
	public Transform refUnitCarpenter2 = null;		// world
	public Transform refUnitCarpenterEfx = null;	// world
	public Transform refUnitReinforceStart = null;	// world
	public Transform[] refUnitReinforce = null;	// world
	public Transform refUnitTeppouheiStart = null;	// world
	public Transform refUnitEngineerStart = null;	// world
	public Transform refUnitArtillerymanStart = null;	// world
	public Transform refUnitHugeShip = null;	// world
	public Transform refUnitNinjaLimit = null;	// world
	public Transform refUnitNinjaStart = null;	// world
	public Transform refScoreBorder1 = null;	// world
	public Transform refScoreBorder2 = null;	// world
	public Transform refLeftAnchor = null;		// world
	public Transform refRightAnchor = null;		// world
	public Transform[] refLongRangeAnchor = null;	// world
	public Transform refOdaSaku = null;			// world
	public Transform refBossBackAnchor = null;	// world
	public Transform refBossThunder = null;		// world
	public Transform refDisplayOut = null;		// world
	public Transform refGateLineTop = null;		// world
	public Transform refGateLineBottom = null;	// world
	public Transform[] refGameOverFire1 = null;	// world
	public Transform[] refGameOverFire2 = null;	// world
	public Transform[] refGameOverFire3 = null;	// world
	public Transform[] refGameOverFire4 = null;	// world
	
	//
	// world座標系 -> game座標系
	//
	private Vector3 wposDisplayOut;
	/// <summary>
	/// All game coordinates are world positions minus this origin.
	/// </summary>
	private Vector3 wposGameWorldOrigin;
	private Vector3[] posGateLine;
	private Vector3[] posUnitArcher;
	/// <summary>
	/// Each entry is archer i's position minus archer 0's, as a 2D offset: archers at (10,5) and
	/// (10,-15) give offsets (0,0) and (0,-20).
	/// </summary>
	private Vector2[] ofsUnitArcher;
	private Vector3[] posUnitKunoichiStart;
	private Vector3[] posUnitKunoichi;
	private Vector3 posUnitKunoichiAreaL;
	private Vector3 posUnitKunoichiAreaR;
	private Vector3 posUnitKunoichiMiss;
	private Vector3[] posUnitKunoichiCastle;
	private Vector3 posUnitGeneralStart;
	private Vector3 posUnitGeneral;
	private Vector3 posUnitCarpenterStart;
	private Vector3 posUnitCarpenter;
	private Vector3 posUnitCarpenter2;
	private Vector3 posUnitCarpenterEfx;
	private Vector3 posUnitReinforceStart;
	private Vector3[] posUnitReinforce;
	private Vector3 posUnitTeppouheiStart;
	private Vector3 posUnitEngineerStart;
	private Vector3 posUnitArtillerymanStart;
	private Vector3 posUnitHugeShip;
	private Vector3 posUnitNinjaLimit;
	private Vector3 posUnitNinjaStart;
	private Vector3 posBossThunder;
	private Vector3 posScoreBorder1;
	private Vector3 posScoreBorder2;
	private Vector3 posGateLineTop;
	private Vector3 posGateLineBottom;
	private Vector3 posRightAnchor;
	private Vector3[] posLongRangeAnchor;
	private Vector3 posOdaSaku;
	private Vector3 posBossBackAnchor;
	/// <summary>
	/// Number of field lines, taken from refGateLine; it sets how many per-line unit lists Awake
	/// creates.
	/// </summary>
	private int gateLineCount;
	private Vector3 posTakedaStormLine;

	private int[] gamemain_unit_ai_collineofs = {0, -1, 1};
	private int[] gamemain_unit_ai_attackrange_ud = new int[5];
	
	#pragma warning disable 649
	/// <summary>
	/// Filled in Start as a box the size of the camera viewport plus clipExtentSize, 10000 deep,
	/// centred on the game-space position of the world's zero point.
	/// </summary>
	private Bounds clipGameWorld;
	#pragma warning restore 649

	public UIPanel[] pnBases = null;
	public UIPanel pnBlackout = null;
	public UIPanel pnPause = null;
	public UIPanel pnSkill = null;
	public LayerMask guiLayer;
	public LayerMask skillLayer;
	
	public GameStatusProgress barHP = null;
	public GameStatusProgress barMP = null;
	public GameSkillGauge[] skillGauge = null;
	
	public GameStatusText txtCurrency = null;
	public GameStatusText txtHardCurrency = null;
	public GameStatusText txtHP = null;
	public GameStatusText txtMP = null;
	
	public GameStatusSprite sprFieldGate = null;
	
	public GameObject[] skillFieldRegion = null;
	public GameObject[] sprSkillGuideLine = null;
	public GameObject sprSkillRecoveryScale = null;
	public GameObject sprMPRecoveryScale = null;
	
	public EZScreenPlacement ezspStatus = null;
	
	public GameObject prefabUnit = null;
	public GameObject prefabBullet = null;
	public GameObject prefabHPBar = null;
	public GameObject prefabEffect = null;

	public PackedSprite prefabPlayerEfx = null;
	public float offsetZPlayerEfx = 0;
	public SsSprite prefabUISsSprite = null;

	private SoundBGM bgm;
	private SoundSE seMenu;
	public SoundSE seGame;
	private int[] skillLineWork = new int[13];
	/// <summary>
	/// Per-frame request count for each GameSE value; Update clears it, and LateUpdate plays every
	/// entry above zero once.
	/// </summary>
	private int[] frame_gamesound;
	
	private SSAResource[] ssa_unit;
	private SSAResource ssa_cutin;
	
	private GameUnit[] unitPlayer;
	/// <summary>
	/// Indexed by gate line, so fieldUnitPlayer[k] and fieldUnitEnemy[k] hold the units on line k.
	/// </summary>
	private List<GameUnit>[] fieldUnitPlayer;
	private List<GameUnit>[] fieldUnitEnemy;

	private LinkedList<GameArrow> arrowPlayer;
	private LinkedList<GameArrow> arrowEnemy;
	
	private PackedSprite[] sprPlayerEfx;
	private PackedSprite[] sprGateFlame;
	private LinkedList<SsSprite> fieldSSEffect;

	/// <summary>
	/// Update and LateUpdate do nothing until this is true.
	/// </summary>
	private bool isMainLoop;
	private bool isGameInput;
	private bool isGamePause;
	private bool isGamePauseUnit;
	private bool isPause;
	/// <summary>
	/// A pause request waiting to be applied; LateUpdate turns it into isPause at a frame boundary.
	/// </summary>
	private bool isPauseChange;

	private SSAResource cutinmovie_ssa;
	private bool work_enemy_ai_nearplayer_check_done;
	private GameUnit work_enemy_ai_nearplayer;
	private bool bossskill_available_fukuhei;

	private LinkedList<SkillKunoichiKunai> bossskill_kunoichi_kunai;

	/// <summary>
	/// Units queued here have ended their death or goal sequence; the comments below say their
	/// GameObjects are removed at the end of the frame.
	/// </summary>
	private List<GameUnit> listUnitDestoy;
	private List<FieldLineChange> listUnitFieldLineChange;
	private float enemyHPBarPosition_z;
	private bool update_mprecovery;
	private int bossStatus;

	private Vector2 arrowTarget;
	private float arrowRange;
	private Vector2 arrowRangePos1;
	private bool arrowTouch1;
	private float arrowRangeFix;
	private float arrowRangeDistance;
	private bool arrowRangeChange;
	private int arrowFirstFire;
	private bool arrowFire;
	private Vector3 arrowPositionOffet;
	
	private bool isSkillDragging;
	private int idxSkillDragging;
	private float wheelRange;

	private Vector3 posSkillArtilleryman_targetpos;

	
	/// <summary>
	/// Runs before Start, so the per-line lists and the sound counters exist before any other setup
	/// uses them.
	/// </summary>
	private void Awake()
	{
		isMainLoop = false;
		isPause = false;
		isPauseChange = false;
		isGameInput = false;
		
		// refGateLine must be set in the inspector; if it is null, Length throws here and none of
		// the lists are built.
		gateLineCount = refGateLine.Length;
		
		fieldUnitEnemy = new List<GameUnit>[gateLineCount];
		for (int i = 0; i < gateLineCount; i++) {
			// Each line's list starts with room for 128 units, so it needs no early reallocation.
			fieldUnitEnemy[i] = new List<GameUnit>(128);
		}
		
		fieldUnitPlayer = new List<GameUnit>[gateLineCount];
		for (int i = 0; i < gateLineCount; i++) {
			fieldUnitPlayer[i] = new List<GameUnit>(128);
		}
		
		arrowPlayer = new LinkedList<GameArrow>();
		arrowEnemy = new LinkedList<GameArrow>();
		
		fieldSSEffect = new LinkedList<SsSprite>();

		// One slot per GameSE value; playSE indexes this by the enum's integer.
		frame_gamesound = new int[(int)GameSE.MAX];
		
		camera2d_layer = camera2d.cullingMask;
		// The old mask was saved in camera2d_layer just above, so the camera's original mask is
		// kept before it is overwritten.
		camera2d.cullingMask = -2146959360;	// hide camera2d
		
		cameraGame_layer = cameraGame.cullingMask;
		cameraGame.cullingMask = -2146959360;	// hide cameraGame
	}
	
	private void Start()
	{
		// Subscribes the UI flow handlers to static events on ButtonFlowBase.
		ButtonFlowBase.flowPreCheckEvent += gamemain_ui_preflow;
		ButtonFlowBase.flowEvent += gamemain_ui_flow;
		
		bgm = SoundBGM.GetObjectInScene();
		seMenu= SoundSE.GetMenuSEObjectInScene();
		
		// The origin has to be read before any WorldToGame call below, since each of them
		// subtracts it.
		wposGameWorldOrigin = refGameWorldOrigin.position;
		wposDisplayOut = refDisplayOut.position;
		
		// The ROGUE run type takes archer positions from refUnitArcher; every other run type uses
		// refUnitArcher_TypeB.
		if (App.runType == AppRunType.ROGUE) {
			posUnitArcher = new Vector3[refUnitArcher.Length];
			for (int i = 0; i < posUnitArcher.Length; i++) { posUnitArcher[i] = WorldToGame(refUnitArcher[i]); }
		} else {
			posUnitArcher = new Vector3[refUnitArcher_TypeB.Length];
			for (int i = 0; i < posUnitArcher.Length; i++) { posUnitArcher[i] = WorldToGame(refUnitArcher_TypeB[i]); }
		}

		// The offsets are relative to archer 0, so posUnitArcher must be filled before this loop.
		ofsUnitArcher = new Vector2[refUnitArcher.Length];
		for (int it = 0; it < posUnitArcher.Length; it++) {
			ofsUnitArcher[it] = (Vector2)(posUnitArcher[it] - posUnitArcher[0]);
		}

		posGateLine = new Vector3[refGateLine.Length];
		for (int i = 0; i < posGateLine.Length; i++) { posGateLine[i] = WorldToGame(refGateLine[i]);}
		posUnitReinforce = new Vector3[refUnitReinforce.Length];
		for (int i = 0; i < posUnitReinforce.Length; i++) { posUnitReinforce[i] = WorldToGame(refUnitReinforce[i]); }
		posUnitKunoichi = new Vector3[refUnitKunoichi.Length];
		for (int i = 0; i < posUnitKunoichi.Length; i++) { posUnitKunoichi[i] = WorldToGame(refUnitKunoichi[i]); }

		// 登場位置
		posUnitKunoichiStart = new Vector3[refUnitKunoichiStart.Length];
		for (int i = 0; i < posUnitKunoichiStart.Length; i++) { posUnitKunoichiStart[i] = WorldToGame(refUnitKunoichiStart[i]); }
		
		posUnitKunoichiCastle = new Vector3[refUnitKunoichiCastle.Length];
		for (int i = 0; i < posUnitKunoichiCastle.Length; i++) { posUnitKunoichiCastle[i] = WorldToGame(refUnitKunoichiCastle[i]); }
		
		posLongRangeAnchor = new Vector3[refLongRangeAnchor.Length];
		for (int i = 0; i < posLongRangeAnchor.Length; i++) { posLongRangeAnchor[i] = WorldToGame(refLongRangeAnchor[i]); }
		
		posRightAnchor = WorldToGame(refRightAnchor);
		posBossBackAnchor = WorldToGame(refBossBackAnchor);
		posOdaSaku = WorldToGame(refOdaSaku);
		posUnitKunoichiAreaL = WorldToGame(refUnitKunoichiAreaL);
		posUnitKunoichiAreaR = WorldToGame(refUnitKunoichiAreaR);
		posUnitKunoichiMiss = WorldToGame(refUnitKunoichiMiss);
		posUnitGeneralStart = WorldToGame(refUnitGeneralStart);
		posUnitGeneral = WorldToGame(refUnitGeneral);
		posUnitCarpenterStart = WorldToGame(refUnitCarpenterStart);
		posUnitCarpenter = WorldToGame(refUnitCarpenter);
		posUnitCarpenter2 = WorldToGame(refUnitCarpenter2);
		posUnitCarpenterEfx = WorldToGame(refUnitCarpenterEfx);
		posUnitReinforceStart = WorldToGame(refUnitReinforceStart);
		posUnitTeppouheiStart = WorldToGame(refUnitTeppouheiStart);
		posUnitEngineerStart  = WorldToGame(refUnitEngineerStart);
		posUnitArtillerymanStart = WorldToGame(refUnitArtillerymanStart);
		posUnitHugeShip = WorldToGame(refUnitHugeShip);
		posUnitNinjaLimit = WorldToGame(refUnitNinjaLimit);
		posUnitNinjaStart = WorldToGame(refUnitNinjaStart);
		posBossThunder = WorldToGame(refBossThunder);
		posGateLineTop = WorldToGame(refGateLineTop);
		posGateLineBottom = WorldToGame(refGateLineBottom);
		posScoreBorder1 = WorldToGame(refScoreBorder1);
		posScoreBorder2 = WorldToGame(refScoreBorder2);
		posTakedaStormLine = posScoreBorder2;
		
		if (App.runType != AppRunType.ROGUE) {
			// In run types other than ROGUE, the skill panel is moved 40 units to the left.
			pnSkill.transform.localPosition = new Vector3(40 * -1, 0, 0);
		}
		
		{
			// compute game world CLIP extent size.
			Vector3 ssScreenOrigin = cameraGame.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
			// Both viewport corners are projected at depth 0, so their difference is the visible
			// width and height in world units; with a view 960 wide, the box is 1020 wide.
			Vector3 ssScreenExtent = cameraGame.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
			Vector3 ssScreenSize = new Vector3(ssScreenExtent.x-ssScreenOrigin.x+clipExtentSize, ssScreenExtent.y-ssScreenOrigin.y+clipExtentSize, 10000.0f);
			clipGameWorld = new Bounds(WorldToGame(Vector3.zero), ssScreenSize);
		}
		
		// Gives GObject the off-screen display position and the prefabs it builds units, bullets,
		// HP bars and effects from.
		GObject.Initialize(wposDisplayOut, prefabUnit, prefabBullet, prefabHPBar, prefabEffect);

		videoRecorder = AppVideoRecorder.GetObjectInScene();
		
		// Started last, because the state coroutine can depend on every position and on the
		// GObject setup above.
		StartCoroutine(StateInitialize());
	}
	
	/// <summary>
	/// Calls BringIn and then ends the forward transition at once, so the panel shows in its final
	/// place in the same frame.
	/// </summary>
	private void bringinImmidiate(UIPanel panel)
	{
		panel.BringIn();
		// Ending the bring-in transition at once snaps the panel into place without animating.
		panel.GetTransition((int)UIPanelManager.SHOW_MODE.BringInForward).End();
	}
	
	private void dismissImmidiate(UIPanel panel)
	{
		panel.Dismiss();
		// The dismiss transition is ended at once in the same way.
		panel.GetTransition((int)UIPanelManager.SHOW_MODE.DismissForward).End();
	}
	
	/// <summary>
	/// Releases the session, unit lists, arrows, GObject, the cut-in and unit animations and the
	/// master tables. Each collection block checks for null and then sets its field to null, so a
	/// field that is already released is skipped.
	/// </summary>
	private void ResourcesRelease()
	{
		App.gameSession.ReleaseResources();
		
		if (fieldUnitEnemy != null) {
			for (int i = 0; i < fieldUnitEnemy.Length; i++) {
				if (fieldUnitEnemy[i] != null) {
					fieldUnitEnemy[i].Clear();
					fieldUnitEnemy[i] = null;
				}
			}
			fieldUnitEnemy = null;
		}

		if (fieldUnitPlayer != null) {
			for (int i = 0; i < fieldUnitPlayer.Length; i++) {
				if (fieldUnitPlayer[i] != null) {
					fieldUnitPlayer[i].Clear();
					fieldUnitPlayer[i] = null;
				}
			}
			fieldUnitPlayer = null;
		}
		
		if (arrowPlayer != null) {
			arrowPlayer.Clear();
			arrowPlayer = null;
		}
		
		if (arrowEnemy != null) {
			arrowEnemy.Clear();
			arrowEnemy = null;
		}
		
		if (unitPlayer != null) {
			for (int i = 0; i < unitPlayer.Length; i++) {
				if (unitPlayer[i] != null) {
					unitPlayer[i] = null;
				}
			}
			unitPlayer = null;
		}

		GObject.Release();
		
		// The cut-in movie is released before the unit animation resources.
		releaseCutinMovie();
		if (ssa_unit != null) {
			for (int i = 0; i < ssa_unit.Length; i++) {
				if (ssa_unit[i] != null) {
					ssa_unit[i].Release();
					ssa_unit[i] = null;
				}
			}
			ssa_unit = null;
		}
		if (ssa_cutin != null) {
			ssa_cutin.Release();
			ssa_cutin = null;
		}
		
		MasterFormation.Release();
		MasterStageTime.Release();
	}

	/// <summary>
	/// Nothing runs until the main loop starts or while the game is paused, so a paused game also
	/// plays no queued sound effects.
	/// </summary>
	private void Update()
	{
		if (isMainLoop == false) {
			return;
		}
		
		if (isPause == true) {
			return;
		}
		
		// Clears last frame's sound requests before this frame's game logic can add new ones.
		System.Array.Clear(frame_gamesound, 0, frame_gamesound.Length);
		
		gamemain_update();
	}
	
	/// <summary>
	/// A pending pause is applied here, after this frame's Update. It turns off input, shows the
	/// pause panel and disables units, skills and arrows, then returns, so the late update and this
	/// frame's sound effects are skipped.
	/// </summary>
	private void LateUpdate()
	{
		if (isMainLoop == false) {
			return;
		}
		
		if ((isPause == false) && (isPauseChange == true)) {
			isPause = true;
			isPauseChange = false;
			
			isGameInput = false;
			
			pnPause.BringIn();
			
			gamemain_disable_gameunit(true);
			gamemain_ui_skill_alldisable();
			gamemain_arrow_disable();
			return;
		}

		if (isPause == true) {
			return;
		}
		
		gamemain_lateupdate();
		gamemain_lateupdate_seplayback();

	}
	
	/// <summary>
	/// Walks from the highest GameSE index down to 0 and plays each requested effect once: three
	/// playSE(HIME_SHOUT) calls in one frame give a single play.
	/// </summary>
	void gamemain_lateupdate_seplayback()
	{
		int[] lst = frame_gamesound;
		for (int i = lst.Length - 1; i >= 0; i--) {
			if (lst[i] <= 0) { continue; }
			seGame.Play((GameSE)i);
		}
	}
	
	/// <summary>
	/// The paused argument is never read, so every call during the main loop asks for the pause
	/// screen unless a pause is already active or pending. The request is only marked here and
	/// applied in LateUpdate.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (isMainLoop == false) {
			return;
		}
		//
		// Androidのホームキー押下時の対応について。
		// ポーズ画面を出して待つ。
		//
		if ((isPause == false) && (isPauseChange == false)) {
			isPauseChange = true;
		}
	}
	
	/// <summary>
	/// Only counts the request; the sound plays in LateUpdate. A value at or above GameSE.MAX would
	/// go past the end of the array and throw.
	/// </summary>
	private void playSE(GameSE seidx)
	{
		frame_gamesound[(int)seidx]++;
	}
	
	/// <summary>
	/// With the origin at (100,0,0), the world point (130,20,5) becomes the game point (30,20,5).
	/// </summary>
	private Vector3 WorldToGame(Vector3 pos)
	{
		return (pos - wposGameWorldOrigin);
	}

	private Vector3 WorldToGame(Transform trans)
	{
		return (trans.position - wposGameWorldOrigin);
	}

	/// <summary>
	/// Inverse of WorldToGame for a 2D game point with its z given separately.
	/// </summary>
	private Vector3 GameToWorld(Vector2 xy, float z)
	{
		return (new Vector3(xy.x, xy.y, z) + wposGameWorldOrigin);
	}
	
	/// <summary>
	/// Places each unit's sprite at its game position, with orderZ added to z, and converts that to
	/// world space; a null entry in units throws.
	/// </summary>
	public void UpdateWorldTransform(GameUnit[] units)
	{
		GameUnit unit;
		int i;
		
		for (i = 0; i < units.Length; i++) {
			unit = units[i];
			unit.ssSprite.transform.position = new Vector3(unit.position.x, unit.position.y, unit.position.z+unit.orderZ) + wposGameWorldOrigin;
		}
	}
	
	/// <summary>
	/// Projects the screen point at depth 1 and drops z, giving a 2D game position.
	/// </summary>
	private Vector2 ScreenToGame(Camera cam, Vector2 screenpos)
	{
		Vector3 wpos = cam.ScreenToWorldPoint(new Vector3(screenpos.x, screenpos.y, 1.0f));
		return new Vector2(wpos.x - wposGameWorldOrigin.x, wpos.y - wposGameWorldOrigin.y);
	}
	
	/// <summary>
	/// Linear search by nameID that returns the first match, or null if there is none; ssa_unit
	/// must already be loaded, or Length throws.
	/// </summary>
	private SSAResource getSSA(string ssaname)
	{
		for (int i = 0; i < ssa_unit.Length; i++) {
			if (ssa_unit[i].nameID == ssaname) {
				return ssa_unit[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Loads a cut-in animation chosen by the player's language and region, plays it once forward
	/// and yields until it ends. Any earlier cut-in is released first, so only one is held at a
	/// time.
	/// </summary>
	private IEnumerator viewCutinMovie(string moviename, string anmname, bool autorelease)
	{
		releaseCutinMovie();
		
		cutinmovie_ssa = new SSAResource();
		
		var path = ABPath.Movie(moviename, App.loginPlayer.codeLanguage, App.loginPlayer.codeRegion);
		// If the load does not reach COMPLETE, the coroutine ends without showing anything.
		if (cutinmovie_ssa.Load(moviename, path) != LoadState.COMPLETE) { yield break; }
	
		SsAnimation anm = cutinmovie_ssa.GetAnimation(anmname);
		if (anm == null) {
			releaseCutinMovie();
			yield break;
		}
		
		ssCutinMovie.PlayAtStart = false;
		ssCutinMovie.Animation = anm;
		
		// The animation is assigned with PlayAtStart off, one frame passes, and only then are the
		// play count and direction set and playback started.
		yield return null;	// wait a frame
		
		ssCutinMovie.PlayCount = 1;
		ssCutinMovie.PlayDirection = SsAnimePlayDirection.Forward;
		ssCutinMovie.Play();
		while(ssCutinMovie.IsAnimationFinished() == false) {
			yield return null;
		}
		
		// When autorelease is false, the resource stays loaded until releaseCutinMovie is called
		// or the next cut-in starts.
		if (autorelease == true) {
			releaseCutinMovie();
		}
	}
	
	/// <summary>
	/// Detaches the animation from the sprite before releasing its resource; does nothing if no
	/// cut-in is loaded.
	/// </summary>
	private void releaseCutinMovie()
	{
		if (cutinmovie_ssa != null) {
			ssCutinMovie.Animation = null;
			cutinmovie_ssa.Release();
			cutinmovie_ssa = null;
		}
	}

	/// <summary>
	/// Walk step for bonus units, which move left toward their gate line. A pending damage is
	/// handled first, and the unit does not move that frame.
	/// </summary>
	private void gamemain_bonus_ai_walk(GameSession gs, GameUnit unit)
	{
		if (unit.damage > 0) {
			// damage process
			gamemain_enemy_ai_damageprocess(gs, unit, false, 0);
			return;
		}
		
		//
		// 移動
		//
		unit.position.x -= (unit.abillity.speed + unit.formationSpeed) * gs.deltaTime;
		
		//
		// 移動後の位置チェック
		//
		if (unit.position.x < posGateLine[unit.fieldLine].x) {
			//
			// ゴール到達
			//
			unit.position.x = posGateLine[unit.fieldLine].x;
			// On reaching the gate, the unit is pinned to the gate line's x, stops colliding and
			// switches to the HIME_GOAL pattern; as the comment above says, no damage is done.
			unit.collisionMode = UnitCollisionMode.THRU;
			
			// にんにゃ式神等は城に到着。姫様へのダメージなし。
			
			gamemain_enemy_ai_initialize(UnitAIPattern.HIME_GOAL, unit);
			playSE(GameSE.HIME_SHOUT);
			
		} else {
			// 当たり判定情報の位置更新
			unit.collision.center = new Vector3(unit.position.x, unit.position.y+unit.collision.size.y/2.0f, unit.position.z);
		}
	}

	/// <summary>
	/// Keeps a bonus unit in its damage state until AI_DAMAGE_PERIOD_TIME has passed, then returns
	/// it to WALK; a new damage restarts the damage handling.
	/// </summary>
	private void gamemain_bonus_ai_damage(GameSession gs, GameUnit unit)
	{
		if (unit.damage > 0) {
			// damage process
			gamemain_enemy_ai_damageprocess(gs, unit, false, 0);
			return;
		}
		
		if (unit.aiContTime < App.AI_DAMAGE_PERIOD_TIME) {
			return;
		}

		// damage → walk
		gamemain_enemy_ai_initialize(UnitAIPattern.WALK, unit);
	}
	
	/// <summary>
	/// Waits until both the death animation has finished and AI_DEATH_PERIOD_TIME has passed.
	/// </summary>
	private void gamemain_bonus_ai_death(GameSession gs, GameUnit unit)
	{
		if (unit.ssSprite.IsAnimationFinished() == false) {
			return;
		}
		
		if (unit.aiContTime < App.AI_DEATH_PERIOD_TIME) {
			return;
		}
		
		// Adds the unit's soft currency to mp and clamps the result at 0, so a negative value can
		// lower mp but never below zero.
		gs.mp += unit.masterEnemy.currency.softCurrency;
		if (gs.mp < 0) { gs.mp = 0; }
		
		// Called after mp changes so the skill gauges show the new mp.
		gamemain_skill_update_skillgauge(gs, -1);
		
		listUnitDestoy.Add(unit);	// 死亡演出されたユニットは、末尾でGameObjectを削除される。
	}

	/// <summary>
	/// After AI_GOAL_PERIOD_TIME, counts the unit as defeated, adds its exp and its bonus soft
	/// currency for this frame, and queues it for removal.
	/// </summary>
	private void gamemain_bonus_ai_goal(GameSession gs, GameUnit unit)
	{
		if (unit.aiContTime < App.AI_GOAL_PERIOD_TIME) {
			return;
		}
		
		gs.statistics.defeatUnit++;
		gs.exp += unit.masterEnemy.exp;
		
		gs.frameSoftCurrency += unit.masterEnemy.currencyBonus.softCurrency;
		
		listUnitDestoy.Add(unit);	// 死亡演出されたユニットは、末尾でGameObjectを削除される。
	}
	
	/// <summary>
	/// Switches a boss to a new AI pattern. It records the previous pattern, clears the target to
	/// -1 and resets the timer, work value and state, then sets up each case. Animation index 1 is
	/// the default and only the walk and frequency-wait cases use 0. An unknown pattern returns
	/// after the reset without changing the animation. val1 and val2 are read only by WALK, as a
	/// random duration range, and by ACCUMULATE and BACK.
	/// </summary>
	private void gamemain_boss_ai_initialize(UnitAIPattern aipt, GameUnit unit, float val1, float val2)
	{
		MasterEnemy em = unit.masterEnemy;
		string ani = null;
		int aniidx = 1;
		
		unit.aiTargetUnitID = -1;
		unit.beforeAI = unit.currentAI;
		unit.currentAI = aipt;
		unit.aiContTime = 0;
		unit.aiWork = 0;
		unit.aiState = 0;
		
		switch (aipt) {
		case UnitAIPattern.WALK:
			ani = em.animation[(int)UnitAnimationType.WALK1];
			unit.aiContTgtTime = Random.Range(val1, val2);
			aniidx = 0;
			break;
			
		case UnitAIPattern.FIRSTWALK:
			ani = em.animation[(int)UnitAnimationType.WALK1];
			unit.aiContTgtTime = App.AI_BOSS_FIRST_WALK_TIME;
			aniidx = 0;
			break;
			
		case UnitAIPattern.ATTACK_SHORT:
			ani = em.animation[(int)UnitAnimationType.ATTACK_SHORT];
			unit.boss.countAttack++;
			
			// A nearby enemy unit takes priority. Only when there is none is the castle targeted,
			// and only then are the skill gauge and AI percentages updated.
			GameUnit tgt = gamemain_unit_ai_check_aroundenemy(unit);
			if (tgt != null) {
				unit.aiTargetUnitID = tgt.id;
			} else {
				if (unit.position.x <= posGateLine[unit.fieldLine].x) {
					// 目の前に城がある
					unit.aiTargetUnitID = GAMEUNIT_ID_CASTLE;
				}
				unit.UpdateBossSkillGauge();
				unit.UpdateEnemyAIPercent(App.gameSession.SelectedStage);
			}
			break;
			
		case UnitAIPattern.ATTACK_LONG:
			ani = em.animation[(int)UnitAnimationType.ATTACK_LONG];
			unit.boss.countAttack++;
			
			unit.UpdateBossSkillGauge();
			unit.UpdateEnemyAIPercent(App.gameSession.SelectedStage);
			break;
			
		case UnitAIPattern.ATTACK_SPECIAL:
			ani = em.animation[(int)UnitAnimationType.ATTACK_SPECIAL];
			// The skill gauge is emptied before the boss enters skill mode.
			unit.boss.bossSkillGauge = 0;
			
			unit.UpdateEnemyAIPercent(App.gameSession.SelectedStage);
			enter_bossskillmode(unit);
			break;
			
		case UnitAIPattern.DEFENSE:
			// In DEFENSE, collision is set to INVISIBLE and the short-attack animation is used
			// when no defense animation exists.
			unit.collisionMode = UnitCollisionMode.INVISIBLE;
			
			ani = em.animation[(int)UnitAnimationType.DEFENSE];
			if (ani == null) {
				ani = em.animation[(int)UnitAnimationType.ATTACK_SHORT];
			}
			break;
			
		case UnitAIPattern.ESCAPE:
			ani = em.animation[(int)UnitAnimationType.ESCAPE];
			unit.collisionMode = UnitCollisionMode.THRU;
			// In ESCAPE, aiTargetUnitID holds a gate-line index rather than a unit id, and
			// aiWorkPos records where the move started.
			unit.aiWorkPos = (Vector2)(unit.position);
			unit.aiWork = 0;
			int tmptargetline;
			if (unit.fieldLine < (posGateLine.Length/2)) {	// Fieldラインの上側
				tmptargetline = Random.Range((posGateLine.Length/2), posGateLine.Length-1);	// ランダムに下のFieldラインを目標にする
			} else {
				tmptargetline = Random.Range(0, (posGateLine.Length/2)-1);	// ランダムに上のFieldラインを目標にする
			}
			unit.aiTargetUnitID = tmptargetline;
			
			if (unit.masterEnemy.escapeDirection == EscapeDirection.FORWARD) {
				unit.aiTargetUnitID = unit.fieldLine;
				unit.aiWorkPos = (Vector2)(unit.position);
				// FORWARD escape replaces the chosen line with the boss's own line and sets aiWork
				// to a base distance plus a random scaled amount.
				unit.aiWork = App.AI_KIHEIJOKYU_FORWARDJUMP_DISTANCE_BASE + Random.Range(0, App.AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_MAX) * App.AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_SCALE;
			}
			if (unit.masterEnemy.escapeDirection == EscapeDirection.REGION) {
				// REGION escape stores a signed distance in aiWork, positive or negative with
				// equal odds before the two checks below.
				float dist = Random.Range(
					App.AI_ENEMY_REGIONJUMP_DISTANCE_MIN,
					App.AI_ENEMY_REGIONJUMP_DISTANCE_MAX);
				bool lorr = false;
				if (Random.Range(0, 100) < 50) {
					lorr = true;
				}
				if (Mathf.Abs(unit.position.x - posGateLine[tmptargetline].x) < App.AI_ENEMY_REGIONJUMP_DISTANCE_MIN) {
					lorr = false;	// 目標ラインが近いので右(右が離れるのでバックするようなかんじになる)を強制する
				}
				if (Mathf.Abs(unit.position.x - posBossBackAnchor.x) < App.AI_ENEMY_REGIONJUMP_DISTANCE_MIN) {
					// This check runs after the target-line check, so when both apply, being near
					// the back anchor wins and the distance is positive.
					lorr = true;	// 城に近いので左(左が離れるのでダッシュするようなかんじになる)を強制する
				}
				
				if (lorr == true) {
					unit.aiWork = dist;
				} else {
					unit.aiWork = -dist;
				}
			}
			break;
			
		case UnitAIPattern.BACK:
			ani = em.animation[(int)UnitAnimationType.ESCAPE];
			unit.collisionMode = UnitCollisionMode.THRU;
			
			int tmptargetline2;
			if (val1 > 0) {	// 突然強引目標値を自身に戻して動く
				tmptargetline2 = unit.fieldLine;
			} else {	// 目標値GateLineに向かう
				tmptargetline2 = 6;
			}
			unit.aiTargetUnitID = tmptargetline2;
			unit.aiWorkPos = (Vector2)(unit.position);
			// aiWork holds the boss's x distance from the back anchor at the start of the move.
			unit.aiWork = unit.position.x - posBossBackAnchor.x;
			unit.boss.backPos = posBossBackAnchor;
			break;
			
		case UnitAIPattern.ACCUMULATE:
			ani= em.animation[(int)UnitAnimationType.READY];
			// val1 is how long the boss charges before the next step.
			unit.aiContTgtTime = val1;
			
			playSE(GameSE.BOSS_TAME);
			break;
			
		case UnitAIPattern.DAMAGE:
			ani= em.animation[(int)UnitAnimationType.DAMAGE];
			break;
			
		case UnitAIPattern.PANIC:
			break;
			
		case UnitAIPattern.DEATH:
			unit.collisionMode = UnitCollisionMode.THRU;
			ani = em.animation[(int)UnitAnimationType.DEATH];
			break;

		// Uses the READY animation and falls back to WALK1 when the boss has none.
		case UnitAIPattern.ATTACK_FREQUENCYWAIT:
			aniidx = 0;
			ani = em.animation[(int)UnitAnimationType.READY];
			if (ani == null) {
				ani = em.animation[(int)UnitAnimationType.WALK1];
			}
			break;
			
		default:
			return;
		}
		
		if (ani != null) {
			unit.ChangeAnimation(ani, aniidx);
		}
	}
	
	// ボスの行動設定(イベント)
	// target unit 垂直方向への逃げ行動 
	private void gamemain_boss_ai_initialize_escapetarget(GameUnit unit, GameUnit tgtunit)
	{
		// Starts a BACK move aimed at another unit's line. Unlike gamemain_boss_ai_initialize, it
		// sets aiTargetUnitID to that line instead of clearing it, and sets backPos to the
		// target's y, 0.8 of the short attack range ahead of it in x.
		MasterEnemy em = unit.masterEnemy;
		string ani = null;
		
		unit.beforeAI = unit.currentAI;
		unit.currentAI = UnitAIPattern.BACK;
		unit.aiContTime = 0;
		unit.aiWork = 0;
		unit.aiState = 0;
		
		ani = em.animation[(int)UnitAnimationType.ESCAPE];
		unit.collisionMode = UnitCollisionMode.THRU;
		
		unit.aiTargetUnitID = tgtunit.fieldLine;
		unit.aiWorkPos = (Vector2)(unit.position);
		unit.boss.backPos = new Vector2(tgtunit.position.x + App.AI_ATTACKRANGE_SHORT * 0.8f, tgtunit.position.y);

		if (ani != null) {
			unit.ChangeAnimation(ani, 1);
		}
	}
}
