/*
 * Reports whether a finished WWW download looks like an image: bytes matching a JFIF-style JPEG
 * header or a PNG signature. It returns false for a null request, any error, or 10 bytes or fewer.
 */
using UnityEngine;

public static class WWWExtensions
{
	public static bool isAvailableTextureFormat(this WWW www)
	{
		if (www == null || !string.IsNullOrEmpty(www.error))
		{
			return false;
		}
		
		byte[] data = www.bytes;
		if (data.Length > 10) {
			if (data[0] == 0xFF) {
				if (data[1] == 0xD8 && data[6] == 'J' && data[7] == 'F' &&
				    data[8] == 'I' && data[9] == 'F') {
					return(true);
				}
			}
			else if (data[0] == 0x89) {
				if (data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
					return(true);
				}
			}
		}
		return(false);
	}
}
