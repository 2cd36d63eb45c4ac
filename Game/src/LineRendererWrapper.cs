/*
 * Lets callers draw one line either as a flat engine LineRenderer or as a TubeRenderer mesh
 * without checking which. Initialize must run first: it adds the chosen component and sets the
 * shared Renderer that the enabled, material and shadow properties go through. Vertex, position,
 * width and colour calls branch on the stored type instead.
 */
using UnityEngine;

/*
================
LineRendererWrapper
One line drawn either flat (the engine's LineRenderer) or as a tube (TubeRenderer), behind one set
of calls.
================
*/
public class LineRendererWrapper : MonoBehaviour
{
	public enum LineRenderType
	{
		Flat,
		Tube
	}

	private LineRenderType type;
	private LineRenderer flat;
	private TubeRenderer tube;
	/// <summary>
	/// Renderer common to both modes: for Flat it is the LineRenderer itself, for Tube the object's
	/// existing Renderer or a newly added MeshRenderer.
	/// </summary>
	private Renderer shared;

	public void Initialize(LineRenderType typeIn)
	{
		type = typeIn;
		if (type == LineRenderType.Flat)
		{
			flat = gameObject.AddComponent<LineRenderer>();
			shared = flat;
		}
		else
		{
			tube = gameObject.AddComponent<TubeRenderer>();
			shared = GetComponent<Renderer>();
			if (shared == null)
				shared = gameObject.AddComponent<MeshRenderer>();
		}
	}

	public bool enabled
	{
		get { return shared.enabled; }
		set { shared.enabled = value; }
	}

	public Material material
	{
		get { return shared.sharedMaterial; }
		set { shared.sharedMaterial = value; }
	}

	public bool castShadows
	{
		get { return shared.castShadows; }
		set { shared.castShadows = value; }
	}

	public bool receiveShadows
	{
		get { return shared.receiveShadows; }
		set { shared.receiveShadows = value; }
	}

	public bool useWorldSpace
	{
		get { return type == LineRenderType.Flat ? flat.useWorldSpace : tube.useWorldSpace; }
		set { if (type == LineRenderType.Flat) flat.useWorldSpace = value; else tube.useWorldSpace = value; }
	}

	public void SetRadialSegmentCount(int count)
	{
		if (tube != null)
			tube.SetRadialSegmentCount(count);
	}

	public void SetVertexCount(int count)
	{
		if (type == LineRenderType.Flat) flat.SetVertexCount(count); else tube.SetVertexCount(count);
	}

	public void SetPosition(int index, Vector3 position)
	{
		if (type == LineRenderType.Flat) flat.SetPosition(index, position); else tube.SetPosition(index, position);
	}

	public void SetWidth(float start, float end)
	{
		// Tubes take radii, so each width is halved: widths 0.4 and 0.2 become radii 0.2 and 0.1.
		if (type == LineRenderType.Flat) flat.SetWidth(start, end); else tube.SetRadius(start * 0.5f, end * 0.5f);
	}

	public void SetColors(Color start, Color end)
	{
		if (type == LineRenderType.Flat) flat.SetColors(start, end); else tube.SetColors(start, end);
	}

	public void ScaleAlpha(float a, Color start, Color end)
	{
		// Tubes scale their own alpha. The start and end colours are only used for flat lines,
		// whose alphas are multiplied by a and set again.
		if (tube != null)
		{
			tube.ScaleAlpha(a);
			return;
		}

		start.a *= a;
		end.a *= a;
		flat.SetColors(start, end);
	}
}
