/*
 * Tests Mob_Sniper at long and short range, and AAAA alongside it. From 9 m the sniper puts an
 * Effect_snipe_Mob mark on the player, holds its aim about 2.5 s and hits for 400; shooting it
 * during the aim cancels the shot and removes the mark. At 4 m it uses ordinary rifle fire and
 * makes no mark. Rifleman is internal and shared: the tower tests and AAAATests build their mobs
 * with it too.
 */
using UnityEngine;
using Xunit;

public class Mob_SniperTests : GameTest
{
	internal static T Rifleman<T>(Vector3 position) where T : Mob
	{
		T m = MobKit.Make<T>(position, typeof(Animator));
		MobKit.GiveGun(m);
		return MobKit.Wake(m);
	}

	[Fact]
	public void FromAfarItMarksThePlayerAimsTwoAndAHalfSecondsAndSnipesThenFallsAndFades()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Sniper m = Rifleman<Mob_Sniper>(new Vector3(0f, 0f, 9f));
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Effect_snipe_Mob>() != null, 3f));
		Effect_snipe_Mob mark = Object.FindObjectOfType<Effect_snipe_Mob>();
		Assert.Equal(Mob.MobAIState.a2InStay, m.currentMobAIState);
		float aimed = Time.time;
		// One step after the mark appears, it must sit on the player to within 0.01 m.
		Engine.Step();
		Assert.InRange(Vector3.Distance(player.transform.position, mark.transform.position), 0f, 0.01f);
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 3f));
		// The hit lands 2.5 to 2.7 s after the mark was first seen.
		Assert.InRange(Time.time - aimed, 2.5f, 2.7f);
		// A snipe costs exactly 400 from full health.
		Assert.Equal((float)player.hitPointMax - 400f, (float)player.hitPoint);
		Engine.Step();
		// Unity's overloaded == reports a destroyed object as null, so this checks that the mark
		// was destroyed after the shot.
		Assert.True(mark == null);
		Assert.Equal(Mob.SolidAction.none, m.currentSolidAction);

		MobKit.ShootUntilDead(m);
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 6f));
		// From the start of the aim to the removal of the body takes 7 to 9 s, which includes the
		// snipe, the death and the fade.
		Assert.InRange(Time.time - aimed, 7f, 9f);
	}

	[Fact]
	public void AShotBreaksItsAim()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Sniper m = Rifleman<Mob_Sniper>(new Vector3(0f, 0f, 9f));
		// m_fSniperLateTime grows while the mob aims; waiting until it passes 0.5 makes sure the
		// aim is under way before the shot.
		Assert.True(Engine.RunUntil(() => m.m_fSniperLateTime > 0.5f, 4f));
		Effect_snipe_Mob mark = Object.FindObjectOfType<Effect_snipe_Mob>();
		MobKit.Shoot(m);
		Engine.Step();
		Assert.True(mark == null);
		// The shot resets the aim time to zero and the mark is gone one step later. Two quiet
		// seconds must then leave the player at 1000.
		Assert.Equal(0f, m.m_fSniperLateTime);
		Engine.Run(2f);
		Assert.Equal(1000f, (float)player.hitPoint);
	}

	[Fact]
	public void UpCloseItCrouchesAndFiresItsRifle()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Sniper m = Rifleman<Mob_Sniper>(new Vector3(0f, 0f, 4f));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 5f));
		Assert.InRange(1000f - (float)player.hitPoint, 70f, 90f);
		// At 4 m no mark is made; the 70 to 90 damage comes from normal fire.
		Assert.Null(Object.FindObjectOfType<Effect_snipe_Mob>());
	}
}

// AAAA: a stripped copy of the sniper kept in the game: a rifle soldier that sees twice its range and never snipes.
public class AAAATests : GameTest
{
	[Fact]
	public void ARifleSoldierThatFiresFromAfarGivesNoExperienceAndLeavesItsBody()
	{
		shooterRoot player = MobKit.Boot();
		// From 12 m away it still reaches the player within 6 s.
		AAAA m = Mob_SniperTests.Rifleman<AAAA>(new Vector3(0f, 0f, 12f));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 6f));
		Assert.InRange(1000f - (float)player.hitPoint, 70f, 90f);
		Assert.Null(Object.FindObjectOfType<Effect_snipe_Mob>());
		int experience = player.experiencePoint, kills = player.kills;
		MobKit.ShootUntilDead(m);
		Assert.Equal(kills + 1, (int)player.kills);
		// The kill is counted, but the experience stays unchanged.
		Assert.Equal(experience, (int)player.experiencePoint);
		Engine.Run(10f);
		// Ten seconds after death the object still exists, so the body stays.
		Assert.False(m == null);
	}
}
