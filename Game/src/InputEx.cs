/*
 * Wraps Unity's Input in one static layer that UpdateInput refreshes at most once per frame, and
 * every position and mouse query calls UpdateInput first. Each refresh clears the one-frame states
 * and moves the virtual mouse: it follows Unity's pointer, or, while the cursor is locked, adds
 * raw mouse deltas scaled by mouseSensitivity. It then maps real touches or the left mouse button
 * into the fixed touches array, lets virtual sticks claim touches that began inside their bounds,
 * and picks the first unclaimed active touch as the mouse. Simulated presses sit in override lists
 * that the Get methods check before Unity's own state, and consume calls hide mouse buttons, the
 * wheel or typed keys for the rest of the frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputEx : MonoBehaviour {
    //make sure MAX_TOUCHES here is at least as high as the number of touches the game needs at once so that touches don't get missed
    public const int MAX_TOUCHES = 5;

    /// <summary>
    /// Fixed pool of touch slots: a Unity touch keeps the slot whose fingerId matches it, and a
    /// slot's fingerId returns to -1 the update after it stops being active, which frees it for a
    /// new finger.
    /// </summary>
    private static TouchInfo[] touches = new TouchInfo[MAX_TOUCHES];
    /// <summary>
    /// Sticks are addressed by the index returned from AddVirtualStick or
    /// AddVirtualStickStationary, and that index stays valid until ClearVirtualSticks.
    /// </summary>
    private static List<VirtualStick> sticks = new List<VirtualStick>();

    //add buttons to simulate button and key presses
    private static List<string> overrideButtonsDown = new List<string>();
    private static List<string> overrideButtonsUp = new List<string>();
    /// <summary>
    /// The Pressed lists persist until SendButtonUp, SendKeyUp, ClearButton or ClearInput removes
    /// an entry, whereas every new frame's UpdateInput empties the Down and Up lists.
    /// </summary>
    private static List<string> overrideButtonsPressed = new List<string>();
    private static List<KeyCode> overrideKeysDown = new List<KeyCode>();
    private static List<KeyCode> overrideKeysUp = new List<KeyCode>();
    private static List<KeyCode> overrideKeysPressed = new List<KeyCode>();

    /// <summary>
    /// Enum names of the keys hidden from inputString this frame, holding both letter cases added
    /// by ConsumeKey; each frame's UpdateInput clears it.
    /// </summary>
    private static List<string> keysConsumed = new List<string>();

    private static int activeTouch = -1; //activeTouch is the last touch in the array that is active; firstTouch is the first
    /// <summary>
    /// firstTouch keeps the first unclaimed touch even after mouse consumption moves activeTouch
    /// past it, so mousePosition still follows that touch while the button queries skip it.
    /// </summary>
    private static int firstTouch = -1;

    /// <summary>
    /// -Vector2.one marks that no position has been recorded yet, so the locked-cursor branch does
    /// not snap to it before the first update.
    /// </summary>
    private static Vector2 lastMousePos = -Vector2.one;

    /// <summary>
    /// Cursor lock state from the previous update; a false value while the cursor is now locked
    /// means locking has just happened, and the position restarts from lastMousePos.
    /// </summary>
    private static bool lastCursorLocked = false;

    /// <summary>
    /// Virtual mouse position: it copies Input.mousePosition while the cursor is unlocked and
    /// becomes an accumulated, screen-clamped value while the cursor is locked.
    /// </summary>
    private static Vector3 _mousePosition;

    public static bool shooterCam = false;

    private static int lastUpdateFrame = 0;

    private static bool freezeMousePos = false;

    private static bool camTargetLocked = false;

    //set the sensitivity from the prefs
    public static float mouseSensitivity = 30f;
    /// <summary>
    /// defaultSensitivity is the preference value SetSensitivity uses when none is stored, not a
    /// multiplier itself; mouseSensitivity is the derived multiplier applied to raw mouse deltas.
    /// </summary>
    public static float defaultSensitivity = 0.3f;

    /// <summary>
    /// clickedThisFrame and mouseDownPos read Unity's left button directly, so they ignore touches,
    /// override lists and consumption.
    /// </summary>
    internal static bool clickedThisFrame = false;

    internal static Vector3 mouseDownPos = new Vector3();

    /// <summary>
    /// Cleared at the start of each update; when set, UpdateInput marks the chosen mouse touch as
    /// handled and looks for the next one.
    /// </summary>
    private static bool mouseConsumed = false;

    private static bool wheelConsumed = false;

    /// <summary>
    /// When false, UpdateInput still resets the touch states but returns before it reads the mouse
    /// or touches, so every touch reads as released and the mouse position stays where it was.
    /// </summary>
    internal static bool bBrowserFocused = true;

    public static Vector3 mousePosition {
        get {
            UpdateInput();

            //we give mouse position priority to any touches since overriding mouse position for gamepads or something would be bad in that case
            if (firstTouch > -1) {
                return touches[firstTouch].position;
            } else {
                // With no unclaimed active touch, slot 0 is used, and on setups without multitouch
                // that slot holds the virtual mouse position.
                return touches[0].position;
            }
        }
    }

    public static string inputString {
        get {
            UpdateInput();
            string s = Input.inputString;
            // The keys come from ConsumeKey, in both letter cases, and are cleared by each frame's
            // UpdateInput, so the filtering lasts for one frame only.
            foreach (var key in keysConsumed) {
                int i = s.LastIndexOf(key);
                if (i != -1) {
                    s = s.Remove(i, key.Length);
                }
            }
            return s;
        }
    }

    void Start() {
        ClearInput();
    }

    public static void ClearInput() {
        overrideButtonsDown.Clear();
        overrideButtonsUp.Clear();
        overrideButtonsPressed.Clear();

        overrideKeysDown.Clear();
        overrideKeysUp.Clear();
        overrideKeysPressed.Clear();
    }

    public static void UpdateInput() {
        // The frame guard makes all refresh work run once per frame, however many getters call it;
        // while FocusHandler.focused is false nothing refreshes, so the previous frame's states,
        // down and up flags included, are returned again.
        if (lastUpdateFrame == Time.frameCount || FocusHandler.focused == false) return;
        lastUpdateFrame = Time.frameCount;

        clickedThisFrame = false;

        mouseConsumed = false;
        wheelConsumed = false;
        keysConsumed.Clear();

        overrideButtonsDown.Clear();
        overrideButtonsUp.Clear();

        overrideKeysDown.Clear();
        overrideKeysUp.Clear();

        //reset all touches
        for (int i = 0; i < touches.Length; i++) {
            touches[i].down = false;
            touches[i].up = false;
            // Active is cleared from the previous frame's pressed flag before pressed is reset, so
            // a touch that ended last frame stays active for exactly the frame it reports up and
            // is freed on the next update.
            if (!touches[i].pressed) {
                touches[i].active = false;
            }
            touches[i].handled = false;
            touches[i].pressed = false;
            if (!touches[i].active) {
                touches[i].fingerId = -1;
            }
        }

        if (!bBrowserFocused)
            return;
        //update the mouse
        if (Screen.lockCursor == false) {
            _mousePosition = Input.mousePosition;
        } else {
            // A shooter camera without a locked target pins the virtual mouse to the screen centre
            // every frame, and the delta step below is skipped.
            if (shooterCam == true && camTargetLocked == false) {
                _mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            } else if (freezeMousePos == true || lastCursorLocked == false) {
                //lock mouse position if we are unlocking, frozen, or unfrozen with a shooter cam
                //this makes us keep the cursor in the same spot as we unlocked or froze it, which might be desirable
                if (lastMousePos != -Vector2.one) {
                    _mousePosition = lastMousePos;
                }
            }

        }

        if (freezeMousePos == false) {
            if (shooterCam == false || camTargetLocked == true) {

                if (Screen.lockCursor == true) {
                    // Example: a mouseSensitivity of 2.7 (from the default preference) and a raw
                    // Mouse X of 4 move the cursor 10.8 pixels, and the clamp keeps the result
                    // between 0 and Screen.width.
                    _mousePosition.x = Mathf.Clamp(_mousePosition.x + mouseSensitivity * Input.GetAxisRaw("Mouse X"), 0, Screen.width);
                    _mousePosition.y = Mathf.Clamp(_mousePosition.y + mouseSensitivity * Input.GetAxisRaw("Mouse Y"), 0, Screen.height);
                }
            }
        }

        // Recorded every frame so that freezing or locking restarts from this frame's position.
        lastMousePos = _mousePosition;
        lastCursorLocked = Screen.lockCursor;

        if (Input.GetMouseButtonDown(0)) {
            mouseDownPos = Input.mousePosition;
            clickedThisFrame = true;
        }

        //update each touch with data from unity
        bool multiTouch = false;
        multiTouch = Input.multiTouchEnabled;
        if (multiTouch == true) {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch unityToch = Input.GetTouch(i);

                int ourTouch = -1;

                // A slot with the same fingerId wins at once; otherwise ourTouch ends at the last
                // free slot, so free slots 1 and 3 give slot 3. When all slots hold other fingers,
                // the touch is logged and dropped.
                for (int j = 0; j < touches.Length; j++) {
                    if (touches[j].fingerId == unityToch.fingerId) {
                        ourTouch = j;
                        break;
                    } else if (touches[j].fingerId == -1) {
                        ourTouch = j;
                    }
                }
                if (ourTouch == -1 || ourTouch >= touches.Length) {
                    GeneratedPlugin.DebugLog("touches > " + touches.Length + "?!");

                } else {
                    touches[ourTouch].fingerId = unityToch.fingerId;
                    touches[ourTouch].position = unityToch.position;
                    touches[ourTouch].deltaPosition = unityToch.deltaPosition;

                    switch (unityToch.phase) {
                        case TouchPhase.Began:
                            // down, active and downPosition are set only if the slot isn't already
                            // pressed this frame; virtual sticks test downPosition against their
                            // bounds.
                            if (touches[ourTouch].pressed == false) {
                                touches[ourTouch].down = true;
                                touches[ourTouch].pressed = true;
                                touches[ourTouch].active = true;
                                touches[ourTouch].downPosition = touches[ourTouch].position;
                            }
                            break;
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            touches[ourTouch].pressed = true;
                            touches[ourTouch].active = true;
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            // Ended leaves active set, so the touch still counts this frame with
                            // up true, and the reset in the next update deactivates it.
                            touches[ourTouch].pressed = false;
                            touches[ourTouch].up = true;
                            break;
                    }
                }
            }
        } else {
            // Without multitouch the mouse is touch 0. Presses outside the screen keep the flags
            // cleared at the top of the update, and the slot is always active so it can become the
            // mouse.
            touches[0].position = new Vector2(_mousePosition.x, _mousePosition.y);

            if (!TouchOutOfBounds(touches[0].position)) {
                touches[0].down = Input.GetMouseButtonDown(0);
                touches[0].pressed = Input.GetMouseButton(0);
                touches[0].up = Input.GetMouseButtonUp(0);

                if (touches[0].down)
                    touches[0].downPosition = touches[0].position;
            }
            touches[0].active = true;
        }


        //update each virtual stick
        for (int i = 0; i < sticks.Count; i++) {
            VirtualStick stick = sticks[i];
            // Each stick first takes the normalized value of its Unity axes, so keyboard or
            // gamepad input drives it when no touch does; a claiming touch can then raise it in
            // ComputeStickAxes.
            float x = stick.xAxis == string.Empty ? 0f : Input.GetAxisRaw(stick.xAxis);
            float y = stick.yAxis == string.Empty ? 0f : Input.GetAxisRaw(stick.yAxis);
            stick.active = false;
            stick.curPosition = new Vector2(x, y).normalized;
        }

        for (int i = 0; i < touches.Length; i++) {
            if (touches[i].active && !touches[i].handled) {
                for (int j = 0; j < sticks.Count; j++) {
                    // A touch is claimed by where it began, not where it is now, so a finger
                    // dragged outside the stick keeps controlling it. A released touch inside the
                    // bounds is still marked handled and cannot become the mouse, and overlapping
                    // sticks can share one touch.
                    if (sticks[j].bounds.Contains(touches[i].downPosition)) {
                        touches[i].handled = true;
                        if (touches[i].pressed == true) {
                            Vector2 axes = ComputeStickAxes(sticks[j], touches[i]);
                            sticks[j].curPosition = axes;
                            sticks[j].active = true;

                            if (sticks[j].stationary == false) {
                                // A movable stick moves its center to where the claiming finger
                                // went down.
                                sticks[j].center = touches[i].downPosition;
                            }
                        }
                    }
                }
            }
        }

        //figure out which touch is the "mouse"
        activeTouch = -1;
        // The first active touch that no stick claimed becomes both the button source and the
        // position source.
        firstTouch = -1;
        for (int i = 0; i < touches.Length; i++) {
            if (touches[i].active && !touches[i].handled) {
                activeTouch = i;
                firstTouch = i;
                break;
            }
        }

        // MUISystem.CheckInput runs after the mouse touch is chosen and before the consumption
        // check below.
        if (MUISystem.instance != null) {
            MUISystem.instance.CheckInput();
        }

        // Consumption moves only activeTouch, so GetMouseButton and its variants read the next
        // unclaimed touch, or return false if none is left, while firstTouch and mousePosition
        // stay on the consumed touch.
        if (mouseConsumed && activeTouch > -1) {
            touches[activeTouch].handled = true;

            int start = activeTouch + 1;
            activeTouch = -1;
            for (int i = start; i < touches.Length; i++) {
                if (touches[i].active && !touches[i].handled) {
                    activeTouch = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The stored preference is squared and then multiplied by 30: the default 0.3 gives 0.09 × 30
    /// = 2.7, and a stored 1 gives 30. Until this is called, mouseSensitivity keeps its field value
    /// of 30.
    /// </summary>
    public static void SetSensitivity() {
        var val = PlayerPrefs.GetFloat("Mouse Sensitivity", defaultSensitivity);
        mouseSensitivity = val * val * 30;
    }

    private void Awake() {
    }

    /// <summary>
    /// A stationary stick maps the touch position across its bounds to -1..1: bounds x 100 and
    /// width 200 with a touch at x 250 give 2 × 150 / 200 − 1 = 0.5. A movable stick divides the
    /// drag from downPosition by size, so a size of 50 and a 75 pixel drag give 1.5, clamped to 1
    /// unless roundCorners is set.
    /// </summary>
    static Vector2 ComputeStickAxes(VirtualStick stick, TouchInfo touch) {
        Vector2 axes;

        if (stick.stationary) {
            float x = touch.position.x - stick.bounds.x;
            float y = touch.position.y - stick.bounds.y;

            x = (2 * x / (stick.bounds.width) - 1);
            y = (2 * y / (stick.bounds.height) - 1);

            x = Mathf.Clamp(x, -1, 1);
            y = Mathf.Clamp(y, -1, 1);

            axes = new Vector2(x, y);
        } else {
            float x = (touch.position.x - touch.downPosition.x) / stick.size.x;
            float y = (touch.position.y - touch.downPosition.y) / stick.size.y;

            if (stick.roundCorners == false) {
                x = Mathf.Clamp(x, -1, 1);
                y = Mathf.Clamp(y, -1, 1);
            }

            axes = new Vector2(x, y);
        }

        // An empty axis name zeroes that component, so a one-axis stick reports nothing on the
        // other axis.
        if (stick.xAxis == string.Empty) {
            axes.x = 0;
        }

        if (stick.yAxis == string.Empty) {
            axes.y = 0;
        }

        // Each component keeps whichever of the touch value and the axis value already in
        // curPosition has the larger magnitude, so touch input and keyboard or gamepad input never
        // cancel each other.
        if (Mathf.Abs(stick.curPosition.x) > Mathf.Abs(axes.x)) {
            axes.x = stick.curPosition.x;
        }

        if (Mathf.Abs(stick.curPosition.y) > Mathf.Abs(axes.y)) {
            axes.y = stick.curPosition.y;
        }

        // With roundCorners the vector is limited to length 1 instead of being clamped per axis:
        // (1.5, 0) becomes (1, 0) and (1, 1) becomes about (0.71, 0.71).
        if (axes.sqrMagnitude > 1.0f && stick.roundCorners == true) {
            axes.Normalize();
        }

        return axes;
    }

    static bool TouchOutOfBounds(Vector2 pos) {
        // Edges count as inside; only coordinates below 0 or above the screen size are out.
        if (pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height) {
            return true;
        }
        return false;
    }

    public static bool MouseOutOfBounds() {
        // Goes through mousePosition, so this triggers UpdateInput and tests the chosen touch
        // rather than Unity's pointer.
        if (mousePosition.x < 0 || mousePosition.y < 0 || mousePosition.x > Screen.width || mousePosition.y > Screen.height) {
            return true;
        }
        return false;
    }

    public static void SetShooterCam(bool set) {
        shooterCam = set;
    }

    public static void FreezeMousePosition(bool set) {
        freezeMousePos = set;
    }

    public static void SetCamTargetLocked(bool set) {
        camTargetLocked = set;
    }

    /// <summary>
    /// The flag is read only at the end of UpdateInput, after MUISystem.CheckInput, and the next
    /// update clears it, so it changes which touch is the mouse only when it is set before that
    /// point of an update.
    /// </summary>
    public static void ConsumeMouseButtons() {
        mouseConsumed = true;
    }

    /// <summary>
    /// Makes GetAxis and GetAxisRaw return 0 for "Mouse ScrollWheel" until the next frame's update
    /// clears the flag.
    /// </summary>
    public static void ConsumeMouseWheel() {
        wheelConsumed = true;
    }

    //sets mouse position to the center of the screen. This might be useful if
    //using shooter cam and re-enabling, so the we don't instantly jump the camera
    public static void CenterMouse() {
        // Only the virtual position changes, and it holds only while the cursor stays locked,
        // because an unlocked update copies Unity's pointer again.
        _mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    /// <summary>
    /// Prevent inputString from including this key for the rest of this frame
    /// Capital/lower case is handled automatically
    /// </summary>
    /// <param name="keyCode"></param>
    public static void ConsumeKey(KeyCode keyCode) {

        // KeyCode.A gives "A", and "a" is added as well; the case flip applies to any enum name
        // that starts with a letter.
        var enum_string = System.Convert.ToString(keyCode);
        if (!keysConsumed.Contains(enum_string))
            keysConsumed.Add(enum_string);

        if (char.IsLetter(enum_string[0])) {
            if (char.IsLower(enum_string[0]))
                enum_string = enum_string.ToUpper();
            else
                enum_string = enum_string.ToLower();


            if (!keysConsumed.Contains(enum_string))
                keysConsumed.Add(enum_string);

        }
    }

    /// <summary>
    /// Simulates a button down next time GetButtonDown is queried
    /// </summary>
    /// <param name="button"></param>
    public static void SendButtonDown(string button) {
        // Adding to both lists makes GetButtonDown true until the next UpdateInput clears the down
        // entry, and GetButton true until SendButtonUp or ClearButton.
        if (!overrideButtonsDown.Contains(button)) {
            overrideButtonsDown.Add(button);
        }

        if (!overrideButtonsPressed.Contains(button)) {
            overrideButtonsPressed.Add(button);
        }
    }

    /// <summary>
    /// Simulates a button up next time GetButtonUp is queried
    /// </summary>
    /// <param name="button"></param>
    public static void SendButtonUp(string button) {
        // Up entries are not deduplicated; Remove drops a single pressed entry, and SendButtonDown
        // only ever adds one.
        overrideButtonsUp.Add(button);
        overrideButtonsPressed.Remove(button);
    }

    /// <summary>
    /// Same as SendButtonDown but for keys instead of buttons
    /// </summary>
    /// <param name="key"></param>
    public static void SendKeyDown(KeyCode key) {
        if (!overrideKeysDown.Contains(key)) {
            overrideKeysDown.Add(key);
        }

        if (!overrideKeysPressed.Contains(key)) {
            overrideKeysPressed.Add(key);
        }
    }

    /// <summary>
    /// Same as SendButtonUp but for keys instead of buttons
    /// </summary>
    /// <param name="key"></param>
    public static void SendKeyUp(KeyCode key) {
        overrideKeysUp.Add(key);
        overrideKeysPressed.Remove(key);
        // Unlike SendButtonUp, this also drops any pending down entry.
        overrideKeysDown.Remove(key);
    }

    public static void ClearVirtualSticks() {
        sticks.Clear();
    }

    /// <summary>
    /// For a movable stick, bounds only decide which touches it claims, the center follows each
    /// claiming touch's down position, and size is the drag distance that gives full deflection.
    /// </summary>
    public static int AddVirtualStick(Rect bounds, Vector2 size, string xAxis, string yAxis, bool roundCorners) {
        VirtualStick stick = new VirtualStick();

        stick.bounds = bounds;
        stick.xAxis = xAxis;
        stick.yAxis = yAxis;
        stick.stationary = false;
        stick.size = size;
        stick.roundCorners = roundCorners;

        sticks.Add(stick);

        return sticks.Count - 1;
    }

    /// <summary>
    /// Creates a virtual stick that is set in the middle of the bounds - this keeps it from moving and
    /// makes it best for things like driving or puzzles
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="xAxis"></param>
    /// <param name="yAxis"></param>
    /// <param name="roundCorners"></param>
    /// <returns></returns>
    public static int AddVirtualStickStationary(Rect bounds, string xAxis, string yAxis, bool roundCorners) {
        VirtualStick stick = new VirtualStick();

        stick.bounds = bounds;
        stick.xAxis = xAxis;
        stick.yAxis = yAxis;
        stick.stationary = true;
        // Half of the bounds counts as full deflection from the centre, which matches the -1..1
        // mapping in ComputeStickAxes.
        stick.size = new Vector2(bounds.width / 2, bounds.height / 2);
        stick.center = new Vector2((bounds.x + bounds.width / 2), (bounds.y + bounds.height / 2));
        stick.roundCorners = roundCorners;

        sticks.Add(stick);

        return sticks.Count - 1;
    }

    internal static int VirtualStickCount() {
        return sticks.Count;
    }

    internal static VirtualStick GetVirtualStick(int i) {
        return sticks[i];
    }

    internal static VirtualStick GetVirtualStickForAxis(string axis) {
        for (int i = 0; i < sticks.Count; i++) {
            VirtualStick stick = sticks[i];
            // Returns the first stick that uses the name on either axis, or null when none does.
            if (stick.xAxis == axis || stick.yAxis == axis) {
                return stick;
            }
        }
        return null;
    }

    public static float GetAxis(string axisName) {
        UpdateInput();

        // Sticks take precedence over a Unity axis with the same name, and the first matching
        // stick wins, so the smoothed and raw queries both return the stick's value.
        if (wheelConsumed == true && axisName == "Mouse ScrollWheel") {
            return 0;
        }

        for (int i = 0; i < sticks.Count; i++) {
            if (axisName == sticks[i].xAxis) {
                return sticks[i].curPosition.x;
            } else if (axisName == sticks[i].yAxis) {
                return sticks[i].curPosition.y;
            }
        }

        return Input.GetAxis(axisName);
    }

    public static float GetAxisRaw(string axisName) {
        UpdateInput();

        if (wheelConsumed == true && axisName == "Mouse ScrollWheel") {
            return 0;
        }

        for (int i = 0; i < sticks.Count; i++) {
            if (axisName == sticks[i].xAxis) {
                return sticks[i].curPosition.x;
            } else if (axisName == sticks[i].yAxis) {
                return sticks[i].curPosition.y;
            }
        }

        return Input.GetAxisRaw(axisName);
    }

    public static bool GetButton(string buttonName) {
        // The button and key checks don't call UpdateInput, so they see the override lists as the
        // last update left them.
        if (overrideButtonsPressed.Contains(buttonName)) {
            return true;
        }
        return Input.GetButton(buttonName);
    }

    public static bool GetButtonDown(string buttonName) {
        if (overrideButtonsDown.Contains(buttonName)) {
            return true;
        }
        return Input.GetButtonDown(buttonName);
    }

    public static bool GetButtonUp(string buttonName) {
        if (overrideButtonsUp.Contains(buttonName)) {
            return true;
        }
        return Input.GetButtonUp(buttonName);
    }

    public static void ClearButton(string buttonName) {
        if (overrideButtonsPressed.Contains(buttonName)) {
            overrideButtonsPressed.Remove(buttonName);
        }
    }

    public static bool GetKey(KeyCode key) {
        if (overrideKeysPressed.Contains(key)) {
            return true;
        }
        return Input.GetKey(key);
    }

    public static bool GetKeyDown(KeyCode key) {
        if (overrideKeysDown.Contains(key)) {
            return true;
        }
        return Input.GetKeyDown(key);
    }

    public static bool GetKeyUp(KeyCode key) {
        if (overrideKeysUp.Contains(key)) {
            return true;
        }
        return Input.GetKeyUp(key);
    }

    public static bool GetMouseButton(int button) {
        UpdateInput();

        // Button 0 comes from the chosen mouse touch, so it honours sticks and consumption and
        // returns false when every touch is claimed; the other buttons go straight to Unity.
        if (button == 0) {
            if (activeTouch == -1) {
                return false;
            } else {
                return touches[activeTouch].pressed;
            }
        }
        return Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonDown(int button) {
        UpdateInput();

        if (button == 0) {
            if (activeTouch == -1) {
                return false;
            } else {
                return touches[activeTouch].down;
            }
        }
        return Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button) {
        UpdateInput();

        if (button == 0) {
            if (activeTouch == -1) {
                return false;
            } else {
                return touches[activeTouch].up;
            }
        }
        return Input.GetMouseButtonUp(button);
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static Vector2 GetTouchPos(int finger) {
        // An index at or past MAX_TOUCHES gives a neutral value; the touch getters don't call
        // UpdateInput themselves.
        if (finger >= touches.Length) {
            return Vector2.zero;
        }

        return touches[finger].position;
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// returns the screen position of the touch that started the current touch states (useful for draging things around)
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static Vector2 GetTouchDownPos(int finger) {
        if (finger >= touches.Length) {
            return Vector2.zero;
        }

        return touches[finger].downPosition;
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static Vector2 GetTouchDeltaPos(int finger) {
        if (finger >= touches.Length) {
            return Vector2.zero;
        }

        return touches[finger].deltaPosition;
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static bool GetTouchPressed(int finger) {
        if (finger >= touches.Length) {
            return false;
        }

        return touches[finger].pressed;
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static bool GetTouchDown(int finger) {
        if (finger >= touches.Length) {
            return false;
        }

        return touches[finger].down;
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static bool GetTouchUp(int finger) {
        if (finger >= touches.Length) {
            return true;
        }

        return touches[finger].up;
    }

    /// <summary>
    /// Finger is a number between 0 and MAX_TOUCHES
    /// returns true if the touch is taken over by a virtual stick or mouse consumed
    /// </summary>
    /// <param name="finger"></param>
    /// <returns></returns>
    public static bool GetTouchHandled(int finger) {
        if (finger >= touches.Length) {
            return false;
        }

        return touches[finger].handled;
    }

}
