/*
 * Describes playlists of audio clips, with flags for looping, bundling, default playlist and
 * shuffle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MusicPlaylistClip
{
    public bool loop = false;
    public bool bundle;
    [RequireType(typeof(AudioClip))]
    public AssetManagerRef audioClip;
}

[Serializable]
public class MusicPlaylistEntry : ManagedEntry
{
    public bool isDefault;
    public bool shuffle;

    public MusicPlaylistClip[] audioClips;
    /// <summary>
    /// Internal, so Unity does not serialize it; it starts empty on each new entry.
    /// </summary>
    internal List<MusicPlaylistClip> unplayedClips = new List<MusicPlaylistClip>();
}

[Serializable]
public class MusicPlaylistData
{
    public MusicPlaylistEntry[] entries;
}
