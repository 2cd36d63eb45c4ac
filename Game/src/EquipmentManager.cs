/*
 * Keeps the player's equipped item for each slot as save data entries, seeds them from the slot
 * definitions in the equipment JSON, and raises EquipmentUpdated whenever a slot is set. The same
 * definitions supply the default items that InventoryManager merges into its starting inventory.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class EquipmentManager : Saveable {
    internal static EquipmentManager instance //accessor for instance
    {
        get {
            return Singleton<EquipmentManager>.instance;
        }
    }

    /// <summary>
    /// Loaded from JsonManager on first access and then kept for later calls.
    /// </summary>
    private EquippableSlot[] _equipmentSlotsData = null;
    private EquippableSlot[] equipmentSlotsData {
        get {
            if (_equipmentSlotsData == null) {
                EquipmentData equipmentData = (EquipmentData)JsonManager.GetJsonData(typeof(EquipmentData));
                _equipmentSlotsData = equipmentData.entries;
            }
            return _equipmentSlotsData;
        }
    }

    public Dictionary<int, SaveDataInterface.DataEntry> equipmentSlots = new Dictionary<int, SaveDataInterface.DataEntry>();

    public static event Action EquipmentUpdated;

    public void SetSlot(int slot, int item) {
        // A slot id not created by AddDefaults throws KeyNotFoundException; listeners get the
        // event after the value is set.
        equipmentSlots[slot].Set(item);
        if (EquipmentUpdated != null)
            EquipmentUpdated();
    }

    public int GetSlot(int slot) {
        return (int)equipmentSlots[slot].Get();
    }

    public override void AddDefaults() {
        base.AddDefaults();


        for(int i = 0; i < equipmentSlotsData.Length; i++) {
            var slotData = equipmentSlotsData[i];
            if (!(slotData.defaultItem == 0x0)) {
                // Each slot starts with its default item's id, or 0 when it has none; a duplicate
                // slot id would make Add throw.
                equipmentSlots.Add(slotData.id, new SaveDataInterface.DataEntry(slotData.defaultItem.id, slotData.id.ToString()));
            } else {
                equipmentSlots.Add(slotData.id, new SaveDataInterface.DataEntry(0, slotData.id.ToString()));
            }
        }
    }

    public override void Load() {
        base.Load();
    }

    public override void Save() {
        base.Save();
    }


    public Dictionary<int, int> GetDefaultInventory() {
        Dictionary<int, int> defaultInventory = new Dictionary<int, int>();

        for (int i = 0; i < equipmentSlotsData.Length; i++) {
            var slotData = equipmentSlotsData[i];
            if(slotData.defaultItem != 0x0) {
                // Each default item counts once, so an item that is the default in two slots still
                // maps to 1.
                defaultInventory[slotData.defaultItem] = 1;
            }
        }

        return defaultInventory;
    }

}
