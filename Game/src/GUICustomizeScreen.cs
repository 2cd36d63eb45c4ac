/*
 * Drives the sticker customization screen, where three slot buttons choose which of three sticker
 * equipment slots is active. List entries call SelectItem, DeselectItem and the IsSelectedBy
 * queries, which act on that active slot. A selection writes the item id into EquipmentManager.
 * UpdateStickers then puts each slot's texture onto GameManager's sticker slot objects,
 * RefreshList redraws the list, and the save data is written. Slot numbers run from 1 to 3, while
 * the loops use indices 0 to 2 and add one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

[SerializeField]
public class GUICustomizeScreen : GUIScreenBase
{
	public MUIButton button_slot1;
	public MUIButton button_slot2;
	public MUIButton button_slot3;
	/// <summary>
	/// Its ListInitializer component names the JSON data that OnScreenEnabled reads.
	/// </summary>
	public MUIList list;
	public BitmapTextRenderer text_cashBonus;

	/// <summary>
	/// Fetched from the list on the first enable and cached after that.
	/// </summary>
	private ListInitializer listInitializer;
	/// <summary>
	/// The 1-based slot used by the single-argument select, deselect and query calls. It changes
	/// only through the slot buttons.
	/// </summary>
	private int activeSlot = 1;
	/// <summary>
	/// Sticker ids in list order, rebuilt on each enable. SetPage maps the active slot's item to
	/// its index here.
	/// </summary>
	private List<int> entryIds = new List<int>();

	public static GUICustomizeScreen instance
	{
		get { return DisabledSingleton<GUICustomizeScreen>.instance; }
	}

	protected void Start()
	{
		// OnScreenEnabled also calls this handler directly, so the label is current whenever the
		// screen is shown.
		RPGManager.CashMultiplierUpdatedEvent += this.CashMultiplierUpdated;
		this.button_slot1.SetClickCallback(this.Slot1Clicked);
		this.button_slot2.SetClickCallback(this.Slot2Clicked);
		this.button_slot3.SetClickCallback(this.Slot3Clicked);
		return;
	}

	public void RefreshList()
	{
		ListEntryData.RefreshEntries(this.list);
		return;
	}

	private void CashMultiplierUpdated()
	{
		// A multiplier of 1.25 gives 25 and shows "+25.0%"; a multiplier of 1 shows "+0.0%".
		float gain = (RPGManager.cashMultiplier - 1f) * 100f;
		this.text_cashBonus.SetText("+" + gain.ToString("N1") + "%");
		return;
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			// Skater lecture
			GameManager.instance.SetupShellLine(577438194);

			if (GameManager.skaterAnimationController != null)
			{
				GameManager.skaterAnimationController.Shell_Customize = true;
			}

			if (!ProgressionManager.instance.IsFirstCustomizeScreenComplete())
			{
				DialogGenerator.DoDialog(186118205);
				ProgressionManager.instance.CompleteRule(2058041998);
			}

			this.CashMultiplierUpdated();
			if (this.listInitializer == null)
			{
				this.listInitializer = this.list.GetComponent<ListInitializer>();
			}

			// The type of the data object isn't fixed here, so its public field named entries is
			// read through reflection and cast to an entry reference array.
			object mapObj = JsonManager.JsonData[(string) this.listInitializer.listDataPath];
			Type type = mapObj.GetType();
			FieldInfo field = type.GetField("entries");
			ManagedEntryRef[] entryRefs = (ManagedEntryRef[]) field.GetValue(mapObj);

			// Cleared first so that repeated enables don't append duplicates.
			entryIds.Clear();
			for (int i = 0; i < entryRefs.Length; i++)
			{
				ListEntryData data = JsonManager.GetItem<ListEntryData>(entryRefs[i].id);
				StickerPurchaseEntry stickerData = data as StickerPurchaseEntry;

				// Each purchase entry expands to its sticker ids, and ids of zero or below are
				// skipped. For example, entries with stickers {5, 0, 7} and {9} give [5, 7, 9].
				for (int j = 0; j < stickerData.stickerEntries.Length; j++)
				{
					if (stickerData.stickerEntries[j].id > 0)
					{
						this.entryIds.Add(stickerData.stickerEntries[j].id);
					}
				}
			}

			this.UpdateButtonStates(false);
			Analytics.Screen("Customize");
		}
		else
		{
			// Exit gamestate
		}

		return;
	}

	public void UpdateStickers()
	{
		// Without the parent object, nothing is updated, including the analytics fields.
		if (GameManager.stickerSlotParent == null)
			return;

		// Counts the slots whose item resolves to a loaded texture. When all three do, a challenge
		// score is set below.
		int complexity = 0;
		for (int i = 0; i < 3; ++i)
		{
			int slot = i + 1;
			int itemInSlot = GetItemInSlot(slot);
			MUITextureAsset texture = null;
			string analyticStr = "None";

			// An item id of zero or below means an empty slot. The texture then stays null and the
			// analytics name stays "None".
			if (itemInSlot > 0)
			{
				EquippableSkin skin = JsonManager.GetItem<EquippableSkin>(itemInSlot);
				texture = AssetManager.GetAsset<MUITextureAsset>(skin.texture);

				// A skin whose texture asset isn't found counts as empty for the count, the
				// analytics and the display.
				if (texture != null)
				{
					++complexity;
					analyticStr = skin.displayName;
				}
			}

			switch (i)
			{
				case 0: GameManager.analytic_sticker1 = analyticStr; break;
				case 1: GameManager.analytic_sticker2 = analyticStr; break;
				case 2: GameManager.analytic_sticker3 = analyticStr; break;
			}

			// Skips a missing or short slot list. A slot object is shown only when it has a
			// texture.
			if (GameManager.stickerSlots != null && i < GameManager.stickerSlots.Count && GameManager.stickerSlots[i] != null)
			{
				GameManager.instance.ReparentStickerSlots();
				GameManager.stickerSlots[i].SetImageTexture(texture);
				GameManager.stickerSlots[i].gameObject.SetActive(texture != null);
			}
		}

		if (complexity == 3)
		{
			ChallengeManager.instance.SetScore(1450231440, 1);
		}

		return;
	}

	public void DeselectItem(int item)
	{
		this.DeselectItem(item, this.activeSlot);
		return;
	}

	/// <summary>
	/// Clears the slot by writing -1, but only if the slot currently holds this item.
	/// </summary>
	public void DeselectItem(int item, int slot)
	{
		if (this.IsSelectedBySlot(item, slot))
		{
			this.SelectItem(-1, slot);
		}

		return;
	}

	/// <summary>
	/// Moves an item into the active slot: the first slot holding it is cleared, then the item is
	/// set in activeSlot. If no slot holds it, nothing changes.
	/// </summary>
	public void ReselectItem(int item)
	{
		for (int i = 0; i < 3; ++i)
		{
			int slot = i + 1;
			if (this.IsSelectedBySlot(item, slot))
			{
				this.DeselectItem(item, slot);
				this.SelectItem(item);
				break;
			}
		}

		return;
	}

	public void SelectItem(int item)
	{
		this.SelectItem(item, this.activeSlot);
		return;
	}

	/// <summary>
	/// Any slot value other than 2 or 3 writes the first sticker slot. Each call refreshes the
	/// stickers and the list and saves once.
	/// </summary>
	public void SelectItem(int item, int slot)
	{
		switch (slot)
		{
			case 1:
			default:
				EquipmentManager.instance.SetSlot(GameManager.slot_Sticker1, item);
				break;

			case 2:
				EquipmentManager.instance.SetSlot(GameManager.slot_Sticker2, item);
				break;
			case 3:
				EquipmentManager.instance.SetSlot(GameManager.slot_Sticker3, item);
				break;
		}

		this.UpdateStickers();
		this.RefreshList();
		SaveDataInterface.Save();
		return;
	}

	/// <summary>
	/// Pages the list to the active slot's item, or to page 0 when the slot is empty or the item
	/// isn't listed.
	/// </summary>
	private void SetPage(bool animate)
	{
		int itemIndex = 0;
		int itemInSlot = this.GetItemInSlot(this.activeSlot);
		if (itemInSlot > 0 && this.entryIds.Contains(itemInSlot))
		{
			itemIndex = this.entryIds.IndexOf(itemInSlot);
		}

		this.list.SetPage(itemIndex, animate);
		return;
	}

	public bool IsSelectedByOtherSlot(EquippableEntry entry)
	{
		return this.IsSelectedByOtherSlot(entry.item);
	}

	/// <summary>
	/// True if any slot other than activeSlot holds the item.
	/// </summary>
	public bool IsSelectedByOtherSlot(int item)
	{
		for (int i = 0; i < 3; ++i)
		{
			int slot = i + 1;
			if (slot == this.activeSlot)
				continue;

			if (this.IsSelectedBySlot(item, slot))
				return true;
		}

		return false;
	}

	public bool IsSelectedByActiveSlot(EquippableEntry entry)
	{
		return this.IsSelectedBySlot(entry.item, this.activeSlot);
	}

	public bool IsSelectedByActiveSlot(int item)
	{
		return this.IsSelectedBySlot(item, this.activeSlot);
	}

	private bool IsSelectedBySlot(EquippableEntry entry, int slot)
	{
		return this.IsSelectedBySlot(entry.item, slot);
	}

	/// <summary>
	/// As in SelectItem, an unknown slot number maps to the first slot.
	/// </summary>
	private bool IsSelectedBySlot(int item, int slot)
	{
		switch (slot)
		{
			case 1:
			default:
				return EquipmentManager.instance.GetSlot(GameManager.slot_Sticker1) == item;
			case 2:
				return EquipmentManager.instance.GetSlot(GameManager.slot_Sticker2) == item;
			case 3:
				return EquipmentManager.instance.GetSlot(GameManager.slot_Sticker3) == item;
		}
	}

	/// <summary>
	/// Unlike IsSelectedBySlot, an unknown slot number returns -1 here.
	/// </summary>
	private int GetItemInSlot(int slot)
	{
		switch (slot)
		{
			case 1: return EquipmentManager.instance.GetSlot(GameManager.slot_Sticker1);
			case 2: return EquipmentManager.instance.GetSlot(GameManager.slot_Sticker2);
			case 3: return EquipmentManager.instance.GetSlot(GameManager.slot_Sticker3);
		}

		return -1;
	}

	private void UpdateButtonStates()
	{
		this.UpdateButtonStates(true);
		return;
	}

	private void UpdateButtonStates(bool animate)
	{
		this.button_slot1.SetOn(this.activeSlot == 1);
		this.button_slot2.SetOn(this.activeSlot == 2);
		this.button_slot3.SetOn(this.activeSlot == 3);
		this.RefreshList();
		return;
	}

	/// <summary>
	/// Clicking the slot that is already active does nothing.
	/// </summary>
	private void Slot1Clicked(MUIElement elem)
	{
		if (this.activeSlot != 1)
		{
			this.activeSlot = 1;
			this.UpdateButtonStates();
		}

		return;
	}

	private void Slot2Clicked(MUIElement elem)
	{
		if (this.activeSlot != 2)
		{
			this.activeSlot = 2;
			this.UpdateButtonStates();
		}

		return;
	}

	private void Slot3Clicked(MUIElement elem)
	{
		if (this.activeSlot != 3)
		{
			this.activeSlot = 3;
			this.UpdateButtonStates();
		}

		return;
	}
}
