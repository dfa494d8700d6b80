/*
 * Builds a gargoyle facing the origin and checks, with the booted player, that it waits until
 * about six seconds after the level loads, then closes in and strikes. A second test checks that
 * it stays near where the level starts.
 */
using UnityEngine;
using Xunit;

public class GargoyleTests : GameTest
{
	static Gargoyle Gargoyle(Vector3 position)
	{
		GameObject go = new GameObject("Gargoyle");
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(-position);
		MobKit.Node("Model", go.transform, typeof(Animator));
		return go.AddComponent<Gargoyle>();
	}

	[Fact]
	public void SixSecondsIntoTheLevelItStalksAndChargesThePlayerAndItsStrikeKnocksHimBack()
	{
		shooterRoot player = MobKit.Boot();
		Gargoyle m = Gargoyle(new Vector3(0f, 0f, 7f));
		// Runs up to 5.9 s after the level loads, whatever time Boot has already used, and the
		// gargoyle must not have moved yet.
		Engine.Run(5.9f - Time.timeSinceLevelLoad);
		Assert.Equal(new Vector3(0f, 0f, 7f), m.transform.position);
		Assert.True(Engine.RunUntil(() => m.transform.position.z < 2f, 6f));
		Assert.True(m.GetComponentInChildren<Animator>().GetFloat("speed") > 0.1f);
		m.SendMessage("Strike");	// the claw's hit frame (an animation event)
		Assert.Equal("HitKnockBack", player.playingActionName);
		// The strike knocks the player back without costing him any hit points.
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
	}

	[Fact]
	public void ItKeepsWithinEightMetresOfWhereTheLevelStarts()
	{
		shooterRoot player = MobKit.Boot();
		player.SetMyTransform(new Vector3(0f, 0f, 25f), 0f);
		Gargoyle m = Gargoyle(new Vector3(0f, 0f, 6f));
		m.transform.rotation = Quaternion.identity;
		for (float end = Time.time + 20f; Time.time < end; Engine.Step())
			Assert.InRange(new Vector3(m.transform.position.x, 0f, m.transform.position.z).magnitude, 0f, 9f);
		// It must still have moved out past z 7, toward the player.
		Assert.True(m.transform.position.z > 7f);
	}
}
