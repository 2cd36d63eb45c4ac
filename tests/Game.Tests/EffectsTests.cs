/*
 * Boots the game, then checks two effect components over real frames. A texture scroller with only
 * u set moves the material's offset along x alone. A light diminisher on a lamp 25 units from the
 * main camera brings its intensity from 2 to 1, and at 50 units it turns the light off.
 */
using UnityEngine;
using Xunit;

public class EffectsTests
{
	[Fact]
	public void EffectScriptsScrollTexturesAndDimLightsWithTheCameraDistance()
	{
		TestData.Boot();
		GameObject water = new GameObject("River", typeof(MeshRenderer));
		water.GetComponent<Renderer>().sharedMaterial = new Material((Shader)null);
		water.AddComponent<TextureScrolling>().u = true;
		GameObject lamp = new GameObject("Lamp");
		lamp.AddComponent<Light>().intensity = 2f;
		lamp.AddComponent<LightDiminisher>();
		lamp.transform.position = Camera.main.transform.position + new Vector3(0, 0, 25);

		GameHost.RunFrames(10);

		Vector2 offset = water.GetComponent<Renderer>().material.mainTextureOffset;
		Assert.True(offset.x > 0f);
		Assert.Equal(0f, offset.y);
		Assert.Equal(1f, lamp.GetComponent<Light>().intensity, 3);

		lamp.transform.position = Camera.main.transform.position + new Vector3(0, 0, 50);
		GameHost.RunFrames(1);
		Assert.False(lamp.GetComponent<Light>().enabled);
	}
}
