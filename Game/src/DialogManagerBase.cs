using System.Collections.Generic;
using UnityEngine;

/*
================
DialogManagerBase
Shows dialogs one at a time: DoDialog queues a dialog prefab instance with the data replaced into
it and returns its id; the next one shows when the active one closes. A click on any button of
the dialog closes it before the button's own callback runs.
================
*/
public class DialogManagerBase : MonoBehaviour
{
	protected Dictionary<string, Transform> stringToPrefabDict = new Dictionary<string, Transform>();
	internal DialogData activeDialog;
	private List<DialogData> queue = new List<DialogData>();
	private static int nextDialogId = 1;

	void Start()
	{
		OnInit();
	}

	public virtual void OnInit()
	{
	}

	/*
	================
	HookUpPrefab
	An instance of a dialog prefab under this manager, hidden until it is shown.
	================
	*/
	protected Transform HookUpPrefab(Transform prefab)
	{
		Transform instance = (Transform)Instantiate(prefab);
		instance.name = prefab.name;
		instance.parent = transform;
		instance.gameObject.SetActive(false);
		return instance;
	}

	public int DoDialog(Transform dialog, Dictionary<string, object> data)
	{
		return DoDialog(dialog, data, false, 0.0f);
	}

	public int DoDialog(Transform dialog, Dictionary<string, object> data, bool overrideDepth, float depth)
	{
		DialogData dialogData = new DialogData();
		dialogData.transform = dialog;
		dialogData.id = nextDialogId++;
		dialogData.replacementData = new Dictionary<string, object>();

		foreach (KeyValuePair<string, object> kvp in data)
		{
			MUIButton.ButtonReplacementData button = kvp.Value as MUIButton.ButtonReplacementData;
			dialogData.replacementData[kvp.Key] = button == null ? kvp.Value : new MUIButton.ButtonReplacementData(CloseThen(dialogData, button.callback), button.callbackData);
		}

		if (overrideDepth && dialog != null)
		{
			Vector3 p = dialog.localPosition;
			dialog.localPosition = new Vector3(p.x, p.y, depth);
		}

		queue.Add(dialogData);
		Refresh();
		return dialogData.id;
	}

	private MUICallback CloseThen(DialogData dialogData, MUICallback callback)
	{
		return delegate(MUIElement element)
		{
			CloseDialog(dialogData.id);
			if (callback != null)
				callback(element);
		};
	}

	/*
	================
	Refresh
	Shows the next queued dialog when none is active.
	================
	*/
	public void Refresh()
	{
		if (activeDialog != null || queue.Count == 0)
			return;

		activeDialog = queue[0];
		queue.RemoveAt(0);
		if (activeDialog.transform == null)
			return;

		activeDialog.transform.gameObject.SetActive(true);
		Util.DoReplacements(activeDialog.transform, activeDialog.replacementData);
		activeDialog.progressBar = activeDialog.transform.GetComponentInChildren<MUIProgressBar>();
		activeDialog.animation = activeDialog.transform.GetComponent<Animation>();
	}

	public void CloseDialog(int id)
	{
		if (activeDialog != null && activeDialog.id == id)
			CloseDialog(true);
		else
			queue.RemoveAll(d => d.id == id);
	}

	public void CloseDialog(bool immediate)
	{
		if (activeDialog == null)
			return;

		if (activeDialog.transform != null)
			activeDialog.transform.gameObject.SetActive(false);
		activeDialog = null;
		Refresh();
	}

	public bool IsDialogActive()
	{
		return activeDialog != null;
	}

	public bool IsActiveDialogALoadingBar()
	{
		return activeDialog != null && activeDialog.progressBar != null;
	}

	public void UpdateLoadingBar(int id, float progress)
	{
		if (activeDialog != null && activeDialog.id == id && activeDialog.progressBar != null)
			activeDialog.progressBar.SetProgress(progress);
	}

	public void UpdateDialogData(int id, string key, object value)
	{
		DialogData dialogData = activeDialog != null && activeDialog.id == id ? activeDialog : queue.Find(d => d.id == id);
		if (dialogData == null)
			return;

		dialogData.replacementData[key] = value;
		if (dialogData == activeDialog && activeDialog.transform != null)
			Util.DoReplacements(activeDialog.transform, new Dictionary<string, object> { { key, value } });
	}
}
