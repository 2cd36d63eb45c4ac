using UnityEngine;

/*
================
VirtualStick
An on-screen stick InputEx drives from touches or from the named input axes.
================
*/
public class VirtualStick
{
	public Rect bounds;
	public Vector2 size;
	public Vector2 center;
	public string xAxis = string.Empty;
	public string yAxis = string.Empty;
	public bool stationary;
	public bool roundCorners;
	public bool active;
	public Vector2 curPosition;
}
