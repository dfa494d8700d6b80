/*
 * Tests the RandomStage dungeon generator. MakeDungeon sets the static stageLevel, then builds an
 * inactive RandomDungeon with fog, a mob manager, the mob kinds to copy, optional spawn gates and
 * tile prefabs, and turns it on. After one step the tests read the map grid, the tile clones and
 * the counts the generator wrote into each SimpleDuplicate. The expected sizes and counts in the
 * test comments follow abase + (level - 20) / divide in integer division.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RandomStageTests : GameTest, IDisposable
{
	/// <summary>
	/// stageLevel is static, so it is reset after each test to keep one test's level out of the
	/// next.
	/// </summary>
	public new void Dispose() { RandomStage.stageLevel = 1; base.Dispose(); }

	static GameObject Tile(string name, string child = null)
	{
		GameObject tile = Engine.CreatePrefab(name);
		if (child != null) MobKit.Node(child, tile.transform);
		return tile;
	}

	static RandomStage.Class_SetByLevel ByLevel(int abase, int divide, int min, int max)
	{
		return new RandomStage.Class_SetByLevel { abase = abase, divide = divide, min = min, max = max };
	}

	// The RandomDungeon level: the generator with its tiles and numbers by level, its fog (FOWSystem), its mobs (MobsManager
	// and the kinds to copy: key carrier, machine, two mob kinds), maybe its spawn gates, and the exit trigger.
	static RandomStage MakeDungeon(int level, bool gates, out SimpleDuplicate mobKinds, out SimpleDuplicate gateCopies)
	{
		RandomStage.stageLevel = level;
		// The exit trigger is made outside the dungeon; the first test finds it by name and
		// expects it at z -4.
		new GameObject("triggerExit");
		GameObject dungeon = new GameObject("RandomDungeon");
		dungeon.SetActive(false);
		// Fog starts off; the generator is expected to turn it on.
		MobKit.Node("FOWSystem", dungeon.transform).SetActive(false);
		GameObject mobs = MobKit.Node("Mobs", dungeon.transform, typeof(MobsManager), typeof(SimpleDuplicate));
		mobs.GetComponent<MobsManager>().mobOs = new Transform[8];
		mobKinds = mobs.GetComponent<SimpleDuplicate>();
		// The kinds are kept in the order key carrier, machine, MobA, MobB, which matches the
		// indices of quantitys.
		mobKinds.go0s = new[] { "KeyMob", "Machine", "MobA", "MobB" }.Select(n => { GameObject g = MobKit.Node(n, mobs.transform); g.SetActive(false); return g; }).ToArray();
		// All counts start at zero, and the generator fills them in.
		mobKinds.quantitys = new int[4];
		gateCopies = null;
		if (gates)
		{
			GameObject gateRoot = MobKit.Node("MobSpawnGates", dungeon.transform, typeof(MobSpawnGateManager), typeof(SimpleDuplicate));
			gateCopies = gateRoot.GetComponent<SimpleDuplicate>();
			gateCopies.go0s = new[] { MobKit.Node("MobSpawnGate", gateRoot.transform) };
			gateCopies.go0s[0].SetActive(false);
			gateCopies.quantitys = new int[1];
		}
		RandomStage stage = dungeon.AddComponent<RandomStage>();
		stage.floor0 = Tile("floor", "light");
		stage.wall0 = Tile("wall");
		stage.wall_0 = Tile("wall_");
		stage.door0 = Tile("door");
		stage.blackRoof0 = Tile("blackRoof", "NavMeshObstacle");
		stage.mapSizeClass = ByLevel(6, 10, 6, 16);
		stage.machinesClass = ByLevel(1, 10, 1, 5);
		stage.mobs1Class = ByLevel(3, 10, 3, 12);
		stage.mobs2Class = ByLevel(1, 10, 1, 8);
		stage.gatesClass = ByLevel(2, 20, 2, 4);
		dungeon.SetActive(true);
		return stage;
	}

	/// <summary>
	/// Counts only the dungeon's direct children that have the given name.
	/// </summary>
	static int Count(RandomStage stage, string name) { return stage.transform.Cast<Transform>().Count(t => t.name == name); }

	[Fact]
	public void BuildsAWalledMazeOfTilesAllReachableFromTheExit()
	{
		LevelKit.Boot();
		RandomStage stage = MakeDungeon(30, false, out _, out _);
		Engine.Step();
		int size = 7;		// 6 + (30 - 20) / 10
		Assert.Equal(size, stage.theMap.GetLength(0));
		var floors = new List<(int x, int y)>();
		int walls = 0, lit = 0;
		for (int x = 0; x < size; x++)
			for (int y = 0; y < size; y++)
			{
				// Floor cells are the void ones, and each must lie inside the one-cell border.
				if (!stage.theMap[x, y].isVoid) continue;
				Assert.True(x > 0 && y > 0 && x < size - 1 && y < size - 1);
				floors.Add((x, y));
				// Painted floor cells are left out of the light and wall counts; the test also
				// expects one fewer floor clone than floor cells.
				if (stage.theMap[x, y].isPainted) continue;
				// Lights go only on cells where x + y is odd, for example (1,2) but not (1,1).
				if ((x + y) % 2 == 1) lit++;
				// An unpainted floor cell gets one wall for each neighbour that is not floor.
				walls += new[] { (x - 1, y), (x + 1, y), (x, y - 1), (x, y + 1) }.Count(n => !stage.theMap[n.Item1, n.Item2].isVoid);
			}
		Vector3 exit = GameObject.Find("triggerExit").transform.position;
		Assert.Equal(-4f, exit.z);
		// Cells are 4 units apart, so an exit at x 12 starts the search at cell (3,1).
		var reached = new HashSet<(int, int)> { ((int)exit.x / 4, 1) };
		// A breadth-first flood over floor cells; reached.Add rejects cells already seen, so the
		// front empties when no new cell is found.
		for (var front = reached.ToList(); front.Count > 0; )
			front = front.SelectMany(c => new[] { (c.Item1 - 1, c.Item2), (c.Item1 + 1, c.Item2), (c.Item1, c.Item2 - 1), (c.Item1, c.Item2 + 1) })
				.Where(n => floors.Contains(n) && reached.Add(n)).ToList();
		Assert.Equal(floors.Count, reached.Count);
		Assert.Equal(floors.Count - 1, Count(stage, "floor(Clone)"));
		// Every non-floor cell gets a black roof.
		Assert.Equal(size * size - floors.Count, Count(stage, "blackRoof(Clone)"));
		Assert.Equal(walls, Count(stage, "wall(Clone)") + Count(stage, "wall_(Clone)"));
		Assert.NotNull(RandomStage.exitDoor);
		Assert.True(stage.transform.Find("FOWSystem").gameObject.activeSelf);
		Assert.Equal(lit, stage.transform.Cast<Transform>().Count(t => t.name == "floor(Clone)" && t.Find("light") != null));
	}

	[Fact]
	public void KeysMachinesAndMobsComeByTheStageLevel()
	{
		shooterRoot player = LevelKit.Boot();
		RandomStage stage = MakeDungeon(65, false, out SimpleDuplicate mobKinds, out _);
		Engine.Step();
		Assert.Equal(1, player.mustHaveKeysCount);
		Assert.Equal(new[] { 1, 5, 4, 3 }, mobKinds.quantitys);		// machines 1 + 45/10, mobs 3 + 45/10 by turns
		// 13 is the sum of the four counts: 1 + 5 + 4 + 3.
		Assert.Equal(13, stage.transform.Find("Mobs").GetComponent<MobsManager>().mobAs.Length);
		Assert.Equal(3, stage.transform.Find("Mobs").Cast<Transform>().Count(t => t.name.StartsWith("MobB_")));
		Assert.Same(stage.transform.Find("Mobs").GetComponent<MobsManager>(), Scene.One.oneMobsManager);
	}

	[Fact]
	public void WithSpawnGatesTheMobsComeFromTheGatesAndThereAreNoMachines()
	{
		shooterRoot player = LevelKit.Boot();
		RandomStage stage = MakeDungeon(75, true, out SimpleDuplicate mobKinds, out SimpleDuplicate gateCopies);
		Engine.Step();
		Assert.Equal(2, player.mustHaveKeysCount);
		Assert.Equal(new[] { 2, 0, 3, 3 }, mobKinds.quantitys);		// mobs 1 + 55/10
		Assert.Equal(4, gateCopies.quantitys[0]);					// gates 2 + 55/20
		// All four gate copies sit under MobSpawnGates, with names starting "MobSpawnGate_".
		Assert.Equal(4, stage.transform.Find("MobSpawnGates").Cast<Transform>().Count(t => t.name.StartsWith("MobSpawnGate_")));
	}
}
