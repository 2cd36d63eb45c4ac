/*
 * Edits a line of text through the platform touch-screen keyboard, with only one field focused at
 * a time through shared static state. Focus opens the keyboard, Update polls it each frame, and
 * Defocus copies its text back through SetText. Every change passes through UpdateText, which
 * shows the value on the attached BitmapTextRenderer behind the prefix, masked when secure. The
 * parse methods filter each edit through MatchPattern before they move the cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(BitmapTextRenderer))]
[RequireComponent(typeof(MUITextBounds))]
public class MUITextField : MUIElement
{
	public delegate void SucessfulPatternMatchCallback();

	public int maxLength = 20;
	public string pattern = "^$|^[a-zA-Z]+[a-zA-Z0-9\\-\\ ]*";
	public string emailPattern = "^$|^[a-zA-Z]+[a-zA-Z0-9\\-\\_\\ \\@\\.]*";

	public MUIButton okButton;
	public bool defocusOnEnter;
	public string prefix;
	public MUITextField nextFieldForTab;
	public MUITextField previousFieldForTab;

	internal TouchScreenKeyboardType keyboardType;
	public bool autocorrection;
	public bool multiline;
	public bool secure;
	public bool alert;
	public bool emailField;

	private BitmapTextRenderer textfield;
	private string text = string.Empty;
	/// <summary>
	/// Frame of the last Enter or Tab handled by any field. It is shared so that a field just
	/// focused by that key does not act on the same press again.
	/// </summary>
	private static int tabFrame = -1;
	public string placeholder = string.Empty;

	private static TouchScreenKeyboard touchScreenKeyboard;
	private static MUITextField keyboardFocus;

	private MUICallback focusCallback;
	private MUICallback defocusCallback;
	
	/// <summary>
	/// Maps between an index into text and the renderer's cursor, which also counts the prefix.
	/// With prefix "&gt; ", a renderer cursor of 5 reads as 3, and reads below 0 are clamped to 0.
	/// </summary>
	private int cursorIndex
	{
		get
		{
			if (textfield != null)
			{
				return Math.Max(textfield.cursorIndex - (prefix!=null?prefix.Length:0), 0);
			}
			return 0;
		}
		set
		{
			if (textfield != null)
			{
				textfield.cursorIndex = value + (prefix!=null?prefix.Length:0);
			}
		}
	}

	private void Awake()
	{
		if (textfield == null)
		{
			textfield = GetComponent<BitmapTextRenderer>();
			if (textfield == null)
			{
				GeneratedPlugin.DebugLogError("No BitmapTextRenderer for MUITextField.");
			}
		}

		if (!Application.isPlaying)
		{
			return;
		}
		
		text = textfield.text;
		textfield.cursorEnabled = false;
		UpdateText(text);
		cursorIndex = text.Length;
	}

	public override void Start()
	{
	}

	public void SetText(string s)
	{
		UpdateText(s);
		cursorIndex = s.Length;
	}

	public string GetText()
	{
		return text;
	}
	
	private void OnEnable()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		useGUILayout = false;
		ActivateCursor(keyboardFocus == this);
		UpdateText(text);
	}

	private void OnDisable()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		ActivateCursor(false);
		UpdateText(text);
		Defocus();
	}

	public override bool DoEvent(MUIEvent ev)
	{
		if (!Application.isPlaying)
		{
			return false;
		}

		switch (ev)
		{
			case MUIEvent.Click:
				{
					if (enabled)
					{
						Focus();
					}
				}
				break;
		}

		return base.DoEvent(ev);
	}

	private void Update()
	{
		if(textfield == null || !Application.isPlaying)
		{
			return;
		}

		if(keyboardFocus == this)
		{
			if(!touchScreenKeyboard.active
				|| touchScreenKeyboard.done)
			{
				Defocus();
			}
		}
	}

	/// <summary>
	/// Applies characters in order. Backspace deletes the character before the cursor, Enter or
	/// return fires okButton and moves focus on at most once per frame, and anything else is
	/// inserted at the cursor. The cursor moves only when MatchPattern stores the edit unchanged.
	/// </summary>
	private void ParseInputString(string inputString)
	{
		for (int i = 0; i < inputString.Length; i++)
		{
			char c = inputString[i];

			if (c == '\b')
			{
				if (cursorIndex > 0)
				{
					string newText = text.Remove(cursorIndex - 1, 1);

					MatchPattern(newText, DecreaseCursorIndex);

					ActivateCursor(true);
				}
			}
			else
			{
				if ((c == '\n') || (c == '\r'))
				{
					if(tabFrame < Time.frameCount)
					{
						if(okButton != null)
						{
							okButton.DoEvent(MUIEvent.Click);
						}
						if(nextFieldForTab != null)
						{
							nextFieldForTab.Focus();
						}
						else if(defocusOnEnter)
						{
							Defocus();
						}
						tabFrame = Time.frameCount;
						continue;
					}
				}

				string newText = text.Insert(cursorIndex, c.ToString());

				MatchPattern(newText, IncreaseCursorIndex);
			}
		}
	}

	/// <summary>
	/// Moves the cursor once, waits a quarter second, then repeats every 0.05 seconds while the key
	/// stays held. A new press or release of the key ends the loop.
	/// </summary>
	private IEnumerator ChangeCursorIndexWithRepeat(SucessfulPatternMatchCallback changeCursor, KeyCode key)
	{
		changeCursor();
		yield return new WaitForSeconds(0.25f);
		while (InputEx.GetKey(key) && (!InputEx.GetKeyDown(key) && !InputEx.GetKeyUp(key)))
		{
			changeCursor();
			yield return new WaitForSeconds(0.05f);
		}
	}

	private void ParseCursorMovement()
	{
		if (InputEx.GetKeyDown(KeyCode.LeftArrow))
		{
			StopCoroutine("ChangeCursorIndexWithRepeat");
			StartCoroutine(ChangeCursorIndexWithRepeat(DecreaseCursorIndex, KeyCode.LeftArrow));
		}
		if (InputEx.GetKeyDown(KeyCode.RightArrow))
		{
			StopCoroutine("ChangeCursorIndexWithRepeat");
			StartCoroutine(ChangeCursorIndexWithRepeat(IncreaseCursorIndex, KeyCode.RightArrow));
		}

		if (InputEx.GetKeyDown(KeyCode.UpArrow) || InputEx.GetKeyDown(KeyCode.Home) || InputEx.GetKeyDown(KeyCode.PageUp))
		{
			cursorIndex = 0;
			ActivateCursor(true);
		}
		if (InputEx.GetKeyDown(KeyCode.DownArrow) || InputEx.GetKeyDown(KeyCode.End) || InputEx.GetKeyDown(KeyCode.PageDown))
		{
			cursorIndex = text.Length;
			ActivateCursor(true);
		}
	}

	private void ParseOtherKeys()
	{
		if (InputEx.GetKeyDown(KeyCode.Delete) && text.Length > 0 && cursorIndex < text.Length)
		{
			string newText = text.Remove(cursorIndex, 1);

			MatchPattern(newText, null);

			ActivateCursor(true);
		}

		// Shift+Tab goes to previousFieldForTab and Tab to nextFieldForTab. At the end of the
		// chain, focus wraps to the far end in the other direction.
		if(InputEx.GetKeyDown(KeyCode.Tab) && tabFrame < Time.frameCount)
		{
			if(InputEx.GetKey(KeyCode.LeftShift) || InputEx.GetKey(KeyCode.RightShift))
			{
				if(previousFieldForTab != null)
				{
					previousFieldForTab.Focus();
				}
				else
				{
					TabPastEnd(field => field.nextFieldForTab);
				}
			}
			else
			{
				if (nextFieldForTab != null)
				{
					nextFieldForTab.Focus();
				}
				else
				{
					TabPastEnd(field => field.previousFieldForTab);
				}
			}
			tabFrame = Time.frameCount;
		}
	}

	private delegate MUITextField NextTextFieldGenerator(MUITextField field);

	/// <summary>
	/// Walks generator from this field until it returns null or an already seen field, then focuses
	/// the last one reached. With A, B and C linked forward, Tab on C walks back through B to A.
	/// The set ends the walk on a cyclic chain, and nothing happens if the first step is null.
	/// </summary>
	private void TabPastEnd(NextTextFieldGenerator generator)
	{
		HashSet<MUITextField> loopCheck = new HashSet<MUITextField>();
		MUITextField iter = generator.Invoke(this);
		loopCheck.Add(this);
		loopCheck.Add(iter);

		if(iter != null)
		{
			while(true)
			{
				MUITextField current = generator.Invoke(iter);
				if(current == null || loopCheck.Contains(current))
				{
					break;
				}
				iter = current;
				loopCheck.Add(iter);
			}
			iter.Focus();
		}
	}

	private void MatchPattern(string newText, SucessfulPatternMatchCallback SuccessCallback)
	{
		string regexPattern = emailField ? emailPattern : pattern;
		// An empty pattern skips filtering and applies only the length limit, where a maxLength of
		// zero means no limit.
		if (regexPattern == string.Empty)
		{
			if (maxLength == 0 || newText.Length <= maxLength)
			{
				UpdateText(newText);
				if (SuccessCallback != null)
				{
					SuccessCallback();
				}
			}
		}
		else
		{
			int length = newText.Length;
			// Text is rebuilt by joining the matches. With the default pattern, anchored at the
			// start, only the leading valid run survives: inserting '!' after "ab" in "abcd" gives
			// "ab!cd", which is stored as "ab". Since the length changed, the callback is skipped
			// and the cursor stays where it was.
			MatchCollection result = Regex.Matches(newText, regexPattern);
			newText = string.Empty;
			for (int i = 0; i < result.Count; i++)
			{
				newText += result[i].Groups[0].Value;
			}
			// A result over the limit is dropped entirely, leaving the old text, so at the default
			// of 20 typing a 21st character changes nothing.
			if (maxLength == 0 || newText.Length <= maxLength)
			{
				UpdateText(newText);

				if (length == newText.Length && SuccessCallback != null)
				{
					SuccessCallback();
				}
			}
		}
	}

	/// <summary>
	/// Keeps the raw value in text, with null becoming empty. The renderer gets the prefix plus
	/// either that value or one asterisk per character when secure.
	/// </summary>
	private void UpdateText(string s)
	{
		text = s;
		if (text == null)
		{
			text = string.Empty;
		}

		if (secure)
		{
			s = new string('*', text.Length);
		}
		if (prefix != null)
		{
			s = prefix + s;
		}

		if (textfield != null)
		{
			textfield.text = s;
		}
	}

	private void DecreaseCursorIndex()
	{
		if (cursorIndex > 0)
		{
			cursorIndex--;
		}
		ActivateCursor(true);
	}

	private void IncreaseCursorIndex()
	{
		if (cursorIndex < text.Length)
		{
			cursorIndex++;
		}
		ActivateCursor(true);
	}

	private void ActivateCursor(bool on)
	{
	}

	public static MUITextField GetKeyboardFocus()
	{
		return keyboardFocus;
	}

	/// <summary>
	/// If the current owner's keyboard is still open, its Defocus keeps it focused and this call
	/// does nothing. Otherwise this field takes focus and opens the keyboard preloaded with its
	/// text and settings.
	/// </summary>
	public void Focus()
	{
		if(keyboardFocus != null)
			keyboardFocus.Defocus();
		if(keyboardFocus == null)
		{
			keyboardFocus = this;
			touchScreenKeyboard = TouchScreenKeyboard.Open (text, keyboardType, autocorrection, multiline, secure, alert, placeholder);
			if(focusCallback != null)
				focusCallback(this);
		}
	}

	/// <summary>
	/// Does nothing unless this field owns focus and its keyboard has closed or finished. A
	/// cancelled keyboard's text is discarded; otherwise SetText stores it and puts the cursor at
	/// the end.
	/// </summary>
	public void Defocus()
	{
		if(keyboardFocus != this)
			return;
		if(!touchScreenKeyboard.active || touchScreenKeyboard.done)
		{
			if(!touchScreenKeyboard.wasCanceled)
			{
				// set this first because UpdateText checks password and handles it for you
				SetText(touchScreenKeyboard.text);
			}
			keyboardFocus = null;
			touchScreenKeyboard = null;
			if(gameObject != null && defocusCallback != null)
				defocusCallback (this);
		}
	}

	public void SetFocusCallback(MUICallback callback)
	{
		focusCallback = callback;
	}

	public void SetDefocusCallback(MUICallback callback)
	{
		defocusCallback = callback;
	}
	
	/// <summary>
	/// After the base handles the toggle key, a value under this field's own key sets the text. A
	/// ManagedEntryRef is localized, other objects go through ToString, and null logs an error and
	/// leaves the text empty.
	/// </summary>
	public override void Replace(string keyIn, object replacement)
	{
		base.Replace(keyIn, replacement);

		if(string.Equals(replacementKey, keyIn))
		{
			string stringReplacement = string.Empty;
			if (replacement == null)
			{
				GeneratedPlugin.DebugLogError("BitmapTextRenderer replacement is null.");
			}
			else if (replacement.GetType() == typeof(ManagedEntryRef))
			{
				ManagedEntryRef replaceWith = (ManagedEntryRef)replacement;
				stringReplacement = Util.GetLocalizedString(replaceWith);
			}
			else if (replacement.GetType() == typeof(Color))
			{
				textfield.SetColor((Color)replacement);
				return;
			}
			else
			{
				stringReplacement = replacement.ToString();
			}

			SetText(stringReplacement);
			textfield.SetText(textfield.text);
		}
	}
}
