/*
 * ScriptableObject storing the synced data's revision and oaDate; instance starts null.
 */
using UnityEngine;

public class RemoteSyncVersion : ScriptableObject
{
    public int	   svnRevision;
    public double  oaDate;
    public static RemoteSyncVersion instance = null;
}
