/*
 * Keeps a BoxCollider sized to a BitmapTextRenderer's text so the text can be hit by raycasts.
 * Start finds both components and hides the collider in the inspector, Update resizes the box from
 * the font metrics, and OnDestroy makes the collider visible again.
 */
using UnityEngine;
	
[RequireComponent(typeof(BitmapTextRenderer))]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class MUITextBounds : MonoBehaviour
{
	[HideInInspector]
	public BitmapTextRenderer	muitext = null;
	
	[HideInInspector]
	public BoxCollider			boxCollider = null;
	
	public float	colliderScaleX = 1.05f;     // "1" tended to be too small, some characters get clipped
	public float	colliderScaleY = 2f;       // height by percent

	public void		Start()
	{
		if(muitext == null)
		{
			muitext = GetComponent(typeof(BitmapTextRenderer)) as BitmapTextRenderer;
			if(muitext == null)
			{
				GeneratedPlugin.DebugLogError("There should be a BitmapTextRenderer!");
			}
		}
		if(boxCollider == null)
		{
			boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
			if(boxCollider == null)
			{
				GeneratedPlugin.DebugLogError("There should be a BoxCollider!");
			}
		}

        boxCollider.hideFlags = HideFlags.HideInInspector;

        boxCollider.enabled = true;
	}

    Vector3   oldCenter = Vector3.zero;
    Vector3   oldSize = Vector3.zero;
	public void		Update()
	{
		if (muitext == null)
		{
			return;
		}

		if (!string.IsNullOrEmpty(muitext.fontStyle))
		{
			BitmapFont	font = BitmapFonts.instance.GetFont(muitext.fontStyle);

			if (font != null)
			{
                // Height is one font line scaled by worldScale.y / fontSize and colliderScaleY.
                // For example, worldScale.y 0.32, fontSize 32, scale 2 and lineSpacing 40 give 40
                // × 0.02 = 0.8. Width is maxWidth × colliderScaleX, with zero depth.
                float       scaleToUse = muitext.worldScale.y / font.fontSize * colliderScaleY;
                float       hgt = font.lineSpacing * scaleToUse;

                Vector3 center = (Vector3)muitext.GetPreviewBounds().center;
                Vector3 size  = new Vector3(muitext.maxWidth * colliderScaleX, hgt, 0);
                // The collider is written only when its center or size actually changed.
                if (size != oldSize || center != oldCenter)
				{
                    boxCollider.center = center;
                    boxCollider.size = size;

                    oldCenter = center;
                    oldSize = size;
				}
			}
		}
    }

    public void    OnDestroy()
    {
        if (boxCollider != null)
        {
            boxCollider.hideFlags = HideFlags.None;
        }
    }
}
