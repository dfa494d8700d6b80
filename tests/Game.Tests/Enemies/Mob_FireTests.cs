/*
 * Scenario tests for the fire mob. It idles until the player's noise range reaches it or a mob
 * manager appears, and then rushes him. If it reaches him it bursts, costing 50 hit points and
 * paralysing him; if it is shot on the way it dies without harming him. In both cases the boom
 * plays and the object is gone within 1.3 s.
 */
using UnityEngine;
using Xunit;

public class Mob_FireTests : GameTest
{
	// a fire with its flames (JHMob_Fire_End on the model: flame, embers and the boom it plays when it goes out) and its light
	static Mob_Fire Fire(Vector3 position, out JHMob_Fire_End end)
	{
		// The JHMob_Fire_End component goes on the model, which is where the next line looks for
		// it.
		var m = MobKit.Make<Mob_Fire>(position, typeof(JHMob_Fire_End));
		end = m.myCharaModelTransform.GetComponent<JHMob_Fire_End>();
		end.m_pParticle = new[] { MobKit.Node("Flame", end.transform, typeof(ParticleSystem)).particleSystem };
		end.m_pBoom = MobKit.Node("Boom", end.transform, typeof(ParticleSystem)).particleSystem;
		end.m_pParicleObj = MobKit.Node("Embers", end.transform);
		m.m_pPointLight = MobKit.Node("FireLight", m.transform, typeof(Light));
		return MobKit.Wake(m);
	}

	[Fact]
	public void HearingThePlayerItRushesAtHimAndBurstsParalysingHim()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Fire m = Fire(new Vector3(0f, 0f, 5f), out JHMob_Fire_End end);
		Engine.Run(0.5f);
		Assert.True(m.currentMobAIState == Mob.MobAIState.a0Stay || m.currentMobAIState == Mob.MobAIState.a0Move);
		// An 8 m noise range reaches the fire 5 m away.
		player.wannaNoiseRange = 8f;
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutToIn, 1f));
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => MobKit.Dead(m), 3f));
		// The burst takes the player from 1000 to 950.
		Assert.Equal(950f, (float)player.hitPoint);
		Assert.True(player.isParalized);
		Assert.True(end.m_pBoom.isPlaying);
		// The embers and the light are both destroyed once the fire dies.
		Assert.True(end.m_pParicleObj == null && m.m_pPointLight == null);
		Assert.True(Engine.RunUntil(() => go == null, 1.3f));
		// The whole run, from boot to the object's removal, fits between 2 and 3.5 s of game time.
		Assert.InRange(Time.time, 2f, 3.5f);
	}

	[Fact]
	public void ShotDownOnTheWayItGoesOutWithoutHurtingThePlayer()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Fire m = Fire(new Vector3(0f, 0f, 5f), out JHMob_Fire_End end);
		Engine.Step();
		player.wannaNoiseRange = 8f;
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutToIn, 1f));
		int kills = player.kills;
		MobKit.ShootUntilDead(m);
		Assert.Equal(kills + 1, (int)player.kills);
		Assert.True(end.m_pBoom.isPlaying);
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 1.3f));
		// Still 1000, because it was shot down before it reached him.
		Assert.Equal(1000f, (float)player.hitPoint);
		Assert.False(player.isParalized);
	}

	// when a siege starts (a mob manager comes into the level) a wandering fire rushes the player at once, though it has not heard him
	[Fact]
	public void WhenASiegeStartsAWanderingFireRushesThePlayerItHasNotHeard()
	{
		MobKit.Boot();
		Mob_Fire m = Fire(new Vector3(0f, 0f, 20f), out JHMob_Fire_End end);
		Engine.Run(1f);
		Assert.True(m.currentMobAIState == Mob.MobAIState.a0Stay || m.currentMobAIState == Mob.MobAIState.a0Move);
		// The manager's arrival alone starts the rush; no noise is made.
		new GameObject("MobMng").AddComponent<JHMobMng>();
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutToIn, 3f));
	}
}
