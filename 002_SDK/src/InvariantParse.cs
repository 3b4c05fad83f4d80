// Culture-invariant number parsing for master data, save files and server values.
using System;
using System.Globalization;

public static class InvariantParse
{
	public static int ToInt32(string s)
	{
		return Convert.ToInt32(s, CultureInfo.InvariantCulture);
	}

	// fromBase as in Convert.ToInt32(string, int): 2, 8, 10 or 16.
	public static int ToInt32(string s, int fromBase)
	{
		return Convert.ToInt32(s, fromBase);
	}

	public static float ToSingle(string s)
	{
		return Convert.ToSingle(s, CultureInfo.InvariantCulture);
	}

	public static bool TryParse(string s, out int result)
	{
		return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
	}

	public static bool TryParse(string s, out float result)
	{
		return float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
	}
}
