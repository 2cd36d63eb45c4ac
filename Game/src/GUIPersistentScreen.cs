/*
 * Runs the persistent HUD: level, XP bar, base and premium currency counters, energy pills, the
 * four stats, tune-up count, and a queue of one-shot notifications. Start binds the buttons and
 * keeps two permanent subscriptions, so back-button visibility and level-based notifications are
 * refreshed even while the HUD is hidden. OnScreenEnabled refreshes every display first, then
 * subscribes to the currency and RPG events, and removes the same handlers on disable. Update
 * works only in menus or on the results screen. There it animates currency counters toward their
 * new totals and shows queued notifications once no dialog has been up for a second.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIPersistentScreen : GUIScreenBase 
{
	public BitmapTextRenderer text_level;
	public BitmapTextRenderer text_cash;
	public BitmapTextRenderer text_gold;
	public BitmapTextRenderer text_boosts;
	
	public BitmapTextRenderer text_notification_heading;
	public BitmapTextRenderer text_notification_details;
	
	public static GUIPersistentScreen instance { get { return DisabledSingleton<GUIPersistentScreen>.instance; } }
	
	/// <summary>
	/// Static, so queued notification ids survive the screen being disabled and are shared by every
	/// instance. The queue is first-in, first-out.
	/// </summary>
	public static List<int> notifications = new List<int>();

	public BitmapTextRenderer text_stat_tap;
	public BitmapTextRenderer text_stat_hold;
	public BitmapTextRenderer text_stat_up;
	public BitmapTextRenderer text_stat_down;

	public Color statColor_Boosted = Color.green;
	public Color statColor_Normal = Color.white;

	public GameObject[] flares_stat_tap;
	public GameObject[] flares_stat_hold;
	public GameObject[] flares_stat_up;
	public GameObject[] flares_stat_down;

	public Animation animation_cashStore;
	public Animation animation_tuneUp;

	public MUIImage image_energyBG;
	public MUIImage image_energyBGNoEnergy;
	public MUIImage image_tuneupEmpty;

	public GameObject screen_stats;
	public GameObject screen_boosts;
	public GameObject screen_everythingButBack;
	public GameObject screen_outOfEnergy;
	public GameObject screen_hasEnergy;
	public GameObject screen_notification;
	
	public MUIImage[] energyBarPills;
	/// <summary>
	/// Built lazily from energyBarPills on the first enable and kept index-for-index with it. A
	/// slot stays null where its pill is null.
	/// </summary>
	GameObject[] energyBarObjs;
	
	public MUIProgressBar bar_xp;

	public MUIButton button_cash;
	public MUIButton button_profile;
	public MUIButton button_back;
	public MUIButton button_energy;
	public MUIButton button_boosts;
	public MUIButton button_statinfo;
	
	public MUITextureAsset lowEnergyPillTextureAsset;
	public MUITextureAsset highEnergyPillTextureAsset;

	/// <summary>
	/// True only while OnScreenEnabled refreshes the displays. XPUpdated then passes an extra true
	/// to SetProgress.
	/// </summary>
	bool isInitializing = false;

	/// <summary>
	/// A set flag makes Update step that counter each frame until it reaches the inventory total.
	/// </summary>
	bool updateBaseCurrency = false;
	bool updatePremiumCurrency = false;
	float baseCurrencySpeed = 1.0f;
	float premiumCurrencySpeed = 1.0f;
	float curBaseCurrency = 0.0f;
	float curPremiumCurrency = 0.0f;
	/// <summary>
	/// Counter animations cover their whole gap in about this many seconds, because CurrencyUpdated
	/// sets speed = gap / maxAnimTime.
	/// </summary>
	float maxAnimTime = 0.75f;
	/// <summary>
	/// Seconds since a dialog was last active. It grows only while notifications are waiting to be
	/// shown.
	/// </summary>
	float timeSinceLastDialog = 0f;
	
	protected void Start()
	{
		button_cash.SetClickCallback(OnBtnCashClicked);
		button_back.SetClickCallback(OnBtnBackClicked);
		button_energy.SetClickCallback(OnBtnEnergyClicked);
		button_boosts.SetClickCallback(OnBtnBoostsClicked);
		button_profile.SetClickCallback(OnBtnProfileClicked);
		button_statinfo.SetClickCallback(OnBtnStatInfoClicked);
		
		// These two subscriptions are made once here and are not removed in
		// OnScreenEnabled(false), so they still fire while the HUD is hidden.
		GUIManager.UpdateBackButton += UpdateBackButton;
		RPGManager.LevelUpdatedEvent += UpdateNotifications;
		UpdateBackButton();
	}
	
	public void OnBtnStatInfoClicked(MUIElement elem)
	{
		DialogGenerator.DoStatInfoDialog();
	}
	
	public void OnBtnBackClicked(MUIElement elem)
	{
		GUIManager.BackButtonClicked();
	}
	
	/// <summary>
	/// Each of the three scans queues at most one id and stops at the first matching entry. The
	/// Contains check keeps each id from being queued twice. Stickers and shop collections match
	/// only when levelRequired equals the current level. Characters match with &gt;=, e.g.
	/// character level 2 and a multiplier of 5 match from player level 10 upward, on every later
	/// level change too.
	/// </summary>
	public void UpdateNotifications()
	{
		Dictionary<int, ManagedEntry> stickers = JsonManager.ManagedEntriesDictionary[typeof(StickerEntry)];
		foreach (KeyValuePair<int, ManagedEntry> kvp in stickers)
		{
			StickerEntry stickerSet = kvp.Value as StickerEntry;
			if ((stickerSet != null) && (stickerSet.levelRequired == RPGManager.level))
			{
				if (!notifications.Contains(944177082)) notifications.Add(944177082);
				break;
			}
		}
		
		Dictionary<int, ManagedEntry> characters = JsonManager.ManagedEntriesDictionary[typeof(CharacterEntry)];
		foreach (KeyValuePair<int, ManagedEntry> kvp in characters)
		{
			CharacterEntry character = kvp.Value as CharacterEntry;
			if ((character != null) &&
			  (RPGManager.level >= RPGManager.GetCharacterLevel(character.id) * GameManager.tuningData.Character_LevelBaseCurrencyUnlockMulti))
			{
				if (!notifications.Contains(1700597758)) notifications.Add(1700597758);
				break;
			}
		}
		
		Dictionary<int, ManagedEntry> collections = JsonManager.ManagedEntriesDictionary[typeof(DeckShopCollectionEntry)];
		foreach (KeyValuePair<int, ManagedEntry> kvp in collections)
		{
			DeckShopCollectionEntry shopCollection = kvp.Value as DeckShopCollectionEntry;
			if ((shopCollection != null) && (shopCollection.levelRequired == RPGManager.level))
			{
				if (!notifications.Contains(497349105)) notifications.Add(497349105);
				break;
			}
		}
	}
	
	void Update()
	{
		// Outside menus and the results screen, neither notifications nor counter animations
		// advance.
		if (!GameManager.instance.IsMenu() && !GameManager.instance.IsResultsScreen())
		{
			return;
		}
		
		// An active dialog restarts the one-second wait and also pauses the currency counters for
		// that frame.
		if (DialogManager.instance.IsDialogActive())
		{
			timeSinceLastDialog = 0f;
			return;
		}
		
		// The timer is not reset after a notification is shown. Once the panel closes, the next
		// queued notification appears on the following frame unless a dialog intervened.
		if ((notifications.Count > 0) && !screen_notification.activeSelf && !GUILevelUpScreen.instance.gameObject.activeSelf)
		{
			timeSinceLastDialog += Time.deltaTime;
			if (timeSinceLastDialog > 1.0f)
				DoNextNotification();
		}
		
		if (updateBaseCurrency) UpdateBaseCurrency();
		if (updatePremiumCurrency) UpdatePremiumCurrency();
	}
	
	void UpdateBaseCurrencyText() 
	{
		// Rounded to a whole number and grouped with N0, e.g. 12345.6 shows as 12,346 in a culture
		// that uses commas.
		text_cash.SetText("<#A0EBF7>}" + Mathf.RoundToInt(curBaseCurrency).ToString("N0") + "<#>");
	}
	
	void UpdatePremiumCurrencyText()
	{
		text_gold.SetText("<#F0CC22>{" + Mathf.RoundToInt(curPremiumCurrency).ToString("N0") + "<#>");
	}
	
	void UpdateBaseCurrency()
	{
		float target = InventoryManager.instance.baseCurrency;
		if (curBaseCurrency != target)
		{
			// Overshoot is detected when the sign of the remaining gap flips; the counter then
			// snaps to the target and animation stops. For example, from 100 toward 250 at 200 per
			// second, a 0.016 s frame adds 3.2, so the target is reached in about 0.75 s. The
			// speed already carries the direction, so the same step works for decreases.
			float start = Mathf.Sign(target - curBaseCurrency);
			curBaseCurrency += baseCurrencySpeed * Time.deltaTime;
			if (Mathf.Sign(target - curBaseCurrency) != start)
			{
				curBaseCurrency = target;
				updateBaseCurrency = false;
			}
		}
		UpdateBaseCurrencyText();
	}
	
	void UpdatePremiumCurrency()
	{
		float target = InventoryManager.instance.premiumCurrency;
		if (curPremiumCurrency != target)
		{
			float start = Mathf.Sign(target - curPremiumCurrency);
			curPremiumCurrency += premiumCurrencySpeed * Time.deltaTime;
			if (Mathf.Sign(target - curPremiumCurrency) != start)
			{
				curPremiumCurrency = target;
				updatePremiumCurrency = false;
			}
		}
		UpdatePremiumCurrencyText();
	}
	
	public void DoNextNotification()
	{
		// Takes the oldest id, then removes every later copy of it. If no entry exists for that
		// id, it recurses onto the next id. Each call removes at least one element, so the
		// recursion ends when the list empties.
		if (notifications.Count <= 0) return;
		
		NotificationInfoEntry entry = JsonManager.GetItem<NotificationInfoEntry>(notifications[0]);
		
		notifications.RemoveAt(0);
		
		// remove ALL copies
		while (entry != null && notifications.Contains(entry.id)) notifications.Remove(entry.id);
		
		if (entry == null) DoNextNotification();
		else
		{
			text_notification_heading.SetText(Util.GetLocalizedString(entry.heading));
			text_notification_details.SetText(Util.GetLocalizedString(entry.details));
			
			screen_notification.SetActive(true);
		}
	}
	
	public void UpdateBackButton()
	{
		bool on = GUIManager.CanGoBack();
		
		// SetActive is called only when the visibility actually changes.
		if (button_back.gameObject.activeSelf != on)
		{
			button_back.gameObject.SetActive(on);
		}
	}
	
	public void ToggleEverythingButBack(bool on)
	{
		if (screen_everythingButBack.activeSelf != on)
		{
			screen_everythingButBack.SetActive(on);
		}
	}
	
	public override void OnScreenEnabled(bool on)
	{
		// do this whenever screen changes
		ToggleOutOfEnergyDisplay(false);
		
		if (on)
		{
			screen_stats.SetActive(false);
		
			// Counters snap to the current totals without animation, and each display is refreshed
			// before the events are subscribed. Handlers are added here and removed in the else
			// branch, so alternating enable and disable leaves each handler subscribed once.
			isInitializing = true;
			
			if (energyBarObjs == null)
			{
				energyBarObjs = new GameObject[energyBarPills.Length];
				for (int i = 0; i < energyBarPills.Length; i++)
				{
					if (energyBarPills[i] != null)
						energyBarObjs[i] = energyBarPills[i].gameObject;
				}
			}
			
			screen_notification.SetActive(false);
			screen_boosts.SetActive(true);
			
			curBaseCurrency = InventoryManager.instance.baseCurrency;
			curPremiumCurrency = InventoryManager.instance.premiumCurrency;
			UpdateBaseCurrencyText();
			UpdatePremiumCurrencyText();
			
			EnergyUpdated();
			LevelUpdated();
			XPUpdated();
			StatsUpdated();
			
			UpdateBackButton();
		
			SimpleInventoryManager.CurrencyUpdated += CurrencyUpdated;
			RPGManager.EnergyUpdatedEvent += EnergyUpdated;
			RPGManager.LevelUpdatedEvent += LevelUpdated;
			RPGManager.XPUpdatedEvent += XPUpdated;
			RPGManager.StatsUpdatedEvent += StatsUpdated;
			
			isInitializing = false;
		}
		else
		{
			SimpleInventoryManager.CurrencyUpdated -= CurrencyUpdated;
			RPGManager.EnergyUpdatedEvent -= EnergyUpdated;
			RPGManager.LevelUpdatedEvent -= LevelUpdated;
			RPGManager.XPUpdatedEvent -= XPUpdated;
			RPGManager.StatsUpdatedEvent -= StatsUpdated;
		}
	}
	
	public void OnBtnCashClicked(MUIElement elem)
	{
		// The store opens only if none of the three store screens is already up and no game start
		// or character load is in progress, so repeated taps don't stack screens.
		if (!GUICurrencyStoreScreen.instance.gameObject.activeSelf &&
		  !GUICashStoreScreen.instance.gameObject.activeSelf &&
		  !GUIGoldStoreScreen.instance.gameObject.activeSelf &&
		   !GameManager.instance.IsStartingGame &&
		   !GUICharacterScreen.instance.IsLoadingCharacter
			)
		{
			GUIManager.ChangeScreen(GUICurrencyStoreScreen.instance, true, true);
		}
	}
	
	public void OnBtnProfileClicked(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUIStatsScreen.instance, true, true);
	}
	
	public void OnBtnBoostsClicked(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUITuneUpScreen.instance, false, true);
	}
	
	public void OnBtnEnergyClicked(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUIEnergyScreen.instance, false, true);
	}
	
	void EquipmentUpdated() 
	{
	}
	
	void CurrencyUpdated()
	{
		// A gap of at most 1 in either direction snaps straight to the total. A larger gap starts
		// an animation aimed from the value currently on screen, so an update during an animation
		// re-aims from wherever the counter has reached.
		if (curBaseCurrency != InventoryManager.instance.baseCurrency)
		{
			float target = InventoryManager.instance.baseCurrency;
			float dif = target - curBaseCurrency;
			if (((dif <= 1.0f) && (dif >= -1.0f)))
			{
				curBaseCurrency = target;
				UpdateBaseCurrencyText();
			}
			else
			{
				updateBaseCurrency = true;
				baseCurrencySpeed = dif / maxAnimTime;
			}
		}
		if (curPremiumCurrency != InventoryManager.instance.premiumCurrency)
		{
			float target = InventoryManager.instance.premiumCurrency;
			float dif = target - curPremiumCurrency;
			if (((dif <= 1.0f) && (dif >= -1.0f)))
			{
				curPremiumCurrency = target;
				UpdatePremiumCurrencyText();
			}
			else
			{
				updatePremiumCurrency = true;
				premiumCurrencySpeed = dif / maxAnimTime;
			}
		}
	}
	
	void LevelUpdated()
	{
		text_level.SetText(RPGManager.level.ToString());
	}

	void StatsUpdated()
	{
		text_stat_tap.SetText(RPGManager.GetStat(RPGStatType.Tap).ToString());
		text_stat_hold.SetText(RPGManager.GetStat(RPGStatType.Hold).ToString());
		text_stat_up.SetText(RPGManager.GetStat(RPGStatType.Up).ToString());
		text_stat_down.SetText(RPGManager.GetStat(RPGStatType.Down).ToString());

		text_boosts.SetText(RPGManager.tuneUps.ToString());
		image_tuneupEmpty.gameObject.SetActive(RPGManager.tuneUps <= 0);
		
		// Copies the cash store shimmer's playback time to the tune-up shimmer so both play in
		// step. This happens only when both components and both clips exist.
		if ((animation_tuneUp != null) && (animation_tuneUp["TuneUpShimmer"] != null) &&
			(animation_cashStore != null) && (animation_cashStore["CashStoreShimmer"] != null))
		{
			animation_tuneUp["TuneUpShimmer"].time = animation_cashStore["CashStoreShimmer"].time;
		}
	}
	
	public void ToggleOutOfEnergyDisplay(bool on)
	{
		if (on)
		{
			// When on, exactly one panel is shown: out-of-energy at zero energy, has-energy
			// otherwise. When off, both are hidden.
			bool hasEnergy = (RPGManager.energy > 0);
			screen_outOfEnergy.SetActive(!hasEnergy);
			screen_hasEnergy.SetActive(hasEnergy);
		}
		else
		{
			screen_outOfEnergy.SetActive(false);
			screen_hasEnergy.SetActive(false);
		}
	}
	
	void EnergyUpdated()
	{
		// Pills below the energy count are shown, using the low-energy texture while energy is at
		// or below the tuning threshold. With 3 energy and 5 pills, pills 0 to 2 show and 3 and 4
		// hide. A pill hidden by this call spawns the FX_EnergySpent effect at its position,
		// shifted 0.1 along -z. Pills that were already hidden spawn nothing.
		bool lowEnergy = (RPGManager.energy <= GameManager.tuningData.Tuning_LowEnergyThreshold);
		MUITextureAsset textureAsset = lowEnergy ? lowEnergyPillTextureAsset : highEnergyPillTextureAsset;
		
		List<Transform> removeObjs = new List<Transform>();
		for (int i = 0; i < energyBarPills.Length; i++)
		{
			if (i < RPGManager.energy)
			{
				if (energyBarPills[i].textureAsset != textureAsset)
					energyBarPills[i].SetImageTexture(textureAsset);
				
				if (!energyBarObjs[i].activeSelf) energyBarObjs[i].SetActive(true);
			}
			else
			{
				if (energyBarObjs[i].activeSelf)
				{
					removeObjs.Add(energyBarObjs[i].transform);
					energyBarObjs[i].SetActive(false);
				}
			}
		}
		
		if (removeObjs.Count > 0)
		{
			// has pills just been disabled?
			Transform fxObject = AssetManager.GetAsset<Transform>("FX_EnergySpent");
			
			if (fxObject != null)
			{
				for (int i = 0; i < removeObjs.Count; i++)
				{
					Vector3 pos = removeObjs[i].position;
					pos.z -= 0.1f;
					Pool.Instantiate(fxObject, pos, removeObjs[i].rotation);
				}
			}
		}
		
		// The name notwithstanding, this is true when energy is above zero. It then shows the
		// normal background, and the no-energy background shows at zero.
		bool energyIsEmpty = (RPGManager.energy > 0);
		image_energyBG.gameObject.SetActive(energyIsEmpty);
		image_energyBGNoEnergy.gameObject.SetActive(!energyIsEmpty);
	}
	
	void XPUpdated()
	{
		// Progress comes from RPGManager.GetLevelProgress. During the enable refresh the call
		// carries the extra true argument.
		if (isInitializing) bar_xp.SetProgress(RPGManager.GetLevelProgress(), true);
		else bar_xp.SetProgress(RPGManager.GetLevelProgress());
	}
}
