/*
 * Deck shop category screen: on enable it sets the skater's shell line and deck shop animation
 * flag, then logs the screen to analytics.
 */
using System;
using UnityEngine;

[SerializeField]
public class GUIDeckShopCategoryScreen : GUIScreenBase
{
	public MUIList list;

	public static GUIDeckShopCategoryScreen instance
	{
		get { return DisabledSingleton<GUIDeckShopCategoryScreen>.instance; }
	}

	protected void Start()
	{
		return;
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			// Skater lecture
			GameManager.instance.SetupShellLine(248014140);

			if (GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_DeckShop = true;
			}

			Analytics.Screen("Deck Shop - Category Screen");
		}
		else
		{
			// Exit gamestate
		}
	}

	/// <summary>
	/// Returns -1 when the list or its bounds object is missing. Otherwise it returns the object's
	/// index among the bounds objects.
	/// </summary>
	public int GetCategoryPage(Transform t)
	{
		if (this.list == null || this.list.boundsObject == null)
			return -1;

		return this.list.boundsObject.boundsObjects.IndexOf(t.gameObject);
	}
}
