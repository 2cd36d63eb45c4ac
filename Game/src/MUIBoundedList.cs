/*
 * Shows a long virtual list while creating only the elements that lie inside the list's collider
 * bounds. Each played frame it compares the collider with the measured size of element 0 to get
 * the visible index range, then hides and shows elements at the ends of that range. Callers create
 * and release the element objects through the show and hide callbacks. `shownElements` is one
 * contiguous window of indexes starting at `firstShownElement`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MUIBoundedList : MUIList
{
    /// <summary>
    /// May return null; the null is still stored so window positions keep matching indexes.
    /// </summary>
    public delegate GameObject ShowElementCallback(int index);

    public delegate void HideElementCallback(GameObject oldObject, int index);

    public delegate void UpdateElementCallback(GameObject oldObject, int index);

    private ShowElementCallback showElementCallback = null;
    private HideElementCallback hideElementCallback = null;
    /// <summary>
    /// Holds the elements for indexes `firstShownElement` onward, in order; entries may be null.
    /// </summary>
    private List<GameObject> shownElements = new List<GameObject>();
    private int firstShownElement = 0;

    /// <summary>
    /// Number of virtual items. When it differs from the length the bounds object emulates, the
    /// list is reset and rebuilt from element 0.
    /// </summary>
    public int emulatedLength = 0;

    public MUIBoundedList () : base() { }

    public override void Update()
    {
        base.Update();

        if (!Application.isPlaying)
            return;

        RefreshItems();
    }

    public override void RefreshItems()
    {
        if (boundsObject.emulateLength != emulatedLength)
        {
            if (emulatedLength == 0)
            {
                HideIndexes(0, shownElements.Count);

                boundsObject.clear();
            }
            else
            {
                if (boundsObject.emulateLength != 0)
                {
                    HideIndexes(0, shownElements.Count);
                    boundsObject.clear();
                }
                else if (shownElements.Count != 0)
                {
                    GeneratedPlugin.DebugLogWarning("boundsObject cleared manually?");
                    HideIndexes(0, shownElements.Count);
                }

                firstShownElement = 0;

                if (showElementCallback == null)
                {
                    GeneratedPlugin.DebugLogWarning("Missing initial bounded list show item callback.");
                }
                else
                {
                    // Only element 0 is created at first; its size stands for every element when
                    // the visible range is computed below.
                    GameObject newElement = showElementCallback(0);
                    if (newElement != null)
                    {
                        shownElements.Add(newElement);

                        boundsObject.Emulate(shownElements[0], emulatedLength, scrollDirection == MUIListDirection.Vertical);
                        boundsObject.AddEmulatedBoundsObject(newElement, scrollDirection == MUIListDirection.Vertical, 0);
                    }
                }
            }
        }

        // Stops here when the list is empty or emulation never started, for example because the
        // show callback was missing or returned null.
        if (emulatedLength == 0 || emulatedLength != boundsObject.emulateLength)
            return;

        Bounds ourBounds = GetComponent<Collider>().bounds;

        Bounds firstElementBounds = GetElementZeroBounds();

        float startBounds = 0;
        float endBounds = 0;

        float startElement = 0.0f;
        float sizeElement = 0.0f;

        if (scrollDirection == MUIListDirection.Horizontal)
        {
            startBounds = ourBounds.min.x;
            endBounds = ourBounds.max.x;

            startElement = firstElementBounds.min.x;
            sizeElement = firstElementBounds.extents.x * 2;
        }
        else
        {
            // Y is negated so index and coordinate both grow down the list, matching the
            // horizontal math.
            startBounds = -ourBounds.max.y;
            endBounds = -ourBounds.min.y;

            startElement = -firstElementBounds.max.y;
            sizeElement = firstElementBounds.extents.y * 2;
        }

        // Avoids dividing by zero when there is no element to measure.
        if (sizeElement < 0.00001f)
            sizeElement = 1.0f;

        // Example: bounds 0 to 10, element 0 starting at 0, size 3: first = 0, last = floor(10 /
        // 3) + 1 = 4, so indexes 0 to 3 are shown.
        int firstShownBounds = Mathf.FloorToInt((startBounds - startElement) / sizeElement);
        int lastShownBounds = Mathf.FloorToInt((endBounds - startElement) / sizeElement) + 1;

        if (firstShownBounds >= emulatedLength)
            firstShownBounds = emulatedLength - 1;

        if (firstShownBounds >= lastShownBounds)
            lastShownBounds = firstShownBounds + 1;

        HideIndexes(0, firstShownBounds - 1);

        // Releases every index from the end of the visible range onward.
        HideIndexes(lastShownBounds, emulatedLength);

        // Creates only the indexes missing at either end of the current window.
        ShowIndexes(firstShownBounds, lastShownBounds - firstShownBounds);
    }

    /// <summary>
    /// Passes each callback its element's virtual index, and skips null elements.
    /// </summary>
    public void UpdateListElements(UpdateElementCallback updateCallback)
    {
        RefreshItems();

        for (int i = 0; i < shownElements.Count; i++)
        {
            if (shownElements[i] != null)
                updateCallback(shownElements[i], i + firstShownElement);
        }
    }

    /// <summary>
    /// Rebuilds where index 0 would sit by shifting the first shown element back by
    /// `firstShownElement` element sizes. Example: first shown 5, width 2 moves the center 10 in
    /// -x. With nothing shown it returns zero-size bounds at the list's own position.
    /// </summary>
    Bounds GetElementZeroBounds()
    {
        if (shownElements.Count == 0)
            return new Bounds(transform.position, Vector3.zero);

        boundsObject.Update();

        Bounds elementZero = MUIMultiBounds.GetBoundsFromObject(shownElements[0]);

        if (scrollDirection == MUIListDirection.Horizontal)
            elementZero.center -= new Vector3(elementZero.extents.x * 2 * firstShownElement, 0, 0);
        else
            elementZero.center += new Vector3(0, elementZero.extents.y * 2 * firstShownElement, 0);

        return elementZero;
    }

    /// <summary>
    /// Negative starts are clipped to 0, and the count shrinks to match.
    /// </summary>
    private void ShowIndexes(int index, int count)
    {
        if (index < 0)
        {
            count += index;

            index = 0;
        }

        if (index >= emulatedLength || count <= 0)
            return;

        if (showElementCallback == null)
        {
            GeneratedPlugin.DebugLogWarning("Missing bounded list show item callback.");
            return;
        }

        // An empty window starts wherever the first requested index is.
        if (shownElements.Count == 0)
            firstShownElement = index;

        if (index < firstShownElement)
        {
            // The window must stay contiguous, so a range that ends before it would leave a gap
            // and is refused.
            if (index + count < firstShownElement)
            {
                GeneratedPlugin.DebugLogWarning("Attempting to show sparse list of elements.");
                return;
            }

            List<GameObject> newShownElements = new List<GameObject>();

            // New elements are built in a separate list and put in front of the existing ones.
            for (int i = index; i < firstShownElement; i++)
            {
                GameObject newElement = showElementCallback(i);
                newShownElements.Add(newElement);

                if (newElement != null)
                    boundsObject.AddEmulatedBoundsObject(newElement, scrollDirection == MUIListDirection.Vertical, i);
            }

            newShownElements.AddRange(shownElements);

            shownElements = newShownElements;

            firstShownElement = index;
        }

        if (index + count > firstShownElement + shownElements.Count)
        {
            // Only indexes past the window's end are created, up to `emulatedLength`. Example:
            // window 3–6, request index 5 count 5, length at least 10: count = 10 − 7 = 3, so 7, 8
            // and 9 are created.
            count = Math.Min(count + index, emulatedLength) - (firstShownElement + shownElements.Count);

            index = firstShownElement + shownElements.Count;

            for (int i = 0; i < count; i++)
            {
                GameObject newElement = showElementCallback(index + i);

                shownElements.Add(newElement);

                if (newElement != null)
                    boundsObject.AddEmulatedBoundsObject(newElement, scrollDirection == MUIListDirection.Vertical, index + i);
            }
        }
    }

    void HideIndexes(int index, int count)
    {
        if (index < 0)
        {
            count += index;

            index = 0;
        }

        if (index >= firstShownElement + shownElements.Count || count <= 0 || shownElements.Count == 0)
            return;

        if (hideElementCallback == null)
        {
            GeneratedPlugin.DebugLogWarning("Missing bounded list hide item callback.");
            return;
        }

        // Only hide part to reduce number of items to hide
        if (index + count > firstShownElement + shownElements.Count)
            count = firstShownElement + shownElements.Count - index;

        // Drops the part of the request that lies before the window.
        if (index < firstShownElement)
        {
            count -= (firstShownElement - index);
            index = firstShownElement;
        }

        if (count <= 0)
            return;

        // Position of the first element to hide inside `shownElements`.
        int revIndex = index - firstShownElement;

        for (int i = 0; i < count; i++)
        {
            if (shownElements[i + revIndex] != null)
                hideElementCallback(shownElements[i + revIndex], i + revIndex + firstShownElement);
        }

        shownElements.RemoveRange(revIndex, count);

        // Removing from the front moves the window start past the removed elements; removing at
        // the back leaves the start as it is.
        if (shownElements.Count == 0)
            firstShownElement = 0;
        else if (revIndex == 0)
            firstShownElement = index + count;
    }

    public void SetShowElementCallback(ShowElementCallback callback)
    {
        showElementCallback = callback;
    }

    public void SetHideElementCallback(HideElementCallback callback)
    {
        hideElementCallback = callback;
    }
}
