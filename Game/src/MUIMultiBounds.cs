/*
 * Stacks child objects into a column or a row using their collider bounds, and tracks the combined
 * world-space box. AddBoundsObject parents each object and slides it so it sits just below, or
 * just to the right of, the box built so far. It then grows two boxes: trueBounds covers real
 * objects only, while bounds also covers emulated slots. Emulate measures one prototype at the
 * next slot and extends bounds as if length copies followed; AddEmulatedBoundsObject then places
 * an object into a chosen slot. The boxes are stored in world space, so Update must run each frame
 * and before each change to shift and rescale them when the transform moves.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MUIMultiBounds : MonoBehaviour {

    /// <summary>
    /// Kept parallel to boundsObjectExtents: entry i there holds the extents measured when object i
    /// was placed. RemoveBoundsObjectAt keeps both lists in step.
    /// </summary>
    public List<GameObject> boundsObjects = new List<GameObject>();
    public List<Vector3> boundsObjectExtents = new List<Vector3>();

    private Vector3 lastPosition;
    private Vector3 lastScale = Vector3.one;
    public Bounds bounds;
    /// <summary>
    /// bounds is the overall box, including emulated slots. trueBounds covers real objects only and
    /// is the box the next object is stacked against.
    /// </summary>
    public Bounds trueBounds;

    internal int emulateLength             = 0;
    internal Bounds emulateElementBounds;
    internal bool emulateVertical          = false;

    private bool init;

    /// <summary>
    /// Starts both boxes as a zero-size box at the transform's position, so the first object is
    /// stacked against that point and the box always contains it.
    /// </summary>
    private void Init()
    {
        if (!init)
        {
            init = true;
            bounds = new Bounds(transform.position, Vector3.zero);
            trueBounds = bounds;
            lastPosition = transform.position;
        }
    }

    public void clear()
    {
        bounds = new Bounds(transform.position, Vector3.zero);
        trueBounds = bounds;
        lastPosition = transform.position;

        // Setting parent to null removes the child from this transform's list, so always taking
        // child 0 visits every child while the list shrinks to empty.
        while (transform.GetChildCount() > 0) {
            Transform child = transform.GetChild(0);
            child.parent = null;
        }

        emulateLength = 0;
        emulateElementBounds = bounds;
        emulateVertical = false;
        boundsObjects.Clear();
        boundsObjectExtents.Clear();
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Union of the collider bounds in world space; the array must hold at least one collider.
    /// </summary>
    private static Bounds GetBoundsFromColliderList(Collider[] colliders)
    {
        Bounds retBounds = colliders[0].bounds;

        for(int idx = 1; idx < colliders.Length; ++idx)
        {
            retBounds.Encapsulate(colliders[idx].bounds);
        }

        return retBounds;
    }

    public Vector3 GetExtentsForObject(int idx)
    {
        return boundsObjectExtents[idx];
    }

    public  static Bounds GetBoundsFromObject(GameObject obj)
    {
        // Passing true includes inactive children, so hidden parts still count toward the size.
        Collider[] colliders = obj.GetComponentsInChildren<Collider>(true);
        if (colliders.Length == 0)
        {
            GeneratedPlugin.DebugLogError(obj.name + " needs a collider");
        }

        return GetBoundsFromColliderList(colliders);
    }

    // Default to vertical spacing
    public void AddBoundsObject(GameObject newObject)
    {
        AddBoundsObject(newObject, true);
    }

    // Default to no overlap / zero space
    public void AddBoundsObject(GameObject newObject, bool isVertical)
    {
        AddBoundsObject(newObject, isVertical, 0);
    }

    // Allow controlling of the spacing between objects in the same direction
    public void AddBoundsObject(GameObject newObject, bool isVertical, float overlapPercent)
    {
        if (emulateLength > 0)
        {
            GeneratedPlugin.DebugLogError("Combining real bounds objects and emulated bounds is not supported");
        }

        Update();

        Bounds newTransformedBounds = CalculateBounds(newObject, isVertical, overlapPercent, true);

        boundsObjects.Add(newObject);
        boundsObjectExtents.Add(newTransformedBounds.extents);

        trueBounds.Encapsulate(newTransformedBounds);

        bounds.Encapsulate(newTransformedBounds);

        Update();
    }

    public void AddEmulatedBoundsObject(GameObject newObject, bool isVertical, int index)
    {
        if (index < 0 || index >= emulateLength)
        {
            GeneratedPlugin.DebugLogError("Adding bounds object outside the emulated area.");
        }
        Update();

        // Slot n sits n element heights below slot zero (vertical) or n element widths to its
        // right. The step is twice the extent, so slots touch without gaps; for example, a
        // half-height of 0.5 puts slot 3 three units below slot 0.
        Bounds newBounds = emulateElementBounds;
        if (isVertical) {
            newBounds.center -= new Vector3(0, newBounds.extents.y * 2 * index, 0);
        } else {
            newBounds.center += new Vector3(newBounds.extents.x * 2 * index, 0, 0);
        }

        newObject.transform.parent = this.transform;
        // Puts the object's pivot at the slot centre.
        newObject.transform.position = newBounds.center;

        bounds.Encapsulate(newBounds);
    }

    /// <summary>
    /// Works out where newObject must go to touch the current trueBounds and measures it there.
    /// Passing reparent false puts the object back afterwards, which lets Emulate measure a slot
    /// without keeping the move.
    /// </summary>
    private Bounds CalculateBounds(GameObject newObject, bool isVertical, float overlapPercent, bool reparent)
    {
        Init();
        Bounds newBounds = GetBoundsFromObject(newObject);


        Vector3 newDistToCenter = newBounds.center;
        Vector3 newExtents = newBounds.extents;

        Vector3 oldExtents = trueBounds.extents;
        Vector3 oldCenter = trueBounds.center;

        Transform oldParent = newObject.transform.parent;
        Vector3 oldPosition = newObject.transform.localPosition;
        newObject.transform.parent = this.transform;

        // Set newObject to overlap relative to the oldBounds
        if (isVertical) {
            // World-space centre offset: the old bottom minus the new half-height. At a parent
            // origin with scale 1, an old centre of 0 with half-height 1 and a new object centred
            // at 0 with half-height 0.5 and overlap 0 give 0 - 0 - 0.5 - 1 = -1.5, so the new top
            // meets the old bottom at -1. Overlap 0.5 gives -1, sinking the object halfway in.
            float newCenterY = oldCenter.y  - newDistToCenter.y - newExtents.y * (1 - 2 * overlapPercent) - oldExtents.y;
            // Dividing by lossyScale.y converts the world offset into the parent's local units.
            newObject.transform.localPosition = newObject.transform.localPosition
                + new Vector3(0, newCenterY / this.transform.lossyScale.y, 0);

            // Keeps only the computed y, so x and z return to the parent's origin and the column
            // stays aligned.
            Vector3 borkvec = new Vector3(0, newObject.transform.localPosition.y, 0);
            newObject.transform.localPosition = borkvec;

        }
        else {
            // Mirror of the vertical case, growing to the right: an old centre of 0 with
            // half-width 1 and a new half-width of 0.5 at overlap 0 give 1.5, so the new left edge
            // meets the old right edge at 1.
            float newCenterX = oldCenter.x  - newDistToCenter.x    + newExtents.x * (1 - 2 * overlapPercent) + oldExtents.x;
            newObject.transform.localPosition = newObject.transform.localPosition
                + new Vector3(newCenterX / this.transform.lossyScale.x, 0, 0);
            Vector3 borkvec = new Vector3(newObject.transform.localPosition.x, 0, 0);
            newObject.transform.localPosition = borkvec;

        }

        // Measured again after the move, because the returned bounds must describe the placed
        // position.
        newBounds = GetBoundsFromObject(newObject);

        //restore object to original parenting...this was just a simulation
        if (!reparent)
        {
            newObject.transform.parent = oldParent;
            newObject.transform.localPosition = oldPosition;
        }

        return newBounds;
    }

    public void RemoveBoundsObjectAt(int index, bool isVertical)
    {
        if (index < 0 || index >= boundsObjects.Count)
        {
            GeneratedPlugin.DebugLogError("Attempt to remove bad bounds object.");
            return;
        }

        // Brings the stored boxes up to date with any move or scale change before objects are
        // measured again.
        Update();

        //remove the object to be removed
        boundsObjects.RemoveAt(index);
        boundsObjectExtents.RemoveAt(index);

        //recalculate the current position of the bounds
        bounds = new Bounds(transform.position, Vector3.zero);
        // Rebuilds the box from the objects still before the gap, starting again from the
        // transform's position, as Init does.
        for (int idx = 0; idx < index; ++idx)
        {
            bounds.Encapsulate(GetBoundsFromObject(boundsObjects[idx]));
        }

        trueBounds = bounds;

        //keep track of objects that need to be readden after the deletion
        List<GameObject> newChildren = boundsObjects.GetRange(index, boundsObjects.Count - index);
        // Objects after the gap are taken out and re-added one at a time, so each is re-stacked
        // against the rebuilt box and the gap closes. All of them use the isVertical direction
        // passed in.
        boundsObjects.RemoveRange(index, boundsObjects.Count - index);
        boundsObjectExtents.RemoveRange(index, boundsObjectExtents.Count - index);

        //re add them to recalculate the position
        for (int subIdx = 0; subIdx < newChildren.Count; ++subIdx)
        {
            AddBoundsObject(newChildren[subIdx], isVertical);
        }
    }

    private void UpdateScaledBounds()
    {
        Vector3 scale = transform.lossyScale;
        // Ratio of new to old scale on each axis. Scaling from 1 to 2 doubles extents of (1,1,0)
        // to (2,2,0) and moves a centre 3 units from the pivot out to 6.
        Vector3 scaleChange = new Vector3(scale.x / lastScale.x, scale.y / lastScale.y, scale.z / lastScale.z);
        lastScale = scale;
        bounds.extents = Vector3.Scale(bounds.extents, scaleChange);
        trueBounds.extents = Vector3.Scale(trueBounds.extents, scaleChange);

        // Centres are scaled about the transform's position rather than the world origin, so the
        // box grows around the pivot.
        Vector3 distToCenter = bounds.center - transform.position;
        distToCenter = Vector3.Scale(distToCenter, scaleChange);
        bounds.center = transform.position + distToCenter;

        distToCenter = trueBounds.center - transform.position;
        distToCenter = Vector3.Scale(distToCenter, scaleChange);
        trueBounds.center = transform.position + distToCenter;
    }

    /// <summary>
    /// Public so the add and remove methods can sync first. The stored boxes are in world space and
    /// would drift from the children after a move or scale change.
    /// </summary>
    public void Update()
    {
        if (lastPosition != transform.position)
        {
            //find the distance the position has changed and update the bounds with that distance
            Vector3 positionOffset = transform.position - lastPosition;
            bounds.center = bounds.center + positionOffset;
            trueBounds.center = trueBounds.center + positionOffset;
            emulateElementBounds.center = emulateElementBounds.center + positionOffset;
            lastPosition = transform.position;
        }

        if (lastScale != transform.lossyScale)
        {
            UpdateScaledBounds();
        }

    }

    //this is just used in the editor to see the bounds
    void OnDrawGizmos()
    {
        // Draws the box outline in the XY plane at the centre's z; depth is not drawn.
        Vector3 center = bounds.center;
        Vector3 extents = bounds.extents;

        Gizmos.DrawLine(center + new Vector3(extents.x, extents.y, 0),     center + new Vector3(-extents.x, extents.y, 0));
        Gizmos.DrawLine(center + new Vector3(extents.x, -extents.y, 0),    center + new Vector3(-extents.x, -extents.y, 0));
        Gizmos.DrawLine(center + new Vector3(extents.x, -extents.y, 0),    center + new Vector3(extents.x, extents.y, 0));
        Gizmos.DrawLine(center + new Vector3(-extents.x, -extents.y, 0),   center + new Vector3(-extents.x, extents.y, 0));

    }

    public void Emulate(GameObject prototype, int length, bool isVertical)
    {
        Update();
        // Drops any previous emulated extent before measuring the new slot against the real
        // objects.
        bounds = trueBounds;
        // Parenting first means CalculateBounds records this transform as the parent to restore,
        // so the prototype stays a child at its own local position.
        prototype.transform.parent = this.transform;
        emulateLength = length;
        emulateElementBounds = CalculateBounds(prototype, isVertical, 0, false);
        emulateVertical = isVertical;

        if (length > 0)
        {
            // Enclosing slot zero and the last slot covers every slot between them, since slots
            // are equally spaced. With an element half-height of 0.5 and length 10, the last
            // centre lands 0.5 * 2 * 9 = 9 units below the first.
            bounds.Encapsulate(emulateElementBounds);
            Bounds emulatedRemainderBounds = emulateElementBounds;

            if (emulateVertical) {
                emulatedRemainderBounds.center -= new Vector3(0, emulateElementBounds.extents.y * 2 * (length-1), 0);
            } else {
                emulatedRemainderBounds.center += new Vector3(emulateElementBounds.extents.x * 2 * (length-1), 0, 0);
            }

            bounds.Encapsulate(emulatedRemainderBounds);
        }

    }
}
