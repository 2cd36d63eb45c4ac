/*
 * Lays out a row of up to four character panels, each driven by a CharacterEntry reference, and
 * routes taps to equip, purchase or upgrade. Refresh does nothing outside the menu. Otherwise, for
 * each slot it resolves the reference through JsonManager, derives locked, owned and equipped
 * state from the entry, and fills slot-suffixed keys such as button0 or icon1 through
 * Util.DoReplacements. Purchase and upgrade taps both hand the chosen entry to
 * GUICharacterPurchaseScreen through its characterEntry field before changing screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LevelProgressionValues
{
    public int level;
    
    public float stat_up;
    public float stat_down;
    public float stat_tap;
    public float stat_hold;

    public int cost_cash;
    public int cost_gold;
}

[Serializable]
public class CharacterPurchaseEntry : ListEntryData
{
    [DefaultNameField]
    [RequireType( typeof( CharacterEntry ) )]
    public ManagedEntryRef[] charactererEntries;
    
    protected override Transform CreateIfValid()
    {
        return Pool.Instantiate( AssetManager.GetAsset<Transform>( "CharacterSelectEntry" ) );
    }

    public override void Refresh( Transform t )
    {
        if ( GameManager.instance == null || !GameManager.instance.IsMenu() )
        {
            return;
        } 
            
        // Always walks four slots regardless of array length; e.g. with three references, slot 3
        // gets button3_toggle false and button_upgrade3_toggle false, and no other keys.
        for( int i = 0; i < 4 ; i++ )
        {   
            bool displayPanel = true;
            
            if (i >= charactererEntries.Length)
            {
                displayPanel = false;
            }
            else if (charactererEntries[i] == null || charactererEntries[i].id <= 0)
            {
                displayPanel = false;
            }
            
            Dictionary<string, object> dict = new Dictionary<string, object>();
            
            dict["button" + i + "_toggle"] = displayPanel;

            if (displayPanel)
            {
                CharacterEntry entry = JsonManager.GetItem<CharacterEntry>(charactererEntries[i]);

                // The upgrade button appears only once tutorial 1 is complete and the character's
                // level is below the tuning maximum.
                if (ProgressionManager.instance.IsTutorial1Complete() && RPGManager.GetCharacterLevel(entry.id) < GameManager.tuningData.Character_MaxLevel)
                {
                    dict["button_upgrade" + i + "_toggle"] = true;
                    dict["button_upgrade" + i] = new MUIButton.ButtonReplacementData(CharacterUpgradeClickedCallback, entry);
                }
                else
                {
                    dict["button_upgrade" + i + "_toggle"] = false;
                }

                bool isEquipped = entry.IsEquipped(SlotTypes.Slot_Character_Key);
                bool isLocked = entry.IsLocked();
                bool isOwned = entry.IsOwned();
                
                // The three state screens are mutually exclusive: locked wins, then unlocked but
                // unowned, then owned.
                dict["screen_locked" + i + "_toggle"] = isLocked;
                dict["screen_unlocked" + i + "_toggle"] = !isLocked && !isOwned;
                dict["screen_owned" + i + "_toggle"] = !isLocked && isOwned;
                
                dict["button" + i] = new MUIButton.ButtonReplacementData(CharacterClickedCallback, entry);

                dict["character_level" + i] = Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.MY_LEVEL) + " " + RPGManager.GetCharacterLevel( entry.id );
                dict["icon" + i] = entry.icon;
                
                if (isLocked)
                {
                    dict["text_locked" + i] = Util.GetLocalizedString(386608502, entry.levelRequired.ToString());
                }
                else if (!isOwned)
                {
                    dict["text_cashprice" + i] = entry.baseCurrencyCost > 0 ? "}"+entry.baseCurrencyCost.ToString("N0") : string.Empty;
                    dict["text_goldprice" + i] = entry.premiumCurrencyCost > 0 ? "{"+entry.premiumCurrencyCost.ToString("N0") : string.Empty;
                    dict["text_xp" + i] = "+"+entry.xp.ToString("N0")+" XP";
                }

                // The first pass applies everything built so far. The dictionary is then cleared,
                // so the second pass below applies only the gray flags, which gray out the icon
                // and background of the equipped character.
                Util.DoReplacements( t, dict );

                dict.Clear();
                
                dict["icon" + i + "_gray"] = isEquipped;
                dict["bg" + i + "_gray"] = isEquipped;
            }
            else
            {
                dict["button_upgrade" + i + "_toggle"] = displayPanel;
            }

            Util.DoReplacements( t, dict );
        }
    }
    
    private void CharacterClickedCallback( MUIElement element )
    {
        CharacterEntry entry = element.customData as CharacterEntry;
        
        bool isEquipped = entry.IsEquipped(SlotTypes.Slot_Character_Key);
        bool isLocked = entry.IsLocked();
        
        // Taps on the equipped character or on a still-locked one do nothing.
        if ( isEquipped || isLocked)
        {
            return;
        }
        bool isOwned = entry.IsOwned();
        if (isOwned)
        {
            EquipmentManager.instance.SetSlot(SlotTypes.Slot_Character_Key, entry.item);
            GameManager.activeCharacter = entry;
            GameManager.instance.SpawnSkater();
            // Unlike the CharacterEntry handler, this plays no sound and calls LoadingCharacter
            // before refreshing the list.
            GUICharacterScreen.instance.LoadingCharacter();
            GUICharacterScreen.instance.RefreshList();
            
            SaveDataInterface.Save();
		}
		else
		{
			GUICharacterPurchaseScreen.instance.characterEntry = entry;
			GUIManager.ChangeScreen( GUICharacterPurchaseScreen.instance, true, true );
        }
    }
    
    /// <summary>
    /// Opens the purchase screen for the tapped character whatever its ownership, so upgrading
    /// shares that screen with buying.
    /// </summary>
    private void CharacterUpgradeClickedCallback( MUIElement element )
    {
        CharacterEntry entry = element.customData as CharacterEntry;
        GUICharacterPurchaseScreen.instance.characterEntry = entry;
        GUIManager.ChangeScreen( GUICharacterPurchaseScreen.instance, true, true );
    }
}

[Serializable]
public class CharacterPurchaseData
{
    public CharacterPurchaseEntry[] entries;
}
