/*
 * Sets off blasts copied from ProjectileKit.Blast and checks damage to the player, the warning
 * effect, and the messages nearby objects receive, counted by ExplosionTestsReceiver. Blast places
 * each copy, applies the same Set arguments and activates it, so every test shares one set of
 * radii and damages.
 */
using UnityEngine;
using Xunit;

public class ExplosionTestsReceiver : MonoBehaviour
{
	public int hits, exploded;
	void HitByExplosion(Explosion e) { hits++; }
	void ExplodedNow() { exploded++; }
}

public class ExplosionTests : GameTest
{
	// a blast at position, as a barrel or a mine sets it off: 200 within 2 m, 100 within 4 m, hitting bodies within 3 m
	static Explosion Blast(Vector3 position, float delay)
	{
		GameObject go = Object.Instantiate(ProjectileKit.Blast(), position, Quaternion.identity) as GameObject;
		Explosion blast = go.GetComponent<Explosion>();
		blast.Set(delay, 10f, 100f, 200f, 3f, 2f, 6f, 0.6f, false, 4f);
		go.SetActive(true);
		return blast;
	}

	[Fact]
	public void AWarnedBlastBlowsAfterItsDelayKnockingDownThePlayerInItsCore()
	{
		shooterRoot player = ProjectileKit.Boot();
		Explosion blast = Blast(new Vector3(1f, 0f, 0f), 1f);
		// During the 1 s warning nothing is hurt. By 1.1 s the warning is off, and the player 1 m
		// away takes the full 200, is knocked down and counted once. The blast object is gone
		// within 6.1 s.
		blast.StartWarnAndDoIt();
		Engine.Run(0.9f);
		Assert.True(blast.effect_warning.activeSelf);
		Assert.Equal(0f, ProjectileKit.Damage);
		Engine.Run(0.2f);
		Assert.False(blast.effect_warning.activeSelf);
		Assert.Equal(200f, ProjectileKit.Damage, 1);
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.Equal(1, player.HitExplosion);
		Assert.True(Engine.RunUntil(() => blast == null, 6.1f));
	}

	[Fact]
	public void ThePlayerTakesTheOuterDamageInTheOuterRingAndNoneBeyond()
	{
		ProjectileKit.Boot();
		// 4.5 m lies past the 4 m outer ring, so no damage. 3 m lies between 2 and 4, so the outer
		// 100.
		Blast(new Vector3(-4.5f, 0f, 0f), 0f).JustDoIt();
		Assert.Equal(0f, ProjectileKit.Damage);
		Blast(new Vector3(3f, 0f, 0f), 0f).JustDoIt();
		Assert.Equal(100f, ProjectileKit.Damage, 1);
	}

	[Fact]
	public void BlowingDuringTheWarningBlowsOnceOnly()
	{
		ProjectileKit.Boot();
		ExplosionTestsReceiver barrel = Make<ExplosionTestsReceiver>("Barrel", new Vector3(10f, 0f, 0f));
		barrel.gameObject.AddComponent<SphereCollider>();
		Explosion blast = Blast(new Vector3(9f, 0f, 0f), 0.5f);
		blast.StartWarnAndDoIt();
		Engine.Step();
		// Blowing it by hand inside the 0.5 s warning hits the barrel once; the warning's own end
		// must not blow it again.
		blast.JustDoIt();
		Assert.Equal(1, barrel.hits);
		Engine.Run(1f);
		Assert.Equal(1, barrel.hits);
		Assert.False(blast.effect_warning.activeSelf);
	}

	[Fact]
	public void BodiesInRangeAreToldOnceThrownAndWhatBlewIsToldItBlew()
	{
		ProjectileKit.Boot();
		var mob = new GameObject("Mob");
		ExplosionTestsReceiver mobEar = mob.AddComponent<ExplosionTestsReceiver>();
		mob.transform.position = new Vector3(10f, 0f, 0f);
		foreach (float y in new[] { 0.5f, 1.5f })
		{
			// Two shootable parts share the mob as master, both in range, yet the mob is told only
			// once.
			GameObject part = MobKit.Node("ShootableObject body", mob.transform, typeof(SphereCollider), typeof(Rigidbody), typeof(ShootableObject));
			part.transform.localPosition = new Vector3(0f, y, 0f);
			part.GetComponent<ShootableObject>().myShotMaster = mob;
			part.rigidbody.useGravity = false;
		}
		ExplosionTestsReceiver far = Make<ExplosionTestsReceiver>("Far", new Vector3(14f, 0f, 0f));
		far.gameObject.AddComponent<SphereCollider>();
		ExplosionTestsReceiver barrel = Make<ExplosionTestsReceiver>("Barrel", new Vector3(8f, 0f, 0f));
		barrel.gameObject.AddComponent<SphereCollider>();
		Explosion blast = Blast(new Vector3(8f, 0f, 0f), 0f);
		// The blast follows the barrel, so the barrel gets ExplodedNow instead of a hit. Far, 6 m
		// off and past the 3 m reach, gets nothing. The mob's parts are pushed toward positive x.
		blast.GetComponent<SimpleFollow>().theTarget = barrel.transform;
		blast.JustDoIt();
		Assert.Equal(1, mobEar.hits);
		Assert.Equal(0, far.hits);
		Assert.Equal(0, barrel.hits);
		Assert.Equal(1, barrel.exploded);
		Assert.True(mob.GetComponentInChildren<Rigidbody>().velocity.x > 0f);
	}
}
