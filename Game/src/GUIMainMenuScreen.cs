/*
 * Drives the main menu screen: it wires its buttons to screen changes, deal handling and the
 * social login, and on every enable it picks at most one pending story, progress or offer dialog
 * to show. OnScreenEnabled holds the order: tutorial first, then a pending currency bonus, then
 * one dialog per location milestone, then deliveries, currency deals and collection deals.
 * Milestone dialogs call CompleteRule when confirmed, and the next enable then moves down the
 * chain. Deal thresholds live in RPGManager and are pushed forward from the "Total_Games" save
 * value when an offer is declined or bought, then saved. Location complete dialogs pay a reward
 * and may open the next location's unlock dialog straight away.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Screen class driven through the GUIScreenBase override OnScreenEnabled; Start must run before
/// any button is clicked, because it is the only place the click callbacks are attached.
/// </summary>
[SerializeField]
public class GUIMainMenuScreen : GUIScreenBase
{
	/// <summary>
	/// The first four buttons open other screens; button_download starts the low-end bundle
	/// download dialog.
	/// </summary>
	public MUIButton button_download;
	public MUIButton button_deckShop;
	public MUIButton button_customize;
	public MUIButton button_skater;
	public MUIButton button_next;

	/// <summary>
	/// Confirm and decline buttons of the collection deal dialog, bound in Start to DoBoardSetDeal
	/// and DontDoBoardSetDeal.
	/// </summary>
	public MUIButton button_boardSet_ok;
	public MUIButton button_boardSet_cancel;

	/// <summary>
	/// UpdateFBLoginButtons keeps these two reachable through their panels, never both: login while
	/// the session is invalid, logout while it is valid.
	/// </summary>
	public MUIButton button_fbLogin;
	public MUIButton button_fbLogout;
	/// <summary>
	/// Shows the one-time login reward amount, or empty text once RPGManager.hasLoggedInToFacebook
	/// is set.
	/// </summary>
	public BitmapTextRenderer text_loginReward;

	public GameObject screen_fbLogin;
	public GameObject screen_fbLogout;

	public BitmapTextRenderer text_download;
	public BitmapTextRenderer text_deckCollectionProgress;

	/// <summary>
	/// Visible only while the low-end bundles are not yet downloaded.
	/// </summary>
	public GameObject screen_download;

	/// <summary>
	/// screen_boardSetDeal is the transform whose children receive the text and icon replacements;
	/// boardSetDealDialog is the object switched on and off to show or hide the offer.
	/// </summary>
	public GameObject screen_boardSetDeal;
	public GameObject boardSetDealDialog;

	/// <summary>
	/// Cleared every time the main menu is enabled; nothing in this class reads it.
	/// </summary>
	public static bool justExitedGameplay = false;

	public GUIMainMenuScreen()
	{
	}

	/// <summary>
	/// Returns the shared screen object kept by DisabledSingleton, so other code and dialogs reach
	/// this screen without holding a reference.
	/// </summary>
	public static GUIMainMenuScreen instance
	{
		get
		{
			return DisabledSingleton<GUIMainMenuScreen>.instance;
		}
	}

	protected void Start()
	{
		// Download uses a named method; the four navigation buttons use inline delegates that only
		// switch screens.
		button_download.SetClickCallback(new MUICallback(DownloadClicked));

		button_deckShop.SetClickCallback(delegate(MUIElement elem)
		{
			GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true);
		});
		button_customize.SetClickCallback(delegate(MUIElement elem)
		{
			GUIManager.ChangeScreen(GUICustomizeScreen.instance, true, true);
		});
		button_skater.SetClickCallback(delegate(MUIElement elem)
		{
			GUIManager.ChangeScreen(GUICharacterScreen.instance, true, true);
		});
		button_next.SetClickCallback(delegate(MUIElement elem)
		{
			GUIManager.ChangeScreen(GUIMapScreen.instance, true, true);
		});

		// The login button's handler has a defaulted parameter so the same method can also be
		// passed as the retry callback of the network error dialog.
		button_boardSet_ok.SetClickCallback(DoBoardSetDeal);
		button_boardSet_cancel.SetClickCallback(DontDoBoardSetDeal);

		button_fbLogin.SetClickCallback(OnBtnFBLoginClicked);
		button_fbLogout.SetClickCallback(OnBtnFBLogoutClicked);
	}

	void DownloadClicked(MUIElement elem)
	{
		// The download type is set before the dialog opens so the downloading screen knows which
		// bundle set to fetch.
		GUIDownloadingScreen.bundlesToDownload = BundleDownloadType.LowEnd;
		DialogGenerator.DoDownloadDialog("Late.Menu", false);
	}

	public void UpdateDownloadScreen()
	{
		// The panel is shown exactly when the LowEnd bundles are missing, and its text is
		// refreshed only in that case, so a hidden panel keeps its old text.
		screen_download.SetActive(!SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd));
		if (!SimpleBundleManager.instance.HasDownloadedBundles(BundleDownloadType.LowEnd))
		{
			text_download.SetText(Util.GetLocalizedString(592321494));
		}
	}

	/// <summary>
	/// Runs on every enable and disable; only enabling does work, and within the big else-if chain
	/// at most one dialog opens per enable, while the daily reward dialog below can appear in
	/// addition.
	/// </summary>
	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			UpdateDownloadScreen();

			// Count of games played, read from save data and compared with the RPGManager deal
			// thresholds further down.
			int totalGames = (int) SaveDataInterface.Get("Total_Games");
			GeneratedPlugin.DebugLog("****** totalgames = " + totalGames);
			GeneratedPlugin.DebugLog("****** eventNumberToShowNextDeal = " + RPGManager.eventNumberToShowNextDeal);
			GeneratedPlugin.DebugLog("****** realStoreDiscountDealsCount = " + RPGManager.realStoreDiscountDealsCount);
			GeneratedPlugin.DebugLog("****** eventNumberToBoardSetDeal = " + RPGManager.eventNumberToBoardSetDeal);

			UpdateFBLoginButtons();

			// The buy-board tutorial outranks everything else; until it is complete no milestone
			// or deal dialog can show.
			if (!ProgressionManager.instance.IsBuyBoardTutorialComplete())
			{
				DialogGenerator.DoDialog(1172218849, null, GotoDeckShopCallback);
			}
			else if (PurchaseManager.instance.currencyBonus > 0)
			{
				float bonus = GameManager.tuningData.Reward_ForAcceptingDiscount * 100;
				DialogGenerator.DoDialog(1607245791, null, DoDeal, DontDoDeal, bonus.ToString("N0"));
			}

			else if (ProgressionManager.instance.IsLocation1_Tourney1LossComplete() && !ProgressionManager.instance.IsLocation1_Tourney1LossDialog_Complete())
			{
				DialogGenerator.DoDialog(1084805350, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(5054084);
					}, Util.GetLocalizedString(418008330));
			}
			else if (ProgressionManager.instance.IsLocation1_Tourney1WinComplete() && !ProgressionManager.instance.IsLocation1_Tourney2Dialog_Complete())
			{
				DialogGenerator.DoDialog(1151254176, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1840806646);
					});
			}
			else if (ProgressionManager.instance.IsLocation1_Tourney2WinComplete() && !ProgressionManager.instance.IsLocation1_Tourney3Dialog_Complete())
			{
				DialogGenerator.DoDialog(454013018, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(252031003);
					}, Util.GetLocalizedString(418008330), Util.GetLocalizedString(187758027));
			}
			else if (ProgressionManager.instance.IsLocation1_Tourney3WinComplete() && !ProgressionManager.instance.IsLocation1_Tourney4Dialog_Complete())
			{
				DialogGenerator.DoDialog(1977050353, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(661243519);
					});
			}
			else if (ProgressionManager.instance.IsLocation1_Tourney4WinComplete() && !ProgressionManager.instance.IsLocation1_TourneyBoss1Dialog_Complete())
			{
				DialogGenerator.DoDialog(193470653, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1772799745);
					});
			}
			else if (ProgressionManager.instance.IsLocation1_TourneyBoss1WinComplete() && !ProgressionManager.instance.IsLocation1_TourneyBoss2Dialog_Complete())
			{
				DialogGenerator.DoDialog(825135850, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1747916865);
					});
			}
			else if (ProgressionManager.instance.IsLocation1_LadderComplete() && ProgressionManager.instance.IsLocation1_Complete() && !ProgressionManager.instance.IsLocation1_100PercentDialog_Complete())
			{
				// Its OK button pays the completion reward and can chain straight into the
				// Location 2 unlock dialog through CompletedLocation.
				DoLocation1CompleteDialog();
			}
			else if (ProgressionManager.instance.IsLocation1_Complete() && !ProgressionManager.instance.IsLocation2_UnlockedDialog_Complete())
			{
				DoLocation2UnlockedDialog();
			}

			else if (ProgressionManager.instance.IsLocation2_Tourney1WinComplete() && !ProgressionManager.instance.IsLocation2_Tourney2Dialog_Complete())
			{
				DialogGenerator.DoDialog(5088948, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1747871518);
					}, Util.GetLocalizedString(2126893896));
			}
			else if (ProgressionManager.instance.IsLocation2_Tourney2WinComplete() && !ProgressionManager.instance.IsLocation2_Tourney3Dialog_Complete())
			{
				DialogGenerator.DoDialog(1710553846, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(331001551);
					});
			}
			else if (ProgressionManager.instance.IsLocation2_Tourney3WinComplete() && !ProgressionManager.instance.IsLocation2_Tourney4Dialog_Complete())
			{
				DialogGenerator.DoDialog(169915549, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1152829012);
					}, Util.GetLocalizedString(796765626));
			}
			else if (ProgressionManager.instance.IsLocation2_Tourney4WinComplete() && !ProgressionManager.instance.IsLocation2_TourneyBoss1Dialog_Complete())
			{
				DialogGenerator.DoDialog(1049988099, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(325288892);
					});
			}
			else if (ProgressionManager.instance.IsLocation2_TourneyBoss1WinComplete() && !ProgressionManager.instance.IsLocation2_TourneyBoss2Dialog_Complete())
			{
				DialogGenerator.DoDialog(120578011, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(33480298);
					});
			}
			else if (ProgressionManager.instance.IsLocation2_LadderComplete() && ProgressionManager.instance.IsLocation2_Complete() && !ProgressionManager.instance.IsLocation2_100PercentDialog_Complete())
			{
				DoLocation2CompleteDialog();
			}
			else if (ProgressionManager.instance.IsLocation2_Complete() && !ProgressionManager.instance.IsLocation3_UnlockedDialog_Complete())
			{
				DoLocation3UnlockedDialog();
			}
			else if (ProgressionManager.instance.IsLocation3_Tourney1WinComplete() && !ProgressionManager.instance.IsLocation3_Tourney2Dialog_Complete())
			{
				DialogGenerator.DoDialog(2034260548, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1804022085);
					});
			}
			else if (ProgressionManager.instance.IsLocation3_Tourney2WinComplete() && !ProgressionManager.instance.IsLocation3_Tourney3Dialog_Complete())
			{
				DialogGenerator.DoDialog(1690323354, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(574137223);
					});
			}
			else if (ProgressionManager.instance.IsLocation3_Tourney3WinComplete() && !ProgressionManager.instance.IsLocation3_Tourney4Dialog_Complete())
			{
				DialogGenerator.DoDialog(1674655098, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1496293551);
					});
			}
			else if (ProgressionManager.instance.IsLocation3_Tourney4WinComplete() && !ProgressionManager.instance.IsLocation3_TourneyBoss1Dialog_Complete())
			{
				DialogGenerator.DoDialog(2081965906, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(2108474034);
					});
			}
			else if (ProgressionManager.instance.IsLocation3_TourneyBoss1WinComplete() && !ProgressionManager.instance.IsLocation3_TourneyBoss2Dialog_Complete())
			{
				DialogGenerator.DoDialog(1206251935, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(942898142);
					});
			}
			else if (ProgressionManager.instance.IsLocation3_LadderComplete() && ProgressionManager.instance.IsLocation3_Complete() && !ProgressionManager.instance.IsLocation3_100PercentDialog_Complete())
			{
				DoLocation3CompleteDialog();
			}
			else if (ProgressionManager.instance.IsLocation3_Complete() && !ProgressionManager.instance.IsLocation4_UnlockedDialog_Complete())
			{
				DoLocation4UnlockedDialog();
			}
			else if (ProgressionManager.instance.IsLocation4_Tourney1WinComplete() && !ProgressionManager.instance.IsLocation4_Tourney2Dialog_Complete())
			{
				DialogGenerator.DoDialog(181538631, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(314155357);
					});
			}
			else if (ProgressionManager.instance.IsLocation4_Tourney2WinComplete() && !ProgressionManager.instance.IsLocation4_Tourney3Dialog_Complete())
			{
				DialogGenerator.DoDialog(1971097850, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(2091197063);
					});
			}
			else if (ProgressionManager.instance.IsLocation4_Tourney3WinComplete() && !ProgressionManager.instance.IsLocation4_Tourney4Dialog_Complete())
			{
				DialogGenerator.DoDialog(2036058568, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(38329624);
					});
			}
			else if (ProgressionManager.instance.IsLocation4_Tourney4WinComplete() && !ProgressionManager.instance.IsLocation4_TourneyBoss1Dialog_Complete())
			{
				DialogGenerator.DoDialog(1564132644, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1263719864);
					});
			}
			else if (ProgressionManager.instance.IsLocation4_TourneyBoss1WinComplete() && !ProgressionManager.instance.IsLocation4_TourneyBoss2Dialog_Complete())
			{
				DialogGenerator.DoDialog(303437176, null,
					delegate(MUIElement elem)
					{
						ProgressionManager.instance.CompleteRule(1727411596);
					});
			}
			else if (ProgressionManager.instance.IsLocation4_LadderComplete() && ProgressionManager.instance.IsLocation4_Complete() && !ProgressionManager.instance.IsLocation4_100PercentDialog_Complete())
			{
				DoLocation4CompleteDialog();
			}
			else if (RPGManager.HasDeliveredItems() && !ProgressionManager.instance.IsFirstBackOrderedDeckDeliveredComplete())
			{
				DialogGenerator.DoDialog(428066912, null, GotoDeckShopForBoardDelivery);
			}
			else if (totalGames >= RPGManager.eventNumberToShowNextDeal &&
					 RPGManager.realStoreDiscountDealsCount < 3)
			{
				float bonus = GameManager.tuningData.Reward_ForAcceptingDiscount * 100;
				DialogGenerator.DoDialog(583123148, null, DoDeal, DontDoDeal, bonus.ToString("N0"), (RPGManager.realStoreDiscountDealsCount + 1).ToString());
			}
			else if (totalGames >= RPGManager.eventNumberToBoardSetDeal)
			{
				// show a deal for a whole collection of decks
				DeckShopCollectionEntry collectionEntry = GameManager.instance.GetFirstUnownedCollection();
				// With every collection owned nothing shows and the threshold stays as it is.
				if (collectionEntry != null)
				{
					var manu = JsonManager.GetItem<ManufacturerEntry>(collectionEntry.manufacturer);

					string manuName = manu.displayName;
					string collectionName = Util.GetLocalizedString(collectionEntry.name);
					int price = GameManager.instance.GetCollectionPrice(collectionEntry);

					// Example: price 1000 and Reward_ForBoardSetDiscount 0.2 give RoundToInt(800)
					// = 800; DoBoardSetDeal computes the same figure again when the offer is
					// accepted.
					int newPrice = Mathf.RoundToInt(price*(1f - GameManager.tuningData.Reward_ForBoardSetDiscount));

					Dictionary<string, object> dict = new Dictionary<string, object>();
					// The keys name the elements that Util.DoReplacements fills in under
					// screen_boardSetDeal.
					dict["text_get_all_decks"] = Util.GetLocalizedString(989233511, manuName, collectionName, collectionEntry.bonus.ToString(), price.ToString("N0"));
					dict["text_now_only"] = Util.GetLocalizedString(1056044666, newPrice.ToString("N0"));
					dict["icon"] = manu.logo;
					Util.DoReplacements(screen_boardSetDeal.transform, dict);

					boardSetDealDialog.SetActive(true);
				}
			}

			justExitedGameplay = false;

			// Progress counts 36 decks per playable location. Example: 2 playable locations and 40
			// owned boards give "40" of "72".
			int locationsPlayable = ProgressionManager.instance.GetNumPlayableLocations();
			int decksOwnedInLocationsPlayable = InventoryManager.instance.GetNumberOfItemsForSlot(GameManager.slot_Board);
			text_deckCollectionProgress.SetText(Util.GetLocalizedString(1335080473, decksOwnedInLocationsPlayable.ToString("N0"), (36*locationsPlayable).ToString("N0")));

			GameManager.instance.SetupShellLine(346260994);
			// The skater animation controller may be absent, so it is checked before the menu pose
			// flag is set.
			if (GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_MainMenu = true;
			}

			// when all the dailies are done, show the daily reward
			if (ProgressionManager.instance.JustCompletedDailyEvents())
			{
				// Three or more consecutive dailies also record a challenge score of 1.
				if (ProgressionManager.instance.consecutiveDailys >= 3) ChallengeManager.instance.SetScore(1974726411, 1);

				// The first argument is the multiplier as a percent, for example 1.5 becomes
				// "150%"; the second is the total reward wrapped in an inline tag pair.
				DialogGenerator.DoDialog(1306849369, null,null,
					Mathf.RoundToInt(ProgressionManager.instance.GetDailyBonusMultiplier()*100f) + "%", 
					"<#A0EBF7>}" + ProgressionManager.instance.GetTotalDailyReward().ToString("N0") + "<#>");
			}

			Analytics.Screen("MainMenu");
		}
		else
		{
			// nothing to do here
		}
	}


	void OnBtnFBLoginClicked(MUIElement elem = null)
	{
		// With no network it shows a Retry/Cancel dialog whose Retry calls this method again, so
		// the check repeats until the network is back or the player cancels.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.MessageNetworkError), 
				Util.GetLocalizedString(CommonLocalizedStrings.instance.TitleNetworkError), OnBtnFBLoginClicked, 
				Util.GetLocalizedString(CommonLocalizedStrings.instance.Retry), null, Util.GetLocalizedString(CommonLocalizedStrings.instance.Cancel));
			return;
		}
		DALVEROFacebookBinding.login();
	}

	/// <summary>
	/// The premium currency reward is paid only on the first successful login, guarded by
	/// hasLoggedInToFacebook and saved at once; later logins only refresh the id, analytics and
	/// buttons.
	/// </summary>
	void FBLoginSucceeded()
	{
		GeneratedPlugin.DebugLog("Facebook login succeeded");
		GameManager.instance.RequestFacebookUserId(null);

		if (!RPGManager.hasLoggedInToFacebook)
		{
			RPGManager.hasLoggedInToFacebook = true;
			InventoryManager.instance.premiumCurrency += GameManager.tuningData.Reward_ForFacebookLogin;
			SaveDataInterface.Save();
		}

		AnalyticsManager.GlobalEvent("FacebookConnect");

		UpdateFBLoginButtons();
	}

	/// <summary>
	/// Clears the stored id and name so no stale identity is left after a failed login.
	/// </summary>
	void FBLoginFailed(string error)
	{
		DALVEROFacebookBinding.facebookId = String.Empty;
		DALVEROFacebookBinding.facebookName = String.Empty;

		GeneratedPlugin.DebugLog("Facebook login failed with reason: " + error);
	}

	/// <summary>
	/// Logs out, disconnects the player from PlayerIOClientDBManager, then refreshes the buttons so
	/// the login panel reappears.
	/// </summary>
	void OnBtnFBLogoutClicked(MUIElement elem)
	{
		DALVEROFacebookBinding.logout();
		PlayerIOClientDBManager.instance.DisconnectPlayer();
		UpdateFBLoginButtons();
	}

	void UpdateFBLoginButtons()
	{
		bool sessionValid = DALVEROFacebookBinding.isSessionValid();
		screen_fbLogin.SetActive(!sessionValid);
		screen_fbLogout.SetActive(sessionValid);

		if (!sessionValid)
		{
			// The leading "{" is put in front of the reward number as a prefix glyph; the text is
			// emptied once the reward has been paid.
			text_loginReward.SetText(RPGManager.hasLoggedInToFacebook ? String.Empty : "{" + GameManager.tuningData.Reward_ForFacebookLogin);
		}
	}

	/// <summary>
	/// The four complete dialogs differ only in map index (0 to 3), rule, prefab name and the
	/// location number passed on; map index n matches location n + 1.
	/// </summary>
	void DoLocation1CompleteDialog()
	{
		//generic code for all locations complete dialogs

		var chinatownInfo = ProgressionManager.instance.GetMapInfo(0);
		var dict = new Dictionary<string, object>();
		// The reward is read from chinatownInfo inside the callback when OK is pressed; the shown
		// text builds it from the same entry.
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					CompletedLocation(2061914109, chinatownInfo.entry.reward_for_completion, 1);
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + chinatownInfo.entry.reward_for_completion + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Chinatown_CompletedDialog");
		// The dialog is built from a pooled copy of the prefab and filled with the replacement
		// dictionary by DialogManager.
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);
	}

	void DoLocation2CompleteDialog()
	{
		//generic code for all locations complete dialogs

		var beachInfo = ProgressionManager.instance.GetMapInfo(1);
		var dict = new Dictionary<string, object>();
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					CompletedLocation(1280052723, beachInfo.entry.reward_for_completion, 2);
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + beachInfo.entry.reward_for_completion + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Beach_CompletedDialog");
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);

	}

	void DoLocation3CompleteDialog()
	{
		//generic code for all locations complete dialogs

		var downtownInfo = ProgressionManager.instance.GetMapInfo(2);
		var dict = new Dictionary<string, object>();
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					CompletedLocation(825768144, downtownInfo.entry.reward_for_completion, 3);
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + downtownInfo.entry.reward_for_completion + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Downtown_CompletedDialog");
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);

	}

	void DoLocation4CompleteDialog()
	{
		//generic code for all locations complete dialogs

		var skateparkInfo = ProgressionManager.instance.GetMapInfo(3);
		var dict = new Dictionary<string, object>();
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					// Location 4 has no case in CompletedLocation's switch, so no unlock dialog
					// follows this one.
					CompletedLocation(1811307472, skateparkInfo.entry.reward_for_completion, 4); // nothing else to do
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + skateparkInfo.entry.reward_for_completion + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Skatepark_CompletedDialog");
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);

	}

	/// <summary>
	/// Unlock dialogs pay reward_for_unlock through UnlockedLocation and chain into nothing; the
	/// element parameter is defaulted so they can be called directly or as callbacks.
	/// </summary>
	void DoLocation2UnlockedDialog(MUIElement element = null)
	{
		var beachInfo = ProgressionManager.instance.GetMapInfo(1);
		var dict = new Dictionary<string, object>();
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					UnlockedLocation(415171430, beachInfo.entry.reward_for_unlock);
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + beachInfo.entry.reward_for_unlock + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Beach_UnlockedDialog");
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);

	}

	void DoLocation3UnlockedDialog(MUIElement element = null)
	{
		var downtownInfo = ProgressionManager.instance.GetMapInfo(2);
		var dict = new Dictionary<string, object>();
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					UnlockedLocation(7388251, downtownInfo.entry.reward_for_unlock);
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + downtownInfo.entry.reward_for_unlock + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Downtown_UnlockedDialog");
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);

	}

	void DoLocation4UnlockedDialog(MUIElement element = null)
	{
		var skateparkInfo = ProgressionManager.instance.GetMapInfo(3);
		var dict = new Dictionary<string, object>();
		dict["ok_button"] = new MUIButton.ButtonReplacementData(delegate (MUIElement elem)
			{
					UnlockedLocation(1431588978, skateparkInfo.entry.reward_for_unlock);
			}, null);
		dict["text_reward"] = Util.GetLocalizedString(2089342152, "<#F0CC22>{" + skateparkInfo.entry.reward_for_unlock + "<#>");
		var prefab = AssetManager.GetAsset<Transform>("Location_Skatepark_UnlockedDialog");
		var dialogInstance = Pool.Instantiate(prefab, prefab.position, prefab.rotation);
		DialogManager.instance.DoDialog(dialogInstance, dict);

	}

	void GotoDeckShopForBoardDelivery(MUIElement elem)
	{
		// The rule is completed before the screen change, so the delivery dialog branch is closed
		// even if the shop is left at once.
		ProgressionManager.instance.CompleteRule(1229782427);
		GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true); 
	}

	void DoDeal(MUIElement elem)
	{
		// Stores the accepted bonus before opening the currency store; it stays set, so the
		// pending-bonus branch reopens the offer until DontDoDeal resets it.
		PurchaseManager.instance.currencyBonus = GameManager.tuningData.Reward_ForAcceptingDiscount;
		GUIManager.ChangeScreen(GUICurrencyStoreScreen.instance, true, true);
		// Also hides the collection deal dialog, in case it is open.
		boardSetDealDialog.SetActive(false);
	}

	void DontDoDeal(MUIElement elem = null)
	{
		// set this back 5 past the total
		RPGManager.eventNumberToShowNextDeal = (int) SaveDataInterface.Get("Total_Games") + GameManager.tuningData.Time_EventsPlayedBetweenDeals + 5;
		PurchaseManager.instance.currencyBonus = 0;

		// Each decline counts toward the limit of three offers checked in OnScreenEnabled, and the
		// count is saved with the new threshold.
		RPGManager.realStoreDiscountDealsCount++;
		SaveDataInterface.Save();

		boardSetDealDialog.SetActive(false);
	}

	void DoBoardSetDeal(MUIElement elem)
	{
		// The shop opens and the dialog hides before the price check, so when gold runs short the
		// not-enough-gold dialog shows over the shop.
		GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true);
		boardSetDealDialog.SetActive(false); 

		DeckShopCollectionEntry collectionEntry = GameManager.instance.GetFirstUnownedCollection();
		int newPrice = 0;
		if (collectionEntry != null)
		{
			// Recomputes the same discounted price as the offer text; with no unowned collection
			// newPrice stays 0.
			newPrice = Mathf.RoundToInt(GameManager.instance.GetCollectionPrice(collectionEntry) * (1f - GameManager.tuningData.Reward_ForBoardSetDiscount));
		}

		// Currency is checked before buying, and on failure the threshold is not moved, so the
		// offer can come back.
		if (InventoryManager.instance.premiumCurrency < newPrice)
		{
			DialogGenerator.DoNotEnoughGoldDialog();
			return;
		}

		GameManager.instance.PurchaseAllDecksOfCollection(collectionEntry);
		// Currency is taken after the collection is granted, then the next offer threshold is set
		// and both are saved together.
		InventoryManager.instance.premiumCurrency -= newPrice;

		RPGManager.eventNumberToBoardSetDeal = (int) SaveDataInterface.Get("Total_Games") + GameManager.tuningData.Time_EventsPlayedBetweenBoardDeals + 5;
		SaveDataInterface.Save();
	}

	void DontDoBoardSetDeal(MUIElement elem = null)
	{
		// set this back 5 past the total
		RPGManager.eventNumberToBoardSetDeal = (int)SaveDataInterface.Get("Total_Games") + GameManager.tuningData.Time_EventsPlayedBetweenBoardDeals + 5;
		boardSetDealDialog.SetActive(false);

		SaveDataInterface.Save();
	}

	/// <summary>
	/// Plays the cash sound, completes the rule, pays the reward and saves before any chained
	/// dialog, so the reward is kept even if the next dialog is dismissed.
	/// </summary>
	void CompletedLocation(int rule, int reward, int locationToCheckForUnlock)
	{
		SoundManager.PlayOneShot("Tally_Cash_02");

		ProgressionManager.instance.CompleteRule(rule);
		InventoryManager.instance.premiumCurrency += reward;
		SaveDataInterface.Save();

		// Each case opens the next location's unlock dialog only if its rule is not done yet,
		// matching the unlock branches in OnScreenEnabled so the dialog is not shown twice.
		switch (locationToCheckForUnlock)
		{
		case 1:
			if (ProgressionManager.instance.IsLocation1_Complete() && !ProgressionManager.instance.IsLocation2_UnlockedDialog_Complete())
			{
				DoLocation2UnlockedDialog();
			}
			break;
		case 2:
			if (ProgressionManager.instance.IsLocation2_Complete() && !ProgressionManager.instance.IsLocation3_UnlockedDialog_Complete())
			{
				DoLocation3UnlockedDialog();
			}
			break;
		case 3:
			if (ProgressionManager.instance.IsLocation3_Complete() && !ProgressionManager.instance.IsLocation4_UnlockedDialog_Complete())
			{

				DoLocation4UnlockedDialog();
			}
			break;
		}
	}

	/// <summary>
	/// Same payout steps as CompletedLocation without the chaining.
	/// </summary>
	void UnlockedLocation(int rule, int reward)
	{
		SoundManager.PlayOneShot("Tally_Cash_02");

		ProgressionManager.instance.CompleteRule(rule);
		InventoryManager.instance.premiumCurrency += reward;
		SaveDataInterface.Save();
	}

	/// <summary>
	/// Completes its rule before opening the deck shop; no code here registers it as a callback.
	/// </summary>
	void GotoDeckShopAgainCallback(MUIElement elem)
	{
		ProgressionManager.instance.CompleteRule(1605964866);
		GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true);
	}

	void GotoDeckShopCallback(MUIElement elem)
	{
		// The category is set before the screen change so it is already in place when the deck
		// shop is entered.
		GameManager.activeCategory = JsonManager.GetItem<DeckShopCategoryEntry>(2096794126);
		GUIManager.ChangeScreen(GUIDeckShopCollectionScreen.instance, true, true);
	}
}
