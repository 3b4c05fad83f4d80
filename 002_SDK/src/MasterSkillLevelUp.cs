// 自動生成

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads per-level upgrade data for skills, grouping the rows of one master file by skill id.
/// Initialize builds one MasterSkillLevelUp per id when that id first appears, collects its rows as
/// Parameter objects in load_work, and tracks the highest level in levelMax. Once every row is
/// read, it sorts each group by level into the parameter array and drops load_work. Rows for one
/// skill need not be adjacent, since each row finds its group through the dictionary. The static
/// Get and GetMaxLevel find a group by id, and the instance Get finds one level within it.
/// </summary>
public sealed class MasterSkillLevelUp
{
		//=============================================================

		public sealed class Parameter
		{
				public int					level;			// レベル
				public SkillAbillityType	upgrade1_type;	// アップグレード効果値の種類
				public SkillAbillityType	upgrade2_type;	// アップグレード効果値の種類
				public SkillAbillityType	upgrade3_type;	// アップグレード効果値の種類
				public string				upgradeUnit_unitid;
				public int					upgrade1_value;	// アップグレード効果地
				public int					upgrade2_value;	// アップグレード効果地
				public int					upgrade3_value;	// アップグレード効果地
				public int					upgradeUnit_value;
				public int					mpRequire;		// 必要なmp
				public ItemType				expType;		// 必要経験値 種類
				public int					expRequire;		// 必要経験値
				public int					unlockLevel;	// 解放に必要なキーアイテムレベル

				/// <summary>
				/// Blank type columns keep NONE from here; blank value columns keep 0 and a blank
				/// unit column keeps null.
				/// </summary>
				public Parameter()
				{
						this.upgrade1_type = SkillAbillityType.NONE;
						this.upgrade2_type = SkillAbillityType.NONE;
						this.upgrade3_type = SkillAbillityType.NONE;
				}
		};

		//=============================================================

		enum CIdx
		{
				/// <summary>
				/// Column positions in file order; type and value columns alternate here, so
				/// Parameter fields are filled by these names rather than by position.
				/// </summary>
				skill_id,
				level,
				upgrade1_type,
				upgrade1_value,
				upgrade2_type,
				upgrade2_value,
				upgrade3_type,
				upgrade3_value,
				upgrade_unit,
				upgrade_uvalue,
				mpRequire,
				expType,
				expRequire,
				unlocklevel,
				MAX,
		};

		//=============================================================

		private static Dictionary<String,MasterSkillLevelUp>
									dic;
		/// <summary>
		/// Ascending by level; applied once per skill before its rows become the parameter array.
		/// </summary>
		private static Comparison<Parameter>
									compareByLevel = delegate( Parameter mca1, Parameter mca2 ) { return mca1.level - mca2.level; };

		// 読み込み済み状態
		public static bool
				isLoaded = false;

		//--------------------------------------------------------------

		public String
				skill_id;

		// 各レベルに対するパラメータ
		public Parameter[]
				parameter = null;

		// 有効レベル最大値
		public int
				levelMax = 0;

		// ロード簿時用のワーク
		private List<Parameter>	
		                            load_work = null;

		//===========================================================
		#region accessor method
		public Parameter Get( int level )
		{
				int		i;;

				// Linear scan on the stored level rather than indexing, so gaps or a first level
				// other than 1 are handled; an unknown level returns null.
				for ( i = 0; i < parameter.Length; i++ ) {
						if ( parameter[i].level == level ) {
								return parameter[i];
						}
				}
				return null;
		}

		// 当該キーのアイテムを創る
		public static  MasterSkillLevelUp Get( String key )
		{
				MasterSkillLevelUp		val;

				if ( dic.TryGetValue( key, out val ) ) {
						return val;
				}
				else {
						return null;
				}
		}

		// 当該キーの最大レベルを返す
		public static int GetMaxLevel( String key )
		{
				MasterSkillLevelUp		val;

				// A known id gives the highest level read for it, or 0 when none of its levels was
				// above 0; an unknown id gives -1.
				if ( dic.TryGetValue( key, out val ) ) {
						return val.levelMax;
				}
				else {
						return -1;
				}
		}
	
	
		//------------------------------------------------------------

		// 全てのファイルを配列に移して返す
		public static MasterSkillLevelUp[] GetAll()
		{
				MasterSkillLevelUp[]	result;
				int						i;

				if ( dic == null || dic.Count <= 0 ) {
						return null;
				}
				result = new MasterSkillLevelUp[dic.Count];
				i = 0;  foreach ( KeyValuePair< String, MasterSkillLevelUp > it in dic )
				{
						result[i] = it.Value;  i++;
				}

				return result;
		}
		#endregion
		//---------------------------------------------------------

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
				AsciiMasterParser			parser;
				MasterSkillLevelUp			mtsm;
				MasterSkillLevelUp.Parameter				param;
				String						master;

				string						str;

				// A failed read returns 1, leaving an empty table and isLoaded unchanged.
				dic = new Dictionary< String, MasterSkillLevelUp >();
				if ( !IOMasterFile.FileRead( path, out master ) ) {
						return 1;
				}

				parser = new AsciiMasterParser( (int)CIdx.MAX, master );
				parser.ReadLine();		// 説明行は読み飛ばす
				while ( parser.ReadLine() ) {
						// Looks in the dictionary being built, so a later row for an id seen
						// earlier joins that id's group.
						mtsm = Get( parser.String( (int)CIdx.skill_id ) );

						// 内容を作成
						if ( mtsm == null ) {
								mtsm = new MasterSkillLevelUp();
								mtsm.skill_id = MetroString.Intern( parser.String( (int)CIdx.skill_id ) );
								dic.Add( mtsm.skill_id, mtsm );
								// load_work exists only while loading; the final pass turns it
								// into parameter and sets it to null.
								mtsm.load_work = new List< Parameter >( 100 );
						}

						param = new Parameter();

						//-----------------------------------------
						param.level = Convert.ToInt32( parser.String( (int)CIdx.level ) );

						// Blank type cells are skipped so the NONE default from the Parameter
						// constructor stays.
						str = parser.String( (int)CIdx.upgrade1_type );
						if ( str != null && 0 < str.Length ) {
								param.upgrade1_type
									= GameTypeHelper.ToSkillAbillityType( str );
						}

						str = parser.String( (int)CIdx.upgrade2_type );
						if ( str != null && 0 < str.Length ) {
								param.upgrade2_type
									= GameTypeHelper.ToSkillAbillityType( str );
						}

						str = parser.String( (int)CIdx.upgrade3_type );
						if ( str != null && 0 < str.Length ) {
								param.upgrade3_type
									= GameTypeHelper.ToSkillAbillityType( str );
						}

						str = parser.String( (int)CIdx.upgrade_unit );
						if ( str != null && 0 < str.Length ) {
								param.upgradeUnit_unitid = MetroString.Intern( str );
						}
						//-----------------------------------------

						str = parser.String( (int)CIdx.upgrade1_value );
						if ( str != null && 0 < str.Length ) {
								param.upgrade1_value = Convert.ToInt32( str );
						}
						str = parser.String( (int)CIdx.upgrade2_value );
						if ( str != null && 0 < str.Length ) {
								param.upgrade2_value = Convert.ToInt32( str );
						}
						str = parser.String( (int)CIdx.upgrade3_value );
						if ( str != null && 0 < str.Length ) {
								param.upgrade3_value = Convert.ToInt32( str );
						}
						str = parser.String( (int)CIdx.upgrade_uvalue );
						if ( str != null && 0 < str.Length ) {
								param.upgradeUnit_value = Convert.ToInt32( str );
						}

						// These four columns have no blank check, so every row needs them;
						// Convert.ToInt32 gives 0 for a null string and throws on empty or
						// non-numeric text.
						param.mpRequire =  Convert.ToInt32( parser.String( (int)CIdx.mpRequire ) );

						param.expType = GameTypeHelper.ToItemType( parser.String( (int)CIdx.expType ) );
						param.expRequire = Convert.ToInt32( parser.String( (int)CIdx.expRequire ) );
						param.unlockLevel = Convert.ToInt32( parser.String( (int)CIdx.unlocklevel ) );

						mtsm.load_work.Add( param );
						// e.g. rows at levels 1, 3, 2 leave levelMax at 3.
						if ( mtsm.levelMax < param.level ) { mtsm.levelMax = param.level; }
				}

				// Runs only after every row is read, because one group's rows can be spread
				// through the file; GetAll gives null for a file with no data rows, which skips
				// this pass.
				MasterSkillLevelUp[]		all = GetAll();
				if ( all != null ) {
						int				i;

						for ( i = 0; i < all.Length; i++ ) {
								// Rows read as levels 3, 1, 2 end up as parameter[0..2] holding 1,
								// 2, 3.
								all[i].load_work.Sort( compareByLevel );
								all[i].parameter = all[i].load_work.ToArray();
								all[i].load_work.Clear();  all[i].load_work = null;
						}
				}

				// 読み込み完了
				isLoaded = true;

				return 0;
		}
		//---------------------------------------------------------
}
