/*
 * Static pools that reuse game units, arrows and their Unity objects: unit sprites, arrow and
 * effect sprites, and HP bars. Each pool has a list of every object it ever made and a stack of
 * free ones. A fetch pops the stack, and a release deactivates the object and pushes it back.
 * Initialize must run first, and each Alloc_* must then get a positive count before its first
 * fetch, since capacities start at -1. Release() tears everything down and destroys the pooled
 * GameObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GObject {

    public GObject() {}

    /// <summary>
    /// The prefabs and the off-screen spawn position are kept here so that later refills can
    /// instantiate without being passed them again.
    /// </summary>
    static GameObject prefabUnit;
	static GameObject prefabArrow;
	static GameObject prefabHPBar;
	static GameObject prefabEfx;
	static Vector3 posDisplayOut;
    static List<GameUnit> unitPool;
    static Stack<GameUnit> unitPoolStack;
    static List<GameArrow> arrowPool;
    static Stack<GameArrow> arrowPoolStack;
	static List<SsSprite> ssSpritePool;
	static Stack<SsSprite> ssSpritePoolStack;
	static List<PackedSprite> smArrowPool;
	static Stack<PackedSprite> smArrowPoolStack;
	static List<PackedSprite> smEfxPool;
	static Stack<PackedSprite> smEfxPoolStack;
	static List<GameStatusProgress> smProgressPool;
	static Stack<GameStatusProgress> smProgressPoolStack;
    /// <summary>
    /// Next id for a new GameUnit or GameArrow; ids start at 1 and rise by one with each object
    /// added to the matching list.
    /// </summary>
    static int gameunit_idseq;
    static int gamearrow_idseq;
    /// <summary>
    /// A capacity of -1 means not set yet; the first positive Alloc_* call fixes it, and every
    /// automatic refill uses that count.
    /// </summary>
    static int unitpool_capacity;
    static int arrowpool_capacity;
    static int sssprpool_capacity;
    static int smarrowpool_capacity;
    static int smefxpool_capacity;
    static int smprogresspool_capacity;

    public static void Initialize(
					Vector3 displayOut,
					GameObject prefabSsSpr,
					GameObject prefabArrowSpr,
					GameObject prefabProgressSpr,
					GameObject prefabEfxSpr
	) {
        posDisplayOut = displayOut;
        prefabUnit = prefabSsSpr;
        prefabArrow = prefabArrowSpr;
		prefabHPBar = prefabProgressSpr;
		prefabEfx = prefabEfxSpr;
        unitPool = new List<GameUnit>();
        arrowPool = new List<GameArrow>();
        ssSpritePool = new List<SsSprite>();
		smArrowPool = new List<PackedSprite>();
		smEfxPool = new List<PackedSprite>();
		smProgressPool = new List<GameStatusProgress>();
        unitPoolStack = new Stack<GameUnit>();
        arrowPoolStack = new Stack<GameArrow>();
        ssSpritePoolStack = new Stack<SsSprite>();
		smArrowPoolStack = new Stack<PackedSprite>();
		smEfxPoolStack = new Stack<PackedSprite>();
		smProgressPoolStack = new Stack<GameStatusProgress>();
        gameunit_idseq = 1;
        gamearrow_idseq = 1;
        // With -1 capacities, an automatic refill before any explicit Alloc_* adds nothing, and
        // the following Pop on the empty stack throws InvalidOperationException.
        unitpool_capacity = -1;
        arrowpool_capacity = -1;
        sssprpool_capacity = -1;
        smarrowpool_capacity = -1;
        smefxpool_capacity = -1;
        smprogresspool_capacity = -1;
    }

    public static void Release() {
        prefabUnit = null;
        prefabArrow = null;
		prefabHPBar = null;
		prefabEfx = null;
        if (unitPoolStack != null) {
            unitPoolStack.Clear();
            unitPoolStack = null;
        }
        if (arrowPoolStack != null) {
            arrowPoolStack.Clear();
            arrowPoolStack = null;
        }
        if (ssSpritePoolStack != null) {
            ssSpritePoolStack.Clear();
            ssSpritePoolStack = null;
        }
		if (smArrowPoolStack != null) {
			smArrowPoolStack.Clear();
			smArrowPoolStack = null;
		}
		if (smEfxPoolStack != null) {
			smEfxPoolStack.Clear();
			smEfxPoolStack = null;
		}
		if (smProgressPoolStack != null) {
			smProgressPoolStack.Clear();
			smProgressPoolStack = null;
		}
        if (arrowPool != null) {
            arrowPool.Clear();
            arrowPool = null;
        }
        if (unitPool != null) {
            unitPool.Clear();
            unitPool = null;
        }
        // Only the pools backed by GameObjects destroy their contents; units and arrows are plain
        // objects, so their lists are just cleared.
        int i;
        if (ssSpritePool != null) {
            // Works from the list, not the stack, so objects still in use are destroyed as well;
            // their Animation is cleared first.
            SsSprite[] sssa = ssSpritePool.ToArray();
            for (i = 0; i < sssa.Length; i++) {
                sssa[i].Animation = null;
                GameObject.Destroy(sssa[i].gameObject);
            }
            ssSpritePool.Clear();
            ssSpritePool = null;
        }
		if (smArrowPool != null) {
            PackedSprite[] temp = smArrowPool.ToArray();
            for (i = 0; i < temp.Length; i++)
                GameObject.Destroy(temp[i].gameObject);
            smArrowPool.Clear();
            smArrowPool = null;
		}
		if (smEfxPool != null) {
            PackedSprite[] temp = smEfxPool.ToArray();
            for (i = 0; i < temp.Length; i++)
                GameObject.Destroy(temp[i].gameObject);
            smEfxPool.Clear();
            smEfxPool = null;
		}
		if (smProgressPool != null) {
            GameStatusProgress[] arr = smProgressPool.ToArray();
            for (i = 0; i < arr.Length; i++)
                GameObject.Destroy(arr[i].gameObject);
            smProgressPool.Clear();
            smProgressPool = null;
		}
    }

    public static GameUnit GameUnit() {
        // When the free stack is empty, the pool grows by its set capacity; for example, after
        // Alloc_unitPool(32), fetch 33 adds units 33 to 64.
        if (unitPoolStack.Count <= 0)
            Alloc_unitPool(unitpool_capacity);
        GameUnit unit = unitPoolStack.Pop();
        if (unit == null) return null;
        return unit;
	}

	public static GameUnit GameUnit(SSAResource ssa) {
		if (ssa == null)
			return null;
		// The sprite is taken before the unit and attached through gu.Initialize; then the
		// animation resource is set and formation bonus setup is called with null.
		SsSprite sss = SsSprite();
		if (sss == null) return null;
        GameUnit gu = GameUnit();
        if (gu == null) return null;
		gu.Initialize(sss);
		gu.animation = ssa;
        gu.SetupFormationBonus(null);
        return gu;
	}

    public static GameArrow GameArrow() {
		// The arrow sprite is fetched first and handed to arrow.Initialize, which resets the arrow
		// before attaching it.
		PackedSprite pss = ArrowSprite();
		if (pss == null) return null;
		if (arrowPoolStack.Count <= 0)
			Alloc_arrowPool(arrowpool_capacity);
        GameArrow arrow = arrowPoolStack.Pop();
        if (arrow == null) return null;
		arrow.Initialize(pss);
		return arrow;
	}

	public static SsSprite SsSprite() {
		if (ssSpritePoolStack.Count <= 0)
			Alloc_ssSpritePool( sssprpool_capacity );
		SsSprite retss = ssSpritePoolStack.Pop();
		if (retss == null) return null;
		// Playback speed is reset to 1 on every fetch, so a speed left by the previous user does
		// not carry over.
		retss.Speed = 1f;
		retss.gameObject.SetActive(true);
		return retss;
	}
	
	public static PackedSprite ArrowSprite() {
		if (smArrowPoolStack.Count <= 0)
			Alloc_smArrowPool( smarrowpool_capacity );
		PackedSprite ret = smArrowPoolStack.Pop();
		if (ret == null) return null;
		ret.gameObject.SetActive(true);
		return ret;
	}

	public static PackedSprite EffectSprite() {
		if (smEfxPoolStack.Count <= 0)
			Alloc_smEfxPool( smefxpool_capacity );
		PackedSprite ret = smEfxPoolStack.Pop();
		if (ret == null) return null;
		ret.gameObject.SetActive(true);
		return ret;
	}

	public static GameStatusProgress GameStatusProgress() {
		if (smProgressPoolStack.Count <= 0)
			Alloc_smProgressPool( smprogresspool_capacity );
		GameStatusProgress progressHP = smProgressPoolStack.Pop();
		if (progressHP == null) return null;
		progressHP.gameObject.SetActive(true);
		return progressHP;
	}

    /// <summary>
    /// The sprite is returned before arrow.Release(), because that call sets smSprite to null.
    /// </summary>
    public static void Release(GameArrow arrow) {
		if (arrow.smSprite != null)
			ReleaseArrow(arrow.smSprite);
        arrow.Release();
        arrowPoolStack.Push(arrow);
		return;
	}
	
	/// <summary>
	/// The unit's attached sprite, HP bar and effect go back to their own pools before the unit is
	/// released and pushed.
	/// </summary>
	public static void Release(GameUnit unit) {
		if (unit.ssSprite != null)
			Release(unit.ssSprite);
		if (unit.smProgressHP != null) {
			Release(unit.smProgressHP.GetComponent<GameStatusProgress>());
		}
		if (unit.smEffect != null) {
			ReleaseEffect(unit.smEffect.GetComponent<PackedSprite>());
		}
        unit.Release();
        unitPoolStack.Push(unit);
		return;
	}

	/// <summary>
	/// Nothing checks for a repeat release; pushing one object twice would let two later fetches
	/// get the same object, so each must be returned once.
	/// </summary>
	public static void Release(SsSprite sss) {
		sss.gameObject.SetActive(false);
		ssSpritePoolStack.Push(sss);
		return;
	}
	
	/// <summary>
	/// Has no access modifier and so is private; arrow sprites come back only through
	/// Release(GameArrow).
	/// </summary>
	static void ReleaseArrow(PackedSprite ps) {
        ps.gameObject.SetActive(false);
        smArrowPoolStack.Push(ps);
		return;
	}

	public static void ReleaseEffect(PackedSprite ps) {
        ps.gameObject.SetActive(false);
        smEfxPoolStack.Push(ps);
		return;
	}

	public static void Release(GameStatusProgress progress) {
        progress.gameObject.SetActive(false);
        smProgressPoolStack.Push(progress);
		return;
	}

	/// <summary>
	/// The id maps to index id-1 because ids start at 1 and units join the list in id order, so id
	/// 1 is at index 0.
	/// </summary>
	public static GameUnit ReferenceGameUnit(int id) {
		return unitPool[id-1];
	}
	
	// alc:割り当て数(1以上)
	public static void Alloc_unitPool(int alc) {
		// Only the first positive call sets the capacity; a later call with a different count adds
		// that many but leaves the refill size as it was.
		if (unitpool_capacity <= 0)
			unitpool_capacity = alc;
		for (int i = 0; i < alc; i++) {
            GameUnit gu = new GameUnit(gameunit_idseq);
			unitPool.Add(gu);
			unitPoolStack.Push(gu);
            gameunit_idseq ++;
		}
	}

	// alc:割り当て数(1以上)
	public static void Alloc_arrowPool(int alc) {
		if (arrowpool_capacity <= 0)
			arrowpool_capacity = alc;
		for (int i = 0; i < alc; i++) {
            GameArrow ga = new GameArrow(gamearrow_idseq);
			arrowPool.Add(ga);
			arrowPoolStack.Push(ga);
            gamearrow_idseq ++;
		}
	}

	// alc:割り当て数(1以上)
	public static void Alloc_ssSpritePool(int alc) {
		if (sssprpool_capacity <= 0)
			sssprpool_capacity = alc;
		for (int i = 0; i < alc; i++) {
			// New objects are created at the off-screen position and left inactive; activation
			// happens only when a fetch hands them out.
			GameObject aobj = GameObject.Instantiate(
					prefabUnit, posDisplayOut, Quaternion.identity) as GameObject;
			SsSprite obj = aobj.GetComponent<SsSprite>();
			aobj.SetActive(false);
			ssSpritePool.Add(obj);
			ssSpritePoolStack.Push(obj);
		}
	}

	// alc:割り当て数(1以上)
	public static void Alloc_smArrowPool(int alc) {
		if (smarrowpool_capacity <= 0)
			smarrowpool_capacity = alc;
		for (int i = 0; i < alc; i++) {
			GameObject aobj = GameObject.Instantiate(
					prefabArrow, posDisplayOut, Quaternion.identity) as GameObject;
			PackedSprite obj = aobj.GetComponent<PackedSprite>();
			aobj.SetActive(false);
			smArrowPool.Add(obj);
			smArrowPoolStack.Push(obj);
		}
	}

	// alc:割り当て数(1以上)
	public static void Alloc_smEfxPool(int alc) {
		if (smefxpool_capacity <= 0)
			smefxpool_capacity = alc;
		for (int i = 0; i < alc; i++) {
			GameObject aobj = GameObject.Instantiate(
					prefabEfx, posDisplayOut, Quaternion.identity) as GameObject;
			PackedSprite obj = aobj.GetComponent<PackedSprite>();
			aobj.SetActive(false);
			smEfxPool.Add(obj);
			smEfxPoolStack.Push(obj);
		}
	}

	// alc:割り当て数(1以上)
	public static void Alloc_smProgressPool(int alc) {
		if (smprogresspool_capacity <= 0)
			smprogresspool_capacity = alc;
		for (int i = 0; i < alc; i++) {
			GameObject aobj = GameObject.Instantiate(
					prefabHPBar, posDisplayOut, Quaternion.identity) as GameObject;
			GameStatusProgress obj = aobj.GetComponent<GameStatusProgress>();
			aobj.SetActive(false);
			smProgressPool.Add(obj);
			smProgressPoolStack.Push(obj);
		}
	}
};
