/*
 * Builds a debug menu on top of the base one. InitList shows the current render flags and adds
 * buttons that edit currencies, XP, stats, energy, boosts, render settings and shadows, switch
 * screens or log state. It also adds two load buttons for each trick line whose name does not
 * begin with Shell. The Setup buttons overwrite currency and XP with fixed values, grant decks and
 * stickers through the DebugPurchase helpers, and then save. Most handlers write to static manager
 * state directly, so their changes take effect at once but are persisted only by a save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomizableDebugMenu : DebugMenu
{
    public CustomizableDebugMenu() : base()
    {
        return;
    }
    
    public override void InitList()
    {
        
        base.InitList();
        // These strings are built when InitList runs, so they show the flag values of that moment.
        this.AddInfoEntry("Use Bloom: " + GameManager.useBloom);
        this.AddInfoEntry("Use Fisheye: " + GameManager.useFisheye);
        this  .AddInfoEntry("Use FOV: " + GameManager.useFOV);
        // Delete Bundles appears only when a bundle manager exists and reports downloaded low-end
        // bundles; its handler calls Caching.ClearCache, which clears Unity's whole asset bundle
        // cache rather than only those bundles.
        if ((!(SimpleBundleManager.instance == null)) && SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd))
        {
            this  .AddButtonEntry("Delete Bundles", (m) => {
                    Caching.ClearCache();
                });
        }
        this.AddButtonEntry("Load Start of Beach Progression", SetupBeachProgression);
        this.AddButtonEntry("Load Start of Downtown Progression", SetupDowntownProgression);
        this.AddButtonEntry("Load Start of Skatepark Progression", SetupSkateparkProgression);
        this.AddButtonEntry("Toggle Auto Play", ToggleAutoPlay);
        this.AddButtonEntry("Toggle Input Markers", ToggleMarkers);
        this.AddButtonEntry("Toggle Low-End", ToggleLowEnd);
        this.AddButtonEntry("Unlock All", UnlockAll);
        this.AddButtonEntry("Refresh Daily Events", RefreshDailyEvents);
        this.AddButtonEntry("Dump Progression Status", DumpProgression);
        this.AddButtonEntry("Dump Line Inputs", DumpLineInputs);
        this.AddButtonEntry("Fill Energy", FillEnergy);
        this.AddButtonEntry("Consume Energy", ConsumeEnergy);
        this.AddButtonEntry("Add Some Stats", AddStats);
        this.AddButtonEntry("Remove Some Stats", RemoveStats);
        this.AddButtonEntry("Give Boost (5)", GiveBoosts);
        this.AddButtonEntry("Clear Boosts", ClearBoosts);
        this.AddButtonEntry("Add Cash ($1,000)", AddCash);
        this.AddButtonEntry("Add Gold (&100)", Add100Gold);
        this.AddButtonEntry("Add Gold (&1)", Add1Gold);
        this.AddButtonEntry("Add XP (100)", Add100XP);
        this.AddButtonEntry("Add XP (1,000)", Add1000XP);
        this.AddButtonEntry("Add XP (10,000)", Add10000XP);
        this.AddButtonEntry("Add XP (100,000)", Add100000XP);
        this.AddButtonEntry("Subtract Gold (&50)", Sub50Gold);
        this.AddButtonEntry("Subtract Gold (&100)", Sub100Gold);
        this.AddButtonEntry("Goto Scan Screen", GotoScanScreen);
        this.AddButtonEntry("Test Notifications", TestNotifications);
        this.AddButtonEntry("Print Memory", PrintMemory);
        this.AddButtonEntry("Save Game Data", SaveGame);
        this.AddButtonEntry("Enable Shadows", EnableShadows);
        this.AddButtonEntry("Disable Shadows", DisableShadows);
        // Every entry registered under TrickLine is visited; values that are not TrickLine fail
        // the as cast and are skipped, as are lines whose display name begins with Shell.
        Dictionary<int, ManagedEntry> lineEntries = JsonManager.ManagedEntriesDictionary[typeof(TrickLine)];
        var lineEnumerator = lineEntries.GetEnumerator();
        while (lineEnumerator.MoveNext())
        {
            var line = lineEnumerator.Current.Value as TrickLine;
            if (line != null && !line.displayName.StartsWith("Shell"))
            {
                // The loop runs for difficulty values 1 and 2, each cast to TrickLineDifficulty. A
                // fresh LoadLevelData is made for each button and passed as its custom data, which
                // LoadTestLine reads back.
                var difficulty = 1;
                while (difficulty < 3)
                {
                    var levelData = new LoadLevelData();
                    levelData.linename = line.displayName;
                    levelData.difficulty = (TrickLineDifficulty)(difficulty);
                    this.AddButtonEntry("LOAD LINE: " + line.displayName + "(" + ((TrickLineDifficulty)(difficulty)) + ")", LoadTestLine, levelData);
                    difficulty++;
                }
            }
        }
    }
    
    /// <summary>
    /// Currency and XP are assigned, not added, but decks and stickers are granted on top of what
    /// is already owned, so pressing a Setup button twice applies their stat bonuses twice. The
    /// numbers are ids looked up through JsonManager, and the helpers silently skip an id with no
    /// entry.
    /// </summary>
    void SetupBeachProgression(MUIElement elem = null)
    {
        InventoryManager.instance.baseCurrency = 496;
        InventoryManager.instance.premiumCurrency = 0;
        RPGManager.xp = 9525;
        DebugPurchaseDecksFromCollection(1068604964);
        DebugPurchaseDecksFromCollection(1789842488);
        DebugPurchaseDecksFromCollection(756875790);
        DebugPurchaseDecksFromCollection(581378924);
        DebugPurchaseDeck(2137395118);
        DebugPurchaseDeck(1571634546);
        DebugPurchaseDeck(524114325);
        SaveDataInterface.Save();
    }
    
    void SetupDowntownProgression(MUIElement elem = null)
    {
        InventoryManager.instance.baseCurrency = 1796;
        InventoryManager.instance.premiumCurrency = 2;
        RPGManager.xp = 43500;
        DebugPurchaseDecksFromCollection(1068604964);
        DebugPurchaseDecksFromCollection(1789842488);
        DebugPurchaseDecksFromCollection(756875790);
        DebugPurchaseDecksFromCollection(581378924);
        DebugPurchaseDecksFromCollection(73055577);
        DebugPurchaseDeck(1969433186);
        DebugPurchaseDeck(1263988833);
        DebugPurchaseDeck(1247221576);
        DebugPurchaseDeck(1853797946);
        DebugPurchaseDeck(165814225);
        DebugPurchaseDeck(1154178942);
        DebugPurchaseDeck(2066105451);
        DebugPurchaseDeck(253731286);
        DebugPurchaseDeck(481289138);
        DebugPurchaseDeck(1038248506);
        DebugPurchaseDeck(463288112);
        DebugPurchaseDeck(74130476);
        DebugPurchaseDeck(221580567);
        DebugPurchaseDeck(1154928374);
        DebugPurchaseDeck(1650477831);
        DebugPurchaseDeck(73095582);
        DebugPurchaseDeck(1840324829);
        SaveDataInterface.Save();
    }
    
    void SetupSkateparkProgression(MUIElement elem = null)
    {
        InventoryManager.instance.baseCurrency = 9585;
        InventoryManager.instance.premiumCurrency = 0;
        RPGManager.xp = 144400;
        DebugPurchaseDecksFromCollection(1068604964);
        DebugPurchaseDecksFromCollection(1789842488);
        DebugPurchaseDecksFromCollection(756875790);
        DebugPurchaseDecksFromCollection(581378924);
        DebugPurchaseDecksFromCollection(73055577);
        DebugPurchaseDecksFromCollection(1496793319);
        DebugPurchaseDecksFromCollection(1395178859);
        DebugPurchaseDeck(1853797946);
        DebugPurchaseDeck(165814225);
        DebugPurchaseDeck(1154178942);
        DebugPurchaseDeck(2066105451);
        DebugPurchaseDeck(1840324829);
        DebugPurchaseDeck(221580567);
        DebugPurchaseDeck(1154928374);
        DebugPurchaseDeck(304366700);
        DebugPurchaseDeck(1650477831);
        DebugPurchaseDeck(346258327);
        DebugPurchaseDeck(1168085788);
        DebugPurchaseDeck(479240354);
        DebugPurchaseDeck(73095582);
        DebugPurchaseDeck(1229694455);
        DebugPurchaseDeck(1473410779);
        DebugPurchaseDeck(458941379);
        DebugPurchaseDeck(1491741242);
        DebugPurchaseDeck(107870964);
        DebugPurchaseDeck(1398446375);
        DebugPurchaseDeck(1045020393);
        DebugPurchaseDeck(1894868877);
        DebugPurchaseDeck(151109541);
        DebugPurchaseDeck(757909263);
        DebugPurchaseDeck(1137600259);
        DebugPurchaseDeck(2052753916);
        DebugPurchaseDeck(1517056720);
        DebugPurchaseSticker(465556804);
        DebugPurchaseSticker(1564980759);
        DebugPurchaseSticker(1077346196);
        DebugPurchaseSticker(1136180525);
        DebugPurchaseSticker(1850874265);
        SaveDataInterface.Save();
    }
    
    /// <summary>
    /// Applies a sticker as a purchase would but without spending currency. cashMultiplierBonus is
    /// read as a percentage, so a bonus of 10 raises the multiplier by 0.1, and one of the
    /// sticker's item is added to the inventory.
    /// </summary>
    void DebugPurchaseSticker(int id)
    {
        var entry = JsonManager.GetItem<EquippableEntry>(id);
        if (entry != null)
        {
            RPGManager.cashMultiplier += entry.cashMultiplierBonus / 100f;
            InventoryManager.instance.AddItems((int)(entry.item), 1);
        }
    }
    
    /// <summary>
    /// Grants a deck by adding its tap, down, hold and up values to the RPG stats and one of its
    /// item to the inventory; no currency is taken.
    /// </summary>
    void DebugPurchaseDeck(int id)
    {
        var entry = JsonManager.GetItem<EquippableEntry>(id);
        if (entry != null)
        {
            RPGManager.AddStat(RPGStatType.Tap, entry.stat_tap);
            RPGManager.AddStat(RPGStatType.Down, entry.stat_down);
            RPGManager.AddStat(RPGStatType.Hold, entry.stat_hold);
            RPGManager.AddStat(RPGStatType.Up, entry.stat_up);
            InventoryManager.instance.AddItems((int)(entry.item), 1);
        }
    }
    
    /// <summary>
    /// Each skateboard id in the collection goes through DebugPurchaseDeck, so stats are added once
    /// per deck; a collection id with no entry does nothing.
    /// </summary>
    void DebugPurchaseDecksFromCollection(int collectionId)
    {
        var collection = JsonManager.GetItem<DeckShopCollectionEntry>(collectionId);
        if (collection != null)
        {
            var i = 0;
            while (i < collection.skateboards.Length)
            {
                DebugPurchaseDeck((int)(collection.skateboards[i]));
                i++;
            }
        }
    }
    
    void ToggleMarkers(MUIElement elem)
    {
        GameManager.canUseInputMarkers = !GameManager.canUseInputMarkers;
    }
    
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so each stat rises by 5 to 9, drawn
    /// separately for each stat.
    /// </summary>
    void AddStats(MUIElement elem)
    {
        RPGManager.AddStat(RPGStatType.Up, UnityEngine.Random.Range(5, 10));
        RPGManager.AddStat(RPGStatType.Down, UnityEngine.Random.Range(5, 10));
        RPGManager.AddStat(RPGStatType.Tap, UnityEngine.Random.Range(5, 10));
        RPGManager.AddStat(RPGStatType.Hold, UnityEngine.Random.Range(5, 10));
    }
    
    /// <summary>
    /// Mirrors AddStats with negated, freshly drawn amounts, so a removal need not cancel an
    /// earlier addition.
    /// </summary>
    void RemoveStats(MUIElement elem)
    {
        RPGManager.AddStat(RPGStatType.Up, -UnityEngine.Random.Range(5, 10));
        RPGManager.AddStat(RPGStatType.Down, -UnityEngine.Random.Range(5, 10));
        RPGManager.AddStat(RPGStatType.Tap, -UnityEngine.Random.Range(5, 10));
        RPGManager.AddStat(RPGStatType.Hold, -UnityEngine.Random.Range(5, 10));
    }
    
    /// <summary>
    /// Adds three notification ids to GUIPersistentScreen's notification list.
    /// </summary>
    void TestNotifications(MUIElement elem)
    {
        GUIPersistentScreen.notifications.Add(1700597758);
        GUIPersistentScreen.notifications.Add(944177082);
        GUIPersistentScreen.notifications.Add(497349105);
    }
    
    void GotoScanScreen(MUIElement elem)
    {
        GUIManager.ChangeScreen(GUIBoardScanScreen.instance, true, true);
    }
    
    void DumpProgression(MUIElement elem)
    {
        ProgressionManager.instance.DumpProgressionStatus();
    }
    
    /// <summary>
    /// The debug flag is flipped first, and the other settings are derived from its new value:
    /// bloom and fisheye are on when the flag is false, while FOV takes the flag's own value.
    /// </summary>
    void ToggleLowEnd(MUIElement elem)
    {
        GameManager.instance.DEBUG_useLowEndFX = !GameManager.instance.DEBUG_useLowEndFX;
        GameManager.useBloom = !GameManager.instance.DEBUG_useLowEndFX;
        GameManager.useFisheye = !GameManager.instance.DEBUG_useLowEndFX;
        GameManager.useFOV = GameManager.instance.DEBUG_useLowEndFX;
        GeneratedPlugin.DebugLog("Using low end fx: " + GameManager.instance.DEBUG_useLowEndFX);
    }
    
    void ToggleAutoPlay(MUIElement elem)
    {
        GameManager.instance.ToggleAutoPlay();
    }
    
    /// <summary>
    /// Moves the recorded daily start back by 24 hours and raises updateDailyEvents, so the next
    /// daily-event update sees a start a full day earlier.
    /// </summary>
    void RefreshDailyEvents(MUIElement elem)
    {
        ProgressionManager.instance.lastDailyStartTime -= TimeSpan.FromHours(24);
        ProgressionManager.instance.updateDailyEvents = true;
    }
    
    /// <summary>
    /// Only logs: for each trick line it writes the name and id, the input count or "null", and the
    /// id of the first input when one exists.
    /// </summary>
    void DumpLineInputs(MUIElement elem)
    {
        Dictionary<int, ManagedEntry> lineEntries = JsonManager.ManagedEntriesDictionary[typeof(TrickLine)];
        var lineEnumerator = lineEntries.GetEnumerator();
        while (lineEnumerator.MoveNext())
        {
            var line = lineEnumerator.Current.Value as TrickLine;
            if (line != null)
            {
                GeneratedPlugin.DebugLog("line " + line.displayName + " (" + line.id + ")");
                GeneratedPlugin.DebugLog("inputs: " + ((line.inputs == null) ? "null" : line.inputs.Length.ToString()));
                if (line.inputs != null && line.inputs.Length > 0 && line.inputs[0] != null)
                {
                    GeneratedPlugin.DebugLog("result: " + line.inputs[0].id);
                }
            }
        }
    }
    
    void UnlockAll(MUIElement elem)
    {
        GameManager.instance.DEBUG_unlockAllLevels = true;
    }
    
    /// <summary>
    /// customData holds the LoadLevelData attached in InitList. Outside the menu the load is
    /// refused with a dialog. Otherwise the line name and difficulty are stored on GameManager
    /// before StartGame is called, and the list is then closed.
    /// </summary>
    void LoadTestLine(MUIElement element)
    {
        if (GameManager.instance.IsMenu())
        {
            var data = element.customData as LoadLevelData;
            GameManager.instance.debugLineName = data.linename;
            GameManager.lineDifficulty = data.difficulty;
            GameManager.instance.StartGame();
            this.ToggleList();
        }
        else
        {
            DialogManager.instance.DoOneButtonDialog("You can only debug-load a level from the main menu.", "LOAD ERROR", null);
        }
    }
    
    void ClearBoosts(MUIElement element)
    {
        RPGManager.tuneUps = 0;
    }
    
    void GiveBoosts(MUIElement element)
    {
        RPGManager.tuneUps += 5;
    }
    
    /// <summary>
    /// Energy is decremented with no lower-bound check here.
    /// </summary>
    void ConsumeEnergy(MUIElement element)
    {
        RPGManager.energy--;
    }
    
    void FillEnergy(MUIElement element)
    {
        // Energy is set to the tuned maximum from GameManager.tuningData.
        RPGManager.energy = GameManager.tuningData.Tuning_MaxEnergy;
    }
    
    /// <summary>
    /// Each currency handler checks InventoryManager.instance first and does nothing without it,
    /// unlike the Setup buttons, which use it unchecked.
    /// </summary>
    void AddCash(MUIElement element)
    {
        if (InventoryManager.instance != null)
        {
            InventoryManager.instance.baseCurrency += 1000;
        }
    }
    
    void Add1Gold(MUIElement element)
    {
        if (InventoryManager.instance != null)
        {
            InventoryManager.instance.premiumCurrency += 1;
        }
    }
    
    /// <summary>
    /// Gold is clamped at zero, so 30 gold becomes 0 and 120 becomes 70.
    /// </summary>
    void Sub50Gold(MUIElement element)
    {
        if (InventoryManager.instance != null)
        {
            if (InventoryManager.instance.premiumCurrency < 50)
            {
                InventoryManager.instance.premiumCurrency = 0;
            }
            else
            {
                InventoryManager.instance.premiumCurrency -= 50;
            }
        }
    }
    
    /// <summary>
    /// Uses the same clamp with 100, so 80 becomes 0 and 250 becomes 150.
    /// </summary>
    void Sub100Gold(MUIElement element)
    {
        if (InventoryManager.instance != null)
        {
            if (InventoryManager.instance.premiumCurrency < 100)
            {
                InventoryManager.instance.premiumCurrency = 0;
            }
            else
            {
                InventoryManager.instance.premiumCurrency -= 100;
            }
        }
    }
    
    void Add100Gold(MUIElement element)
    {
        if (InventoryManager.instance != null)
        {
            InventoryManager.instance.premiumCurrency += 100;
        }
    }
    
    void PrintMemory(MUIElement element)
    {
        MemoryFuncs.MemoryCheckCurrentPlaform();
    }
    
    void EndRun(MUIElement element)
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.RunComplete();
            this.ToggleList();
        }
    }
    
    void SaveGame(MUIElement element)
    {
        SaveDataInterface.Save();
    }
    
    void AddScore(MUIElement element)
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.AddScore(50000);
        }
    }
    
    /// <summary>
    /// xp is a static field, yet each XP button changes it only when an RPGManager instance exists.
    /// </summary>
    void Add100XP(MUIElement element)
    {
        if (RPGManager.instance != null)
        {
            RPGManager.xp += 100;
        }
    }
    
    void Add1000XP(MUIElement element)
    {
        if (RPGManager.instance != null)
        {
            RPGManager.xp += 1000;
        }
    }
    
    void Add10000XP(MUIElement element)
    {
        if (RPGManager.instance != null)
        {
            RPGManager.xp += 10000;
        }
    }
    
    void Add100000XP(MUIElement element)
    {
        if (RPGManager.instance != null)
        {
            RPGManager.xp += 100000;
        }
    }
    
    void EnableShadows(MUIElement element)
    {
        ToggleShadows(true);
    }
    
    void DisableShadows(MUIElement element)
    {
        ToggleShadows(false);
    }
    
    /// <summary>
    /// Only directional lights present in the scene when the button is pressed are changed, to hard
    /// shadows or none; other light types keep their setting.
    /// </summary>
    void ToggleShadows(bool on)
    {
        var lights = UnityEngine.Object.FindObjectsOfType(typeof(Light)) as Light[];
        var i = 0;
        while (i < lights.Length)
        {
            if (lights[i].type == LightType.Directional)
            {
                if (on)
                {
                    lights[i].shadows = LightShadows.Hard;
                }
                else
                {
                    lights[i].shadows = LightShadows.None;
                }
            }
            i++;
        }
    }
}
