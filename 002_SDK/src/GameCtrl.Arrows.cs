/*
 * Moves and resolves the player's and enemies' projectiles each frame for GameCtrl, kept in the
 * linked lists arrowPlayer and arrowEnemy. Player projectiles step by direction times deltaTime
 * and hit enemy field units on each gate line, or are deflected by defending units and then fade
 * or curve in a reflect state. Enemy projectiles are created and aimed by
 * gamemain_arrow_enemy_newpop. They then damage player units or, on crossing the gate edge that
 * runs between posGateLineBottom and posGateLineTop, add to the session's frameDamage. Cannon hits
 * add area damage through gamemain_enemy_arrow_cannon_attack. Touch input sets the aim point with
 * one finger and pinch-scales arrowRange with two.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GameCtrl : MonoBehaviour
{
	/// <summary>
	/// Steps every player projectile one frame. Each node's Next is read before the node can be
	/// removed, so the walk carries on after Remove.
	/// </summary>
	void gamemain_arrowmove_player( GameSession gs )
	{
		if( this.arrowPlayer.Count <= 0 ) {
			return;
		}

		GameArrow arrow;
		GameUnit unit;
		int i;
		int col;
		float distance;

		LinkedListNode<GameArrow> sel = this.arrowPlayer.First;
		LinkedListNode<GameArrow> next;
		bool releaseArrow;
		bool hitArrow;
		// Read once per call; while it is set, only arrows with pauseIgnore move or collide.
		bool isUnitPause = this.isGamePauseUnit;

		while( sel != null ) {

			arrow = sel.Value;
			next = sel.Next;

			if( isUnitPause && !arrow.pauseIgnore ) {
				sel = next;
				continue;
			}

			arrow.position.x += arrow.direction.x * gs.deltaTime;
			arrow.position.y += arrow.direction.y * gs.deltaTime;
			// The bounds centre follows the new position so the intersection tests below use this
			// frame's location.
			arrow.collision.center = arrow.position;

			// A reflected arrow may be partly faded, so it is made opaque again before
			// GObject.Release.
			if( !this.clipGameWorld.Contains( arrow.position ) ) {
				if( arrow.state != GameArrow.State.NORMAL ) {
					arrow.smSprite.SetColor( new Color( 1, 1, 1, 1 ) );
				}
				GObject.Release( arrow );
				this.arrowPlayer.Remove( sel );
				sel = next;
			} else {

				if( arrow.state == GameArrow.State.NORMAL ) {

					releaseArrow = false;
					hitArrow = false;

					// A damaging hit sets hitArrow and breaks, which ends both loops; empty lines
					// are skipped.
					for( col = 0; col < this.gateLineCount && !hitArrow; col++ ) {
						int unitCount = this.fieldUnitEnemy[ col ].Count;
						if( unitCount <= 0 ) {
							continue;
						}
						for( i = 0; i < unitCount; i++ ) {
							unit = this.fieldUnitEnemy[ col ][ i ];
							if( unit.collisionMode == UnitCollisionMode.THRU ) {
								continue;
							}
							// A coarse bounds overlap comes first; then a ray from the arrow along
							// its flight must meet the unit within
							// ARCHER_ARROW_COLLISION_DISTANCE.
							if( arrow.collision.Intersects( unit.collision ) ) {
								arrow.collisionRay.origin = arrow.position;
								if( unit.collision.IntersectRay( arrow.collisionRay, out distance ) && distance <= App.ARCHER_ARROW_COLLISION_DISTANCE ) {
									// Units whose collisionMode orders at or below
									// PLAYERATTACKONLY take damage. Bullets pass over
									// BONUS-attribute units and PLAYERATTACKONLY units, and the
									// scan goes on to the next unit.
									if( unit.collisionMode <= UnitCollisionMode.PLAYERATTACKONLY ) {
										if( arrow.weaponType == WeaponType.BULLET ) {
											if( unit.masterEnemy.attribute == UnitAttributeType.BONUS ) {
												continue;
											}
											if( unit.collisionMode == UnitCollisionMode.PLAYERATTACKONLY ) {
												continue;
											}
										}
										releaseArrow = true;
										int damage;
										if( arrow.typeParent == UnitType.PLAYER ) {
											// Only archer-fired (PLAYER) arrows scale with the session
											// attack rate. For example, attack 20, rate 1.5 and
											// skill 10 give round(20*1.5*1.1)=33, minus
											// formationDefense.
											damage = Mathf.RoundToInt( arrow.attack * gs.attackRate * ( 1 + gs.skillAbillity[ (int)SkillAbillityType.POWER_UP ] / 100f ) ) - unit.formationDefense;
										} else {
											damage = Mathf.RoundToInt( arrow.attack * ( 1 + gs.skillAbillity[ (int)SkillAbillityType.POWER_UP ] / 100f ) ) - unit.formationDefense;
										}
										// Clamped so a high formationDefense can't make the hit
										// zero or negative; for example, attack 5 against defense
										// 10 gives -5, which becomes 1.
										if( damage < 1 ) {
											damage = 1;
										}
										// Damage is only added to unit.damage here; the weapon and
										// source type are kept alongside it.
										unit.damage += damage;
										unit.lastDamageWeapon = arrow.weaponType;
										unit.lastDamageUnitType = arrow.typeParent;
										playSE( GameSE.DAMAGE );
										hitArrow = true;
										break;
									} else if( unit.collisionMode == UnitCollisionMode.INVISIBLE && unit.currentAI == UnitAIPattern.DEFENSE ) {
										if( arrow.weaponType == WeaponType.TYPE_DEFENSED_PLAYERWEAPON || arrow.weaponType == WeaponType.KODACHI || arrow.weaponType == WeaponType.ARROW2 ) {
											this.playSE( GameSE.YARI_ATTACK );
											arrow.state = GameArrow.State.DEFENSE_REFLECT;
											arrow.contTime = 0;
											arrow.direction.x = -arrow.direction.x * App.ARCHER_REFLECT_SPEEDSCALE_X;
											arrow.direction.y = -arrow.direction.y * App.ARCHER_REFLECT_SPEEDSCALE_Y;
										} else if( arrow.weaponType == WeaponType.SHURIKEN ) {
											this.playSE( GameSE.YARI_ATTACK );
											arrow.state = GameArrow.State.DEFENSE_REFLECT;
											arrow.contTime = 0;
											arrow.direction.y = -arrow.direction.y * App.ARCHER_REFLECT_SPEEDSCALE_Y;
										} else if( arrow.weaponType == WeaponType.BULLET && unit.masterEnemy.weaponType == WeaponType.NAGINATA ) {
											this.playSE( GameSE.YARI_ATTACK );
											arrow.state = GameArrow.State.DEFENSE_REFLECT;
											arrow.contTime = 0;
											arrow.direction.y = UnityEngine.Random.Range( 30f, 66f );
											if( UnityEngine.Random.Range( 0, 100 ) < 50 ) {
												arrow.direction.y = -arrow.direction.y;
											}
											// Only this case changes the heading sharply enough to
											// need the sprite re-aimed from the new velocity.
											arrow.transform.localRotation = Quaternion.Euler( 0, 0, Mathf.Atan2( arrow.direction.y, arrow.direction.x ) * Mathf.Rad2Deg );
										} else {
											releaseArrow = true;
										}
									}
								}
							}
						}
					}

					// Removal waits until after the scan; sel still moves to the saved next node
					// below.
					if( releaseArrow ) {
						this.arrowPlayer.Remove( sel );
						GObject.Release( arrow );
					}

				} else if( arrow.state == GameArrow.State.DEFENSE_REFLECT ) {

					// Shuriken and bullets keep their heading; other weapons spin at
					// ARCHER_REFLECT_SPEEDROTATION degrees per second.
					if( arrow.weaponType != WeaponType.SHURIKEN && arrow.weaponType != WeaponType.BULLET ) {
						arrow.transform.localRotation *= Quaternion.Euler( 0, 0, App.ARCHER_REFLECT_SPEEDROTATION * gs.deltaTime );
					}

					arrow.contTime += gs.deltaTime;
					// Alpha falls linearly from 1 to 0; with a fade time of 0.5, a contTime of
					// 0.25 gives alpha 0.5. Past the fade time, the colour is reset before
					// release.
					arrow.smSprite.SetColor( Color.Lerp( new Color( 1, 1, 1, 1 ), new Color( 1, 1, 1, 0 ), arrow.contTime / App.ARCHER_REFLECT_FADEOUT_TIME ) );
					if( arrow.contTime > App.ARCHER_REFLECT_FADEOUT_TIME ) {
						arrow.smSprite.SetColor( new Color( 1, 1, 1, 1 ) );
						this.arrowPlayer.Remove( sel );
						GObject.Release( arrow );
					}

				} else if( arrow.state == GameArrow.State.STORM_REFLECT ) {

					// Steers the arrow toward pointing left while its cosine with (-1,0) is under
					// 0.95, about 18 degrees off. The sign follows direction.y, so a downward
					// arrow turns clockwise and an upward one counter-clockwise, both toward the
					// negative x axis, at 230 degrees per second and with its speed kept.
					if( Vector2.Dot( new Vector2( -1, 0 ), arrow.direction.normalized ) < 0.95f ) {

						float rotspeed = 230;
						if( arrow.direction.y < 0 ) {
							rotspeed = -rotspeed;
						}
		
						Quaternion q = Quaternion.Euler( 0, 0, rotspeed * gs.deltaTime );
						Vector2 desiredVelocity = q * arrow.direction;
		
						arrow.direction = desiredVelocity;
						arrow.transform.localRotation = Quaternion.Euler( 0, 0, Mathf.Atan2( desiredVelocity.y, desiredVelocity.x ) * Mathf.Rad2Deg );
					}
				}

				sel = next;
			}
		}
	}

	/// <summary>
	/// Takes a GameArrow from GObject, sets its attack, animation and stored weaponType by the
	/// requested type, aims it and appends it to arrowEnemy. Some types are stored as another one:
	/// FIREARROW becomes FIREARROW2, AKECHIBULLET becomes BULLET and MOURIARROW becomes
	/// TYPE_DEFENSED_PLAYERWEAPON. A type not listed gets none of these set here.
	/// </summary>
	GameArrow gamemain_arrow_enemy_newpop( GameSession gs, GameUnit unit, int fieldLine, WeaponType type )
	{
		GameArrow arrow = GObject.GameArrow();
		// Default spawn offset; some cases below replace it.
		Vector3 offset = App.ENEMY_ARROW_POPOFFSET;

		arrow.Setup( UnitType.ENEMY_ARROW, null );
		arrow.typeParent = UnitType.ENEMY_UNIT;
		arrow.pauseIgnore = unit.pauseIgnore;

		switch( type ) {

		case WeaponType.TYPE_DEFENSED_PLAYERWEAPON:
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "normalL" );
			arrow.weaponType = WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
			break;

		case WeaponType.FIREARROW:
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "fireL" );
			arrow.weaponType = WeaponType.FIREARROW2;
			break;

		case WeaponType.FIREARROW2:
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "fireL" );
			arrow.weaponType = WeaponType.FIREARROW2;
			break;

		case WeaponType.KUNAI:
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "kunaiL" );
			arrow.weaponType = WeaponType.KUNAI;
			break;

		case WeaponType.SHURIKEN:
			offset = App.ENEMY_NINJA_SHURIKEN_POPOFFSET;
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "shurikenL" );
			arrow.weaponType = WeaponType.SHURIKEN;
			break;

		case WeaponType.BULLET:
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "bulletL" );
			arrow.weaponType = WeaponType.BULLET;
			break;

		case WeaponType.CANNON:
			offset = App.ENEMY_HOUHEI_CANNON_POPOFFSET;
			// The z offset is taken relative to the long-range anchor of the unit's formation
			// column. Adding the anchor z back when the position is built gives the unit's z minus
			// 0.5.
			offset.z = unit.position.z - this.posLongRangeAnchor[ unit.formationCol ].z - 0.5f;
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "cannonL" );
			arrow.weaponType = WeaponType.CANNON;
			this.playSE( GameSE.HOUHEI_START );
			break;

		case WeaponType.HUGESHIPCANNON:
			offset = App.ENEMY_HUGESHIP_CANNON_POPOFFSET;
			offset.z = unit.position.z - this.posLongRangeAnchor[ unit.formationCol ].z - 1.0f;
			// Attack grows with the selected stage; for example, a divisor of 4 at stage 12 adds
			// 3.
			arrow.attack = unit.masterEnemy.abillity.attack + gs.SelectedStage / App.BOSSSKILL_HUGESHIP_ATTACK_STAGEDIV;
			arrow.smSprite.PlayAnim( "cannonL" );
			arrow.weaponType = WeaponType.HUGESHIPCANNON;
			break;

		case WeaponType.DATEKILLWAVE:
			// The cast truncates the scaled stage bonus toward zero.
			arrow.attack = (int)( unit.masterEnemy.abillity.attack + gs.SelectedStage * App.BOSSSKILL_KILLKILL_DAMAGE_STAGESCALE );
			arrow.smSprite.PlayAnim( "killwave" );
			arrow.weaponType = WeaponType.DATEKILLWAVE;
			break;

		case WeaponType.AKECHIBULLET:
			offset = App.ENEMY_AKECHIBULLET_POPOFFSET;
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "bulletL" );
			arrow.weaponType = WeaponType.BULLET;
			break;

		case WeaponType.MOURIARROW:
			offset = App.ENEMY_MOURI_LIGHTARROW_POPOFFSET;
			arrow.attack = unit.masterEnemy.abillity.attack;
			arrow.smSprite.PlayAnim( "normalL" );
			arrow.weaponType = WeaponType.TYPE_DEFENSED_PLAYERWEAPON;
			break;

		case WeaponType.LIGHTARROW:
			offset = App.ENEMY_MOURI_LIGHTARROW_POPOFFSET;
			arrow.attack = unit.masterEnemy.abillity.attack + gs.SelectedStage / App.BOSSSKILL_LIGHTARROW_DAMAGE_STAGESCALE;
			arrow.smSprite.PlayAnim( "normalL" );
			arrow.weaponType = WeaponType.LIGHTARROW;
			break;
		}

		arrow.position = new Vector3( unit.position.x + offset.x, unit.position.y + offset.y, posLongRangeAnchor[ unit.formationCol ].z + offset.z );
		arrow.collision = new Bounds( arrow.position, App.ARCHER_BULLET_NEAR_COLLISIONBOUNDS );

		Vector2 direction;
		Vector2 target;

		// A line of zero or more aims at that gate line's point. A negative line aims at the x of
		// the unit's own gate line at the arrow's height, so the shot flies level.
		if( fieldLine >= 0 ) {
			target = new Vector2( this.posGateLine[ fieldLine ].x, this.posGateLine[ fieldLine ].y );
		} else {
			target = new Vector2( this.posGateLine[ unit.fieldLine ].x, arrow.position.y );
		}

		// If the target equals the spawn point, normalized yields zero and the arrow has no speed.
		direction = new Vector2( target.x - arrow.position.x, target.y - arrow.position.y ).normalized;

		arrow.direction = direction * App.AI_ENEMY_ARROW_SPEED;
		arrow.collisionRay = new Ray( Vector3.zero, new Vector3( direction.x, direction.y, 0f ) );

		// The sprite angle is taken from the negated direction.
		arrow.transform.localRotation = Quaternion.Euler( 0, 0, Mathf.Atan2( -direction.y, -direction.x ) * Mathf.Rad2Deg );

		this.arrowEnemy.AddLast( arrow );

		return arrow;
	}

	/// <summary>
	/// Steps every enemy projectile. It damages the first player unit it meets, or otherwise acts
	/// on the castle when it crosses the gate edge.
	/// </summary>
	void gamemain_arrow_enemy( GameSession gs )
	{
		if( this.arrowEnemy.Count <= 0 ) {
			return;
		}

		LinkedListNode<GameArrow> sel = this.arrowEnemy.First;
		LinkedListNode<GameArrow> next;
		
		GameArrow arrow;
		float lerp;
		float distance;
		bool remove;

		int col;
		int i;
		int fieldUnitCount;
		GameUnit unit;

		bool isUnitPause = this.isGamePauseUnit;
		// Scale that maps a y between the bottom and top gate points onto 0..1 along the gate
		// edge.
		lerp = 1.0f / (posGateLineTop.y - posGateLineBottom.y );

		for(;;) {
			if( sel == null ) {
				break;
			}

			arrow = sel.Value;
			next = sel.Next;

			if( isUnitPause && !arrow.pauseIgnore ) {
				sel = next;
				continue;
			}

			arrow.position.x += arrow.direction.x * gs.deltaTime;
			arrow.position.y += arrow.direction.y * gs.deltaTime;
			arrow.collision.center = arrow.position;

			remove = false;

			// HUGESHIPCANNON skips unit hits and only acts at the gate edge.
			if( arrow.weaponType == WeaponType.HUGESHIPCANNON ) {
				// hugeship vs All inattack
			} else {
				for( col = 0; col < this.gateLineCount && !remove; col++ ) {
					fieldUnitCount = this.fieldUnitPlayer[ col ].Count;
					if( fieldUnitCount <= 0 ) {
						continue;
					}
					for( i = 0; i < fieldUnitCount; i++ ) {
						unit = this.fieldUnitPlayer[ col ][ i ];
						if( unit.collisionMode == UnitCollisionMode.THRU ) {
							continue;
						}
						if( !arrow.collision.Intersects( unit.collision ) ) {
							continue;
						}
							arrow.collisionRay.origin = arrow.position;
							if( !unit.collision.IntersectRay( arrow.collisionRay, out distance ) ) {
								continue;
							}
							if( distance <= App.ARCHER_ARROW_COLLISION_DISTANCE ) {
								remove = true;
								// Enemy damage is the raw attack, with no defense and no minimum.
								unit.damage += arrow.attack;
								unit.lastDamageWeapon = arrow.weaponType;
								unit.lastDamageUnitType = UnitType.ENEMY_UNIT;
								// FIREARROW2 ignites only a unit without an active flame. Tick
								// damage is attack/10 truncated, at least 1: attack 35 gives 3 and
								// attack 7 gives 1. An effect sprite is added only if the unit has
								// none. An already burning unit falls through to the HONOU sound
								// only.
								if( arrow.weaponType == WeaponType.FIREARROW2 && !unit.condFlame.enabled ) {
									this.playSE( GameSE.HONOU );
									unit.AddFlameCondition( Mathf.Max( 1, (int)( arrow.attack / 10f ) ), App.AI_SENIORARCHER_FLAMEDURATION_TIME );
									if( unit.smEffect == null ) {
										PackedSprite efx = GObject.EffectSprite();
										efx.PlayAnim( "flame" );
										unit.smEffect = efx.transform;
									}
								} else if( arrow.weaponType == WeaponType.CANNON ) {
									this.playSE( GameSE.HOUHEI_DAMAGE );
									// A cannon also deals area damage around the impact to every
									// NORMAL player unit.
									this.gamemain_enemy_arrow_cannon_attack( gs, arrow );
								} else if( arrow.weaponType == WeaponType.FIREARROW || arrow.weaponType == WeaponType.FIREARROW2 ) {
									this.playSE( GameSE.HONOU );
								} else {
									this.playSE( GameSE.DAMAGE );
								}

								break;
							}
						}
					}
				}

			if( remove ) {
				this.arrowEnemy.Remove( sel );
				GObject.Release( arrow );
			} else {
				// Maps y to t between the bottom and top gate points and finds the edge x there.
				// For example, with bottom (0,0) and top (10,100), y 50 gives t 0.5 and an edge x
				// of 5, so an arrow at x 4 has crossed. When t is outside 0..1, only the world
				// clip applies.
				distance = ( arrow.position.y - posGateLineBottom.y ) * lerp;
				if( distance >= 0 && distance <= 1 ) {
					distance = Mathf.Lerp( posGateLineBottom.x, posGateLineTop.x, distance );
					if( arrow.position.x < distance ) {

						// The hit callback gets a null unit because the arrow struck the gate, not
						// a unit.
						if( arrow.intprocHit != null ) {
							arrow.intprocHit( arrow, null );
						}

						gs.frameDamage += arrow.attack;
						if( arrow.weaponType == WeaponType.FIREARROW ) {
							this.playSE( GameSE.HONOU );
						} else if( arrow.weaponType == WeaponType.FIREARROW2 ) {
							this.playSE( GameSE.HONOU );
							// Sets the castle flame on the gate line matching the arrow's height.
							int line = this.gamemain_skill_calcfieldline( arrow.position.y );
							this.gamemain_castleflame_enable( line, arrow.attack, App.AI_SENIORARCHER_FLAMEDURATION_TIME );
						} else if( arrow.weaponType == WeaponType.HUGESHIPCANNON ) {
							this.playSE( GameSE.HOUHEI_DAMAGE );
							this.cameraTransition.StartTransition( CameraTransition.TransitionType.SideQuake, App.BOSSSKILL_HUGESHIP_EFX_TIME, App.BOSSSKILL_HUGESHIP_EFX_SPEED, App.BOSSSKILL_HUGESHIP_EFX_SCALE );
						} else if( arrow.weaponType == WeaponType.CANNON ) {
							this.playSE( GameSE.HOUHEI_DAMAGE );
							this.gamemain_enemy_arrow_cannon_attack( gs, arrow );
							this.gamemain_skill_general_interuptstop( gs, arrow.position );
						} else {
							this.playSE( GameSE.DAMAGE );
						}

						// The arrow has already been released here, so continue skips the
						// world-clip check below.
						this.arrowEnemy.Remove( sel );
						GObject.Release( arrow );
						sel = next;
						continue;
					}
				}
				if( !this.clipGameWorld.Contains( arrow.position ) ) {
					this.arrowEnemy.Remove( sel );
					GObject.Release( arrow );
				}
			}

			sel = next;
		}
	}

	/// <summary>
	/// Clears pauseIgnore on player arrows so the next unit pause also holds them.
	/// </summary>
	void gamemain_arrow_disable_pause()
	{
		if( this.arrowPlayer.Count <= 0 ) {
			return;
		}

		GameArrow arrow;
		for( var sel = this.arrowPlayer.First; sel != null; sel = sel.Next ) {
			arrow = sel.Value;
			arrow.pauseIgnore = false;
		}
	}

	/// <summary>
	/// Freezes sprite animation for player arrows only; enemy arrows keep animating.
	/// </summary>
	void gamemain_arrow_disable()
	{
		if( this.arrowPlayer.Count <= 0 ) {
			return;
		}

		GameArrow arrow;
		for( var sel = this.arrowPlayer.First; sel != null; sel = sel.Next ) {
			arrow = sel.Value;
			arrow.smSprite.PauseAnim();
		}
	}

	/// <summary>
	/// Resumes the animations paused by gamemain_arrow_disable.
	/// </summary>
	void gamemain_arrow_enable()
	{
		if( this.arrowPlayer.Count <= 0 ) {
			return;
		}

		GameArrow arrow;
		for( var sel = this.arrowPlayer.First; sel != null; sel = sel.Next ) {
			arrow = sel.Value;
			arrow.smSprite.UnpauseAnim();
		}
	}

	private void gamemain_enemy_arrow_cannon_attack( GameSession gs, GameArrow arrow )
	{
		// The effect needs both names set and a loaded resource; the area damage below is dealt
		// either way.
		if( MiscSettings.HouheiEfxDirectoryName != null && MiscSettings.HouheiEfxAnimationName != null ) {
			SSAResource resource = this.getSSA( MiscSettings.HouheiEfxDirectoryName );
			if( resource != null ) {
				var efx = GObject.SsSprite();
				efx.transform.position = GameToWorld( new Vector2( arrow.position.x, arrow.position.y ), this.posUnitCarpenterEfx.z );
				efx.PlayCount = 1;
				efx.Animation = resource.GetAnimation( MiscSettings.HouheiEfxAnimationName );
				efx.Play();
				this.fieldSSEffect.AddLast( efx );
			}
		}

		// The box depth of 10000 makes the test ignore z, so any unit overlapping in x and y is
		// hit.
		Bounds collision = new Bounds( arrow.position, new Vector3( App.SKILL_ARTILLERYMAN_COL_WIDTH, App.SKILL_ARTILLERYMAN_COL_HEIGHT, 10000f ) );
		int col, i;
		List<GameUnit> fieldUnit;
		GameUnit unit;
		for( col = this.fieldUnitPlayer.Length - 1; col >= 0; col-- ) {
			fieldUnit = this.fieldUnitPlayer[ col ];
			for( i = fieldUnit.Count - 1; i >= 0; i-- ) {
				unit = fieldUnit[ i ];
				// Only NORMAL units are hit. Each hit unit's damage then goes through
				// gamemain_skill_ai_damageprocess with -1.
				if( unit.collisionMode != UnitCollisionMode.NORMAL ) {
					continue;
				}
				if( collision.Intersects( unit.collision ) ) {
					unit.damage += arrow.attack;
					this.gamemain_skill_ai_damageprocess( gs, unit, -1 );
				}
			}
		}
	}

	private void gamemain_input_initialize()
	{
		this.arrowTarget = Vector2.zero;
		this.arrowRangePos1 = Vector2.zero;
		this.arrowRange = App.ARCHER_ARROW_RANGE_DEFAULT;
		// Range and its pinch base start equal, so the first pinch scales from the default.
		this.arrowRangeFix = this.arrowRange;
		this.arrowRangeChange = false;
		this.arrowFirstFire = 1;
		this.arrowFire = false;
		this.arrowTouch1 = false;

		this.wheelRange = 1.0f;

		this.arrowPositionOffet = new Vector3( 0, 40f, posGateLine[ posGateLine.Length - 1 ].z - SSAResource.AnimationDataCount * ( posGateLine.Length + 1 ) );
	}

	/// <summary>
	/// Reads touches each frame. Touches in the Began, Moved or Stationary phase count as active. A
	/// touch whose ray hits guiLayer is dropped, so GUI presses don't aim.
	/// </summary>
	private void gamemain_input_normalattack( GameSession gs )
	{
		int touchCount = 0;
		int i;
		Vector2 spos1 = Vector2.zero;
		Vector2 spos2 = Vector2.zero;
		Touch[] tcs = Input.touches;
		touchCount = Input.touchCount;
		if( touchCount > 0 ) {
			int onCount = 0;
			int onSelect = -1;
			for( i = 0; i < tcs.Length; i++ ) {
				if( tcs[ i ].phase == TouchPhase.Stationary || tcs[ i ].phase == TouchPhase.Began || tcs[ i ].phase == TouchPhase.Moved ) {
					onCount++;
					onSelect = i;
				}
			}
			if( onCount == 1 ) {
				spos1 = tcs[ onSelect ].position;
				Ray ray = camera2d.ScreenPointToRay( tcs[ onSelect ].position );
				if( !Physics.Raycast( ray, float.PositiveInfinity, this.guiLayer.value ) ) {
					this.arrowRangePos1 = spos1;
					this.arrowTouch1 = true;
				} else {
					onCount = 0;
				}
			} else if( onCount == 2 ) {
				onCount = 0;
				for( i = 0; i < tcs.Length; i++ ) {
					if( tcs[ i ].phase == TouchPhase.Stationary || tcs[ i ].phase == TouchPhase.Began || tcs[ i ].phase == TouchPhase.Moved ) {
						if( onCount == 0 ) {
							if( !this.arrowTouch1 ) {
								Ray ray = camera2d.ScreenPointToRay( tcs[ i ].position );
								if( !Physics.Raycast( ray, float.PositiveInfinity, this.guiLayer.value ) ) {
									spos1 = tcs[ i ].position;
									this.arrowRangePos1 = tcs[ i ].position;
									this.arrowTouch1 = true;
									onCount++;
								} else {
									onCount = 0;
									break;
								}
							} else {
								spos1 = tcs[ i ].position;
								this.arrowRangePos1 = tcs[ i ].position;
								onCount++;
							}
						} else {
							spos2 = tcs[ i ].position;
							onCount++;
						}
					}
				}
			}
			touchCount = onCount;
		}

		// No touch, or a skill drag, ends any pinch; arrowRangeFix keeps the current range as the
		// base for the next one.
		if( touchCount == 0 || this.isSkillDragging ) {
			this.arrowTouch1 = false;
			this.arrowRangeChange = false;
			this.arrowRangeFix = this.arrowRange;
		} else if( touchCount == 1 ) {
			// One finger aims at that screen point in game space and requests a shot.
			this.arrowTarget = ScreenToGame( this.cameraGame, spos1 );
			this.arrowFire = true;
			this.arrowRangeFix = this.arrowRange;
			this.arrowRangeChange = false;
		} else if( touchCount >= 2 ) {
			// Range is the base plus the stretch ratio minus 1, clamped to ARCHER_ARROW_RANGE_MIN
			// and ARCHER_ARROW_RANGE_MAX. For example, a start distance of 100 px, a current
			// distance of 150 px and a base of 1.0 give 1.5. The start distance is at least 1 so
			// the division is never by zero.
			if( !this.arrowRangeChange ) {
				// start distance
				float distance = Vector3.Distance( this.arrowRangePos1, spos2 );
				if( distance < 1 ) {
					distance = 1;
				}
				this.arrowRangeDistance = distance;
				this.arrowRangeChange = true;
			}
			// change distance
			float distance2 = Vector3.Distance( this.arrowRangePos1, spos2 );
			float dist = distance2 / this.arrowRangeDistance - 1;
			this.arrowRange = this.arrowRangeFix + dist;
			if( this.arrowRange < App.ARCHER_ARROW_RANGE_MIN ) {
				this.arrowRange = App.ARCHER_ARROW_RANGE_MIN;
			} else if( this.arrowRange > App.ARCHER_ARROW_RANGE_MAX ) {
				this.arrowRange = App.ARCHER_ARROW_RANGE_MAX;
			}
		}
	}
}
