/*
 * Checks the alien with the booted player: rushing him, slashing him and dying to his shots; its
 * short sight at rest; and going for him in a siege when a JHMobMng is in the scene.
 */
using UnityEngine;
using Xunit;

public class Mob_AlienTests : GameTest
{
	[Fact]
	public void AlienRushesThePlayerSlashesHimBleedingAndDiesToHisShots()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Alien alien = MobKit.Wake(MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 5f), typeof(Animator)));
		Assert.True(Engine.RunUntil(() => alien.currentMobAIState == Mob.MobAIState.a2OutToIn, 3f));
		Assert.True(Engine.RunUntil(() => alien.currentMobAIState == Mob.MobAIState.a2InStay, 2f));
		// It stops within arm's reach, 1 to 1.4 m short of the player.
		Assert.InRange(alien.transform.position.z, 1f, 1.4f);
		// The player steps in to z 0.3, so the slash connects and leaves him bleeding.
		player.SetMyTransform(new Vector3(0f, 0f, 0.3f), 0f);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 1f));
		Assert.True(player.BleedingCounter > 0f);
		// At most 10 shots are fired, 0.3 s apart.
		for (int shots = 0; shots < 10 && !alien.isDead; shots++) { MobKit.Shoot(alien); Engine.Run(0.3f); }
		Assert.True(alien.isDead);
		Assert.Equal(25, (int)player.experiencePoint);
		GameObject go = alien.gameObject;
		// A destroyed Unity object compares equal to null, so this waits up to 12 s for the corpse
		// to be removed.
		Assert.True(Engine.RunUntil(() => go == null, 12f));
		Assert.Empty(MobKit.Faults());
	}

	[Fact]
	public void AnAlienAtRestSeesOnlyWhatIsWithinArmsReach()
	{
		shooterRoot player = MobKit.Boot(true);
		Mob_Alien alien = MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 3f), typeof(Animator));
		alien.transform.rotation = Quaternion.identity;
		MobKit.Wake(alien);
		Engine.Run(1f);
		Assert.Equal(Mob.MobAIState.a0Stay, alien.currentMobAIState);
		// Turned to face the player 3 m away, it still does not notice him.
		alien.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Engine.Run(2f);
		Assert.Equal(Mob.MobAIState.a0Stay, alien.currentMobAIState);
		// At 1.5 m it goes on alert within half a second.
		player.SetMyTransform(new Vector3(0f, 0f, 1.5f), 0f);
		Engine.Run(0.5f);
		Assert.Equal(Mob.MobAIState.a1Alert, alien.currentMobAIState);
	}

	// in a siege (a mob manager in the level) an alien goes for the player at once, also one the manager put on a route
	[Fact]
	public void InASiegeAnAlienOnARouteGoesForThePlayerItHasNotSeen()
	{
		MobKit.Boot(true);
		new GameObject("MobMng").AddComponent<JHMobMng>();
		Mob_Alien alien = MobKit.Make<Mob_Alien>(new Vector3(0f, 0f, 20f), typeof(Animator));
		// Only waypointNumber is set and no waypoint set is given, yet with the manager present it
		// goes for the player 20 m away within 5 s.
		alien.waypointNumber = 0;
		MobKit.Wake(alien);
		Assert.True(Engine.RunUntil(() => alien.currentMobAIState == Mob.MobAIState.a2OutToIn, 5f));
	}
}
