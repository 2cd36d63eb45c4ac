/*
 * Both builders take a point count separately from the array, so only the first count points are
 * read. NewCatmullRom walks segment by segment, getting neighbours through Index, which wraps for
 * loops and repeats the end points otherwise, and appends the closing point once at the end.
 * NewBezier evaluates the whole curve at evenly spaced parameters passed through an ease function
 * such as EaseInQuad.
 */
using System;
using UnityEngine;

/*
================
SplineUtility
Curves through a line's points: Catmull-Rom (through every point) and Bezier (the points as
control points), each returning new points and their count.
================
*/
public static class SplineUtility
{
	public static float EaseInQuad(float t)
	{
		return t * t;
	}

	public static Vector3[] NewCatmullRom(Vector3[] points, int count, int pointsPerSegment, bool loop, bool perMeter, out int resultLength)
	{
		resultLength = 0;
		if (count < 2)
			return null;

		int segments = loop ? count : count - 1;
		var result = new System.Collections.Generic.List<Vector3>();
		for (int s = 0; s < segments; s++)
		{
			Vector3 p0 = points[Index(s - 1, count, loop)], p1 = points[s], p2 = points[Index(s + 1, count, loop)], p3 = points[Index(s + 2, count, loop)];
			// Per-meter mode treats pointsPerSegment as a density: a 2.5 m segment at 4 per meter
			// gets 10 samples; every segment gets at least one.
			int steps = perMeter ? Math.Max(1, Mathf.CeilToInt((p2 - p1).magnitude * pointsPerSegment)) : Math.Max(1, pointsPerSegment);
			for (int i = 0; i < steps; i++)
			{
				float t = (float)i / steps;
				result.Add(0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (-p0 + 3f * p1 - 3f * p2 + p3) * t * t * t));
			}
		}
		result.Add(loop ? points[0] : points[count - 1]);
		resultLength = result.Count;
		return result.ToArray();
	}

	public static Vector3[] NewCatmullRomScreenSpace(Vector3[] points, int count, int pointsPerSegment, bool loop, out int resultLength)
	{
		return NewCatmullRom(points, count, pointsPerSegment, loop, false, out resultLength);
	}

	public static Vector3[] NewBezier(Func<float, float> ease, Vector3[] points, int count, float resolution, out int resultLength)
	{
		// At least two samples, so both curve ends are produced.
		resultLength = Math.Max(2, (int)resolution);
		Vector3[] result = new Vector3[resultLength];
		Vector3[] work = new Vector3[count];
		for (int i = 0; i < resultLength; i++)
		{
			float t = ease((float)i / (resultLength - 1));
			Array.Copy(points, work, count);
			// Each pass lerps neighbouring points, leaving the curve point for t in work[0].
			for (int level = count - 1; level > 0; level--)
				for (int j = 0; j < level; j++)
					work[j] = Vector3.Lerp(work[j], work[j + 1], t);
			result[i] = work[0];
		}
		return result;
	}

	private static int Index(int i, int count, bool loop)
	{
		// With count 4 and a loop, -1 wraps to 3 and 5 to 1; without a loop, -1 clamps to 0.
		return loop ? (i % count + count) % count : Mathf.Clamp(i, 0, count - 1);
	}
}
