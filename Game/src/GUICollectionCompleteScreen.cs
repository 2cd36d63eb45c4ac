/*
 * Shows a completed collection's bonus name and description and a button to collect it. SetReward,
 * called before the screen opens, grants the xp purchase bonus, records the collection bonus,
 * saves, and flags the next opening to animate. That state is static, so every instance shares it.
 * Collecting just leaves the screen, and the share button is hidden at start.
 */
using UnityEngine;
using System.Collections;

public class GUICollectionCompleteScreen : GUIScreenBase {

	#region Public Interface

	public MUIButton button_collectReward;

	public MUIButton button_share;

	public BitmapTextRenderer text_xp;

	#endregion Public Interface

	#region Private Interface

	static bool animate; 
	
	static CollectionBonus collectionBonus = CollectionBonus.None;
	static int collectionBonusLevel;
	
	#endregion Private Interface

	#region Internal Interface

	#endregion Internal Interface

	#region Unity

	public static GUICollectionCompleteScreen instance
	{
		get { return DisabledSingleton<GUICollectionCompleteScreen>.instance; }
	}
	// Use this for initialization
	protected void Start () {
		button_share.SetClickCallback(ShareClicked);
		button_share.gameObject.SetActive(false);

		button_collectReward.SetClickCallback(CollectReward);
	}

	void ShareClicked(MUIElement elem)
	{
	}

	void CollectReward(MUIElement elem)
	{
		GUIManager.BackButtonClicked();
	}
	#endregion

	#region Public Interface
	public void SetReward(CollectionBonus bonus, int level)
	{
		collectionBonusLevel = level;
		collectionBonus = bonus;
		animate = true;

		RPGManager.xp += RPGManager.GetXPPurchaseBonusValue();

		RPGManager.SetCollectionBonus(collectionBonus, collectionBonusLevel);
		SaveDataInterface.Save();
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			string description = RPGManager.GetCollectionBonusDescription(collectionBonus, collectionBonusLevel);
			string name = RPGManager.GetCollectionBonusName(collectionBonus, collectionBonusLevel);

			text_xp.SetText(name + ": " + description);

			// StartCoroutine runs Animate up to its first yield at once. The button hidden here is
			// therefore shown again within this same call, and animate is cleared.
			if (animate)
			{
				animate = true;
				button_collectReward.gameObject.SetActive(false);

				StartCoroutine(Animate());
			}
			else
			{
				button_collectReward.gameObject.SetActive(true);
			}

			Analytics.Screen("Collection Complete");
		}
		else
		{
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	IEnumerator Animate()
	{
		SoundManager.PlayOneShot("Collection_Complete");

		SaveDataInterface.Save();

		button_collectReward.gameObject.SetActive(true);
		animate = false;

		yield return 0;
	}
	#endregion Public Interface

}
