/*
 * Scenario tests for the fire-bat. It alerts on sight, lights its flame on the rush, and then
 * burns the player while standing still. Once shot down, its flame goes out and its blast hurts a
 * player standing beside it. Only bullet damage lowers its hit points.
 */
using UnityEngine;
using Xunit;

public class Mob_FirebatTests : GameTest
{
	// a fire-bat with its flame particles (JHFireBat_FireCollision) and the flame's reach, a trigger volume before it (JHFireColision)
	static Mob_Firebat Firebat(Vector3 position)
	{
		var m = MobKit.Make<Mob_Firebat>(position, typeof(Animator));
		GameObject flame = MobKit.Node("Flame", m.transform, typeof(ParticleSystem), typeof(JHFireBat_FireCollision));
		m.m_pFireParticle = flame.particleSystem;
		GameObject reach = MobKit.Node("FlameReach", m.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(JHFireColision));
		reach.rigidbody.isKinematic = true;
		BoxCollider box = reach.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 1f, 2f);
		// A centre at z 2 with a depth of 4 makes the reach run from the firebat to 4 m ahead, and
		// from the ground up to 2 m high.
		box.size = new Vector3(1.5f, 2f, 4f);
		m.m_pColision = reach.GetComponent<JHFireColision>();
		// A one-second mono clip: 44100 samples at 44100 Hz.
		m.tempAudio = AudioClip.Create("firebatBoom", 44100, 1, 44100, false);
		return MobKit.Wake(m);
	}

	[Fact]
	public void SpottingThePlayerItComesBurningHimAndShotDownItBlowsUp()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Firebat m = Firebat(new Vector3(0f, 0f, 6f));
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a1Alert, 1f));
		Assert.False(m.m_pFireParticle.isPlaying);
		Assert.True(Engine.RunUntil(() => m.currentMobAIState == Mob.MobAIState.a2OutToIn, 2f));
		Assert.True(m.m_pFireParticle.isPlaying);
		Assert.True(Engine.RunUntil(() => player.ImHit == 2, 4f));
		// The two burns together cost between 10 and 32 hit points.
		Assert.InRange((float)player.hitPointMax - (float)player.hitPoint, 10f, 32f);
		Assert.Equal(Mob.MobAIState.a2InStay, m.currentMobAIState);

		Assert.InRange(MobKit.ShootUntilDead(m), 5, 30);
		Assert.False(m.m_pFireParticle.isPlaying);
		// The player stands 1 m from the dying firebat so that its blast reaches him.
		player.SetMyTransform(m.transform.position + Vector3.right, 0f);
		float hp = player.hitPoint;
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 0.5f));
		Assert.Equal(hp - 200f, (float)player.hitPoint);
	}

	[Fact]
	public void OnlyBulletsHurtIt()
	{
		MobKit.Boot();
		Mob_Firebat m = Firebat(new Vector3(0f, 0f, 6f));
		Engine.Step();
		m.StartHit(300f, Mob.AttackType.explosion, Vector3.zero);
		m.StartHit(300f, Mob.AttackType.melee, Vector3.zero);
		// Explosion and melee hits of 300 each leave all 1000 points; a bullet of 300 then leaves
		// 700.
		Assert.Equal(1000f, (float)m.hitPoint);
		m.StartHit(300f, Mob.AttackType.bullet, Vector3.zero);
		Assert.Equal(700f, (float)m.hitPoint);
	}
}
