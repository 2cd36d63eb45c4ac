/*
 * Describes one deck-shop collection of skateboards and draws it as a list row whose board slots
 * come from child transforms. CreateIfValid instantiates the row, finds the children whose names
 * start with Screen_Board, and puts one pooled board entry under each slot, pairing skateboards[i]
 * with boardEntries[i]. Refresh shows the row's selection state. For the selected collection it
 * also shows each board's ownership, delivery, stats and prices, the collection bonus and the
 * manufacturer logo, then applies all replacements. Clicks on boards, the bonus button and the
 * logo go to the private callbacks, which purchase, take delivery, equip, show the bonus dialog or
 * open the manufacturer link.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DeckShopCollectionEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef name;
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon;
    [RequireType(typeof(EquippableEntry))]
    public ManagedEntryRef[] skateboards;
    [RequireType(typeof(ManufacturerEntry))]
    public ManagedEntryRef manufacturer;
    public CollectionBonus bonus = CollectionBonus.None;
    /// <summary>
    /// Bonus level granted by this collection; BonusClickedCallback compares it with other
    /// collections sharing the same bonus to find the highest level.
    /// </summary>
    public int bonus_level = 1;
    /// <summary>
    /// Shown in the locked text as the level needed.
    /// </summary>
    public int levelRequired = -1;
    
    /// <summary>
    /// Page index on the collection screen, set by Refresh while in the menu or directly through
    /// SetPage.
    /// </summary>
    private int myPage = 0;
    /// <summary>
    /// Slot transforms found under the row in child order; CreateIfValid rebuilds this list each
    /// time.
    /// </summary>
    private List<Transform> boardEntryParents = new List<Transform>();
    /// <summary>
    /// Board instances parented to the slots. Index i shows skateboards[i], and Refresh walks this
    /// list rather than the skateboards array.
    /// </summary>
    private List<Transform> boardEntries = new List<Transform>();
    /// <summary>
    /// Board entry whose base and premium costs are both zero, recorded during Refresh and used to
    /// pick the pulse or reset animation.
    /// </summary>
    private Transform freeBoard = null;
    /// <summary>
    /// Board from the last board click, kept so EquipBoard can act on it without an argument.
    /// </summary>
    private EquippableEntry boardToEquip = null;

    public DeckShopCollectionEntry()
    {
    }

    public int GetPage()
    {
        return myPage;
    }

    public void SetPage(int page)
    {
        myPage = page;
    }

    protected override Transform CreateIfValid()
    {
        Transform transform = Pool.Instantiate(AssetManager.GetAsset<Transform>("DeckShopCollectionEntry"));
        
        // The board prefab is loaded once and cached in a static field shared by every collection
        // entry.
        if(boardEntryPrefab == null)
        {
            boardEntryPrefab = AssetManager.GetAsset<Transform>("SkateboardSelectEntry");
        }
        // Both lists are cleared first so a recreated row does not keep transforms from an earlier
        // row.
        boardEntries.Clear ();
        boardEntryParents.Clear();
        foreach(Transform child in transform)
        {
            if(child.name.StartsWith("Screen_Board"))
            {
                boardEntryParents.Add (child);
            }
        }
        // Creates as many boards as the smaller of the two counts, e.g. 5 skateboards and 4 slots
        // give 4 entries, and the fifth board is not shown.
        for(int i = 0; i < skateboards.Length && i < boardEntryParents.Count; ++i)
        {
            Transform boardEntry = Pool.Instantiate(boardEntryPrefab, boardEntryParents[i].position, boardEntryParents[i].rotation);
            // Parenting to the slot makes the board follow that slot's placement.
            boardEntry.parent = boardEntryParents[i];
            boardEntries.Add(boardEntry);
        }

        return transform;
    }

    /// <summary>
    /// True only when the debug unlock flag is on and the build type is not final.
    /// </summary>
    private bool IsDebugUnlocked()
    {
        return GameManager.instance.DEBUG_unlockAllLevels && GeneratedBuildData.instance.type != BuildMode.final;
    }

    public override void Refresh(Transform t)
    {
        if (GameManager.instance.IsMenu())
        {
            myPage = GUIDeckShopCollectionScreen.instance.GetCollectionPage(t);
        }
        
        // Selection is asked of the screen for this row's transform, so only one row's details are
        // filled at a time.
        bool isSelected = GUIDeckShopCollectionScreen.instance.IsCollectionSelected(t);
        bool isLocked = false;

        var replacements = new Dictionary<string, object>();
        replacements.Add("button_collection_toggle", isSelected);
        replacements.Add("screen_collection_locked_toggle", isLocked);
        
        replacements.Add("text_collection_title", name);
       
        // Whether any deck has been bought; while false, boards the player cannot afford are
        // dimmed and the free board pulses.
        bool hasPurchasedDeck = GameManager.instance.HasPurchasedADeck();
        if (isLocked)
        {
            replacements.Add("text_collection_locked", Util.GetLocalizedString(386608502, levelRequired.ToString()));
        }        
        // Per-board details, the bonus panel and the progress text are built only for the selected
        // collection; other rows get just the toggles above.
        if(isSelected)
        {
            int totalDecks = 0;
            int ownedDecks = 0;
            bool hasBackOrderedDeck = false;
            bool hasDeliveredDeck = false;
            // Indexing skateboards by i stays in range because CreateIfValid capped boardEntries
            // at skateboards.Length.
            for(int i = 0; i < boardEntries.Count; ++i)
            {
                var boardReplacements = new Dictionary<string, object>();

                EquippableEntry item = JsonManager.GetItem<EquippableEntry>(skateboards[i].id);

                bool requireDelivery = item.requiresDelivery;
                bool backorder = RPGManager.IsBeingDelivered(item);
                bool delivered = RPGManager.IsDelivered(item);
                bool alreadyOwned = InventoryManager.instance.GetItemCount(item.item.id) > 0;
                // Owned or on back order both count as having the board; this hides the locked
                // screen and the stat and price block.
                bool alreadyDelivered = alreadyOwned || backorder;
                bool hasBaseCurrencyPurchase = GameManager.instance.HasBaseCurrencyForUnpurchasedBoard(InventoryManager.instance.baseCurrency, item);
                bool hasPremiumCurrencyPurchase = GameManager.instance.HasPremiumCurrencyForUnpurchasedBoard(InventoryManager.instance.premiumCurrency, item);
                // A board counts as affordable only when both currency checks pass.
                bool hasCurrencyForBoard = hasBaseCurrencyPurchase && hasPremiumCurrencyPurchase;
                
                // Set when any board in the collection requires delivery, whatever its state; it
                // drives the dialog check further down.
                if(requireDelivery)
                {
                    hasDeliveredDeck = true;
                }
                // Only boards with a positive item id count toward the progress text, e.g. 3 such
                // boards with one owned and one back-ordered give "2 / 3".
                if (item.item.id > 0)
                {
                  
                    ++totalDecks;
                    if (alreadyOwned || backorder)
                    {
                        ++ownedDecks;
                    }                        
                }
                
                if (item.baseCurrencyCost == 0 && item.premiumCurrencyCost == 0)
                {
                    freeBoard = boardEntries[i];
                }
              
                // Take delivery shows for delivered boards, back ordered only while the board is
                // still in transit, and locked whenever the board is neither owned nor on order.
                boardReplacements.Add("screen_takedelivery_toggle", delivered && !isLocked);
                boardReplacements.Add("screen_backordered_toggle", backorder && !delivered && !isLocked);
                boardReplacements.Add("screen_locked_toggle", !alreadyDelivered && !isLocked);
                boardReplacements.Add("icon", item.icon);
                // An alpha of 0.1 dims the icon only when no deck has been bought and this board
                // cannot be afforded.
                if(!hasPurchasedDeck && !hasCurrencyForBoard)
                {
                    boardReplacements.Add("icon_color", new Color(1, 1, 1, 0.1f));
                }
                else
                {
                    boardReplacements.Add("icon_color", new Color(1, 1, 1, 1));
                }
                boardReplacements.Add("button_select_board_set_disabled", isLocked);
                if(!isLocked)
                {
                    boardReplacements.Add("text_backordered_toggle", requireDelivery);

                    // The button carries the EquippableEntry, which BoardClickedCallback reads
                    // back from the element.
                    boardReplacements.Add("button_select_board", new MUIButton.ButtonReplacementData(BoardClickedCallback, item));
                    if (!alreadyDelivered)
                    {
                        boardReplacements.Add("image_camera_toggle", item.canScanWithCamera);
                        string statString = string.Empty;
                        bool stat_up = item.stat_up > 0;
                        bool stat_down = item.stat_down > 0;
                        bool stat_tap = item.stat_tap > 0;
                        bool stat_hold = item.stat_hold > 0;
                        // Only the first positive stat in the order up, down, tap, hold goes into
                        // the text, e.g. stat_down 2 and stat_hold 5 give "+2". Each image toggle
                        // still reflects its own stat being positive.
                        if (stat_up)
                        {
                            statString = "+" + item.stat_up.ToString();
                        }
                        else if (stat_down)
                        {
                            statString = "+" + item.stat_down.ToString();
                        }
                        else if (stat_tap)
                        {
                            statString = "+" + item.stat_tap.ToString();
                        }
                        else if (stat_hold)
                        {
                            statString = "+" + item.stat_hold.ToString();
                        }
                        boardReplacements.Add("image_up_toggle", stat_up);
                        boardReplacements.Add("image_down_toggle", stat_down);
                        boardReplacements.Add("image_tap_toggle", stat_tap);
                        boardReplacements.Add("image_hold_toggle", stat_hold);
                        if(!hasPurchasedDeck && !hasCurrencyForBoard)
                        {
                            boardReplacements.Add("image_up_color", new Color(1, 1, 1, 0.1f));
                            boardReplacements.Add("image_down_color", new Color(1, 1, 1, 0.1f));
                            boardReplacements.Add("image_tap_color", new Color(1, 1, 1, 0.1f));
                            boardReplacements.Add("image_hold_color", new Color(1, 1, 1, 0.1f));
                            // The stat text is prefixed with a grey color tag to match the dimmed
                            // icons.
                            boardReplacements.Add("text_stat", "<#888888>" + statString);
                        }
                        else
                        {
                            boardReplacements.Add("image_up_color", new Color(1, 1, 1, 1));
                            boardReplacements.Add("image_down_color", new Color(1, 1, 1, 1));
                            boardReplacements.Add("image_tap_color", new Color(1, 1, 1, 1));
                            boardReplacements.Add("image_hold_color", new Color(1, 1, 1, 1));
                            boardReplacements.Add("text_stat", statString);
                        }
                        // Both costs zero gives "Free". Otherwise the base cost is shown with N0
                        // group separators, e.g. 12500 as 12,500 in an English culture, tinted
                        // when unaffordable and left empty when the base cost is 0.
                        if(item.baseCurrencyCost == 0 && item.premiumCurrencyCost == 0)
                        {
                            boardReplacements.Add("text_cashprice", "Free");
                        }
                        else if(hasPurchasedDeck || hasCurrencyForBoard)
                        {
                            boardReplacements.Add("text_cashprice", (item.baseCurrencyCost > 0 ? "}" + item.baseCurrencyCost.ToString("N0") : string.Empty));
                        }
                        else
                        {
                            boardReplacements.Add("text_cashprice", (item.baseCurrencyCost > 0 ? "<#345E64>}" + item.baseCurrencyCost.ToString("N0") : string.Empty));
                        }
                        // The premium price goes in the top text when there is no base cost and in
                        // the bottom text when both exist, e.g. base 500 and premium 20 fill the
                        // bottom and leave the top empty.
                        if(hasPurchasedDeck || hasCurrencyForBoard)
                        {
                            boardReplacements.Add("text_goldprice_top", item.premiumCurrencyCost > 0 && item.baseCurrencyCost <= 0 ? "{" + item.premiumCurrencyCost.ToString("N0") : string.Empty);
                            boardReplacements.Add("text_goldprice_bottom", item.premiumCurrencyCost > 0 && item.baseCurrencyCost > 0 ? "{" + item.premiumCurrencyCost.ToString("N0") : string.Empty);
                        }
                        else
                        {
                            boardReplacements.Add("text_goldprice_top", item.premiumCurrencyCost > 0 && item.baseCurrencyCost <= 0 ? "<#605006>{" + item.premiumCurrencyCost.ToString("N0") : string.Empty);
                            boardReplacements.Add("text_goldprice_bottom", item.premiumCurrencyCost > 0 && item.baseCurrencyCost > 0 ? "<#605006>{" + item.premiumCurrencyCost.ToString("N0") : string.Empty);
                        }
                    }
                }
                // Each board's replacements apply to its own instance, separate from the row's
                // dictionary.
                Util.DoReplacements(boardEntries[i], boardReplacements);
            }

            // Three bonus states are shown: locked, unlocked but not owned, and owned; the info
            // button appears only once the bonus is unlocked.
            bool bonusUnlocked = RPGManager.IsCollectionBonusUnlocked(bonus, bonus_level);
            bool bonusOwned = RPGManager.IsCollectionBonusOwned(bonus, bonus_level);
            replacements.Add("screen_bonus_locked_toggle", !bonusUnlocked);
            replacements.Add("screen_bonus_unlocked_toggle", bonusUnlocked && !bonusOwned);
            replacements.Add("screen_bonus_owned_toggle", bonusUnlocked && bonusOwned);
            replacements.Add("button_bonus_info_toggle", bonusUnlocked);
            replacements.Add("button_bonus_info", new MUIButton.ButtonReplacementData(BonusClickedCallback, this));
            // A locked bonus names level bonus_level - 1 and an unlocked one names bonus_level,
            // each after its own localized label.
            if (!bonusUnlocked)
            {                
                replacements.Add("text_bonus_details", Util.GetLocalizedString(1143370799) + ": " + RPGManager.GetCollectionBonusName(bonus, bonus_level - 1));
            }
            else
            {
                replacements.Add("text_bonus_details", Util.GetLocalizedString(1735703936) + ": " + RPGManager.GetCollectionBonusName(bonus, bonus_level));
            }

            ManufacturerEntry manufacturerEntry = JsonManager.GetItem<ManufacturerEntry>(manufacturer.id);
            if(manufacturerEntry != null)
            {
                replacements.Add("image_logo", manufacturerEntry.logo);
            }
            // The logo button is added even when the manufacturer is missing; LogoClicked then
            // gets null from the cast and does nothing.
            replacements.Add("button_logo", new MUIButton.ButtonReplacementData(LogoClicked, manufacturerEntry));
            replacements.Add("text_collection_progress", ownedDecks + " / " + totalDecks); 
            // The rule is completed in the same step as the dialog, and the check depends on that
            // rule, which keeps the dialog to a single showing.
            if(!isLocked && hasDeliveredDeck && !ProgressionManager.instance.IsFirstBackOrderedDeckComplete())
            {
                DialogGenerator.DoDialog(1466475269);
                ProgressionManager.instance.CompleteRule(955356225);
            }
        }
        // The free board pulses until a deck has been bought, then its animation is reset.
        if (freeBoard != null)
        {
            if (!hasPurchasedDeck)
            {
                freeBoard.GetComponent<Animation>().Play("FreeDeckPulse");
            }
            else
            {
                freeBoard.GetComponent<Animation>().Play("FreeDeckReset");
            }
        }
        
        Util.DoReplacements(t, replacements);
    }

    /// <summary>
    /// Opens the manufacturer's link only when the element carries a ManufacturerEntry with a
    /// non-empty URL.
    /// </summary>
    private void LogoClicked(MUIElement element)
    {
        ManufacturerEntry entry = element.customData as ManufacturerEntry;
        if(entry != null)
        {
            if(!string.IsNullOrEmpty(entry.urlLink))
            {
                URLOpener.OpenURL(entry.urlLink, true);
            }
        }
    }

    /// <summary>
    /// Scans every loaded collection with the same bonus type for the highest bonus_level, starting
    /// from this entry's level. The player's current level of that bonus decides the dialog: 0 is
    /// shown as level 1 with no plus button, and reaching the maximum also hides it; e.g. maximum 3
    /// and current 2 show level 2 with the plus button.
    /// </summary>
    private void BonusClickedCallback(MUIElement element)
    {
        DeckShopCollectionEntry entry = element.customData as DeckShopCollectionEntry;
        var dictionary = JsonManager.ManagedEntriesDictionary[typeof(DeckShopCollectionEntry)];
        int maxBonusLevel = entry.bonus_level;
        foreach(var managedEntry in dictionary.Values)
        {
            DeckShopCollectionEntry collectionEntry = (DeckShopCollectionEntry)managedEntry;
            if(collectionEntry.bonus == entry.bonus && collectionEntry.bonus_level > maxBonusLevel)
            {
                maxBonusLevel = collectionEntry.bonus_level;
            }
        }
        int collectionBonus = RPGManager.GetCollectionBonus(entry.bonus);
        bool showPlusButton = true;
        if(collectionBonus == 0)
        {
            showPlusButton = false;
            collectionBonus = 1;
        }
        else if(collectionBonus >= maxBonusLevel)
        {
           showPlusButton = false;
        }
        DialogGenerator.DoBonusDialog(entry.bonus, collectionBonus, showPlusButton);
    }

    /// <summary>
    /// A board that needs delivery and is on order is taken, with a list refresh, once delivered;
    /// until then the delivery dialog shows. Any other board opens the purchase screen when none is
    /// owned, or is equipped when owned and not already in the board slot.
    /// </summary>
    private void BoardClickedCallback(MUIElement element)
    {
        boardToEquip = element.customData as EquippableEntry;
        if(boardToEquip.requiresDelivery && RPGManager.IsBeingDelivered(boardToEquip))
        {
            if(RPGManager.IsDelivered(boardToEquip))
            {
                RPGManager.TakeDelivery(boardToEquip);
                GUIDeckShopCollectionScreen.instance.RefreshList(); 
            }
            else
            {            
                DialogGenerator.DoBoardDeliveryDialog(boardToEquip);
            }
        }
        else
        {
            int count = InventoryManager.instance.GetItemCount(boardToEquip.item.id);
            if(count == 0)
            {
                GUIBoardPurchaseScreen.instance.boardEntry = boardToEquip;
                GUIManager.ChangeScreen(GUIBoardPurchaseScreen.instance, true, true);
            }
            else if(EquipmentManager.instance.GetSlot(GameManager.slot_Board) != boardToEquip.item)
            {
                // EquipBoard works from boardToEquip, so no element is passed.
                EquipBoard(null);
            }
        }
    }

    /// <summary>
    /// Plays the equip sound, puts the board's item in the board slot, passes the board to
    /// GameManager, then saves.
    /// </summary>
    private void EquipBoard(MUIElement element)
    {
        SoundManager.PlayOneShot("Character_Equip");
        EquipmentManager.instance.SetSlot(GameManager.slot_Board, boardToEquip.item);
        GameManager.instance.SetSkateboard(boardToEquip);        
        SaveDataInterface.Save();
    }

    /// <summary>
    /// Shared by all instances and filled on the first CreateIfValid.
    /// </summary>
    private static Transform boardEntryPrefab = null;
}

/// <summary>
/// Serializable container holding the array of collection entries.
/// </summary>
[System.Serializable]
public class DeckShopCollectionData
{
    public DeckShopCollectionEntry[] entries;
}
