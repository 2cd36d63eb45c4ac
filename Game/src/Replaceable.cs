/*
 * Base for UI pieces that content is swapped into by key. Replace receives a key and a value,
 * Start sets the render layer and finds the sprite bounds, and AnchorChanged keeps the collider
 * centred on the anchor offset.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class Replaceable : MonoBehaviour
{
	public string replacementKey = string.Empty;
	public bool isInWorld;
	public TextAnchor anchorFrom = TextAnchor.MiddleCenter;
	private TextAnchor oldAnchorFrom = TextAnchor.MiddleCenter;
	public object customData;
	internal MUISpriteBounds spriteBounds;

	public void SetSpriteBounds(MUISpriteBounds bounds)
	{
		spriteBounds = bounds;
	}

	public void SetCustomData(object customDataIn)
	{
		customData = customDataIn;
	}

	public virtual void Replace(string keyIn, object replacement)
	{
		string toggleReplacementKey = replacementKey +"_toggle";
		// Only the key replacementKey plus "_toggle" with a bool value is handled here, and it
		// shows or hides the object.
		if (string.Equals(toggleReplacementKey, keyIn) && replacement != null && replacement.GetType() == typeof(bool))
		{
			gameObject.SetActive((bool)replacement);
		}
	}

	public virtual void Start()
	{
		if(!isInWorld)
		{
			//move to HUD layer so it renders on top of everything
			gameObject.layer = LayerMask.NameToLayer("Hud");
		}
		
		spriteBounds = GetComponent<MUISpriteBounds>();
	}

	public virtual bool AnchorChanged()
	{
		// Reports a change since the previous call and records the new anchor, so a second call
		// with no change in between returns false.
		bool result = anchorFrom != oldAnchorFrom;
		oldAnchorFrom = anchorFrom;

		if(result)
		{
			if (spriteBounds != null && spriteBounds.boxCollider != null)
				spriteBounds.boxCollider.center = GetAnchorFromOffset();
		}
		return result;
	}

	public virtual Vector2 GetAnchorFromOffset()
	{
		return Vector2.zero;
	}
}
