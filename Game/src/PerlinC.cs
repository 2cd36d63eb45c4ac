using UnityEngine;

/*
================
PerlinC
Smooth 3D noise in about -1 to 1, for wobbling lines.
================
*/
public class PerlinC
{
	public float Noise(float x, float y, float z)
	{
		float xy = Mathf.PerlinNoise(x, y);
		float yz = Mathf.PerlinNoise(y + 31.7f, z);
		float zx = Mathf.PerlinNoise(z + 57.3f, x);
		return (xy + yz + zx) / 1.5f - 1.0f;
	}
}
