/*
 * Tests Mob_Soldier as it notices the player, alerts, opens fire, dies and leaves its body, and as
 * it retreats once badly hurt. MakeSoldier returns an unwoken soldier with a head-look controller
 * and a gun, so a test can set fields such as isInitiallyHostile before MobKit.Wake.
 */
using UnityEngine;
using Xunit;

public class Mob_SoldierTests : GameTest
{
	static Mob_Soldier MakeSoldier(Vector3 position)
	{
		Mob_Soldier soldier = MobKit.Make<Mob_Soldier>(position, typeof(Animator), typeof(HeadLookController));
		MobKit.GiveGun(soldier);
		return soldier;
	}

	[Fact]
	public void SoldierSpotsThePlayerWarnsOpensFireAndItsBodyStaysWhenShot()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Soldier soldier = MobKit.Wake(MakeSoldier(new Vector3(0f, 0f, 5.5f)));
		Engine.Run(0.5f);
		Assert.Equal(Mob.MobAIState.a1Alert, soldier.currentMobAIState);
		// effect4(Clone) is the effect that appears with a1Alert.
		Assert.NotNull(GameObject.Find("effect4(Clone)"));
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 6f));
		Assert.Equal(Mob.MobAIState.a2InStay, soldier.currentMobAIState);
		// Up to ten shots are fired 0.3 s apart, and the loop stops as soon as the soldier dies.
		for (int shots = 0; shots < 10 && !soldier.isDead; shots++) { MobKit.Shoot(soldier); Engine.Run(0.3f); }
		Assert.True(soldier.isDead);
		Assert.Equal(1, (int)player.KillCounter);
		// One soldier kill grants 25 experience.
		Assert.Equal(25, (int)player.experiencePoint);
		Engine.Run(10f);
		Assert.False(soldier == null);
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void ABadlyHurtSoldierBacksAwayFromThePlayer()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Soldier soldier = MakeSoldier(new Vector3(0f, 0f, 4f));
		soldier.isInitiallyHostile = true;
		MobKit.Wake(soldier);
		Assert.True(Engine.RunUntil(() => soldier.currentMobAIState == Mob.MobAIState.a2InStay, 3f));
		// Hits go through StartHit, with the player's position as their source. 150 damage alone
		// must not start a retreat, but a further 20 must.
		soldier.StartHit(150f, Mob.AttackType.bullet, player.transform.position);
		Engine.Run(1f);
		Assert.NotEqual(Mob.MobAIState.a2InToOut, soldier.currentMobAIState);
		soldier.StartHit(20f, Mob.AttackType.bullet, player.transform.position);
		Assert.True(Engine.RunUntil(() => soldier.currentMobAIState == Mob.MobAIState.a2InToOut, 4f));
		float z = soldier.transform.position.z;
		Engine.Run(2f);
		// Over 2 s of retreat it moves 2 to 2.6 m further along z, away from the player.
		Assert.InRange(soldier.transform.position.z - z, 2f, 2.6f);
	}
}
