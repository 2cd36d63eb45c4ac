/*
 * Lists the scenes to build by path, with flags for a low-end variant, bundling, and disabling the
 * high-end or low-end build.
 */
using System;

[Serializable]
public class SceneToBuildEntry : ManagedEntry
{
    [DefaultNameField]
    public string path;
    public bool hasLowEnd;
    public bool bundle;
    public bool bundleLowEnd;
    public bool disableLowEnd;
    public bool disableHighEnd;
}

[Serializable]
public class SceneToBuildData
{
    public SceneToBuildEntry[] entries;
}
