// Stand-in for the community maths helpers Mathfx (not their code), written from the callers:
// Hermite easing (LeviathanHyperspace) and the nearest point on a segment (Navigation).
using UnityEngine;

public static class Mathfx
{
	/// <summary>Eases from start to end as value goes 0 to 1, slow at both ends.</summary>
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}

	/// <summary>The point of the segment lineStart..lineEnd nearest to point.</summary>
	public static Vector3 NearestPointStrict(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 line = lineEnd - lineStart;
		float length = line.magnitude;
		if (length == 0)
		{
			return lineStart;
		}
		Vector3 direction = line / length;
		return lineStart + direction * Mathf.Clamp(Vector3.Dot(point - lineStart, direction), 0, length);
	}
}
