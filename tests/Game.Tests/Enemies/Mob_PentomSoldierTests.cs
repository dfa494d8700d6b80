/*
 * Drives Mob_PentomSoldier through three scenarios: it spots and shoots the player, then dies in
 * smoke and drops an item; it backs away once badly hurt; and it heads for the player when a
 * JHMobMng is present. Each test builds its mob through Pentom, then advances simulated time with
 * Engine.RunUntil and asserts on AI state, health and spawned objects.
 */
using UnityEngine;
using Xunit;

public class Mob_PentomSoldierTests : GameTest
{
	/// <summary>
	/// The gun, the phantom material and the psDie particle holder are all attached before
	/// MobKit.Wake, whose result is handed back to the caller.
	/// </summary>
	static Mob_PentomSoldier Pentom(Vector3 position)
	{
		var m = MobKit.Make<Mob_PentomSoldier>(position);
		MobKit.GiveGun(m);
		m.myTransparentMaterial = MobKit.Mat("phantom");
		GameObject smoke = Engine.CreatePrefab("psDie");
		smoke.AddComponent<ParticleSystem>();
		m.gameObject.AddComponent<JHPSDieParticle>().m_pParticle = smoke;
		return MobKit.Wake(m);
	}

	[Fact]
	public void PhantomSpotsThePlayerShootsHimThenDiesInSmokeAndDropsItsItem()
	{
		shooterRoot player = MobKit.Boot();
		Mob_PentomSoldier m = Pentom(new Vector3(0f, 0f, 5f));
		m.myItemCode = theOne.GOCode.HealthKit;
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2InStay, 3f));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 10f));
		// The test takes the player's full health as 1000, so one enemy shot must cost between 70
		// and 90 of it.
		Assert.InRange(1000f - (float)player.hitPoint, 70f, 90f);
		Material skin = m.GetComponentInChildren<SkinnedMeshRenderer>().material;
		Assert.StartsWith("phantom", skin.name);
		Assert.Equal(0.5f, skin.color.a);

		int kills = player.kills;
		MobKit.ShootUntilDead(m);
		Assert.Equal(kills + 1, (int)player.kills);
		// psDie(Clone) is the particle instance under the mob, and it must already be playing
		// right after the kill.
		Assert.True(m.transform.Find("psDie(Clone)").particleSystem.isPlaying);
		Assert.NotNull(GameObject.Find("HealthKit(Clone)"));
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
	}

	[Fact]
	public void BadlyHurtItBacksAwayFromThePlayer()
	{
		MobKit.Boot();
		Mob_PentomSoldier m = Pentom(new Vector3(0f, 0f, 4f));
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2InStay, 3f));
		// Setting hitPoint to 20 directly, without any hit, must push the mob into a2InToOut
		// within two seconds. Two seconds after that it must stand beyond 5 m, having started at 4
		// m.
		m.hitPoint = 20f;
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2InToOut, 2f));
		Engine.Run(2f);
		Assert.True(m.transform.position.z > 5f);
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutStay, 6f));
	}

	// in a siege (a mob manager in the level) a phantom goes for the player at once, also one the manager put on a route
	[Fact]
	public void InASiegeAPhantomOnARouteGoesForThePlayerItHasNotSeen()
	{
		MobKit.Boot();
		new GameObject("MobMng").AddComponent<JHMobMng>();
		Mob_PentomSoldier m = Pentom(new Vector3(0f, 0f, 20f));
		m.waypointNumber = 0;
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutToIn, 5f));
	}
}
