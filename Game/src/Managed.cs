/*
 * Gives data records a numeric id and a display name, and lets other records point to them through
 * ManagedEntryRef, a small wrapper around that id. References compare by id rather than by object
 * and convert to and from int implicitly. They print as the display name of the matching entry in
 * JsonManager's ManagedEntry dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ManagedEntry
{
    [LockedInEditor]
    public int id;
    public string displayName = String.Empty;
}

[Serializable]
public class ManagedEntryRef
{
    [LockedInEditor]
    public int id;

    public ManagedEntryRef()
    {
    }

    public ManagedEntryRef(int idIn)
    {
        this.id = idIn;
    }

    /// <summary>
    /// Reads mer.id, so converting a null reference throws NullReferenceException.
    /// </summary>
    public static implicit operator int(ManagedEntryRef mer)
    {
        return mer.id;
    }

    public static implicit operator ManagedEntryRef(int i)
    {
        return new ManagedEntryRef(i);
    }

    /// <summary>
    /// Two nulls are equal and one null is unequal; otherwise the ids decide, so two separate
    /// objects with id 7 compare equal.
    /// </summary>
    public static bool operator ==(ManagedEntryRef a, ManagedEntryRef b)
    {
        if (ReferenceEquals(a, null))
        {
            if (ReferenceEquals(b, null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else 
        {
            if (ReferenceEquals(b, null))
            {
                return false;
            }
            else
            {
                return a.id == b.id;
            }
        }
    }

    public static bool operator !=(ManagedEntryRef a, ManagedEntryRef b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        // The exact type check means an object of any other type, a subclass included, never
        // equals a ref.
        if (ReferenceEquals(obj, null) || obj.GetType() != typeof(ManagedEntryRef))
        {
            return false;
        }

        ManagedEntryRef mer = (ManagedEntryRef)obj;

        return this == mer;
    }

    public override int GetHashCode()
    {
        // Hashes by id so that refs which are equal under == land in the same hash bucket.
        return id.GetHashCode();
    }

    public override string ToString()
    {
        // Returns empty when the dictionary is null, lacks the ManagedEntry type, or has no entry
        // with this id. Otherwise it walks the pairs until a key matches.
        if (JsonManager.ManagedEntriesDictionary != null)
        {
            Dictionary<int, ManagedEntry> dict;
            if (JsonManager.ManagedEntriesDictionary.ContainsKey(typeof(ManagedEntry)) == false)
            {
                return String.Empty;
            }
            else
            {
                dict = JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)];

                foreach (KeyValuePair<int, ManagedEntry> kvp in dict)
                {
                    if (kvp.Key == id)
                    {
                        return kvp.Value.displayName;
                    }
                }
            }
        }

        return String.Empty;
    }
}
