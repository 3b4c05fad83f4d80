/*
 * Base component for protocol scripts that track one request's done flag, status, error message
 * and received table. Awake resets that state, caches the sibling ServerComm and then calls
 * onAwake. Halt, which OnDestroy also runs, clears the state, calls sc.Release and then onHalt.
 * Subclasses report failures through set_commerror, which marks the request done.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using Beltelio;

/// <summary>
/// プロトコルの土台になるスクリプト JallavelKit 1.x を流用
/// </summary>
public class BaseProtocol : MonoBehaviour
{
	public bool isDone { get; protected set; }
	public int ret { get; protected set; }		// ステータス値
	public string error { get; protected set; }	// error message
	public MiniJsonHashtable receive
	{
		get;
		protected set;
	}

	public ServerComm sc { get; private set; }

	private void Awake()
	{
		isDone = false;
		error = null;
		receive = null;
		sc = gameObject.GetComponent<ServerComm>();

		onAwake();
	}

	private void OnDestroy()
	{
		Halt();
	}

	/// <summary>
	/// 通信を停止する
	/// </summary>
	public void Halt()
	{
		isDone = false;
		error = null;
		receive = null;
		sc.Release();

		onHalt();
	}

	protected void set_commerror(string msg)
	{
		isDone = true;
		error = msg;
	}

	protected virtual void onAwake()
	{
	}

	protected virtual void onHalt()
	{
	}

	/// <summary>
	/// Encrypts the UTF-8 bytes with CryptographyDES, then Base64-encodes them; returns null when
	/// encryption yields no bytes.
	/// </summary>
	protected string EncryptionEncode(string text)
	{
		string encode_string;
		byte[] encode = System.Text.Encoding.UTF8.GetBytes(text);

		encode = CryptographyDES.Encrypt(encode, App.ENCRYPTKEY_PERSONALIDDATA_KEY_BYTE, App.ENCRYPTKEY_PERSONALIDDATA_VEC_BYTE);

		if (encode.Length <= 0) return null;

		encode_string = Convert.ToBase64String(encode);

		return encode_string;
	}
}
