/*
 * Tests the stage's explosives: the player's grenade, the claymore mine set off with E, the
 * HotObject boiler heated with I, two kinds of rocket, and the artifact and angel heart that blows
 * and shots break. Blasts are checked by who dies, by the player's hit points and by Engine.log
 * lines naming the effect and the x where it was set off. Rocket, Wall and MakeArtifact are shared
 * between the classes here.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GrenadeTests : GameTest
{
	// a grenade (the player's) lobbed from a hand 1 m beside him at a spot, as the throwers aim it, with a 3 s fuse
	static Grenade Throw(Vector3 spot)
	{
		shooterRoot player = Scene.Player;
		Vector3 start = new Vector3(1f, 1.7f, 0f);
		GameObject go = (GameObject)Object.Instantiate(player.grenade_ob1, start, Quaternion.identity);
		go.SetActive(true);
		// The velocity comes from the player's own reach-time and velocity helpers, the arc the
		// throwers use toward a spot.
		go.rigidbody.velocity = player.CalculateVelocity(start, spot, player.CalculateReachTime(start, spot));
		Grenade grenade = go.GetComponent<Grenade>();
		grenade.wannaBangPosition = spot;
		// timeToBang is absolute game time, so the fuse ends 3 s after the throw.
		grenade.timeToBang = Time.time + 3f;
		return grenade;
	}

	[Fact]
	public void LandsOnTheSpotAndBlowsThereASecondLater()
	{
		LevelKit.Boot();
		// One zombie stands 1 m from the spot and the other 12 m from it.
		Mob there = LevelKit.Zombie(new Vector3(6f, 0f, 1f)), away = LevelKit.Zombie(new Vector3(-6f, 0f, 0f));
		Engine.Run(0.5f);
		float thrown = Time.time;
		Grenade grenade = Throw(new Vector3(6f, 0f, 0f));
		Assert.True(Engine.RunUntil(() => grenade == null, 3.5f));
		// The grenade is gone 1.9 to 2.4 s after the throw, so it went off before its 3 s fuse ran
		// out.
		Assert.InRange(Time.time - thrown, 1.9f, 2.4f);
		Assert.True(there.isDead);
		Assert.False(away.isDead);
	}

	[Fact]
	public void AGrenadeThatNeverReachesItsSpotBlowsWhereItIsAtTheEndOfItsFuse()
	{
		LevelKit.Boot();
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(2f, 2f, 0f);
		// The wall stands at x 2, between the hand at x 1 and the spot at x 6, and is 4 m high and
		// 6 m deep.
		wall.AddComponent<BoxCollider>().size = new Vector3(0.5f, 4f, 6f);
		Mob there = LevelKit.Zombie(new Vector3(6f, 0f, 1f));
		Engine.Run(0.5f);
		Grenade grenade = Throw(new Vector3(6f, 0.5f, 0f));
		// At 2.9 s the grenade is still short of the wall. It is gone within 0.3 s more, at the
		// end of its fuse, and the zombie behind the wall lives.
		Engine.Run(2.9f);
		Assert.True(grenade != null);
		Assert.True(grenade.transform.position.x < 2f);
		Assert.True(Engine.RunUntil(() => grenade == null, 0.3f));
		Assert.False(there.isDead);
	}
}

public class ClaymoreMineTests : GameTest
{
	[Fact]
	public void ThePlayerSetsItOffAndItBlowsUpTheMobsAroundIt()
	{
		shooterRoot player = LevelKit.Boot();
		GameObject mine = new GameObject("ClaymoreMine");
		mine.transform.position = new Vector3(5f, 0f, 0f);
		mine.AddComponent<ClaymoreMine>();
		Pickable pickable = MobKit.Node("Pickable", mine.transform, typeof(ParticleSystem), typeof(Pickable)).GetComponent<Pickable>();
		pickable.myMaster = mine;
		// The Pickable child ties the pick-up to the mine, with a 6 m range.
		pickable.range = 6f;
		Mob mob = LevelKit.Zombie(new Vector3(6f, 0f, 0f));
		player.isInputable = true;
		Engine.Run(4.5f);
		float hitPoint = player.hitPoint;
		// E is held for a single step.
		InputState.SetKey(KeyCode.E, true);
		Engine.Step();
		InputState.SetKey(KeyCode.E, false);
		Explosion blast = Object.FindObjectOfType<Explosion>();
		// The blast follows the mine through SimpleFollow.
		Assert.Same(mine.transform, blast.GetComponent<SimpleFollow>().theTarget);
		Assert.False(mob.isDead);
		// The mob, 1 m past the mine, is still alive when the blast is found and is dead within
		// 0.3 s, by which time the mine is gone.
		Assert.True(Engine.RunUntil(() => mine == null, 0.3f));
		Assert.True(mob.isDead);
		Assert.True(player.hitPoint >= hitPoint);		// out of the blast (the kill's experience may even raise it)
	}
}

public class HotObjectTests : GameTest
{
	[Fact]
	public void HeatsUpOnTheKeyGlowsShakesSteamsAndBlowsAtItsPoints()
	{
		LevelKit.Boot();
		GameObject boiler = new GameObject("Boiler");
		boiler.SetActive(false);
		boiler.transform.position = new Vector3(10f, 0f, 0f);
		GameObject mesh = MobKit.Node("Mesh", boiler.transform, typeof(MeshRenderer));
		mesh.renderer.material = new Material(Shader.Find("Diffuse"));
		MobKit.Node("Steam", boiler.transform, typeof(ParticleEmitter)).particleEmitter.emit = false;
		HotObject hot = boiler.AddComponent<HotObject>();
		hot.myMeshTransform = mesh.transform;
		hot.effect_explosion0CodeNumbers = new[] { 1, 2 };
		hot.explosionPoints = new[] { 9f, 11f }.Select(x => { Transform t = MobKit.Node("Point", boiler.transform).transform; t.position = new Vector3(x, 0f, 0f); return t; }).ToArray();
		// Two points, at x 9 and x 11, go off 0.5 s and 1.5 s in, using effect codes 1 and 2.
		hot.explosionDelays = new[] { 0.5f, 1.5f };
		hot.firstColor = Color.gray;
		hot.phaseAHotColor = Color.red;
		hot.changedColor = Color.red;
		hot.phaseBHotColor = Color.white;
		hot.phaseADuration = hot.phaseBDuration = 1f;
		boiler.SetActive(true);
		// The zombie stands 3 m beyond the far point and 4 m to the side.
		Mob mob = LevelKit.Zombie(new Vector3(13f, 0f, 4f));
		Engine.Run(1f);
		InputState.SetKey(KeyCode.I, true);
		Engine.Run(0.6f);
		// 0.6 s after the key only the first point's blast exists, with radius 3.
		Explosion first = Assert.Single(Object.FindObjectsOfType<Explosion>());
		Assert.Equal(3f, first.radius);
		Color color = mesh.renderer.material.GetColor("_Color");
		// A linear blend from gray (g 0.5) toward red (g 0) over the 1 s phase A gives 0.5 × 0.4 =
		// 0.2 at 0.6 s, the middle of the range.
		Assert.InRange(color.g, 0.15f, 0.25f);
		Engine.Run(0.6f);
		// By 1.2 s the mesh has switched to the self-lit shader and the steam emitter is on.
		Assert.Equal("Self-Illumin/Diffuse", mesh.renderer.material.shader.name);
		Assert.True(boiler.GetComponentInChildren<ParticleEmitter>().emit);
		Engine.Run(0.4f);
		// Shaking moves the mesh off its local origin, and the largest blast has radius 6.
		Assert.NotEqual(Vector3.zero, mesh.transform.localPosition);
		Assert.Equal(6f, Object.FindObjectsOfType<Explosion>().Max(e => e.radius));
		Assert.True(Engine.RunUntil(() => boiler == null, 0.5f));
		// The zombie outlives the boiler's removal and dies within 2 s after it.
		Assert.False(mob.isDead);
		Assert.True(Engine.RunUntil(() => mob.isDead, 2f));
	}
}

public class ExplosiveProjectileTests : GameTest
{
	// a rocket flying at 10 m/s toward the player (at the origin), from x, at chest height, with its smoke trail
	internal static T Rocket<T>(float x) where T : MonoBehaviour
	{
		GameObject go = new GameObject("Rocket");
		go.SetActive(false);
		go.transform.position = new Vector3(x, 1f, 0f);
		go.transform.rotation = Quaternion.LookRotation(Vector3.left);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(-10f, 0f, 0f);
		// The trail child has a SelfDestroyInTime component.
		GameObject trail = MobKit.Node("Trail", go.transform, typeof(SelfDestroyInTime));
		T rocket = go.AddComponent<T>();
		// The fields are set by name because T may be either rocket type. The mask lets it hit the
		// Default, Player and Shootable layers.
		typeof(T).GetField("explosionGO0").SetValue(rocket, LevelKit.ExplosionPrefab("effect_rocketBlast"));
		typeof(T).GetField("failExplosionGO0").SetValue(rocket, LevelKit.ExplosionPrefab("effect_rocketFail"));
		typeof(T).GetField("layerMask").SetValue(rocket, (LayerMask)(1 << Scene.Layer.Default | 1 << Scene.Layer.Player | 1 << Scene.Layer.Shootable));
		go.SetActive(true);
		return rocket;
	}

	/// <summary>
	/// Wall makes a 0.5 m thick, 3 m high wall across the rocket's path at x.
	/// </summary>
	internal static GameObject Wall(float x)
	{
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(x, 1f, 0f);
		wall.AddComponent<BoxCollider>().size = new Vector3(0.5f, 3f, 3f);
		return wall;
	}

	[Fact]
	public void ItBlowsUpOnThePlayerAndLeavesItsTrailBehind()
	{
		shooterRoot player = LevelKit.Boot();
		ExplosiveProjectile rocket = Rocket<ExplosiveProjectile>(8f);
		Transform trail = rocket.transform.Find("Trail");
		Assert.True(Engine.RunUntil(() => rocket == null, 1.5f));
		// The log line records the x where the blast was set off, here the player at 0.
		Assert.Contains("effect_rocketBlast(Clone) set off at 0", Engine.log);
		Assert.True(player.hitPoint < player.hitPointMax);
		Assert.True(trail != null);
		// The trail is detached from the rocket, so it outlives it.
		Assert.Null(trail.parent);
	}

	[Fact]
	public void ItKillsTheMobInItsWayFliesOnAndFizzlesOnAWall()
	{
		shooterRoot player = LevelKit.Boot();
		// The rocket starts at x 9 at 10 m/s, so it reaches the mob at x 6 in about 0.3 s, flies
		// on and fizzles on the wall at x 3, leaving the player unhurt.
		Mob mob = LevelKit.Zombie(new Vector3(6f, 0f, 0f));
		Wall(3f);
		Engine.Run(0.5f);
		ExplosiveProjectile rocket = Rocket<ExplosiveProjectile>(9f);
		Assert.True(Engine.RunUntil(() => mob.isDead, 0.5f));
		Assert.True(rocket != null);
		Assert.True(Engine.RunUntil(() => rocket == null, 0.5f));
		Assert.Contains("effect_rocketFail(Clone) set off at 3", Engine.log);
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
	}

	[Fact]
	public void AnInvulnerablePlayerLetsItThroughAndAShotBringsItDown()
	{
		shooterRoot player = LevelKit.Boot();
		player.isImmortal = true;
		ExplosiveProjectile rocket = Rocket<ExplosiveProjectile>(3f);
		Engine.Run(0.5f);
		// From x 3 at 10 m/s it is near x -2 after 0.5 s, past the immortal player with no blast.
		Assert.True(rocket.transform.position.x < -1f);
		Assert.Null(Object.FindObjectOfType<Explosion>());
		// The ShootableObject is added here, and a gun hit on it sets off the fail effect at once.
		// The rocket is gone by the next step.
		GameObject body = MobKit.Node("Body", rocket.transform, typeof(ShootableObject));
		body.GetComponent<ShootableObject>().myShotMaster = rocket.gameObject;
		body.GetComponent<ShootableObject>().SendHitByGun(player.GetComponentsInChildren<Gun>(true).Last());
		Assert.Contains(Engine.log, l => l.StartsWith("effect_rocketFail(Clone) set off"));
		Engine.Step();
		Assert.True(rocket == null);
	}
}

public class ExplosiveProjectile2Tests : GameTest
{
	[Fact]
	public void OnlyThePlayerSetsOffTheRealBlastAndTheArtifactItHitsIsDamaged()
	{
		shooterRoot player = LevelKit.Boot();
		// The 30-point artifact stands at x 4, in the rocket's path.
		Artifact artifact = ArtifactTests.MakeArtifact(30);
		artifact.transform.position = new Vector3(4f, 1f, 0f);
		Engine.Run(0.5f);
		ExplosiveProjectile2 rocket = ExplosiveProjectileTests.Rocket<ExplosiveProjectile2>(8f);
		Assert.True(Engine.RunUntil(() => rocket == null, 1f));
		// The fail effect goes off at the artifact, which drops 20 points to 10, and the player is
		// unhurt.
		Assert.Contains("effect_rocketFail(Clone) set off at 4", Engine.log);
		Assert.Equal(10, artifact.hitPoint);
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
		// With the artifact removed, a second rocket reaches the player and hurts him.
		Object.Destroy(artifact.gameObject);
		Engine.Step();
		rocket = ExplosiveProjectileTests.Rocket<ExplosiveProjectile2>(8f);
		Assert.True(Engine.RunUntil(() => rocket == null, 1.5f));
		Assert.True(player.hitPoint < player.hitPointMax);
	}
}

public class ArtifactTests : GameTest
{
	// the artifact of a stage with its HP bar, its light parts and the glow that goes off when it breaks
	internal static Artifact MakeArtifact(int hitPoints)
	{
		GameObject go = new GameObject("Object_SF_core");
		go.SetActive(false);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		Artifact artifact = go.AddComponent<Artifact>();
		artifact.MaxHitPoint = hitPoints;
		artifact.effectHit0 = Engine.CreatePrefab("effect_hit");
		GameObject bar = new GameObject("HPBar");
		artifact.myHPUIFilledSprite = MobKit.Node("Fill", bar.transform, typeof(UISprite)).GetComponent<UISprite>();
		artifact.myHPUILabel = MobKit.Node("Label", MobKit.Node("Top", bar.transform).transform, typeof(UILabel)).GetComponent<UILabel>();
		// These objects stand at the scene root; the break turns off both renderers and removes
		// SmallerLines and the glow.
		new GameObject("LightCylinder").AddComponent<MeshRenderer>();
		new GameObject("Cylinder2").AddComponent<MeshRenderer>();
		new GameObject("SmallerLines");
		new GameObject("effect_glowSomethingB").AddComponent<ParticleSystem>().gameObject.AddComponent<Effect_glowSomethingB>();
		go.SetActive(true);
		return artifact;
	}

	[Fact]
	public void BlowsAndShotsWearItDownOnItsBarUntilItBreaksAndGoesDark()
	{
		shooterRoot player = LevelKit.Boot();
		Artifact artifact = MakeArtifact(30);
		Engine.Step();
		// A blow costs 2 points (30 to 28) and a shot 20 (28 to 8).
		artifact.MeleeHitMe();
		Assert.Equal("28/30", artifact.myHPUILabel.text);
		Assert.Equal(28f / 30f, artifact.myHPUIFilledSprite.fillAmount, 3);
		artifact.RangeHitMe();
		Assert.Equal(8, artifact.hitPoint);
		Assert.True(artifact.renderer.enabled);
		// On hard mode at stage level 20 a blow costs 7 points (8 to 1).
		player.HardMode = true;
		player.NowStageLevel = 20;
		artifact.MeleeHitMe();
		Assert.Equal(1, artifact.hitPoint);
		// A shot with 1 point left breaks it, and it goes dark.
		artifact.RangeHitMe();
		Assert.False(artifact.renderer.enabled);
		Assert.False(GameObject.Find("LightCylinder").renderer.enabled);
		Assert.False(GameObject.Find("Cylinder2").renderer.enabled);
		Assert.Null(GameObject.Find("SmallerLines"));
		// The glow is gone within 6 s, while the artifact object itself remains.
		Engine.Run(6f);
		Assert.Null(GameObject.Find("effect_glowSomethingB"));
		Assert.True(artifact != null);
	}
}

public class Object_AngelHeartTests : GameTest
{
	[Fact]
	public void ShownByItsEventItBreaksOnTheThirdShot()
	{
		shooterRoot player = LevelKit.Boot();
		GameObject heart = new GameObject("AngelHeart");
		heart.SetActive(false);
		Object_AngelHeart angel = heart.AddComponent<Object_AngelHeart>();
		angel.DestroyEffect = Engine.CreatePrefab("effect_heartBreak");
		angel.DestroyEffect.SetActive(false);
		// Both the effect prefab and the shootable part start inactive; Do shows the part.
		angel.myShootableObject = MobKit.Node("ShootableObject", heart.transform, typeof(ShootableObject));
		angel.myShootableObject.GetComponent<ShootableObject>().myShotMaster = heart;
		angel.myShootableObject.SetActive(false);
		heart.SetActive(true);
		Engine.Step();
		angel.Do();
		Assert.True(angel.myShootableObject.activeSelf);
		Gun gun = player.GetComponentsInChildren<Gun>(true).Last();
		ShootableObject body = angel.myShootableObject.GetComponent<ShootableObject>();
		// An explosion message followed by two shots leaves the heart standing.
		heart.SendMessage("HitByExplosion", (Explosion)null);
		body.SendHitByGun(gun);
		body.SendHitByGun(gun);
		Engine.Step();
		Assert.True(heart != null);
		// The third shot removes it after a step, and the break effect instance is active.
		body.SendHitByGun(gun);
		Engine.Step();
		Assert.True(heart == null);
		Assert.True(GameObject.Find("effect_heartBreak(Clone)").activeSelf);
	}
}
