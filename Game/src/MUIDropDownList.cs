/*
 * Drop-down control built on a simple button: clicking toggles a list panel whose entries are
 * instantiated from a prefab and filled by Util.DoReplacements from per-entry dictionaries, while
 * the button itself is filled from currentReplacementData. The list lives on the Hud2 layer and is
 * drawn by one lazily created static camera layered above the main UI camera, scissored to the
 * panel's on-screen rectangle. Update runs the deferred refreshes set by RefreshWhenNeeded, refits
 * the panel when the list's collider height or the screen size changes, and hides it on a click
 * outside. A static field tracks the open panel so opening one list closes any other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MUIDropDownList : MUISimpleButton
{
	public GameObject listPanel;

	public Transform listAnchor;

	public MUIList list;

	public Transform listEntryPrefab;

	public MUIImage listBG;

	public MUISlider scrollbar;

	public MUIImage scrollBG;

	public MUIButton scrollButton;

	public float listWidth = 200f;

	public float listHeight = 40f;

	public Vector3 listOffset = Vector3.zero;

	/// <summary>
	/// Replacements applied to the drop-down button itself, not to the list entries.
	/// </summary>
	public Dictionary<string, object> currentReplacementData = new Dictionary<string, object>();

	/// <summary>
	/// One dictionary per list entry; its Count sets how many entries RefreshChoices keeps.
	/// </summary>
	public List<Dictionary<string, object>> entryReplacementDataList = new List<Dictionary<string, object>>();

	private bool refreshChoices = true;

	private bool refreshCurrent = true;

	private bool mouseOver;

	private int oldScreenWidth;

	private int oldScreenHeight;

	private float lastListHeight;

	/// <summary>
	/// Set when Update hid the list because of a click outside; cleared at the start of each Update
	/// and read by ToggleList.
	/// </summary>
	private bool autoHiddenThisFrame;

	/// <summary>
	/// Panel of the list currently holding the shared camera; at most one panel is left open by
	/// ReclaimCameraAndFitToScreen.
	/// </summary>
	private static GameObject currentDropDownListPanel;

	private static Camera _camera = null;

	private Rect buttonScreenRect;

	private Rect listPanelScreenRect;

	/// <summary>
	/// Created on first access and shared by every drop-down, starting at the main UI camera's
	/// position; its settings are reapplied in ReclaimCameraAndFitToScreen.
	/// </summary>
	public static Camera camera
	{
		get
		{
			if (_camera == null)
			{
				GameObject gameObject = new GameObject("MUIDropDownListCamera");
				_camera = gameObject.AddComponent(typeof(Camera)) as Camera;
				gameObject.transform.position = MUISystem.instance.camera.transform.position;
			}
			return _camera;
		}
	}

	public static void CloseCurrent()
	{
		if (!(currentDropDownListPanel == null) && currentDropDownListPanel.activeSelf)
		{
			currentDropDownListPanel.SetActive(false);
		}
	}

	public override void Awake()
	{
		// The list is drawn only by a camera culling to Hud2, so without that layer the component
		// removes itself.
		if (MUISystem.instance.Hud2Mask == 0)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList will not work unless Hud2 layer is added to tag manager!");
			UnityEngine.Object.Destroy(this);
			return;
		}
		base.Awake();
		SetClickCallback(OnClickDropDownListToggle);
		SetMouseOverCallback(OnMouseOverDropDownListToggle);
		SetMouseLeaveCallback(OnMouseLeaveDropDownListToggle);
		MakeList();
		listPanel.SetActive(false);
	}

	public void MakeList()
	{
		if (Application.isPlaying)
		{
			GameObject listObj = new GameObject(base.gameObject.name + "_list");
			SetListObject(listObj);
		}
	}

	public void SetListObject(GameObject listObj)
	{
		if (listObj == null)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList has no listObj");
			return;
		}
		listObj.transform.parent = listAnchor;
		listObj.transform.localPosition = Vector3.zero;
		list = listObj.AddComponent<MUIList>();
		// The 0.01 factor turns the inspector sizes into world units, e.g. listWidth 200 gives a
		// width of 2.
		list.width = listWidth * 0.01f;
		list.height = listHeight * 0.01f;
		SetObjectAndChildrenLayer(listObj);
		// With no scrollbar the list is left unscrolled and scrollBG and scrollButton keep their
		// values.
		if (!(scrollbar != null))
		{
			return;
		}
		list.scrollbar = scrollbar;
		scrollBG = null;
		scrollButton = null;
		// Includes the scrollbar's own transform and inactive children; the first MUIButton found
		// becomes scrollButton.
		Transform[] componentsInChildren = scrollbar.gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			scrollButton = transform.GetComponent<MUIButton>();
			if (scrollButton != null)
			{
				break;
			}
		}
		Transform[] array = componentsInChildren;
		// The first MUIImage not on the scroll button's transform becomes the scrollbar
		// background.
		foreach (Transform transform2 in array)
		{
			if (!(scrollButton != null) || !(transform2 == scrollButton.transform))
			{
				scrollBG = transform2.GetComponent<MUIImage>();
				if (scrollBG != null)
				{
					break;
				}
			}
		}
	}

	public void SetObjectAndChildrenLayer(GameObject obj)
	{
		// If the Hud2 layer is missing the object keeps its layer unchanged.
		int num = LayerMask.NameToLayer("Hud2");
		if (num >= 0)
		{
			obj.layer = num;
			Transform[] componentsInChildren = obj.GetComponentsInChildren<Transform>();
			foreach (Transform transform in componentsInChildren)
			{
				transform.gameObject.layer = num;
			}
		}
	}

	public void OnMouseOverDropDownListToggle(MUIElement elem)
	{
		mouseOver = true;
	}

	public void OnMouseLeaveDropDownListToggle(MUIElement elem)
	{
		mouseOver = false;
	}

	public void OnClickDropDownListToggle(MUIElement elem)
	{
		ToggleList();
	}

	public void OnEnable()
	{
		// Marks both the button and the choices for refresh on the next Update and starts closed.
		RefreshWhenNeeded();
		HideList();
		mouseOver = false;
	}

	public void Update()
	{
		autoHiddenThisFrame = false;
		if (!Application.isPlaying)
		{
			return;
		}
		if (listPanel == null)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList has no listPanel");
			return;
		}
		if (list == null)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList has no MUIList");
			return;
		}
		// The button's text is refreshed even while the panel is closed; choices wait until it is
		// open.
		if (refreshCurrent && currentReplacementData != null)
		{
			Util.DoReplacements(base.transform, currentReplacementData);
			refreshCurrent = false;
		}
		if (!listPanel.gameObject.activeInHierarchy)
		{
			return;
		}
		if (list.GetComponent<Collider>() != null)
		{
			// A changed collider height means the visible area changed, so both the choices and
			// the button are redone.
			refreshChoices |= !(list.GetComponent<Collider>().bounds.extents.y == lastListHeight);
			refreshCurrent |= !(list.GetComponent<Collider>().bounds.extents.y == lastListHeight);
			lastListHeight = list.GetComponent<Collider>().bounds.extents.y;
		}
		if (refreshChoices)
		{
			RefreshChoices();
			list.ResetListParent();
			ReclaimCameraAndFitToScreen();
			refreshChoices = false;
		}
		// Starts at 0, so the first Update with the panel open always refits it.
		if (oldScreenWidth != Screen.width || oldScreenHeight != Screen.height)
		{
			ReclaimCameraAndFitToScreen();
			oldScreenWidth = Screen.width;
			oldScreenHeight = Screen.height;
		}
		// Clicks on the button itself are ignored here since mouseOver is set, leaving ToggleList
		// to handle them.
		if (!mouseOver && InputEx.clickedThisFrame && !listPanelScreenRect.Contains(InputEx.mousePosition))
		{
			autoHiddenThisFrame = true;
			HideList();
		}
	}

	private void ReclaimCameraAndFitToScreen()
	{
		// Taking the shared camera closes whatever other drop-down panel was open.
		if (currentDropDownListPanel != null && currentDropDownListPanel != listPanel)
		{
			currentDropDownListPanel.SetActive(false);
		}
		currentDropDownListPanel = listPanel;
		// Clears only depth so the list draws over the main UI, using an orthographic view copied
		// from it.
		camera.clearFlags = CameraClearFlags.Depth;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 20f;
		camera.depth = MUISystem.instance.camera.depth + 1f;
		camera.orthographic = true;
		camera.orthographicSize = MUISystem.instance.camera.orthographicSize;
		camera.backgroundColor = Color.cyan;
		camera.aspect = MUISystem.instance.camera.aspect;
		camera.transform.position = MUISystem.instance.camera.transform.position;
		camera.cullingMask = MUISystem.instance.Hud2Mask;
		int dynamicLength = list.GetDynamicLength();
		// Example: listHeight 40 with 5 entries gives 200, a list 2 world units tall and a panel
		// 2.04 tall with the 0.04 margin; with no entries nothing is fitted.
		float listPixelHeight = listHeight * dynamicLength;
		if (listPixelHeight == 0f)
		{
			return;
		}
		float panelWidth = listWidth * 0.01f + (scrollbar != null ? scrollbar.width : 0f) + 0.06f;
		float listWorldHeight = listPixelHeight * 0.01f;
		float panelHeight = listWorldHeight + 0.04f;
		// The panel's position is taken as its top centre, so its right edge is half the width to
		// the right.
		Vector3 topRight = listPanel.transform.position + Vector3.right * panelWidth * 0.5f;
		Vector3 bottomLeft = new Vector3(topRight.x - panelWidth, topRight.y - panelHeight, topRight.z);
		Vector3 bottomLeftViewport = MUISystem.instance.camera.WorldToViewportPoint(bottomLeft);
		Vector3 topRightViewport = MUISystem.instance.camera.WorldToViewportPoint(topRight);
		float viewportHeight = topRightViewport.y - bottomLeftViewport.y;
		// When the panel reaches below the screen it is cut to the visible share: top at viewport
		// 0.3 and bottom at -0.2 keep 0.3/0.5 = 0.6 of the height, so 2.04 becomes 1.224 and the
		// list 1.184.
		if (bottomLeftViewport.y < 0f && viewportHeight > 0f)
		{
			float visibleShare = topRightViewport.y / viewportHeight;
			bottomLeftViewport.y = 0f;
			panelHeight *= visibleShare;
			listWorldHeight = panelHeight - 0.04f;
		}
		Vector3 bottomLeftScreen = MUISystem.instance.camera.ViewportToScreenPoint(bottomLeftViewport);
		Vector3 topRightScreen = MUISystem.instance.camera.ViewportToScreenPoint(topRightViewport);
		// Screen-space rectangle used by Update to tell clicks inside the panel from clicks
		// outside.
		listPanelScreenRect = new Rect(bottomLeftScreen.x, bottomLeftScreen.y, topRightScreen.x - bottomLeftScreen.x, topRightScreen.y - bottomLeftScreen.y);
		Vector3 anchorPosition = listAnchor.transform.position;
		// Anchor and scrollbar are centred vertically in the possibly shortened panel.
		anchorPosition.y = topRight.y - panelHeight * 0.5f;
		listAnchor.position = anchorPosition;
		list.height = listWorldHeight;
		list.UpdateColliderSize();
		if (listBG != null)
		{
			listBG.SetHeight(panelHeight);
		}
		if (scrollbar != null)
		{
			Vector3 scrollbarPosition = scrollbar.transform.position;
			scrollbarPosition.y = topRight.y - panelHeight * 0.5f;
			scrollbar.transform.position = scrollbarPosition;
			if (scrollBG != null)
			{
				scrollBG.SetHeight(listWorldHeight);
			}
			scrollbar.height = listWorldHeight;
		}
		Rect r = new Rect(bottomLeftViewport.x, bottomLeftViewport.y, topRightViewport.x - bottomLeftViewport.x, topRightViewport.y - bottomLeftViewport.y);
		// Restricts the shared camera to the panel's viewport area so entries scrolled outside it
		// are not drawn.
		SetScissorRect(camera, r);
		// Reapplied because entries added since the last call start on their prefab's layer.
		SetObjectAndChildrenLayer(listPanel);
	}

	public static void SetScissorRect(Camera cam, Rect r)
	{
		// The rectangle is clipped to the screen first, e.g. x -0.1 with width 0.5 becomes x 0
		// with width 0.4.
		if (r.x < 0f)
		{
			r.width += r.x;
			r.x = 0f;
		}
		if (r.y < 0f)
		{
			r.height += r.y;
			r.y = 0f;
		}
		r.width = Mathf.Min(1f - r.x, r.width);
		r.height = Mathf.Min(1f - r.y, r.height);
		// The full-screen projection is captured before cam.rect changes, as the matrix below is
		// built from it.
		cam.rect = new Rect(0f, 0f, 1f, 1f);
		cam.ResetProjectionMatrix();
		Matrix4x4 projectionMatrix = cam.projectionMatrix;
		cam.rect = r;
		// The scale and offset keep every point at its full-screen position: for r.x 0.25 and
		// width 0.5 a point at viewport x 0.5 maps to local 0.5, which lands at 0.25 + 0.5*0.5 =
		// 0.5 on screen, so only the area inside r is drawn.
		Matrix4x4 rhs = Matrix4x4.TRS(new Vector3(1f / r.width - 1f, 1f / r.height - 1f, 0f), Quaternion.identity, new Vector3(1f / r.width, 1f / r.height, 1f));
		Matrix4x4 rhs2 = Matrix4x4.TRS(new Vector3((0f - r.x) * 2f / r.width, (0f - r.y) * 2f / r.height, 0f), Quaternion.identity, Vector3.one);
		cam.projectionMatrix = rhs2 * rhs * projectionMatrix;
	}

	/// <summary>
	/// Deferred: the work is done in Update, and choices only while the panel is open.
	/// </summary>
	public void RefreshWhenNeeded()
	{
		refreshChoices = true;
		refreshCurrent = true;
	}

	public bool AddNewEntry()
	{
		if (listEntryPrefab == null)
		{
			GeneratedPlugin.DebugLogError("listEntryPrefab == null");
			return false;
		}
		Transform transform = UnityEngine.Object.Instantiate(listEntryPrefab, listEntryPrefab.position, listEntryPrefab.rotation);
		if (transform == null)
		{
			GeneratedPlugin.DebugLogError("Could not spawn list entry prefab: " + listEntryPrefab.name);
			return false;
		}
		if (list == null)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList has no MUIList");
			return false;
		}
		list.AddListElement(transform.gameObject);
		return true;
	}

	public bool RemoveEntry()
	{
		if (list == null)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList has no MUIList");
			return false;
		}
		int dynamicLength = list.GetDynamicLength();
		if (dynamicLength > 0)
		{
			// Entries are always taken off the end of the dynamic part of the list.
			GameObject dynamicElement = list.GetDynamicElement(dynamicLength - 1);
			list.RemoveChildAt(dynamicLength - 1);
			UnityEngine.Object.Destroy(dynamicElement);
			return true;
		}
		return false;
	}

	public void RefreshListData(Dictionary<string, object> currentChoiceReplacements, List<Dictionary<string, object>> entryReplacementsList)
	{
		currentReplacementData = currentChoiceReplacements;
		entryReplacementDataList = entryReplacementsList;
		RefreshWhenNeeded();
	}

	public void RefreshChoices()
	{
		if (entryReplacementDataList == null)
		{
			HideList();
			return;
		}
		// Adjusts the entry count first so each index below has an object to fill.
		RefreshListLength(entryReplacementDataList.Count);
		for (int i = 0; i < entryReplacementDataList.Count; i++)
		{
			GameObject dynamicElement = list.GetDynamicElement(i);
			if (dynamicElement == null)
			{
				GeneratedPlugin.DebugLogError(string.Concat("null entry object obtained from list(", list.gameObject, ") at index(", i, ")"));
			}
			else
			{
				Util.DoReplacements(dynamicElement.transform, entryReplacementDataList[i]);
			}
		}
	}

	public void RefreshListLength(int length)
	{
		if (list == null)
		{
			GeneratedPlugin.DebugLogError("MUIDropDownList has no MUIList");
			return;
		}
		// Each loop also stops when adding or removing fails, so a missing prefab cannot spin
		// forever.
		while (list.GetDynamicLength() < length && AddNewEntry())
		{
		}
		while (list.GetDynamicLength() > length && RemoveEntry())
		{
		}
	}

	public void ShowList()
	{
		if (listPanel != null)
		{
			listPanel.gameObject.SetActive(true);
			// Showing always refits and takes over the shared camera, closing any other open
			// drop-down.
			ReclaimCameraAndFitToScreen();
		}
	}

	public void HideList()
	{
		if (listPanel != null)
		{
			listPanel.gameObject.SetActive(false);
			if (currentDropDownListPanel == listPanel)
			{
				currentDropDownListPanel = null;
			}
		}
	}

	public void ToggleList()
	{
		if (!(listPanel != null))
		{
			return;
		}
		// If Update already auto-hid the list this frame, the toggle reopens it instead of hiding
		// it again.
		if (!autoHiddenThisFrame && listPanel.gameObject.activeSelf)
		{
			HideList();
			return;
		}
		ShowList();
	}
}
