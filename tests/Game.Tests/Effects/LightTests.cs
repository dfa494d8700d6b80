/*
 * Tests the light components. Each test adds one to a fresh light, steps the engine clock, and
 * samples intensity or colour. BlinkLight's Blink and White and LightDimmer's ChangeIntensity are
 * driven by direct calls. BlinkPointLight and LightWave run on their own and are checked by
 * sampling many steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BlinkLightTests : GameTest
{
	[Fact]
	public void BlinkDropsTheLightThenItRecoversToItsBaseIntensity()
	{
		var light = Make<Light>("Muzzle light");
		light.intensity = 2f;
		var blink = light.gameObject.AddComponent<BlinkLight>();
		// One step runs Start before Blink. Recovery is then expected back toward 2, the intensity
		// set beforehand.
		Engine.Step();
		// Blink drops the light to 0 at once. It is about 0.8 at 0.2 s and back at 2 (up to 2.08)
		// by 0.7 s.
		blink.Blink();
		Assert.Equal(0f, light.intensity);
		Engine.Run(0.2f);
		Assert.InRange(light.intensity, 0.7f, 0.9f);
		Engine.Run(0.5f);
		Assert.InRange(light.intensity, 2f, 2.08f);
	}

	[Fact]
	public void WhiteBrightensStepwiseToOneAndTintsTheDirectionalLight()
	{
		var sun = Make<Light>("Directional light");
		var light = Make<Light>("Flash light");
		light.intensity = 2f;
		var blink = light.gameObject.AddComponent<BlinkLight>();
		Engine.Step();
		blink.White();
		Engine.Run(0.45f);
		// White brings the light to about 0.5 at 0.45 s and to exactly 1 by 1.45 s. It also
		// colours the object named Directional light to (0.8, 0.95, 1).
		Assert.InRange(light.intensity, 0.4f, 0.6f);
		Engine.Run(1f);
		Assert.Equal(1f, light.intensity);
		Assert.True(sun.color == new Color(0.8f, 0.95f, 1f));
	}
}

public class BlinkPointLightTests : GameTest
{
	[Fact]
	public void FlickersBetweenMinAndMaxIntensity()
	{
		var light = Make<Light>("Torch");
		var blink = light.gameObject.AddComponent<BlinkPointLight>();
		blink.minIntensity = 0.5f;
		blink.maxIntensity = 1.5f;
		var seen = new HashSet<float>();
		// Across 100 steps the light must show at least five distinct values, all within 0.5 to
		// 1.5.
		for (int i = 0; i < 100; i++) { Engine.Step(); seen.Add(light.intensity); }
		Assert.All(seen, v => Assert.InRange(v, 0.5f, 1.5f));
		Assert.True(seen.Count >= 5, "only " + seen.Count + " intensities in 2 s");
	}
}

public class LightDimmerTests : GameTest
{
	[Fact]
	public void ChangeIntensityFadesOverDurationAndStopsAtTheTarget()
	{
		var light = Make<Light>("Directional light");
		var dimmer = light.gameObject.AddComponent<LightDimmer>();
		dimmer.Duration = 1f;
		Engine.Step();
		dimmer.ChangeIntensity(0.5f);
		Engine.Run(0.5f);
		// The midpoints show a linear fade from the current intensity: 1 to 0.5 gives 0.75
		// halfway, and 0.5 to 0.9 gives 0.7. After the full Duration the light stops exactly on
		// the target.
		Assert.InRange(light.intensity, 0.74f, 0.76f);
		Engine.Run(0.6f);
		Assert.Equal(0.5f, light.intensity);
		dimmer.ChangeIntensity(0.9f);
		Engine.Run(0.5f);
		Assert.InRange(light.intensity, 0.69f, 0.71f);
		Engine.Run(0.6f);
		Assert.Equal(0.9f, light.intensity);
	}
}

public class LightWaveTests : GameTest
{
	[Fact]
	public void IntensitySwingsByRatioAroundItsOriginalValue()
	{
		var light = Make<Light>("Lamp");
		light.intensity = 2f;
		light.gameObject.AddComponent<LightWave>().ratio = 0.5f;
		float low = 9f, high = 0f;
		for (int i = 0; i < 150; i++) { Engine.Step(); low = Mathf.Min(low, light.intensity); high = Mathf.Max(high, light.intensity); }
		Assert.InRange(low, 1.5f, 1.52f);
		Assert.InRange(high, 2.48f, 2.5f);
		// The last check pins the formula 2 + sin(3t) × 0.5, so the swing equals ratio itself, not
		// a fraction of the original 2.
		Assert.Equal(2f + Mathf.Sin(Time.time * 3f) * 0.5f, light.intensity, 4);
	}
}
