/*
 * A scrollable list component that keeps its items under one generated child object and moves that
 * object to scroll. Items are added to and removed from a MUIMultiBounds on that child, whose
 * combined bounds are compared every frame against this object's collider to decide whether
 * scrolling is possible and where the edges lie. Input events record drag origins and, on release,
 * choose the page a horizontal list should snap to; Update then moves the list by dragging,
 * momentum or a damped spring. Init must run before page pills or a scrollbar are set up, and the
 * list parent is created lazily on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Direction of the scrolling list
/// </summary>
public enum MUIListDirection
{
	/// <summary>
	/// Vertical lists scroll freely with springs at both ends and may drive a scrollbar; Horizontal
	/// lists page one item at a time and show page pills.
	/// </summary>
	Vertical,
	Horizontal		
}

/// <summary>
/// Lists manage a series of items that can be viewed along one axis
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MUIDepthSpacer))]
[ExecuteInEditMode]
public class MUIList : MUIElement
{	
    // How much to decrease mouse drags by if on a mobile device.
    private const float MOBILE_SENSITIVITY_REDUCTION_FACTOR = 4f;
    // Delagate for when the page changes
    public event Action<int> MUIListPageChanged;

	/// <summary>
	/// Defines the visible window: its bounds are the limits that the content bounds are compared
	/// against. Init finds or adds it and sizes it from width and height.
	/// </summary>
	public BoxCollider boxCollider;
    private MUIMultiBounds _boundsObject = null;
	public MUIListDirection scrollDirection;
	
    // Scrolling settings
	public float width = 5f;
	public float height = 5f;
	/// <summary>
	/// Number of frames the drag velocity estimate is averaged over: each frame keeps
	/// (SmoothingFrames-1)/SmoothingFrames of the previous velocity, so 4/5 with the default of 5.
	/// </summary>
	int SmoothingFrames = 5;
	float linearDrag = 1f;
	/// <summary>
	/// Scales a drag term proportional to 1/velocity, which slows low speeds much harder than high
	/// ones so a coasting list comes to rest instead of creeping.
	/// </summary>
	float invLinearDrag = 10f;
	const float springForce = 200f;
	/// <summary>
	/// Equals 2·√springForce, the critical damping for a unit-mass spring, so snaps settle without
	/// oscillating; with springForce 200 this is about 28.3.
	/// </summary>
	float springDampening = 2f*Mathf.Sqrt(springForce);
	/// <summary>
	/// Distance under which a spring snap is treated as finished and the velocity is zeroed.
	/// </summary>
	public float snappingThresh = .01f;
	float scrollVel;
	
    // State of scrolling
	float initialPageDragOffset;
	/// <summary>
	/// How far a horizontal list has moved from the current page's rest position during this drag;
	/// positive means moved right, toward the previous page.
	/// </summary>
	float pageDragOffset; 
	/// <summary>
	/// Remaining distance the spring still has to move a horizontal list; the spring reduces it
	/// each frame until it falls under snappingThresh.
	/// </summary>
	float pageSnapOffset;
	int pageIndex;
	/// <summary>
	/// Fraction of the current page's half-width that a drag must exceed to turn the page; 0.4 of a
	/// half-width is 20% of the page width.
	/// </summary>
	float pageSnapPct = .4f;
    /// <summary>
    /// Release velocity that turns the page even when the drag distance is under the snap
    /// threshold.
    /// </summary>
    float pageTurnVelThreshold = 10;
	
    // Paging visual data
	public bool usePillOffsetAsAbsolutePos = false;
	public Vector2 pillOffset = Vector2.zero;
	public float pillSpacing = 0f;
	/// <summary>
	/// Prefab names are only resolved in Init; changing them later has no effect until the
	/// component is reinitialised.
	/// </summary>
	public string pillFilledPrefabName = string.Empty;
	public string pillEmptyPrefabName = string.Empty;
	Transform pillFilledPrefab;
	Transform pillEmptyPrefab;
	/// <summary>
	/// Non-null exactly while pills exist, so CreatePagePills and UpdatePagePills use it as their
	/// guard.
	/// </summary>
	MUIImage filledPill = null;
	List<MUIImage> emptyPills = new List<MUIImage>();
	
    // Scrolling / reordering
	public bool loopList = false;
	public bool momentum = false;
	bool dragging;
	Vector3 lastMouseLoc;
	Vector3 initialMouseLoc;
	Vector3 initialElementPosition;
	Vector3 initialListPosition;
    Vector3 originalListParentLocalPosition;
    /// <summary>
    /// Public so other code can stop a coasting list; the momentum update consumes it by zeroing
    /// the velocity and clearing the flag.
    /// </summary>
    public bool forceStopSliding = false;
    /// <summary>
    /// When false, Update does nothing and mouse-wheel events are ignored, freezing the list where
    /// it is.
    /// </summary>
    bool isScrollable = true;

	/// <summary>
	/// Only allowed on vertical lists; Init clears it with an error for horizontal ones.
	/// </summary>
	public MUISlider scrollbar;
	MUIButton scrollbarButton;

	/// <summary>
	/// Parent of every list item; scrolling moves this object, never the items one by one, except
	/// when a looping list wraps an item.
	/// </summary>
	protected GameObject listParent;
    private bool isInitialized = false;


	/// <summary>
	/// Reading this property creates the list parent on first use, so any method that touches it
	/// may create the child object as a side effect.
	/// </summary>
	public MUIMultiBounds boundsObject
    {
        get 
		{ 
			if(_boundsObject == null)
				CreateListParent();
			return _boundsObject; 
		}
    }
	
	/// <summary>
	/// Restores velocity, physics tuning and page state to their defaults; used on Init and Clear,
	/// and sets pageIndex to 0 without raising MUIListPageChanged.
	/// </summary>
	void ResetDefaultValues()
	{
		scrollVel = 0;
		SmoothingFrames = 5;
		linearDrag = 1;
		invLinearDrag = 10;
		springDampening = 2f*Mathf.Sqrt(springForce);
		snappingThresh = .01f;
		initialPageDragOffset = 0;
		pageDragOffset = 0;
		pageSnapOffset = 0;
		pageIndex = 0;
		pageSnapPct = .4f;
        pageTurnVelThreshold = 10;
	}
	
	/// <summary>
	/// Turns input events into drag state and page decisions; Update does the actual movement.
	/// Every event still reaches base.DoEvent after this handling.
	/// </summary>
	public override bool DoEvent (MUIEvent ev)
	{
	    switch(ev)
		{
            // A press on a coasting momentum list stops it at once, so the tap catches the list
            // instead of starting a new drag on a moving target.
            case MUIEvent.MouseDown:
            {
		        if (momentum && Mathf.Abs(scrollVel) > 0f)
		        {
		            scrollVel = 0f;
		            forceStopSliding = true;
		        }
                
                // World-space mouse and list positions stored here are the origin that every later
                // drag frame measures from.
                lastMouseLoc = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);
		        initialMouseLoc = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);
		        initialElementPosition = listParent.transform.position;
                // Starts the drag offset from any unfinished snap, so a drag that begins mid-snap
                // is measured from the page the list was heading to rather than from where it
                // happens to be.
                initialPageDragOffset = -pageSnapOffset;
		        dragging = true;
		    } break;
		
            // Does not record mouse or list origins, so a drag relies on the positions stored by
            // the preceding MouseDown.
            case MUIEvent.DragBegin:
            {
                initialPageDragOffset = -pageSnapOffset;
                dragging = true;
            } break;
		
            case MUIEvent.MouseUp:
		    case MUIEvent.DragEnd:
            {
		        if(scrollDirection == MUIListDirection.Horizontal)
		        {
                    // An out-of-range page index is logged and the page decision is skipped for
                    // this release.
                    if(pageIndex >= boundsObject.boundsObjectExtents.Count)
                    {
                        GeneratedPlugin.DebugLog("Horizontal scrolling MUIList error with pageIndex: " + pageIndex + " with extents count: " + boundsObject.boundsObjectExtents.Count);
                        dragging = false;
                        break;
                    }

			        Vector3 currentPageExtents = boundsObject.GetExtentsForObject(pageIndex);
			        // Extents are half-widths, so a page 4 wide gives extents 2 and a snap
			        // distance of 0.8.
			        float snap = currentPageExtents.x*pageSnapPct;
                    
			        // By default the spring pulls the list back by exactly the drag distance,
			        // returning to the current page when no turn happens.
			        pageSnapOffset = -pageDragOffset;
			        
			        if(pageDragOffset > 0f)
			        {			        	
				        // Prev page
				        if(pageDragOffset > snap || scrollVel > pageTurnVelThreshold)
				        {
					        if(pageIndex > 0)
					        {
						        // Sum of the two half-widths is the distance between the centres
						        // of adjacent pages; the part already dragged is subtracted.
						        // Example: drag 1, half-widths 2 and 2 gives a snap offset of 3 to
						        // the right.
						        pageSnapOffset = -pageDragOffset + currentPageExtents.x + boundsObject.GetExtentsForObject(pageIndex-1).x;								
						        pageIndex-=1;
                                UpdatePagePills();
                                if (MUIListPageChanged != null)
                                    MUIListPageChanged(pageIndex);
					        }
				        }
			        }
			        else if(pageDragOffset < 0)
			        {
				        // Next page 
				        if(pageDragOffset < -snap || scrollVel < -pageTurnVelThreshold)
				        {
					        // The page count is checked against boundsObjects here while the lower
					        // guard used boundsObjectExtents; both hold one entry per item.
					        if(pageIndex < boundsObject.boundsObjects.Count-1)
					        {
						        // Mirror of the previous-page case: a drag of -1 with half-widths
						        // 2 and 2 leaves a snap offset of -3, moving the list further
						        // left.
						        pageSnapOffset = -pageDragOffset - currentPageExtents.x - boundsObject.GetExtentsForObject(pageIndex+1).x;
						        pageIndex+=1;
                                UpdatePagePills();
                                if (MUIListPageChanged != null)
                                    MUIListPageChanged(pageIndex);
					        }
				        }
			        }
			
			        // Without momentum the spring alone carries the list to its snap target,
			        // starting from rest.
			        if(!momentum)
				        scrollVel = 0f;
		        }
			
		        dragging = false;
		    } break;
            
            case MUIEvent.ScrollDown:
            case MUIEvent.ScrollUp:
            {
                // The wheel axis is scaled by 5 and applied at once; the scroll direction comes
                // from the axis sign, not from which event arrived.
                if (isScrollable == true)
                    ScrollAmount(InputEx.GetAxis("Mouse ScrollWheel") * 5f);
            } break;
	    }
	    
		return base.DoEvent (ev);
	}

    /// <summary>
    /// Number of items held by the bounds object.
    /// </summary>
    public int GetDynamicLength()
    {
        return boundsObject.boundsObjects.Count;
    }

    public GameObject GetDynamicElement(int index)
    {
        return boundsObject.boundsObjects[index];
    }
    
	/// <summary>
	/// Stacks the item along the list's axis and rebuilds the pills, since their number follows the
	/// item count.
	/// </summary>
	public virtual void AddListElement(GameObject newListElement)
	{
		boundsObject.AddBoundsObject(newListElement, scrollDirection == MUIListDirection.Vertical);
		RecreatePagePills();
	}

    public virtual void AddListElement(GameObject newListElement, float overlapPercent)
    {
        boundsObject.AddBoundsObject(newListElement, scrollDirection == MUIListDirection.Vertical, overlapPercent);
        RecreatePagePills();
    }

    /// <summary>
    /// Brings a chosen item into view: horizontal lists jump to its page, vertical lists move just
    /// far enough that the item fits inside the collider. selectedListElement must be one of the
    /// list's objects, since FindIndex returns -1 for anything else and that index is then used.
    /// </summary>
    public void PrepareListClean(GameObject selectedListElement)
    {
        boundsObject.Update();

        if (selectedListElement != null && boundsObject.boundsObjects.Count > 1)
        {
            int moveAmount = boundsObject.boundsObjects.FindIndex(s => s == selectedListElement);
            Bounds dummyBounds = MUIMultiBounds.GetBoundsFromObject(boundsObject.boundsObjects[moveAmount]);
            if (scrollDirection == MUIListDirection.Horizontal)
            {
                SetPage(moveAmount);
                // SetPage has already raised MUIListPageChanged when the page changed, so
                // listeners may hear this page twice.
                if (MUIListPageChanged != null)
                    MUIListPageChanged(moveAmount);
            }
            else
            {
                float objectUpperBound = dummyBounds.center.y + dummyBounds.extents.y;
                float objectLowerBound = dummyBounds.center.y - dummyBounds.extents.y;

                float colliderUpperBound = GetComponent<Collider>().bounds.center.y + GetComponent<Collider>().bounds.extents.y;
                float colliderLowerBound = GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y;

                // Only one edge is corrected: an item taller than the window is aligned by its
                // top.
                if(objectUpperBound > colliderUpperBound)
                {
                    // move the object down so its upper bound aligns with the upper bounds of the collider.
                    listParent.transform.position = new Vector3(listParent.transform.position.x, listParent.transform.position.y + (colliderUpperBound - objectUpperBound), listParent.transform.position.z);
                }
                else if (objectLowerBound < colliderLowerBound)
                {
                    // move the object up so its lower bound aligns with the lower bounds of the collider.
                    listParent.transform.position = new Vector3(listParent.transform.position.x, listParent.transform.position.y + (colliderLowerBound - objectLowerBound), listParent.transform.position.z);
                }
            }
        }

        // The second Update lets bounds reads after this call reflect the move.
        boundsObject.Update();
    }

    /// <summary>
    /// Horizontal centring: first moves the list left so the chosen item's left edge lands at the
    /// list start, then centres the whole list in the box if it is narrower than the box.
    /// </summary>
    public void PrepareList(GameObject selectedListElement)
    {
        boundsObject.Update();

        float boundaryLeft = boxCollider.center.x - boxCollider.extents.x;
        float boundaryRight = boxCollider.center.x + boxCollider.extents.x;
        float boundaryDelta = boundaryRight - boundaryLeft;

        // reset the movement back to home first if there is a selectedListElement and we have more
        //  than 1 list item because if the box is too small then just do nothing because there is no
        //  reason to try to center an item that is too big for the list box
        if (selectedListElement != null && boundsObject.boundsObjects.Count > 1)
        {
            int moveAmount = boundsObject.boundsObjects.FindIndex(s => s == selectedListElement);

            // Item spacing is taken from the centres of the first two items and assumed equal for
            // all of them. Example: spacing 2, first half-width 1, index 3 moves the list left by
            // 7.
            float widthA = boundsObject.boundsObjects[1].GetComponent<Collider>().bounds.center.x - boundsObject.boundsObjects[0].GetComponent<Collider>().bounds.center.x;
            float widthB = boundsObject.boundsObjects[0].GetComponent<Collider>().bounds.extents.x;

            listParent.transform.position -= Vector3.right * (widthA * moveAmount + widthB);

            boundsObject.Update();
        }

        // now the list is at its highest point, move the list so that its children are aligned with
        //  the center of the list box

        float objectBoundaryLeft = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;
        float objectBoundaryRight = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;
        float objectBoundaryDelta = objectBoundaryRight - objectBoundaryLeft;

        if (objectBoundaryDelta <= boundaryDelta) // our list is is smaller than the container so 
        {
            // move the list to the center of the masking box
            listParent.transform.position += Vector3.right * (boxCollider.center.x - boundsObject.bounds.center.x);
        }
    }

    /// <summary>
    /// In play mode this rebuilds the pills; on first enable Unity calls this before Start, so Init
    /// has not run and CreatePagePills returns early, leaving pill creation to later calls.
    /// </summary>
    public virtual void OnEnable()
    {
        if (Application.isPlaying)
        {
            RecreatePagePills();
        }

        // The scrollbar handle is disabled when the content already fits inside the collider.
        if (Application.isPlaying && scrollbar != null && scrollbarButton != null)
        {
            float objectHeight = boundsObject.bounds.extents.y * 2;
            float colliderHeight = GetComponent<Collider>().bounds.extents.y * 2;
            scrollbarButton.SetDisabled(objectHeight <= colliderHeight);
        }
    }

    /// <summary>
    /// Pills are pooled objects outside the list, so they are returned when the list is disabled.
    /// </summary>
    public virtual void OnDisable()
    {
        if (Application.isPlaying)
        {
            DestroyPagePills();
        }
    }

	public int GetPage()
	{
		return pageIndex;
	}

    public int GetNumPages()
    {
        return boundsObject.boundsObjectExtents.Count;
    }

	/// <summary>
	/// Jumps straight to the page without animating.
	/// </summary>
	public void SetPage(int idx)
	{
		SetPage(idx, false);
	}

	/// <summary>
	/// Moves to a page either by placing the list at once or by handing the distance to the spring.
	/// The index is clamped to the item range, and nothing happens, including no event, when it
	/// equals the current page.
	/// </summary>
	public void SetPage(int idx, bool scrollToPage)
	{
		idx = Mathf.Clamp(idx, 0, boundsObject.boundsObjects.Count - 1);
		if(idx != pageIndex)
		{
			scrollVel = 0;
			// Clearing any pending snap keeps the spring from fighting the new position.
			pageSnapOffset = 0;
			
			if(scrollToPage)
			{
				// Both sums run over page widths up to and including each page, so their
				// difference is the distance between the two pages. Example: widths 2, from page 0
				// to 2 gives prevOffset -2, offset -6 and a snap offset of -4, two pages to the
				// left.
				float prevOffset = 0;
				float offset = 0;
				for(int i = 0; i < boundsObject.boundsObjectExtents.Count; i++)
				{
					if(i > idx && i > pageIndex)
						break;
					
					if(i <= pageIndex)
						prevOffset -= boundsObject.boundsObjectExtents[i].x*2;
					
					if(i <= idx)
						offset -= boundsObject.boundsObjectExtents[i].x*2;
				}
				
				pageSnapOffset = offset - prevOffset;
			}
			else
			{
				// Sums the widths of all pages before idx and places the list that far left of its
				// start; with widths 2 and idx 2 the list sits 4 left of initialListPosition.
				float offset = 0;
				for(int i = 0; i < boundsObject.boundsObjectExtents.Count; i++)
				{
					if(i == idx)
						break;
			
					offset += boundsObject.boundsObjectExtents[i].x*2;
				}
				listParent.transform.position = new Vector3(initialListPosition.x - offset,
					                                        listParent.transform.position.y,
					                                        listParent.transform.position.z);
			}
			
			pageIndex = idx;
			UpdatePagePills();
            if (MUIListPageChanged != null)
                MUIListPageChanged(pageIndex);
		}
	}
	
    /// <summary>
    /// Returns null instead of throwing for an out-of-range page.
    /// </summary>
    public GameObject GetBoundsObjectForPage(int page)
    {
        if (page >= 0 && page < boundsObject.boundsObjects.Count)
        {
            return boundsObject.boundsObjects[page];
        }
        return null;
    }

	/// <summary>
	/// Pills are rebuilt from scratch so their count always matches the current item count.
	/// </summary>
	public void RecreatePagePills()
	{
		 DestroyPagePills();
		 CreatePagePills();
		 UpdatePagePills();
	}

	/// <summary>
	/// Creates one filled pill for the current page and one empty pill for each other page, all at
	/// the same start point; UpdatePagePills spreads them out. Runs only after Init, only for
	/// horizontal lists, and only when no pills exist yet.
	/// </summary>
	void CreatePagePills()
	{
		if(!isInitialized || filledPill != null)
			return;
		
		if(scrollDirection == MUIListDirection.Horizontal && boundsObject.boundsObjects != null)
		{
			Vector3 initPos = transform.position;
            if (usePillOffsetAsAbsolutePos)
            {
                initPos.x = pillOffset.x;
                initPos.y = pillOffset.y;
            }
            else
            {
                initPos.x += pillOffset.x;
                initPos.y += pillOffset.y;
            }

			// Loops count-1 times, one empty pill for every page except the current one.
			for(int i = 0; i < boundsObject.boundsObjects.Count-1; i++)
			{
				MUIImage pillImg = null;
				
				if(pillEmptyPrefab != null)
				{
					Transform pill = Pool.Instantiate(pillEmptyPrefab, initPos, Quaternion.identity);
					pillImg = pill.GetComponent<MUIImage>();
				}
				
				// An entry is added even when no empty prefab is set, keeping the list length at
				// one per non-current page.
				emptyPills.Add(pillImg);
			}
			
			if(pillFilledPrefab != null)
			{
				Transform pill = Pool.Instantiate(pillFilledPrefab, initPos, Quaternion.identity);
				filledPill = pill.GetComponent<MUIImage>();
			}
		}
	}

	/// <summary>
	/// Lays the pills out in a row centred on the start x, placing the filled pill at the current
	/// page's slot and the empty pills in the others in order. Only x is changed; y and z keep the
	/// values set at creation.
	/// </summary>
	void UpdatePagePills()
	{
		if(!isInitialized || filledPill == null)
			return;
		
		int numPills = boundsObject.boundsObjects.Count;
		float pillWidth = filledPill.width;
		float totalPillSpacing = (numPills-1) * pillSpacing;
		// With no items (numPills - 1) is negative, so the spacing is clamped to zero; the
		// position loop then runs zero times.
		if(totalPillSpacing < 0)
			totalPillSpacing = 0;
		float totalSpace = numPills*pillWidth + totalPillSpacing;
		// Example: 3 pills 0.2 wide with spacing 0.1 give a total of 0.8 and a slot of about
		// 0.267; the first pill sits 0.3 left of the start x.
		float currentSlot = totalSpace / numPills;
        float initOffset = 0f;

        if (!usePillOffsetAsAbsolutePos)
            initOffset = transform.position.x;

        initOffset = initOffset - totalSpace * .5f + pillWidth * .5f;
		
		// Apply pill positions
		int emptyOffset = 0;
		for(int i = 0; i < boundsObject.boundsObjects.Count; i++)
		{
			Vector3 pos;
			if(i == pageIndex)
			{
				pos = filledPill.transform.position;
				pos.x = initOffset;
				filledPill.transform.position = pos;
			}
			else
			{
				if(emptyPills[emptyOffset] != null)
				{
					pos = emptyPills[emptyOffset].transform.position;
					pos.x = initOffset;
					emptyPills[emptyOffset].transform.position = pos;
				}
				emptyOffset++;
			}

			initOffset += currentSlot;
		}
	}

	/// <summary>
	/// Returns pills to the pool with the prefab each came from, then forgets them so
	/// CreatePagePills can run again.
	/// </summary>
	void DestroyPagePills()
	{
		if(filledPill != null)
		{
			Pool.Destroy(filledPill.gameObject, pillFilledPrefab);
			filledPill = null;
		}

		for(int i = 0; i < emptyPills.Count; i++)
		{
			if(emptyPills[i] != null)
				Pool.Destroy(emptyPills[i].gameObject, pillEmptyPrefab);
		}
		emptyPills.Clear();
	}
	
    public override void Start()
    {
        base.Start();
        Init();
    }
	
	/// <summary>
	/// One-time setup, repeated calls return early. The collider is found or added, sized and
	/// hidden in the inspector, the list is made draggable, and in play mode the list parent, pill
	/// prefabs and scrollbar are prepared; in edit mode only the collider work happens.
	/// </summary>
	void Init()
	{
		if(isInitialized)
			return;
		
		ResetDefaultValues();
		isInitialized = true;
		
		if(boxCollider == null)
		{
			boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
			if(boxCollider == null)
				boxCollider = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		}
		
		boxCollider.hideFlags = HideFlags.HideInInspector;
		UpdateColliderSize();
		
		inputFlags = MUIInputFlags.Draggable;
		
		if(Application.isPlaying)
		   CreateListParent();
				        
		if (!string.IsNullOrEmpty(pillEmptyPrefabName))
            pillEmptyPrefab = AssetManager.GetAsset<Transform>(pillEmptyPrefabName);
        if (!string.IsNullOrEmpty(pillFilledPrefabName))
            pillFilledPrefab = AssetManager.GetAsset<Transform>(pillFilledPrefabName);

		// Scrollbar wheel events are routed through DoEvent so they obey SetScrollable, and its
		// value starts at 1, the position ScrollTo maps to the top of the list.
		if(Application.isPlaying && scrollbar != null)
		{
            if (scrollDirection != MUIListDirection.Vertical)
            {
                GeneratedPlugin.DebugLogError("MUIList only supports scrollbars with vertical lists!");
                scrollbar = null;
            }
            else
            {
                MUIButton[] buttons = scrollbar.GetComponentsInChildren<MUIButton>(true);
                if (buttons.Length > 0)
                {
                    scrollbarButton = buttons[0];
                }

                scrollbar.SetMouseWheelUpCallback(delegate(MUIElement element)
                {
                    DoEvent(MUIEvent.ScrollUp);
                });

                scrollbar.SetMouseWheelDownCallback(delegate(MUIElement element)
                {
                    DoEvent(MUIEvent.ScrollDown);
                });

                scrollbar.SetScrollValue(1, true);
                scrollbar.SetSlidingCallback(OnScrollSlide);
            }
		}
	}
	
	/// <summary>
	/// Scrollbar callback; the slider value becomes a ScrollTo fraction.
	/// </summary>
	void OnScrollSlide(MUIElement elem)
	{
        MUISlider slider = elem as MUISlider;

        if (slider == null)
        {
            return;
        }

		ScrollTo(slider.GetScrollValue());
	}
	
	/// <summary>
	/// Creates the list parent at most once; the null check on _boundsObject means later calls,
	/// including from the boundsObject getter, do nothing.
	/// </summary>
	private void CreateListParent()
	{
		if(_boundsObject == null)
        {
            listParent = new GameObject();

			listParent.transform.parent = transform;
            listParent.name = "ListParent";

            ResetListParent();
			
            _boundsObject = (MUIMultiBounds)listParent.AddComponent(typeof(MUIMultiBounds));

            // Saved so Clear can restore the parent's starting local position.
            originalListParentLocalPosition = listParent.transform.localPosition;
        }
	}

    /// <summary>
    /// Places the list parent at the start edge of the collider: top centre for vertical lists,
    /// left centre for horizontal ones. The resulting world position is saved as
    /// initialListPosition, the reference SetPage measures page offsets from.
    /// </summary>
    public void ResetListParent()
    {
        listParent.transform.localScale = Vector3.one;

        // reset the position of the list to the beginning of the list box
        if (scrollDirection == MUIListDirection.Vertical)
        {
            listParent.transform.position = GetComponent<Collider>().bounds.center + new Vector3(0, GetComponent<Collider>().bounds.extents.y, 0);
        }
        else
        {
            listParent.transform.position = GetComponent<Collider>().bounds.center - new Vector3(GetComponent<Collider>().bounds.extents.x, 0, 0);
        }

        listParent.transform.position = new Vector3(listParent.transform.position.x, listParent.transform.position.y, transform.position.z + .15f); // Make sure its in front of the UI box

        listParent.transform.localRotation = Quaternion.identity;

        initialListPosition = listParent.transform.position;
    }

    /// <summary>
    /// Empties the list and returns it to its start state. With destroyChildren, every item under
    /// the list parent is destroyed; the parent itself is skipped because GetComponentsInChildren
    /// includes its own transform. Unity destroys the objects at the end of the frame.
    /// </summary>
    public virtual void Clear(bool destroyChildren = false)
    {
        if (listParent == null)
        {
            CreateListParent();
        }
        else
        {
            if (destroyChildren)
            {
                Transform[] transforms = listParent.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < transforms.Length; i++)
                {
                    if (listParent.gameObject != transforms[i].gameObject)
                    {
                        UnityEngine.Object.Destroy(transforms[i].gameObject);
                    }
                }
            }

            ResetListParent();
            listParent.transform.localPosition = originalListParentLocalPosition;
        }

        // Page and velocity state are reset after the bounds are cleared, so pageIndex returns to
        // 0 without an event.
        _boundsObject.clear();

        ResetDefaultValues();
    }

    /// <summary>
    /// Removes the item at index and returns it. On a horizontal list past its first page, removing
    /// the current page or one before it moves the list right by the current page's width and
    /// lowers pageIndex, so the view stays in place. Example: page 2, remove index 1, half-width 1:
    /// the list moves right 2 and becomes page 1.
    /// </summary>
    public GameObject RemoveChildAt(int index)
    {
        GameObject child = GetDynamicElement(index);

        if (scrollDirection == MUIListDirection.Horizontal && pageIndex != 0)
        {
            if (index <= pageIndex)
            {
                listParent.transform.position += new Vector3(boundsObject.boundsObjectExtents[pageIndex].x * 2, 0, 0);
                pageIndex--;

                if (MUIListPageChanged != null)
                    MUIListPageChanged(pageIndex);
            }
        }

        boundsObject.RemoveBoundsObjectAt(index, scrollDirection == MUIListDirection.Vertical);

        RecreatePagePills();

        return child;
    }
	
	/// <summary>
	/// The collider has zero depth; only its width and height act as the visible window.
	/// </summary>
	public void UpdateColliderSize()
	{
		if(boxCollider != null)
			boxCollider.size = new Vector3(width, height, 0);
	}
	
	/// <summary>
	/// Runs only in play mode because the component also executes in the editor.
	/// </summary>
	public virtual void Update()
	{
		if(!Application.isPlaying || !isScrollable)
			return;
		
		if(scrollDirection == MUIListDirection.Vertical)
		{
			UpdateVerticalScrolling();
		}
		else
		{
			UpdateHorizontalScrolling();
		}
	}
	
	/// <summary>
	/// Moves a horizontal list each frame, but only when its content is wider than the collider.
	/// While dragging it follows the mouse with a softened distance and may wrap items in a loop;
	/// otherwise it either coasts with momentum or is pulled by a critically damped spring toward
	/// pageSnapOffset.
	/// </summary>
	void UpdateHorizontalScrolling()
	{
		float objectUpperBound = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;
		float objectLowerBound = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;
		
		float colliderUpperBound = GetComponent<Collider>().bounds.center.x + GetComponent<Collider>().bounds.extents.x;
		float colliderLowerBound = GetComponent<Collider>().bounds.center.x - GetComponent<Collider>().bounds.extents.x;

        if (objectUpperBound - objectLowerBound > colliderUpperBound - colliderLowerBound)
        {
			float listStartPos = listParent.transform.position.x;
			
            // DRAGGING BEHAVIOR
			if(dragging)
			{
                forceStopSliding = false;
                // Find the new updated position of our list parent
				Vector3 newMouseLoc = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);
				float dist = newMouseLoc.x - initialMouseLoc.x;
                var absDist = Mathf.Abs(dist);

                // Mathf.Lerp clamps t to 0..1, so short drags are slightly boosted and long ones
                // follow the square root. Example: 0.25 becomes 0.3125 and 4 becomes 2.
                dist = Mathf.Lerp(absDist, Mathf.Sqrt(absDist), absDist) * Mathf.Sign(dist);
				listParent.transform.position = initialElementPosition + Vector3.right*dist;
			
                // Check Boundaries
				boundsObject.Update();
				objectUpperBound = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;;
				objectLowerBound = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;
			
				if(loopList)
				{
					// When the right end of the content comes inside the box's right edge, the
					// leftmost item is moved to the right end, and the opposite for the left edge;
					// the bounds are read again because the wrap changed them.
					if(objectUpperBound < colliderUpperBound)
					{
						if(objectUpperBound-colliderUpperBound <= 0)
						{
							MoveLeftMostElement();
							boundsObject.Update();
							objectUpperBound = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;
							objectLowerBound = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;
						}
					}
					else if(objectLowerBound > colliderLowerBound)
					{
						if(objectLowerBound-colliderLowerBound >= 0)
						{
							MoveRightMostElement();
							boundsObject.Update();
							objectUpperBound = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;
							objectLowerBound = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;
						}
					}					
				}				
				
                if (scrollDirection == MUIListDirection.Horizontal)
                {
				    // The offset is the list's movement since MouseDown plus the remainder of any
				    // snap that was pending then; DoEvent compares it with the snap distance on
				    // release.
				    pageDragOffset = initialPageDragOffset + (listParent.transform.position.x - initialElementPosition.x);
                }

				float deltaT = MUISystem.UIDeltaTime;
                deltaT *= MOBILE_SENSITIVITY_REDUCTION_FACTOR;

			    // The frame's mouse motion is divided by four times the frame time and blended
			    // with 4/5 of the previous velocity. Example: 0.1 over 0.02 s adds 1.25 to 0.8 of
			    // the old value.
			    scrollVel = (newMouseLoc.x - lastMouseLoc.x)/deltaT + scrollVel * (SmoothingFrames-1) / SmoothingFrames;
				
                lastMouseLoc = newMouseLoc;
			}
            // MOMENTUM BEHAVIOR
            else if(momentum)
			{
			    var speed = Mathf.Abs(scrollVel);
			    if (speed > 0)
			    {
			        // Velocity decays by 2% per frame, so how fast the list slows depends on frame
			        // rate.
			        scrollVel *= .98f;
			        
                    if (forceStopSliding)
                    {
                        scrollVel = 0f;
                        forceStopSliding = false;
			        }

                    listParent.transform.position += Vector3.right * scrollVel * MUISystem.UIDeltaTime;
			        boundsObject.Update();
			        objectUpperBound = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;
			        objectLowerBound = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;


			        // Items wrap at the edges while coasting, as in a looping drag.
			        if (objectUpperBound - colliderUpperBound <= 0 && scrollVel < 0)
			        {
			            MoveLeftMostElement();
			        }
			        else if (objectLowerBound - colliderLowerBound >= 0 && scrollVel > 0)
			        {
			            MoveRightMostElement();
			        }
			    }
			    else
			        forceStopSliding = false;
			}
            // SPRING BEHAVIOR
			else
			{
				// Apply Linear Drag
				if(Mathf.Abs(scrollVel) > 0)
			    {
			        // Drag has a proportional term and a 1/v term, and the result is clamped so it
			        // cannot change sign. Example at dt 0.02: 10 becomes 9.78, but 0.5 drops to
			        // 0.09.
			        if (scrollVel > 0)
			        {
			            scrollVel = scrollVel - (scrollVel * linearDrag)*MUISystem.UIDeltaTime - (1f / scrollVel) * MUISystem.UIDeltaTime * invLinearDrag;
			            scrollVel = Mathf.Max(0, scrollVel);
			        }
			        else
			        {
			            scrollVel = scrollVel - (scrollVel * linearDrag) * MUISystem.UIDeltaTime - (1f / scrollVel) * MUISystem.UIDeltaTime * invLinearDrag;
			            scrollVel = Mathf.Min(0, scrollVel);
			        }
			    }
			
				// Have the last element snap to our boundaries
				bool endScroll = false;
				
                // If we have a value to snap then we want to increase the spring force including the page offset.
                // if not, then we're at 0 and fine.
                if (scrollDirection == MUIListDirection.Horizontal)
                {
                    // Damped spring: acceleration is springForce times the remaining distance
                    // minus damping times velocity, and the remaining distance shrinks by how far
                    // the list moves this frame.
                    scrollVel += springForce*pageSnapOffset*MUISystem.UIDeltaTime - scrollVel*springDampening*MUISystem.UIDeltaTime;
                    pageSnapOffset -= scrollVel*MUISystem.UIDeltaTime;

                    // Within the threshold the snap ends; the list is placed at the snap target,
                    // the offset is zeroed and the velocity cleared.
                    if(Mathf.Abs(pageSnapOffset) < snappingThresh)
                    {
                        listParent.transform.position = new Vector3(listStartPos+scrollVel*MUISystem.UIDeltaTime+pageSnapOffset,
                            listParent.transform.position.y,
                            listParent.transform.position.z);
                        pageSnapOffset = 0;
                        endScroll = true;
                        scrollVel = 0;
                    }
                }
                else
                {
                    if (objectUpperBound < colliderUpperBound)
                    {
                        scrollVel += springForce * (colliderUpperBound - objectUpperBound) * MUISystem.UIDeltaTime - (scrollVel * springDampening * MUISystem.UIDeltaTime);

                        if (scrollVel > 0)
                        {
                            if (colliderUpperBound - objectUpperBound < snappingThresh)
                            {
                                listParent.transform.position = new Vector3(listStartPos + (colliderUpperBound - objectUpperBound),
                                                                            listParent.transform.position.y,
                                                                            listParent.transform.position.z);
                                endScroll = true;
                                scrollVel = 0;
                            }
                        }
                    }
                    else if (objectLowerBound > colliderLowerBound)
                    {
                        scrollVel += springForce * (colliderLowerBound - objectLowerBound) * MUISystem.UIDeltaTime - (scrollVel * springDampening * MUISystem.UIDeltaTime);

                        if (scrollVel < 0)
                        {
                            if (objectLowerBound - colliderLowerBound < snappingThresh)
                            {
                                listParent.transform.position = new Vector3(listStartPos + (colliderLowerBound - objectLowerBound),
                                                                            listParent.transform.position.y,
                                                                            listParent.transform.position.z);
                                endScroll = true;
                                scrollVel = 0;
                            }
                        }
                    }
                }

				// The list moves by velocity times frame time unless a snap just ended this frame.
				if(!endScroll)
		            listParent.transform.position = new Vector3(listStartPos + (scrollVel*MUISystem.UIDeltaTime),
					                                            listParent.transform.position.y, 
					                                            listParent.transform.position.z);
			}
		}
	}
	
	/// <summary>
	/// Positions a vertical list by fraction: 0 aligns the content's bottom with the collider's
	/// bottom, 1 aligns its top with the collider's top. Example: window 4, content 10, 0.5 puts
	/// the content's bottom 3 below the window's bottom. Does nothing when the content fits.
	/// </summary>
	public void ScrollTo(float percentage)
	{
		float objectHeight = boundsObject.bounds.extents.y * 2;		
		float objectLowerBound = boundsObject.bounds.center.y - boundsObject.bounds.extents.y;
		float colliderHeight = GetComponent<Collider>().bounds.extents.y * 2;
		float colliderLowerBound = GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y;
		float listStartPos = listParent.transform.position.y;
		
		if(objectHeight > colliderHeight)
		{					
			listParent.transform.position = new Vector3(listParent.transform.position.x, 
				                                        listStartPos + (colliderLowerBound - objectLowerBound) + (percentage * (colliderHeight - objectHeight)), 
				                                        listParent.transform.position.z);
			boundsObject.Update();
			
			// Rezero the scroll velocity so that it doesn't
			// interfere with the "momentum" based scrolling.
			scrollVel = 0;
			
			// Update visible items
			RefreshItems();
		}
	}

    /// <summary>
    /// Scrolls 5 world units per second for the current frame, upward when up is true.
    /// </summary>
    public void ScrollList(bool up)
    {
        var scroll = MUISystem.UIDeltaTime*5*(up?1:-1);
        ScrollAmount(scroll);
    }

    /// <summary>
    /// Moves a vertical list by scroll, never past an edge: positive values move the list down only
    /// while content sticks out above the collider, negative values move it up while it sticks out
    /// below. Example: 0.3 sticking out and a scroll of 0.5 moves just 0.3.
    /// </summary>
    public void ScrollAmount(float scroll)
    {
        float objectUpperBound = boundsObject.bounds.center.y + boundsObject.bounds.extents.y;
        float objectLowerBound = boundsObject.bounds.center.y - boundsObject.bounds.extents.y;

        float colliderUpperBound = GetComponent<Collider>().bounds.center.y + GetComponent<Collider>().bounds.extents.y;
        float colliderLowerBound = GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y;

        if (objectUpperBound - objectLowerBound > colliderUpperBound - colliderLowerBound)
        {
            if (colliderUpperBound < objectUpperBound && scroll > 0)
            {
                scroll = Mathf.Min(scroll, (objectUpperBound - colliderUpperBound));
                listParent.transform.position = new Vector3(listParent.transform.position.x, listParent.transform.position.y - scroll, listParent.transform.position.z);
                boundsObject.Update();
            }
            else if (colliderLowerBound > objectLowerBound && scroll < 0)
            {
                scroll = Mathf.Max(scroll, (objectLowerBound - colliderLowerBound));
                listParent.transform.position = new Vector3(listParent.transform.position.x, listParent.transform.position.y - scroll, listParent.transform.position.z);
                boundsObject.Update();
            }
        }
    }

    /// <summary>
    /// Hook called after ScrollTo repositions the list; empty here, for subclasses that update
    /// visible items.
    /// </summary>
    public virtual void RefreshItems() { }
	
	/// <summary>
	/// Moves a vertical list each frame when its content is taller than the collider: dragging
	/// follows the mouse with rubber-banding past the ends, and release coasts under drag with
	/// springs pulling back any overshoot. The scrollbar is then synced even when the content fits.
	/// </summary>
	void UpdateVerticalScrolling()
	{
		float objectUpperBound = boundsObject.bounds.center.y+boundsObject.bounds.extents.y;
		float objectLowerBound = boundsObject.bounds.center.y-boundsObject.bounds.extents.y;

		float colliderUpperBound = GetComponent<Collider>().bounds.center.y + GetComponent<Collider>().bounds.extents.y;
		float colliderLowerBound = GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y;
        float listStartPos = listParent.transform.position.y;

		if(objectUpperBound-objectLowerBound > colliderUpperBound-colliderLowerBound)
		{
			// DRAGGING BEHAVIOR
			if(dragging)
			{
				Vector3 newMouseLoc = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);
				float dist = newMouseLoc.y - initialMouseLoc.y;
				listParent.transform.position = initialElementPosition + Vector3.up*dist;
			
				boundsObject.Update();
				objectUpperBound = boundsObject.bounds.center.y + boundsObject.bounds.extents.y;
				objectLowerBound = boundsObject.bounds.center.y - boundsObject.bounds.extents.y;
				
				// Past an end, the overshoot is softened the same way as horizontal drags: 0.25
				// shows as 0.3125 and 4 shows as 2, measured from the collider edge.
				if(objectUpperBound < colliderUpperBound)
				{
					// Allows list to go "OTB" a little bit, but only in powers of two (the sqrt bit)
					// This is the overexert amount that we've gone beyond our checks.
					float upperOverbounce = colliderUpperBound-objectUpperBound;
					
					// Now we calculate what we want our overbounce to be from our current position.
					float newUpper = colliderUpperBound - Mathf.Lerp(upperOverbounce, Mathf.Sqrt(upperOverbounce), upperOverbounce);
					
					// Now we move our current position by the detected overbounce amount.
					listParent.transform.position = new Vector3(listParent.transform.position.x, 
						                                        listParent.transform.position.y + (newUpper-objectUpperBound), 
						                                        listParent.transform.position.z);
				}
				else if(objectLowerBound > colliderLowerBound)
				{
					// Allows list to go "OTB" a little bit, but only in powers of two (the sqrt bit)
					// This is the overexert amount that we've gone beyond our checks.
					float lowerOverbounce = objectLowerBound-colliderLowerBound;
					
					// Now we calculate what we want our overbounce to be from our current position.
					float newLower = colliderLowerBound + Mathf.Lerp(lowerOverbounce, Mathf.Sqrt(lowerOverbounce), lowerOverbounce);
					
					// Now we move our current position by the detected overbounce amount.
					listParent.transform.position = new Vector3(listParent.transform.position.x, 
						                                        listParent.transform.position.y + (newLower-objectLowerBound), 
						                                        listParent.transform.position.z);
				}
				
				float deltaT = MUISystem.UIDeltaTime;
                deltaT *= MOBILE_SENSITIVITY_REDUCTION_FACTOR;

                scrollVel = (newMouseLoc.y - lastMouseLoc.y)/deltaT + scrollVel * (SmoothingFrames-1) / SmoothingFrames;

				lastMouseLoc = newMouseLoc;
			}
			else
			{
				// Apply Linear Drag
				if(Mathf.Abs(scrollVel) > 0)
			    {
			        if (scrollVel > 0)
			        {
			            scrollVel = scrollVel - (scrollVel * linearDrag)*MUISystem.UIDeltaTime - (1f / scrollVel) * MUISystem.UIDeltaTime * invLinearDrag;
			            scrollVel = Mathf.Max(0, scrollVel);
			        }
			        else
			        {
			            scrollVel = scrollVel - (scrollVel * linearDrag) * MUISystem.UIDeltaTime - (1f / scrollVel) * MUISystem.UIDeltaTime * invLinearDrag;
			            scrollVel = Mathf.Min(0, scrollVel);
			        }
			    }
			
				// Have the last element snap to our boundaries
				bool endScroll = false;
				// A gap at the top pushes the list up in proportion to the gap; once it is moving
				// up and within snappingThresh, the list is placed exactly at the edge and stops.
				// The lower branch mirrors this.
				if(objectUpperBound < colliderUpperBound)
				{
					scrollVel += springForce * (colliderUpperBound-objectUpperBound) * MUISystem.UIDeltaTime - (scrollVel * springDampening * MUISystem.UIDeltaTime);
					
					if(scrollVel > 0)
					{
						if(colliderUpperBound-objectUpperBound < snappingThresh)
						{
							listParent.transform.position = new Vector3(listParent.transform.position.x,
							                                            listStartPos + (colliderUpperBound-objectUpperBound), 
							                                            listParent.transform.position.z);
							endScroll = true;
							scrollVel = 0;
						}
					}
				}
				else if(objectLowerBound > colliderLowerBound)
				{
					scrollVel += springForce * (colliderLowerBound-objectLowerBound) * MUISystem.UIDeltaTime - (scrollVel * springDampening * MUISystem.UIDeltaTime);
					
					if(scrollVel < 0)
					{
						if(objectLowerBound-colliderLowerBound < snappingThresh)
						{
							listParent.transform.position = new Vector3(listParent.transform.position.x,
							                                            listStartPos + (colliderLowerBound-objectLowerBound), 
							                                            listParent.transform.position.z);
							endScroll = true;
							scrollVel = 0;
						}
					}
				}
				
				if(!endScroll)
				   listParent.transform.position = new Vector3(listParent.transform.position.x,
				                                               listStartPos + (scrollVel*MUISystem.UIDeltaTime), 
				                                               listParent.transform.position.z);
			}
		}
		
		// The scrollbar value uses the same mapping as ScrollTo, so 1 means the content's top is
		// at the collider's top; it is clamped to 0..1 while rubber-banding.
		if(scrollbar != null)
		{
			bool isEnabled = false;
			
			float objectHeight = boundsObject.bounds.extents.y * 2;
			float colliderHeight = GetComponent<Collider>().bounds.extents.y * 2;
			
			if(objectHeight > colliderHeight)
			{
				scrollbar.SetScrollValue(Mathf.Clamp01(((colliderLowerBound - objectLowerBound))/(objectHeight - colliderHeight)), false);
				isEnabled = true;
			}
			
			// Both scrollbar and handle are disabled when the content fits, but only if Init found
			// a handle button.
			if(scrollbarButton != null)
			{
				scrollbar.SetDisabled(!isEnabled);
				scrollbarButton.SetDisabled(!isEnabled);
			}
		}
	}
	
	void OnDrawGizmos()
	{
	}
	
	/// <summary>
	/// Loop wrap to the right: finds the child with the smallest x and the largest x, moves the
	/// leftmost child to the rightmost child's x plus its own half-width, and shifts the stored
	/// bounds centre right by that half-width. Every child of the list parent needs a Collider.
	/// </summary>
	void MoveLeftMostElement()
	{
		Transform leftElement = null;
		float leftMost = float.PositiveInfinity;
		float rightMost = float.NegativeInfinity;
		
		foreach (Transform child in listParent.transform) 
		{
			if(child.position.x < leftMost)
			{
				leftElement = child;
				leftMost = child.position.x;
			}
			if(child.position.x > rightMost)
			{
				rightMost = child.position.x;
			}
		}
		
		float halfExtentX = leftElement.GetComponent<Collider>().bounds.extents.x;
		
		Vector3 pos = leftElement.position;
		pos.x = rightMost + halfExtentX;
		leftElement.position = pos;
		
		Vector3 newBoundsPos = boundsObject.bounds.center;
		newBoundsPos.x += halfExtentX;
		boundsObject.bounds.center = newBoundsPos;
	}
	
	/// <summary>
	/// Mirror of MoveLeftMostElement: the rightmost child moves to the leftmost child's x minus its
	/// half-width, and the bounds centre shifts left by the same amount.
	/// </summary>
	void MoveRightMostElement()
	{
		Transform righttElement = null;
		float rightMost = float.NegativeInfinity;
		float leftMost = float.PositiveInfinity;
		
		foreach (Transform child in listParent.transform) 
		{
			if(child.position.x < leftMost)
			{
				leftMost = child.position.x;
			}
			if(child.position.x > rightMost)
			{
				righttElement = child;
				rightMost = child.position.x;
			}
		}
		
		float halfExtentX = righttElement.GetComponent<Collider>().bounds.extents.x;
		
		Vector3 pos = righttElement.position;
		pos.x = leftMost - halfExtentX;
		righttElement.position = pos;
		
		Vector3 newBoundsPos = boundsObject.bounds.center;
		newBoundsPos.x -= halfExtentX;
		boundsObject.bounds.center = newBoundsPos;
	}

    /// <summary>
    /// Freezes or unfreezes both Update movement and wheel input; a frozen list keeps its velocity
    /// for when it is unfrozen.
    /// </summary>
    public void SetScrollable(bool scrollable)
    {
        isScrollable = scrollable;
    }
	
	/// <summary>
	/// True when the content's extent along the scroll axis exceeds the collider's, the same test
	/// that gates scrolling in the update methods.
	/// </summary>
	public bool HasEnoughElements()
	{
		bool hasEnoughElements = false;
		
		if(scrollDirection == MUIListDirection.Vertical)
		{
			float objectUpperBound = boundsObject.bounds.center.y+boundsObject.bounds.extents.y;
			float objectLowerBound = boundsObject.bounds.center.y-boundsObject.bounds.extents.y;
			
			float colliderUpperBound = GetComponent<Collider>().bounds.center.y + GetComponent<Collider>().bounds.extents.y;
			float colliderLowerBound = GetComponent<Collider>().bounds.center.y - GetComponent<Collider>().bounds.extents.y;
			
			hasEnoughElements = (objectUpperBound-objectLowerBound > colliderUpperBound-colliderLowerBound);
		}
		else
		{
			float objectUpperBound = boundsObject.bounds.center.x + boundsObject.bounds.extents.x;
			float objectLowerBound = boundsObject.bounds.center.x - boundsObject.bounds.extents.x;
			
			float colliderUpperBound = GetComponent<Collider>().bounds.center.x + GetComponent<Collider>().bounds.extents.x;
			float colliderLowerBound = GetComponent<Collider>().bounds.center.x - GetComponent<Collider>().bounds.extents.x;
			
			hasEnoughElements = (objectUpperBound-objectLowerBound > colliderUpperBound-colliderLowerBound);
		}
		
		return hasEnoughElements;
	}
}
