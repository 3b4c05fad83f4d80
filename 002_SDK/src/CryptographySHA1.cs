using System.Security.Cryptography;

/// <summary>
/// SHA-1 digest of a byte array (patch file checks, request signatures).
/// </summary>
public class CryptographySHA1
{
	public byte[] ComputeHash(byte[] data)
	{
		return SHA1.HashData(data);
	}
}
