/*
 * Protocol components built on BaseProtocol's sc connection. Each Start method calls Halt, then a
 * coroutine sends one named request through sc, waits for sc.isDone, checks sc.error, reads
 * sc.receive, releases sc and sets isDone. ServerSrvTime parses the server's local and UTC times.
 * ServerUpdateDeviceToken sends a push token or registration ID along with the player's language,
 * region and time zone. ServerVersion reads the protocol version and can compare it with the
 * client's. Errors are reported through set_commerror.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerSrvTime : BaseProtocol {

	/// <summary>
	/// Both stay DateTime.MinValue until a response is parsed, and onHalt resets them to it.
	/// </summary>
	public DateTime serverDateTime { get; private set; }
	public DateTime serverDateTimeUTC { get; private set; }

	protected override void onAwake() {
		serverDateTime = DateTime.MinValue;
		serverDateTimeUTC = DateTime.MinValue;
	}
	protected override void onHalt() {
		StopAllCoroutines();
		serverDateTime = DateTime.MinValue;
		serverDateTimeUTC = DateTime.MinValue;
	}

	// 通信開始
	public void StartComm() {
		Halt();
		StartCoroutine(server_progress());
	}

	IEnumerator server_progress() {
		sc.StartWWW("srvtime", null);
		while(!sc.isDone) {
			yield return null;
		}
		ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + " 通信エラー" + sc.error);
			yield break;
		}
		receive = sc.receive;
		try {
			// The utc field is optional; it is parsed with the shared server format and adjusted
			// to universal time.
			if(receive.ContainsKey("utc")) {
				serverDateTimeUTC = DateTime.ParseExact((string)receive["utc"],
					ConvServerTable.DateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo,
					System.Globalization.DateTimeStyles.AdjustToUniversal);
			}

			// The now field is required. Without it an error is set, and execution still goes on
			// to release sc and set isDone.
			if (receive.ContainsKey("now")) {
				serverDateTime = DateTime.ParseExact((string)receive["now"],
					ConvServerTable.DateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
			} else {
				set_commerror(name + " srvtime通信エラー サーバ時間作成に失敗!");
			}
		} catch(Exception e) {
			set_commerror(name+" srvtime通信エラー"+e.ToString());
		}
		sc.Release();
		isDone = true;
	}
}


// プッシュデバイストークンサーバ送信
public class ServerUpdateDeviceToken : BaseProtocol {
	protected override void onAwake () {
		// Nothing to do.
	}

	protected override void onHalt () {
		StopAllCoroutines();
	}

	#region sendDeviceToken

	// 通信開始
	public void StartComm_DeviceToken(string devicetoken) {
		Halt();
		StartCoroutine(server_progress_devicetoken(devicetoken));
	}

	/// <summary>
	/// Reads language, region and time-zone offset from App.loginPlayer, so that must be set before
	/// this runs. The offset is sent as its ToString text, and the response is stored without being
	/// parsed.
	/// </summary>
	IEnumerator server_progress_devicetoken(string devicetoken) {
		MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("device_token", devicetoken);
		ht.Add("lang", App.loginPlayer.codeLanguage);
		ht.Add("region", App.loginPlayer.codeRegion);
		ht.Add("timezone", App.loginPlayer.timezoneOffset.ToString());
		sc.StartWWW("updatedevicetoken", ht);
		while(!sc.isDone) {
			yield return null;
		}
		if (sc.error != null) {
			set_commerror("updatedevicetoken通信エラー:" + sc.error);
			yield break;
		}
		receive = sc.receive;
		sc.Release();
		isDone = true;
	}
	#endregion

	#region sendRegisterId

	// 通信開始
	public void StartComm_RegisterID(string regid) {
		Halt();
		StartCoroutine(server_progress_registerid(regid));
	}

	/// <summary>
	/// Same request shape as the device-token one, sending the ID under registerid to a different
	/// request name.
	/// </summary>
	IEnumerator server_progress_registerid(string regid) {
		MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("registerid", regid);
		ht.Add("lang", App.loginPlayer.codeLanguage);
		ht.Add("region", App.loginPlayer.codeRegion);
		ht.Add("timezone", App.loginPlayer.timezoneOffset.ToString());
		sc.StartWWW("updategcmregisterid", ht);
		while(!sc.isDone) {
			yield return null;
		}
		if (sc.error != null) {
			set_commerror("updategcmregisterid通信エラー:" + sc.error);
			yield break;
		}
		receive = sc.receive;
		sc.Release();
		isDone = true;
	}
	#endregion

	#region sendAmazonRegisterId

	// 通信開始
	public void StartComm_AmazonRegisterID(string regid) {
		Halt();
		StartCoroutine(server_progress_amazonregisterid(regid));
	}

	/// <summary>
	/// Same shape as the registration-ID request; only the request name differs.
	/// </summary>
	IEnumerator server_progress_amazonregisterid(string regid) {
		MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("registerid", regid);
		ht.Add("lang", App.loginPlayer.codeLanguage);
		ht.Add("region", App.loginPlayer.codeRegion);
		ht.Add("timezone", App.loginPlayer.timezoneOffset.ToString());
		sc.StartWWW("updateadmregisterid", ht);
		while(!sc.isDone) {
			yield return null;
		}
		if (sc.error != null) {
			set_commerror("updateadmregisterid通信エラー:" + sc.error);
			yield break;
		}
		receive = sc.receive;
		sc.Release();
		isDone = true;
	}
	#endregion

	#region sendWindowsStoreRegisterId
	// 通信開始
	public void StartComm_WindowsStoreRegisterID(string channeluri) {
		Halt();
		StartCoroutine(server_progress_windowsstoreregisterid(channeluri));
	}

	/// <summary>
	/// Sends the notification channel URI under channeluri, with the same language, region and
	/// time-zone fields.
	/// </summary>
	IEnumerator server_progress_windowsstoreregisterid(string channeluri) {
		MiniJsonHashtable ht = new MiniJsonHashtable();
		ht.Add("channeluri", channeluri);
		ht.Add("lang", App.loginPlayer.codeLanguage);
		ht.Add("region", App.loginPlayer.codeRegion);
		ht.Add("timezone", App.loginPlayer.timezoneOffset.ToString());
		sc.StartWWW("updatewnschanneluri", ht);
		while(!sc.isDone) {
			yield return null;
		}
		if (sc.error != null) {
			set_commerror("updatewnschanneluri通信エラー:" + sc.error);
			yield break;
		}
		receive = sc.receive;
		sc.Release();
		isDone = true;
	}
	#endregion
}

public class ServerVersion : BaseProtocol {
	public string protocolVersion { get; private set; }

	protected override void onAwake() {
		protocolVersion = null;
	}
	protected override void onHalt() {
		StopAllCoroutines();
		protocolVersion = null;
	}

	// 通信開始
	public void StartComm() {
		// Fetches the version without comparing it to the client's.
		Halt();
		StartCoroutine(server_progress(false));
	}
	// 通信開始
	public void StartComm(bool versioncheck) {
		Halt();
		StartCoroutine(server_progress(versioncheck));
	}

	IEnumerator server_progress(bool versioncheck) {
		sc.StartWWW("version", null);
		while(!sc.isDone) {
			yield return null;
		}
		ret = sc.ret;
		if (sc.error != null) {
			set_commerror("通信エラー:" + sc.error);
			yield break;
		}
		try {
			// A response without version fails here. The check runs inside try, so a non-string
			// value is also reported as an error.
			if(!sc.receive.ContainsKey("version")) {
				set_commerror("パラメータ取得エラー");
				yield break;
			}
			protocolVersion = (string)sc.receive["version"];
			if (versioncheck) {
				// On a mismatch, App.is_versionNoneMatch is set so other code can detect it.
				if (Version.ProtocolVersionCheck(protocolVersion) == false) {
					set_commerror("プロトコルバージョンが一致しない:20131126a/" + protocolVersion);
					App.is_versionNoneMatch = true;
					yield break;
				}
			}
		} catch(Exception e) {
			set_commerror("version通信エラー:" + e.ToString());
		}
		sc.Release();
		isDone = true;
	}
}
