/*
 * Shows the deck shop collections of one map category at a time, chosen with four category
 * buttons. Each button sets GameManager.activeCategory, restores that category's last viewed page
 * from static fields, and rebuilds the list through SetupList; PageChanged keeps the stored page
 * current. SetupList clears the old list elements, then shows the collections if the category's
 * map is unlocked, or a locked or coming-soon panel if not. CheckCollectionCompletion runs a frame
 * later. For the first newly completed collection, it records the completion and then opens the
 * collection complete screen or shows a dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[SerializeField]
public class GUIDeckShopCollectionScreen : GUIScreenBase
{
	/// <summary>
	/// When true, the next enable skips rebuilding the list and only refreshes it and checks
	/// completion. That enable then resets the flag to false.
	/// </summary>
	internal static bool skipInit;
	/// <summary>
	/// The page of the active category. It and the four per-category pages are static, so they
	/// outlast the screen instance; curPage is -1 until a category button sets it.
	/// </summary>
	private static int curPage = -1;
	private static int chinatownPage;
	private static int downtownPage;
	private static int beachPage;
	private static int skateparkPage;

	public GameObject screen_comingsoon;
	public GameObject screen_locked;
	public GameObject screen_unlocked;
	public BitmapTextRenderer text_category_name;
	public BitmapTextRenderer text_collection_locked;
	public MUIButton button_chinatown;
	public MUIButton button_downtown;
	public MUIButton button_beach;
	public MUIButton button_skatepark;
	/// <summary>
	/// The button highlighted for the current category, so that switching category can turn it off.
	/// </summary>
	private MUIButton button_lastClicked;

	public MUIList list;

	/// <summary>
	/// Keeps the first-board reward dialog to at most one showing per screen instance.
	/// </summary>
	bool gaveReward = false;

	public static GUIDeckShopCollectionScreen instance
	{
		get { return DisabledSingleton<GUIDeckShopCollectionScreen>.instance; }
	}

	protected void Start()
	{
		this.list.MUIListPageChanged += this.PageChanged;
		this.button_chinatown.SetClickCallback(this.ChinatownClicked);
		this.button_downtown.SetClickCallback(this.DowntownClicked);
		this.button_beach.SetClickCallback(this.BeachClicked);
		this.button_skatepark.SetClickCallback(this.SkateparkClicked);
		return;
	}

	public override bool HandleBackButtonClick()
	{
		// True while the buy-board tutorial is incomplete. In that case back shows a dialog and
		// returns true instead of leaving the screen.
		bool bought = !ProgressionManager.instance.IsBuyBoardTutorialComplete();
		if (bought)
		{
			DialogGenerator.DoDialog(1058864292);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Each check compares the active category id with the id its button loads. Callers send any
	/// category that doesn't match the first three checks down the skatepark branch.
	/// </summary>
	private bool IsChinatown()
	{
		return GameManager.activeCategory.id == 2096794126;
	}

	private bool IsDowntown()
	{
		return GameManager.activeCategory.id == 1279650050;
	}

	private bool IsBeach()
	{
		return GameManager.activeCategory.id == 564956310;
	}

	private bool IsSkatepark()
	{
		return GameManager.activeCategory.id == 269745289;
	}

	/// <summary>
	/// All four buttons follow this pattern: load the category, restore its page, rebuild the list,
	/// then move the highlight. Clicking the same button again switches it off and back on.
	/// </summary>
	private void ChinatownClicked(MUIElement elem)
	{
		GameManager.activeCategory = JsonManager.GetItem<DeckShopCategoryEntry>(2096794126);
		GUIDeckShopCollectionScreen.curPage = GUIDeckShopCollectionScreen.chinatownPage;
		this.SetupList();

		if (this.button_lastClicked != null)
		{
			this.button_lastClicked.SetOn(false);
		}

		if (this.button_lastClicked == this.button_chinatown)
		{
			this.button_lastClicked.SetOn(true);
		}
		this.button_lastClicked = button_chinatown;
	}

	private void DowntownClicked(MUIElement elem)
	{
		GameManager.activeCategory = JsonManager.GetItem<DeckShopCategoryEntry>(1279650050);
		GUIDeckShopCollectionScreen.curPage = GUIDeckShopCollectionScreen.downtownPage;
		this.SetupList();

		if (this.button_lastClicked != null)
		{
			this.button_lastClicked.SetOn(false);
		}

		if (this.button_lastClicked == this.button_downtown)
		{
			this.button_lastClicked.SetOn(true);
		}
		this.button_lastClicked = button_downtown;
	}

	private void BeachClicked(MUIElement elem)
	{
		GameManager.activeCategory = JsonManager.GetItem<DeckShopCategoryEntry>(564956310);
		GUIDeckShopCollectionScreen.curPage = GUIDeckShopCollectionScreen.beachPage;
		this.SetupList();

		if (this.button_lastClicked != null)
		{
			this.button_lastClicked.SetOn(false);
		}

		if (this.button_lastClicked == this.button_beach)
		{
			this.button_lastClicked.SetOn(true);
		}
		this.button_lastClicked = button_beach;
	}

	private void SkateparkClicked(MUIElement elem)
	{
		GameManager.activeCategory = JsonManager.GetItem<DeckShopCategoryEntry>(269745289);
		GUIDeckShopCollectionScreen.curPage = GUIDeckShopCollectionScreen.skateparkPage;
		this.SetupList();

		if (this.button_lastClicked != null)
		{
			this.button_lastClicked.SetOn(false);
		}

		if (this.button_lastClicked == this.button_skatepark)
		{
			this.button_lastClicked.SetOn(true);
		}
		this.button_lastClicked = button_skatepark;
	}

	/// <summary>
	/// Dialog callback that adds the reward only when base currency is below the reward amount. For
	/// example, a reward of 500 with 200 held gives 700; with 600 held, nothing is added.
	/// </summary>
	private void GiveFirstBoardReward(MUIElement elem)
	{
		if (InventoryManager.instance.baseCurrency < GameManager.tuningData.Reward_ForFirstBoardPurchase)
		{
			InventoryManager.instance.baseCurrency += GameManager.tuningData.Reward_ForFirstBoardPurchase;
		}
		return;
	}

	public override void OnScreenEnabled(bool on)
	{
		// Show the global stats while this screen is on.
		GUIPersistentScreen.instance.screen_stats.SetActive(on);

		if (on)
		{
			// Shown only while the buy-board tutorial is incomplete. The amount is formatted with
			// group separators, so 1500 shows as 1,500.
			if (!gaveReward && !ProgressionManager.instance.IsBuyBoardTutorialComplete())
			{
				gaveReward = true;
				DialogGenerator.DoDialog(421401908, null, GiveFirstBoardReward, 
					null, "<#A0EBF7>}" + GameManager.tuningData.Reward_ForFirstBoardPurchase.ToString("N0") + "<#>");
			}

			// Skater lecture
			GameManager.instance.SetupShellLine(1032226141);

			if (GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_DeckPurchase = true;
			}

			if (!GUIDeckShopCollectionScreen.skipInit)
			{
				// With no category chosen yet, the first category is set up as if its button had
				// been clicked.
				if (GameManager.activeCategory == null)
				{
					this.ChinatownClicked(null);
				}
				else
				{
					this.SetupList();
				}
			}
			else
			{
				// Coming just from the paint screen directly,
				this.StartCoroutine(this.CheckCollectionCompletion());
				this.RefreshList();
				GUIDeckShopCollectionScreen.skipInit = false;
			}

			// Added on each enable and removed on disable, so equipment changes refresh the page
			// only while the screen is shown.
			EquipmentManager.EquipmentUpdated += this.RefreshList;
			Analytics.Screen("Deck Shop Collection Screen");
		}
		else
		{
			// Exit gamestate
			EquipmentManager.EquipmentUpdated -= this.RefreshList;
		}

		// Runs on disable as well as enable. Any category that isn't one of the first three
		// highlights the skatepark button.
		if (this.IsChinatown())
		{
			this.button_chinatown.SetOn(true);
			this.button_lastClicked = button_chinatown;
		}
		else if (this.IsDowntown())
		{
			this.button_downtown.SetOn(true);
			this.button_lastClicked = button_downtown;
		}
		else if (this.IsBeach())
		{
			this.button_beach.SetOn(true);
			this.button_lastClicked = button_beach;
		}
		else
		{
			this.button_skatepark.SetOn(true);
			this.button_lastClicked = button_skatepark;
		}
		return;
	}

	private void SetupList()
	{
		GeneratedPlugin.DebugLog("***** Setup List being called");
		// Each old element is released through Pool.Destroy. The children of its Screen_Board
		// objects are detached and released first, in reverse order so that removing a child
		// doesn't shift the children not yet visited.
		for (int i = 0; i < this.list.GetDynamicLength(); ++i)
		{
			GameObject dynamicElement = this.list.GetDynamicElement(i);
			foreach (Transform t in dynamicElement.transform)
			{
				if (t.name.StartsWith("Screen_Board"))
				{
					for (int c = t.childCount - 1; c >= 0; --c)
					{
						Transform t2 = t.GetChild(c);
						t2.parent = null;
						Pool.Destroy(t2.gameObject);
					}
				}
			}
			Pool.Destroy(this.list.GetDynamicElement(i));
		}
		this.list.Clear(false);

		bool unlocked = false;
		bool notAvaialable = false;
		// Fills unlocked and notAvaialable from the category's map. The returned map supplies the
		// unlock name for the locked text.
		MapEntry status = this.GetStatus(GameManager.activeCategory, out unlocked, out notAvaialable);
		this.text_category_name.SetText(Util.GetLocalizedString(GameManager.activeCategory.name));
		this.list.gameObject.SetActive(unlocked);

		if (unlocked)
		{
			// Only collections whose Setup returns a transform are added. validEntries keeps the
			// same order, so custom data index i matches list element i.
			List<ManagedEntryRef> validEntries = new List<ManagedEntryRef>();
			for (int i = 0; i < GameManager.activeCategory.collections.Length; ++i)
			{
				ManagedEntryRef entryRef = GameManager.activeCategory.collections[i];
				ListEntryData data = JsonManager.GetItem<ListEntryData>(entryRef.id);
				Transform element = data.Setup();
				if (element != null)
				{
					this.list.AddListElement(element.gameObject);
					validEntries.Add(entryRef);
				}
			}
			this.list.SetCustomData(validEntries.ToArray());

			ListEntryData.RefreshEntries(this.list);

			this.StartCoroutine(this.CheckCollectionCompletion());
			// Jumps to page 0 without animation, then animates to the remembered page.
			this.list.SetPage(0, false);
			this.list.SetPage(GUIDeckShopCollectionScreen.curPage, true);
		}
		else if (status != null)
		{
			text_collection_locked.SetText(Util.GetLocalizedString(468237952, new object[] { Util.GetLocalizedString(status.unlock_name) }));
		}

		// Exactly one panel is shown: coming soon takes priority over locked, and unlocked needs
		// the map to be both unlocked and available.
		this.screen_locked.SetActive(!unlocked && !notAvaialable);
		this.screen_comingsoon.SetActive(notAvaialable);
		this.screen_unlocked.SetActive(unlocked && !notAvaialable);

		// Frees assets that lost their last reference when the old elements were released.
		Resources.UnloadUnusedAssets();
		return;
	}

	private IEnumerator CheckCollectionCompletion()
	{
		// Yields once, so the check runs on a later frame than the call that started it.
		yield return 0;

		for (int i = 0; i < GameManager.activeCategory.collections.Length; ++i)
		{
			DeckShopCollectionEntry entry = JsonManager.GetItem<DeckShopCollectionEntry>((int) GameManager.activeCategory.collections[i]);

			int numTotal = entry.skateboards.Length;
			int numOwned = 0;
			for (int j = 0; j < entry.skateboards.Length; ++j)
			{
				EquippableEntry skateEntry = JsonManager.GetItem<EquippableEntry>((int) entry.skateboards[j]);
				// A board counts as owned if it is in the inventory or is being delivered.
				if (InventoryManager.instance.GetItemCount(skateEntry.item.id) > 0 || RPGManager.IsBeingDelivered(skateEntry))
				{
					numOwned++;
				}
			}

			// A collection completes when every board is owned and the collection item isn't in
			// inventory yet. Adding that item below keeps this from firing again, and a collection
			// with no boards counts as complete.
			if (numOwned == numTotal && InventoryManager.instance.GetItemCount(entry.id) <= 0)
			{
				int totalCompleted = (int)SaveDataInterface.Get("Total_CollectionsComplete") + 1;
				SaveDataInterface.Set("Total_CollectionsComplete", totalCompleted);
				GameManager.instance.UpdateStats();

				ChallengeManager.instance.SetScore(1356770348, 1);

				// NOTE: This should be before the reward to keep this preserved during the skateboard delivery.
				InventoryManager.instance.AddItems(entry.id, 1);

				// The reward screen opens only when the current bonus equals this collection's
				// level minus one. Otherwise a dialog naming the bonus is shown.
				if (RPGManager.GetCollectionBonus(entry.bonus) == (entry.bonus_level - 1))
				{
					// Gathers the bonus levels of owned collections with the same bonus, then
					// climbs while the next level is owned. For example, level 2 with [1, 2, 3, 4]
					// reaches 4, and with [2, 4] stays at 2.
					List<int> ownedMax = new List<int>();

					var mapList = JsonManager.ManagedEntriesDictionary[typeof(DeckShopCollectionEntry)];
					foreach (var item in mapList)
					{
						DeckShopCollectionEntry collEntry = item.Value as DeckShopCollectionEntry;
						if (collEntry != null)
						{
							if (collEntry.bonus == entry.bonus && InventoryManager.instance.GetItemCount(collEntry.id) > 0)
							{
								ownedMax.Add(collEntry.bonus_level);
							}
						}
					}

					ownedMax.Sort();

					int currentLevel = entry.bonus_level;
					while (ownedMax.Contains(currentLevel + 1))
					{
						currentLevel++;
					}

					GUICollectionCompleteScreen.instance.SetReward(entry.bonus, currentLevel);
					GUIManager.ChangeScreen(GUICollectionCompleteScreen.instance);
				}
				else
				{
					SoundManager.PlayOneShot("Collection_Complete");
					DialogManager.instance.DoOneButtonDialog(
						Util.GetLocalizedString(149665297, new object[] { RPGManager.GetCollectionBonusName(entry.bonus) }),
						Util.GetLocalizedString(1021711606), null, Util.GetLocalizedString(CommonLocalizedStrings.instance.OK)
					);
				}

				// Stops at the first completed collection, so each check shows at most one reward.
				break;
			}
		}
	}

	/// <summary>
	/// Starts as locked and coming soon. A map id of 0 or below returns null, and if the map id
	/// doesn't resolve, the null map is returned with these defaults kept.
	/// </summary>
	private MapEntry GetStatus(DeckShopCategoryEntry entry, out bool isUnlocked, out bool isComingSoon)
	{
		isUnlocked = false;
		isComingSoon = true;

		if (entry.map.id > 0)
		{
			MapEntry map = JsonManager.GetItem<MapEntry>((int)entry.map);
			if (map != null)
			{
				isComingSoon = map.comingSoon;
				isUnlocked = ProgressionManager.instance.IsRuleComplete(map.unlock);
			}

			return map;
		}

		return null;
	}

	private void PageChanged(int newPage)
	{
		// Refreshes both the old and new pages, then stores the new page under the active
		// category.
		ListEntryData.RefreshEntry(this.list, GUIDeckShopCollectionScreen.curPage);
		ListEntryData.RefreshEntry(this.list, newPage);
		GUIDeckShopCollectionScreen.curPage = newPage;

		if (IsChinatown())
		{
			GUIDeckShopCollectionScreen.chinatownPage = GUIDeckShopCollectionScreen.curPage;
		}
		else if (IsDowntown())
		{
			GUIDeckShopCollectionScreen.downtownPage = GUIDeckShopCollectionScreen.curPage;
		}
		else if (IsBeach())
		{
			GUIDeckShopCollectionScreen.beachPage = GUIDeckShopCollectionScreen.curPage;
		}
		else
		{
			GUIDeckShopCollectionScreen.skateparkPage = GUIDeckShopCollectionScreen.curPage;
		}

		return;
	}

	/// <summary>
	/// False if the list or bounds object is missing. Otherwise it is true when the current page
	/// equals the object's index among the bounds objects.
	/// </summary>
	public bool IsCollectionSelected(Transform t)
	{
		if (this.list == null || this.list.boundsObject == null)
			return false;

		return this.list.GetPage() == this.list.boundsObject.boundsObjects.IndexOf(t.gameObject);
	}

	public int GetCollectionPage(Transform t)
	{
		if (this.list == null || this.list.boundsObject == null)
			return -1;

		return this.list.boundsObject.boundsObjects.IndexOf(t.gameObject);
	}

	/// <summary>
	/// Refreshes only the entry on the current page.
	/// </summary>
	public void RefreshList()
	{
		if (this.list != null)
		{
			ListEntryData.RefreshEntry(this.list, this.list.GetPage());
		}
	}
}
