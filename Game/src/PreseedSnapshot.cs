/*
 * PreseedInfo pairs a prefab with a name and a count, which defaults to 1. PreseedSnapshot holds a
 * list of these entries. Both copy constructors build new PreseedInfo objects, while the prefab
 * Transform reference is shared.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class PreseedInfo
{
    public UnityEngine.Transform prefab;
    public string name = string.Empty;
    public int numberOfPreseeds = 1;

    public PreseedInfo()
    {
    }

    public PreseedInfo(PreseedInfo copyMe)
    {
        this.name = copyMe.name;
        this.prefab = copyMe.prefab;
        this.numberOfPreseeds = copyMe.numberOfPreseeds;
    }
}

/// <summary>
/// Defines a list of preseeds to feed into the Pool (with pool maintenance args), per level
/// </summary>
[Serializable]
public class PreseedSnapshot
{
    public List<PreseedInfo> preseedInfo = new List<PreseedInfo>();

    public PreseedSnapshot()
    {
    }

    public PreseedSnapshot(PreseedSnapshot copyMe)
    {
        this.preseedInfo.Clear();
        // A null source leaves the new list empty instead of throwing.
        if (copyMe == null)
        {
            return;
        }

        for (int i = 0; i < copyMe.preseedInfo.Count; i++)
        {
            this.preseedInfo.Add(new PreseedInfo(copyMe.preseedInfo[i]));
        }
    }
}
