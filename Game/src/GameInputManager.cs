/*
 * Turns the raw state of touch 0 into a per-frame set of GameInputFlags. DoUpdate must run once
 * per frame and rebuilds the flags from scratch, and IsInput and GetInput then read them. A touch
 * gives Tap_Down on its first frame, Tap_Hold while held and Tap_Release on the frame it ends. A
 * touch that has moved more than 0.05 from its start also gives one swipe direction, and
 * ConsumeInput suppresses hold and release until the touch ends.
 */
using UnityEngine;

public class GameInputManager : MonoBehaviour
{
    private GameInputFlags gameInputFlags;
    private bool activeTouch;
    private bool consumedInput;
    Vector2 startPos = UnityEngine.Vector2.zero;
    Vector2 lastTouchPosition = UnityEngine.Vector2.zero;
    
    public static GameInputManager instance { get { return Singleton<GameInputManager>.instance; } }

    /// <summary>
    /// Only the flags are cleared; the active touch, start position and consumed state remain.
    /// </summary>
    public void Reset()
    {
        this.gameInputFlags = GameInputFlags.None;
    }
    
    public void DoUpdate()
    {
        this.UpdateTouches();
    }
    
    public void ConsumeInput()
    {
        this.consumedInput = true;
    }
    
    /// <summary>
    /// Passing None asks whether there was no input at all. Any other value, including a
    /// combination of flags, matches when it shares at least one bit with the current flags.
    /// </summary>
    public bool IsInput(GameInputFlags flag)
    {
        if (flag == GameInputFlags.None && this.gameInputFlags == GameInputFlags.None)
        {
            return true;
        }
        return (((this.gameInputFlags & flag) != GameInputFlags.None) ? true : false);
    }
    
    public GameInputFlags GetInput()
    {
        return this.gameInputFlags;
    }
    
    private void UpdateTouches()
    {
        this.gameInputFlags = GameInputFlags.None;
        var prevTouch = this.activeTouch;
        var touchDown = InputEx.GetTouchDown(0);
        var touchPressed = InputEx.GetTouchPressed(0);
        // A touch is active if it began this frame while none was active, or is still pressed
        // while active, and no other handler has taken it. A handled touch falls through to the
        // release branch.
        if (((touchDown && !this.activeTouch) || (touchPressed && this.activeTouch)) && !InputEx.GetTouchHandled(0))
        {
            this.lastTouchPosition = InputEx.GetTouchPos(0);
            if (!this.activeTouch)
            {
                this.startPos = InputEx.GetTouchPos(0);
                this.lastTouchPosition = this.startPos;
                this.activeTouch = true;
                this.gameInputFlags |= GameInputFlags.Tap_Down;
            }
        }
        else
        {
            this.activeTouch = false;
            if (prevTouch)
            {
                if (!this.consumedInput)
                {
                    this.gameInputFlags |= GameInputFlags.Tap_Release;
                }
                // On the release frame of a consumed touch, the consumed state is cleared and the
                // method returns early, so that frame gets no swipe flag.
                if (this.consumedInput)
                {
                    this.consumedInput = false;
                    return;
                }
            }
        }
        // While a touch is consumed, Tap_Hold is withheld, but swipe flags are still set on each
        // held frame.
        if (this.activeTouch && !this.consumedInput)
        {
            this.gameInputFlags |= GameInputFlags.Tap_Hold;
        }
        var swipeDist = (this.lastTouchPosition - this.startPos).magnitude;
        // Swipes are also checked on the release frame, using the last active position. For
        // example, start (0,0) and last (0.03,-0.08) give a length of about 0.085, |dy| is greater
        // than |dx| and dy is negative, so Swipe_Down is set.
        if (((prevTouch || this.activeTouch) && swipeDist > 0.05f))
        {
            var absVertical = Mathf.Abs(this.lastTouchPosition.y - this.startPos.y);
            var absHorizontal = Mathf.Abs(this.lastTouchPosition.x - this.startPos.x);
            var signVertical = Mathf.Sign((float)(this.lastTouchPosition.y - this.startPos.y));
            var signHorizontal = Mathf.Sign((float)(this.lastTouchPosition.x - this.startPos.x));
            // When the two axes are equal, the horizontal branch is taken.
            if (absVertical > absHorizontal)
            {
                if (signVertical > 0.0f)
                {
                    this.gameInputFlags |= GameInputFlags.Swipe_Up;
                }
                else
                {
					this.gameInputFlags |= GameInputFlags.Swipe_Down;
                }
            }
            else
            {
                if (signHorizontal < 0.0f)
                {
                    this.gameInputFlags |= GameInputFlags.Swipe_Left;
                }
                else
                {
					this.gameInputFlags |= GameInputFlags.Swipe_Right;
                }
            }
        }
    }
}
