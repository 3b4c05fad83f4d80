/*
 * Reads a text settings resource of name=value lines and copies each recognised value into a
 * static field on App, so it must run before any code that reads those fields. Initialize gets the
 * whole text through IOMasterFile.FileRead, walks it line by line, skips comment lines and lines
 * without '=', and splits each remaining line at its first '='. It tests the name against a long
 * chain of exact string matches, grouped behind prefix checks such as "UI_" or "BOSSSKILL_", and
 * each match stores the value and moves on to the next line. Most numbers go through
 * InvariantParse.TryParse, some through Convert.ToInt32, and a few strings are kept verbatim. One
 * key is built at run time from App.subMarketType and its value is read through the private helper
 * tovalue.
 */
using System;
using System.IO;
using UnityEngine;
using CyravioTools;

/// <summary>
/// Keeps no state of its own, because every value lands in App. Keys missing from the text leave
/// their App fields as they were. Calling Initialize again applies the text over the current App
/// values and does not reset them first.
/// </summary>
public static class AppSettings
{
	/// <summary>
	/// Takes the path that is passed unchanged to IOMasterFile.FileRead. Both exits return 0, so
	/// the result is the same whether or not the text was read. A Convert.ToInt32 call on text that
	/// is not an integer throws out of the method instead. When that happens, the keys read before
	/// that line stay applied and the later lines are never read.
	/// </summary>
	public static int Initialize( string path )
	{
		// Builds the single invitation key that applies here: the fixed tag and the integer value
		// of App.subMarketType, joined by underscores. With a sub-market value of 2, only a key
		// ending in "_2" is read. Lines for other sub-markets pass every check and are ignored.
		string key = string.Format( "INVITATION_SYSTEM_{0}_{1}", "20131126a", ( int )App.subMarketType );
		// Holds the whole text returned by FileRead first, then is reused by the loop for each
		// line in turn, so the full text is no longer held once reading starts.
		string line;
		string name;
		string value;
		int index;
		// Built once per call and reused for every split of the comma-separated array setting.
		char[] sp_comma = new char[] { ',' };
		string[] sp_comma_result;

		// If the read fails, this method changes nothing in App and returns at once.
		if ( !IOMasterFile.FileRead( path, out line ) )
		{
			return 0;
		}

		// ReadLine splits on "\n", "\r" or "\r\n" and returns null at the end, so any of those
		// line endings works. A last line without a newline is still returned.
		using ( StringReader sr = new StringReader( line ) ) {
		while( (line = sr.ReadLine()) != null ) {

			// Only a '#' in the very first column marks a comment. A line with spaces before its
			// '#' is not skipped here; it is dropped later only if it has no '='. Empty lines pass
			// this test and are dropped by the '=' check below.
			if ( line.Length > 0 && line[ 0 ] == '#' ) {
				continue;
			}

			// Splits at the first '=' only, so "A=B=C" gives the name "A" and the value "B=C".
			// Nothing is trimmed: "A = 5" gives the name "A ", which matches no key.
			index = line.IndexOf( '=' );

			if ( index < 0 ) {
				continue;
			}
			
			name = line.Substring( 0, index );
			value = line.Substring( index + 1 );

			// The first exact match wins, and a name that matches nothing runs through every check
			// and is ignored without any message. Matching is case-sensitive, so "limit_post_num"
			// is not read. When a key appears twice, the later line overwrites the earlier value.
			if ( name == "PLAYER_ENERGY_RECOVERY_PERIOD" ) {
				// The field is passed as out, so the language requires TryParse to assign it
				// before returning normally. Even a rejected value therefore overwrites the field
				// with whatever TryParse writes on failure, and the unchecked result never stops
				// the loop.
				InvariantParse.TryParse( value, out App.PLAYER_ENERGY_RECOVERY_PERIOD );
				// continue belongs to the while loop, so it jumps straight to the next ReadLine
				// and skips every later comparison for this line.
				continue;
			}

			if ( name == "LIMIT_POST_NUM" ) {
				InvariantParse.TryParse( value, out App.LIMIT_POST_NUM );
				continue;
			}
			
			// Each prefix gate only saves comparisons. A name that passes the gate but matches
			// none of the inner keys, such as a misspelt UI_ key, leaves the block and goes on
			// through the remaining checks with no effect.
			if ( name.StartsWith( "UI_" ) ) {
				if ( name == "UI_SCROLL_UVSPEED" ) {
					InvariantParse.TryParse( value, out App.UI_SCROLL_UVSPEED );
					continue;
				}

				if ( name == "UI_SCROLL_OPENPAGE" ) {
					InvariantParse.TryParse( value, out App.UI_SCROLL_OPENPAGE );
					continue;
				}
				
				if ( name == "UI_SCROLL_CLOSEPAGE" ) {
					InvariantParse.TryParse( value, out App.UI_SCROLL_CLOSEPAGE );
					continue;
				}

				if ( name == "UI_SCROLL_EXCHANGE" ) {
					InvariantParse.TryParse( value, out App.UI_SCROLL_EXCHANGE );
					continue;
				}

				if ( name == "UI_STAGECHANGE_BEGINWAIT" ) {
					InvariantParse.TryParse( value, out App.UI_STAGECHANGE_BEGINWAIT );
					continue;
				}

				if ( name == "UI_STAGECHANGE_WAITFACTOR" ) {
					InvariantParse.TryParse( value, out App.UI_STAGECHANGE_WAITFACTOR );
					continue;
				}

				if ( name == "UI_STAGECHANGE_MINWAIT" ) {
					InvariantParse.TryParse( value, out App.UI_STAGECHANGE_MINWAIT );
					continue;
				}

				if ( name == "UI_RESULT_WAIT_TIME" ) {
					InvariantParse.TryParse( value, out App.UI_RESULT_WAIT_TIME );
					continue;
				}
				
				if ( name == "UI_RESULT_ANIMATION_TIME" ) {
					InvariantParse.TryParse( value, out App.UI_RESULT_ANIMATION_TIME );
					continue;
				}
				
				if ( name == "UI_PROGRESSVIEW_HP_TIME" ) {
					InvariantParse.TryParse( value, out App.UI_PROGRESSVIEW_HP_TIME );
					continue;
				}
				
				if ( name == "UI_LOADINGHELP_MIN_TIME" ) {
					InvariantParse.TryParse( value, out App.UI_LOADINGHELP_MIN_TIME );
					continue;
				}
				
				if ( name == "UI_CASTLEDAMAGE_EFX_TIME" ) {
					InvariantParse.TryParse( value, out App.UI_CASTLEDAMAGE_EFX_TIME );
					continue;
				}
				
				if ( name == "UI_CASTLEDAMAGE_EFX_SPEED" ) {
					InvariantParse.TryParse( value, out App.UI_CASTLEDAMAGE_EFX_SPEED );
					continue;
				}
				
				if ( name == "UI_CASTLEDAMAGE_EFX_SCALE" ) {
					InvariantParse.TryParse( value, out App.UI_CASTLEDAMAGE_EFX_SCALE );
					continue;
				}
			
				if ( name == "UI_ENABLE_TUTORIAL_BASE" ) {
					// Any integer other than 0 gives true, so "1", "2" and "-1" all turn the flag
					// on and only "0" turns it off. Convert.ToInt32 throws FormatException on text
					// such as "true" or an empty value, which ends Initialize with the later lines
					// unread.
					App.UI_ENABLE_TUTORIAL_BASE = ( Convert.ToInt32( value ) == 0 ) ? false : true;
					continue;
				}

				if ( name == "UI_ENABLE_TUTORIAL_SKILL" ) {
					App.UI_ENABLE_TUTORIAL_SKILL = ( Convert.ToInt32( value ) == 0 ) ? false : true;
					continue;
				}
			}
			
			// STAGEPROGRESS_MAX has no underscore right after STAGE, so it does not enter this
			// gate; it is matched near the end of the loop instead.
			if ( name.StartsWith( "STAGE_" ) ) {
				if ( name == "STAGE_REQUIREENERGY_MIN" ) {
					// The MIN, MAX and SCALE energy values are read independently. This method
					// does not check that MIN is at most MAX, so any pair of values is stored as
					// written.
					InvariantParse.TryParse( value, out App.STAGE_REQUIREENERGY_MIN );
					continue;
				}
				
				if ( name == "STAGE_REQUIREENERGY_MAX" ) {
					InvariantParse.TryParse( value, out App.STAGE_REQUIREENERGY_MAX );
					continue;
				}
				
				if ( name == "STAGE_REQUIREENERGY_SCALE" ) {
					InvariantParse.TryParse( value, out App.STAGE_REQUIREENERGY_SCALE );
					continue;
				}
				
				if ( name == "STAGE_COST_FIX" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_FIX );
					continue;
				}

				if ( name == "STAGE_COST_BOOST" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_BOOST );
					continue;
				}

				if ( name == "STAGE_COST_PERIODBOOST_STAGE" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_PERIODBOOST_STAGE );
					continue;
				}
				
				if ( name == "STAGE_COST_PERIODBOOST" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_PERIODBOOST );
					continue;
				}

				if ( name == "STAGE_COST_FORMATIONRANGE_LOW" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_FORMATIONRANGE_LOW );
					continue;
				}

				// Replaces the whole array each time the key appears, and its length is the number
				// of comma-separated parts: "5,10,20" gives {5, 10, 20}.
				if ( name == "STAGE_COST_FORMATIONRANGE_LOW_ARRAY" ) {
					// Split keeps empty parts, so an empty value or a trailing comma such as
					// "5,10," yields an empty string, and Convert.ToInt32 rejects it with
					// FormatException. Spaces around numbers, as in "5, 10", are accepted by
					// Convert.ToInt32.
					sp_comma_result = value.Split( sp_comma );
					// The new array is stored in App before it is filled. If a part fails to
					// parse, App keeps a partly filled array whose remaining slots hold 0.
					App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY = new int[sp_comma_result.Length];
					for ( int i=0; i<sp_comma_result.Length; i++ )
					{
						App.STAGE_COST_FORMATIONRANGE_LOW_ARRAY[i] = Convert.ToInt32( sp_comma_result[i] );
					}
					continue;
				}
				
				if ( name == "STAGE_COST_MAX" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_MAX );
					continue;
				}

				if ( name == "STAGE_COST_TIMEIDENTITY" ) {
					InvariantParse.TryParse( value, out App.STAGE_COST_TIMEIDENTITY );
					continue;
				}
				
				if ( name == "STAGE_REPOP_PERIOD" ) {
					InvariantParse.TryParse( value, out App.STAGE_REPOP_PERIOD );
					continue;
				}
				
				if ( name == "STAGE_BOSSSTAGE_PERIOD" ) {
					InvariantParse.TryParse( value, out App.STAGE_BOSSSTAGE_PERIOD );
					continue;
				}

				if ( name == "STAGE_CHANGE_PERIOD_TIME" ) {
					InvariantParse.TryParse( value, out App.STAGE_CHANGE_PERIOD_TIME );
					continue;
				}
				
				if ( name == "STAGE_BOSSSCORE_BASE" ) {
					InvariantParse.TryParse( value, out App.STAGE_BOSSSCORE_BASE );
					continue;
				}
				
				if ( name == "STAGE_SCORE_FIXSCALE" ) {
					InvariantParse.TryParse( value, out App.STAGE_SCORE_FIXSCALE );
					continue;
				}
			}
			
			// AI_BOSS_ names also start with "AI_". One that matches none of these keys drops
			// through and is tested again by the general AI_ block below, where it matches nothing
			// either.
			if ( name.StartsWith( "AI_BOSS_" ) ) {
				
				if ( name == "AI_BOSS_FIRST_WALK_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_FIRST_WALK_TIME );
					continue;
				}
				
				if ( name == "AI_BOSS_ESCAPE_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_ESCAPE_TIME );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_BACK_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_BACK_TIME );
					continue;
				}
				
				// The MIN and MAX walk periods are stored separately, with no ordering check
				// between them here. The same holds for the WALKH pair and the other MIN and MAX
				// pairs further down.
				if ( name == "AI_BOSS_WALK_PERIOD_MIN" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_WALK_PERIOD_MIN );
					continue;
				}
				
				if ( name == "AI_BOSS_WALK_PERIOD_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_WALK_PERIOD_MAX );
					continue;
				}
				
				if ( name == "AI_BOSS_WALKH_PERIOD_MIN" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_WALKH_PERIOD_MIN );
					continue;
				}
				
				if ( name == "AI_BOSS_WALKH_PERIOD_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_WALKH_PERIOD_MAX );
					continue;
				}
				
				if ( name == "AI_BOSS_READY_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_READY_TIME );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_SKILLGAUGE_BASE" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_SKILLGAUGE_BASE );
					continue;
				}
				
				if ( name == "AI_BOSS_SKILLGAUGE_LIMIT" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_SKILLGAUGE_LIMIT );
					continue;
				}

				if ( name == "AI_BOSS_SKILLGAUGE_PERADD" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_SKILLGAUGE_PERADD );
					continue;
				}

				// -----------------------------
				
				if ( name == "AI_BOSS_PER_ESCAPE1_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_ESCAPE1_DAMAGEAC );
					continue;
				}
				
				if ( name == "AI_BOSS_PER_ESCAPE2_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_ESCAPE2_DAMAGEAC );
					continue;
				}
				
				if ( name == "AI_BOSS_PER_ESCAPE3_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_ESCAPE3_DAMAGEAC );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_PER_SKILL_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_SKILL_DAMAGEAC );
					continue;
				}
				
				// This key extends AI_BOSS_PER_SKILL_DAMAGEAC. Because every test is an exact
				// equality rather than StartsWith, the shorter key never captures the longer one,
				// and their order in this chain does not matter.
				if ( name == "AI_BOSS_PER_SKILL_DAMAGEAC_DEFAULT" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_SKILL_DAMAGEAC_DEFAULT );
					continue;
				}

				// -----------------------------
				
				if ( name == "AI_BOSS_PER_BACK_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_BACK_DAMAGEAC );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_PER_SKILLTODOME_LESSHP" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_PER_SKILLTODOME_LESSHP );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_CONTESCAPE1_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_CONTESCAPE1_DAMAGEAC );
					continue;
				}
				
				// The CONTESCAPE keys come in numbered pairs. Each field is filled only by its own
				// exact name, so an entry for pair 1 never touches the fields of pair 2.
				if ( name == "AI_BOSS_CONTESCAPE1_COUNT" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_CONTESCAPE1_COUNT );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_CONTESCAPE2_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_CONTESCAPE2_DAMAGEAC );
					continue;
				}
				
				if ( name == "AI_BOSS_CONTESCAPE2_COUNT" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_CONTESCAPE2_COUNT );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_BOSS_LONGATTACK_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_BOSS_LONGATTACK_STAGEDIV );
					continue;
				}
				
				// -----------------------------
			}
			
			// These two keys sit outside any prefix gate, so they are compared for every line that
			// gets this far without a match.
			if ( name == "BOSS_HP_MULTIPLAYER1" ) {
				InvariantParse.TryParse( value, out App.BOSS_HP_MULTIPLAYER1 );
				continue;
			}

			if ( name == "BOSS_HP_MULTIPLAYER2" ) {
				InvariantParse.TryParse( value, out App.BOSS_HP_MULTIPLAYER2 );
				continue;
			}
			
			// Reached only by names not consumed earlier. BOSSSKILL_ names do not start with
			// "AI_", "STAGE_" or "UI_", so no earlier gate could have taken them.
			if ( name.StartsWith( "BOSSSKILL_" ) ) {
				
				// -----------------------------
				if ( name == "BOSSSKILL_TEPPOUHEI_SKILLSUPPRESS" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_TEPPOUHEI_SKILLSUPPRESS );
					continue;
				}
				if ( name == "BOSSSKILL_TEPPOUHEI_COLSSTAGE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_TEPPOUHEI_COLSSTAGE );
					continue;
				}
				if ( name == "BOSSSKILL_TEPPOUHEI_COLUNITS" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_TEPPOUHEI_COLUNITS );
					continue;
				}
				
				// -----------------------------
				if ( name == "BOSSSKILL_YAKIUCHI_USE_LIMITUNITS" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_YAKIUCHI_USE_LIMITUNITS );
					continue;
				}
				
				if ( name == "BOSSSKILL_YAKIUCHI_COLUNITS" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_YAKIUCHI_COLUNITS );
					continue;
				}
				
				if ( name == "BOSSSKILL_YAKIUCHI_PER_SKILL_DAMAGEAC" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_YAKIUCHI_PER_SKILL_DAMAGEAC );
					continue;
				}
				
				// -----------------------------
				if ( name == "BOSSSKILL_TOSSHIN_SPEED_SCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_TOSSHIN_SPEED_SCALE );
					continue;
				}

				if ( name == "BOSSSKILL_TOSSHIN_DAMAGE_SCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_TOSSHIN_DAMAGE_SCALE );
					continue;
				}

				if ( name == "BOSSSKILL_TOSSHIN_DAMAGE_ADJSTAGE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_TOSSHIN_DAMAGE_ADJSTAGE );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "BOSSSKILL_KIBAGUN_PREPARE_TIME" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KIBAGUN_PREPARE_TIME );
					continue;
				}
				
				if ( name == "BOSSSKILL_KIBAGUN_TOPPUTIME_BASE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KIBAGUN_TOPPUTIME_BASE );
					continue;
				}
				// The TOPPUTIME BASE and STAGESCALE values are two separate fields. This method
				// only stores them and does not combine them.
				if ( name == "BOSSSKILL_KIBAGUN_TOPPUTIME_STAGESCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KIBAGUN_TOPPUTIME_STAGESCALE );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "BOSSSKILL_HUGESHIP_ATTACK_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_HUGESHIP_ATTACK_STAGEDIV );
					continue;
				}

				if ( name == "BOSSSKILL_HUGESHIP_ATTACKAFTER_TIME" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_HUGESHIP_ATTACKAFTER_TIME );
					continue;
				}
				
				if ( name == "BOSSSKILL_HUGESHIP_EFX_TIME" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_HUGESHIP_EFX_TIME );
					continue;
				}
				
				if ( name == "BOSSSKILL_HUGESHIP_EFX_SPEED" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_HUGESHIP_EFX_SPEED );
					continue;
				}
				
				if ( name == "BOSSSKILL_HUGESHIP_EFX_SCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_HUGESHIP_EFX_SCALE );
					continue;
				}

				// -----------------------------

				if ( name == "BOSSSKILL_KILLKILL_DAMAGE_STAGESCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_DAMAGE_STAGESCALE );
					continue;
				}
				
				if ( name == "BOSSSKILL_KILLKILL_COUNT_BASE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_COUNT_BASE );
					continue;
				}
				
				if ( name == "BOSSSKILL_KILLKILL_COUNT_STAGESCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_COUNT_STAGESCALE );
					continue;
				}
				
				// COUNT_SCALEMIN is tested after COUNT_BASE and COUNT_STAGESCALE. The order has no
				// effect, because each test needs the whole name to match.
				if ( name == "BOSSSKILL_KILLKILL_COUNT_SCALEMIN" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_COUNT_SCALEMIN );
					continue;
				}
				
				if ( name == "BOSSSKILL_KILLKILL_ACCUMTIM_BASE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_ACCUMTIM_BASE );
					continue;
				}
				
				if ( name == "BOSSSKILL_KILLKILL_ACCUMTIM_SCALEDOWN" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_ACCUMTIM_SCALEDOWN );
					continue;
				}
				
				if ( name == "BOSSSKILL_KILLKILL_ACCUMTIM_MAX" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_KILLKILL_ACCUMTIM_MAX );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "BOSSSKILL_THUNDER_DAMAGE_ATTACKSCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_THUNDER_DAMAGE_ATTACKSCALE );
					continue;
				}
				
				if ( name == "BOSSSKILL_THUNDER_DAMAGE_STAGESCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_THUNDER_DAMAGE_STAGESCALE );
					continue;
				}

				// -----------------------------
				
				if ( name == "BOSSSKILL_LIGHTARROW_DAMAGE_STAGESCALE" ) {
					InvariantParse.TryParse( value, out App.BOSSSKILL_LIGHTARROW_DAMAGE_STAGESCALE );
					continue;
				}

				// -----------------------------
			}

			// Entered by every AI_ name, including AI_BOSS_ names that the boss block above did
			// not match.
			if ( name.StartsWith( "AI_" ) ) {
				
				if ( name == "AI_PERCENTINCREASE_LESSHP_1" ) {
					InvariantParse.TryParse( value, out App.AI_PERCENTINCREASE_LESSHP_1 );
					continue;
				}
				
				if ( name == "AI_PERCENTINCREASE_LESSHP_2" ) {
					InvariantParse.TryParse( value, out App.AI_PERCENTINCREASE_LESSHP_2 );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_PERCENTINCREASE_SCALEESCAPE_1" ) {
					InvariantParse.TryParse( value, out App.AI_PERCENTINCREASE_SCALEESCAPE_1 );
					continue;
				}
				
				if ( name == "AI_PERCENTINCREASE_SCALEESCAPE_2" ) {
					InvariantParse.TryParse( value, out App.AI_PERCENTINCREASE_SCALEESCAPE_2 );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_CALCPER_SKILL_MIN_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_SKILL_MIN_STAGEDIV );
					continue;
				}
				
				// Each CALCPER group stores a STAGEDIV value and a MAX value as separate fields;
				// nothing here relates one to the other.
				if ( name == "AI_CALCPER_SKILL_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_SKILL_MAX );
					continue;
				}
				
				if ( name == "AI_CALCPER_SKILL_DAMAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_SKILL_DAMAGEDIV );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_CALCPER_ESCAPE_MIN_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_ESCAPE_MIN_STAGEDIV );
					continue;
				}
				
				if ( name == "AI_CALCPER_ESCAPE_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_ESCAPE_MAX );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_CALCPER_ATTACKSHORT_MIN_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_ATTACKSHORT_MIN_STAGEDIV );
					continue;
				}
				
				if ( name == "AI_CALCPER_ATTACKSHORT_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_ATTACKSHORT_MAX );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_CALCPER_ATTACKLONG_MIN_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_ATTACKLONG_MIN_STAGEDIV );
					continue;
				}
				
				if ( name == "AI_CALCPER_ATTACKLONG_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_ATTACKLONG_MAX );
					continue;
				}
				
				// -----------------------------
				
				if ( name == "AI_CALCPER_DEFENSE_MIN_STAGEDIV" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_DEFENSE_MIN_STAGEDIV );
					continue;
				}
				
				if ( name == "AI_CALCPER_DEFENSE_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_CALCPER_DEFENSE_MAX );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_ARROW_DEFENSE_DISTANCE_SQ" ) {
					InvariantParse.TryParse( value, out App.AI_ARROW_DEFENSE_DISTANCE_SQ );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_NORMAL_WALK_PERIOD_MIN" ) {
					InvariantParse.TryParse( value, out App.AI_NORMAL_WALK_PERIOD_MIN );
					continue;
				}

				if ( name == "AI_NORMAL_WALK_PERIOD_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_NORMAL_WALK_PERIOD_MAX );
					continue;
				}

				// -----------------------------

				if ( name == "AI_NORMAL_ESCAPE_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_NORMAL_ESCAPE_TIME );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_PANIC_PERIOD_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_PANIC_PERIOD_TIME );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_DAMAGE_PERIOD_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_DAMAGE_PERIOD_TIME );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_DEATH_PERIOD_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_DEATH_PERIOD_TIME );
					continue;
				}
				
				// -----------------------------

				if ( name == "AI_GOAL_PERIOD_TIME" ) {
					InvariantParse.TryParse( value, out App.AI_GOAL_PERIOD_TIME );
					continue;
				}
				
				if ( name == "AI_ATTACKRANGE_SHORT" ) {
					InvariantParse.TryParse( value, out App.AI_ATTACKRANGE_SHORT );
					continue;
				}
				
				if ( name == "AI_ENEMY_ARROW_SPEED" ) {
					InvariantParse.TryParse( value, out App.AI_ENEMY_ARROW_SPEED );
					continue;
				}
				
				// -----------------------------
				// SeniorArcher
				// -----------------------------
				if ( name == "AI_SENIORARCHER_FLAMEDURATION_TIME" ) {
					// The comment banners below only group keys by unit type; the matching itself
					// is still one flat chain of exact comparisons.
					InvariantParse.TryParse( value, out App.AI_SENIORARCHER_FLAMEDURATION_TIME );
					continue;
				}
				
				// -----------------------------
				// Houhei
				// -----------------------------
				if ( name == "AI_HOUHEI_COL_WIDTH" ) {
					InvariantParse.TryParse( value, out App.AI_HOUHEI_COL_WIDTH );
					continue;
				}
				
				if ( name == "AI_HOUHEI_COL_HEIGHT" ) {
					InvariantParse.TryParse( value, out App.AI_HOUHEI_COL_HEIGHT );
					continue;
				}
				
				// -----------------------------
				// KiheiJokyu
				// -----------------------------
				if ( name == "AI_KIHEIJOKYU_FORWARDJUMP_DISTANCE_BASE" ) {
					InvariantParse.TryParse( value, out App.AI_KIHEIJOKYU_FORWARDJUMP_DISTANCE_BASE );
					continue;
				}
				
				if ( name == "AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_MAX );
					continue;
				}
				
				if ( name == "AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_SCALE" ) {
					InvariantParse.TryParse( value, out App.AI_KIHEIJOKYU_FORWARDJUMP_RANDOM_SCALE );
					continue;
				}
				
				// -----------------------------
				// Naginata
				// -----------------------------
				if ( name == "AI_NAGINATA_FORWARDRANGE_DISTANCE" ) {
					InvariantParse.TryParse( value, out App.AI_NAGINATA_FORWARDRANGE_DISTANCE );
					continue;
				}

				// -----------------------------
				// Ninja
				// -----------------------------

				if ( name == "AI_NINJA_FLYINGTIME_MIN" ) {
					// The NINJA flying time and curve limits are stored as separate MIN and MAX
					// fields, with no check here that MIN stays below MAX.
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYINGTIME_MIN );
					continue;
				}
				
				if ( name == "AI_NINJA_FLYINGTIME_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYINGTIME_MAX );
					continue;
				}
				
				if ( name == "AI_NINJA_FLYING_SCURVE_MIN" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYING_SCURVE_MIN );
					continue;
				}
				
				if ( name == "AI_NINJA_FLYING_SCURVE_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYING_SCURVE_MAX );
					continue;
				}
				
				if ( name == "AI_NINJA_FLYING_FCURVE_MIN" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYING_FCURVE_MIN );
					continue;
				}
				
				if ( name == "AI_NINJA_FLYING_FCURVE_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYING_FCURVE_MAX );
					continue;
				}

				if ( name == "AI_NINJA_FLYING_LANDINGDISTANCE" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_FLYING_LANDINGDISTANCE );
					continue;
				}

				if ( name == "AI_NINJA_CONTATTACK_PERIOD" ) {
					InvariantParse.TryParse( value, out App.AI_NINJA_CONTATTACK_PERIOD );
					continue;
				}

				// -----------------------------

				if ( name == "AI_ENEMY_REGIONJUMP_DISTANCE_MIN" ) {
					// These region-jump distances are the last keys in the AI_ group. An AI_ name
					// not matched by this point leaves the block and is tested against the later
					// gates.
					InvariantParse.TryParse( value, out App.AI_ENEMY_REGIONJUMP_DISTANCE_MIN );
					continue;
				}
				
				if ( name == "AI_ENEMY_REGIONJUMP_DISTANCE_MAX" ) {
					InvariantParse.TryParse( value, out App.AI_ENEMY_REGIONJUMP_DISTANCE_MAX );
					continue;
				}

				// -----------------------------
			}
			
			// SKILL_ATTACKRANGE_SHORT and SKILL_ARROW_SPEED in this block are separate from
			// AI_ATTACKRANGE_SHORT and AI_ENEMY_ARROW_SPEED above; each key fills only its own
			// field.
			if ( name.StartsWith( "SKILL_" ) ) {
				
				if ( name == "SKILL_RECOVERY_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_RECOVERY_TIME );
					continue;
				}
				
				// common
				
				if ( name == "SKILL_GENERAL_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_GENERAL_ENTER_TIME );
					continue;
				}
				
				if ( name == "SKILL_GENERAL_EXIT_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_GENERAL_EXIT_TIME );
					continue;
				}
				
				// Carpenter
				
				if ( name == "SKILL_CARPENTER_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_CARPENTER_ENTER_TIME );
					continue;
				}

				if ( name == "SKILL_CARPENTER_EXIT_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_CARPENTER_EXIT_TIME );
					continue;
				}
				
				if ( name == "SKILL_CARPENTER_HEAL_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_CARPENTER_HEAL_TIME );
					continue;
				}
				
				if ( name == "SKILL_CARPENTER_EFFECT_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_CARPENTER_EFFECT_TIME );
					continue;
				}
				
				// Reinforce
				
				if ( name == "SKILL_REINFORCE_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_REINFORCE_ENTER_TIME );
					continue;
				}
				
				// The CURVE_MIDP keys for REINFORCE, TEPPOUHEI and ARTILLERYMAN are parallel sets.
				// Each unit's X and YADD values go to that unit's own fields.
				if ( name == "SKILL_REINFORCE_CURVE_MIDP1_X" ) {
					InvariantParse.TryParse( value, out App.SKILL_REINFORCE_CURVE_MIDP1_X );
					continue;
				}
				
				if ( name == "SKILL_REINFORCE_CURVE_MIDP2_X" ) {
					InvariantParse.TryParse( value, out App.SKILL_REINFORCE_CURVE_MIDP2_X );
					continue;
				}
				
				if ( name == "SKILL_REINFORCE_CURVE_MIDP1_YADD" ) {
					InvariantParse.TryParse( value, out App.SKILL_REINFORCE_CURVE_MIDP1_YADD );
					continue;
				}
				
				if ( name == "SKILL_REINFORCE_CURVE_MIDP2_YADD" ) {
					InvariantParse.TryParse( value, out App.SKILL_REINFORCE_CURVE_MIDP2_YADD );
					continue;
				}
				
				if ( name == "SKILL_REINFORCE_COLWIDTH" ) {
					InvariantParse.TryParse( value, out App.SKILL_REINFORCE_COLWIDTH );
					continue;
				}

				// Teppouhei
				
				if ( name == "SKILL_TEPPOUHEI_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_TEPPOUHEI_ENTER_TIME );
					continue;
				}
				
				if ( name == "SKILL_TEPPOUHEI_CURVE_MIDP1_X" ) {
					InvariantParse.TryParse( value, out App.SKILL_TEPPOUHEI_CURVE_MIDP1_X );
					continue;
				}
				
				if ( name == "SKILL_TEPPOUHEI_CURVE_MIDP2_X" ) {
					InvariantParse.TryParse( value, out App.SKILL_TEPPOUHEI_CURVE_MIDP2_X );
					continue;
				}
				
				if ( name == "SKILL_TEPPOUHEI_CURVE_MIDP1_YADD" ) {
					InvariantParse.TryParse( value, out App.SKILL_TEPPOUHEI_CURVE_MIDP1_YADD );
					continue;
				}
				
				if ( name == "SKILL_TEPPOUHEI_CURVE_MIDP2_YADD" ) {
					InvariantParse.TryParse( value, out App.SKILL_TEPPOUHEI_CURVE_MIDP2_YADD );
					continue;
				}
				
				// Engineer
				
				if ( name == "SKILL_ENGINEER_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_ENGINEER_ENTER_TIME );
					continue;
				}

				if ( name == "SKILL_ENGINEER_BUILD_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_ENGINEER_BUILD_TIME );
					continue;
				}
				
				if ( name == "SKILL_ENGINEER_EXIT_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_ENGINEER_EXIT_TIME );
					continue;
				}
				
				// Artilleryman
				
				if ( name == "SKILL_ARTILLERYMAN_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_ENTER_TIME );
					continue;
				}
				
				if ( name == "SKILL_ARTILLERYMAN_EXPLOSION_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_EXPLOSION_TIME );
					continue;
				}
				
				if ( name == "SKILL_ARTILLERYMAN_COL_WIDTH" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_COL_WIDTH );
					continue;
				}
				
				if ( name == "SKILL_ARTILLERYMAN_COL_HEIGHT" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_COL_HEIGHT );
					continue;
				}

				if ( name == "SKILL_ARTILLERYMAN_CURVE_MIDP1_X" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_CURVE_MIDP1_X );
					continue;
				}
				
				if ( name == "SKILL_ARTILLERYMAN_CURVE_MIDP2_X" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_CURVE_MIDP2_X );
					continue;
				}
				
				if ( name == "SKILL_ARTILLERYMAN_CURVE_MIDP1_YADD" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_CURVE_MIDP1_YADD );
					continue;
				}
				
				if ( name == "SKILL_ARTILLERYMAN_CURVE_MIDP2_YADD" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARTILLERYMAN_CURVE_MIDP2_YADD );
					continue;
				}
				
				// Kunoichi
				
				if ( name == "SKILL_KUNOICHI_ENTER_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_KUNOICHI_ENTER_TIME );
					continue;
				}

				if ( name == "SKILL_KUNOICHI_EXIT_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_KUNOICHI_EXIT_TIME );
					continue;
				}
				
				if ( name == "SKILL_KUNOICHI_FREQUENCY_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_KUNOICHI_FREQUENCY_TIME );
					continue;
				}
				
				if ( name == "SKILL_KUNOICHI_KUNAI_TIME" ) {
					InvariantParse.TryParse( value, out App.SKILL_KUNOICHI_KUNAI_TIME );
					continue;
				}
				
				if ( name == "SKILL_KUNOICHI_TARGET_PERHP_LOWER" ) {
					InvariantParse.TryParse( value, out App.SKILL_KUNOICHI_TARGET_PERHP_LOWER );
					continue;
				}
				
				if ( name == "SKILL_ATTACKRANGE_SHORT" ) {
					InvariantParse.TryParse( value, out App.SKILL_ATTACKRANGE_SHORT );
					continue;
				}
				
				if ( name == "SKILL_ARROW_SPEED" ) {
					InvariantParse.TryParse( value, out App.SKILL_ARROW_SPEED );
					continue;
				}
			}
			
			if ( name.StartsWith( "ARCHER_" ) ) {
				// ARCHER_ARROW_SPEED is a separate field from SKILL_ARROW_SPEED and
				// AI_ENEMY_ARROW_SPEED, even though all three are read the same way.
				if ( name == "ARCHER_ARROW_SPEED" ) {
					InvariantParse.TryParse( value, out App.ARCHER_ARROW_SPEED );
					continue;
				}
				
				if ( name == "ARCHER_ARROW_COLLISION_DISTANCE" ) {
					InvariantParse.TryParse( value, out App.ARCHER_ARROW_COLLISION_DISTANCE );
					continue;
				}

				if ( name == "ARCHER_ARROW_BASE_RELOADTIME" ) {
					InvariantParse.TryParse( value, out App.ARCHER_ARROW_BASE_RELOADTIME );
					continue;
				}

				if ( name == "ARCHER_ARROW_RANGE_MIN" ) {
					InvariantParse.TryParse( value, out App.ARCHER_ARROW_RANGE_MIN );
					continue;
				}

				if ( name == "ARCHER_ARROW_RANGE_MAX" ) {
					InvariantParse.TryParse( value, out App.ARCHER_ARROW_RANGE_MAX );
					continue;
				}
				
				// RANGE_DEFAULT is stored independently of RANGE_MIN and RANGE_MAX, and nothing
				// here keeps it between them.
				if ( name == "ARCHER_ARROW_RANGE_DEFAULT" ) {
					InvariantParse.TryParse( value, out App.ARCHER_ARROW_RANGE_DEFAULT );
					continue;
				}
				
				// Reflect
				if ( name == "ARCHER_REFLECT_SPEEDSCALE_X" ) {
					InvariantParse.TryParse( value, out App.ARCHER_REFLECT_SPEEDSCALE_X );
					continue;
				}
				
				if ( name == "ARCHER_REFLECT_SPEEDSCALE_Y" ) {
					InvariantParse.TryParse( value, out App.ARCHER_REFLECT_SPEEDSCALE_Y );
					continue;
				}
				
				if ( name == "ARCHER_REFLECT_SPEEDROTATION" ) {
					InvariantParse.TryParse( value, out App.ARCHER_REFLECT_SPEEDROTATION );
					continue;
				}
				
				if ( name == "ARCHER_REFLECT_FADEOUT_TIME" ) {
					InvariantParse.TryParse( value, out App.ARCHER_REFLECT_FADEOUT_TIME );
					continue;
				}
			}
			
			// PLAYER_ENERGY_RECOVERY_PERIOD was already matched near the top of the loop, before
			// this gate, so it never reaches this block.
			if ( name.StartsWith( "PLAYER_" ) ) {
				if ( name == "PLAYER_MP_RECOVERY_SCALE" ) {
					InvariantParse.TryParse( value, out App.PLAYER_MP_RECOVERY_SCALE );
					continue;
				}
				
				// InviteNinja
				if( name == "PLAYER_INVITENINJA_MP_RECOVERY_BOOST" ) {
					// The three boost values for each group (MP recovery, skill recovery and soft
					// currency) are parsed alike. Each named group has its own trio of fields.
					InvariantParse.TryParse( value, out App.PLAYER_INVITENINJA_MP_RECOVERY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_INVITENINJA_SKILL_RECOVERY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_INVITENINJA_SKILL_RECOVERY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_INVITENINJA_SOFTCURRENCY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_INVITENINJA_SOFTCURRENCY_BOOST );
					continue;
				}
				
				// HimeBC
				if( name == "PLAYER_HIMEBC_MP_RECOVERY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_HIMEBC_MP_RECOVERY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_HIMEBC_SKILL_RECOVERY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_HIMEBC_SKILL_RECOVERY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_HIMEBC_SOFTCURRENCY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_HIMEBC_SOFTCURRENCY_BOOST );
					continue;
				}
				
				// Unlike the nearby boost values, the price goes through Convert.ToInt32, so a
				// price that is not an integer throws FormatException out of Initialize.
				if( name == "PLAYER_HIMEBC_PRICE" ) {
					App.PLAYER_HIMEBC_PRICE = Convert.ToInt32( value );
					continue;
				}
				
				// WomenArcher
				if( name == "PLAYER_WOMENARCHER_MP_RECOVERY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_WOMENARCHER_MP_RECOVERY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_WOMENARCHER_SKILL_RECOVERY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_WOMENARCHER_SKILL_RECOVERY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_WOMENARCHER_SOFTCURRENCY_BOOST" ) {
					InvariantParse.TryParse( value, out App.PLAYER_WOMENARCHER_SOFTCURRENCY_BOOST );
					continue;
				}
				
				if( name == "PLAYER_WOMENARCHER_PRICE" ) {
					// Same rule as the other price key: the value must be a plain integer, or the
					// load stops at this line.
					App.PLAYER_WOMENARCHER_PRICE = Convert.ToInt32( value );
					continue;
				}
			}

			// 外部連携系
			if(name=="GAME_CONTINUE_SERVERNOTIFY_ITEMID")
			{
				// String settings are stored exactly as written after the '=', spaces included,
				// and "NAME=" stores an empty string.
				App.GAME_CONTINUE_SERVERNOTIFY_ITEMID = value;
				continue;
			}
			if(name=="GAME_ENERGYFULLCHARGE_SERVERNOTIFY_ITEMID")
			{
				App.GAME_ENERGYFULLCHARGE_SERVERNOTIFY_ITEMID = value;
				continue;
			}
			if(name=="GAME_EXPCHARGE_ITEMID")
			{
				App.GAME_EXPCHARGE_ITEMID = value;
				continue;
			}

			// 時差系
			if(name=="GAME_DATETIME_LAGRANGE_SECONDS")
			{
				// Convert.ToInt32 accepts a sign, so "-30" is stored as -30; text that is not an
				// integer throws.
				App.GAME_DATETIME_LAGRANGE_SECONDS = System.Convert.ToInt32(value);
				continue;
			}

			// Adstir系の設定
			if(name.StartsWith("ADSTIR_")) {
				// Every setting in this group is parsed with Convert.ToInt32, so one malformed
				// width or height stops the whole load at that line.
				if(name=="ADSTIR_MENU_VIEWWAIT") {
					App.ADSTIR_MENU_VIEWWAIT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_IOS_BANNER_WIDTH") {
					App.ADSTIR_IOS_BANNER_WIDTH = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_IOS_BANNER_HEIGHT") {
					App.ADSTIR_IOS_BANNER_HEIGHT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER_WIDTH") {
					App.ADSTIR_ANDROID_BANNER_WIDTH = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER_HEIGHT") {
					App.ADSTIR_ANDROID_BANNER_HEIGHT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER1024_WIDTH") {
					App.ADSTIR_ANDROID_BANNER1024_WIDTH = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER1024_HEIGHT") {
					App.ADSTIR_ANDROID_BANNER1024_HEIGHT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER1280_WIDTH") {
					App.ADSTIR_ANDROID_BANNER1280_WIDTH = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER1280_HEIGHT") {
					App.ADSTIR_ANDROID_BANNER1280_HEIGHT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER1920_WIDTH") {
					App.ADSTIR_ANDROID_BANNER1920_WIDTH = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="ADSTIR_ANDROID_BANNER1920_HEIGHT") {
					App.ADSTIR_ANDROID_BANNER1920_HEIGHT = System.Convert.ToInt32(value);
					continue;
				}
			}

			// Tapjoy系の設定
			if(name.StartsWith("TAPJOY_")) {
				if(name=="TAPJOY_ENABLE") {
					// Uses the same flag rule as the tutorial switches: "0" gives false, and any
					// other integer gives true.
					App.TAPJOY_ENABLE = (System.Convert.ToInt32(value)==0) ? false : true;
					continue;
				}
				if(name=="TAPJOY_APPID_ANDROID") {
					// The key in the text carries an _ANDROID suffix that the App field lacks, and
					// this method makes no platform check. The secret key, currency id and
					// non-reward currency id below follow the same pattern, the currency id with a
					// _JP_ANDROID suffix.
					App.TAPJOY_APPID = value;
					continue;
				}
				if(name=="TAPJOY_SECRETKEY_ANDROID") {
					App.TAPJOY_SECRETKEY = value;
					continue;
				}
				if(name=="TAPJOY_CURRENCYID_JP_ANDROID") {
					App.TAPJOY_CURRENCYID = value;
					continue;
				}
				if(name=="TAPJOY_NONREWARDOFFERS_CURRENCYID_ANDROID") {
					App.TAPJOY_NONREWARDOFFERS_CURRENCYID = value;
					continue;
				}
				if(name=="TAPJOY_RESUME_FULLSCREENAD_ENABLE") {
					App.TAPJOY_RESUME_FULLSCREENAD_ENABLE = (System.Convert.ToInt32(value)==0) ? false : true;
					continue;
				}
				if(name=="TAPJOY_RESULT_FULLSCREENAD_ENABLE") {
					App.TAPJOY_RESULT_FULLSCREENAD_ENABLE = (System.Convert.ToInt32(value)==0) ? false : true;
					continue;
				}
				if(name=="TAPJOY_RESULT_FULLSCREENAD_PERCENT") {
					// Stored as a raw integer, with no bounds applied here, so 150 is kept as 150.
					App.TAPJOY_RESULT_FULLSCREENAD_PERCENT = System.Convert.ToInt32(value);
					continue;
				}

				// The EVENT percent and hard-currency values are each stored as plain integers
				// under their own exact key names.
				if(name=="TAPJOY_EVENT_1_PERCENT") {
					App.TAPJOY_EVENT_1_PERCENT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="TAPJOY_EVENT_1_HARDCURRENCY") {
					App.TAPJOY_EVENT_1_HARDCURRENCY = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="TAPJOY_EVENT_5_PERCENT") {
					App.TAPJOY_EVENT_5_PERCENT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="TAPJOY_EVENT_5_HARDCURRENCY") {
					App.TAPJOY_EVENT_5_HARDCURRENCY = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="TAPJOY_EVENT_8_HARDCURRENCY") {
					App.TAPJOY_EVENT_8_HARDCURRENCY = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="TAPJOY_EVENT_7_PERCENT") {
					App.TAPJOY_EVENT_7_PERCENT = System.Convert.ToInt32(value);
					continue;
				}
				if(name=="TAPJOY_EVENT_9_PERCENT") {
					App.TAPJOY_EVENT_9_PERCENT = System.Convert.ToInt32(value);
					continue;
				}
			}

			// WakuWakuJapan系
			if(name.StartsWith("WAKUWAKU_")) {
				if(name=="WAKUWAKU_ENABLE") {
					// Flags in this group follow the same rule: 0 is false, and any other integer
					// is true.
					App.WAKUWAKU_ENABLE = (System.Convert.ToInt32(value)==0) ? false : true;
					continue;
				}
				if(name=="WAKUWAKU_RESULT_COUPON_PERCENT") {
					App.WAKUWAKU_RESULT_COUPON_PERCENT = System.Convert.ToInt32(value);
					continue;
				}
			}

			// 既存の設定
			if(name=="STAGEPROGRESS_MAX") {
				// These keys have no prefix gate and use Convert.ToInt32, so a non-integer value
				// ends the load.
				App.STAGEPROGRESS_MAX = System.Convert.ToInt32(value);
				continue;
			}
			if(name=="MASTERFORMATION_DIVISION_STAGE") {
				App.MASTERFORMATION_DIVISION_STAGE = System.Convert.ToInt32(value);
				continue;
			}
			if(name=="ANDROID_GCM_SENDERID") {
				// Kept as the raw string after the '=', with no conversion.
				App.ANDROID_GCM_SENDERID = value;
				continue;
			}
			if(name=="TODAYSCORE_RESETOFFSET_HOUR")
			{
				// Unlike its neighbours, this hour value goes through InvariantParse.TryParse
				// rather than Convert.ToInt32.
				InvariantParse.TryParse(value, out App.TODAYSCORE_RESETOFFSET_HOUR);
				continue;
			}

			// キーがEnum毎に作られているのでハードコードではなく、作っているキーで比較
			if(name == key)
			{
				// A ref argument must be definitely assigned before the call, and tovalue always
				// overwrites it, so this 0 only meets that rule.
				int intval = 0;
				// Passes the bounds 0 and 2 to tovalue. Text that int.TryParse rejects, such as
				// "on", goes into the bounds step as 0.
				tovalue(ref intval, value, 0, 2);
				// Any non-zero result turns the invitation flag on. If the key for this sub-market
				// is absent, App.INVITATION_SYSTEM keeps its earlier value.
				App.INVITATION_SYSTEM = (intval!=0)?true:false;
				continue;
			}

			// Compared only after the generated invitation key, and the two tests cannot both
			// match one line.
			if(name=="INVITATION_BEGINSTAGE") {
				InvariantParse.TryParse(value, out App.INVITATION_BEGINSTAGE);
				continue;
			}
		}} // END --- using StringReader

		// Reached after the last line, and returns the same 0 as the failed-read path.
		return 0;
	}
	
	/// <summary>
	/// Reads an integer leniently and always overwrites value, even when the text cannot be parsed.
	/// The parsed number, or 0 on failure, is passed by ref with vmin and vmax to ValueClip.Clip,
	/// and whatever Clip leaves is copied out.
	/// </summary>
	private static void tovalue(ref int value, string text, int vmin, int vmax)
	{
		int	tmpint;
		
		// The bool result is ignored. int.TryParse writes 0 on failure, so "0" and "abc" produce
		// the same number here.
		int.TryParse (text, out tmpint);
		// Clip gets tmpint by ref, so the caller sees whatever value Clip leaves in it.
		ValueClip.Clip (ref tmpint, vmin, vmax);
		value = tmpint;
	}
}
