/*
 * Describes one deck-shop category loaded from data and binds it to a pooled list row. Refresh
 * calls GetStatus, which reads the referenced map entry and progression rules, to decide whether
 * the row shows as unlocked, locked or coming soon. It then fills a replacement dictionary that
 * Util.DoReplacements applies to the row: unlocked rows show each collection's icon, and locked
 * rows name the map from the previous page. A click on the row re-checks the status and, only when
 * unlocked, stores the category in GameManager.activeCategory and switches to the collection
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DeckShopCategoryEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef name;

    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon;
    
    [RequireType(typeof(MapEntry))]
    public ManagedEntryRef map;

    [RequireType(typeof(DeckShopCollectionEntry))]
    public ManagedEntryRef[] collections;

    /// <summary>
    /// Page index of this category on the category screen, updated by Refresh only while in the
    /// menu; it stays 0 until then.
    /// </summary>
    private int myPage = 0;

    public DeckShopCategoryEntry()
    {

    }

    public int GetPage()
    {
        return myPage;
    }

    protected override Transform CreateIfValid()
    {
        Transform transform = Pool.Instantiate(AssetManager.GetAsset<Transform>("DeckShopCategoryEntry"));
        return transform;
    }

    public override void Refresh(Transform t)
    {
        if (GameManager.instance.IsMenu())
        {
            // The page is looked up from the screen using this row's transform, so it follows
            // wherever the row is placed.
            myPage = GUIDeckShopCategoryScreen.instance.GetCategoryPage(t);
        }
        
        bool isUnlocked;
        bool isComingSoon;
        // The MapEntry that GetStatus returns is ignored here; only the two flags are used.
        GetStatus(this, out isUnlocked, out isComingSoon);

        var replacements = new Dictionary<string, object>();
        // The button carries this entry as its custom data, which CategoryClicked casts back.
        replacements.Add("button", new MUIButton.ButtonReplacementData(CategoryClicked, this));
        // Exactly one of the three screen toggles is true for any flag pair, and coming soon wins:
        // unlocked false with coming soon true shows only the coming-soon screen.
        replacements.Add("screen_unlocked_toggle", isUnlocked && !isComingSoon);
        replacements.Add("screen_locked_toggle", !isUnlocked && !isComingSoon);
        replacements.Add("screen_comingsoon_toggle", isComingSoon);
        replacements.Add("text_category_name", Util.GetLocalizedString(name));

        if (isUnlocked)
        {
            // Keys are icon0, icon1 and so on, in the order of the collections array.
            for (int i = 0; i < collections.Length; ++i)
            {
                DeckShopCollectionEntry collectionEntry = JsonManager.GetItem<DeckShopCollectionEntry>(collections[i].id);
                replacements.Add("icon" + i, collectionEntry.icon);
            }
        }
        else if (myPage > 0)
        {
            // A locked row on page N names the map at index N-1, e.g. page 2 reads map info 1;
            // page 0 gets no locked text because there is no earlier page.
            MapInfo mapInfo = ProgressionManager.instance.GetMapInfo(myPage - 1);
            if(mapInfo != null)
            {
                replacements.Add("text_collection_locked", Util.GetLocalizedString(468237952, Util.GetLocalizedString(mapInfo.entry.name)));
            }
        }

        Util.DoReplacements(t, replacements);
    }

    /// <summary>
    /// Defaults to locked and coming soon, so a category with a non-positive map id, or a map that
    /// cannot be resolved, shows as coming soon. Otherwise coming soon copies the map's flag, and
    /// unlocked needs the map's unlock rule complete and the map not coming soon. Returns the map
    /// entry, or null when the id is not positive.
    /// </summary>
    private static MapEntry GetStatus(DeckShopCategoryEntry entry, out bool isUnlocked, out bool isComingSoon) 
    {
        isUnlocked = false;
        isComingSoon = true;
        if (entry.map.id > 0)
        {
            MapEntry mapEntry = JsonManager.GetItem<MapEntry>(entry.map);
            if (mapEntry != null)
            {
                isComingSoon = mapEntry.comingSoon;
                isUnlocked = ProgressionManager.instance.IsRuleComplete(mapEntry.unlock) && !isComingSoon;
            }
            return mapEntry;
        }
    	return null;
    }

    /// <summary>
    /// Status is checked again on click rather than trusting the last Refresh, so a row drawn
    /// before the unlock changed cannot open a locked category.
    /// </summary>
    public static void CategoryClicked(MUIElement element)
    {
        DeckShopCategoryEntry entry = element.customData as DeckShopCategoryEntry;
        if(entry != null)
        {
            bool isUnlocked;
            bool isComingSoon;
            GetStatus(entry, out isUnlocked, out isComingSoon);
            if(isUnlocked)
            {
                // The category is stored before the screen change so it is already set when the
                // collection screen opens.
                GameManager.activeCategory = entry;
                GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true);
            }
        }
    }
}

/// <summary>
/// Serializable container holding the array of category entries.
/// </summary>
[System.Serializable]
public class DeckShopCategoryData
{
    public DeckShopCategoryEntry[] entries;
}
