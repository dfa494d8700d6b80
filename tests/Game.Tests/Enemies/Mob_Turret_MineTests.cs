/*
 * Checks that a friendly Mob_Turret_Mine sentry targets mobs: it kills the nearer of two zombies
 * first, then the farther one, and never hurts the player.
 */
using UnityEngine;
using Xunit;

public class Mob_Turret_MineTests : GameTest
{
	static Mob_Zombie Zombie(Vector3 position)
	{
		Mob_Zombie zombie = MobKit.Make<Mob_Zombie>(position);
		zombie.transform.rotation = Quaternion.identity;
		return MobKit.Wake(zombie);
	}

	[Fact]
	public void SentryShootsTheNearestMobDeadThenTheNext()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Turret_Mine sentry = MobKit.Make<Mob_Turret_Mine>(new Vector3(1.5f, 0f, 1f));
		sentry.transform.rotation = Quaternion.identity;
		// The sentry's own body is untagged and its gun is marked Friendly before it wakes.
		sentry.transform.Find("ShootableObject body").tag = "Untagged";
		MobKit.GiveGun(sentry).Friendly = true;
		MobKit.Wake(sentry);
		// From the sentry at (1.5, 0, 1), near is about 4.1 m away and far about 7.4 m away.
		Mob_Zombie far = Zombie(new Vector3(-1f, 0f, 8f)), near = Zombie(new Vector3(0.5f, 0f, 5f));
		Assert.True(Engine.RunUntil(() => near.isDead, 3f));
		Assert.False(far.isDead);
		Assert.Equal(Mob.MobAIState.a2InStay, sentry.currentMobAIState);
		Assert.True(Engine.RunUntil(() => far.isDead, 4f));
		Assert.Equal(player.hitPointMax, player.hitPoint);
		Assert.Empty(MobKit.Faults());
	}
}
