/*
 * Tests Mob_Zombie: its sight range, its bite and its drop, the flinch window in which it ignores
 * shots, and fake-dead zombies woken by number through the mobs manager.
 */
using UnityEngine;
using Xunit;

public class Mob_ZombieTests : GameTest
{
	[Fact]
	public void ZombieSeesThePlayerShamblesUpBitesAndFallsToHisShotsLeavingItsDrop()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Zombie zombie = MobKit.Make<Mob_Zombie>(new Vector3(0f, 0f, 6f));
		zombie.myItemCode = theOne.GOCode.HealthKit;
		MobKit.Wake(zombie);
		Engine.Run(2f);
		// At 6 m it stays idle for 2 s; at 3 m it comes for the player, bites within 3 s and ends
		// up within 1.2 m of him.
		Assert.Equal(Mob.MobAIState.a0Stay, zombie.currentMobAIState);
		player.SetMyTransform(new Vector3(0f, 0f, 3f), 0f);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 3f));
		Assert.Equal(Mob.MobAIState.a2OutToIn, zombie.currentMobAIState);
		Assert.InRange(Vector3.Distance(zombie.transform.position, player.transform.position), 0f, 1.2f);
		for (int shots = 0; shots < 10 && !zombie.isDead; shots++) { MobKit.Shoot(zombie); Engine.Run(0.3f); }
		Assert.True(zombie.isDead);
		Assert.Equal(1, (int)player.kills);
		// A zombie is worth 10 experience.
		Assert.Equal(10, (int)player.experiencePoint);
		Assert.NotNull(GameObject.Find("HealthKit(Clone)"));
		int slot = zombie.indexNumber;
		Assert.True(Engine.RunUntil(() => zombie == null, 12f));
		// Its mobAs slot, read before removal, must be cleared once the object is gone.
		Assert.Null(Scene.One.oneMobsManager.mobAs[slot]);
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void AFlinchingZombieIgnoresFurtherShots()
	{
		MobKit.Boot(true);
		// With damageRandom at 0, each shot deals exactly damageMin.
		MobKit.PlayerGun.damageRandom = 0f;
		Mob_Zombie zombie = MobKit.Wake(MobKit.Make<Mob_Zombie>(new Vector3(0f, 0f, 6f)));
		Engine.Step();
		MobKit.PlayerGun.damageMin = 30f;
		// Two 30-damage shots back to back take only 30 off, from 100 to 70, because the second
		// lands during the flinch. After 0.3 s a third shot takes it to 40.
		MobKit.Shoot(zombie);
		MobKit.Shoot(zombie);
		Assert.Equal(70f, (float)zombie.hitPoint);
		Engine.Run(0.3f);
		MobKit.Shoot(zombie);
		Assert.Equal(40f, (float)zombie.hitPoint);
	}

	[Fact]
	public void AFakeDeadZombieLiesUnhittableUntilItsWakeNumberIsCalledThenGoesForThePlayer()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Zombie zombie = MobKit.Make<Mob_Zombie>(new Vector3(0f, 0f, 1f));
		zombie.mustFakeDead = true;
		// With wakeNumber 3, WakeMobs with 2 leaves it lying, while WakeMobs with 3 gets it up
		// within 1.3 s to go for the player.
		zombie.wakeNumber = 3;
		MobKit.Wake(zombie);
		Engine.Run(2f);
		// Lying 1 m from the player for 2 s, it stays unshootable and does no harm.
		Assert.False(zombie.myShootableObject.gameObject.activeSelf);
		Assert.Equal(player.hitPointMax, player.hitPoint);
		Scene.One.oneMobsManager.WakeMobs(2, 0.2f, true);
		Engine.Run(1f);
		Assert.False(zombie.myShootableObject.gameObject.activeSelf);
		Scene.One.oneMobsManager.WakeMobs(3, 0.2f, true);
		Assert.True(Engine.RunUntil(() => zombie.myShootableObject.gameObject.activeSelf, 1.3f));
		Assert.Equal(Mob.MobAIState.a2OutToIn, zombie.currentMobAIState);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 2f));
	}
}
