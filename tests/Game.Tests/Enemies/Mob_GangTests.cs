/*
 * Scenario test for the pistol gangster: he alerts on sight, fires while standing still, and his
 * UI label names the pistol. He dies to at most ten shots, counted as one kill worth 10
 * experience.
 */
using UnityEngine;
using Xunit;

public class Mob_GangTests : GameTest
{
	[Fact]
	public void GangsterSpotsThePlayerShootsHisPistolAndFallsToHisShots()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Gang gangster = MobKit.Make<Mob_Gang>(new Vector3(0f, 0f, 5.5f), typeof(Animator), typeof(HeadLookController));
		MobKit.GiveGun(gangster);
		MobKit.Wake(gangster);
		Engine.Run(0.5f);
		Assert.Equal(Mob.MobAIState.a1Alert, gangster.currentMobAIState);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 6f));
		Assert.Equal(Mob.MobAIState.a2InStay, gangster.currentMobAIState);
		Assert.StartsWith("[777777]Pistol", UILabelOf(gangster));
		for (int shots = 0; shots < 10 && !gangster.isDead; shots++) { MobKit.Shoot(gangster); Engine.Run(0.3f); }
		Assert.True(gangster.isDead);
		Assert.Equal(1, (int)player.KillCounter);
		Assert.Equal(10, (int)player.experiencePoint);
		Assert.Empty(MobKit.Faults());
	}

	/// <summary>
	/// Reads the text of the label at Center/Label under the mob's UI follow target.
	/// </summary>
	static string UILabelOf(Mob mob) { return mob.myUIFollowTarget.transform.Find("Center/Label").GetComponent<UILabel>().text; }
}
