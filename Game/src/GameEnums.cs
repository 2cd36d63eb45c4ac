/*
 * Collects the game-wide enumerations: game flow states, graded touch timing, trick input markers,
 * statistics keys, and the states of purchases, music, scanning, remote sync and time dilation.
 * Values are implicit, so each member's number is its position. Inserting or reordering members
 * renumbers every later member, and that changes what any stored integer means, since Unity
 * serializes enum fields by their number.
 */
using UnityEngine;

public enum ChallengeType
{
    Challenge,
    Achievement
}

/// <summary>
/// None is -1, so the real bonuses run from BonusScore = 0 to BonusTuneUp = 5.
/// NUM_COLLECTION_BONUSES = 6 equals their count and fits as an array length or a loop bound.
/// </summary>
public enum CollectionBonus
{
    None = -1,
    BonusScore,
    BonusCash,
    BonusEnergy,
    AutoPlay,
    DisableBails,
    BonusTuneUp,
    NUM_COLLECTION_BONUSES
}

public enum DeliveryTime
{
    T1,
    T2,
    T3,
    T4,
    T5
}

/// <summary>
/// This uses the same layout, with PickUp = 0 through WeeklyLadder = 4, and NUM_SELECTIONS = 5
/// counts the real categories.
/// </summary>
public enum EventCategory
{
    None = -1,
    PickUp,
    Daily,
    Tournament,
    Ladder,
    WeeklyLadder,
    NUM_SELECTIONS
}

public enum FlipAxis
{
    YZ,
    XZ,
    XY,
    None
}

/// <summary>
/// Each value is a distinct power of two, so inputs combine with bitwise OR. For example, Tap_Down
/// | Swipe_Left is 9, and (flags &amp; GameInputFlags.Swipe_Left) != 0 tests for one of them.
/// </summary>
[System.Flags]
public enum GameInputFlags
{
    None = 0,
    Tap_Down = 1,
    Tap_Hold = 2,
    Tap_Release = 4,
    Swipe_Left = 8,
    Swipe_Right = 16,
    Swipe_Up = 32,
    Swipe_Down = 64
}

public enum GameState
{
    Invalid = -1,
    Splash,
    Startup,
    StartupToMenu,
    Menu,
    MenuToLoading,
    MenuUnLoading,
    MenuLoadingScene,
    Loading,
    InitializeGameplay,
    GameplayToLoading,
    GameplayUnLoading,
    GameplayIntroCamera,
    GameplayWarmup,
    Gameplay,
    Paused,
    Restart,
    Resuming,
    ResultsScreen,
    ExitGameplay,
    Downloading,
    WaitingOnDialog,
    WaitingOnSkater,
    WaitingOnRemoteSync
}

public enum GoogleTrackType
{
    GALevel,
    GAEvent,
    GAPurchaseItem,
    GATiming
}

public enum InputState
{
    Invalid,
    Early,
    Good,
    Sweet,
    Hold_Early,
    Hold_Good,
    Hold_Sweet
}

public enum InputStyle
{
    Timeline,
    Radial
}

public enum MusicManagerState
{
    Idling,
    FadingIn,
    Playing,
    FadingOut
}

public enum ProgressBarDirection
{
    Right,
    Left,
    Up,
    Down
}

public enum PurchaseState
{
    Idle,
    GettingProductInfo,
    PurchasingItem,
    Success,
    Canceled,
    Failure,
    FullGamePurchased
}

public enum RPGStatType
{
    Up,
    Down,
    Hold,
    Tap,
    NUM_STATS
}

public enum ScannerState
{
    Idle,
    Loading,
    Scanning,
    Success,
    Done
}

public enum SocialEventType
{
    Facebook,
    Twitter,
    AskForReview
}

/// <summary>
/// HIGHEST is 0 and LOWEST is 4, so a numerically smaller value names a higher priority.
/// </summary>
public enum SoundEventPriority
{
    HIGHEST,
    HIGH,
    NORMAL,
    LOW,
    LOWEST
}

/// <summary>
/// None = 0 and Version = 1 come first, so TOTAL_STATS = 31 counts every member before it,
/// including those two, and not only the gameplay statistics.
/// </summary>
public enum Stat
{
    None,
    Version,
    LastRun_Score,
    LastRun_Cash,
    LastRun_PerfectInputs,
    LastRun_GoodInputs,
    LastRun_EarlyInputs,
    LastRun_BadInputs,
    LastRun_CashInputs,
    LastRun_MissedInputs,
    LastRun_Combos,
    LastRun_Streak,
    Best_Score,
    Best_Streak,
    Total_Games,
    Total_Wins,
    Total_Losses,
    Total_Cash,
    Total_Bails,
    Total_BadInputs,
    Total_EarlyInputs,
    Total_GoodInputs,
    Total_PerfectInputs,
    Total_MissedInputs,
    Total_Combos,
    Total_BoardsOwned,
    Total_CollectionsComplete,
    Total_CharactersOwned,
    Total_StickersOwned,
    Total_BoardsScanned,
    Total_CashBonus,
    TOTAL_STATS
}

public enum TextVAlignment
{
    Center,
    Top,
    Bottom
}

[ExecuteInEditMode]
public enum TimeCurve
{
    Linear,
    Sin,
    Squared,
    Sqrt,
    BackEase
}

public enum TimeDilationState
{
    Normal,
    Dilating,
    Dilated,
    Undilating
}

public enum TrickInputDirection
{
    None,
    Up,
    Down,
    Left,
    Right,
    Random_Direction
}

public enum TrickInputType
{
    Standard,
    Bonus_Cash,
    Long_Hold,
    TimeDilate_Start,
    TimeDilate_End,
    TrickCallout,
    Bonus_Random,
    SFX,
    CameraShake_Soft,
    CameraShake_Hard,
    TimeDilate_Start_Fast,
    TimeDilate_Start_SuperSlow,
    TimeDilate_Start_Fast_SuperSlow,
    Rapid_Tap,
    Directional_Swipe,
    Standard_Optional,
    DisableBails
}

public enum TrickLineDifficulty
{
    Easy,
    Medium,
    Hard
}
