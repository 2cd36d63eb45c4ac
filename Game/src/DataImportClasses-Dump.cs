/*
 * Declares serializable import records, mostly pairs of an entry class and a wrapper that only
 * holds an array of those entries. The ListEntryData subclasses also act as list rows.
 * CreateIfValid takes a pooled copy of a named prefab, and Refresh fills it by passing a
 * dictionary of named replacements to Util.DoReplacements. Each row stores itself in its button
 * data, and the click callbacks read it back from element.customData to buy items, open the
 * sticker purchase screen or change sticker selection. TrickInput works out its timing windows by
 * interpolating tuning values with the player's stat percentage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapData {
	/// <summary>
	/// Wrapper for the imported array; each *Data class below follows the same pattern for its own
	/// entry type.
	/// </summary>
	public MapEntry[] entries;
}

[System.Serializable]
public class NotificationInfoEntry : ManagedEntry {
	/// <summary>
	/// RequireType limits both references to LocalizedStringEntry records, so heading and details
	/// resolve to localized text entries.
	/// </summary>
	[DefaultNameField][RequireType(typeof(LocalizedStringEntry))]public ManagedEntryRef heading;
	[RequireType(typeof(LocalizedStringEntry))]public ManagedEntryRef details;
}

[System.Serializable]
public class NotificationInfoData {
	public NotificationInfoEntry[] entries;
}

[System.Serializable]
public class ProgressionEntry : ManagedEntry {
	public bool completeByDefault;
	public bool debug_complete;
}

[System.Serializable]
public class ProgressionData {
	public ProgressionEntry[] entries;
}

[System.Serializable]
public class PurchasableCountEntry : SimplePurchasableData {
	[RequireType(typeof(Item))]public ManagedEntryRef item;
	public string header;
	public string description;
	[RequireType(typeof(Texture2D))]public AssetManagerRef icon;
	
	/// <summary>
	/// Returns a pooled "BoostEntry" instance, which Refresh fills with this entry's values.
	/// </summary>
	protected override Transform CreateIfValid() {
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("BoostEntry"));
	}
	
	/// <summary>
	/// Builds one replacement per named element of the row. The count is read from the inventory at
	/// refresh time, so calling Refresh again after a purchase shows the new amount.
	/// </summary>
	public override void Refresh (Transform t) {
		var replacements = new Dictionary<string, object>();
		replacements["icon"] = icon;
		replacements["heading"] = header;
		replacements["description"] = description;
		// With "N0" the cost gets culture group separators and no decimals, so 12500 becomes
		// "}12,500" under an English culture.
		replacements["price"] = "}" + baseCurrencyCost.ToString("N0");
		replacements["count"] = InventoryManager.instance.GetItemCount(item.id).ToString();
		// Passing this as the button data is what lets PurchaseClickCallback get the entry back
		// through element.customData.
		replacements["button"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
		Util.DoReplacements(t, replacements);
	}
	
	/// <summary>
	/// customData must be a PurchasableCountEntry, as Refresh sets it; the direct cast throws
	/// InvalidCastException for any other type.
	/// </summary>
	public void PurchaseClickCallback (MUIElement element) {
		var entry = (PurchasableCountEntry)element.customData;
		
		// Both currency costs and the item id go to AttemptPurchase; only a false result opens the
		// failure dialog.
		if (!InventoryManager.instance.AttemptPurchase(entry.baseCurrencyCost, entry.premiumCurrencyCost, entry.item.id)) {
			InGamePurchasableData.PurchaseFailure();
		}
		
		// Runs whether or not the purchase succeeded, so the listed counts follow the current
		// inventory.
		ListEntryData.RefreshEntries(element);
	}
}

[System.Serializable]
public abstract class InGamePurchasableData : ListEntryData {
	
	/// <summary>
	/// Opens a two-button dialog built from four localized strings, with WantToBuyCashCallback as
	/// one callback and null as the other.
	/// </summary>
	public static void PurchaseFailure () {
		DialogManager.instance.DoTwoButtonDialog(
			Util.GetLocalizedString((ManagedEntryRef)926970764),
			Util.GetLocalizedString((ManagedEntryRef)696720461),
			new MUICallback(WantToBuyCashCallback),
			Util.GetLocalizedString((ManagedEntryRef)497877695),
			null,
			Util.GetLocalizedString((ManagedEntryRef)1655337133)
		);
	}
	
	public static void WantToBuyCashCallback (MUIElement elem) {
	}
}

[System.Serializable]
public abstract class SimplePurchasableData : InGamePurchasableData {
	/// <summary>
	/// Both costs are read by PurchasableCountEntry's purchase call, and sticker entries read them
	/// to build their price texts.
	/// </summary>
	public int baseCurrencyCost;
	public int premiumCurrencyCost;
}

[System.Serializable]
public class PurchasableCountEntryData {
	public PurchasableCountEntry[] entries;
}

[System.Serializable]
public class RealCurrencyPurchaseEntry : ListEntryData {
	
	/// <summary>
	/// Returns the Amazon identifier when the build's amazonIAP flag is set and the Android
	/// identifier otherwise; appleProductIdentifier is not read here.
	/// </summary>
	internal string ProductIdentifier {
		get {
			if (MasterObject.build.amazonIAP)
			{
				return this.amazonProductIdentifier;
			}
			else
			{
				return this.androidProductIdentifier;
			}
		}
	}
	
	public string appleProductIdentifier;
	public string androidProductIdentifier;
	public string amazonProductIdentifier;
	public int baseCurrencyAmount;
	public int premiumCurrencyAmount;
	public int extraCurrencyAmount;
	[RequireType(typeof(AudioClip))]public AssetManagerRef sfx_purchaseSuccess;
	[DefaultNameField][RequireType(typeof(LocalizedStringEntry))]public ManagedEntryRef headingEntry;
	[RequireType(typeof(Texture2D))]public AssetManagerRef icon;
	public ItemListing[] items;
	
	internal string localizedCurrencyString = string.Empty;
	
	protected override Transform CreateIfValid() {
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("RealCurrencyPurchaseEntry"));
	}
	
	/// <summary>
	/// Fills a "RealCurrencyPurchaseEntry" row. The heading is given the ManagedEntryRef itself
	/// rather than a resolved string.
	/// </summary>
	public override void Refresh (Transform t) {
		var replacements = new Dictionary<string, object>();
		replacements["icon"] = icon;
		replacements["heading"] = headingEntry;
		// The description shows only one amount. baseCurrencyAmount wins whenever it is above
		// zero, so base 0 and premium 500 give "{500", and base 100 with premium 500 gives "}100".
		replacements["description"] = (baseCurrencyAmount > 0 ? ("}" + baseCurrencyAmount.ToString("N0")) : ("{" + premiumCurrencyAmount.ToString("N0")));
		replacements["button"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
		
		Util.DoReplacements(t, replacements);
	}
	
	/// <summary>
	/// Static, so this works with no instance. The as-cast passes null to PurchaseManager.Purchase
	/// when customData is not a RealCurrencyPurchaseEntry.
	/// </summary>
	public static void PurchaseClickCallback (MUIElement element) {		
		GeneratedPlugin.DebugLog("element: " + element.name + ", type: " + element.GetType());
		PurchaseManager.Purchase(element.customData as RealCurrencyPurchaseEntry);
	}
}

[System.Serializable]
public class RealCurrencyPurchaseData {
	public RealCurrencyPurchaseEntry[] entries;
}


[System.Serializable]
public class SoundEventEntry : ManagedEntry {
	[RequireType(typeof(SoundEvent))]public AssetManagerRef soundEvent;
	[RequireType(typeof(SoundEvent))]public AssetManagerRef soundEvent_Heavy;
	/// <summary>
	/// New entries start with a threshold of -1 and NORMAL priority.
	/// </summary>
	public int heavyThreshold = -1;
	public SoundEventPriority priority = SoundEventPriority.NORMAL;
}

[System.Serializable]
public class SoundEventData {
	public SoundEventEntry[] entries;
}


[System.Serializable]
public class StatsEntry : ListEntryData {
	[DefaultNameField]
	public Stat left_stat;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef left_headingEntry;
	
	public Stat right_stat;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef right_headingEntry;
	
	protected override Transform CreateIfValid() {
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("StatEntry"));
	}
	
	/// <summary>
	/// Fills a "StatEntry" row with two stats side by side, and adds a colon to each heading, so a
	/// heading "Speed" becomes "Speed:".
	/// </summary>
	public override void Refresh (Transform t) {
		var replacements = new Dictionary<string, object>();
		replacements["left_heading"] = StatManager.GetStatHeading(left_stat) + ":";
		replacements["left_details"] = StatManager.GetStatDetails(left_stat);
		replacements["right_heading"] = StatManager.GetStatHeading(right_stat) + ":";
		replacements["right_details"] = StatManager.GetStatDetails(right_stat);
		
		Util.DoReplacements(t, replacements);
	}

}

[System.Serializable]
public class StatsData {
	public StatsEntry[] entries;
}


[System.Serializable]
public class StickerEntry : EquippableEntry {
	protected override Transform CreateIfValid() {
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("StickerSelectEntry"));
	}
	
	/// <summary>
	/// Returns before touching the row unless a GameManager exists and is in the menu, because the
	/// steps below read GUICustomizeScreen.instance.
	/// </summary>
	public override void Refresh (Transform t) {
		if (GameManager.instance == null || !GameManager.instance.IsMenu()) {
			return;
		}
		
		// "Active slot" and "other slot" are separate checks. Either one grays the icon and
		// background in the second pass below.
		bool selected = GUICustomizeScreen.instance.IsSelectedByActiveSlot(this);
		bool selectedByOtherSlot = GUICustomizeScreen.instance.IsSelectedByOtherSlot(this);
		bool owned = IsOwned();
		
		var replacements = new Dictionary<string, object>();
		replacements["icon"] = icon;
		
		// The two screen toggles are always set opposite to each other, from ownership alone.
		replacements["screen_locked_toggle"] = owned;
		replacements["screen_unlocked_toggle"] = !owned;
		
		replacements["button"] = new MUIButton.ButtonReplacementData(StickerClickedCallback, this);
		
		// Price texts appear only for costs above zero, so base 0 and premium 25 give an empty
		// cash text and "{25". An xp of 150 gives "+150 XP".
		if (!owned) {
			replacements["text_cashprice"] = (baseCurrencyCost > 0 ? ("}" + baseCurrencyCost.ToString("N0")) : string.Empty);
			replacements["text_goldprice"] = (premiumCurrencyCost > 0 ? ("{" + premiumCurrencyCost.ToString("N0")) : string.Empty);
			replacements["text_xp"] = "+" + xp.ToString("N0") + " XP";
		} else {
			replacements["selected_toggle"] = selected;
		}
		
		Util.DoReplacements(t, replacements);
		
		// Clearing the dictionary means the second DoReplacements call applies only the two gray
		// flags, for owned and unowned stickers alike.
		replacements.Clear();
		
		replacements["icon_gray"] = selectedByOtherSlot || selected;
		replacements["bg_gray"] = selectedByOtherSlot || selected;
		
		Util.DoReplacements(t, replacements);
	}
	
	/// <summary>
	/// Selection and ownership are checked on this, while the item comes from customData. They are
	/// the same object because Refresh passes this as the button data.
	/// </summary>
	void StickerClickedCallback (MUIElement element) {
		StickerEntry entry = element.customData as StickerEntry;
		
		bool deselect = GUICustomizeScreen.instance.IsSelectedByActiveSlot(this);
		bool selectedByOtherSlot = GUICustomizeScreen.instance.IsSelectedByOtherSlot(this);
		bool owned = IsOwned();
		
		if (!owned) {
			// make it buyable
			GUIStickerPurchaseScreen.instance.stickerEntry = entry;
			GUIManager.ChangeScreen(GUIStickerPurchaseScreen.instance, true, true);
			return;
		} else {
			SoundManager.PlayOneShot("Sticker_Slap_03");
			// Clicking a sticker already in the active slot removes it, one held by another slot
			// is reselected, and any other sticker is selected. Each call receives the item cast
			// to int.
			if (deselect) {
				GUICustomizeScreen.instance.DeselectItem((int)entry.item);
			} else if (selectedByOtherSlot) {
				GUICustomizeScreen.instance.ReselectItem((int)entry.item);
			} else {
				GUICustomizeScreen.instance.SelectItem((int)entry.item);
			}
			
			return;
		}
	}
}

[System.Serializable]
public class StickerEntryData {
	public StickerEntry[] entries;
}


[System.Serializable]
public class StickerPurchaseEntry : ListEntryData {
	/// <summary>
	/// Refresh reads at most the first three references, one for each button slot of the row.
	/// </summary>
	[DefaultNameField][RequireType(typeof(StickerEntry))]public ManagedEntryRef[] stickerEntries;
	
	protected override Transform CreateIfValid() {
		return Pool.Instantiate(AssetManager.GetAsset<Transform>("StickerSelectEntry"));
	}
	
	public override void Refresh (Transform t) {
		if (GameManager.instance == null || !GameManager.instance.IsMenu()) {
			return;
		}
		
		// A slot is valid only if its index is inside the array and its reference is non-null with
		// an id above zero. With two references, slot 2 is hidden because "button2_toggle" is
		// false.
		for (int i = 0; i < 3; ++i) {
			bool validManagedEntry = true;
			
			if (i >= stickerEntries.Length) {
				validManagedEntry = false;
			} else if (stickerEntries[i] == null || stickerEntries[i].id <= 0) {
				validManagedEntry = false;
			}
			
			var replacements = new Dictionary<string, object>();
			replacements["button" + i + "_toggle"] = validManagedEntry;
			
			if (validManagedEntry) {
				StickerEntry entry = JsonManager.GetItem<StickerEntry>(stickerEntries[i]);
				
				bool selected = GUICustomizeScreen.instance.IsSelectedByActiveSlot(entry);
				bool selectedByOtherSlot = GUICustomizeScreen.instance.IsSelectedByOtherSlot(entry);
				// Because this starts false, the three screen toggles below depend on ownership
				// alone: unlocked for unowned stickers and owned for owned ones.
				bool isLockedByLevel = false;
				bool owned = entry.IsOwned();
				
				replacements["icon" + i] = entry.icon;
				
				replacements["screen_locked" + i + "_toggle"] = isLockedByLevel;
				replacements["screen_unlocked" + i + "_toggle"] = !isLockedByLevel && !owned;
				replacements["screen_owned" + i + "_toggle"] = !isLockedByLevel && owned;
				
				replacements["button" + i] = new MUIButton.ButtonReplacementData(StickerClickedCallback, entry);
				
				if (isLockedByLevel) {
					replacements["text_locked" + i] = Util.GetLocalizedString((ManagedEntryRef)386608502, entry.levelRequired.ToString());
				} else if (!owned) {
					// Prices follow the same rule as StickerEntry, showing only costs above zero.
					replacements["text_cashprice" + i] = (entry.baseCurrencyCost > 0 ? ("}" + entry.baseCurrencyCost.ToString("N0")) : string.Empty);
					replacements["text_goldprice" + i] = (entry.premiumCurrencyCost > 0 ? ("{" + entry.premiumCurrencyCost.ToString("N0")) : string.Empty);
					// "N1" keeps one decimal place, so a bonus of 2.5 gives "+2.5%".
					replacements["text_cash" + i] = "+" + entry.cashMultiplierBonus.ToString("N1") + "%";
				}
				
				// The slot's main replacements are applied here. The dictionary is then refilled
				// with only the gray flags, which the call after the if applies.
				Util.DoReplacements(t, replacements);
				
				replacements.Clear();
				
				replacements["icon" + i + "_gray"] = selectedByOtherSlot || selected;
				replacements["bg" + i + "_gray"] = selectedByOtherSlot || selected;
			}
			
			// For an invalid slot this call applies only the hidden button toggle.
			Util.DoReplacements(t, replacements);
		}
	}
	
	/// <summary>
	/// Follows the same decision as StickerEntry's callback, but every check uses the entry from
	/// customData, because each button in this row holds a different sticker. Unlike that callback,
	/// no sound is played.
	/// </summary>
	void StickerClickedCallback (MUIElement element) {
		StickerEntry entry = element.customData as StickerEntry;
		
		bool deselect = GUICustomizeScreen.instance.IsSelectedByActiveSlot(entry);
		bool selectedByOtherSlot = GUICustomizeScreen.instance.IsSelectedByOtherSlot(entry);
		bool owned = entry.IsOwned();
		
		if (!owned) {
			// make it buyable
			GUIStickerPurchaseScreen.instance.stickerEntry = entry;
			GUIManager.ChangeScreen(GUIStickerPurchaseScreen.instance, true, true);
			return;
		}
		
		if (deselect) {
			GUICustomizeScreen.instance.DeselectItem((int)entry.item);
		} else if (selectedByOtherSlot) {
			GUICustomizeScreen.instance.ReselectItem((int)entry.item);
		} else {
			GUICustomizeScreen.instance.SelectItem((int)entry.item);
		}
	}
}

[System.Serializable]
public class StickerPurchaseData {
	public StickerPurchaseEntry[] entries;
}


[System.Serializable]
public class TrickEventEntry : ManagedEntry {
	[DefaultNameField][RequireType(typeof(LocalizedStringEntry))]public ManagedEntryRef name;
	public TrickLineDifficulty default_difficulty;
	[RequireType(typeof(Texture2D))]public AssetManagerRef icon;
	[RequireType(typeof(ManufacturerEntry))]public ManagedEntryRef sponsor;
	[RequireType(typeof(TrickLine))]public ManagedEntryRef trickLine;
	/// <summary>
	/// A new event starts with an energy cost of 1 and -1 for both score and reward.
	/// </summary>
	public int energy_cost = 1;
	public int default_score = -1;
	public int default_reward = -1;
	[RequireType(typeof(ProgressionEntry))]public ManagedEntryRef ruleToSet_win;
	[RequireType(typeof(ProgressionEntry))]public ManagedEntryRef ruleToSet_lose;
	internal bool rewardIsBaseCurrency = true;
}

[System.Serializable]
public class TrickEventData {
	public TrickEventEntry[] entries;
}


[System.Serializable]
public class TrickInput : ManagedEntry {
	[DefaultNameField]
	public string name;
	
	[RequireType(typeof(Transform))]
	public AssetManagerRef prefab;
	
	public TrickInputType inputType;
	public TrickLineDifficulty difficulty;
	public TrickInputDirection direction;
	

	// timing variants
	public float WindowLength {
		get {
			return this.EarlyLength + this.GoodLength + this.PerfectLength;
		}
	}
	
	/// <summary>
	/// Long_Hold and any unlisted type use the Norm tuning pair, and Bonus_Cash uses the Cash pair.
	/// Any difficulty other than Hard gets the Easy values. Mathf.Lerp clamps statPct to the 0 to 1
	/// range, so min 0.1, max 0.2 and statPct 0.5 give 0.15.
	/// </summary>
	public float EarlyLength {
		get {
			if (!GUIHudScreen.IsValidUserInput(inputType)) {
				return 0.0f;
			}
			
			float statPct = RPGManager.GetStatPct();
			
			switch (inputType) {
				case TrickInputType.Long_Hold:
				default: {
					
					if (difficulty == TrickLineDifficulty.Hard) {
						return Mathf.Lerp(GameManager.tuningData.Inpt_Norm_Hard_Min_Early, GameManager.tuningData.Inpt_Norm_Hard_Max_Early, statPct);
					}
					
					return Mathf.Lerp(GameManager.tuningData.Inpt_Norm_Easy_Min_Early, GameManager.tuningData.Inpt_Norm_Easy_Max_Early, statPct);
				}
				
				
				case TrickInputType.Bonus_Cash: {
					if (difficulty == TrickLineDifficulty.Hard) {
						return Mathf.Lerp(GameManager.tuningData.Inpt_Cash_Hard_Min_Early, GameManager.tuningData.Inpt_Cash_Hard_Max_Early, statPct);
					}
					
					return Mathf.Lerp(GameManager.tuningData.Inpt_Cash_Easy_Min_Early, GameManager.tuningData.Inpt_Cash_Easy_Max_Early, statPct);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Picks its tuning pair the same way as EarlyLength, using the Good values.
	/// </summary>
	public float GoodLength {
		get {
			if (!GUIHudScreen.IsValidUserInput(inputType)) {
				return 0.0f;
			}
			
			float statPct = RPGManager.GetStatPct();
			
			switch (inputType) {
				case TrickInputType.Long_Hold:
				default: {
					
					if (difficulty == TrickLineDifficulty.Hard) {
						return Mathf.Lerp(GameManager.tuningData.Inpt_Norm_Hard_Min_Good, GameManager.tuningData.Inpt_Norm_Hard_Max_Good, statPct);
					}
					
					return Mathf.Lerp(GameManager.tuningData.Inpt_Norm_Easy_Min_Good, GameManager.tuningData.Inpt_Norm_Easy_Max_Good, statPct);
				}
				
				
				case TrickInputType.Bonus_Cash: {
					if (difficulty == TrickLineDifficulty.Hard) {
						return Mathf.Lerp(GameManager.tuningData.Inpt_Cash_Hard_Min_Good, GameManager.tuningData.Inpt_Cash_Hard_Max_Good, statPct);
					}
					
					return Mathf.Lerp(GameManager.tuningData.Inpt_Cash_Easy_Min_Good, GameManager.tuningData.Inpt_Cash_Easy_Max_Good, statPct);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Picks its tuning pair the same way as EarlyLength, using the Perfect values.
	/// </summary>
	public float PerfectLength {
		get {
			if (!GUIHudScreen.IsValidUserInput(inputType)) {
				return 0.0f;
			}
			
			float statPct = RPGManager.GetStatPct();
			
			switch (inputType) {
				case TrickInputType.Long_Hold:
				default: {
					
					if (difficulty == TrickLineDifficulty.Hard) {
						return Mathf.Lerp(GameManager.tuningData.Inpt_Norm_Hard_Min_Perfect, GameManager.tuningData.Inpt_Norm_Hard_Max_Perfect, statPct);
					}
					
					return Mathf.Lerp(GameManager.tuningData.Inpt_Norm_Easy_Min_Perfect, GameManager.tuningData.Inpt_Norm_Easy_Max_Perfect, statPct);
				}
				
				
				case TrickInputType.Bonus_Cash: {
					if (difficulty == TrickLineDifficulty.Hard) {
						return Mathf.Lerp(GameManager.tuningData.Inpt_Cash_Hard_Min_Perfect, GameManager.tuningData.Inpt_Cash_Hard_Max_Perfect, statPct);
					}
					
					return Mathf.Lerp(GameManager.tuningData.Inpt_Cash_Easy_Min_Perfect, GameManager.tuningData.Inpt_Cash_Easy_Max_Perfect, statPct);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Only Long_Hold inputs have a release window; every other type returns 0 before the release
	/// phases are computed.
	/// </summary>
	public float ReleaseWindowLength {
		get {
			if (inputType != TrickInputType.Long_Hold) {
				return 0f;
			}
			
			return this.ReleaseEarlyLength + this.ReleaseGoodLength + this.ReleasePerfectLength;
		}
	}
	
	/// <summary>
	/// The release phases use the Hold tuning and do not check the input type, so reading them
	/// directly on a non-hold input still gives an interpolated length.
	/// </summary>
	public float ReleaseEarlyLength {
		get {
			float statPct = RPGManager.GetStatPct();
			
			if (difficulty == TrickLineDifficulty.Hard) {
				return Mathf.Lerp(GameManager.tuningData.Inpt_Hold_Hard_Min_Early, GameManager.tuningData.Inpt_Hold_Hard_Max_Early, statPct);
			}
			
			return Mathf.Lerp(GameManager.tuningData.Inpt_Hold_Easy_Min_Early, GameManager.tuningData.Inpt_Hold_Easy_Max_Early, statPct);
		}
	}
	
	public float ReleaseGoodLength {
		get {
			float statPct = RPGManager.GetStatPct();
			
			if (difficulty == TrickLineDifficulty.Hard) {
				return Mathf.Lerp(GameManager.tuningData.Inpt_Hold_Hard_Min_Good, GameManager.tuningData.Inpt_Hold_Hard_Max_Good, statPct);
			}
			
			return Mathf.Lerp(GameManager.tuningData.Inpt_Hold_Easy_Min_Good, GameManager.tuningData.Inpt_Hold_Easy_Max_Good, statPct);
		}
	}
	
	public float ReleasePerfectLength {
		get {
			float statPct = RPGManager.GetStatPct();
			
			if (difficulty == TrickLineDifficulty.Hard) {
				return Mathf.Lerp(GameManager.tuningData.Inpt_Hold_Hard_Min_Perfect, GameManager.tuningData.Inpt_Hold_Hard_Max_Perfect, statPct);
			}
			
			return Mathf.Lerp(GameManager.tuningData.Inpt_Hold_Easy_Min_Perfect, GameManager.tuningData.Inpt_Hold_Easy_Max_Perfect, statPct);
		}
	}
	
	/// <summary>
	/// Unlike the timing lengths, the base value ignores the stat percentage and depends only on
	/// whether the difficulty is Hard.
	/// </summary>
	public float BaseValue {
		get {
			if (difficulty == TrickLineDifficulty.Hard) {
				return GameManager.tuningData.Input_BaseValue_Hard;
			}
			
			return GameManager.tuningData.Input_BaseValue_Easy;
		}
	}
	
	// visual effects
	[RequireType(typeof(Transform))]
	public AssetManagerRef fxPrefab_Early;
	
	[RequireType(typeof(Transform))]
	public AssetManagerRef fxPrefab_Sweet;
	
	[RequireType(typeof(Transform))]
	public AssetManagerRef fxPrefab_Good;
	
	[RequireType(typeof(Transform))]
	public AssetManagerRef fxPrefab_Missed;
	
	// sound
	[RequireType(typeof(AudioClip))]
	public AssetManagerRef audioClip_early;
	
	[RequireType(typeof(AudioClip))]
	public AssetManagerRef audioClip_good;
	
	[RequireType(typeof(AudioClip))]
	public AssetManagerRef audioClip_sweet;
	
	[RequireType(typeof(AudioClip))]
	public AssetManagerRef audioClip_missed;
	
	[RequireType(typeof(AudioClip))]
	public AssetManagerRef audioClip_loop;
	
	[RequireType(typeof(AudioClip))]
	public AssetManagerRef audioClip;
}

[System.Serializable]
public class TrickInputData {
	public TrickInput[] entries;
}


[System.Serializable]
public class TrickLineInputData : ManagedEntry {
	public float time;
	[RequireType(typeof(TrickInput))]
	public ManagedEntryRef input;
	/// <summary>
	/// A new entry starts with -1 for both endTime and holdMovementTime.
	/// </summary>
	public float endTime = -1.0f;
	public float holdMovementTime = -1.0f;
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef trickCallout;
	
	[DefaultNameField]
	public string worldLocation;
	public string markerLocation;
	public string endworldLocation;
	public bool randomLocation;
	
	public bool is_easy = false;
	public bool is_medium = false;
	public bool is_hard = false;
	
	/// <summary>
	/// The medium and hard group and length values also start at -1 until the imported data sets
	/// them.
	/// </summary>
	public int med_group = -1;
	public int med_length = -1;
	
	public int hard_group = -1;
	public int hard_length = -1;
	
	public float locationX;
	public float locationY;
	
	internal TrickInput trickInput;
	internal TrickInputDirection dir;
}

[System.Serializable]
public class TrickLine : ManagedEntry {
	public string anim;
	public string scene;
	
	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef name;
	
	public TrickLineInputData[] inputs;
	/// <summary>
	/// New trick lines start at a play speed of 1.
	/// </summary>
	public float playSpeed = 1;
}

[System.Serializable]
public class TrickLineData {
	public TrickLine[] entries;
}
