/*
 * Tests both watcher types, and how watchers react in a siege or on a route. PhaseBall builds the
 * projectile the basic watcher fires: a ProjectileBall at speed 8 carrying an ExplosiveProjectile2
 * with a phase blast and a player-and-wall layer mask. Mob_Watcher_0609 needs a Microwave child
 * with a LineRenderer, whose enabled state shows its gaze. The route and siege tests check that
 * the mob manager or heard noise moves a watcher out of its idle states.
 */
using UnityEngine;
using Xunit;

// Mob_Watcher (fires phase balls) and Mob_Watcher_0609 (paralysing gaze).
public class Mob_WatcherTests : GameTest
{
	static GameObject PhaseBall()
	{
		GameObject blast = MobKit.Blast("effect_phaseBlast");
		GameObject ball = Engine.CreatePrefab("phaseBall");
		// The chained assignment sets speedB first and then speed, both to 8.
		ball.AddComponent<ProjectileBall>().speed = ball.GetComponent<ProjectileBall>().speedB = 8f;
		ExplosiveProjectile2 explosive = ball.AddComponent<ExplosiveProjectile2>();
		explosive.explosionGO0 = blast;
		// The layers are combined as a bit mask, one bit per layer number.
		explosive.layerMask = 1 << Scene.Layer.Player | 1 << Scene.Layer.Wall;
		return ball;
	}

	[Fact]
	public void WatcherSpotsThePlayerFiresPhaseBallsThatBlastHimAndDiesToHisShots()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Watcher watcher = MobKit.Make<Mob_Watcher>(new Vector3(0f, 0f, 6f), typeof(Animator));
		watcher.phaseBall0 = PhaseBall();
		MobKit.Wake(watcher);
		float woke = Time.time;
		Assert.True(Engine.RunUntil(() => watcher.currentMobAIState == Mob.MobAIState.a2InStay, 3f));
		// A fired ball is looked up under the name phaseBall(Clone) noAffect.
		Assert.True(Engine.RunUntil(() => GameObject.Find("phaseBall(Clone) noAffect") != null, 2f));
		// The first ball must appear 2.5 to 3.2 s after waking.
		Assert.InRange(Time.time - woke, 2.5f, 3.2f);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 2f));
		// One blast costs 100, compared in whole units.
		Assert.Equal(100f, player.hitPointMax - player.hitPoint, 0);
		for (int shots = 0; shots < 10 && !watcher.isDead; shots++) { MobKit.Shoot(watcher); Engine.Run(0.3f); }
		// A watcher is worth 50 experience.
		Assert.Equal(50, (int)player.experiencePoint);
		GameObject go = watcher.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void Watcher0609GazesThePlayerStiffAndBacksOffWhenHeComesNear()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Watcher_0609 watcher = MobKit.Make<Mob_Watcher_0609>(new Vector3(0f, 0f, 6f), typeof(Animator));
		GameObject beam = MobKit.Node("Microwave", watcher.transform, typeof(LineRenderer), typeof(ParticleSystem));
		MobKit.Wake(watcher);
		Assert.True(Engine.RunUntil(() => player.isDebuffed, 3f));
		Assert.True(beam.renderer.enabled);
		// Once the player is 3 m away it moves off in a2InMove, and a second later it is beyond z
		// = 6.5 while the debuff still holds.
		player.SetMyTransform(new Vector3(0f, 0f, 3f), 0f);
		Assert.True(Engine.RunUntil(() => watcher.currentMobAIState == Mob.MobAIState.a2InMove, 2f));
		Engine.Run(1f);
		Assert.True(watcher.transform.position.z > 6.5f);
		Assert.True(player.isDebuffed);
		for (int shots = 0; shots < 10 && !watcher.isDead; shots++) { MobKit.Shoot(watcher); Engine.Run(0.3f); }
		// Its death turns the beam renderer off.
		Assert.False(beam.renderer.enabled);
		Assert.Equal(50, (int)player.experiencePoint);
		Assert.Empty(MobKit.Faults());
	}

	// in a siege (a mob manager in the level) a watcher goes for the player at once, also one the manager put on a route
	[Fact]
	public void InASiegeAWatcherOnARouteGoesForThePlayerItHasNotSeen()
	{
		MobKit.Boot(true);
		new GameObject("MobMng").AddComponent<JHMobMng>();
		Mob_Watcher watcher = MobKit.Make<Mob_Watcher>(new Vector3(0f, 0f, 20f), typeof(Animator));
		watcher.phaseBall0 = PhaseBall();
		// Set on route 0 and 20 m away, it must still reach a2OutToIn within 5 s.
		watcher.waypointNumber = 0;
		MobKit.Wake(watcher);
		Assert.True(Engine.RunUntil(() => watcher.currentMobAIState == Mob.MobAIState.a2OutToIn, 5f));
	}

	// a 0609 watcher walking its route still hears the player and turns to him
	[Fact]
	public void Watcher0609OnItsRouteHearsThePlayer()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Watcher_0609 watcher = MobKit.Make<Mob_Watcher_0609>(new Vector3(0f, 0f, 9f), typeof(Animator));
		MobKit.Node("Microwave", watcher.transform, typeof(LineRenderer), typeof(ParticleSystem));
		MobKit.Route(watcher);
		MobKit.Wake(watcher);
		// It must first be walking the route set by MobKit.Route.
		Assert.True(Engine.RunUntil(() => watcher.currentMobAIState == Mob.MobAIState.a0Move, 5f));
		// The noise range is then set inside the predicate, so it is written again before every
		// check until the watcher reaches a1Alert.
		Engine.Run(1f);
		// the player keeps running about
		Assert.True(Engine.RunUntil(() => { player.wannaNoiseRange = 12f; return watcher.currentMobAIState == Mob.MobAIState.a1Alert; }, 2f));
	}
}
