/*
 * Holds the logged-in player's server IDs, device and account identifiers, and locale codes, and
 * converts them to and from an ordered list of string key/value pairs. Serialize writes each field
 * it covers under a key equal to the field's name, and Deserialize assigns fields back from those
 * same keys. session_id and postitem_history are outside that list, so they do not survive a round
 * trip through it.
 */
using System;
using System.Collections.Generic;

public sealed class LoginPlayer
{
	public string player_id;
	public string session_id;
	public string sequence_id;
	public string macaddress;
	public string uuid;
	public string marketUserID;

	public string IMEI;
	public string ICCID;
	public string IMSI;
	public string AndroidDeviceSerialNo;
	public string AdmobAdvertiseID;
	public string iOSAdvertiseID;
	public string AndroidID;
	public string GameCenterID;
	public string GooglePlusID;
	public string AmazonUserID;
	public string PlayPhoneID;
	public string twitterID;
	public string facebookID;
	public string lobiID;
	public	string		MicrosoftAdvertiseID;

	/// <summary>
	/// Stored as an int but serialized with ToString and read back through InvariantParse.
	/// </summary>
	public int already_reviewed;

	public List<string> postitem_history;

	/// <summary>
	/// Read from App.loginPlayer by LocaleSettings when it handles SUBMARKET lines, where a null
	/// value skips the lookup.
	/// </summary>
	public string codeRegion;
	public string codeLanguage;
	public string timezoneOffset;

	/// <summary>
	/// The first group of fields starts as null and the identifier group starts empty. Serialize
	/// null-guards only the first group, so the identifiers must stay non-null for the pairs to
	/// hold strings.
	/// </summary>
	public LoginPlayer()
	{
		player_id = null;
		session_id = null;
		sequence_id = null;
		macaddress = null;
		uuid = null;
		already_reviewed = 0;
		marketUserID = String.Empty;
		
		codeRegion = null;
		codeLanguage = null;
		timezoneOffset = null;
		
		IMEI = String.Empty;
		ICCID = String.Empty;
		IMSI = String.Empty;
		AndroidDeviceSerialNo = String.Empty;
		AdmobAdvertiseID = String.Empty;
		iOSAdvertiseID = String.Empty;
		AndroidID = String.Empty;
		GameCenterID = String.Empty;
		GooglePlusID = String.Empty;
		AmazonUserID = String.Empty;
		PlayPhoneID = String.Empty;
		twitterID = String.Empty;
		facebookID = String.Empty;
		lobiID = String.Empty;
		MicrosoftAdvertiseID = String.Empty;

		postitem_history = new List<string>();
	}

	/// <summary>
	/// Always returns 24 pairs in a fixed order: 8 guarded fields, then 16 identifiers written as
	/// they are.
	/// </summary>
	public List<KeyValuePair<string, string>> Serialize()
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

		// A null value is written as an empty string, so after a round trip a field that was null
		// comes back as "" rather than null. For codeRegion this means a later null check in
		// LocaleSettings passes where it failed before.
		if( player_id != null ) {
			list.Add( new KeyValuePair<string, string>( "player_id", player_id ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "player_id", string.Empty ) );
		}

		if( sequence_id != null ) {
			list.Add( new KeyValuePair<string, string>( "sequence_id", sequence_id ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "sequence_id", string.Empty ) );
		}

		if( macaddress != null ) {
			list.Add( new KeyValuePair<string, string>( "macaddress", macaddress ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "macaddress", string.Empty ) );
		}

		if( uuid != null ) {
			list.Add( new KeyValuePair<string, string>( "uuid", uuid ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "uuid", string.Empty ) );
		}

		list.Add( new KeyValuePair<string, string>( "already_reviewed", already_reviewed.ToString() ) );

		if( codeRegion != null ) {
			list.Add( new KeyValuePair<string, string>( "codeRegion", codeRegion ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "codeRegion", string.Empty ) );
		}

		if( codeLanguage != null ) {
			list.Add( new KeyValuePair<string, string>( "codeLanguage", codeLanguage ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "codeLanguage", string.Empty ) );
		}

		if( timezoneOffset != null ) {
			list.Add( new KeyValuePair<string, string>( "timezoneOffset", timezoneOffset ) );
		} else {
			list.Add( new KeyValuePair<string, string>( "timezoneOffset", string.Empty ) );
		}

		// These fields are written without a null check.
		list.Add( new KeyValuePair<string, string>( "marketUserID", marketUserID ) );
		list.Add( new KeyValuePair<string, string>( "IMEI", IMEI ) );
		list.Add( new KeyValuePair<string, string>( "ICCID", ICCID ) );
		list.Add( new KeyValuePair<string, string>( "IMSI", IMSI ) );
		list.Add( new KeyValuePair<string, string>( "AndroidDeviceSerialNo", AndroidDeviceSerialNo ) );
		list.Add( new KeyValuePair<string, string>( "AdmobAdvertiseID", AdmobAdvertiseID ) );
		list.Add( new KeyValuePair<string, string>( "iOSAdvertiseID", iOSAdvertiseID ) );
		list.Add( new KeyValuePair<string, string>( "AndroidID", AndroidID ) );
		list.Add( new KeyValuePair<string, string>( "GameCenterID", GameCenterID ) );
		list.Add( new KeyValuePair<string, string>( "GooglePlusID", GooglePlusID ) );
		list.Add( new KeyValuePair<string, string>( "AmazonUserID", AmazonUserID ) );
		list.Add( new KeyValuePair<string, string>( "PlayPhoneID", PlayPhoneID ) );
		list.Add( new KeyValuePair<string, string>( "twitterID", twitterID ) );
		list.Add( new KeyValuePair<string, string>( "facebookID", facebookID ) );
		list.Add( new KeyValuePair<string, string>( "lobiID", lobiID ) );
		list.Add( new KeyValuePair<string, string>( "MicrosoftAdvertiseID", MicrosoftAdvertiseID ) );

		return list;
	}

	/// <summary>
	/// Unknown keys are ignored, keys that are absent leave their fields unchanged, and when a key
	/// appears twice the later value wins.
	/// </summary>
	public void Deserialize( List<KeyValuePair<string, string>> list )
	{
		foreach( var kv in list ) {
			if( kv.Key == "player_id" ) {
				player_id = kv.Value;
			} else if( kv.Key == "sequence_id" ) {
				sequence_id = kv.Value;
			} else if( kv.Key == "macaddress" ) {
				macaddress = kv.Value;
			} else if( kv.Key == "uuid" ) {
				uuid = kv.Value;
			} else if( kv.Key == "already_reviewed" ) {
				InvariantParse.TryParse( kv.Value, out already_reviewed );
			} else if( kv.Key == "codeRegion" ) {
				codeRegion = kv.Value;
			} else if( kv.Key == "codeLanguage" ) {
				codeLanguage = kv.Value;
			} else if( kv.Key == "timezoneOffset" ) {
				timezoneOffset = kv.Value;
			} else if( kv.Key == "marketUserID" ) {
				marketUserID = kv.Value;
			} else if( kv.Key == "IMEI" ) {
				IMEI = kv.Value;
			} else if( kv.Key == "ICCID" ) {
				ICCID = kv.Value;
			} else if( kv.Key == "IMSI" ) {
				IMSI = kv.Value;
			} else if( kv.Key == "AndroidDeviceSerialNo" ) {
				AndroidDeviceSerialNo = kv.Value;
			} else if( kv.Key == "AdmobAdvertiseID" ) {
				AdmobAdvertiseID = kv.Value;
			} else if( kv.Key == "iOSAdvertiseID" ) {
				iOSAdvertiseID = kv.Value;
			} else if( kv.Key == "AndroidID" ) {
				AndroidID = kv.Value;
			} else if( kv.Key == "GameCenterID" ) {
				GameCenterID = kv.Value;
			} else if( kv.Key == "GooglePlusID" ) {
				GooglePlusID = kv.Value;
			} else if( kv.Key == "AmazonUserID" ) {
				AmazonUserID = kv.Value;
			} else if( kv.Key == "PlayPhoneID" ) {
				PlayPhoneID = kv.Value;
			} else if( kv.Key == "twitterID" ) {
				twitterID = kv.Value;
			} else if( kv.Key == "facebookID" ) {
				facebookID = kv.Value;
			} else if( kv.Key == "lobiID" ) {
				lobiID = kv.Value;
			} else if( kv.Key == "MicrosoftAdvertiseID" ) {
				MicrosoftAdvertiseID = kv.Value;
			}
		}
	}
}
