/*
 * Checks which of a BossRoom's three inactive sets survive the first frame. In story mode the
 * first two sets are destroyed and the last is activated. In Abyss mode, the set left active is
 * the one at Random.Range(0, 3) after seeding with 1.
 */
using UnityEngine;
using Xunit;

public class BossRoomTests : GameTest
{
	static GameObject[] MakeRoom()
	{
		BossRoom room = Make<BossRoom>("BossRoom");
		room.sets = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			room.sets[i] = new GameObject("Set" + i);
			room.sets[i].SetActive(false);
		}
		return room.sets;
	}

	[Fact]
	public void StoryModeKeepsTheLastSetAndAbyssOneAtRandom()
	{
		shooterRoot player = BossKit.Boot();
		GameObject[] sets = MakeRoom();
		Engine.Step();
		Assert.True(sets[0] == null && sets[1] == null);
		Assert.True(sets[2].activeSelf);

		player.GameMode = shooterRoot.ENUMgameMode.Abyss;
		// The seed is set twice so that the expected index is computed from the same random state
		// that the room then draws from.
		Random.seed = 1;
		int expected = Random.Range(0, 3);
		Random.seed = 1;
		sets = MakeRoom();
		Engine.Step();
		for (int i = 0; i < 3; i++) Assert.Equal(i == expected, sets[i] != null && sets[i].activeSelf);
	}
}
