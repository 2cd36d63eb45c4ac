/*
 * Rebuilds the stats list each time the screen is enabled. It refreshes stats, returns the old
 * pooled rows, and fills a main entry through a placeholder dictionary covering five collection
 * bonuses, character stats, level and XP. Rows then come from JSON list data read by reflection.
 * Bonus info buttons open a dialog whose values InfoClicked picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIStatsScreen : GUIScreenBase 
{
	static internal GUIStatsScreen instance
	{
		get { return DisabledSingleton<GUIStatsScreen>.instance; }
	}

	public MUIList list;
	[RequireType(typeof(ListDataWrapper))]
	public RemoteSyncFolderRef listDataPath;

    public override void OnScreenEnabled(bool on)
    {
        if(on)
        {
            GameManager.instance.UpdateStats();

            // Dynamic rows go back to the pool before the list is cleared.
            for (int ii = 0; ii < list.GetDynamicLength(); ii++)
            {
                Pool.Destroy(list.GetDynamicElement(ii));
            }

            list.Clear();

			object wrapper =  JsonManager.JsonData[listDataPath];
			System.Type wrapperType = wrapper.GetType();
			// The wrapper object must have a field named entries holding ManagedEntryRef values.
			System.Reflection.FieldInfo entryRefs = wrapperType.GetField("entries");
			ManagedEntryRef[] wrapperEntries = (ManagedEntryRef[]) entryRefs.GetValue(wrapper);
            
            Transform mainEntry = Pool.Instantiate(AssetManager.GetAsset<Transform>("StatMainEntry"), Vector3.zero, Quaternion.identity);
            
            Dictionary<string, object> replacementData = new Dictionary<string, object>();

			// Bonuses 0 to 4 are cast to CollectionBonus, and each index builds its own keys, such
			// as text_bonus0_toggle.
			for (int ii = 0; ii < 5; ii++)
            {
				CollectionBonus bonus = (CollectionBonus) ii;
				
				string bonusName = " " + RPGManager.GetCollectionBonusName(bonus);

				bool isBonusEnabled = (RPGManager.GetCollectionBonus(bonus) > 0);                

				// Exactly one of the normal and gray texts is toggled on, depending on whether the
				// bonus is above zero.
				replacementData["text_bonus" + ii + "_toggle"] = isBonusEnabled;
				replacementData["text_bonus_gray" + ii + "_toggle"] = !isBonusEnabled;
				replacementData["text_bonus" + ii] = (Util.GetLocalizedString(1862215645) + bonusName);
				replacementData["text_bonus_gray" + ii] = (Util.GetLocalizedString(853466000) + bonusName); 
                replacementData["button_bonus" + ii] = new MUIButton.ButtonReplacementData(InfoClicked, bonus);
            }
            
            replacementData["image_character"] = AssetManager.GetAsset<MUITextureAsset>(GameManager.activeCharacter.icon);
			replacementData["text_tap"] = RPGManager.GetStat(RPGStatType.Tap);
			replacementData["text_hold"] = RPGManager.GetStat(RPGStatType.Hold);
			replacementData["text_up"] = RPGManager.GetStat(RPGStatType.Up);
			replacementData["text_down"] = RPGManager.GetStat(RPGStatType.Down);
			replacementData["text_level"] = (Util.GetLocalizedString(1454790235) + " " + RPGManager.level);
			// XP still needed, such as 5000 for the next level minus 4200 held, giving 800.
			replacementData["text_xp_till_next_level"] = (Util.GetLocalizedString(1993924188) + " " + (RPGManager.ConvertLevelToXP(RPGManager.level + 1) - RPGManager.xp).ToString("N0"));
			replacementData["button_statinfo"] = new MUIButton.ButtonReplacementData(StatInfoClicked, null);
            
            Util.DoReplacements(mainEntry, replacementData);
            
            list.AddListElement(mainEntry.gameObject);

			List<ManagedEntryRef> saveRefs = new List<ManagedEntryRef>();
			
			foreach (ManagedEntryRef wrapperEntry in wrapperEntries)
			{
				ListEntryData wrapperListEntryData = (ListEntryData) JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][wrapperEntry.id];
				
				// Setup each progression entry
				Transform newEntry = wrapperListEntryData.Setup();

				// Entries whose Setup returns null are skipped, and only added rows keep their
				// refs.
				if(newEntry != null)
				{
					list.AddListElement(newEntry.gameObject);
					saveRefs.Add(wrapperEntry);
				}	
			}

			list.SetCustomData(saveRefs.ToArray());
            
            GameManager.instance.SetupShellLine(1880306665);
            if (GameManager.skaterAnimationController != null)
            {
                GameManager.skaterAnimationController.Shell_Stats = true;
            }
            
            Analytics.Screen("Stats");
        }
    }

    private void StatInfoClicked(MUIElement elem)
    {
        DialogGenerator.DoStatInfoDialog();
    }

    private void InfoClicked(MUIElement elem)
    {
        // The bonus comes from the button's custom data. At 0 the dialog shows level 1 with no
        // next value, at 1 to 4 the current and next, and at 5 or more only the current.
        CollectionBonus bonus = (CollectionBonus) elem.customData;
        
        bool usingNextValue = true;
        
        int currentAmount = RPGManager.GetCollectionBonus(bonus);
        
        if (currentAmount == 0)
        {
            usingNextValue = false;
            currentAmount = 1;
        }
        else if (currentAmount >= 5)
        {
            usingNextValue = false;
        }
        
        DialogGenerator.DoBonusDialog(bonus, currentAmount, usingNextValue);
    }
}
