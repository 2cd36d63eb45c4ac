/*
 * Fades a full-screen image in or out, and can show a loading panel with a random hint and a logo.
 * ActivateFade sets the colour, direction and starting alpha, then enables the screen. Update
 * steps the alpha each frame while isActive is true, and a fade out disables the screen once alpha
 * reaches zero. Callers poll IsDone to learn when the fade has finished. Hints load once into
 * static lists and are drawn without repeats until every hint has been shown, after which the pool
 * refills.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GUILoadingScreen : GUIScreenBase {
	
    internal static GUILoadingScreen instance {
        get {
            return DisabledSingleton<GUILoadingScreen>.instance;
        }
    }
    public MUIImage fadeImage;
    public GameObject loadingScreen;
    public GameObject logoScreen;
    public BitmapTextRenderer hintText;
    public MUIImage logoImage;
    /// <summary>
    /// fadeTimer counts seconds since the last ActivateFade, and fadeTime is the target duration.
    /// </summary>
    private float fadeTimer;
    private float fadeTime;
    private bool fadingOn;
    /// <summary>
    /// Only timed fades set this flag; Update clears it at the end.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// hints holds every entry, while hintsToDisplay holds those not yet shown in the current
    /// round.
    /// </summary>
    private static List<HintEntry> hints = new List<HintEntry>();
    private static List<HintEntry> hintsToDisplay = new List<HintEntry>();
    /// <summary>
    /// This is set even when the hint data is missing, so the load is attempted only once.
    /// </summary>
    private static bool areHintsInitialized = false;
    public bool IsDone()
    {
        // This is also true before any fade and after zero-time fades, because neither of those
        // sets isActive.
        return !this.isActive;
    }
    public void ActivateWhiteFade(bool on, float time, bool isLoadingScreen = false)
    {
        this.ActivateFade(Color.white, on, time, isLoadingScreen);
    }
    public void ActivateBlackFade(bool on, float time, bool isLoadingScreen)
    {
        this.ActivateFade(Color.black, on, time, isLoadingScreen);
    }
    public void ActivateFade(Color color, bool on, float time, bool isLoadingScreen)
    {
        this.fadeTimer = 0f;
        this.fadeTime = time;
        this.fadingOn = on;
        // A hint is picked only when fading in from a disabled screen, so a fade in on a screen
        // that is already visible keeps the current hint.
        if (on && !base.gameObject.activeSelf)
        {
            if (!GUILoadingScreen.areHintsInitialized)
            {
                HintData hintData = (HintData)JsonManager.GetJsonData(typeof(HintData));
                if (hintData != null && hintData.entries != null)
                {
                    for (int i = 0; i < hintData.entries.Length; i++)
                    {
                        GUILoadingScreen.hints.Add(hintData.entries[i]);
                    }
                    GUILoadingScreen.hintsToDisplay.Clear();
                    GUILoadingScreen.hintsToDisplay.AddRange(GUILoadingScreen.hints);
                }
                GUILoadingScreen.areHintsInitialized = true;
            }
            if (this.hintText != null && GUILoadingScreen.hintsToDisplay.Count > 0)
            {
                // The upper bound is exclusive, so the index is always a valid position.
                int index = UnityEngine.Random.Range(0, GUILoadingScreen.hintsToDisplay.Count);
                this.hintText.SetText(Util.GetLocalizedString(1147000369) + " " + Util.GetLocalizedString(GUILoadingScreen.hintsToDisplay[index].hint));
                GUILoadingScreen.hintsToDisplay.RemoveAt(index);
                // With three hints, three fade-ins show each one once. The fourth draws from the
                // full pool again and can repeat the last hint.
                if (GUILoadingScreen.hintsToDisplay.Count == 0)
                {
                    GUILoadingScreen.hintsToDisplay.AddRange(GUILoadingScreen.hints);
                }
            }
        }
        if (fadingOn && this.logoImage != null)
        {
            if (GameManager.activeEventCategory == EventCategory.Ladder)
            {
                this.logoImage.SetImageTexture(GUIWarmupScreen.logo);
            }
            else
            {
                this.logoImage.SetImageTexture(GameManager.instance.logo);
            }
        }
        this.fadeImage.SetColor(color);
        // A zero time switches visibility at once without using Update's timed stepping, and
        // isActive is left as it was.
        if (time == 0f)
        {
            if (fadingOn && !base.gameObject.activeSelf)
            {
                this.SetEnabled(true);
                this.loadingScreen.SetActive(isLoadingScreen);
                this.logoScreen.SetActive(isLoadingScreen && GameManager.instance.logo != null);
                this.SetAlpha(1f);
            }
            else if (!fadingOn && base.gameObject.activeSelf)
            {
                this.SetEnabled(false);
            }
        }
        else
        {
            // A timed fade starts from the opposite end: alpha 0 when fading in, 1 when fading
            // out.
            if (!base.gameObject.activeSelf)
            {
                this.SetEnabled(true);
                this.loadingScreen.SetActive(isLoadingScreen);
                this.logoScreen.SetActive(isLoadingScreen && GameManager.instance.logo != null);
            }
            if (fadingOn)
            {
                this.SetAlpha(0f);
            }
            else if (!fadingOn)
            {
                this.SetAlpha(1f);
            }
            this.isActive = true;
        }
    }
    public virtual void Update()
    {
        if (!this.isActive)
        {
            return;
        }
        this.fadeTimer += Time.deltaTime;
        // For example, fadeTime 0.5 after 0.25s gives 0.5. The clamp keeps overshooting frames
        // within 0 to 1.
        float fadeAlpha = Mathf.Clamp01(this.fadeTimer / this.fadeTime);
        if (!this.fadingOn)
        {
            fadeAlpha = 1f - fadeAlpha;
        }
        this.SetAlpha(fadeAlpha);
        // A finished fade in leaves the screen enabled at full alpha. Only a fade out disables it.
        if (this.fadingOn && fadeAlpha >= 1f)
        {
            this.isActive = false;
        }
        else if (!this.fadingOn && fadeAlpha <= 0f)
        {
            this.isActive = false;
            this.SetEnabled(false);
        }
    }
    public void SetAlpha(float alpha)
    {
        this.fadeImage.SetAlpha(alpha);
        // The panel uses alpha squared, so it trails the backdrop: a backdrop at 0.5 puts the
        // panel at 0.25.
        this.SetAlphaRecursively(this.loadingScreen.transform, alpha * alpha);
    }
    /// <summary>
    /// Walks every descendant depth first and sets alpha on each MUIImage and BitmapTextRenderer it
    /// finds. Other components are left alone.
    /// </summary>
    private void SetAlphaRecursively(Transform parent, float alpha)
    {
        MUIImage component = parent.GetComponent<MUIImage>();
        if (component != null)
        {
            component.SetAlpha(alpha);
        }
        BitmapTextRenderer component2 = parent.GetComponent<BitmapTextRenderer>();
        if (component2 != null)
        {
            // Color is a struct, so it is copied, changed and assigned back for the change to take
            // effect.
            Color color = component2.color;
            color.a = alpha;
            component2.color = color;
        }
        foreach (Transform parent2 in parent)
        {
            this.SetAlphaRecursively(parent2, alpha);
        }
    }
    public float GetAlpha()
    {
        return this.fadeImage.GetAlpha();
    }
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
        }
    }
}
