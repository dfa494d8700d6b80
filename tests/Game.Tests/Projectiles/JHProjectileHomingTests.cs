/*
 * Checks the homing missile's steering and speed. Launch places a missile at a point, facing a
 * heading, with speed 5, turn rate 180 and an aim point 1 m above its target. The tests then show
 * that the missile heads for the player rather than the transform it was assigned, and that it
 * moves slower while the target lies well off its nose.
 */
using UnityEngine;
using Xunit;

public class JHProjectileHomingTests : GameTest
{
	static JHProjectileHoming Launch(Vector3 from, Vector3 heading)
	{
		JHProjectileHoming m = Make<JHProjectileHoming>("Missile", from);
		m.transform.rotation = Quaternion.LookRotation(heading);
		m.moveSpeed = 5f; m.rotateSpeed = 180f; m.targetOffset = new Vector3(0f, 1f, 0f);
		return m;
	}

	[Fact]
	public void TheMissileHuntsThePlayerWhateverTargetItWasGiven()
	{
		shooterRoot player = ProjectileKit.Boot();
		JHProjectileHoming m = Launch(new Vector3(8f, 1f, 0f), Vector3.forward);
		m.target = new GameObject("Decoy").transform;
		Engine.Step();
		player.SetMyTransform(new Vector3(0f, 0f, 6f), 0f);
		// The goal (0, 1, 6) is the player's new position plus the 1 m offset, so the missile is
		// only counted as arriving when it reaches the player.
		Assert.True(Engine.RunUntil(() => Vector3.Distance(m.transform.position, new Vector3(0f, 1f, 6f)) < 0.3f, 6f));
	}

	[Fact]
	public void ItSlowsDownWhileTheTargetIsFarOffItsNose()
	{
		ProjectileKit.Boot();
		JHProjectileHoming away = Launch(new Vector3(8f, 1f, 0f), Vector3.right), facing = Launch(new Vector3(-8f, 1f, 0f), Vector3.right);
		Engine.Step();
		Vector3 a = away.transform.position, f = facing.transform.position;
		Engine.Step();
		// The expected values assume a 0.02 s step. The missile at -8 faces the player at the
		// origin and moves 5 × 0.02 = 0.1 m. The one at +8 has the player behind it and moves 0.46
		// × 0.1 = 0.046 m. Both are checked to three decimals.
		Assert.Equal(0.46f * 5f * 0.02f, Vector3.Distance(a, away.transform.position), 3);
		Assert.Equal(5f * 0.02f, Vector3.Distance(f, facing.transform.position), 3);
	}
}
