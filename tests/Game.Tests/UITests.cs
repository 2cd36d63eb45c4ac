/*
 * Checks screen navigation, the back button and dialogs, plus two UI components built in code. The
 * navigation tests move between screens with GUIManager, clicks and Escape presses, then read
 * which screens are active. BitmapTextTests builds a label's mesh from tagged text at four
 * vertices per visible glyph. ListTests drags a hand-built list and places new rows after the list
 * is moved and rescaled.
 */
using UnityEngine;
using Xunit;

public class UITests
{
	[Fact]
	public void PlayOnTheCharacterScreenAsksBeforeStarting()
	{
		TestData.Boot();
		GUICharacterScreen character = GUICharacterScreen.instance;
		Assert.True(character.gameObject.activeSelf);

		// A click at a point off the play button opens no dialog, while the play button asks
		// first.
		TestData.Click(new Vector3(Screen.width - 10, 10, 0));
		Assert.False(DialogManager.instance.IsDialogActive());
		TestData.Click(character.button_play);
		Assert.True(DialogManager.instance.IsDialogActive());
	}

	[Fact]
	public void BackButtonReturnsToThePreviousScreenUnlessTheScreenKeepsIt()
	{
		TestData.Boot();
		GUICharacterScreen character = GUICharacterScreen.instance;

		// Opening options hides the character screen, and the back button returns to it.
		GUIManager.ChangeScreen(GUIOptionsScreen.instance, true, true);
		Assert.False(character.gameObject.activeSelf);
		GUIManager.BackButtonClicked();
		Assert.True(character.gameObject.activeSelf);
		Assert.False(GUIOptionsScreen.instance.gameObject.activeSelf);

		// After LoadingCharacter the character screen keeps the back button, so Back leaves it
		// showing.
		character.LoadingCharacter();
		GUIManager.BackButtonClicked();
		Assert.True(character.gameObject.activeSelf);
	}

	[Fact]
	public void EscapeGoesBackOnAMenuScreenAndAsksToExitOnTheFirst()
	{
		TestData.BootPastTutorials();
		GUILandingScreen landing = GUILandingScreen.instance;
		Assert.True(landing.gameObject.activeSelf);

		TestData.Click(landing.button_options);
		Assert.True(GUIOptionsScreen.instance.gameObject.activeSelf);
		TestData.Press(KeyCode.Escape);
		Assert.True(landing.gameObject.activeSelf);
		Assert.False(GUIOptionsScreen.instance.gameObject.activeSelf);
		Assert.False(DialogManager.instance.IsDialogActive());

		// On the first screen Escape asks to exit instead of going back; a further Escape closes
		// that dialog and stays on the landing screen.
		TestData.Press(KeyCode.Escape);
		Assert.True(DialogManager.instance.IsDialogActive());
		TestData.Press(KeyCode.Escape);
		Assert.False(DialogManager.instance.IsDialogActive());
		Assert.True(landing.gameObject.activeSelf);
	}

	[Fact]
	public void TwoButtonDialogCallsTheCallbackOfTheButtonClicked()
	{
		TestData.Boot();

		string answer = null;
		DialogManager.instance.DoTwoButtonDialog("message", "title", e => answer = "ok", "OK", e => answer = "cancel", "Cancel");
		// The dialog counts as active only after a frame runs.
		GameHost.RunFrames(1);
		Assert.True(DialogManager.instance.IsDialogActive());

		// Cancel runs its own callback and closes the dialog, so answer reads cancel.
		TestData.Click(DialogManager.instance.TwoButtonDialogPrefabInstance.Find("cancel_button"));
		Assert.Equal("cancel", answer);
		Assert.False(DialogManager.instance.IsDialogActive());
	}
}

public class BitmapTextTests
{
	[Fact]
	public void SetTextLaysOutGlyphsColouredByTheirTags()
	{
		TestData.Boot();
		GameObject go = new GameObject("Label");
		BitmapTextRenderer label = go.AddComponent<BitmapTextRenderer>();
		label.fontStyle = "Default";
		// Running a frame lets the new component's Start run before SetText.
		GameHost.RunFrames(1);

		// Tags draw no glyphs, so the five letters make 5 × 4 = 20 vertices, with glyph i starting
		// at vertex 4i. <#FF0000> colours c (from vertex 8) and d (through vertex 15) red, and <#>
		// sets e (vertex 16) back to white.
		label.SetText("ab<#FF0000>cd<#>e");

		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(5 * 4, mesh.vertices.Length);
		Assert.Equal(Color.white, mesh.colors[0]);
		Assert.Equal(Color.red, mesh.colors[2 * 4]);
		Assert.Equal(Color.red, mesh.colors[3 * 4 + 3]);
		Assert.Equal(Color.white, mesh.colors[4 * 4]);
		// b's first vertex lies right of a's, so the glyphs run left to right.
		Assert.True(mesh.vertices[4].x > mesh.vertices[0].x);
	}
}

public class ListTests
{
	[Fact]
	public void DraggingAListScrollsItsContent()
	{
		TestData.Boot();
		GameObject go = new GameObject("List");
		// The list is set up while inactive, so its settings are in place when its Awake runs on
		// activation.
		go.SetActive(false);
		go.transform.position = new Vector3(0, 0, 5);
		go.layer = LayerMask.NameToLayer("Hud");
		MUIList list = go.AddComponent<MUIList>();
		list.scrollDirection = MUIListDirection.Vertical;
		list.width = 4f;
		list.height = 2f;
		go.SetActive(true);
		GameHost.RunFrames(1);
		GameObject first = null;
		// Six rows 1 high overflow the 2-high list, which leaves room to scroll.
		for (int i = 0; i < 6; i++)
		{
			GameObject item = new GameObject("Item" + i);
			item.AddComponent<BoxCollider>().size = new Vector3(4, 1, 0);
			list.AddListElement(item);
			first = first ?? item;
		}
		GameHost.RunFrames(2);
		float before = first.transform.position.y;

		Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.SetMousePosition(centre);
		GameHost.RunFrames(1);
		Input.SetMouseButton(0, true);
		// With the button held, the mouse moves up 10 pixels a frame for ten frames, 100 in all;
		// the first row must rise by more than 0.3.
		for (int i = 1; i <= 10; i++)
		{
			Input.SetMousePosition(centre + new Vector3(0, i * 10, 0));
			GameHost.RunFrames(1);
		}

		Assert.True(first.transform.position.y > before + 0.3f);

		// Moved, then added to before the next frame: the item still sits just below the last one.
		go.transform.position += new Vector3(0, 1, 0);
		GameObject added = new GameObject("Item6");
		added.AddComponent<BoxCollider>().size = new Vector3(4, 1, 0);
		list.AddListElement(added);
		// Rows are 1 high, so the new row sits 1 below row 5 even though the list was moved this
		// frame.
		Assert.Equal(list.GetDynamicElement(5).transform.position.y - 1f, added.transform.position.y, 3);

		// Rescaled, then an emulated slot is measured before the next frame: slot 0 sits just below.
		go.transform.localScale = new Vector3(1, 2, 1);
		GameObject slot = new GameObject("Slot");
		slot.AddComponent<BoxCollider>().size = new Vector3(4, 1, 0);
		list.boundsObject.Emulate(slot, 2, true);
		list.boundsObject.AddEmulatedBoundsObject(slot, true, 0);
		Assert.Equal(added.transform.position.y - 1.5f, slot.transform.position.y, 3);
	}
}
