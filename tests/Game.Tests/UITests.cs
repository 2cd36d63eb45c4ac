using UnityEngine;
using Xunit;

public class UITests
{
	// Boots and waits for the preloader to hand over to the next scene, so that what a test
	// places stays in the scene.
	static void Boot()
	{
		GameHost.Start(TestData.NewFolder());
		GameHost.RunFrames(10);
		MUISystem.instance.transform.position = new Vector3(0, 0, -10);
	}

	static MUIButton PlaceButton(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer("Hud");
		go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0);
		MUIButton button = go.AddComponent<MUIButton>();
		go.transform.position = position;
		go.SetActive(true);
		return button;
	}

	static void Click(Vector3 screenPoint)
	{
		Input.SetMousePosition(screenPoint);
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, true);
		GameHost.RunFrames(2);
		Input.SetMouseButton(0, false);
		GameHost.RunFrames(2);
	}

	[Fact]
	public void ClickOnAButtonUnderTheUICameraCallsItsCallback()
	{
		Boot();
		int clicks = 0;
		MUIButton button = PlaceButton("Play", Vector3.zero);
		GameHost.RunFrames(1);
		button.SetClickCallback(element => clicks++);

		Click(new Vector3(Screen.width - 10, 10, 0));
		Assert.Equal(0, clicks);
		Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Assert.Equal(1, clicks);
	}

	class TestScreen : GUIScreenBase
	{
		public bool keepOnBack;
		public override bool HandleBackButtonClick() { return keepOnBack; }
	}

	static TestScreen MakeScreen(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<TestScreen>();
	}

	[Fact]
	public void BackButtonReturnsToThePreviousScreenUnlessTheScreenKeepsIt()
	{
		Boot();
		TestScreen a = MakeScreen("A"), b = MakeScreen("B");

		GUIManager.ChangeScreen(a);
		GUIManager.ChangeScreen(b, true, true);
		Assert.False(a.gameObject.activeSelf);
		Assert.True(b.gameObject.activeSelf);
		Assert.True(GUIManager.CanGoBack());

		b.keepOnBack = true;
		GUIManager.BackButtonClicked();
		Assert.True(b.gameObject.activeSelf);

		b.keepOnBack = false;
		GUIManager.BackButtonClicked();
		Assert.False(b.gameObject.activeSelf);
		Assert.True(a.gameObject.activeSelf);
		Assert.False(GUIManager.CanGoBack());
	}

	[Fact]
	public void TwoButtonDialogCallsTheCallbackOfTheButtonClicked()
	{
		Boot();
		GameObject prefab = new GameObject("TwoButtonDialog");
		prefab.SetActive(false);
		foreach (var key in new[] { "ok_button", "cancel_button" })
		{
			MUIButton b = PlaceButton(key, new Vector3(key == "ok_button" ? -1.5f : 1.5f, 0, 0));
			b.replacementKey = key;
			b.transform.parent = prefab.transform;
		}
		GameObject managers = new GameObject("Dialogs");
		managers.SetActive(false);
		managers.AddComponent<DialogManager>().TwoButtonDialogPrefab = prefab.transform;
		managers.SetActive(true);
		GameHost.RunFrames(1);

		string answer = null;
		DialogManager.instance.DoTwoButtonDialog("message", "title", e => answer = "ok", "OK", e => answer = "cancel", "Cancel");
		GameHost.RunFrames(1);
		Assert.True(DialogManager.instance.IsDialogActive());

		Vector3 cancel = MUISystem.instance.camera.WorldToScreenPoint(new Vector3(1.5f, 0, 0));
		Click(cancel);
		Assert.Equal("cancel", answer);
		Assert.False(DialogManager.instance.IsDialogActive());
	}
}

public class BitmapTextTests
{
	[Fact]
	public void SetTextLaysOutGlyphsColouredByTheirTags()
	{
		GameHost.Start(TestData.NewFolder());
		GameHost.RunFrames(10);
		GameObject go = new GameObject("Label");
		BitmapTextRenderer label = go.AddComponent<BitmapTextRenderer>();
		label.fontStyle = "Default";
		GameHost.RunFrames(1);

		label.SetText("ab<#FF0000>cd<#>e");

		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(5 * 4, mesh.vertices.Length);
		Assert.Equal(Color.white, mesh.colors[0]);
		Assert.Equal(Color.red, mesh.colors[2 * 4]);
		Assert.Equal(Color.red, mesh.colors[3 * 4 + 3]);
		Assert.Equal(Color.white, mesh.colors[4 * 4]);
		Assert.True(mesh.vertices[4].x > mesh.vertices[0].x);
	}
}

public class ListTests
{
	[Fact]
	public void DraggingAListScrollsItsContent()
	{
		GameHost.Start(TestData.NewFolder());
		GameHost.RunFrames(10);
		MUISystem.instance.transform.position = new Vector3(0, 0, -10);
		GameObject go = new GameObject("List");
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer("Hud");
		MUIList list = go.AddComponent<MUIList>();
		list.scrollDirection = MUIListDirection.Vertical;
		list.width = 4f;
		list.height = 2f;
		go.SetActive(true);
		GameHost.RunFrames(1);
		GameObject first = null;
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
		for (int i = 1; i <= 10; i++)
		{
			Input.SetMousePosition(centre + new Vector3(0, i * 10, 0));
			GameHost.RunFrames(1);
		}

		Assert.True(first.transform.position.y > before + 0.3f);
	}
}
