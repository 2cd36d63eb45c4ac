/*
 * The thumb button of a MUISlider on the parent object. It forwards its input events to the
 * slider, so grabbing the thumb drags it. It shows the Active mode while the slider drags and for
 * two frames after release. Update watches the slider's dragging flag and refreshes the button
 * mode whenever it changes.
 */
using UnityEngine;

[RequireComponent(typeof(MUIImage))]
[RequireComponent(typeof(MUISpriteBounds))]
public class MUISliderButton : MUISimpleButton 
{
    MUISlider _parentSlider = null;
    /// <summary>
    /// Cached on first use; a null result is looked up again on the next access. It requires a
    /// parent transform.
    /// </summary>
    MUISlider parentSlider
    {
        get
        {
            if (_parentSlider == null)
                _parentSlider = gameObject.transform.parent.GetComponent<MUISlider>();
            return _parentSlider;
        }
    }
    bool wasDragging = false;
    int dragOffDelay = 0;

    public override void Start()
    {
        base.Start();
		
		inputFlags = MUIInputFlags.Clickable | MUIInputFlags.Draggable;
    }
	
    public virtual void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        if (parentSlider != null && wasDragging != parentSlider.dragging)
        {
            wasDragging = parentSlider.dragging;
            if (!wasDragging)
                dragOffDelay = 2;
            UpdateButtonMode();
        }
        if (dragOffDelay > 0)
        {
            --dragOffDelay;
            if (dragOffDelay == 0)
                UpdateButtonMode();
        }
    }
	
	public override bool DoEvent( MUIEvent ev )
	{
		// The slider receives the event first, so its dragging flag is set before the button
		// handles it.
		if ( parentSlider != null )
			parentSlider.DoEvent(ev);
		return base.DoEvent(ev);
	}
	
	public override MUIButton.MUIButtonMode GetButtonMode()
	{
		MUIButton.MUIButtonMode mode = base.GetButtonMode();
		
		if ( mode != MUIButtonMode.Disabled )
		{
			if ( parentSlider != null && parentSlider.dragging == true )
				mode = MUIButtonMode.Active;
			else if ( dragOffDelay > 0 )
				mode = MUIButtonMode.Active;
		}
		
		return mode;
	}
}
