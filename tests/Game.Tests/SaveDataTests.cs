/*
 * Boots from save folders and checks the JSON catalogue lookups and what survives a restart. The
 * reboot tests reuse one folder, so a second Boot reads what the first one stored. Values changed
 * after Save, such as xp set back to 0, show that the reloaded values come from the saved data and
 * not from memory.
 */
using System.Collections.Generic;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void CatalogueFindsEntriesByIdTypeAndPath()
	{
		TestData.Boot();

		Assert.Equal("character", JsonManager.GetItem<EquippableSlot>(1377098319).displayName);
		// The same object comes back through the base entry type and through the slot type; an ID
		// with no entry gives null.
		Assert.Same(JsonManager.GetItem<ManagedEntry>(1377098319), JsonManager.GetItem<EquippableSlot>(1377098319));
		Assert.Null(JsonManager.GetItem<EquippableSlot>(12345));
		EquipmentData equipment = (EquipmentData)JsonManager.GetJsonData(typeof(EquipmentData));
		Assert.Contains(equipment.entries, e => e.id == 922063207);
		Assert.IsType<TuningData>(JsonManager.JsonData["assets/json/remotesync/tuning_data.json.txt.asset"]);
		Assert.Equal(1377098319, Util.ReferenceToUint("character"));
		Assert.NotNull(MasterObject.build);
	}

	[Fact]
	public void SavedValuesSurviveARestart()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		Assert.Equal(0, SaveDataInterface.Get("Total_Games"));

		RPGManager.xp = 500;
		SaveDataInterface.Set("Total_Games", 7);
		SaveDataInterface.Save();
		RPGManager.xp = 0;

		TestData.Boot(folder);
		Assert.Equal(500, RPGManager.xp);
		Assert.Equal(7, SaveDataInterface.Get("Total_Games"));
		// A key that was never set reads as 0.
		Assert.Equal(0, SaveDataInterface.Get("Total_Bails"));
	}

	[Fact]
	public void EachStartOfTheAppIsCountedOnce()
	{
		string folder = TestData.NewFolder();
		TestData.Boot(folder);
		TestData.Boot(folder);

		// Two boots of one folder count two starts, so each boot adds exactly one and the count
		// carries across the restart.
		Assert.Equal(2, RPGManager.totalAppStartCount);
	}
}
