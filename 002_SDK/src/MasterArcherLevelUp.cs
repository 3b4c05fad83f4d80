/// <summary>
/// Loads a tabular master file of archer level-up rows into a static dictionary holding one
/// instance per type column value. Initialize skips the header line and groups rows by type,
/// collecting Parameter rows in load_work and tracking the highest level. It then sorts each type's
/// rows by level into the parameter array and drops load_work. The static lookups need Initialize
/// to have run, because dic is null before that and again after Release.
/// </summary>
public sealed class MasterArcherLevelUp
{
	public static bool		isLoaded = false;

	public string type;
	public Parameter[] parameter;
	public int levelMax;

	/// <summary>
	/// Column positions for AsciiMasterParser; MAX is the column count passed to its constructor.
	/// </summary>
	private enum CIdx
	{
		type		=	0,
		level		=	1,
		upgrade_value	=	2,
		expType		=	3,
		expRequire	=	4,
		sptype		=	5,
		spvalue		=	6,
		
		MAX		=	7,
	}

	public sealed class Parameter
	{
		public int level;
		public int upgrade_value;
		public ItemType		expType = ItemType.INVALID;
		public int expRequire;
		/// <summary>
		/// Left at its default value when the special-type column is empty.
		/// </summary>
		public ArcherAbillityType		special_type;
		public int		special_value;
	}

	/// <summary>
	/// Searches the rows one by one and returns the first with this level, or null when no row has
	/// it.
	/// </summary>
	public Parameter Get( int level ) {

		for( int i=0; i<parameter.Length; i++ ) {
			if( parameter[i].level == level ) {
				return parameter[i];
			}
		}
		return null;
	}

	public MasterArcherLevelUp() {
		parameter = null;
		load_work = null;
	}

	private System.Collections.Generic.List<Parameter>		load_work;

	private static System.Collections.Generic.Dictionary<string, MasterArcherLevelUp>	dic;
	public static MasterArcherLevelUp Get( string key ) {

		MasterArcherLevelUp work;
		if( false == dic.TryGetValue( key, out work ) ) {
			return null;
		}
		return work;
	}

	/// <summary>
	/// Returns -1 for an unknown type, which can't be confused with a real level.
	/// </summary>
	public static int GetMaxLevel( string key ) {

		MasterArcherLevelUp work;
		if( false == dic.TryGetValue( key, out work ) ) {
			return -1;
		}
		return work.levelMax;
	}

	public static MasterArcherLevelUp[] GetAll() {
		
		if( dic == null || dic.Count <= 0 ) {
			return null;
		}
		
		MasterArcherLevelUp[] result = new MasterArcherLevelUp[ dic.Count ];
		
		int i=0;
		foreach( System.Collections.Generic.KeyValuePair<string, MasterArcherLevelUp>	kv in dic ) {
			
			result[i] = kv.Value;
			i++;
		}
		return result;
	}
	
	public static void Release() {

		if( dic != null ) {
			dic.Clear();
		}
		dic = null;
		isLoaded = false;
	}

	public static int Initialize(string path)
	{
		// Created before the read, so a failed read leaves an empty dictionary instead of a null
		// one.
		dic = new System.Collections.Generic.Dictionary<string, MasterArcherLevelUp>();
		
		string		text;
		if( IOMasterFile.FileRead( path, out text ) == false ) {
			return 1;
		}

		AsciiMasterParser		parser = new AsciiMasterParser( (int)CIdx.MAX, text );

		parser.ReadLine();

		while( parser.ReadLine() == true ) {
			// Each new type value creates its own table, and rows with a type already seen are
			// appended to that type's table.
			var work = Get( parser.String((int)CIdx.type) );
			if( work == null ) {

				work = new MasterArcherLevelUp();
				work.type = MetroString.Intern( parser.String((int)CIdx.type) );

				dic.Add( work.type, work );
				work.load_work = new System.Collections.Generic.List<Parameter>( 200 );
			}

			Parameter	parameter = new Parameter();
			parameter.level = System.Convert.ToInt32( parser.String((int)CIdx.level) );
			parameter.upgrade_value = System.Convert.ToInt32( parser.String((int)CIdx.upgrade_value) );
			parameter.expType = GameTypeHelper.ToItemType( parser.String((int)CIdx.expType) );
			parameter.expRequire = System.Convert.ToInt32( parser.String((int)CIdx.expRequire) );
			string		token = parser.String((int)CIdx.sptype);
			if( token != null && token.Length > 0 ) {
				parameter.special_type = GameTypeHelper.ToArcherAbillityType( token );
			}
			token = parser.String((int)CIdx.spvalue);
			if( token != null && token.Length > 0 ) {
				parameter.special_value = System.Convert.ToInt32( token );
			}

			work.load_work.Add( parameter );

			// levelMax starts at 0 and ends as the highest level row read for this type.
			if( work.levelMax < parameter.level ) {
				work.levelMax = parameter.level;
			}
		}

		MasterArcherLevelUp[]		ao = GetAll();
		if( ao != null ) {
			for( int i=0; i<ao.Length; i++ ) {

				// Sorts by level ascending, so rows read as 3, 1, 2 are stored as 1, 2, 3.
				ao[i].load_work.Sort( ( MasterArcherLevelUp.Parameter mca1, MasterArcherLevelUp.Parameter mca2 ) => {
					return (mca1.level)-(mca2.level);
				} );
				ao[i].parameter = ao[i].load_work.ToArray();
				ao[i].load_work.Clear();
				ao[i].load_work = null;
			}
		}

		isLoaded = true;

		return 0;
	}
}
