/*
 * Routes mouse input to UI elements on the Hud and Hud2 layers, and sets up the orthographic
 * camera that renders them. Each frame CheckInput casts a ray from the UI camera through the
 * pointer and sorts the elements it hits. It picks a clickable and a draggable element, then runs
 * a three-state machine (idle, pressed, dragging) that sends MUIEvent notifications such as
 * MouseDown, Click, DoubleClick, PressAndHold, DragBegin and DragEnd. The static instance property
 * keeps one shared MUISystem: Start destroys other copies, and only that instance sets up the
 * camera and text buffers in OnEnable. Update reconfigures the camera when the main camera or the
 * screen size changes, and pumps InputEx in play mode.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MUISounds))]
[ExecuteInEditMode]
public class MUISystem : MonoBehaviour
{
    [RequireType(typeof(BuildSetting))]
    public ManagedEntryRef  test;

    /// <summary>
    /// World units per GUI pixel; at 0.01, a 640-pixel-tall layout spans 6.4 world units.
    /// </summary>
    public const float      UI_WORLD_SCALE = .01f;
    /// <summary>
    /// Maximum length of the pointer ray used to find UI elements.
    /// </summary>
    public const float      UI_FULL_DEPTH = 1000f;

    LayerMask               _HudMask = 0;
    public LayerMask        HudMask
    {
        get
        {
            // Zero means the Hud mask has not been looked up yet; it is computed on first read and
            // cached.
            if (_HudMask == 0)
            {
                _HudMask = 1 << LayerMask.NameToLayer("Hud");
                if (_HudMask == 0)
                {
					GeneratedPlugin.DebugLogError("You need to have a Hud layer in tags");
                }
            }
            return _HudMask;
        }
    }

    /// <summary>
    /// -1 marks the Hud2 mask as not yet looked up; when there is no Hud2 layer, 0 is cached, so
    /// later reads skip the lookup and callers treat 0 as having no Hud2 layer.
    /// </summary>
    LayerMask               _Hud2Mask = -1;
    public LayerMask        Hud2Mask
    {
        get
        {
            if (_Hud2Mask < 0)
            {
                int     l = LayerMask.NameToLayer("Hud2");
                if(l < 0)
                {
                    _Hud2Mask = 0;
                    return 0;
                }
                else
                {
                    _Hud2Mask = 1 << l;
                }
            }
            return _Hud2Mask;
        }
    }

    static MUISystem  _instance = null;
    public static MUISystem instance
    {
        get
        {
            if (_instance == null)
            {
                // Reuses a MUISystem already in the scene before creating a new GameObject with
                // one attached.
                _instance = Util.FindExpensivelyObjectOfType(typeof(MUISystem)) as MUISystem;
                if (_instance == null)
				{
                    GameObject go = new GameObject("MUISystem", typeof(MUISystem));
					_instance = go.GetComponent<MUISystem>();
				}
            }
            return _instance;
        }
		set
		{
			// Lets other code replace the cached reference directly.
			_instance = value;
		}
    }

    Camera _camera;
    public Camera   camera
    {
        get
        {
            if(_camera == null)
            {
                // Uses the Camera on this GameObject and adds one if absent; SetUpUICamera and the
                // pointer raycasts both depend on it.
                _camera = transform.GetComponent(typeof(Camera)) as Camera;
                if (_camera == null)
                {
                    _camera = gameObject.AddComponent(typeof(Camera)) as Camera;
                }
            }
            return _camera;
        }
    }
    
    /// <summary>
    /// Reference layout size in GUI pixels, overwritten by UpdateData from MUISystemOptions.
    /// </summary>
    public int              guiWidth = 960;
    public int              guiHeight = 640;
    public static bool      simulateBuild = false;
	
	/// <summary>
	/// Screen size seen on the last check, compared in Update to detect resolution changes.
	/// </summary>
	int 					oldScreenWidth;
	int 					oldScreenHeight;
    /// <summary>
    /// Frame of the last CheckInput run, so input is processed at most once per frame.
    /// </summary>
    int                     lastUpdateFrame = 0;
	public float			pressAndHoldTime = 0f;
	public bool				grayButtonsOnDisable = false;
	Camera					lastMainCamera = null;
	
	/// <summary>
	/// Element that receives clicks this frame, recomputed by GetCurrentClickAndDragElements on
	/// each raycast.
	/// </summary>
	MUIElement				clickElementCurrent = null;
	
	/// <summary>
	/// Element that receives drags and wheel events this frame, recomputed the same way.
	/// </summary>
	MUIElement				dragElementCurrent = null;
	
    /// <summary>
    /// Copies layout size, sounds, hold time and the gray flag from the options asset into this
    /// component and its MUISounds; if the asset cannot be loaded, it logs an error and leaves the
    /// values as they were.
    /// </summary>
    public void UpdateData()
    {
        if(MUISystemOptions.instance != null)
        {
            guiWidth = MUISystemOptions.instance.guiWidth;
            guiHeight = MUISystemOptions.instance.guiHeight;

            MUISounds   sounds = GetComponent<MUISounds>();
            if(sounds != null)
            {
                sounds.uiMouseOver = MUISystemOptions.instance.uiMouseOver;
                sounds.uiSelect = MUISystemOptions.instance.uiSelect;
            }

            pressAndHoldTime = MUISystemOptions.instance.pressAndHoldTime;
            grayButtonsOnDisable = MUISystemOptions.instance.grayButtonsOnDisable;
        }
        else
        {
            GeneratedPlugin.DebugLogError("Internal UI error. Cannot find UI system options.");
        }
    }

    /// <summary>
    /// True when the latest raycast found a clickable or draggable element under the pointer.
    /// </summary>
    public bool     MouseOverUI()
    {
        if(clickElementCurrent != null || dragElementCurrent != null)
        {
            return true;
        }
        return false;
    }

    void    UpdateMouseElements()
    {
        Ray     ray = camera.ScreenPointToRay(InputEx.mousePosition);

        RaycastHit[]    hits = null;
        // The list is reused across frames and rebuilt from scratch here.
        mouseElements.Clear();

        //
        // hack to allow a lower level UI to have priority over others if needed
        //
        if (Hud2Mask != 0)
        {
            // Hud2 elements are collected first; if any are hit, the Hud pass below is skipped, so
            // Hud2 content takes priority over Hud content beneath it.
            hits = Physics.RaycastAll(ray, UI_FULL_DEPTH, Hud2Mask);
            for (int i = 0; i < hits.Length; ++i)
            {
                MUIElement element = hits[i].collider.gameObject.GetComponent(typeof(MUIElement)) as MUIElement;
                if (element != null)
                {
                    mouseElements.Add(element);
                }
            }
        }

        if (mouseElements.Count < 1)
        {
            hits = Physics.RaycastAll(ray, UI_FULL_DEPTH, HudMask);
            for (int i = 0; i < hits.Length; ++i)
            {
                MUIElement element = hits[i].collider.gameObject.GetComponent(typeof(MUIElement)) as MUIElement;
                if (element != null)
                {
                    mouseElements.Add(element);
                }
            }
        }

        // Orders the hits with MUIElement.Compare; the selection that follows treats index 0 as
        // the top element.
        mouseElements.Sort(delegate(MUIElement c1, MUIElement c2)
        {
            return c1.Compare(c2);
        });

        GetCurrentClickAndDragElements();
    }

    //
    // Do this one if it is clickable, then handle the dragging with the second element if it's draggable,
    // but clickable logic holds off triggering any action until the item is actually clicked so that it
    // doesn't take priority over the draggable item.
    //
    void    GetCurrentClickAndDragElements()
    {
        // Both are reset so a selection from the previous frame never carries over.
        clickElementCurrent = null;
        dragElementCurrent = null;
        
        if (mouseElements.Count > 0)
        {
            // A clickable top element gets clicks, and drags too if it is draggable. With hits [A
            // draggable only, B clickable], A gets drags and B gets clicks. If the top element is
            // neither, nothing is selected.
            if (mouseElements[0].isClickable())
            {
                clickElementCurrent = mouseElements[0];
                if (mouseElements[0].isDraggable())
                {
                    dragElementCurrent = mouseElements[0];
                }
            }
            else if (mouseElements[0].isDraggable())
            {
                dragElementCurrent = mouseElements[0];
                if (mouseElements.Count > 1 && mouseElements[1].isClickable())
                {
                    clickElementCurrent = mouseElements[1];
                }
            }
            else
            {
                GeneratedPlugin.DebugLogError("Should be flagged click or drag");
            }
        }
    }
    
    MUIElement  GetFirstElement()
    {
        if (mouseElements.Count == 0)
        {
            return null;
        }
        else
        {
            return mouseElements[0];
        }
    }

    MUIElement  GetSecondElement()
    {
        if (mouseElements.Count <= 1)
        {
            return null;
        }
        else
        {
            return mouseElements[1];
        }
    }

    /// <summary>
    /// Persists between frames: Nothing waits for a press, HandleClickable runs while the button is
    /// held before any drag, and HandleDraggable runs during a drag.
    /// </summary>
    enum InputState
    {
        Nothing,            // not doing anything
        HandleClickable,    // handle the current clickable/draggable element, but not the first
        HandleDraggable,    // handle the current draggable element being dragged
    }


    List<MUIElement> mouseElements = new List<MUIElement>();

    /// <summary>
    /// Click element from the previous held frame, used by CheckClickable to notice the pointer
    /// leaving or re-entering the pressed element.
    /// </summary>
    MUIElement          lastClickElementCurrent = null;
    /// <summary>
    /// Element that last received MouseOver, so it can get MouseLeave when the pointer moves off.
    /// </summary>
    MUIElement          mouseOverClick = null;
    
	InputState			inputState = InputState.Nothing;
    /// <summary>
    /// Pointer position at the end of the previous CheckInput, used to detect drag movement.
    /// </summary>
    Vector3             lastMouseLoc = Vector3.zero;
    public void         CheckInput()
    {
        // Several callers in one frame would otherwise repeat the raycasts and send duplicate
        // events.
        if(lastUpdateFrame == Time.frameCount)
        {
            return;
        }
        lastUpdateFrame = Time.frameCount;

        bool            consumeMouse = false;
        bool            consumeWheel = false;

        // Must run before the state handlers, which read clickElementCurrent and
        // dragElementCurrent.
        UpdateMouseElements();

        switch (inputState)
        {
            case InputState.Nothing:
                CheckNothing(ref consumeMouse, ref consumeWheel);
                break;
                
            case InputState.HandleClickable:
                CheckClickable(ref consumeMouse, ref consumeWheel);
                break;

            case InputState.HandleDraggable:
                CheckDraggable(ref consumeMouse, ref consumeWheel);
                break;
        }

        if (consumeMouse)
		{
			InputEx.ConsumeMouseButtons();
		}
		
        if (consumeWheel)
        {
            InputEx.ConsumeMouseWheel();
        }

        // Stored last, so next frame's drag check measures movement over a single frame.
        lastMouseLoc = InputEx.mousePosition;
    }
    
    public void         CheckNothing(ref bool consumeMouse, ref bool consumeWheel)
    {
		bool		mouseDown = InputEx.GetMouseButtonDown(0);
		
        HandleMouseOver(mouseDown);
        consumeMouse = consumeMouse | HandleMouseDown(mouseDown);
        HandleScrollWheel(ref consumeWheel);
    }
        
    void	HandleMouseOver(bool mouseDown)
	{
        // Hover events are skipped on Android and iPhone players.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }

        // Acts only when the element under the pointer changes. The old one gets MouseLeave, and
        // the new one gets MouseOver and NewMouseOver unless the button went down this same frame.
        if (clickElementCurrent != mouseOverClick)
        {
            if (mouseOverClick != null) mouseOverClick.DoEvent(MUIEvent.MouseLeave);
            if (clickElementCurrent != null && !mouseDown)
            {
                clickElementCurrent.DoEvent(MUIEvent.MouseOver);
                if (mouseOverClick != clickElementCurrent)
                {
                    clickElementCurrent.DoEvent(MUIEvent.NewMouseOver);
                }
            }
            // Updated even when the press suppressed MouseOver, so that element does not get
            // MouseOver later for the same hover.
            mouseOverClick = clickElementCurrent;
        }
    }
    
    bool    HandleMouseDown(bool mouseDown)
    {
		bool		consumeMouse = false;
		
		if (mouseDown)
        {
            // Seeds the previous-element record so the first held frame in CheckClickable sees no
            // change.
            lastClickElementCurrent = clickElementCurrent;

            activeClickable = clickElementCurrent;
            if (activeClickable != null)
            {
                activeClickable.DoEvent(MUIEvent.MouseDown);
                // Starts the PressAndHold countdown from the configured hold time, for example 0.5
                // seconds.
                pressAndHoldTimer = instance.pressAndHoldTime;
				consumeMouse = 	true;
            }
            
            activeDraggable = dragElementCurrent;
            // An element that is both clickable and draggable gets a single MouseDown.
            if (activeDraggable != null && activeClickable != activeDraggable)
            {
                activeDraggable.DoEvent(MUIEvent.MouseDown);
				consumeMouse = 	true;
            }
            
			// Enters the pressed state even when nothing was hit; CheckClickable then just waits
			// for release.
			inputState = InputState.HandleClickable;
        }
		return consumeMouse;
    }

    void    HandleScrollWheel(ref bool consumeWheel)
    {
        // Only the current drag element gets wheel events: a negative axis sends ScrollDown, a
        // positive one ScrollUp, and the wheel is consumed only if the element reports it used the
        // event.
        if (dragElementCurrent != null)
        {
            float       wheel = InputEx.GetAxis("Mouse ScrollWheel");
            if (wheel < 0.0f)
            {
                bool    used = dragElementCurrent.DoEvent(MUIEvent.ScrollDown);
                if (used)
                {
                    consumeWheel = true;                        
                }
            }
            else if (wheel > 0.0f)
            {
                bool    used = dragElementCurrent.DoEvent(MUIEvent.ScrollUp);
                if (used)
                {
                    consumeWheel = true;
                }
            }
        }
    }
    
    MUIElement  activeClickable = null;
    MUIElement  activeDraggable = null;

    /// <summary>
    /// Seconds left until PressAndHold fires; once it reaches zero the countdown stops, so the
    /// event fires once per press.
    /// </summary>
    float       pressAndHoldTimer = 0f;
    float       lastClickTime = 0f;

	/// <summary>
	/// Two clicks less than 0.3 seconds apart count as a double click.
	/// </summary>
	const float		DOUBLE_CLICK_TIME = 0.3f;
	
    public void CheckClickable(ref bool consumeMouse, ref bool consumeWheel)
    {
		if (InputEx.GetMouseButton(0))
        {
            if (activeDraggable != null)
            {
                consumeMouse = true;

                // A squared distance over 4 means the pointer moved more than 2 pixels since the
                // last frame. A move of (3,0) gives 9 and starts a drag; (1,1) gives 2 and does
                // not. The pressed clickable gets MouseLeave.
                if ((lastMouseLoc - InputEx.mousePosition).sqrMagnitude > 4.0f)
                {
                    inputState = InputState.HandleDraggable;
                    if (activeClickable != null)
                    {
                        activeClickable.DoEvent(MUIEvent.MouseLeave);
                    }
                    // Clearing this lets HandleMouseOver send MouseOver again after the drag ends.
                    mouseOverClick = null;

    				activeDraggable.DoEvent(MUIEvent.DragBegin);
                }
            }
				
            // When the pointer changes element while held, moving off everything sends MouseLeave
            // to the pressed element, and returning onto it sends MouseDown again and restarts the
            // hold timer.
            if (lastClickElementCurrent != clickElementCurrent)
            {
                if (clickElementCurrent == null)
                {
                    if (activeClickable != null)
                    {
                        activeClickable.DoEvent(MUIEvent.MouseLeave);
                    }
                }
                else if (clickElementCurrent == activeClickable && activeClickable != null)
                {
                    activeClickable.DoEvent(MUIEvent.MouseDown);
                    pressAndHoldTimer = instance.pressAndHoldTime;
                }
            }
            else if (activeClickable != null && clickElementCurrent == activeClickable && pressAndHoldTimer > 0.0f)
            {
                // Uses the capped UIDeltaTime; at 60 fps a 0.5 s hold fires after about 30 frames.
                pressAndHoldTimer -= UIDeltaTime;
                if (pressAndHoldTimer <= 0.0f)
                {
                    activeClickable.DoEvent(MUIEvent.PressAndHold);
                }
            }
            
            lastClickElementCurrent = clickElementCurrent;
        }
        else
        {
            // On release, a separate drag element gets MouseUp.
            if (activeDraggable != null && activeClickable != activeDraggable)
            {
                activeDraggable.DoEvent(MUIEvent.MouseUp);
            }
            
            if (clickElementCurrent != null)
            {
                // Click fires only when released over the element that was pressed, so pressing
                // and then sliding off sends no click.
                if (activeClickable == clickElementCurrent)
                {
                    activeClickable.DoEvent(MUIEvent.MouseUp);

                    // Clicks at 1.0 s and 1.2 s differ by 0.2, so DoubleClick is tried first; if
                    // the element does not use it, a plain Click is sent instead.
                    if (Time.time - lastClickTime < DOUBLE_CLICK_TIME)
                    {
                        bool    used = clickElementCurrent.DoEvent(MUIEvent.DoubleClick);
                        if (!used)
                        {
                            clickElementCurrent.DoEvent(MUIEvent.Click);
                        }
                    }
                    else
                    {
                        clickElementCurrent.DoEvent(MUIEvent.Click);
                    }

                    lastClickTime = Time.time;
                }
            }

            // Returns to idle whatever the button was released over.
            inputState = InputState.Nothing;
        }
    }
    
    public void CheckDraggable(ref bool consumeMouse, ref bool consumeWheel)
    {
        if (!InputEx.GetMouseButton(0))
        {
            // On release, a different drag element under the pointer also gets DragEnd, followed
            // by the element that was being dragged.
            if (activeDraggable != dragElementCurrent && dragElementCurrent != null)
			{
				dragElementCurrent.DoEvent(MUIEvent.DragEnd);
			}
			activeDraggable.DoEvent(MUIEvent.DragEnd);

            inputState = InputState.Nothing;
        }
        else
        {
            // Mouse buttons stay consumed for the whole drag.
            consumeMouse = true;
        }
    }

    void Start()
    {
        // Only the shared instance survives; any other MUISystem destroys its whole GameObject.
        // DontDestroyOnLoad is used only in play mode, since the component also runs in the
        // editor.
        if (instance == this)
        {
            if (Application.isPlaying)
            {
                DontDestroyOnLoad(this);
            }

		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}
	
    void OnEnable()
    {				
        // Only the shared instance configures the camera and text buffers.
        if (instance != this)
        {
            return;
        }
		
		UpdateData();
		UpdateCamera(camera.pixelWidth, camera.pixelHeight);

		oldScreenWidth = Screen.width;
		oldScreenHeight = Screen.height;
		
        // Sets up the BitmapText buffers with the 1024-character and 64-line limits declared
        // below.
        BitmapText.InitBuffers(MAX_NUM_CHARS, MAX_NUM_LINES);
	}
	
    public const int MAX_NUM_CHARS = 1024;
    public const int MAX_NUM_LINES = 64;
	
	public void	Update()
	{
		//
		// handle our main camera in case it's changed, or resolution changes
		//
		Camera		lookedUpMainCamera = Camera.main;
		// Reconfigures the camera when Camera.main is swapped or the screen size changes, then
		// stores the new values so each change is handled once.
		if (lastMainCamera != lookedUpMainCamera || oldScreenWidth != Screen.width || oldScreenHeight != Screen.height)
		{
			HandleResolutionChanged();
			oldScreenWidth = Screen.width;
			oldScreenHeight = Screen.height;
			lastMainCamera = lookedUpMainCamera;
		}

        if (Application.isPlaying)
		{
			// InputEx is updated only while playing, because the component also runs in the
			// editor.
			InputEx.UpdateInput();
		}
	}
	
	void	HandleResolutionChanged()
	{
		UpdateCamera(camera.pixelWidth, camera.pixelHeight);
	}

    /// <summary>
    /// Makes any camera an orthographic UI camera that clears only depth, draws at depth 150, and
    /// is sized so the guiWidth by guiHeight layout fits the screen.
    /// </summary>
    public static void SetUpUICamera(Camera cameraIn, float width, float height)
    {
        float xoffset = 0, yoffset = 0;

        // On Direct3D devices the camera shifts by 0.005 units, which is half a GUI pixel at
        // UI_WORLD_SCALE.
        if (SystemInfo.graphicsDeviceVersion.StartsWith("Direct"))
        {
            xoffset += 0.005f;
            yoffset -= 0.005f;
        }

		cameraIn.transform.position = new Vector3(xoffset, yoffset, cameraIn.transform.position.z);

        cameraIn.clearFlags = CameraClearFlags.Depth;

        cameraIn.nearClipPlane = DOUBLE_CLICK_TIME;
        cameraIn.farClipPlane = 20;
        cameraIn.depth = 150;
        cameraIn.orthographic = true;

        // With a 960x640 layout (aspect 1.5) on a 1024x768 screen, 768 × 1.5 = 1152 exceeds 1024,
        // so width limits: size = 960 / 1.333 / 2 × 0.01 = 3.6. On 1920x1080, 1620 < 1920, so
        // height limits: size = 3.2.
        float aspectCalc = (float)instance.guiWidth / (float)instance.guiHeight;
        float newHeight = height * aspectCalc;
        float aspectRatio = width/height;

        if (newHeight > width)
        {
            cameraIn.orthographicSize = ((instance.guiWidth / aspectRatio) / 2.0f) * UI_WORLD_SCALE;
        }
        else
        {
            cameraIn.orthographicSize = (instance.guiHeight / 2.0f) * UI_WORLD_SCALE;
        }
    }

    void    UpdateCamera(float width, float height)
    {
        //
        // allow operation if we're not the main camera rendering this
        //
        if (Camera.main != null)
        {
            // Removes both Hud layers from the main camera so the UI is not also drawn there.
            Camera.main.cullingMask &= ~HudMask & ~Hud2Mask;
        }

        SetUpUICamera(camera, width, height);
        // The UI camera draws only the Hud layer.
        camera.cullingMask = HudMask;
    }
	
	
    /// <summary>
    /// Capped at 0.05 s, so a 0.2 s hitch advances timers such as the press-and-hold countdown by
    /// only 0.05.
    /// </summary>
    public static float UIDeltaTime     { get { return Mathf.Min(.05f, Time.deltaTime); } }
}
