/*
 * Declares an empty component whose only effect is requiring a MeshRenderer and MeshFilter.
 */
using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]
public class LightmapDynamically : MonoBehaviour
{
}
