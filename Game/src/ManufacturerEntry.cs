/*
 * Manufacturer data: a logo texture and a link that the deck shop opens when its logo is tapped.
 */
using UnityEngine;

[System.Serializable]
public class ManufacturerEntry : ManagedEntry
{
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef logo;

    public string urlLink;
}

[System.Serializable]
public class ManufacturerData
{
    public ManufacturerEntry[] entries;
}
