/*
 * Serializable array holding every EquippableSlot entry for the equipment data asset.
 */
using System;

[Serializable]
public class EquipmentData
{
    public EquippableSlot[] entries;
}
