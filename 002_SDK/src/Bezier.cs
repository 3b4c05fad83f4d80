using UnityEngine;

/// <summary>
/// Cubic Bezier curve. The arguments are in the callers' order: start, end, then the control
/// point near the start and the one near the end. t runs from 0 (start) to 1 (end) and is
/// clamped, as Mathf.Lerp clamps the x that the callers move beside it.
/// </summary>
public class Bezier
{
	Vector3 p0, p1, p2, p3;

	public Bezier(Vector3 start, Vector3 end, Vector3 control1, Vector3 control2)
	{
		p0 = start;
		p1 = control1;
		p2 = control2;
		p3 = end;
	}

	public float InterpolateY(float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1.0f - t;
		return u * u * u * p0.y + 3.0f * u * u * t * p1.y + 3.0f * u * t * t * p2.y + t * t * t * p3.y;
	}
}
