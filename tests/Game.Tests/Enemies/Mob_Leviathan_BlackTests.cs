/*
 * Scenario test for the black leviathan. It swims at the player and leaps when its seeking point
 * is 4 to 5 m from him. It bites 0.8 to 0.9 s after the leap for 800 damage, also eating a mob
 * beside him and leaving the eaten effect at its eat point. After the leap its animator code
 * returns to 0.
 */
using UnityEngine;
using Xunit;

public class Mob_Leviathan_BlackTests : GameTest
{
	// the black leviathan as its prefab holds it: animator, sound, its body, the point it seeks with and its mouth,
	// the splash and mouth effects of its leap and what it leaves where it ate a mob
	static Mob_Leviathan_Black Leviathan(Vector3 position)
	{
		GameObject go = new GameObject("Leviathan_Black");
		// Kept inactive while its fields are set, so its components only wake at the activation
		// below, with everything in place.
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<AudioSource>();
		Mob_Leviathan_Black m = go.AddComponent<Mob_Leviathan_Black>();
		m.myAnimator = MobKit.Node("Model", go.transform, typeof(Animator)).GetComponent<Animator>();
		GameObject body = MobKit.Node("ShootableObject body", go.transform, typeof(Rigidbody), typeof(CapsuleCollider), typeof(ShootableObject));
		body.rigidbody.isKinematic = true;
		body.GetComponent<ShootableObject>().myShotMaster = go;
		m.SeekingPoint = MobKit.Node("SeekingPoint", go.transform).transform;
		// The seeking point sits 3 m ahead and the eat point 4 m ahead.
		m.SeekingPoint.localPosition = new Vector3(0f, 0f, 3f);
		m.EatPoint = MobKit.Node("EatPoint", go.transform).transform;
		m.EatPoint.localPosition = new Vector3(0f, 0f, 4f);
		m.SplashEffect = MobKit.Node("Splash", go.transform);
		m.SplashEffect.SetActive(false);
		m.MouthEffect = MobKit.Node("Mouth", go.transform, typeof(ParticleSystem)).particleSystem;
		m.MouthEffect.playOnAwake = false;
		m.m_pEatEffect = Engine.CreatePrefab("effect_eaten");
		m.moveSpeed = 5f;
		m.AudioClips = new[] { AudioClip.Create("leap", 44100, 1, 44100, false), AudioClip.Create("bite", 44100, 1, 44100, false) };
		go.SetActive(true);
		return m;
	}

	[Fact]
	public void ItSwimsAtThePlayerLeapsAndEatsHimAndTheMobsBesideHim()
	{
		shooterRoot player = MobKit.Boot();
		// The rifleman the leap must eat along with the player.
		Mob_Sniper mob = Mob_SniperTests.Rifleman<Mob_Sniper>(new Vector3(0.5f, 0f, -1f));
		// Placed at z -12, 1 m below the ground plane.
		Mob_Leviathan_Black m = Leviathan(new Vector3(0f, -1f, -12f));
		Engine.Step();
		Assert.False(m.isJumping);
		Assert.True(Engine.RunUntil(() => m.isJumping, 4f));
		float leap = Time.time;
		Assert.InRange(Vector3.Distance(m.SeekingPoint.position, player.transform.position), 4f, 5f);
		Assert.True(m.SplashEffect.activeSelf);
		Assert.True(m.MouthEffect.isPlaying);
		// The animator's codeNumber reads 20 during the leap.
		Assert.Equal(20, m.myAnimator.GetInteger("codeNumber"));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 1f));
		Assert.InRange(Time.time - leap, 0.8f, 0.9f);
		Assert.Equal(800f, (float)player.hitPointMax - (float)player.hitPoint);
		Assert.True(MobKit.Dead(mob));
		Assert.NotNull(m.EatPoint.Find("effect_eaten(Clone)"));
		Assert.True(Engine.RunUntil(() => !m.isJumping, 4f));
		Assert.Equal(0, m.myAnimator.GetInteger("codeNumber"));
	}
}
