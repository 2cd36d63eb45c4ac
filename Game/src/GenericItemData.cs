/*
 * Serializable array of plain Item entries, each with an id, a name and a prefab reference.
 */
using System;

[Serializable]
public class GenericItemData 
{
    public Item[] entries;
}
