// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads skill definitions from a master file into a static dictionary keyed by skill id. Each row
/// supplies an id, a type converted by GameTypeHelper, a name and a description. It also supplies
/// up to eight animation names, stored in slots indexed by UnitAnimationType with "_ssa" appended.
/// Initialize must run before Get or GetAll; Release drops the table and clears isLoaded.
/// </summary>
public sealed class MasterSkill
{
		//=============================================================

		enum CIdx
		{
				skill_id,
				type,
				name,
				description,
				anm_walk1,
				anm_walk2,
				anm_ready,
				anm_damage,
				anm_attack1,
				anm_attack2,
				anm_death,
				anm_pop,
				MAX,
		};

		//=============================================================

		private static Dictionary<String,MasterSkill>
									dic;

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		// ID
		public String
				skill_id;

		public SkillType
				type;

		// スキル名
		public String
				name;

		// スキル説明文
		public String
				description;

		// アニメーションファイル
		public string[]
				animation;

		//--------------------------------------------------------------

		public
		MasterSkill()
		{
				// One slot per UnitAnimationType; actions with an empty column stay null.
				animation = new string[ (int)UnitAnimationType.MAX ];
		}

		//===========================================================

		#region access method

		// 当該キーのアイテムを創る
		public static  MasterSkill Get( String key )
		{
				MasterSkill		val;

				// Returns null for an unknown id; the dictionary must already exist.
				if ( dic.TryGetValue( key, out val ) ) {
						return val;
				}
				else {
						return null;
				}
		}

		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterSkill[] GetAll()
		{
				MasterSkill[]	result;
				int				i;

				// Null when unloaded or empty; otherwise the array follows the dictionary's
				// enumeration order.
				if ( dic == null || dic.Count <= 0 ) {
						return null;
				}
				result = new MasterSkill[dic.Count];
				i = 0;  foreach ( KeyValuePair< String, MasterSkill > it in dic )
				{
						result[i] = it.Value;  i++;
				}

				return result;
		}

		#endregion

		#region management method

		// 解放する
		public static void Release()
		{
				// オブジェクトの参照を外して解放対象に
				dic = null;
				isLoaded = false;
		}

		//---------------------------------------------------------

		// パラメータを読み込んで初期化する
		public static int Initialize( string path )
		{
				AsciiMasterParser	parser;
				MasterSkill			mtm;
				string				str;
				// Appended to every non-empty animation cell, e.g. a cell reading walk is stored
				// as walk_ssa.
				const String		tail_anm = "_ssa";

				// Replaced before the read, so a failed read returns 1 and leaves an empty table
				// with isLoaded unchanged.
				dic = new Dictionary< String, MasterSkill >();
				if ( !IOMasterFile.FileRead( path, out str ) ) {
						return 1;
				}

				parser = new AsciiMasterParser( (int)CIdx.MAX, str );
				// As in the other tables, the first line of the file is a description line and is skipped.
				parser.ReadLine();
				while ( parser.ReadLine() ) {
						// 1個登録
						mtm = new MasterSkill();
						mtm.skill_id = MetroString.Intern( parser.String( (int)CIdx.skill_id ) );
						mtm.type = GameTypeHelper.ToSkillType( parser.String( (int)CIdx.type ) );
						mtm.name = MetroString.Intern( parser.String( (int)CIdx.name ) );
						mtm.description = MetroString.Intern( parser.String( (int)CIdx.description ) );

						// Each cell is checked for null or empty first, so a blank cell leaves its
						// slot unset instead of holding only the suffix.
						str = parser.String( (int)CIdx.anm_walk1 );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.WALK1 ] = str + tail_anm;
						}
						str = parser.String( (int)CIdx.anm_walk2 );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.WALK2 ] = str + tail_anm;
						}
						str = parser.String( (int)CIdx.anm_ready );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.READY ] = str + tail_anm;
						}
						str = parser.String( (int)CIdx.anm_damage );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.DAMAGE ] = str + tail_anm;
						}
						// The attack1 and attack2 columns fill the ATTACK_SHORT and ATTACK_LONG
						// slots; the other columns fill the slot of the same name.
						str = parser.String( (int)CIdx.anm_attack1 );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.ATTACK_SHORT ] = str + tail_anm;
						}
						str = parser.String( (int)CIdx.anm_attack2 );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.ATTACK_LONG ] = str + tail_anm;
						}
						str = parser.String( (int)CIdx.anm_death );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.DEATH ] = str + tail_anm;
						}
						str = parser.String( (int)CIdx.anm_pop );
						if ( str != null && 0 < str.Length ) {
								mtm.animation[ (int)UnitAnimationType.POP ] = str + tail_anm;
						}
						// A repeated skill id makes Dictionary.Add throw and ends the load before
						// isLoaded is set.
						dic.Add( mtm.skill_id, mtm );
				}

				// 読み込み完了
				isLoaded = true;

				return 0;
		}

		#endregion
}
