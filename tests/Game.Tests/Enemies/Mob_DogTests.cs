/*
 * Tests the dog mob, which fires SmallRocket missiles, and the rocket on its own. RocketPrefab
 * builds the missile prefab that both classes use, and Fire instantiates it with set damages
 * before activating it.
 */
using UnityEngine;
using Xunit;

public class Mob_DogTests : GameTest
{
	// the dog's missile prefab: SmallRocket with its blast (SimpleFollow, Explosion) and a smoke trail left to fade
	internal static SmallRocket RocketPrefab()
	{
		SmallRocket rocket = Engine.CreatePrefab("SmallRocket").AddComponent<SmallRocket>();
		GameObject blast = MobKit.Blast("effect_rocketBlast");
		rocket.explosionGO0 = blast;
		// The trail's self-destruct starts disabled; the rocket test expects it enabled and
		// unparented once the rocket blows, so the trail then goes on its own.
		MobKit.Node("Trail", rocket.transform, typeof(SelfDestroyInTime)).GetComponent<SelfDestroyInTime>().enabled = false;
		return rocket;
	}

	[Fact]
	public void ItFiresMissilesAtThePlayerShrugsOffShotsAndBlowsUpWhenDestroyed()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Dog m = MobKit.Make<Mob_Dog>(new Vector3(0f, 0f, 6f), typeof(Animator));
		m.phaseBall0 = RocketPrefab().gameObject;
		MobKit.Wake(m);
		// The test finds a fired rocket by its clone name with the " noAffect" suffix.
		Assert.True(Engine.RunUntil(() => GameObject.Find("SmallRocket(Clone) noAffect") != null, 2f));
		Assert.Equal(Mob.MobAIState.a2OutToIn, m.currentMobAIState);
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 1f));
		// The missile leaves the player 900 hit points.
		Assert.Equal(900f, (float)player.hitPoint);
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2InStay, 1f));
		// It halts between 4 and 4.6 m from the player.
		Assert.InRange(m.transform.position.z, 4f, 4.6f);

		MobKit.Shoot(m);
		Engine.Step();
		// A shot does not throw it into the hit action.
		Assert.NotEqual(Mob.SolidAction.hit, m.currentSolidAction);
		// 15 to 40 shots destroy it, after which an Explosion is in the scene and the dog's object
		// is gone within 1.5 s.
		Assert.InRange(MobKit.ShootUntilDead(m), 15, 40);
		Assert.NotNull(Object.FindObjectOfType<Explosion>());
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 1.5f));
	}
}

public class SmallRocketTests : GameTest
{
	static SmallRocket Fire(Vector3 from)
	{
		SmallRocket rocket = Object.Instantiate(Mob_DogTests.RocketPrefab(), from, Quaternion.identity) as SmallRocket;
		rocket.damageOf1st = 101f;
		rocket.damageOf2nd = 100f;
		// The rocket is activated only after its damage fields are set.
		rocket.gameObject.SetActive(true);
		return rocket;
	}

	[Fact]
	public void ItFliesStraightAndBlowsAtTheFirstThingInItsWayLeavingItsTrail()
	{
		shooterRoot player = MobKit.Boot();
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0f, 1f, 10f);
		wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		SmallRocket rocket = Fire(new Vector3(0f, 1f, 3f));
		GameObject trail = rocket.transform.Find("Trail").gameObject;
		Engine.Run(0.5f);
		// After 0.5 s from z 3 it is near z 7, about 8 m a second, straight along +z.
		Assert.InRange(rocket.transform.position.z, 6.8f, 7.2f);
		Assert.True(Engine.RunUntil(() => rocket == null, 0.5f));
		Explosion blast = Object.FindObjectOfType<Explosion>();
		// The wall's box is centred on z 10 and is 1 m deep, so its near face is at z 9.5, where
		// the blast appears.
		Assert.InRange(blast.transform.position.z, 9.4f, 9.6f);
		Assert.True(trail.GetComponent<SelfDestroyInTime>().enabled);
		Assert.Null(trail.transform.parent);
		// Flying away from the player at the origin, it leaves him unhurt.
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
	}

	[Fact]
	public void ItPassesThroughAPlayerWhoCannotBeHurtAndBlowsAtTheEndOfItsReach()
	{
		shooterRoot player = MobKit.Boot();
		player.isImmortal = true;
		SmallRocket rocket = Fire(new Vector3(0f, 1f, -3f));
		Engine.Run(1f);
		// Starting behind him at z −3, it flies through the immortal player instead of blowing up.
		Assert.True(rocket.transform.position.z > 4f);
		Assert.True(Engine.RunUntil(() => rocket == null, 2f));
		// With nothing hit, it blows up near z 17, about 20 m from where it started.
		Assert.InRange(Object.FindObjectOfType<Explosion>().transform.position.z, 16.9f, 17.2f);
	}
}
