/*
 * Builds game dialogs on top of DialogManager. Show looks up a DialogInfoEntry by id, fills its
 * title and body with the given args, and passes the replacement data to DialogManager's
 * one-button or two-button prefab. It returns DialogManager's dialog id, or -1 when the entry or
 * the manager is missing. The remaining helpers either use that path with fixed entry ids or call
 * DoTwoButtonDialog directly with localized strings and screen changes.
 */
using System.Collections.Generic;
using UnityEngine;

/*
================
DialogGenerator
Builds dialogs from DialogInfoData entries (title, body, button texts and icon, all by id): the
arguments are formatted into the title and body; with a cancel callback, or a cancel text in the
entry, the dialog has two buttons.
================
*/
public static class DialogGenerator
{
	// Ids of the DialogInfoEntry records of the dialogs that the code builds itself.
	public const int BOARD_DELIVERY_DIALOG = 1816087198;
	public const int BONUS_DIALOG = 642730241;
	public const int STAT_INFO_DIALOG = 799878127;

	/// <summary>
	/// Gives one button unless the entry itself names a cancel text.
	/// </summary>
	public static int DoDialog(int dialogInfoId, Dictionary<string, object> extraData = null, MUICallback ok = null, params object[] args)
	{
		return Show(dialogInfoId, extraData, ok, null, false, args);
	}

	/// <summary>
	/// Any call to this overload gives two buttons, even with a null cancel callback.
	/// </summary>
	public static int DoDialog(int dialogInfoId, Dictionary<string, object> extraData, MUICallback ok, MUICallback cancel, params object[] args)
	{
		return Show(dialogInfoId, extraData, ok, cancel, true, args);
	}

	private static int Show(int dialogInfoId, Dictionary<string, object> extraData, MUICallback ok, MUICallback cancel, bool hasCancel, object[] args)
	{
		DialogInfoEntry entry = JsonManager.GetItem<DialogInfoEntry>(dialogInfoId);
		if (entry == null || DialogManager.instance == null)
		{
			GeneratedPlugin.DebugLogError("no dialog " + dialogInfoId);
			return -1;
		}

		// An id of 0 means the entry sets no text, in which case the common OK and Cancel strings
		// are used.
		bool twoButtons = hasCancel || entry.cancel.id != 0;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["title"] = Util.GetLocalizedString(entry.title, args);
		data["message"] = Util.GetLocalizedString(entry.body, args);
		data["ok_button"] = new MUIButton.ButtonReplacementData(ok, null);
		data["okbuttontext"] = Util.GetLocalizedString(entry.ok.id != 0 ? entry.ok : CommonLocalizedStrings.instance.OK);
		if (twoButtons)
		{
			data["cancel_button"] = new MUIButton.ButtonReplacementData(cancel, null);
			data["cancelbuttontext"] = Util.GetLocalizedString(entry.cancel.id != 0 ? entry.cancel : CommonLocalizedStrings.instance.Cancel);
		}
		if (entry.icon != null && !string.IsNullOrEmpty(entry.icon.name))
			data["icon"] = entry.icon;
		// extraData is copied last, so its keys override the title, message and button entries.
		if (extraData != null)
		{
			foreach (KeyValuePair<string, object> kvp in extraData)
				data[kvp.Key] = kvp.Value;
		}

		DialogManager dm = DialogManager.instance;
		// When overrideDialogWindowDepth is set, DialogManagerBase.DoDialog moves the prefab to z
		// = dialogWindowDepth.
		return dm.DoDialog(twoButtons ? dm.TwoButtonDialogPrefabInstance : dm.OneButtonDialogPrefabInstance, data, dm.overrideDialogWindowDepth, dm.dialogWindowDepth);
	}

	public static void DoNotEnoughGoldDialog()
	{
		// Yes opens the gold store; No only closes the dialog, since its callback is null.
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_PREMIUM_CURRENCY1),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_PREMIUM_CURRENCY2), (elem) => GUIManager.ChangeScreen(GUIGoldStoreScreen.instance, true, true),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.GET_PREMIUM_CURRENCY1), null,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.NO));
	}

	public static void DoNotEnoughCashDialog()
	{
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_CURRENCY1),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.ERROR_IDS.NO_CURRENCY2), (elem) => GUIManager.ChangeScreen(GUICashStoreScreen.instance, true, true),
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.GET_CURRENCY1), null,
			Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.NO));
	}

	/*
	================
	DoDownloadDialog
	Asks whether to download the game's extra content now: yes starts GameManager's download, no
	goes on without it. analytic names where the question was asked.
	================
	*/
	public static void DoDownloadDialog(string analytic, bool toggleQualityWhenDone)
	{
		// The body is empty, and each answer passes analytic on to GameManager.
		DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(CommonLocalizedStrings.instance.StatusGettingInfoText), string.Empty,
			(elem) => GameManager.instance.Download(toggleQualityWhenDone, analytic), Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.YES),
			(elem) => GameManager.instance.SkipDownload(analytic), Util.GetLocalizedString(StringTableEntry.GENERIC_IDS.NO));
	}

	public static void DoBoardDeliveryDialog(EquippableEntry board)
	{
		// The board's displayName is argument 0 of the entry's title and body.
		DoDialog(BOARD_DELIVERY_DIALOG, null, null, board.displayName);
	}

	public static void DoBonusDialog(CollectionBonus bonus, int amount, bool showPlusButton)
	{
		// The arguments are 0 = the bonus name, 1 = its description for amount, and 2 = amount.
		DoDialog(BONUS_DIALOG, null, null, RPGManager.GetCollectionBonusName(bonus), RPGManager.GetCollectionBonusDescription(bonus, amount), amount);
	}

	public static void DoStatInfoDialog()
	{
		DoDialog(STAT_INFO_DIALOG);
	}
}
