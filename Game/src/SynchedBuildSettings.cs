/*
 * Holds the social, review, store and gift URLs that BuildSetting entries reach through
 * synchedBuild.
 */
using System;

[Serializable]
public class SynchedBuildData : ManagedEntry {
    public string twitterURL;
    public string facebookURL;
    public string appleReviewURL;
    public string moreGamesURL;
    public string giftURL;
    public string socialLinkURL_apple;
    public string socialLinkURL_android;
}

[Serializable]
public class SynchedBuildSettingsData {
    public SynchedBuildData[] entries;
}
