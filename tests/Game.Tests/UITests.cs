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
}
