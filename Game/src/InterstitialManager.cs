/*
 * Tracks which ad locations have a cached interstitial and holds the callback to run once a shown
 * ad ends. DidCacheInterstitial adds a location to the cache list, and ShowInterstitial removes it
 * and stores the caller's callback. FinishedInterstitial and FailedToLoadInterstitial run and drop
 * the stored callback and then request a fresh cache. When nothing is cached, ShowInterstitial
 * runs the callback at once instead of storing it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/* Ads Interstitial integration - you should only actually place interstitial during safe time (not the middle of gameplay)
 * https://unity3d.com/ads/resources/interstitial-integration */
public class InterstitialManager : Saveable {

    public static InterstitialManager instance //accessor for instance
    {
        get
        {
            return Singleton<InterstitialManager>.instance;
        }
    }

    private const string defaultLocation = "Default"; // used by some ad networks

    public bool cacheInterstitialOnStartup = true; // cache an interstitial as soon as the game has been created

    /// <summary>
    /// Each location appears at most once, because DidCacheInterstitial skips duplicates.
    /// </summary>
    private List<string> cachedInterstitialLocations = new List<string>(); // supply of currently cached interstitials
    /// <summary>
    /// Holds one pending callback per location, so a second show at the same key replaces the first
    /// callback.
    /// </summary>
    private Dictionary<string, Action> cachedInterstitialCallbacks = new Dictionary<string, Action>(); // callbacks we store to call back when ads are finished

    public override void Init() {
    }

    public bool CanShowInterstitial() {
        return CanShowInterstitial(defaultLocation);
    }

    public bool CanShowInterstitial(string location) {
        // A null location is treated as the default.
        if (location == null) // set default location if null provided
        {
            location = defaultLocation;
        }

        ///Determine whether an Interstitial is ready to show for the location provided.
        bool canShowInterstitial = cachedInterstitialLocations.Contains(location);
        return canShowInterstitial;
    }

    public void ShowInterstitial() {
        ShowInterstitial(defaultLocation, null);
    }

    public void ShowInterstitial(Action callback) {
        ShowInterstitial(defaultLocation, callback);
    }

    public void ShowInterstitial(string location, Action callback) {
        if (location == null) // set default location if null provided
        {
            location = defaultLocation;
        }
        // The cache entry is removed under the given location, while the callback is always
        // stored under "Default".
        if (cachedInterstitialLocations.Contains(location)) {
            cachedInterstitialLocations.Remove(location);
            // A null callback leaves any callback stored earlier in place.
            if (callback != null)
                cachedInterstitialCallbacks[defaultLocation] = callback;
        } else {
            GeneratedPlugin.DebugLogWarning("failed to find cached interstitial");
            // With nothing cached, no ad is shown and the callback runs immediately so the caller
            // can carry on.
            if (callback != null)
                callback();
        }
    }

    private void ToggleShowInterstitialEvents(bool on) {
        if (on) {

        } else {
        }
    }

    // delegates
    private void FinishedInterstitial(string location) {
        ToggleShowInterstitialEvents(false);
        // The key is forced to the default here as well, matching where ShowInterstitial stored
        // the callback.
        location = defaultLocation;
        if (cachedInterstitialCallbacks.ContainsKey(location)) {
            // The callback is invoked and then removed, so each stored callback runs at most once
            // per finish.
            if (cachedInterstitialCallbacks[location] != null) {
                cachedInterstitialCallbacks[location]();
            }
            cachedInterstitialCallbacks.Remove(location);
        }
        CacheInterstitial(location);
    }

    private void FailedToLoadInterstitial(string location) {
        ToggleShowInterstitialEvents(false);
        // Handles the callback the same run-once way as FinishedInterstitial, but keyed on the
        // location as given.
        if (cachedInterstitialCallbacks.ContainsKey(location)) {
            if (cachedInterstitialCallbacks[location] != null) {
                cachedInterstitialCallbacks[location]();
            }
            cachedInterstitialCallbacks.Remove(location);
        }
        CacheInterstitial(location);
    }
    /// <summary>
    /// The interstitial manager does not have a specified gameobject 
    /// </summary>
    /// <param name="location"></param>
    public void CacheInterstitial(string location) {
    }

    private void DidCacheInterstitial(string location) {
        if (!cachedInterstitialLocations.Contains(location)) {
            cachedInterstitialLocations.Add(location);
        }
    }
}
