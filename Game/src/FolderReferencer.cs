/*
 * Holds a list of Unity objects; ObjectShouldBeAdded accepts every object unless a subclass
 * overrides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FolderReferencer : ScriptableObject
{
    public List<Object> dataList = new List<Object>();

    public virtual bool ObjectShouldBeAdded(Object o)
    {
        return true;
    }
}
