/*
 * Scenario test for the fat gangster. He charges, and his melee lands about five seconds after the
 * swing starts, knocking the player down. Up to ten shots kill him for 25 experience, and his body
 * stays.
 */
using UnityEngine;
using Xunit;

public class Mob_GangFatTests : GameTest
{
	[Fact]
	public void FatGangsterChargesWindsUpAndKnocksThePlayerDownThenFallsToHisShots()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_GangFat fat = MobKit.Wake(MobKit.Make<Mob_GangFat>(new Vector3(0f, 0f, 5f), typeof(Animator)));
		Assert.True(Engine.RunUntil(() => fat.currentMobAIState == Mob.MobAIState.a2OutToIn, 3f));
		Assert.True(Engine.RunUntil(() => fat.currentSolidAction == Mob.SolidAction.melee, 3f));
		float swing = Time.time;
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 6f));
		// The wind-up from swing to damage lasts 4.9 to 5.1 s.
		Assert.InRange(Time.time - swing, 4.9f, 5.1f);
		Assert.Equal("KnockDown", player.playingActionName);
		for (int shots = 0; shots < 10 && !fat.isDead; shots++) { MobKit.Shoot(fat); Engine.Run(0.3f); }
		Assert.True(fat.isDead);
		Assert.Equal(25, (int)player.experiencePoint);
		Engine.Run(10f);
		Assert.False(fat == null);
		Assert.Empty(MobKit.Faults());
	}
}
