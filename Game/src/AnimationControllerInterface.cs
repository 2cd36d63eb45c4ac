/*
 * Mirrors a set of public flags and floats onto the Animator that sits on the same object, so
 * other code only sets fields, directly or through the float-taking Toggle_ methods, and Update
 * forwards them on the next frame. Most flags are held, and the Animator sees them for as long as
 * the caller leaves them set. Reset and the Shell_ flags are one-shot pulses that Update clears
 * right after forwarding them. The static helpers ignore this instance and query layer 0 of
 * GameManager.skaterAnimator for the three bail states.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimationControllerInterface : MonoBehaviour
{
    public bool Bail = false, Bail_Left = false, Bail_Right = false, Begin = false, Kick = false, Carve = false, Brake = false, Stop = false,
        Ollie = false, Grounded = false, TurnLeft = false, TurnRight = false, Crouch = false, CurbPop = false, KickFlip = false,
        HeelFlip = false, PopShuvIt = false, HardFlip = false, Varial = false, LandPrep = false;
    /// <summary>
    /// Set only by Reset(). Update forwards it to the "Reset" parameter once and then clears it.
    /// </summary>
    private bool reset = false;
    public bool ChinatownStreet = false, ChinatownBanks = false, ChinatownHalfPipe = false, ChinatownStreetAdvanced = false, ChinatownTutorial = false, DowntownSpot2 = false;

    public bool Shell_Landing = false, Shell_MainMenu = false, Shell_Options = false, Shell_Character = false, Shell_Stats = false, Shell_Customize = false, Shell_DeckShop = false,
        Shell_DeckPurchase = false, Shell_Currency = false, Shell_CurrencyList = false, Shell_Purchase_Character = false, Shell_Purchase_Board = false, Shell_Purchase_Sticker = false;

    /// <summary>
    /// Full "Layer.State" paths, because AnimatorStateInfo.IsName is matched against them.
    /// GetBailParams also stores them in the BailParams it returns.
    /// </summary>
    private static string
        bail_forward = "Bail.Bail_Forward",
        bail_left    = "Bail.Bail_Left",
        bail_right   = "Bail.Bail_Right";


    public float Speed = 0, Y_Speed = 0, Direction = 0, TurnAngle = 0, CrouchAmount;

    /// <summary>
    /// Cached in Start. Until then Update returns early, so any flags set before Start stay in the
    /// fields and are sent on the first frame that has an animator.
    /// </summary>
    Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Clears every flag and float in one call and raises the one-shot reset, so the Animator's
    /// "Reset" parameter is true for exactly one Update. Any Shell_ pulse set earlier in the same
    /// frame is dropped.
    /// </summary>
    public void Reset()
    {
        reset = true;
        Bail = false;
        Bail_Left = false;
        Bail_Right = false;
        Begin = false;
        Kick = false;
        Carve = false;
        Brake = false;
        Stop = false;
        Ollie = false;
        Grounded = false;
        TurnLeft = false;
        TurnRight = false;
        Crouch = false;
        CurbPop = false;
        KickFlip = false;
        HeelFlip = false;
        PopShuvIt = false;
        HardFlip = false;
        Varial = false;
        LandPrep = false;
        ChinatownStreet = false;
        ChinatownBanks = false;
        ChinatownHalfPipe = false;
        ChinatownStreetAdvanced = false;
        ChinatownTutorial = false;
        DowntownSpot2 = false;
        Shell_Landing = false;
        Shell_MainMenu = false;
        Shell_Options = false;
        Shell_Character = false;
        Shell_Stats = false;
        Shell_Customize = false;
        Shell_DeckShop = false;
        Shell_DeckPurchase = false;
        Shell_Currency = false;
        Shell_CurrencyList = false;
        Shell_Purchase_Character = false;
        Shell_Purchase_Board = false;
        Shell_Purchase_Sticker = false;
        Speed = 0;
        Y_Speed = 0;
        Direction = 0;
        TurnAngle = 0;
        CrouchAmount = 0;
    }

    /// <summary>
    /// Forwards the value and then clears the field if it was true. For example, Shell_Options =
    /// true in frame N sends true in N, and frame N+1 sends false, unless the caller sets it again.
    /// </summary>
    void SetAndResetBool(string field, ref bool variable)
    {
        animator.SetBool(field, variable);
        if (variable) variable = false;
    }

    void Update()
    {
        if (animator == null) return;
            
        // Reset is written before the other parameters of the same frame.
        SetAndResetBool("Reset", ref reset);
        animator.SetBool("Bail", Bail);
            
        // shell screen triggers
        SetAndResetBool("Shell_Landing", ref Shell_Landing);
        SetAndResetBool("Shell_MainMenu", ref Shell_MainMenu);
        SetAndResetBool("Shell_Options", ref Shell_Options);
        SetAndResetBool("Shell_Character", ref Shell_Character);
        SetAndResetBool("Shell_Stats", ref Shell_Stats);
        SetAndResetBool("Shell_Customize", ref Shell_Customize);
        SetAndResetBool("Shell_DeckShop", ref Shell_DeckShop);
        SetAndResetBool("Shell_DeckPurchase", ref Shell_DeckPurchase);
        SetAndResetBool("Shell_Currency", ref Shell_Currency);
        SetAndResetBool("Shell_CurrencyList", ref Shell_CurrencyList);
        SetAndResetBool("Shell_Purchase_Board", ref Shell_Purchase_Board);
        SetAndResetBool("Shell_Purchase_Character", ref Shell_Purchase_Character);
        SetAndResetBool("Shell_Purchase_Sticker", ref Shell_Purchase_Sticker);

        // Held flags: each keeps whatever value the caller last gave it, with no clearing here.
        animator.SetBool("Begin", Begin);
        animator.SetBool("Brake", Brake);
        animator.SetBool("Kick", Kick);
        animator.SetBool("Carve", Carve);
        animator.SetBool("Ollie", Ollie);
        animator.SetBool("LandPrep", LandPrep);
        animator.SetBool("ChinatownStreet", ChinatownStreet);
        animator.SetBool("KickFlip", KickFlip);
        animator.SetBool("HeelFlip", HeelFlip);
        animator.SetBool("PopShuvIt", PopShuvIt);
        animator.SetBool("ChinatownBanks", ChinatownBanks);
        animator.SetBool("ChinatownHalfPipe", ChinatownHalfPipe);
        animator.SetBool("ChinatownStreetAdvanced", ChinatownStreetAdvanced);
        animator.SetBool("ChinatownTutorial", ChinatownTutorial);
        animator.SetBool("DowntownSpot2", DowntownSpot2);
        animator.SetBool("Bail_Left", Bail_Left);
        animator.SetBool("Bail_Right", Bail_Right);
        animator.SetBool("Stop", Stop);
            
        // CrouchAmount is the only float field that Update forwards.
        animator.SetFloat("CrouchAmount", CrouchAmount);
    }

    //Helpers to turn float into bool to satisfy Controller animation controller issue
    bool IsOn(float on)
    {
        // Any nonzero input counts as on, including negative values and NaN, because NaN != 0 is
        // true.
        return on != 0;
    }

    /// <summary>
    /// Each Toggle_ method only sets a held flag. The Animator sees the change on the next Update.
    /// </summary>
    public void Toggle_Begin(float on)
    {
        Begin = IsOn(on);
    }
    public void Toggle_Kick(float on)
    {
        Kick = IsOn(on);
    }
    public void Toggle_Carve(float on)
    {
        Carve = IsOn(on);
    }
    public void Toggle_Brake(float on)
    {
        Brake = IsOn(on);
    }
    public void Toggle_Stop(float on)
    {
        Stop = IsOn(on);
    }
    public void Toggle_Bail_Left(float on)
    {
        Bail_Left = IsOn(on);
    }
    public void Toggle_Bail_Right(float on)
    {
        Bail_Right = IsOn(on);
    }
    public void Toggle_ChinatownBanks(float on)
    {
        ChinatownBanks = IsOn(on);
    }
    public void Toggle_ChinatownHalfPipe(float on)
    {
        ChinatownHalfPipe = IsOn(on);
    }
    public void Toggle_ChinatownStreetAdvanced(float on)
    {
        ChinatownStreetAdvanced = IsOn(on);
    }
    public void Toggle_ChinatownTutorial(float on)
    {
        ChinatownTutorial = IsOn(on);
    }
    public void Toggle_ChinatownStreet(float on)
    {
        ChinatownStreet = IsOn(on);
    }
    public void Toggle_DowntownSpot2(float on)
    {
        DowntownSpot2 = IsOn(on);
    }

    public void RequestOllieTrick()
    {
        // Random.Range with int arguments excludes the upper bound, so index is 0, 1 or 2, and
        // each trick is picked with equal odds.
        int index = Random.Range(0, 3);
        
        // Update never clears these trick flags. Calling this twice can leave two tricks true
        // until ClearOllieTrick runs.
        switch (index)
        {
            case 0:
                PopShuvIt = true;
                break;
            case 1:
                KickFlip = true;
                break;
            case 2:
                HeelFlip = true;
                break;
        }
    }

    public void ClearOllieTrick()
    {
        PopShuvIt = false;
        KickFlip = false;
        HeelFlip = false;
    }

    /*
	 * Bail helpers
	 */
    public static BailParams GetBailParams()
    {
        // Reads the shared skater animator, layer 0, not this component's animator.
        AnimatorStateInfo state = GameManager.skaterAnimator.GetCurrentAnimatorStateInfo(0);

        // Stays null when the current state is none of the three bail states.
        BailParams bailParams = null;

        if (state.IsName(bail_forward))
        {
            // All three bail states use the same timing values and differ only in name.
            bailParams = new BailParams(bail_forward, 0.0f, 0.5f, true, true);
        }
        else if (state.IsName(bail_left))
        {
            bailParams = new BailParams(bail_left, 0.0f, 0.5f, true, true);
        }
        else if (state.IsName(bail_right))
        {
            bailParams = new BailParams(bail_right, 0.0f, 0.5f, true, true);
        }

        return bailParams;
    }


    public static bool IsBailing()
    {
        AnimatorStateInfo state = GameManager.skaterAnimator.GetCurrentAnimatorStateInfo(0);

        return state.IsName(bail_forward) || state.IsName(bail_left) || state.IsName(bail_right);
    }

    public static float GetBailPct(BailParams bailParams)
    {
        AnimatorStateInfo state = GameManager.skaterAnimator.GetCurrentAnimatorStateInfo(0);

        // Compares hashes, so a value is returned only while the bail state recorded in bailParams
        // is still current, and 0 otherwise. normalizedTime can go past 1 once the state has
        // played through.
        if (state.nameHash == bailParams.nameHash)
        {
            return state.normalizedTime;
        }
        return 0f;
    }
}
