[System.Serializable]
public class TuningData
{
	public string URL_GarviVelUnderground =		"http://www.garvivel.example/underground";
	public string URL_GarviVelScanInfoPage = 	"http://www.garvivel.example/";
	public string URL_GarviVelPrivacyPolicy = 	"http://www.garvivel.example/";
	public string URL_GarviVelCustomerSupport = "http://www.garvivel.example/";
	public string URL_GarviVelHomePage =		"http://www.garvivel.example/";

	public int Time_ComeBackReminderInHours1 = 48; // How long after the player closes the app to notify them, 2 days
	public int Time_ComeBackReminderInHours2 = 168; // 1 week
	public int Time_ComeBackReminderInHours3 = 336; // 2 weeks

	public int Time_ToRegen1Energy = 300; // 5 min
	public int Time_ToRegen1Injury = 180; // 3 min
	public int Time_ToResetInviteCount = 24; // 24 hours
		
	public int Time_TuneUpDurationSmall = 5; // 5 hours
	public int Time_TuneUpDurationMedium = 10; // 10 hours
	public int Time_TuneUpDurationLarge = 15; // 15 hours
	
	public int Time_ToDeliverT1 = 120; // 2 min
	public int Time_ToDeliverT2 = 360; // 6 min
	public int Time_ToDeliverT3 = 840; // 14 min
	public int Time_ToDeliverT4 = 1680; // 28 min
	public int Time_ToDeliverT5 = 3480; // 58 min
	
	public int Time_EventsPlayedBetweenDeals = 12; // A regular deal will show the first time a player taps "play" and every X times after that
	public int Time_EventsPlayedBetweenGoBuyBoardReminder = 5;
	public int Time_EventsPlayedBetweenBoardDeals = 7; // A board deal will show the first time a player taps "play" and every X times after that
	
	public int Time_InterstitialAdStartupDelay = 2; // This many games must be played before the initial interstitial ad is displayed
	public int Time_InterstitialIntervalDelay = 12; // After the initial interstitial ad is displayed, this many games must be played before the next ad is displayed
	
	public int Character_MaxLevel = 6;							// All characters will cap at this level
	public int Character_LevelPremiumCurrencyCost = 6;			// Gotta Have It! points to unlock level 2
	public int Character_LevelBaseCurrencyCost = 300;			// X * coefficient is the cost to purchase a given level using XP
	public int Character_LevelBaseCurrencyUnlockMulti = 10;
	
	public float ColBonus_TuneUpPlatinum = 3f;
	public float ColBonus_TuneUpDiamond = 2f;
	public float ColBonus_TuneUpFree = 1.25f;
	
	public int Player_DailyBaseCurrencyAmountGiven = 0;
	public int Player_DailyPremiumCurrencyAmountGiven = 10;
	
	public int Input_TapOuterSize = 128;
	public int Input_TapInnerSize = 32;
	public int Input_OuterSize = 256; // The size of the input wheels
	public int Input_InnerSize = 60;
	public float Input_RandomXMax = 0.6f; // The max value for a random X placement for an input
	public float Input_RandomXMin = 0.2f; // Used to set the right and left side value of the wheel.  Set to .5 for entire screen
	public float Input_RandomYMax = 0.7f; // The max value for a random Y placement for an input
	public float Input_RandomYMin = 0.2f; // Used as a safe bottom margin.  No race wheels will be placed lower than this value
	public float Input_ScreenSafeWidth = 0.15f;
	
	public float Input_EarlyInputPenalty = 0.5f; //The amount the score will be multiplied by if a given input is early
	public float Input_AnalogScoreStartPct = 0.6f; // Score goes from Missed(0%) => Good(68%) => Perfect(100%)

	public int Input_NumBadInputsBeforeBail = 3; // The number of 'bad' inputs before causing a negative effect
	public float Input_BadInputDebounceTime = 0.3f; // The amount of time to debounce 'bad' input so that chaotic taps don't insta-bail
	public float Input_TapDrainRate = 1.0f; // The amount the tap-meter decreases while not tapping (per second)
	public float Input_TapFillPerTap = 0.25f; // The amount the tap-meter fills with each tap (0.25 = 4 taps to fill)
	public float Input_MarkerLifeTime = 5f;
	
	public float Inpt_Sweet = .2f;

	// BEGIN DIFFICULTY SPECIFIC //
	public float Input_BaseValue_Easy = 500f;
	public float Input_BaseValue_Hard = 1000f;
	public float Inpt_Cash_Easy_Min_Early = 0f;
	public float Inpt_Cash_Easy_Min_Good = 0f;
	public float Inpt_Cash_Easy_Min_Perfect = 0.6f;
	public float Inpt_Cash_Easy_Max_Early = 0f;
	public float Inpt_Cash_Easy_Max_Good = 0f;
	public float Inpt_Cash_Easy_Max_Perfect = 0.6f;
	public float Inpt_Cash_Hard_Min_Early = 0f;
	public float Inpt_Cash_Hard_Min_Good = 0f;
	public float Inpt_Cash_Hard_Min_Perfect = 0.5f;
	public float Inpt_Cash_Hard_Max_Early = 0f;
	public float Inpt_Cash_Hard_Max_Good = 0f;
	public float Inpt_Cash_Hard_Max_Perfect = 0.5f;
	public float Inpt_Norm_Easy_Min_Early = 0.6f;
	public float Inpt_Norm_Easy_Min_Good = 0.15f;
	public float Inpt_Norm_Easy_Min_Perfect = 0f;
	public float Inpt_Norm_Easy_Max_Early = 0.4f;
	public float Inpt_Norm_Easy_Max_Good = 0.15f;
	public float Inpt_Norm_Easy_Max_Perfect = 0.2f;
	public float Inpt_Norm_Hard_Min_Early = 0.35f;
	public float Inpt_Norm_Hard_Min_Good = 0.2f;
	public float Inpt_Norm_Hard_Min_Perfect = 0f;
	public float Inpt_Norm_Hard_Max_Early = 0.25f;
	public float Inpt_Norm_Hard_Max_Good = 0.1f;
	public float Inpt_Norm_Hard_Max_Perfect = 0.2f;
	public float Inpt_Hold_Easy_Min_Early = 0.65f; //Late Release Accepted
	public float Inpt_Hold_Easy_Min_Good = 0.3f;
	public float Inpt_Hold_Easy_Min_Perfect = 0.05f;
	public float Inpt_Hold_Easy_Max_Early = 0.5f;
	public float Inpt_Hold_Easy_Max_Good = 0.3f;
	public float Inpt_Hold_Easy_Max_Perfect = 0.2f;
	public float Inpt_Hold_Hard_Min_Early = 0.5f;
	public float Inpt_Hold_Hard_Min_Good = 0.25f;
	public float Inpt_Hold_Hard_Min_Perfect = 0.05f;
	public float Inpt_Hold_Hard_Max_Early = 0.4f;
	public float Inpt_Hold_Hard_Max_Good = 0.2f;
	public float Inpt_Hold_Hard_Max_Perfect = 0.2f;
	// END DIFFICULTY SPECIFIC //
	
	public bool Input_FadeInOuterRing = false;
	public bool Input_InvertLongNote = false;

	public bool Setting_ScaleAudioWithGameSpeed = false;
	public bool Setting_UseInputMarkers = false;
	
	public float Gameplay_BailResultsScreenDelay = 3f;
	
	public bool Gameplay_SlowMo_useBloom = true;
	public bool Gameplay_SlowMo_useFisheye = true;
	public bool Gameplay_SlowMo_useFOV = true;
	
	public float Gameplay_SlowMo_FadeInTime = 1f;
	public float Gameplay_SlowMo_FadeInFast = 0.5f;
	public float Gameplay_SlowMo_FadeOutTime = 0.4f;
	
	public float Gameplay_SlowMo_Speed = 0.25f;
	public float Gameplay_SlowMo_SlowerSpeed = 0.15f;
	public float Gameplay_SlowMo_FOV = 60f;
	public float Gameplay_SlowMo_Bloom = 1.5f;
	public float Gameplay_SlowMo_xFisheye = 0.85f;
	public float Gameplay_SlowMo_yFisheye = 0f;
	
	public float Gameplay_Default_FOV = 75f;
	public float Gameplay_WarmupTime = 2f;
	
	public int Price_ToFillEnergy = 2;
	public int Price_ToHealInjuries = 1;
	public int Price_ForTuneUpSmall = 4;
	public int Price_ForTuneUpMedium = 6;
	public int Price_ForTuneUpLarge = 8;
	public int Price_ToDeliverT1 = 1;
	public int Price_ToDeliverT2 = 2;
	public int Price_ToDeliverT3 = 3;
	public int Price_ToDeliverT4 = 4;
	public int Price_ToDeliverT5 = 5;
	public int Price_ToWin = 20;
	
	// Locked maps
	public int Price_ToUnlockSunset = 500;
	public int Price_ToUnlockDowntown = 1000;
	public int Price_ToUnlockSkatepark = 2000;
	
	// To skip tune-up
	public int Price_ToDiamondTuneUp = 20;
	public int Price_ToPlatinumTuneUp = 20;
	
	public float ColBonus_DisableBails_0 = 0f;
	public float ColBonus_DisableBails_1 = 5f;
	public float ColBonus_DisableBails_2 = 10f;
	public float ColBonus_DisableBails_3 = 15f;
	public float ColBonus_DisableBails_4 = 20f;
	public float ColBonus_DisableBails_5 = 25f;
	
	public float ColBonus_AutoPlay_0 = 0f;
	public float ColBonus_AutoPlay_1 = 3f;
	public float ColBonus_AutoPlay_2 = 4.5f;
	public float ColBonus_AutoPlay_3 = 6f;
	public float ColBonus_AutoPlay_4 = 7.5f;
	public float ColBonus_AutoPlay_5 = 9f;
	
	public float ColBonus_Cash_0 = 1f;
	public float ColBonus_Cash_1 = 1.05f;
	public float ColBonus_Cash_2 = 1.1f;
	public float ColBonus_Cash_3 = 1.15f;
	public float ColBonus_Cash_4 = 1.2f;
	public float ColBonus_Cash_5 = 1.3f;
	
	public float ColBonus_Score_0 = 1f;
	public float ColBonus_Score_1 = 1.03f;
	public float ColBonus_Score_2 = 1.06f;
	public float ColBonus_Score_3 = 1.09f;
	public float ColBonus_Score_4 = 1.12f;
	public float ColBonus_Score_5 = 1.15f;

	public float ColBonus_TuneUp_0 = 1.1f;
	public float ColBonus_TuneUp_1 = 1.12f;
	public float ColBonus_TuneUp_2 = 1.14f;
	public float ColBonus_TuneUp_3 = 1.16f;
	public float ColBonus_TuneUp_4 = 1.18f;
	public float ColBonus_TuneUp_5 = 1.2f;

	public float ColBonus_Energy_0 = 0f;
	public float ColBonus_Energy_1 = 4f;
	public float ColBonus_Energy_2 = 8f;
	public float ColBonus_Energy_3 = 12f;
	public float ColBonus_Energy_4 = 16f;
	public float ColBonus_Energy_5 = 20f;
	
	public int Reward_ForFacebookLogin = 3;
	public int Reward_ForTwitterPost = 50;
	public int Reward_ForFirstBoardPurchase = 100;
	public int Reward_ForDailyChallenge = 125;
	public int Reward_ForComingBackToGame = 1;
	public int Reward_ForScanningEligibleDeck = 1;
	public int Reward_ForInvitingFriend = 1;
	
	public float Reward_PerfectInputMultiplier = 1f;
	public float Reward_CashInputMultiplier = 1f;
	public float Reward_ComboInputMultiplier = 1f;
	public float Reward_StreakInputMultiplier = 1f;
	public float Reward_NoMissesMultiplier = 1f;
	public float Reward_PerfectRunMultiplier = 1f;
	
	public float Reward_ForAcceptingDiscount = 0.5f;
	public float Reward_ForBoardSetDiscount = 0.3f;
	
	public float Tuning_Combo_PitchIncrement = 0.1f; // How much higher finger noise (our combo sound) will pitch per subsequent sound
	public float Tuning_Difficulty_Hard = 0.7f;
	public float Tuning_Difficulty_Med = 0.4f;
	public int Tuning_AutoPlay_Cooldown = 300; 
	public int Tuning_DisableBails_Cooldown = 300; 
	public float Tuning_ScoreVariance = 0.8f; //A multiplier to shorten up the score bar.  1 is a 1:1 correllation with runs score, .5 would have a middle score with a perfect run
	public float Tuning_DailyRewardMultiplier = 0.2f; 
	public int Tuning_NumDailyChallenges = 3;
	public int Tuning_NumInvitesPerTimePeriod = 4;
	
	public float Tuning_InjuryStatPenalty = 0.05f;
	public float Tuning_LevelingCoefficient = 0.1f;
	public float Tuning_CashBonusCoefficient = 0.5f;
	public float Tuning_XPBonusCoefficient = 0.0025f;
	public float Tuning_XPPurchaseBonusCoefficient = 0.25f;
	public float Tuning_PerfectInputCoefficient = 0.75f;
	public float Tuning_LevelToCashCoefficient = 1f;
	public float Tuning_LevelToDailyBonusCoefficient = 0.04f;
	
	public int Tuning_LowEnergyThreshold = 5; // Drivers can ride forever under this - anything above and they have a chance to get tired at the end of a trick
	public int Tuning_MaxEnergy = 10; // Physical cap on Energy
	
	public int Tuning_LevelCap = 60;
}
