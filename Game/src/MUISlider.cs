/*
 * A horizontal or vertical slider whose 0..1 value is set by dragging across its BoxCollider or
 * from code, moving an optional Indicator thumb along the collider's span. DoEvent turns mouse and
 * drag events into the dragging flag and passes wheel events to callbacks. While dragging, Update
 * maps the mouse position into the span. Horz and Vert pick the Vector3 axis index, so one path
 * serves both directions. While disabled, value changes, drag state and wheel callbacks are
 * ignored.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
public class MUISlider : MUIElement 
{
    /// <summary>
    /// Collider size in local units, applied by UpdateColliderSize with a depth of 0.
    /// </summary>
    public float width = 5;
    public float height = 1.5f;
    public MUIListDirection direction = MUIListDirection.Horizontal;
    /// <summary>
    /// Kept in 0..1 by SetScrollValue; Update writes it from the clamped mouse position.
    /// </summary>
    private float scrollValue = 0.5f;

    public GameObject Indicator;

    bool disabled = false;
    public BoxCollider boxCollider = null;
    MUICallback slidingCallback = null;
    MUICallback mouseWheelUpCallback = null;
    MUICallback mouseWheelDownCallback = null;

    /// <summary>
    /// Added to the collider centre on the cross axis to place the thumb.
    /// </summary>
    public float sliderOffset = 0.0f;

    /// <summary>
    /// Vector3 component index of the slide axis: 0 (x) when horizontal, 1 (y) otherwise. Vert is
    /// the other axis.
    /// </summary>
    int Horz { get { return (direction == MUIListDirection.Horizontal ? 0 : 1); } }
    int Vert { get { return (direction == MUIListDirection.Horizontal ? 1 : 0); } }

    /// <summary>
    /// True between MouseDown/DragBegin and MouseUp/MouseLeave/DragEnd; MUISliderButton polls it.
    /// </summary>
    internal bool dragging = false;

    public override void Start()
    {
        base.Start();

        // Reuses or adds a BoxCollider and hides it from the inspector, since width and height
        // drive its size.
        if (boxCollider == null)
        {
            boxCollider = (BoxCollider)GetComponent(typeof(BoxCollider));
            if (boxCollider == null)
            {
                gameObject.AddComponent(typeof(BoxCollider));
                boxCollider = (BoxCollider)GetComponent(typeof(BoxCollider));
            }
        }
        boxCollider.hideFlags = HideFlags.HideInInspector;

        UpdateColliderSize();

        inputFlags = MUIInputFlags.Clickable | MUIInputFlags.Draggable;
        // Places the thumb for the initial value of 0.5; this fires the sliding callback if one is
        // already set.
        UpdateIndicatorPosition();
    }

    public override bool DoEvent(MUIEvent ev)
    {
        switch (ev)
        {
            case MUIEvent.MouseDown:
				if ( !disabled )
            	    dragging = true;
                break;

            case MUIEvent.DragBegin:
				if ( !disabled )
                	dragging = true;
                break;

            case MUIEvent.MouseUp:
            case MUIEvent.MouseLeave:
            case MUIEvent.DragEnd:
			if ( !disabled )
                dragging = false;
                break;

            case MUIEvent.ScrollUp:
                if (mouseWheelUpCallback != null && !disabled)
                    mouseWheelUpCallback(this);
                break;

            case MUIEvent.ScrollDown:
                if (mouseWheelDownCallback != null && !disabled)
                    mouseWheelDownCallback(this);
                break;
        }
        return base.DoEvent(ev);
    }

    private void Update()
    {
        if (dragging == true)
        {
            // The slide range is the collider's world extent along the axis; for example, centre 0
            // and extents 2.5 give -2.5..2.5.
            float minVal = GetComponent<Collider>().bounds.center[Horz] - GetComponent<Collider>().bounds.extents[Horz];
            float maxVal = GetComponent<Collider>().bounds.center[Horz] + GetComponent<Collider>().bounds.extents[Horz];
            float offsetVal = GetComponent<Collider>().bounds.center[Vert] + sliderOffset;

            // Adds the thumb pivot's offset from its collider centre and shrinks the range by the
            // thumb's half width. With half width 0.5 and the pivot at the centre, -2.5..2.5
            // becomes -2..2.
            if (Indicator != null)
            {
                // Make sure half of the thumb is still inside the slider
                minVal += Indicator.transform.position[Horz] - Indicator.GetComponent<Collider>().bounds.center[Horz] + Indicator.GetComponent<Collider>().bounds.extents[Horz];
                maxVal += Indicator.transform.position[Horz] - Indicator.GetComponent<Collider>().bounds.center[Horz] - Indicator.GetComponent<Collider>().bounds.extents[Horz];
            }

            // The mouse is converted with MUISystem's camera; only the slide-axis component is
            // used.
            Vector3 curRayPointOnSlider = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);

            float newIndicatorPos = Mathf.Clamp(curRayPointOnSlider[Horz], minVal, maxVal);

            // Example: range -2..2 and mouse at 1 give 0.75.
            scrollValue = (newIndicatorPos - minVal) / (maxVal - minVal);

            if (Indicator != null)
            {
                if (direction == MUIListDirection.Horizontal)
                {
                    Indicator.transform.position = new Vector3(
                                    newIndicatorPos,
                                    offsetVal,
                                    transform.position.z - 0.005f);
                }
                else
                {
                    Indicator.transform.position = new Vector3(
                                    offsetVal,
                                    newIndicatorPos,
                                    transform.position.z - 0.005f);
                }
            }

            if (slidingCallback != null)
            {
                slidingCallback(this);
            }
        }
    }

    public void UpdateIndicatorPosition()
    {
        SetScrollValue(scrollValue);
    }
    
    public void ScrollScrollValue(bool right)
    {
        // The step equals the UI delta time in value units, so a delta of 0.016 moves the value by
        // 0.016. Deltas under 0.001 use 0.033.
        float scrollDeltaTime = MUISystem.UIDeltaTime;
        if (scrollDeltaTime < 0.001f)
            scrollDeltaTime = 0.033f;
        // roughly scroll the complete bar in 1 second
        float cscrollValue = GetScrollValue();
        float scroll = 1.0f * scrollDeltaTime;
        if (right)
            cscrollValue += scroll;
        else
            cscrollValue -= scroll;
        SetScrollValue(cscrollValue);
    }

    /// <summary>
    /// Clamps ratio to 0..1 (1.3 becomes 1) and places the thumb at that fraction of the same
    /// reduced range the drag code uses. It returns at once while disabled.
    /// </summary>
    public void SetScrollValue(float ratio, bool doCallback = true)
    {
		if ( disabled )
			return;
		
        scrollValue = Mathf.Clamp(ratio, 0.0f, 1.0f);
        if (Indicator != null)
        {
            float minVal = GetComponent<Collider>().bounds.center[Horz] - GetComponent<Collider>().bounds.extents[Horz];
            float maxVal = GetComponent<Collider>().bounds.center[Horz] + GetComponent<Collider>().bounds.extents[Horz];

            if (Indicator.GetComponent<Collider>().bounds.extents[Horz] != 0.0f)
            {        // if this is left at zero issues will happen
                // Make sure half of the thumb is still inside the slider
                minVal += Indicator.transform.position[Horz] - Indicator.GetComponent<Collider>().bounds.center[Horz] + Indicator.GetComponent<Collider>().bounds.extents[Horz];
                maxVal += Indicator.transform.position[Horz] - Indicator.GetComponent<Collider>().bounds.center[Horz] - Indicator.GetComponent<Collider>().bounds.extents[Horz];

                float offsetVal = GetComponent<Collider>().bounds.center[Vert] + sliderOffset;
                // The inverse of the drag mapping: 0.75 on range -2..2 gives 1.
                float newIndicatorPos = scrollValue * (maxVal - minVal) + minVal;
                if (direction == MUIListDirection.Horizontal)
                {
                    Indicator.transform.position = new Vector3(
                                                    newIndicatorPos,
                                                    offsetVal,
                                                    transform.position.z - 0.005f);
                }
                else
                {
                    Indicator.transform.position = new Vector3(
                                                offsetVal,
                                                newIndicatorPos,
                                                transform.position.z - 0.005f);
                }
            }
        }

        // Passing doCallback false sets the value without notifying the listener.
        if (doCallback && slidingCallback != null)
        {
            slidingCallback(this);
        }
    }
    public float GetScrollValue()
    {
        return scrollValue;
    }

    public void UpdateColliderSize()
    {
        if (boxCollider != null)
        {
            boxCollider.size = new Vector3(width, height, 0);
        }
    }

    public void SetDisabled(bool disabled)
	{
        // Pins the value to 1 before setting the flag, because SetScrollValue returns early once
        // disabled is true. Enabling leaves the value as it is.
        if (disabled)
        {
            dragging = false;
            SetScrollValue(1.0f);
        }
		this.disabled = disabled;
	}

    /// <summary>
    /// One listener per slot: a new callback replaces the old one, and null clears it.
    /// </summary>
    public void SetSlidingCallback(MUICallback callback)
    {
        slidingCallback = callback;
    }

    public void SetMouseWheelUpCallback(MUICallback callback)
    {
        mouseWheelUpCallback = callback;
    }

    public void SetMouseWheelDownCallback(MUICallback callback)
    {
        mouseWheelDownCallback = callback;
    }
};
