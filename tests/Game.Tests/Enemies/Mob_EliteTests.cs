/*
 * Scenario tests for the elite SWAT and for EliteSoldier, its lone boss form; both are built by
 * the shared Swat helper and fought by a booted player. Engine.RunUntil gives each expected
 * behaviour a deadline in seconds, so the timings in these tests also act as upper limits.
 */
using UnityEngine;
using Xunit;

public class Mob_EliteTests : GameTest
{
	// the elite SWAT as its prefab holds it: the model "genSWAT" (Animator) holding a gun that aims on the elite's orders
	internal static T Swat<T>(Vector3 position) where T : Mob
	{
		// Make must already have set myCharaModelTransform, since the next line renames it.
		T m = MobKit.Make<T>(position, typeof(Animator));
		m.myCharaModelTransform.name = "genSWAT";
		MobKit.GiveGun(m).myMob = null;
		return MobKit.Wake(m);
	}

	[Fact]
	public void SpottingThePlayerItTumblesAsideStrafesFiringThrowsAFragAndFallsLeavingItsBody()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Elite m = Swat<Mob_Elite>(new Vector3(0f, 0f, 6.5f));
		m.Grenade = player.grenade_ob1;
		Assert.True(Engine.RunUntil(() => Mathf.Abs(m.transform.position.x) > 1.5f, 1f));
		Assert.True(Engine.RunUntil(() => player.ImHit == 2, 5f));
		// The two hits together cost exactly 100 hit points.
		Assert.Equal(100f, (float)player.hitPointMax - (float)player.hitPoint);
		Assert.InRange(Vector3.Distance(m.transform.position, player.transform.position), 4f, 6.5f);
		Assert.True(Engine.RunUntil(() => GameObject.Find("grenade_ob1 noAffect") != null, 6f));
		Grenade frag = GameObject.Find("grenade_ob1 noAffect").GetComponent<Grenade>();
		Assert.InRange(Vector3.Distance(frag.wannaBangPosition, player.transform.position), 0f, 4.01f);
		// The frag is aimed within 4.01 m of the player yet at least 4 m from the elite that threw
		// it.
		Assert.True(Vector3.Distance(frag.wannaBangPosition, m.transform.position) >= 4f);

		MobKit.ShootUntilDead(m);
		Engine.Run(4f);
		Assert.False(m.myGun.DrawLine);
		Engine.Run(6f);
		Assert.False(m == null);
	}
}

// EliteSoldier: the elite as a lone boss soldier: its own armour (half the gun's damage, 400 from a blast) and death.
public class EliteSoldierTests : GameTest
{
	[Fact]
	public void ItClosesInFiresTakesHalfAShotAndABlastKillsIt()
	{
		shooterRoot player = MobKit.Boot();
		EliteSoldier m = Mob_EliteTests.Swat<EliteSoldier>(new Vector3(0f, 0f, 9f));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 5f));
		// One hit costs 40 here, against 100 over two hits from Mob_Elite.
		Assert.Equal(40f, (float)player.hitPointMax - (float)player.hitPoint);
		Assert.InRange(Vector3.Distance(m.transform.position, player.transform.position), 4f, 6f);

		float damage = player.mySBPC.myGun_R.damageMin;
		MobKit.Shoot(m);
		// Assumes 200 starting hit points; a shot with damageMin 100 must cost between 35 and 65,
		// which is half the damage with 15% slack either way.
		Assert.InRange(200f - (float)m.hitPoint, 0.35f * damage, 0.65f * damage);
		m.SendMessage("HitByExplosion");
		Assert.True(m.isDead);
		Engine.Run(1f);
		Assert.Null(m.GetComponentInChildren<ShootableObject>());
		Assert.Equal(15, m.myAnimator.GetInteger("codeNumber"));
	}
}
