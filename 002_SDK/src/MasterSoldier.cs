// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads unit definitions from a master file into a static dictionary keyed by unit id. Each row
/// fills the ids, the name and the combat stats in abillity. It also fills animation names suffixed
/// with "_ssa" per UnitAnimationType slot, the weapon type, the collision size and two attack frame
/// values. Speed and frequency are converted on the way, and the collision size is clamped.
/// Initialize must run before Get or GetAll; Release empties and drops the table and clears
/// isLoaded.
/// </summary>
public sealed class MasterSoldier
{
		//=============================================================

		enum CIdx
		{
				unit_id,
				skill_id,
				name,
				attack,
				hp,
				speed,
				frequency,
				anm_walk1,
				anm_walk2,
				anm_ready,
				anm_damage,
				anm_attack1,
				anm_attack2,
				anm_death,
				anm_pop,
				weapontype,						// 武器のタイプ
				col_width,						// 当たり判定の幅
				col_height,						// 当たり判定の高さ
				af_attack1,						// 攻撃を行うアニメーションフレーム
				af_attack2,						// 攻撃を行うアニメーションフレーム
				MAX,
		};

		//=============================================================

		private static Dictionary<String,MasterSoldier>
									dic;

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		// ID
		public String
				unit_id;

		// スキルの種類
		public String
				skill_id;

		// 兵隊の名前
		public String
				name;

		// 攻撃力, HP, 速度, バフで総放映
		public UnitAbillity
				abillity;

		// アニメーションファイル
		public string[]
				animation;

		// 武器の種類
		public WeaponType
				weaponType;

		// 武器の攻撃判定のサイズ
		public int
				collision_width, collision_height;

		// 関連するアニメーションフレーム
		public float
				af_attack1, af_attack2;

		//--------------------------------------------------------------

		public
		MasterSoldier()
		{
				animation = new string[ (int)UnitAnimationType.MAX ];
		}

		//===========================================================

		#region accessor method

		// 当該キーのアイテムを創る
		public static  MasterSoldier Get( String key )
		{
				MasterSoldier		val;

				// Unknown ids return null; the dictionary must exist, so call after Initialize.
				if ( dic.TryGetValue( key, out val ) ) {
						return val;
				}
				else {
						return null;
				}
		}

		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterSoldier[] GetAll()
		{
				MasterSoldier[]	result;
				int				i;

				// Null when nothing is loaded; otherwise the array follows dictionary order.
				if ( dic == null || dic.Count <= 0 ) {
						return null;
				}
				result = new MasterSoldier[dic.Count];
				i = 0;  foreach ( KeyValuePair< String, MasterSoldier > it in dic )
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
				if ( dic != null ) { dic.Clear(); }
				// オブジェクトの参照を外して解放対象に
				dic = null;
				isLoaded = false;
		}

		//---------------------------------------------------------

		// パラメータを読み込んで初期化する
		public static int Initialize( string path )
		{
				AsciiMasterParser	parser;
				MasterSoldier		mtm;
				string				str;
				const string		tail_anm = "_ssa";

				// Created before the read, so a failed read returns 1 with an empty table and
				// isLoaded unchanged.
				dic = new Dictionary< String, MasterSoldier >();
				if ( !IOMasterFile.FileRead( path, out str ) ) {
						return 1;
				}

				parser = new AsciiMasterParser( (int)CIdx.MAX, str );
				parser.ReadLine();		// 説明行は読み飛ばす
				while ( parser.ReadLine() ) {
						// 1個登録
						mtm = new MasterSoldier();
						mtm.unit_id = MetroString.Intern( parser.String( (int)CIdx.unit_id ) );
						mtm.skill_id = MetroString.Intern( parser.String( (int)CIdx.skill_id ) );
						mtm.name = MetroString.Intern( parser.String( (int)CIdx.name ) );
						mtm.abillity.attack = InvariantParse.ToInt32( parser.String( (int)CIdx.attack ) );
						mtm.abillity.hp = InvariantParse.ToInt32( parser.String( (int)CIdx.hp ), 10 );
						// [IW型(秒・ファイル使用) -> G型(フレームあたりの移動量)]
						mtm.abillity.speed = InvariantParse.ToSingle( parser.String( (int)CIdx.speed ) ) * 6f;
						// Divides by 60, so a cell of 30 gives 0.5; speed on the line above is
						// multiplied by 6, so 2.5 gives 15.
						mtm.abillity.frequency = InvariantParse.ToSingle( parser.String( (int)CIdx.frequency ) ) / 60f;

						// Blank animation cells leave their slot null instead of holding only the
						// suffix; attack1 and attack2 fill ATTACK_SHORT and ATTACK_LONG.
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
						// INVALID is the value kept when the weapon cell is blank.
						mtm.weaponType = WeaponType.INVALID;
						str = parser.String( (int)CIdx.weapontype );
						if ( str != null && 0 < str.Length ) {
								mtm.weaponType = GameTypeHelper.ToWeaponType( str );
						}
						mtm.collision_width = InvariantParse.ToInt32( parser.String( (int)CIdx.col_width ), 10 );
						mtm.collision_height = InvariantParse.ToInt32( parser.String( (int)CIdx.col_height ), 10 );
						// Sizes of 0 or below become 1, so such a cell still yields a 1 by 1 hit
						// area.
						if ( mtm.collision_width <= 0 ) { mtm.collision_width = 1; }
						if ( mtm.collision_height <= 0 ) { mtm.collision_height = 1; }
						// Unlike speed and frequency, the two attack frame values are stored as
						// read.
						mtm.af_attack1 = InvariantParse.ToSingle( parser.String( (int)CIdx.af_attack1 ) );
						mtm.af_attack2 = InvariantParse.ToSingle( parser.String( (int)CIdx.af_attack2 ) );

						// A repeated unit id makes Dictionary.Add throw and ends the load before
						// isLoaded is set.
						dic.Add( mtm.unit_id, mtm );
				}

				// 読み込み完了
				isLoaded = true;

				return 0;
		}

		#endregion
}
