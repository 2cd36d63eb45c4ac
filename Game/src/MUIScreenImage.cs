/*
 * Stretches an image between two screen anchor points, each with a percent offset, by setting its
 * width, height and centre before the base mesh rebuild. The setters flag needsRebuild, and a
 * screen size change also reports the anchor as changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MUIScreenImage : MUIImage {
    public TextAnchor _anchor1 = TextAnchor.LowerLeft;
    public Vector2 _offset1 = Vector2.zero;
    public TextAnchor _anchor2 = TextAnchor.UpperRight;
    public Vector2 _offset2 = Vector2.zero;

    public TextAnchor anchor1 { get { return _anchor1; } set { _anchor1 = value; needsRebuild = true; } }
    public Vector2 offset1 { get { return _offset1; } set { _offset1 = value; needsRebuild = true; } }
    public TextAnchor anchor2 { get { return _anchor2; } set { _anchor2 = value; needsRebuild = true; } }
    public Vector2 offset2 { get { return _offset2; } set { _offset2 = value; needsRebuild = true; } }

    public override void RebuildMesh() {
        // Offsets are scaled by 0.01, so offset (10, 0) shifts a corner by 0.1 units.
        Vector2 pos1 = MUIScreenAnchor.GetAnchorToOffset(anchor1) + offset1 * 0.01f;
        Vector2 pos2 = MUIScreenAnchor.GetAnchorToOffset(anchor2) + offset2 * 0.01f;

        width = Mathf.Abs(pos2.x - pos1.x);
        height = Mathf.Abs(pos2.y - pos1.y);

        Vector3 newPos = transform.position;
        // The midpoint of the two corners, shifted by GetAnchorFromOffset so that a pivot other
        // than the centre still lands the quad between them.
        newPos.x = (pos2.x + pos1.x) * 0.5f;
        newPos.y = (pos2.y + pos1.y) * 0.5f;

        Vector2 anchorSubtract = GetAnchorFromOffset();
        newPos.x -= anchorSubtract.x;
        newPos.y -= anchorSubtract.y;

        transform.position = newPos;

        base.RebuildMesh();
    }

    /// <summary>
    /// These start at zero, so the first call reports a change; each size change is reported once.
    /// </summary>
    float oldH, oldW;
    public override bool AnchorChanged() {
        float w = Screen.width;
        float h = Screen.height;
        bool changed = (w != oldW || h != oldH);
        oldW = w;
        oldH = h;
        if (changed)
            return true;
        return base.AnchorChanged();
    }
}
