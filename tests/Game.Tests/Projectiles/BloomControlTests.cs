/*
 * Adds Bloom and BloomControl to the main camera and checks three states. A black cover at 0.9
 * alpha turns bloom off, and at 0.5 bloom is back on. With the cover gone, BloomControl leaves
 * bloom as the test set it.
 */
using UnityEngine;
using Xunit;

public class BloomControlTests : GameTest
{
	[Fact]
	public void BloomIsOffWhileTheScreenCoverIsNearlyOpaqueAndLeftAloneWhenNoCoverShows()
	{
		shooterRoot player = ProjectileKit.Boot();
		GameObject camera = Scene.One.MainCamera.gameObject;
		Bloom bloom = camera.AddComponent<Bloom>();
		camera.AddComponent<BloomControl>();
		player.StartBlackScreen(0, 0.9f, 100f);
		Engine.Run(0.1f);
		Assert.False(bloom.enabled);
		player.StartBlackScreen(0, 0.5f, 100f);
		Engine.Run(0.1f);
		Assert.True(bloom.enabled);
		player.StartBlackScreen(0, 0f, 100f);
		Engine.Run(0.1f);
		Assert.False(player.screenCover.gameObject.activeSelf);
		bloom.enabled = false;
		Engine.Run(0.1f);
		Assert.False(bloom.enabled);
	}
}
