using UnityEngine;

public static class WWWExtensions
{
	/// <summary>
	/// Only JPEG files with a JFIF header and PNG files are accepted, and a file must be longer
	/// than 10 bytes to be checked at all. A WWW that is null or reports an error gives false.
	/// </summary>
	public static bool isAvailableTextureFormat(this WWW www)
	{
		if (www == null || !string.IsNullOrEmpty(www.error))
		{
			return false;
		}
		
		byte[] pngHeader = www.bytes;
		if (pngHeader.Length > 10) {
			if (pngHeader[0] == 0xFF) {
				if (pngHeader[1] == 0xD8 && pngHeader[6] == 'J' && pngHeader[7] == 'F' &&
				    pngHeader[8] == 'I' && pngHeader[9] == 'F') {
					return(true);
				}
			}
			else if (pngHeader[0] == 0x89) {
				if (pngHeader[1] == 'P' && pngHeader[2] == 'N' && pngHeader[3] == 'G') {
					return(true);
				}
			}
		}
		return(false);
	}
}
