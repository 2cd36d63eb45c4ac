/*
 * Shows the buy-or-upgrade screen for one character, which is chosen by setting characterEntry
 * before the screen is enabled. OnScreenEnabled picks purchase or upgrade handlers by ownership,
 * shows the costs for the current level and previews the stat gains of the next level. A purchase
 * passes through a confirm dialog and InventoryManager, then updates stats, save counters and
 * analytics, and ends by offering to equip the character. An upgrade takes currency directly and
 * raises the character level. It then starts a coroutine that flies the stat icons to the
 * persistent stats panel, plays flares and leaves the screen. The flag cancelStatPurchaseAnimation
 * lets back and disable drain those coroutines at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GUICharacterPurchaseScreen : GUIScreenBase {

	#region Public Interface

	public MUIButton button_cash;
	public MUIButton button_gold;
	public MUIButton button_back;

	public BitmapTextRenderer text_cash;
	public BitmapTextRenderer text_gold;

	public BitmapTextRenderer text_unlock;

	public MUIImage image_stat_up;
	public MUITextureAsset image_stat_down_texture;
	public MUITextureAsset image_stat_tap_texture;
	public MUITextureAsset image_stat_hold_texture;
	public MUIImage image_stat_one;
	public MUIImage image_stat_two;

	public BitmapTextRenderer text_stat_one;
	public BitmapTextRenderer text_stat_two;

	/// <summary>
	/// These hold the stat shown in each preview slot. statTwoType keeps its last value when
	/// hasStatTwo is false, so the second slot is hidden through alpha rather than cleared.
	/// </summary>
	RPGStatType statOneType;
	RPGStatType statTwoType = RPGStatType.Down;
	bool hasStatTwo;
	#endregion Public Interface

	#region Private Interface

	public MUIImage image_character;

	/// <summary>
	/// DoStatFlyAnim and DoFlareAnim set these while they run, and PurchaseStatIncreaseAnim polls
	/// them. Each is one flag shared by several coroutines, so whichever coroutine ends first
	/// clears it.
	/// </summary>
	bool flyAnimsArePlaying;
	bool flareAnimsArePlaying;

	/// <summary>
	/// Raised only while CancelStatPurchaseAnimation runs. Every animation loop checks it after
	/// each yield and stops stepping.
	/// </summary>
	bool cancelStatPurchaseAnimation;
	#endregion Private Interface

	#region Internal Interface
	//keep this out of the inspector so we dont fill it out in the prefab
	internal CharacterEntry characterEntry;

	/// <summary>
	/// Blocks a second upgrade click while one is in progress. It is reset only when the screen is
	/// enabled again.
	/// </summary>
	bool doingUpgrade;

	/// <summary>
	/// Holds the enumerator of the running PurchaseStatIncreaseAnim, so CancelStatPurchaseAnimation
	/// can step it to its end.
	/// </summary>
	IEnumerator _statPurchaseAnimCoroutine;
	#endregion Internal Interface

	#region Unity

	public static GUICharacterPurchaseScreen instance
	{
		get { return DisabledSingleton<GUICharacterPurchaseScreen>.instance; }
	}

	protected void Start() {
		button_back.SetClickCallback(delegate(MUIElement elem) {
			GUIManager.BackButtonClicked();
		});
	}

	/// <summary>
	/// Enabling rebuilds everything from characterEntry, which must already be set. Disabling
	/// switches off every stat flare in the persistent screen, so none stay lit after an animation
	/// is cut short.
	/// </summary>
	public override void OnScreenEnabled(bool on)
	{
		GUIPersistentScreen.instance.screen_stats.SetActive(on);
		if (on)
		{
			doingUpgrade = false;

			GameManager.instance.SetupShellLine(565410000);

			if (GameManager.skaterAnimationController != null)
			{ GameManager.skaterAnimationController.Shell_Purchase_Character = true; }

			button_gold.gameObject.SetActive(true);

			// A skater not owned yet is bought; an owned one is upgraded.
			bool isOwned = characterEntry.IsOwned();
			// The explicit MUICallback gives the conditional a delegate type, and the method group
			// on the other side converts to it.
			button_cash.SetClickCallback(isOwned ? new MUICallback(UpgradeCashClicked) : CashClicked);
			button_gold.SetClickCallback(isOwned ? new MUICallback(UpgradeGoldClicked) : GoldClicked);

			int charLevel = RPGManager.GetCharacterLevel(characterEntry.id);
			// The cash button needs a player level of charLevel times the tuning multiplier. With
			// charLevel 3 and a multiplier of 5, player level 15 shows the cash button; level 14
			// hides it and shows text_unlock instead. Gold is always offered.
			int playerLevelNeeded = charLevel * GameManager.tuningData.Character_LevelBaseCurrencyUnlockMulti;

			button_cash.gameObject.SetActive(RPGManager.level >= playerLevelNeeded);
			text_unlock.gameObject.SetActive(RPGManager.level < playerLevelNeeded);

			// Costs come from the entry at index charLevel-1, so level 1 reads index 0.
			text_cash.SetText("<#A0EBF7>}" + characterEntry.levelProgression[charLevel-1].cost_cash.ToString("N0") + "<#>");
			text_gold.SetText("<#F0CC22>{" + characterEntry.levelProgression[charLevel-1].cost_gold.ToString("N0") + "<#>");

			text_unlock.SetText(Util.GetLocalizedString(Util.ReferenceToUint("char_upgrade_player_level_needed"), playerLevelNeeded.ToString()));

			// Fly animations leave the images and texts transparent and the images possibly
			// rotated, so alpha and rotation are restored before the new preview is filled in.
			text_stat_one.color.a = 1;
			text_stat_two.color.a = 1;
			image_stat_one.color.a = 1;
			image_stat_two.color.a = 1;
			image_stat_one.transform.rotation = Quaternion.identity;
			image_stat_two.transform.rotation = Quaternion.identity;

			bool found = false;
			// The preview shows the gains of the entry whose level is charLevel+1, which is the
			// next upgrade. Only the first matching entry is used.
			for (int i = 0; i < characterEntry.levelProgression.Length; i++)
			{
				if (characterEntry.levelProgression[i].level == charLevel + 1)
				{
					// find the stat(s) that increased and use those images + values
					float[] stats = new float[4];
					stats[0] = characterEntry.levelProgression[i].stat_up;
					stats[1] = characterEntry.levelProgression[i].stat_down;
					stats[2] = characterEntry.levelProgression[i].stat_hold;
					stats[3] = characterEntry.levelProgression[i].stat_tap;

					bool setOne = false;
					hasStatTwo = false;
					text_stat_two.SetText("");

					// Stats are scanned in the order up, down, hold, tap, and the index is cast
					// straight to RPGStatType, so this order must line up with the enum's values.
					// The first positive stat fills slot one, and each later positive stat
					// overwrites slot two. With up, hold and tap all positive, slot two ends on
					// tap.
					for (int j = 0; j < stats.Length; j++)
					{
						if (stats[j] > 0)
						{
							if (!setOne)
							{
								text_stat_one.SetText("+ " + stats[j].ToString());
								statOneType = (RPGStatType)j;
								setOne = true;
							}
							else
							{
								text_stat_two.SetText("+ " + stats[j].ToString());
								statTwoType = (RPGStatType)j;
								hasStatTwo = true;
							}
						}
					}

					image_stat_two.color.a = hasStatTwo ? 1 : 0;

					// Up has no texture of its own here. It reuses the down texture and copies the
					// rotation of image_stat_up; the other types stay unrotated because rotation
					// was reset above.
					switch (statOneType)
					{
						case RPGStatType.Up:
							image_stat_one.textureAsset = image_stat_down_texture;
							image_stat_one.transform.rotation = image_stat_up.transform.rotation;
							break;
						case RPGStatType.Down:
							image_stat_one.textureAsset = image_stat_down_texture;
							break;
						case RPGStatType.Hold:
							image_stat_one.textureAsset = image_stat_hold_texture;
							break;
						case RPGStatType.Tap:
							image_stat_one.textureAsset = image_stat_tap_texture;
							break;
						default:
							break;
					}

					switch (statTwoType)
					{
						case RPGStatType.Up:
							image_stat_two.textureAsset = image_stat_down_texture;
							image_stat_two.transform.rotation = image_stat_up.transform.rotation;
							break;
						case RPGStatType.Down:
							image_stat_two.textureAsset = image_stat_down_texture;
							break;
						case RPGStatType.Hold:
							image_stat_two.textureAsset = image_stat_hold_texture;
							break;
						case RPGStatType.Tap:
							image_stat_two.textureAsset = image_stat_tap_texture;
							break;
						default:
							break;
					}

					found = true;
					break;
				}
			}

			if (!found)
			{
			}

			image_character.SetImageTexture( AssetManager.GetAsset<MUITextureAsset>(characterEntry.icon) );

			Analytics.Screen("Purchase Character");
		}
		else
		{
			foreach(GameObject flare in GUIPersistentScreen.instance.flares_stat_tap)
			{ flare.SetActive(false); }
			foreach(GameObject flare in GUIPersistentScreen.instance.flares_stat_hold)
			{ flare.SetActive(false); }
			foreach(GameObject flare in GUIPersistentScreen.instance.flares_stat_up)
			{ flare.SetActive(false); }
			foreach(GameObject flare in GUIPersistentScreen.instance.flares_stat_down)
			{ flare.SetActive(false); }
		}
	}

	/// <summary>
	/// When switching tabs, we have to make sure this coroutine stops running
	/// </summary>
	private void CancelStatPurchaseAnimation()
	{
		// With the flag up, each MoveNext resumes the stored coroutine past its current yield. The
		// coroutine then drains its child animations, which restore the moved icons and switch off
		// the flares, and stops without calling BackButtonClicked. The flag is lowered afterwards
		// so later animations can run.
		cancelStatPurchaseAnimation = true;
		if(_statPurchaseAnimCoroutine != null)
		{
			while(_statPurchaseAnimCoroutine.MoveNext());
			_statPurchaseAnimCoroutine = null;
		}
		cancelStatPurchaseAnimation = false;
	}


	public override bool HandleBackButtonClick()
	{
		// Cancels first, so the animation cannot call BackButtonClicked again after this back
		// press.
		CancelStatPurchaseAnimation ();
		return base.HandleBackButtonClick ();
	}

	public override void OnDisable()
	{
		CancelStatPurchaseAnimation();
	}

	/// <summary>
	/// Moves the parent of the given image toward the matching label in the persistent stats panel,
	/// shifted left by a per-stat offset, while shrinking it to 90% and fading the image and its
	/// text. Each frame lerps from the current position by a growing t (0.5 per second), so it
	/// closes in faster than linearly; alpha reaches 0 at t = 0.5, about one second in. It ends
	/// within 0.01 in x and y, when t passes 1, or on cancel, and then restores position and scale.
	/// Alpha stays 0 until OnScreenEnabled resets it.
	/// </summary>
	private IEnumerator DoStatFlyAnim(MUIImage activeStatImage, RPGStatType activeStatType)
	{
		flyAnimsArePlaying = true;

		Transform activeStatImageTransform = activeStatImage.transform.parent;
		Transform targetStatImage = null;
		float targetStatImageOffset = 0;

		BitmapTextRenderer activeTextStat = (activeStatImage == image_stat_one) ? text_stat_one : text_stat_two;

		switch(activeStatType)
		{
			case RPGStatType.Up:
				targetStatImage = GUIPersistentScreen.instance.text_stat_up.transform;
				targetStatImageOffset = .35f;
				break;
			case RPGStatType.Down:
				targetStatImage = GUIPersistentScreen.instance.text_stat_down.transform;
				targetStatImageOffset = .35f;
				break;
			case RPGStatType.Tap:
				targetStatImage = GUIPersistentScreen.instance.text_stat_tap.transform;
				targetStatImageOffset = .425f;
				break;
			case RPGStatType.Hold:
				targetStatImage = GUIPersistentScreen.instance.text_stat_hold.transform;
				targetStatImageOffset = .375f;
				break;
			default:
				break;
		}

		Vector3 imageStartPos = activeStatImageTransform.position;
		Vector3 imageStartScale = activeStatImageTransform.localScale;

		Vector3 targetPos = new Vector3(targetStatImage.position.x - targetStatImageOffset, targetStatImage.position.y, targetStatImage.position.z);
		Vector3 targetImageScale = new Vector3(activeStatImageTransform.localScale.x * .9f, activeStatImageTransform.localScale.y * .9f, activeStatImageTransform.localScale.z);

		float inverseTime = .5f;
		float t = 0;

		while(t <= 1)
		{
			t += Time.deltaTime * inverseTime;

			activeStatImageTransform.position = Vector3.Lerp(activeStatImageTransform.position, targetPos, t);
			activeStatImageTransform.localScale = Vector3.Lerp(activeStatImageTransform.localScale, targetImageScale, t);

			activeStatImage.color.a = Mathf.Lerp(1, 0, t * 2);
			activeTextStat.color.a = Mathf.Lerp(1, 0, t * 2);

			if(Mathf.Abs(activeStatImageTransform.position.x - targetPos.x) < .01f)
			{
				if(Mathf.Abs(activeStatImageTransform.position.y - targetPos.y) < .01f)
				{
					activeStatImage.color.a = 0;
					activeTextStat.color.a = 0;
					break;
				}
			}
			yield return null;
			if(cancelStatPurchaseAnimation) { break; }
		}

		activeStatImageTransform.position = imageStartPos;
		activeStatImageTransform.localScale = imageStartScale;

		flyAnimsArePlaying = false;
	}

	/// <summary>
	/// Turns on every child of flareParent, waits for its Animation component if it has one, then
	/// turns the children off again. Without an Animation the children go on and off in the same
	/// step.
	/// </summary>
	private IEnumerator DoFlareAnim(Transform flareParent)
	{

		flareAnimsArePlaying = true;

		foreach(Transform t in flareParent)
		{
			t.gameObject.SetActive(true);
		}

		if(flareParent.GetComponent<Animation>() != null)
		{
			flareParent.GetComponent<Animation>().Play();

			while (flareParent.GetComponent<Animation>().isPlaying)
			{
				yield return null;
				if(cancelStatPurchaseAnimation) { break; }
			}
		}

		foreach(Transform t in flareParent)
		{
			t.gameObject.SetActive(false);
		}

		flareAnimsArePlaying = false;
	}

	/// <summary>
	/// Runs after an upgrade. It starts one or two fly coroutines and waits until their flag
	/// clears. It then starts a flare on each panel label whose stat rose, waits again and finally
	/// leaves the screen. On cancel it steps its children to their end and stops before leaving.
	/// </summary>
	private IEnumerator PurchaseStatIncreaseAnim(MUIElement elem)
	{
		int charLevel = RPGManager.GetCharacterLevel(characterEntry.id);

		Debug.Log("********* charlevel = " + charLevel + ", levelprogression.length =" + characterEntry.levelProgression.Length);

		IEnumerator statFly1 = DoStatFlyAnim(image_stat_one, statOneType);
		StartCoroutine(statFly1);

		IEnumerator statFly2 = hasStatTwo ? DoStatFlyAnim(image_stat_two, statTwoType) : null;
		if (statFly2 != null) { StartCoroutine(statFly2); }

		while (flyAnimsArePlaying)
		{
			yield return null;

			if(cancelStatPurchaseAnimation)
			{
				while(statFly1.MoveNext());

				while(statFly2 != null && statFly2.MoveNext());

				yield break;
			}
		}

		if (!cancelStatPurchaseAnimation)
		{
			IEnumerator statFlare1 = null;
			IEnumerator statFlare2 = null;
			IEnumerator statFlare3 = null;
			IEnumerator statFlare4 = null;

			// charLevel is already the new level set by UpgradeCharacter. An upgrade from level 3
			// to 4 therefore reads index 2, the same entry OnScreenEnabled priced at charLevel-1.
			if (characterEntry.levelProgression[charLevel - 2].stat_up > 0)
			{
				Transform t1 = GUIPersistentScreen.instance.text_stat_up.transform;
				statFlare1 = DoFlareAnim(t1);
				StartCoroutine(statFlare1);
			}
			if (characterEntry.levelProgression[charLevel - 2].stat_down > 0)
			{
				Transform t2 = GUIPersistentScreen.instance.text_stat_down.transform;
				statFlare2 = DoFlareAnim(t2);
				StartCoroutine(statFlare2);
			}
			if (characterEntry.levelProgression[charLevel - 2].stat_tap > 0)
			{
				Transform t3 = GUIPersistentScreen.instance.text_stat_tap.transform;
				statFlare3 = DoFlareAnim(t3);
				StartCoroutine(statFlare3);
			}
			if (characterEntry.levelProgression[charLevel - 2].stat_hold > 0)
			{
				Transform t4 = GUIPersistentScreen.instance.text_stat_hold.transform;
				statFlare4 = DoFlareAnim(t4);
				StartCoroutine(statFlare4);
			}

			while (flareAnimsArePlaying)
			{
				yield return null;
				if(cancelStatPurchaseAnimation)
				{
					while(statFlare1 != null && statFlare1.MoveNext());
					
					while(statFlare2 != null && statFlare2.MoveNext());
					
					while(statFlare3 != null && statFlare3.MoveNext());
					
					while(statFlare4 != null && statFlare4.MoveNext());

					yield break;
				}
			}
		}

		if (!cancelStatPurchaseAnimation)
		{
			GUIManager.BackButtonClicked();
		}
	}

	void CashClicked(MUIElement elem)
	{
		// Only the balance is checked here. The currency is taken in DoCashPurchase after the
		// player confirms, and GoldClicked mirrors this with premium currency.
		if(InventoryManager.instance.baseCurrency >= characterEntry.baseCurrencyCost)
		{
			 DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(Util.ReferenceToUint("dlg_buy_character"), "<#A0EBF7>}" + characterEntry.baseCurrencyCost.ToString("N0") + "<#>"),
			 											Util.GetLocalizedString(Util.ReferenceToUint("yes")), DoCashPurchase, Util.GetLocalizedString(Util.ReferenceToUint("no")), null, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_cancel")));
		}
		else
		{
			DoNotEnoughCashDialog();
		}
	}

	void GoldClicked(MUIElement elem)
	{
		if(InventoryManager.instance.premiumCurrency >= characterEntry.premiumCurrencyCost)
		{
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(Util.ReferenceToUint("dlg_buy_character"), "<#F0CC22>{" + characterEntry.premiumCurrencyCost.ToString("N0") + "<#>"),
			 											Util.GetLocalizedString(Util.ReferenceToUint("yes")), DoGoldPurchase, Util.GetLocalizedString(Util.ReferenceToUint("no")), null, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_cancel")));
		}
		else
		{
			DoNotEnoughGoldDialog();
		}
	}

	void DoNotEnoughCashDialog()
	{
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(Util.ReferenceToUint("dlg_need_more_cash")),
		 											Util.GetLocalizedString(Util.ReferenceToUint("dlg_get_more_cash_btn")), GetCash, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_no_thanks")), null, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_cancel")));
	}

	void DoNotEnoughGoldDialog()
	{
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(Util.ReferenceToUint("dlg_need_more_gold")),
		 											Util.GetLocalizedString(Util.ReferenceToUint("dlg_get_more_gold_btn")), GetGold, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_nah")), null, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_cancel")));
	}

	void DoSelectCharacterDialog()
	{
		// Select equips the character; the No button leaves the screen through GoBack.
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(Util.ReferenceToUint("dlg_do_use_character")),
		 											Util.GetLocalizedString(Util.ReferenceToUint("select")), SelectCharacter, Util.GetLocalizedString(Util.ReferenceToUint("no")), GoBack, Util.GetLocalizedString(Util.ReferenceToUint("dlg_button_later")));
	}

	void SelectCharacter(MUIElement elem)
	{
		// Equips the character, makes it active and respawns the skater so the shell shows it. It
		// then saves and leaves.
		SoundManager.PlayOneShot("Character_Equip");

		EquipmentManager.instance.SetSlot( Util.ReferenceToUint("character"), characterEntry.item);
		GameManager.activeCharacter = characterEntry;
		GameManager.instance.SpawnSkater();

		SaveDataInterface.Save();
		GoBack(elem);
	}

	void GoBack(MUIElement elem)
	{
		GUIManager.BackButtonClicked();
	}

	void DoCashPurchase(MUIElement elem)
	{
		// Does nothing if the character is already in the inventory. AttemptPurchase checks and
		// charges, and on failure the not-enough dialog appears again. On success it counts the
		// character in the Total_CharactersOwned save value, reports analytics, checks the
		// all-owned challenge, adds the character's base stats and xp, and offers to equip it.
		// DoGoldPurchase is the same with premium currency.
		int itemCount = InventoryManager.instance.GetItemCount(characterEntry.item.id);
		if(itemCount == 0)
		{
			if(!InventoryManager.instance.AttemptPurchase(characterEntry.baseCurrencyCost, 0, characterEntry.item.id))
			{
				DoNotEnoughCashDialog();
				return;
			}
			else
			{
				int total = (int)SaveDataInterface.Get("Total_CharactersOwned") + 1;
				SaveDataInterface.Set("Total_CharactersOwned", total);
				GameManager.instance.UpdateStats();

				string paramStr = characterEntry.displayName + " (C" + characterEntry.baseCurrencyCost + ")";
				AnalyticsManager.GlobalEvent( "ItemPurchase.Character", paramStr );
				AnalyticsManager.SessionEvent("ItemPurchase.Character", paramStr);
				Analytics.FuseEvent("Item Purchase", "Character", characterEntry.displayName, "(C" + characterEntry.baseCurrencyCost + ")", 1);
				AnalyticsManager.FuseParameter("ItemPurchase.Character", paramStr);

				CheckForAllOwnedChallenge();


				SoundManager.PlayOneShot("Tally_Cash_02");

				RPGManager.AddStat(RPGStatType.Up, characterEntry.stat_up);
				RPGManager.AddStat(RPGStatType.Down, characterEntry.stat_down);
				RPGManager.AddStat(RPGStatType.Tap, characterEntry.stat_tap);
				RPGManager.AddStat(RPGStatType.Hold, characterEntry.stat_hold);
				RPGManager.xp += characterEntry.xp;

				DoSelectCharacterDialog();
			}
		}
	}

	void DoGoldPurchase(MUIElement elem)
	{
		int itemCount = InventoryManager.instance.GetItemCount(characterEntry.item.id);
		if(itemCount == 0)
		{
			if(!InventoryManager.instance.AttemptPurchase(0, characterEntry.premiumCurrencyCost, characterEntry.item.id))
			{
				DoNotEnoughGoldDialog();
				return;
			}
			else
			{
				int total = (int)SaveDataInterface.Get("Total_CharactersOwned") + 1;
				SaveDataInterface.Set("Total_CharactersOwned", total);
				GameManager.instance.UpdateStats();

				string paramStr = characterEntry.displayName + " (G" + characterEntry.premiumCurrencyCost + ")";
				AnalyticsManager.GlobalEvent( "ItemPurchase.Character", paramStr );
				AnalyticsManager.SessionEvent("ItemPurchase.Character", paramStr);
				Analytics.FuseEvent("Item Purchase", "Character", characterEntry.displayName, "(G" + characterEntry.premiumCurrencyCost + ")", 1);
				AnalyticsManager.FuseParameter("ItemPurchase.Character", paramStr);

				CheckForAllOwnedChallenge();

				SoundManager.PlayOneShot("Tally_Cash_02");

				RPGManager.AddStat(RPGStatType.Up, characterEntry.stat_up);
				RPGManager.AddStat(RPGStatType.Down, characterEntry.stat_down);
				RPGManager.AddStat(RPGStatType.Tap, characterEntry.stat_tap);
				RPGManager.AddStat(RPGStatType.Hold, characterEntry.stat_hold);
				RPGManager.xp += characterEntry.xp;

				DoSelectCharacterDialog();
			}
		}
	}

	void CheckForAllOwnedChallenge()
	{
		// Scores the owned-all-characters challenge when every character referenced by every
		// CharacterPurchaseEntry is in the inventory. Ids of 0 or below are skipped, and the first
		// unowned character stops both loops. An empty dictionary counts as all owned.
		Dictionary<int, ManagedEntry> charPurchaseDict = JsonManager.ManagedEntriesDictionary[typeof(CharacterPurchaseEntry)];
		
		bool allOwned = true;
		foreach(KeyValuePair<int, ManagedEntry> kvp in charPurchaseDict)
		{
			CharacterPurchaseEntry charPurchase = kvp.Value as CharacterPurchaseEntry;
			if(charPurchase != null)
			{
				for(int charIter=0; charIter < charPurchase.charactererEntries.Length; ++charIter)				
				{
					int id = charPurchase.charactererEntries[charIter].id;
					if(id > 0)
					{
						CharacterEntry charEntry = JsonManager.GetItem<CharacterEntry>(id);
						int count = InventoryManager.instance.GetItemCount(charEntry.item.id);
						if(count <= 0)
						{
							allOwned = false;
							break;
						}
					}
				}

				if(!allOwned)
				{
					break;
				}
			}
		}

		if(allOwned)
		{
			ChallengeManager.instance.SetScore(Util.ReferenceToUint("chlg_list_character_owned"), 1);
		}
	}


	void GetGold(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUIGoldStoreScreen.instance, true, true);
	}

	void GetCash(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUICashStoreScreen.instance, true, true);
	}

	void UpgradeGoldClicked (MUIElement elem)
	{
		// Ignored while an upgrade is running. The price is the current level's cost_gold at index
		// level-1. It is subtracted directly from premiumCurrency, not through AttemptPurchase,
		// and then the level goes up by one.
		if (doingUpgrade)
			return;

		int currentCharLevel = RPGManager.GetCharacterLevel(characterEntry.id);
		int goldNeeded = characterEntry.levelProgression[currentCharLevel - 1].cost_gold;
		if (InventoryManager.instance.premiumCurrency < goldNeeded)
		{
			DoNotEnoughGoldDialog();
		}
		else
		{
			doingUpgrade = true;
			InventoryManager.instance.premiumCurrency -= goldNeeded;
			this.UpgradeCharacter(currentCharLevel + 1);
			Analytics.Event("Upgrade Character with Gold Clicked");
		}
	}

	void UpgradeCashClicked (MUIElement elem)
	{
		// Cash version of UpgradeGoldClicked, using cost_cash and baseCurrency.
		if (doingUpgrade)
			return;
		
		int currentCharLevel = RPGManager.GetCharacterLevel(characterEntry.id);
		int cashNeeded = characterEntry.levelProgression[currentCharLevel - 1].cost_cash;
		if (InventoryManager.instance.baseCurrency < cashNeeded)
		{
			DoNotEnoughCashDialog();
		}
		else
		{
			doingUpgrade = true;
			InventoryManager.instance.baseCurrency -= cashNeeded;
			this.UpgradeCharacter(currentCharLevel + 1);
			Analytics.Event("Upgrade Character with Cash Clicked");
		}
	}

	void UpgradeCharacter(int newLevel)
	{
		// Stores the new level and adds the stats of every progression entry with that level. It
		// saves before the animation starts, so the upgrade is kept even if the animation is
		// cancelled. The coroutine's enumerator is kept for cancelling.
		RPGManager.SetCharacterLevel(characterEntry.id, newLevel);

		for (int i = 0; i < characterEntry.levelProgression.Length; i++)
		{
			if (characterEntry.levelProgression[i].level == newLevel)
			{
				RPGManager.AddStat(RPGStatType.Up, characterEntry.levelProgression[i].stat_up);
				RPGManager.AddStat(RPGStatType.Down, characterEntry.levelProgression[i].stat_down);
				RPGManager.AddStat(RPGStatType.Tap, characterEntry.levelProgression[i].stat_tap);
				RPGManager.AddStat(RPGStatType.Hold, characterEntry.levelProgression[i].stat_hold);
			}
		}

		SaveDataInterface.Save();
		StartCoroutine(_statPurchaseAnimCoroutine = PurchaseStatIncreaseAnim(null));
	}

	void RefreshInterface()
	{
	}
	#endregion
}
