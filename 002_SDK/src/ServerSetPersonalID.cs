/*
 * Sends device and account identifiers, taken from App.loginPlayer, to the server in encrypted
 * form. The coroutine serialises the identifiers to JSON, encrypts the text with EncryptionEncode
 * and wraps the result with an encrypt type and the market type. It then posts this to
 * "setpersonalid". A failed serialisation or encryption step sets a comm error and stops the run.
 */
using UnityEngine;
using System.Collections;

public class ServerSetPersonalID : BaseProtocol
{
    public ServerSetPersonalID()
    {

    }

	protected override void onAwake()
	{
		
	}

	protected override void onHalt()
	{
		StopAllCoroutines();
	}




	public void StartComm()
	{
		Halt();
		StartCoroutine(server_progress());
	}

	private IEnumerator server_progress()
	{
    	// loginPlayer is not checked for null. It must be set before StartComm, or the first
    	// property read throws inside the coroutine.
    	LoginPlayer lgp = App.loginPlayer;

    	MiniJsonHashtable ht = new MiniJsonHashtable();
    	ht.Add("imei", lgp.IMEI);
    	ht.Add("iccid", lgp.ICCID);
    	ht.Add("imsi", lgp.IMSI);
    	ht.Add("androidDeviceNo", lgp.AndroidDeviceSerialNo);
    	ht.Add("admobAdvertiseID", lgp.AdmobAdvertiseID);
    	ht.Add("iOSAdvertiseID", lgp.iOSAdvertiseID);
    	ht.Add("gameCenterID", lgp.GameCenterID);
    	ht.Add("googlePlusID", lgp.GooglePlusID);
    	ht.Add("amazonUserID", lgp.AmazonUserID);
    	ht.Add("playphoneID", lgp.PlayPhoneID);
		ht.Add("twitterID", lgp.twitterID);
		ht.Add("facebookID", lgp.facebookID);
   	    ht.Add("macaddr", lgp.macaddress);
    	ht.Add("lobiID", lgp.lobiID);
    	ht.Add("msAdvertiseID", lgp.MicrosoftAdvertiseID);

    	string sd;
    	
    	sd = ht.toJson();
    	// A null here stops the run before any request, so isDone stays unset.
    	if (sd == null) {
    		set_commerror("送信Jsonデータの生成失敗");
    		yield break;
    	}
    	string sdbase64 = EncryptionEncode(sd);
    	if (sdbase64 == null) {
    		set_commerror("送信データの暗号化失敗");
    		yield break;
    	}
    	
    	MiniJsonHashtable bht = new MiniJsonHashtable();
   	    bht.Add("encryptType", "0");
   	    bht.Add("marketType", ((int)App.subMarketType).ToString());
   	    bht.Add("data", sdbase64);

    	sc.StartWWW("setpersonalid", bht);
    	while (!sc.isDone) {
    		yield return null;
    	}

    	ret = sc.ret;
		if (sc.error != null) {
			set_commerror(name + " 通信エラー" + sc.error);
			yield break;
		}

    	sc.Release();
		isDone = true;
	}
}
