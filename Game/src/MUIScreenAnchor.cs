/*
 * Places its GameObject in the UI camera's space at a screen edge, corner or centre, or at a world
 * object projected onto the screen, plus an x/y offset. RefreshPosition adds GetOffsetFromAnchor
 * to the anchor point and snapshots its inputs. Update, or LateUpdate when refreshInLateUpate is
 * set, compares the inputs with that snapshot and refreshes on any change, and refreshes every
 * frame while a world anchor is set. In the editor outside play mode, moving the object by hand is
 * turned back into x and y. All sizes come from MUISystem.instance's GUI width, height and camera
 * aspect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MUIScreenAnchor : MonoBehaviour {

    /// <summary>
    /// Only gates the outline drawn by OnDrawGizmos.
    /// </summary>
    public bool debug = false;
    public bool ignoreAnchor = false;

    public TextAnchor screenAnchor = TextAnchor.MiddleCenter;
    /// <summary>
    /// Snapshot of screenAnchor from the last RefreshPosition, compared each frame.
    /// </summary>
    TextAnchor oldAnchor = TextAnchor.MiddleCenter;
    public float x = 0, y = 0; // Stored in % screen space. 1% screen space = (0.01 * width of screen) Unity Space


    // If worldAnchor is set, then the screenAnchor targets a world object instead of screen anchor
    public GameObject worldAnchor = null;
    public Vector3 worldAnchorOffset = Vector3.zero; // Added to the world anchor to get the final point
    public const float topPad = 0.6f; // These are only used with the world target, and are in % screen space
    public const float bottomPad = 1f;
    public const float rightPad = 0.5f;
    public const float leftPad = 0.5f;

	
	public bool offsetInViewportSpace = false; // false = percent of screen units, true = viewport units
	public bool refreshInLateUpate = false; // normally happens in Update()

	/// <summary>
	/// Returns the anchor's point in UI units, with MiddleCenter at the origin. MiddleCenter or a
	/// non-positive GUI size gives zero. Example: GUI 1000x750 and camera aspect 1.778 give
	/// viewportAspect 1.333, xOff 6.667 and yOff 3.75, so UpperLeft is (-6.667, 3.75).
	/// </summary>
	public static Vector2 GetAnchorToOffset( TextAnchor anchor )
	{
		if ( anchor == TextAnchor.MiddleCenter )
			return Vector2.zero;
		
		float width = MUISystem.instance.guiWidth;
        if ( width <= 0 )
            return Vector2.zero;
		float height = MUISystem.instance.guiHeight;
        if ( height <= 0 )
            return Vector2.zero;

        float orthoCameraAspect = (MUISystem.instance.camera.aspect ); // 1.778 is an ortho 16/9 camera
        float edAspect = width / height;

        float viewportAspect = orthoCameraAspect / (edAspect); // 1.333 (4:3) is the current editor dims 

        // We want a distance based on a % scale of the 4:3 video screen aspect
        float xOff = width * viewportAspect * 0.005f;
        float yOff = height * 0.005f;

        // When the viewport is narrower than the GUI, width fixes the horizontal span and the
        // vertical one stretches instead. With viewportAspect 0.5 and GUI 1000x750, xOff is 5 and
        // yOff 7.5.
        if (viewportAspect < 1)
        {
            xOff = width * 0.005f;
            yOff = height * 0.005f / viewportAspect;
        }

		switch ( anchor )
		{
			case TextAnchor.UpperLeft:
			return new Vector2( -xOff, yOff );
			
			case TextAnchor.UpperCenter:
			return new Vector2( 0, yOff );
			
			case TextAnchor.UpperRight:
			return new Vector2( xOff, yOff );
			
			case TextAnchor.MiddleLeft:
			return new Vector2( -xOff, 0 );
			
			case TextAnchor.MiddleRight:
			return new Vector2( xOff, 0 );
		
			case TextAnchor.LowerLeft:
			return new Vector2( -xOff, -yOff );
			
			case TextAnchor.LowerCenter:
			return new Vector2( 0, -yOff );
			
			case TextAnchor.LowerRight:
			return new Vector2( xOff, -yOff );
		}
		return Vector2.zero;
	}
	
	/// <summary>
	/// The anchor point comes from the world anchor when one is set, otherwise from screenAnchor.
	/// The offset is added and z is kept. The snapshot taken afterwards is what the per-frame check
	/// compares against, so without it every frame would refresh. The early return on ignoreAnchor
	/// leaves both the transform and the snapshot unchanged.
	/// </summary>
	public void RefreshPosition()
	{
		if ( ignoreAnchor )
			return;

		Vector2 worldComp = Vector2.zero;

		if ( worldAnchor != null )
		{
			worldComp = GetWorldAnchorToOffset();
		}
		else
		{
			worldComp = MUIScreenAnchor.GetAnchorToOffset( screenAnchor );
		}
		
		Vector2 screenAnchorLocalPos = GetOffsetFromAnchor ();
		Vector3 newPosition = this.transform.position;
		newPosition.x = worldComp.x + screenAnchorLocalPos.x;
		newPosition.y = worldComp.y + screenAnchorLocalPos.y;
		this.transform.position = newPosition;
		
		oldScreenW = Screen.width;
		oldScreenH = Screen.height;		
		oldAnchor = screenAnchor;
		oldX = x;
		oldY = y;
	}
	
	/// <summary>
	/// Converts x and y to UI units. Percent mode multiplies by 0.01, so x = 25 gives 0.25.
	/// Viewport mode multiplies by the span GetAnchorToOffset uses without its 0.005 factor, so GUI
	/// 1000x750 at viewportAspect 1.333 gives 1333.3 per unit of x and 750 per unit of y. A
	/// non-positive GUI size gives zero.
	/// </summary>
	public Vector2 GetOffsetFromAnchor()
	{
		Vector2 screenAnchorLocalPos = new Vector2();
		if (offsetInViewportSpace) 
		{
				float width = MUISystem.instance.guiWidth;
				if ( width <= 0 )
					return screenAnchorLocalPos;
				float height = MUISystem.instance.guiHeight;
				if ( height <= 0 )
					return screenAnchorLocalPos;

				float orthoCameraAspect = (MUISystem.instance.camera.aspect ); // 1.778 is an ortho 16/9 camera
				float edAspect = width / height;

				float viewportAspect = orthoCameraAspect / (edAspect); // 1.333 (4:3) is the current editor dims 

				// We want a distance based on a % scale of the 4:3 video screen aspect
				float xOff = width * viewportAspect;
				float yOff = height;

				if (viewportAspect < 1)
				{
						xOff = width;
						yOff = height / viewportAspect;
				}

				screenAnchorLocalPos.x = x * xOff;
				screenAnchorLocalPos.y = y * yOff;
		} 
		else 
		{
			screenAnchorLocalPos.x = x * 0.01f;
			screenAnchorLocalPos.y = y * 0.01f;
		}	
		return screenAnchorLocalPos;
	}
	
	/// <summary>
	/// Gives the same point as GetAnchorToOffset plus GetOffsetFromAnchor, but it always uses
	/// screenAnchor and ignores worldAnchor. MiddleCenter matches no case, so it yields the offset
	/// alone.
	/// </summary>
	public Vector2 GetScreenAnchorPos()
	{
			float width = MUISystem.instance.guiWidth;
				if ( width <= 0 )
					return Vector2.zero;
			float height = MUISystem.instance.guiHeight;
			if ( height <= 0 )
				return Vector2.zero;
			
			 
				float orthoCameraAspect = (MUISystem.instance.camera.aspect ); // 1.778 is an ortho 16/9 camera
				float edAspect = width / height;
				
				float viewportAspect = orthoCameraAspect / (edAspect); // 1.333 (4:3) is the current editor dims 
				
				// We want a distance based on a % scale of the 4:3 video screen aspect
				float xOff = width * viewportAspect * 0.005f;
				float yOff = height * 0.005f;
				
				if (viewportAspect < 1)
				{
						xOff = width * 0.005f;
						yOff = height * 0.005f / viewportAspect;
				}
				
				Vector2 worldPos = GetOffsetFromAnchor();
				switch ( screenAnchor )
				{
					case TextAnchor.UpperLeft:
					worldPos = worldPos + new Vector2( -xOff, yOff );
					break;
					
					case TextAnchor.UpperCenter:
					worldPos =  worldPos + new Vector2( 0, yOff );
					break;
					
					case TextAnchor.UpperRight:
					worldPos = worldPos + new Vector2( xOff, yOff );
					break;
					
					case TextAnchor.MiddleLeft:
					worldPos = worldPos + new Vector2( -xOff, 0 );
					break;
					
					case TextAnchor.MiddleRight:
					worldPos = worldPos + new Vector2( xOff, 0 );
					break;
				
					case TextAnchor.LowerLeft:
					worldPos = worldPos + new Vector2( -xOff, -yOff );
					break;
					
					case TextAnchor.LowerCenter:
					worldPos = worldPos + new Vector2( 0, -yOff );
					break;
					
					case TextAnchor.LowerRight:
					worldPos = worldPos + new Vector2( xOff, -yOff );
					break;
				}
				return worldPos;
		}
	
	/// <summary>
	/// Per-unit size of viewport-mode offsets, matching the viewport branch of GetOffsetFromAnchor.
	/// The hand-move code divides by it to recover x and y.
	/// </summary>
	private Vector2 GetViewportOffsetUnits()
	{
		float width = MUISystem.instance.guiWidth;
		float height = MUISystem.instance.guiHeight;
		if ( width <= 0 || height <= 0 )
			return Vector2.zero;
		float viewportAspect = MUISystem.instance.camera.aspect / (width / height);
		if (viewportAspect < 1)
			return new Vector2( width, height / viewportAspect );
		return new Vector2( width * viewportAspect, height );
	}

    /// <summary>
    /// Inputs seen by the last RefreshPosition; lastObjectPos is the position at the end of the
    /// previous frame, used to detect a hand move.
    /// </summary>
    float oldScreenW = 0, oldScreenH = 0;
    float oldX = 0, oldY = 0;
    Vector2 lastObjectPos = Vector2.zero;

    public virtual void Awake() {

        RefreshPosition();

        // Forcing -1 makes the first frame see a screen size change and refresh again, since
        // Screen.width is never negative.
        oldScreenW = -1f;
        oldScreenH = -1f;

        lastObjectPos = transform.position;
    }

    public virtual void Update() {
		if(!refreshInLateUpate)
		{
	      	// A set world anchor refreshes every frame, because the target or the camera can move
	      	// without any snapshot field changing.
	      	if ((oldX != x) || (oldY != y) ||
	            (oldAnchor != screenAnchor) ||
	            (worldAnchor != null) ||
	            (oldScreenW != Screen.width) || (oldScreenH != Screen.height)) {
	            RefreshPosition();
	        }
	        else if (Application.isEditor) {
	            // Only x and y are compared here, and only without a world anchor, in the editor,
	            // outside play mode.
	            if ((lastObjectPos != (Vector2)transform.position) && (worldAnchor == null) && (Application.isPlaying == false)) {
	                Vector2 worldComp = MUIScreenAnchor.GetAnchorToOffset(screenAnchor);
	
	                // Inverts RefreshPosition by subtracting the anchor point and then undoing the
	                // offset scaling. In percent mode, anchor point (-6.667, 3.75) and object at
	                // (-5.667, 3.25) give (1, -0.5), so x = 100 and y = -50.
	                Vector3 newPosition = (Vector3)(((Vector2)transform.position) - worldComp);
	
	                float xOff = (newPosition.x) * 100.0f;
	                float yOff = (newPosition.y) * 100.0f;
	                if (offsetInViewportSpace) {
	                    Vector2 units = GetViewportOffsetUnits();
	                    // A zero unit size keeps the old value instead of dividing by it.
	                    xOff = (units.x > 0) ? newPosition.x / units.x : x;
	                    yOff = (units.y > 0) ? newPosition.y / units.y : y;
	                }
	
	                x = xOff;
	                y = yOff;
	                // Refreshing at once stores the new x and y in the snapshot, so the next frame
	                // does not see them as a change.
	                RefreshPosition();
	            }
	        }
	
	        lastObjectPos = transform.position;
		}
    }
	
	
	/// <summary>
	/// Runs the same logic as Update, after every Update this frame, when refreshInLateUpate is
	/// set; the two copies must be kept in step.
	/// </summary>
	public virtual void LateUpdate() 
	{
		if(refreshInLateUpate)
		{
	      	if ((oldX != x) || (oldY != y) ||
	            (oldAnchor != screenAnchor) ||
	            (worldAnchor != null) ||
	            (oldScreenW != Screen.width) || (oldScreenH != Screen.height)) {
	            RefreshPosition();
	        }
	        else if (Application.isEditor) {
	            if ((lastObjectPos != (Vector2)transform.position) && (worldAnchor == null) && (Application.isPlaying == false)) {
	                Vector2 worldComp = MUIScreenAnchor.GetAnchorToOffset(screenAnchor);
	
	                Vector3 newPosition = (Vector3)(((Vector2)transform.position) - worldComp);
	
	                float xOff = (newPosition.x) * 100.0f;
	                float yOff = (newPosition.y) * 100.0f;
	                if (offsetInViewportSpace) {
	                    Vector2 units = GetViewportOffsetUnits();
	                    xOff = (units.x > 0) ? newPosition.x / units.x : x;
	                    yOff = (units.y > 0) ? newPosition.y / units.y : y;
	                }
	
	                x = xOff;
	                y = yOff;
	                RefreshPosition();
	            }
	        }
	
	        lastObjectPos = transform.position;
		}
	}
	
	/// <summary>
	/// Only sets fields; the transform moves at the next per-frame check. A set worldAnchor still
	/// takes precedence over this screen anchor.
	/// </summary>
	public void SetAnchor( TextAnchor a, float xOffset = 0, float yOffset = 0 )
	{
		screenAnchor = a;
		x = xOffset;
		y = yOffset;
	}
	/// <summary>
	/// screenAnchor is left as it is, and x and y add on top of the projected point.
	/// </summary>
	public void SetAnchor( GameObject a, float xOffset = 0, float yOffset = 0 )
	{
		worldAnchor = a;
		x = xOffset;
		y = yOffset;
	}

	
	/// <summary>
	/// Screen bounds shrunk inward by the pad constants, used by GetWorldAnchorToOffset for
	/// clamping. Example: with corners (-6.667, -3.75) and (6.667, 3.75), lower-left becomes
	/// (-6.167, -2.75) and upper-right becomes (6.167, 3.15), giving a 12.333 x 5.9 rect.
	/// </summary>
	public Rect GetPaddedScreenRect()
	{
        Vector2 worldSpaceBoundsLower = GetAnchorToOffset(TextAnchor.LowerLeft);

        Vector2 worldSpaceBoundsUp = GetAnchorToOffset(TextAnchor.UpperRight);

        worldSpaceBoundsLower += (Vector2.right * rightPad);
        worldSpaceBoundsLower += (Vector2.up * bottomPad);

        worldSpaceBoundsUp -= (Vector2.right * leftPad);
        worldSpaceBoundsUp -= (Vector2.up * topPad);
		
        Vector2 tempAnchor = new Vector2(worldSpaceBoundsLower.x, worldSpaceBoundsLower.y);
        Vector2 tempAnchor2 = new Vector2(worldSpaceBoundsUp.x, worldSpaceBoundsUp.y);
        return new Rect(tempAnchor.x, tempAnchor.y, tempAnchor2.x - tempAnchor.x, tempAnchor2.y - tempAnchor.y);
	}

    public Vector2 GetWorldAnchorToOffset()
    {
        if (worldAnchor == null)
            return Vector2.zero;

        if (Camera.main == null)
            return Vector2.zero;

        Rect screenRect = GetPaddedScreenRect();

        // The offset is rotated by the target's rotation, so it stays fixed relative to the object
        // as it turns.
        Vector3 targetPos = worldAnchor.transform.position + (worldAnchor.transform.rotation * worldAnchorOffset);
        Vector3 cameraScreenLocalPoint = Camera.main.WorldToScreenPoint(targetPos);

        Vector3 finalWorldPos = Util.ScreenSpaceToUI(cameraScreenLocalPoint);

        // Negative z means the target is behind Camera.main, where the projected point comes out
        // mirrored. Reflecting it through the rect centre turns it back before clamping, with the
        // last argument set to true.
        if (cameraScreenLocalPoint.z < 0.0f)
        {
            finalWorldPos.x -= screenRect.center.x;
            finalWorldPos.y -= screenRect.center.y;
            finalWorldPos = -finalWorldPos;
            finalWorldPos.x += screenRect.center.x;
            finalWorldPos.y += screenRect.center.y;
            finalWorldPos = Util.ClampRayToRect(finalWorldPos, screenRect, true);
        }
        else
        {
            finalWorldPos = Util.ClampRayToRect(finalWorldPos, screenRect, false);
        }
        return finalWorldPos;
    }
	
	/// <summary>
	/// Draws the screen corners in cyan and the padded bounds in blue at z = 1. The blue insets use
	/// the same values as the pad constants.
	/// </summary>
	public void OnDrawGizmos()
	{
		if (!debug)
			return;

        Vector3 upperLeft = GetAnchorToOffset(TextAnchor.UpperLeft);
        upperLeft.z = 1f;

        Vector3 upperRight = GetAnchorToOffset(TextAnchor.UpperRight);
        upperRight.z = 1f;

        Vector3 lowerLeft = GetAnchorToOffset(TextAnchor.LowerLeft);
        lowerLeft.z = 1f;

        Vector3 lowerRight = GetAnchorToOffset(TextAnchor.LowerRight);
        lowerRight.z = 1f;

		Gizmos.color = Color.cyan;
        Gizmos.DrawLine(upperLeft, upperRight);
        Gizmos.DrawLine(upperRight, lowerRight);
        Gizmos.DrawLine(lowerRight, lowerLeft);
        Gizmos.DrawLine(lowerLeft, upperLeft);

        lowerLeft += Vector3.right * 0.5f;
        lowerLeft += Vector3.up * 1f;
        lowerRight -= Vector3.right * 0.5f;
        lowerRight += Vector3.up * 1f;
        upperRight -= Vector3.right * 0.5f;
        upperRight -= Vector3.up * topPad;
        upperLeft += Vector3.right * 0.5f;
        upperLeft -= Vector3.up * topPad;
		
		Gizmos.color = Color.blue;
        Gizmos.DrawLine(upperLeft, upperRight);
        Gizmos.DrawLine(upperRight, lowerRight);
        Gizmos.DrawLine(lowerRight, lowerLeft);
        Gizmos.DrawLine(lowerLeft, upperLeft);
	}

}
