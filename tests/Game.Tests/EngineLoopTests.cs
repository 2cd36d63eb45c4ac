using UnityEngine;
using Xunit;

public class EngineLoopTests
{
	[Fact]
	public void HostFrameLoopDrivesTheGamesBehaviours()
	{
		GameHost.Start(TestData.NewFolder());
		GameObject camera = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
		GameObject lamp = new GameObject("Lamp");
		lamp.AddComponent<Light>().intensity = 2f;
		lamp.AddComponent<LightDiminisher>();
		lamp.transform.position = new Vector3(0, 0, 25);

		GameObject sparks = new GameObject("Sparks", typeof(ParticleEmitter));
		sparks.SetActive(false);
		sparks.AddComponent<DelayedEmitterStart>().delay = 0.5f;
		sparks.SetActive(true);
		Assert.False(sparks.GetComponent<ParticleEmitter>().emit);

		GameHost.RunFrames(1);
		// Halfway between the fade distances (10 and 40): half the intensity read in Start.
		Assert.Equal(1f, lamp.GetComponent<Light>().intensity, 3);
		camera.transform.position = new Vector3(0, 0, -30);
		GameHost.RunFrames(1);
		Assert.False(lamp.GetComponent<Light>().enabled);

		GameHost.RunFrames(10);
		Assert.False(sparks.GetComponent<ParticleEmitter>().emit);
		GameHost.RunFrames(10);
		Assert.True(sparks.GetComponent<ParticleEmitter>().emit);
	}
}
