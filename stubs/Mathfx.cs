using UnityEngine;

/// <summary>
/// Stand-in for the small easing helper the creatures use. Berp is a "boing" ease: from start it
/// passes end by a little, swings back and settles on end at t = 1 (a damped cosine, here written
/// for the frogs' hops).
/// </summary>
public static class Mathfx
{
	// half-turns of the cosine over the whole ease
	private const float eBerpFrequency = 2f;

	/// <summary>
	/// t is clamped to 0..1; 0 gives start, 1 gives end, and on the way the value overshoots end
	/// by about a sixth of the distance.
	/// </summary>
	public static Vector3 Berp(Vector3 start, Vector3 end, float t)
	{
		float f = berp(Mathf.Clamp01(t));
		return start + (end - start) * f;
	}

	// 1 - (1-t)^3 * cos(w*pi*t): 0 at t=0, exactly 1 at t=1, above 1 while the cosine is negative
	private static float berp(float t)
	{
		float rest = 1f - t;
		float envelope = rest * rest * rest;
		return 1f - envelope * Mathf.Cos(eBerpFrequency * Mathf.PI * t);
	}
}
