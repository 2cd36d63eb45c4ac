/*
 * Turns the pointer events that the controller passes to DoEvent into a visual button mode and
 * forwards each event to whichever listener callbacks have been registered. SetButtonMode, SetOn
 * and SetDisabled all end in CheckButtonMode. It calls the overridable UpdateButtonMode only when
 * the effective mode or the toggle state differs from what was last applied, so subclasses redraw
 * once per change. The effective mode is Disabled whenever the disabled flag is set. Replace lets
 * other screens configure the button by key: the bare key installs a click callback, "_hold"
 * installs a press-and-hold callback, and "_set_disabled" and "_set_on" take bools.
 * GetButtonModeName joins the toggle state and mode into a style name.
 */
using System;
using UnityEngine;

/// <summary>
///   This is a simple button.  It has three states: 
///   - Normal shows when the mouse is not over the button.
///   - Hover shows when the mouse is over the button.
///   - Active shows when the user clicks the button.
///
/// REQUIRES Collider.
///
/// MUIButtons are controlled by their MUIButtonMode.  They may not have all
/// three buttons, you may create two state buttons or only show hover states.
/// </summary>
[ExecuteInEditMode]
public class MUIButton : MUIElement 
{
	/// <summary>
	/// This states to the MUIButton what modes are available to it.
	/// </summary>
	public enum MUIButtonMode
	{
		/// <summary>
		/// GetButtonModeName builds style names from these value names, such as "Hover" or
		/// "ToggledOnHover", so renaming a value changes the style names produced.
		/// </summary>
		Normal,
		Hover,
		Active,
		Disabled
	}

	public bool GTExternalButton = false;
	
	/// <summary>
	/// Internal value for whether the button is in a disabled state or not.  Don't call this directly unless you must.
	/// </summary>
	[SerializeField]
	protected bool isInDisabledState = false;
	
	/// <summary>
	/// Is the button toggled on or off?
	/// </summary>
	[SerializeField]
	private bool isToggledOn = false;
	
	/// <summary>
	/// Sets this button to be a toggle button.  If this is a toggle button, you can check if it is on or off.
	/// </summary>
	public bool isToggle = false;
	
	/// <summary>
	/// When the button is clicked (only applies to when the button is in Normal mode), this callback is invoked.
	/// </summary>
	private MUICallback clickCallback = null;
	/// <summary>
	/// When the button is clicked (only applies to when the button is in Disabled mode), this callback is invoked.
	/// </summary>
	private MUICallback disabledClickCallback = null;
	
	/// <summary>
	/// When the button is dragged, this callback is invoked when the drag begins.
	/// </summary>
	private MUIDragBeginCallback dragBeginCallback = null;
	/// <summary>
	/// When the button is dragged, this is invoked when the drag ends.
	/// </summary>
	private MUIDragEndCallback dragEndCallback = null;
	
	/// <summary>
	///   A press and hold event has triggered. 
	///   This callback will be called when the hold period expires (user does not have
	///   to deselect the hold).
	/// </summary>
	private MUICallback pressAndHoldCallback = null;
	
	/// <summary>
	/// A callback for mouse over events.
	/// </summary>
	private MUIMouseOverCallback mouseOverCallback = null;
	
	/// <summary>
	/// A callback for the mouse leaving the button.
	/// </summary>
	private MUIMouseLeaveCallback mouseLeaveCallback = null;
	
	/// <summary>
	/// A callback for mouse down events.
	/// </summary>
	private MUIMouseDownCallback mouseDownCallback = null;
	
	/// <summary>
	/// A callback for mouse up events.
	/// </summary>
	private MUIMouseUpCallback mouseUpCallback = null;
	
	/// <summary>
	/// A callback for double click events.
	/// </summary>
	private MUICallback doubleClickCallback = null;
	
	/// <summary>
	/// A callback for holding the mouse down.
	/// </summary>
	private MUIMouseHoldCallback mouseHoldCallback = null;
	
	/// <summary>
	/// The style name to use from the stylesheet for this button.  It will read styles like "NameHover".
	/// </summary>
	public string buttonStyleName = string.Empty;
	
	/// <summary>
	/// Whether a button mode has been applied yet.
	/// </summary>
	private bool modeIsSet = false;
	
	/// <summary>
	/// The button mode in which the button was last in.  Used for checking when the mode changes.
	/// </summary>
	private MUIButton.MUIButtonMode lastButtonMode;
	
	/// <summary>
	/// Was this toggled on before?
	/// </summary>
	private bool lastToggledOn = false;
	
	/// <summary>
	/// This is a specialized class for holding the callback and data used for replacements.
	/// </summary>
	public class ButtonReplacementData
	{
		/// <summary>
		/// When Replace receives this, a null callback disables the button instead of installing
		/// anything.
		/// </summary>
		public MUICallback callback;
		public object callbackData;
		
		public ButtonReplacementData(MUICallback callbackIn, object callbackDataIn)
		{
			callback = callbackIn;
			callbackData = callbackDataIn;
		}
	}
	
	/// <summary>
	/// The state of the button mode.  Outward states can be different (Normal then Hover then Normal)
	/// but the internal state (Normal) is still present.  This is used to check if we
	/// are in a certain state (showing the hover state, for example, when appropriate).
	/// </summary>
	private MUIButton.MUIButtonMode buttonMode = MUIButton.MUIButtonMode.Normal;
	
	/// <summary>
	/// Sets the button to its initial Normal mode.
	/// </summary>
	public virtual void Awake() 
	{
		// modeIsSet is still false here, so CheckButtonMode always runs UpdateButtonMode once and
		// subclasses draw their first look.
		SetButtonMode(MUIButton.MUIButtonMode.Normal);
	}
	
	/// <summary>
	/// This will make the button act like the user just pressed it. 
	/// </summary>
	public void SimulateClick()
	{
		// Only the click callback runs: the toggle state is not flipped and the disabled state is
		// not checked, unlike the Click event in DoEvent.
		if (this.clickCallback != null)
		{
			this.clickCallback(this);
		}
	}
	
	/// <summary>
	/// This is the standard pipeline for events, called by the MUIController when it is time to process module events.
	/// </summary>
	/// <param name="ev">
	/// A <see cref="MUIEvent"/>
	/// </param>
	public override bool DoEvent(MUIEvent ev)
	{
		if (this.isInDisabledState == false) 
		{
			switch(ev) 
			{	
				case MUIEvent.MouseDown:  
					// Pressing shows Active until MouseUp or MouseLeave sets another mode.
					this.SetButtonMode(MUIButton.MUIButtonMode.Active);
					if (this.mouseDownCallback != null)
					{
						this.mouseDownCallback(this);
					}
					// The hold callback fires once, at the moment of the press, right after the
					// mouse down callback.
					if (this.mouseHoldCallback != null)
					{
						this.mouseHoldCallback(this);
					}

					break;
				case MUIEvent.MouseUp:
					// On Android and iPhone the pointer does not remain over the button after a
					// touch ends, so the button goes back to Normal; on other platforms it shows
					// Hover because the pointer is still over it.
					if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
					{
						this.SetButtonMode(MUIButton.MUIButtonMode.Normal);
					}
					else
					{
						this.SetButtonMode(MUIButton.MUIButtonMode.Hover);
					}
					
					if (this.mouseUpCallback != null)
					{
						this.mouseUpCallback(this);
					}
					
					break;
				case MUIEvent.MouseOver:
					this.SetButtonMode(MUIButton.MUIButtonMode.Hover);
					if (this.mouseOverCallback != null)
					{
						this.mouseOverCallback(this);
					}
					
					break;
				case MUIEvent.MouseLeave:
					this.SetButtonMode(MUIButton.MUIButtonMode.Normal);
					if (this.mouseLeaveCallback != null)
					{
						this.mouseLeaveCallback(this);
					}
					
					// Leaving also fires the mouse up callback, so a listener tracking a press
					// sees it end even when the release happens outside the button.
					if (this.mouseUpCallback != null)
					{
						this.mouseUpCallback(this);
					}
					break;
				case MUIEvent.Click:
					// The toggle flips before the click callback runs, so a callback reading GetOn
					// sees the new state.
					if (isToggle == true)
					{
						SetOn(!this.isToggledOn);
					}
					if (this.clickCallback != null)
					{
						this.clickCallback(this);
					}
					break;
				
				case MUIEvent.DragBegin:
					if (this.dragBeginCallback != null)
					{
						this.dragBeginCallback(this);
					}
					break;
				
				case MUIEvent.DragEnd:
					if (this.dragEndCallback != null)
					{
						this.dragEndCallback(this);
					}
					break;
				
				case MUIEvent.PressAndHold:
					if (this.pressAndHoldCallback != null)
					{
						this.pressAndHoldCallback(this);
					}
					break;
					
				case MUIEvent.DoubleClick:
					if (this.doubleClickCallback != null)
					{
						this.doubleClickCallback(this);
						// A handled double click returns true without reaching base.DoEvent; with
						// no double click callback, the event falls through to the base class like
						// every other event.
						return true;
					}
					break;
				
			}
		}
		else
		{
			// While disabled, only hover and leave are tracked and clicks go to the disabled click
			// callback. The mode is written directly rather than through SetButtonMode, so nothing
			// redraws. GetButtonMode still reports Disabled, and the remembered Normal or Hover
			// shows once the button is enabled again.
			switch(ev) 
			{
				case MUIEvent.MouseOver:
					this.buttonMode = MUIButton.MUIButtonMode.Hover;
					break;
				case MUIEvent.MouseLeave:
					this.buttonMode = MUIButton.MUIButtonMode.Normal;
					break;
				case MUIEvent.Click:
					if (this.disabledClickCallback != null)
					{
						this.disabledClickCallback(this);
					}
					break;
			}
		}
		
		// Every event reaches the base element here, except a double click that has a callback.
		return base.DoEvent(ev);
	}
	
	/// <summary>
	/// Hook into this function for changing button modes.
	/// </summary>
	public virtual void SetButtonMode(MUIButton.MUIButtonMode mode)
	{
		// The raw mode is stored even while disabled; GetButtonMode applies the disabled override
		// when it is read.
		this.buttonMode = mode;
		this.CheckButtonMode();
	}
	
	/// <summary>
	/// Return the actual mode which takes special cases into account (such as disabled mode overriding the button mode).
	/// </summary>
	/// <returns>
	/// A <see cref="MUIButtonMode"/>
	/// </returns>
	public virtual MUIButton.MUIButtonMode GetButtonMode()
	{
		// Disabled always wins over the stored mode, which is why CheckButtonMode notices an
		// enable or disable as a mode change.
		if (this.isInDisabledState == true)
		{
			return MUIButton.MUIButtonMode.Disabled;
		}
		else
		{
			return this.buttonMode;
		}
	}
	
	/// <summary>
	/// Get a text string of what the button mode is.  Useful for accessing the StyleSheet styles.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	protected String GetButtonModeName()
	{
		// For example, a toggled-on button under the pointer gives "ToggledOnHover", and a
		// disabled toggled-off button gives "Disabled".
		if (isToggledOn == true)
		{
			return "ToggledOn" + GetButtonMode().ToString();
		}
		else
		{
			return GetButtonMode().ToString();
		}
	}
	
	/// <summary>
	/// Check if the button mode has changed, and apply the mode if it has
	/// changed.
	/// </summary>
	private void CheckButtonMode()
	{
		// Don't update on every frame if the mode hasn't changed.
		if (Application.isPlaying && this.GetButtonMode() == this.lastButtonMode && this.lastToggledOn == this.isToggledOn && modeIsSet == true)
		{
			return;
		}
		else
		{
			// In edit mode (Application.isPlaying false) the early return never applies, so every
			// call reaches UpdateButtonMode. In play mode a repeat of the same mode and toggle
			// state is skipped.
			this.lastButtonMode = this.GetButtonMode();
			this.lastToggledOn = this.isToggledOn;
			this.modeIsSet = true;
			this.UpdateButtonMode();
		}
	}
				
	/// <summary>
	/// This is the internal function when the button mode changes.
	/// </summary>
	protected virtual void UpdateButtonMode()
	{
		
	}
	
	/// <summary>
	/// Sets the main click callback for this button.
	/// </summary>
	public void SetClickCallback(MUICallback callback)
	{
		this.clickCallback = callback;
	}
	
	/// <summary>
	/// This callback is only invoked by a Click event that arrives while the button is disabled.
	/// </summary>
	public void SetDisabledClickCallback(MUICallback callback)
	{
		this.disabledClickCallback = callback;
	}
	
	/// <summary>
	/// Sets the callback for whenever the user double clicks on this button.  The double click callback event can propegate up.
	/// </summary>
	/// <param name="callback">
	/// A <see cref="MUICallback"/>
	/// </param>
	public void SetDoubleClickCallback(MUICallback callback)
	{
		// Setting this makes DoEvent stop a double click at this button; leaving it null lets the
		// event continue to the base element.
		this.doubleClickCallback = callback;
	}
	
	/// <summary>
	/// Sets the drag begin callback of this button.
	/// </summary>
	public void SetDragBeginCallback(MUIDragBeginCallback callback)
	{
		this.dragBeginCallback = callback;
	}
	
	/// <summary>
	/// Sets the drag end callback of this button.
	/// </summary>
	public void SetDragEndCallback(MUIDragEndCallback callback)
	{
		this.dragEndCallback = callback;
	}
	
	/// <summary>
	/// Set a press and hold callback for this button (the button can be held down).
	/// </summary>
	public void SetPressAndHoldCallback(MUICallback callback)
	{
		this.pressAndHoldCallback = callback;
	}
	
	/// <summary>
	/// Set the mouse over callback for this button.
	/// </summary>
	public void SetMouseOverCallback(MUIMouseOverCallback callback)
	{
		this.mouseOverCallback = callback;
	}
	
	/// <summary>
	/// Sets the mouse leave callback for this button (the mouse left the button).
	/// </summary>
	public void SetMouseLeaveCallback(MUIMouseLeaveCallback callback)
	{
		this.mouseLeaveCallback = callback;
	}
	
	/// <summary>
	/// Sets the mouse hold callback for this button.
	/// </summary>
	public void SetMouseHoldCallback(MUIMouseHoldCallback callback)
	{
		this.mouseHoldCallback = callback;
	}
	
	/// <summary>
	/// The callback for when the mouse goes down over a button.
	/// </summary>
	public void SetMouseDownCallback(MUIMouseDownCallback callback)
	{
		this.mouseDownCallback = callback;
	}
	
	/// <summary>
	/// The callback for when the mouse goes up over a button.
	/// </summary>
	public void SetMouseUpCallback(MUIMouseUpCallback callback)
	{
		this.mouseUpCallback = callback;
	}
	
	/// <summary>
	/// A special command that will do different things based on the key in.  This is the standard pipeline for receiving send commands from modules.
	/// </summary>
	/// <param name="keyIn">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="replacement">
	/// A <see cref="System.Object"/>
	/// </param>
	public override void Replace(string keyIn, object replacement)
	{
		// A null replacement is ignored entirely, including the base class handling.
		if (replacement == null)
		{
			return;
		}
		
		// The base class sees every key first, before any button-specific handling below.
		base.Replace(keyIn, replacement);
		
		// Keys are built from replacementKey: for example, a key of "play" gives "play_hold",
		// "play_set_disabled" and "play_set_on".
		String holdReplaceKey = this.replacementKey + "_hold";
		String setDisabledKey = this.replacementKey + "_set_disabled";
		String setOnKey = this.replacementKey + "_set_on";
		// An exact type comparison, so the two bool keys act only when the boxed value is a bool;
		// any other value under those keys is ignored.
		bool isBoolReplacement = (replacement.GetType() == typeof(bool));
	
		if (isBoolReplacement == true && string.Equals(setDisabledKey, keyIn) == true)
		{	
			this.SetDisabled((bool)replacement);
		}
		else if (isBoolReplacement == true && string.Equals(setOnKey, keyIn) == true)
		{	
			this.SetOn((bool)replacement);
		}
		else if (string.Equals(holdReplaceKey, keyIn) == true)
		{	
			// The cast throws InvalidCastException if the value under this key is not a
			// ButtonReplacementData.
			ButtonReplacementData data = (ButtonReplacementData)replacement;
			
			// A null callback disables the button and leaves the earlier press-and-hold callback
			// and custom data in place. A non-null callback enables the button and installs both.
			this.SetDisabled(data.callback == null);
			if (data.callback != null)
			{
				this.SetPressAndHoldCallback(data.callback);
				this.SetCustomData(data.callbackData);
			}
		}
		else if (string.Equals(this.replacementKey, keyIn) == true)
		{
			// The same cast rule applies as for the hold key, but here the callback becomes the
			// click callback.
			ButtonReplacementData data = (ButtonReplacementData)replacement;
			
			this.SetDisabled(data.callback == null);
			if (data.callback != null)
			{
				this.SetClickCallback(data.callback);
				this.SetCustomData(data.callbackData);
			}
		}
	}
	
	/// <summary>
	///   Sets the toggle state of the button. No events are generated (user
	///   code must determine when to call this function).
	///     
	///   <para>*value* -    The new toggle state for the button.</para> 
	/// </summary>
	public void SetOn(bool value)
	{
		// This works even when isToggle is false. CheckButtonMode redraws only if the toggle state
		// actually changed since the last applied mode.
		this.isToggledOn = value;
		this.CheckButtonMode();
	}
	
	/// <summary>
	///   Returns the toggle state of the button.
	/// </summary>
	public bool GetOn()
	{
		return this.isToggledOn;
	}
	
	/// <summary>
	///   Returns the toggle state of the button.
	/// </summary>
	public bool IsToggled()
	{
		return this.isToggledOn;
	}
	
	/// <summary>
	///   Sets the state of the button between disabled (inactive) and enabled
	///   (the default).
	///     
	///   <para>*value* -    The new disabled state for the button, including FALSE
	///              to disable the disabled state.</para>
	/// </summary>
	public void SetDisabled(bool value)
	{
		// Setting the same value again does nothing, so it causes no redraw.
		if (value != this.isInDisabledState)
		{
			this.isInDisabledState = value;
			this.CheckButtonMode();
		}
	}
	
	/// <summary>
	///   Returns the disabled state of the button.
	/// </summary>
	public bool GetDisabled()
	{
		return this.isInDisabledState;
	}
}
