/*
 * Bundles a named animation state, its hash, a start and end fraction, and flags for applying
 * position and rotation.
 */
using UnityEngine;

public class BailParams
{
    public string name = string.Empty;

    public int nameHash = -1;

    public Vector3 position = Vector3.zero;

    public Quaternion rotation = Quaternion.identity;

    public float startPct;

    public float endPct = 1f;

    public bool usePosition = true;

    public bool useRotation = true;

    public BailParams(string name, float startPct, float endPct, bool usePosition, bool useRotation)
    {
        this.name = name;
        // Animator.StringToHash turns the name into the integer ID that Animator lookups use.
        this.nameHash = Animator.StringToHash(name);
        this.startPct = startPct;
        this.endPct = endPct;
        this.usePosition = usePosition;
        this.useRotation = useRotation;
    }
}
