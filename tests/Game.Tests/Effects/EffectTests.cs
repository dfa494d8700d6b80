/*
 * Tests the one-shot visual effect components. Each test adds one to a small object, steps the
 * engine clock, and checks scale, material tint, texture or lifetime at chosen times.
 * EffectsAssert gives tolerant comparisons for vectors and for colour RGB. Most effects animate
 * from their start and destroy their object at the end, and the projectile sonic trail detaches
 * from its projectile and lays rings along the path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

static class EffectsAssert
{
	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		// Passes when the straight-line distance is within tolerance, 0.001 by default.
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + " got " + actual);
	}
	public static void Near(Color expected, Color actual, float tolerance = 1e-3f)
	{
		// Alpha is left out, so colours that differ only in alpha compare equal.
		Assert.True(Mathf.Abs(expected.r - actual.r) <= tolerance && Mathf.Abs(expected.g - actual.g) <= tolerance && Mathf.Abs(expected.b - actual.b) <= tolerance, "expected " + expected + " got " + actual);
	}
}

public class Effect_shockWaveTests : GameTest
{
	static Renderer Wave(float tintAlpha)
	{
		var r = Make<MeshRenderer>("ShockWave");
		r.material.SetColor("_TintColor", new Color(1f, 1f, 1f, tintAlpha));
		return r;
	}

	[Fact]
	public void GrowsToScaleMaxWhileFadingThenDestroysItself()
	{
		Renderer r = Wave(0.8f);
		GameObject go = r.gameObject;
		go.AddComponent<Effect_shockWave>();
		// At 0.12 s the scale is between 7 and 8, and the tint alpha has fallen from 0.8 to about
		// 0.4. By 0.32 s the object is destroyed.
		Engine.Run(0.12f);
		Assert.InRange(go.transform.localScale.x, 7f, 8f);
		Assert.InRange(r.material.GetColor("_TintColor").a, 0.37f, 0.43f);
		Engine.Run(0.2f);
		Assert.True(go == null);
	}

	[Fact]
	public void AlphaMaxBOverridesTheMaterialAlpha()
	{
		Renderer r = Wave(0.8f);
		// alphaMaxB replaces the material's 0.8 as the alpha the wave uses, so after one step the
		// alpha reads 1.
		r.gameObject.AddComponent<Effect_shockWave>().alphaMaxB = 1f;
		Engine.Step();
		Assert.Equal(1f, r.material.GetColor("_TintColor").a);
	}

	[Fact]
	public void DisablingTheScriptDestroysTheWaveButDeactivatingKeepsIt()
	{
		var disabled = Wave(0.8f).gameObject.AddComponent<Effect_shockWave>();
		GameObject pooled = Wave(0.8f).gameObject;
		pooled.AddComponent<Effect_shockWave>();
		Engine.Step();
		GameObject go = disabled.gameObject;
		// Turning the script off destroys the whole object within 0.5 s. Deactivating the object
		// instead leaves it alive.
		disabled.enabled = false;
		pooled.SetActive(false);
		Engine.Run(0.5f);
		Assert.True(go == null);
		Assert.True(pooled != null);
	}
}

public class Effect_sonicWaveTests : GameTest
{
	[Fact]
	public void RingExpandsLosesDistortionAndIsGoneAfterOneSecond()
	{
		var r = Make<MeshRenderer>("SonicWave");
		GameObject go = r.gameObject;
		go.AddComponent<Effect_sonicWave>();
		// At 0.26 s the scale is about 13 and Distortion about 61.5. Distortion is 0 by 0.6 s
		// while the object survives, and the object is gone by 1.04 s.
		Engine.Run(0.26f);
		Assert.InRange(go.transform.localScale.x, 12.9f, 13.1f);
		Assert.InRange(r.material.GetFloat("Distortion"), 61f, 62f);
		Engine.Run(0.34f);
		Assert.Equal(0f, r.material.GetFloat("Distortion"));
		Assert.True(go != null);
		Engine.Run(0.44f);
		Assert.True(go == null);
	}
}

public class Effect_warningTests : GameTest
{
	[Fact]
	public void PopsInSwellsAndFlaresOverTwoSeconds()
	{
		var r = Make<MeshRenderer>("Warning");
		GameObject go = r.gameObject;
		go.transform.localScale = Vector3.one * 2f;
		// The start state is applied on AddComponent, before any step: the scale reads 3 against
		// the set 2, and the red tint reads 0.
		go.AddComponent<Effect_warning>();
		Assert.Equal(3f, go.transform.localScale.x, 3);
		Assert.Equal(0f, r.material.GetColor("_TintColor").r, 3);
		Engine.Run(1f);
		// At 1 s the scale is about 2.05 and red 0.5. At 1.9 s the scale is about 2.712 and red
		// 0.2. At 2.4 s the object still exists, with a scale between 3 and 3.2.
		Assert.Equal(2.05f, go.transform.localScale.x, 2);
		Assert.Equal(0.5f, r.material.GetColor("_TintColor").r, 2);
		Engine.Run(0.9f);
		Assert.Equal(2.2f + 0.512f, go.transform.localScale.x, 2);
		Assert.Equal(0.2f, r.material.GetColor("_TintColor").r, 2);
		Engine.Run(0.5f);
		Assert.True(go != null);
		Assert.InRange(go.transform.localScale.x, 3f, 3.2f);
	}
}

public class Effect_warningRangeTests : GameTest
{
	[Fact]
	public void OvershootsSettlesOnWarningRangeThenDestroys()
	{
		var go = new GameObject("WarningRange");
		go.transform.localScale = Vector3.zero;
		var fx = go.AddComponent<Effect_warningRange>();
		fx.warningRange = 2.4f;
		fx.allDuration = 1f;
		float peak = 0f;
		// Over 47 steps the peak overshoots to 2.64, 10% above the warningRange of 2.4, before
		// settling at 2.4. The object is destroyed within a further 0.25 s.
		for (int i = 0; i < 47; i++) { Engine.Step(); peak = Mathf.Max(peak, go.transform.localScale.x); }
		Assert.Equal(2.64f, peak, 3);
		EffectsAssert.Near(Vector3.one * 2.4f, go.transform.localScale);
		Assert.True(go != null);
		Engine.Run(0.25f);
		Assert.True(go == null);
	}
}

public class Effect_slashTests : GameTest
{
	static Transform Slash()
	{
		var slash = new GameObject("Slash");
		var blade = new GameObject("Blade");
		blade.transform.parent = slash.transform;
		blade.transform.localScale = new Vector3(2f, 1f, 1f);
		slash.AddComponent<Effect_slash>();
		return blade.transform;
	}

	[Fact]
	public void BladeFlattensToALineInPointThreeSeconds()
	{
		// randomAngle is static and so shared between slashes and tests, hence the reset before
		// each test.
		Effect_slash.randomAngle = 0;
		Transform blade = Slash();
		Engine.Run(0.1f);
		// The blade's y scale falls from 1 to 0 over 0.3 s, while x and z keep 2 and 1.
		Assert.InRange(blade.localScale.y, 0.4f, 0.8f);
		Engine.Run(0.3f);
		EffectsAssert.Near(new Vector3(2f, 0f, 1f), blade.localScale);
		Assert.InRange(blade.localEulerAngles.z, 0f, 30f);
	}

	[Fact]
	public void EachSlashTurns30To150DegreesFromThePrevious()
	{
		Effect_slash.randomAngle = 0;
		Transform first = Slash(), second = Slash();
		Engine.Step();
		// Repeat by 180 folds the difference into [0,180), so a turn of 30 to 150 degrees either
		// way lands in range; -30 becomes 150, and 29.9 allows for float error.
		Assert.InRange(Mathf.Repeat(second.localEulerAngles.z - first.localEulerAngles.z, 180f), 29.9f, 150f);
	}
}

public class Effect_spriteAnimationTests : GameTest
{
	[Fact]
	public void ShowsTheSpritesOverDurationThenHides()
	{
		var r = Make<MeshRenderer>("Explosion");
		r.enabled = false;
		var fx = r.gameObject.AddComponent<Effect_spriteAnimation>();
		// With four frames over 0.4 s, the test expects frame 1 at 0.2 s, frame 2 at 0.3 s, and
		// frame 3 at 0.5 s with the renderer hidden again. StartDo replays the animation and shows
		// the renderer at once.
		fx.sprites = Enumerable.Range(0, 4).Select(i => (Texture)new Texture2D(8, 8) { name = "frame" + i }).ToArray();
		fx.duration = 0.4f;
		Engine.Run(0.2f);
		Assert.True(r.enabled);
		Assert.Same(fx.sprites[1], r.material.mainTexture);
		Engine.Run(0.1f);
		Assert.Same(fx.sprites[2], r.material.mainTexture);
		Engine.Run(0.2f);
		Assert.Same(fx.sprites[3], r.material.mainTexture);
		Assert.False(r.enabled);
		fx.StartDo();
		Assert.True(r.enabled);
	}
}

public class Effect_projectileSonicTestsRing : MonoBehaviour { }

public class Effect_projectileSonicTests : GameTest
{
	GameObject projectile, bang;

	Effect_projectileSonic Setup()
	{
		// Builds a main camera, a projectile facing +x with the trail effect as its child, and an
		// inactive ring template and inactive gun bang under the effect.
		Make<Camera>("Main Camera", new Vector3(0f, 0f, -10f)).tag = "MainCamera";
		projectile = new GameObject("Projectile");
		var effect = new GameObject("SonicTrail");
		effect.transform.parent = projectile.transform;
		projectile.transform.rotation = Quaternion.LookRotation(Vector3.right);
		var ring = new GameObject("Sonic");
		ring.AddComponent<Effect_projectileSonicTestsRing>();
		ring.SetActive(false);
		ring.transform.parent = effect.transform;
		bang = new GameObject("GunBang");
		bang.SetActive(false);
		bang.transform.parent = effect.transform;
		var fx = effect.AddComponent<Effect_projectileSonic>();
		fx.sonic0 = ring;
		fx.gunBang = bang;
		return fx;
	}

	[Fact]
	public void FlashesTheGunBangThenLaysTwentyRingsAlongTheFlightPath()
	{
		var fx = Setup();
		Engine.Step();
		// After the first step, the effect has left its parent and the bang is active, facing -z
		// toward the camera at z = -10.
		Assert.True(fx.transform.parent == null);
		Assert.True(bang.activeSelf);
		EffectsAssert.Near(new Vector3(0f, 0f, -1f), bang.transform.forward);
		Engine.Run(1.3f);
		Assert.False(bang.activeSelf);
		float[] xs = Object.FindObjectsOfType<Effect_projectileSonicTestsRing>().Select(r => r.transform.position.x).OrderBy(x => x).ToArray();
		// Twenty active rings are expected at x = 1 through 20 in unit steps, each compared within
		// 0.001.
		Assert.Equal(Enumerable.Range(1, 20).Select(i => (float)i), xs, new FloatNear());
	}

	[Fact]
	public void StopsAfterOneLastRingWhenTheProjectileIsGone()
	{
		Setup();
		Engine.Run(0.1f);
		// When the projectile is destroyed 0.1 s in, a second later there are three rings in
		// total: one more is laid and then the trail stops.
		Object.Destroy(projectile);
		Engine.Run(1f);
		Assert.Equal(3, Object.FindObjectsOfType<Effect_projectileSonicTestsRing>().Length);
	}

	class FloatNear : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 1e-3f; }
		/// <summary>
		/// A constant hash sends every float to one bucket, so Equals alone decides; tolerant
		/// equality could not keep equal values on equal hashes otherwise.
		/// </summary>
		public int GetHashCode(float f) { return 0; }
	}
}

public class Effect_lockOnBTests : GameTest
{
	[Fact]
	public void SnapsBigShrinksPastAndBouncesToOnePointTwo()
	{
		var go = new GameObject("LockOn");
		go.SetActive(false);
		var r = go.AddComponent<MeshRenderer>();
		// The effect is added while the object is inactive, so originalScale is set before it
		// wakes. On activation the scale snaps to 5.
		go.AddComponent<Effect_lockOnB>().originalScale = Vector3.one;
		go.SetActive(true);
		Assert.Equal(5f, go.transform.localScale.x);
		float low = 9f;
		for (int i = 0; i < 25; i++) { Engine.Step(); low = Mathf.Min(low, go.transform.localScale.x); }
		// Over 25 steps the scale dips to a low of 0.8 and then settles at 1.2, and the tint's red
		// ends between 0.47 and 0.5.
		Assert.Equal(0.8f, low, 3);
		EffectsAssert.Near(Vector3.one * 1.2f, go.transform.localScale);
		Assert.InRange(r.material.GetColor("_TintColor").r, 0.47f, 0.5f);
	}
}

public class BlobShadowTests : GameTest
{
	[Fact]
	public void HidesItsMeshOnStart()
	{
		var r = Make<MeshRenderer>("BlobShadow");
		r.gameObject.AddComponent<BlobShadow>();
		// One step runs Start, after which the renderer is off.
		Engine.Step();
		Assert.False(r.enabled);
	}
}
