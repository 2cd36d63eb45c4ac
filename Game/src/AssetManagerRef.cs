/*
 * Wraps an asset name so that it converts to and from a string and compares by name, with null
 * handled on either side.
 */
using System;

/*
================
AssetManagerRef
A serialized reference to an asset in the AssetManager, by the asset's name.
================
*/
[Serializable]
public class AssetManagerRef
{
	public string name = string.Empty;

	public AssetManagerRef()
	{
	}

	public AssetManagerRef(string nameIn)
	{
		name = nameIn;
	}

	public static implicit operator string(AssetManagerRef amr)
	{
		// Both conversions map null to null, so a missing reference survives a round trip.
		return ReferenceEquals(amr, null) ? null : amr.name;
	}

	public static implicit operator AssetManagerRef(string nameIn)
	{
		return nameIn == null ? null : new AssetManagerRef(nameIn);
	}

	public static bool operator ==(AssetManagerRef a, AssetManagerRef b)
	{
		// Two null refs are equal, and a null and a non-null ref never are, so name is never read
		// through a null.
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			return ReferenceEquals(a, null) && ReferenceEquals(b, null);

		return a.name == b.name;
	}

	public static bool operator !=(AssetManagerRef a, AssetManagerRef b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is AssetManagerRef && this == (AssetManagerRef)obj;
	}

	public override int GetHashCode()
	{
		// Equal names give equal hashes, matching ==, and a null name hashes to 0.
		return name == null ? 0 : name.GetHashCode();
	}

	public override string ToString()
	{
		return name;
	}
}
