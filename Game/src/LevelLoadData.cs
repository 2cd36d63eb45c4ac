/*
 * Holds one queued scene load's name and additive and async flags, plus the 0–1 progress the
 * loader writes.
 */
using System;

[Serializable]
public class LevelLoadData
{
    //data passed in
    public bool additive;
    public bool async;

    //information
    public float loadProgress;

	public string scene = string.Empty;

	public LevelLoadData(string scene, bool additive, bool async)
    {
        this.scene = scene;
        this.additive = additive;
        this.async = async;
    }
}
