/*
 * Turns a MUIImage into a fill bar by shrinking it along one axis and shifting it so that one edge
 * stays fixed. SetProgress stores a target fraction and either resizes at once or, when animate is
 * set, leaves Update to step the current fraction toward it each frame. SetSize does the actual
 * resize and hides the image at zero. Init records the image's authored size and position on first
 * use and starts the bar empty.
 */
using UnityEngine;

[RequireComponent(typeof(MUIImage))]
public class MUIProgressBar : Replaceable
{
    public ProgressBarDirection direction;

    [Range(0f, 1f)]
    public float initialPct;

    public bool animate;
    public float animationSpeed = 1f;

    MUIImage image;
    Transform imageTransform;
    Vector3 originalPosition = Vector3.zero;
    /// <summary>
    /// -1 means the bar has not been sized yet; Update clamps it before use.
    /// </summary>
    float curPct = -1;
    float originalWidth;
    float originalHeight;

    [Range(0f, 1f)]
    public float idealPct;		// The value we are animating towards

    bool isInitialized = false;


    public override void Start ()
    {
        base.Start ();
        Init ();
    }

    public void SetProgress (float pct)
    {
        SetProgress (pct, false);
    }

    public void SetProgress (float pct, bool ignoreAnimation)
    {
        float minPct = 0; // Don't allow small percentages so that borders don't overlap each other.
        Init ();
        if(image.isScale9) {
            // The borders are in pixels and the width in units of 100 pixels: for example, borders
            // of 10 and 10 on a bar 4 units wide give 20 / (4 / .01) = 0.05 as the lowest fraction.
            if (direction == ProgressBarDirection.Right ||
                direction == ProgressBarDirection.Left) {
                // sum of horizontal edges (in progress bar percent)
                minPct = (image.scale9borderLeft + image.scale9borderRight) / (originalWidth / .01f);
            } else {
                // sum of vertical edges (in progress bar percent)
                minPct = (image.scale9borderTop + image.scale9borderBottom) / (originalHeight / .01f);
            }
        }

        if (pct < minPct) {
            pct = minPct;
        }
        idealPct = pct;
        if (!animate || ignoreAnimation) {
            SetSize (idealPct);
        }
    }

    void Init ()
    {
        if (isInitialized)
            return;

        image = GetComponent<MUIImage> ();
        imageTransform = image.transform;
        originalWidth = image.width;
        originalHeight = image.height;

        originalPosition = image.transform.localPosition;

        isInitialized = true;
        SetSize (0f);
    }

    void SetSize (float pct)
    {
        // Outside play mode nothing is resized, so the authored size is kept in the editor.
        if (!Application.isPlaying)
            return;

        Init ();

        curPct = Mathf.Clamp01 (pct);
        // Zero hides the image and returns before resizing, so the last visible size is kept while
        // the image is hidden.
        if (curPct == 0f && image.IsVisible ()) {
            image.Hide ();
            return;
        }
        if (curPct > 0f && !image.IsVisible ()) {
            image.Show ();
        }
        float newX = originalPosition.x;
        float newY = originalPosition.y;

        switch (direction) {
        case ProgressBarDirection.Right:
            image.SetWidth (curPct * originalWidth);
            // Shifting by half the lost width keeps the left edge of a centred image fixed. A
            // width of 200 at 0.25 becomes 50 and the centre moves 75 to the left, so the left
            // edge stays 100 left of the original centre.
            newX = originalPosition.x - originalWidth * .5f * (1 - curPct);
            break;
        case ProgressBarDirection.Left:
            image.SetWidth (curPct * originalWidth);
            newX = originalPosition.x + originalWidth * .5f * (1 - curPct);
            break;
        case ProgressBarDirection.Up:
            image.SetHeight (curPct * originalHeight);
            newY = originalPosition.y - originalHeight * .5f * (1 - curPct);
            break;
        case ProgressBarDirection.Down:
            image.SetHeight (curPct * originalHeight);
            newY = originalPosition.y + originalHeight * .5f * (1 - curPct);
            break;
        }

        Vector3 pos = originalPosition;
        pos.x = newX;
        pos.y = newY;
        imageTransform.localPosition = pos;
    }

    void Update ()
    {
        if (!Application.isPlaying || !animate || idealPct == curPct)
            return;

        float delta = (idealPct - Mathf.Clamp01 (curPct));
        float dir = Mathf.Sign (delta);
        // One step of animationSpeed times the frame delta toward the target. With speed 1, delta
        // 0.016, current 0.5 and target 0.8, the next value is 0.516.
        float nextChange = dir * animationSpeed * MUISystem.UIDeltaTime;

        // Snaps to the target when the step would pass it, so the bar never overshoots.
        if (Mathf.Abs (nextChange) >= Mathf.Abs (delta)) {
            SetSize (idealPct);
        } else {
            SetSize (curPct + nextChange);
        }
    }

    public override void Replace (string keyIn, object replacement)
    {
        base.Replace (keyIn, replacement);

        // Only a boxed float for the matching key sets the progress. It goes through SetProgress,
        // so animation applies.
        if (string.Equals (replacementKey, keyIn) && replacement.GetType () == typeof(float)) {
            SetProgress ((float)replacement);
        }
    }

}
