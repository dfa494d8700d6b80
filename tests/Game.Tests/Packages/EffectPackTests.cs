/*
 * Runs the effect components alone on bare GameObjects and checks their timing, spin, materials,
 * emission and self-destruction under the test engine. Several tests build an object inactive and
 * activate it only once all of its components are added, so each component's start-up sees the
 * full set. Destruction is checked through Unity's overloaded null comparison, which reports a
 * destroyed object as null. DecalControl is reached through its static oneThis, which is usable
 * only after the first engine step.
 */
using Edelweiss.DecalSystem;
using UnityEngine;
using Xunit;

public class Effect_WriggleTests : GameTest
{
	[Fact]
	public void PulsesBetweenTwoSizesEveryOnePointTwoSeconds()
	{
		var go = new GameObject("Wriggle");
		go.AddComponent<SimpleScale>();
		go.AddComponent<Effect_Wriggle>();
		Engine.Run(1.1f);
		// The scale reads 3.8 at 1.1 s, 4.1 at 2.3 s and 3.8 again at 3.5 s, so it switches
		// between the two sizes every 1.2 s.
		Assert.Equal(3.8f, go.transform.localScale.x, 3);
		Engine.Run(1.2f);
		Assert.Equal(4.1f, go.transform.localScale.x, 3);
		Engine.Run(1.2f);
		Assert.Equal(3.8f, go.transform.localScale.x, 3);
	}
}

public class Effect_bulletShellTests : GameTest
{
	[Fact]
	public void CasingSpinsFallsAndGetsItsColliderOnlyOnceAMetreBelowItsStart()
	{
		var go = new GameObject("BulletShell");
		// AddComponent on an inactive GameObject holds back the new components' Awake and OnEnable
		// until SetActive(true), so the shell effect starts with its Rigidbody, spinner and
		// disabled collider already present.
		go.SetActive(false);
		go.transform.position = new Vector3(0f, 2f, 0f);
		go.AddComponent<Rigidbody>();
		var spin = go.AddComponent<simpleRotate>();
		var capsule = go.AddComponent<CapsuleCollider>();
		capsule.enabled = false;
		go.AddComponent<Effect_bulletShell>();
		go.SetActive(true);
		// The upward toss is already set on the frame of activation, before any engine step.
		Assert.InRange(go.rigidbody.velocity.y, 1f, 4f);
		Engine.Run(0.58f);
		Assert.NotEqual(0f, spin.rotateSpeedZ);
		Assert.NotEqual(Quaternion.identity, go.transform.rotation);
		Assert.False(capsule.enabled);
		// The casing started at y 2. Its collider stays off through 0.58 s and comes on within the
		// next second, by which time the casing is below y 1.
		Assert.True(Engine.RunUntil(() => capsule.enabled, 1f));
		Assert.True(go.transform.position.y < 1f);
	}

	[Fact]
	public void TitleCasingIsTossedUpAndItsSpinRunsDown()
	{
		var go = new GameObject("TitleShell");
		go.SetActive(false);
		go.AddComponent<Rigidbody>();
		var spin = go.AddComponent<simpleRotateDown>();
		go.AddComponent<Effect_bulletShell_Title>();
		go.SetActive(true);
		float firstSpin = spin.rotateSpeedZ;
		Assert.InRange(go.rigidbody.velocity.y, 2f, 4f);
		Engine.Run(1f);
		// After one second the spin is at most half its starting speed, but still above 0.01, so
		// it has run down without stopping.
		Assert.InRange(Mathf.Abs(spin.rotateSpeedZ), 0.01f, Mathf.Abs(firstSpin) * 0.5f);
		Assert.True(go.transform.position.y < 0f);
	}
}

public class Effect_electricTests : GameTest
{
	static GameObject Arc(Transform a, Transform b, Material[] materials)
	{
		var go = new GameObject("Electric");
		go.AddComponent<MeshRenderer>();
		var between = go.AddComponent<BetweenPosition>();
		between.pivotATransform = a;
		between.pivotBTransform = b;
		go.AddComponent<Effect_electric>().materials = materials;
		return go;
	}

	static Transform Pivot(Vector3 at) { var t = new GameObject("Pivot").transform; t.position = at; return t; }

	[Fact]
	public void FlickersThroughItsMaterialsAndIsGoneAfterItsLifeTime()
	{
		var mats = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
		GameObject arc = Arc(Pivot(Vector3.zero), Pivot(Vector3.right), mats);
		Engine.Step();
		// The first material shows on the first frame and is still shown 0.06 s later. The very
		// next step switches to the second material.
		Assert.Same(mats[0], arc.renderer.sharedMaterial);
		Engine.Run(0.06f);
		Assert.Same(mats[0], arc.renderer.sharedMaterial);
		Engine.Step();
		Assert.Same(mats[1], arc.renderer.sharedMaterial);
		Engine.Run(0.26f);
		// Unity's overloaded == treats a destroyed object as null, so these two checks bracket the
		// arc's lifetime between about 0.32 s and 0.42 s after it appears.
		Assert.True(arc != null);
		Engine.Run(0.1f);
		Assert.True(arc == null);
	}

	[Fact]
	public void BreaksWhenItsEndsPullApartOrOneIsGone()
	{
		var mats = new[] { new Material(Shader.Find("Diffuse")) };
		Transform far = Pivot(Vector3.right), lost = Pivot(Vector3.zero);
		GameObject stretched = Arc(Pivot(Vector3.zero), far, mats), orphan = Arc(lost, Pivot(Vector3.right), mats);
		Engine.Step();
		// Stretching one arc from 1 m to 2.5 m and destroying a pivot of the other both end their
		// arc within 0.04 s.
		far.position = new Vector3(2.5f, 0f, 0f);
		Object.Destroy(lost.gameObject);
		Engine.Run(0.04f);
		Assert.True(stretched == null);
		Assert.True(orphan == null);
	}
}

public class Effect_flameTests : GameTest
{
	[Fact]
	public void StopsEmittingAndIsDestroyedAfterItsFollowTargetGoes()
	{
		var target = new GameObject("Burning");
		var flame = new GameObject("Flame");
		flame.SetActive(false);
		flame.AddComponent<SimpleFollow>().theTarget = target.transform;
		var fire = new GameObject("Fire").AddComponent<ParticleSystem>();
		fire.transform.parent = flame.transform;
		flame.AddComponent<Effect_flame>();
		flame.SetActive(true);
		Engine.Run(0.5f);
		Object.Destroy(target);
		// The target is destroyed at 0.5 s. Emission then continues for at least 5.4 s, stops
		// within the next 0.2 s, and the flame object is destroyed within 5 s after that.
		Engine.Run(5.4f);
		Assert.True(fire.enableEmission);
		Engine.Run(0.2f);
		Assert.False(fire.enableEmission);
		Assert.True(flame != null);
		Engine.Run(5f);
		Assert.True(flame == null);
	}

	[Fact]
	public void WithoutMustDoAtEnableItBurnsUntilToldToStop()
	{
		var flame = new GameObject("Flame");
		flame.SetActive(false);
		var fire = flame.AddComponent<ParticleSystem>();
		flame.AddComponent<Effect_flame>().mustDoAtEnable = false;
		flame.SetActive(true);
		Engine.Run(12f);
		Assert.True(fire.enableEmission);
		// Stopping is started by name through SendMessage. Emission ends within 1.1 s of the
		// message and the object is gone within the following 5 s.
		flame.SendMessage("Message_StartDisappear", "1");
		Engine.Run(1.1f);
		Assert.False(fire.enableEmission);
		Engine.Run(5f);
		Assert.True(flame == null);
	}
}

public class Effect_tracerBulletTests : GameTest
{
	[Fact]
	public void AfterFiveSecondsFiresATracerFromNearItsCentreWithFlashAndSound()
	{
		var projectile = new GameObject("TracerProjectile");
		projectile.SetActive(false);
		var shot = projectile.AddComponent<Projectile130530>();
		var gun = new GameObject("TracerBullet");
		gun.transform.position = new Vector3(5f, 0f, 5f);
		gun.AddComponent<Light>().enabled = false;
		// The clip is 44100 samples at 44100 Hz, one second long, so it is still playing when the
		// shot is checked.
		gun.AddComponent<AudioSource>().clip = AudioClip.Create("shot", 44100, 1, 44100, false);
		gun.AddComponent<Effect_tracerBullet>().myProjectileGO = projectile;
		Engine.Run(4.9f);
		Assert.False(projectile.activeSelf);
		// The shot comes after 4.9 s and no later than 5.1 s after start.
		Assert.True(Engine.RunUntil(() => projectile.activeSelf, 0.2f));
		Assert.True(gun.light.enabled);
		Assert.True(gun.audio.isPlaying);
		Vector3 spot = gun.transform.position - new Vector3(5f, 0f, 5f);
		// The gun moves itself before firing: it stays on the ground plane and within 10 units of
		// its starting spot at (5, 0, 5).
		Assert.True(spot.y == 0f && spot.magnitude <= 10f, "fired from " + spot);
		Vector3 toTarget = shot.toPosition - gun.transform.position;
		Assert.InRange(toTarget.magnitude, 20f, 40f);
		// The shot's target lies 20 to 40 units from the gun, and the projectile is turned to face
		// it to within 0.1 degrees.
		Assert.True(Vector3.Angle(toTarget, projectile.transform.forward) < 0.1f);
		Engine.Run(0.12f);
		Assert.False(gun.light.enabled);
	}
}

public class DecalControlTests : GameTest
{
	[Fact]
	public void DecalsLieOnTheHitMeshAndTheOldestGoBeyondMaxDecals()
	{
		var decals = new GameObject("Decals").AddComponent<DS_Decals>();
		var ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(10f, 0.1f, 10f);
		var mesh = new Mesh { vertices = new[] { new Vector3(-5f, 0f, -5f), new Vector3(-5f, 0f, 5f), new Vector3(5f, 0f, 5f), new Vector3(5f, 0f, -5f) }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
		ground.AddComponent<MeshFilter>().sharedMesh = mesh;
		var control = Make<DecalControl>("DecalControl");
		control.decalsPrefab = decals.gameObject;
		// Mask value 1 selects only Unity's layer 0, the Default layer that new GameObjects are
		// placed on.
		control.layerMask = 1;
		control.maxDecals = 3;
		Engine.Step();
		// Five hits along the x axis at 0 to 4, with maxDecals set to 3.
		for (int i = 0; i < 5; i++) DecalControl.oneThis.Do(new Vector3(i, 0f, 0f), Vector3.down, Vector3.forward);
		DecalProjector[] shown = decals.Projectors;
		Assert.Equal(3, shown.Length);
		// The oldest remaining decal is the one from x 2, so the hits at x 0 and 1 have been
		// dropped. The newest, from x 4, sits last in the array.
		Assert.Equal(new Vector3(2f, 0.5f, 0f), shown[0].Position);
		Assert.NotEmpty(shown[2].Vertices);
		foreach (Vector3 v in shown[2].Vertices)
		{
			// The newest decal's vertices lie 0.001 above the quad's surface and within 0.71 of
			// its hit point in the horizontal plane.
			Assert.Equal(0.001f, v.y, 4);
			Assert.True(Vector2.Distance(new Vector2(v.x, v.z), new Vector2(4f, 0f)) <= 0.71f);
		}
	}
}
