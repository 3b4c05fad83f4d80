// Clamps a value in place into [min, max].
using System;

public static class ValueClip
{
	public static void Clip(ref int v, int min, int max)
	{
		if (v < min) v = min;
		if (v > max) v = max;
	}

	public static void Clip(ref long v, long min, long max)
	{
		if (v < min) v = min;
		if (v > max) v = max;
	}

	public static void Clip(ref DateTime v, DateTime min, DateTime max)
	{
		if (v < min) v = min;
		if (v > max) v = max;
	}
}
