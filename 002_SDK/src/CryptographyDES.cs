using System;
using System.Security.Cryptography;

/// <summary>
/// DES in CBC mode with PKCS7 padding, with the given 8-byte key and IV. Never returns null:
/// a failure (bad key, wrong key or damaged data) gives an empty array, which the callers check.
/// </summary>
public static class CryptographyDES
{
	public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
	{
		try {
			using (DES des = DES.Create()) {
				des.Key = key;
				return des.EncryptCbc(data, iv, PaddingMode.PKCS7);
			}
		}
		catch (Exception) {
			return new byte[0];
		}
	}

	public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
	{
		try {
			using (DES des = DES.Create()) {
				des.Key = key;
				return des.DecryptCbc(data, iv, PaddingMode.PKCS7);
			}
		}
		catch (Exception) {
			return new byte[0];
		}
	}
}
