/*
 * Names a group of integer buckets; Name is marked as the entry's default name field.
 */
using System;

[Serializable]
public class BucketData
{
    [DefaultNameField]
    public string Name;

    public int[] buckets;
}
