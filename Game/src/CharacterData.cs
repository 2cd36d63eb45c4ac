/*
 * Builds one character row for a selection list and handles taps on it. Refresh reads ownership
 * from InventoryManager and the equipped character from EquipmentManager, then fills the row
 * through Util.DoReplacements. The button carries this entry as custom data so the click handler
 * can recover it. The handler re-reads ownership at click time and then either equips the
 * character or opens the purchase screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterEntry : EquippableEntry
{
    public string scene;
    public bool isFemale;

    public LevelProgressionValues[] levelProgression;

    protected override Transform CreateIfValid()
    {
        GeneratedPlugin.DebugLogError("created entry??");
        return Pool.Instantiate( AssetManager.GetAsset<Transform>( "CharacterSelectEntry" ) );
    }

    public override void Refresh( Transform t )
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict["icon"] = icon;
		dict["name"] = Util.GetLocalizedString(nameEntry);
		
        bool isOwned = InventoryManager.instance.GetItemCount( item.id ) > 0;
		// Equipped implies owned: an unowned item id that matches the slot still reads as not
		// equipped.
		bool isEquipped = isOwned && EquipmentManager.instance.GetSlot( SlotTypes.Slot_Character_Key ) == item.id;
        
		dict["screen_unlocked_toggle"] = isOwned;
		dict["screen_locked_toggle"] = !isOwned;
		dict["screen_selected_toggle"] = isEquipped;

        dict["button"] = new MUIButton.ButtonReplacementData( CharacterClickedCallback, this );
        
        // Price and XP fields are written only for unowned characters; for owned ones this call
        // sets neither them nor the gold and cash toggles.
        if (!isOwned)
        {
            dict["text_xp"] = "+"+xp.ToString("N0")+" XP";
            
            bool showGold = premiumCurrencyCost > 0;
            bool showCash = baseCurrencyCost > 0;
            
            dict["screen_gold_toggle"] = showGold;
            dict["screen_cash_toggle"] = showCash;
            
            if (showCash)
            {
                // '}' prefixes base-currency amounts and '{' premium ones, matching the cash and
                // gold panels.
                dict["text_cash"] = "}" + baseCurrencyCost;
            }

            if (showGold)
            {
                dict["text_gold"] = "{" + premiumCurrencyCost;
            }
        }

        Util.DoReplacements( t, dict );
    }
    
    private void CharacterClickedCallback( MUIElement element )
    {
        CharacterEntry entry = element.customData as CharacterEntry;
        
        bool isOwned = InventoryManager.instance.GetItemCount( entry.item.id ) > 0;
    	bool isEquipped = isOwned && EquipmentManager.instance.GetSlot( SlotTypes.Slot_Character_Key ) == entry.item.id;
        
        if ( isEquipped )
        {
            return;
        }

        // Owned: equip it, make it the active character, respawn the skater, refresh the list and
        // save. Unowned: hand the entry to the purchase screen and switch to that screen.
        if (isOwned)
        {
            SoundManager.PlayOneShot("Character_Equip");
            EquipmentManager.instance.SetSlot(SlotTypes.Slot_Character_Key, entry.item);
            GameManager.activeCharacter = entry;
            GameManager.instance.SpawnSkater();
            
            GUICharacterScreen.instance.RefreshList();
            SaveDataInterface.Save();
		}
		else
		{
			GUICharacterPurchaseScreen.instance.characterEntry = entry;
			GUIManager.ChangeScreen( GUICharacterPurchaseScreen.instance, true, true );
        }
    }
}

[Serializable]
public class CharacterEntryData
{
    public CharacterEntry[] entries;
}
