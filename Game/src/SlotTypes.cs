/*
================
SlotTypes
Ids of the equipment slot entries that the code names (EquipmentSlotEntry ids in the data).
================
*/
public static class SlotTypes
{
	public const int Slot_Character_Key = 1377098319;
}
