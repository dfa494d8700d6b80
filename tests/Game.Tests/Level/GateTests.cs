/*
 * Tests spawn gates that mobs come through and that the player closes. MakeGates builds gates
 * under an inactive root that holds a MobSpawnGateManager, and each gate gets an effect node and a
 * Pickable linked back to it. The root is turned on only at the end, so the manager and gates wake
 * with all their children already in place. The tests check three things: the pick key closing the
 * nearest gate, a gate that cannot be closed hiding its Pickable, and a gate spawner sending its
 * next mob through the first gate.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MobSpawnGateTests : GameTest
{
	// "MobSpawnGates" with its gates: each with the black magic effect it plays when a mob comes through, and the Pickable
	// by which the player closes it.
	internal static MobSpawnGateManager MakeGates(params Vector3[] places)
	{
		GameObject root = new GameObject("MobSpawnGates");
		root.SetActive(false);
		MobSpawnGateManager manager = root.AddComponent<MobSpawnGateManager>();
		manager.RespawnTime = 1;
		for (int i = 0; i < places.Length; i++)
		{
			GameObject gate = MobKit.Node("MobSpawnGate" + i, root.transform, typeof(MobSpawnGate));
			gate.transform.position = places[i];
			MobKit.Node("effect_blackMagicA", gate.transform, typeof(ParticleSystem), typeof(AudioSource));
			Pickable pickable = MobKit.Node("Pickable", gate.transform, typeof(ParticleSystem), typeof(Pickable)).GetComponent<Pickable>();
			// The Pickable points back at its gate, and its range of 3 decides which gate the key
			// reaches: the first test expects the gate at (1,0,1) to be picked and not the one at
			// (20,0,0).
			pickable.myMaster = gate;
			pickable.range = 3f;
		}
		root.SetActive(true);
		return manager;
	}

	[Fact]
	public void ThePlayerClosesTheGateHeStandsAtWithThePickKey()
	{
		shooterRoot player = LevelKit.Boot();
		MobSpawnGateManager manager = MakeGates(new Vector3(1f, 0f, 1f), new Vector3(20f, 0f, 0f));
		player.isInputable = true;
		Engine.Run(4.5f);
		Assert.Equal(2, manager.myMobSpawnGates.Length);
		MobSpawnGate gate = manager.myMobSpawnGates[0];
		// The key is held for exactly one step and then released, which is one press.
		InputState.SetKey(KeyCode.E, true);
		Engine.Step();
		InputState.SetKey(KeyCode.E, false);
		Assert.Same(gate, player.closingSpawnGate);
		Engine.Run(3f);
		// While it closes, the gate is expected to shrink; three seconds in, its x scale lies
		// between 0.5 and 0.9.
		Assert.InRange(gate.transform.localScale.x, 0.5f, 0.9f);
		// Once the gate is destroyed, the manager's list drops it, so only MobSpawnGate1 is left,
		// and the player is no longer closing anything.
		Assert.True(Engine.RunUntil(() => gate == null, 5f));
		Assert.Equal("MobSpawnGate1", Assert.Single(manager.myMobSpawnGates).name);
		Assert.Null(player.closingSpawnGate);
	}

	[Fact]
	public void AGateThatIsNotClosableYetHidesItsPickable()
	{
		LevelKit.Boot();
		GameObject root = new GameObject("Gates");
		GameObject gate = MobKit.Node("Gate", root.transform);
		GameObject pickable = MobKit.Node("Pickable", gate.transform);
		// The object is off while the component is added, so isClosable is already false when the
		// gate starts.
		gate.SetActive(false);
		MobSpawnGate spawnGate = gate.AddComponent<MobSpawnGate>();
		spawnGate.isClosable = false;
		gate.SetActive(true);
		// Picking a gate that cannot be closed must leave the player's closingSpawnGate empty.
		spawnGate.Pick();
		Engine.Run(2f);
		Assert.False(pickable.activeSelf);
		Assert.Null(Scene.Player.closingSpawnGate);
		// Once the gate becomes closable, its Pickable is expected to show again within 1.1 s.
		spawnGate.isClosable = true;
		Engine.Run(1.1f);
		Assert.True(pickable.activeSelf);
	}

	[Fact]
	public void AGateSpawnerSendsItsNextMobThroughTheGatesInTurnOnceItsMobIsGone()
	{
		LevelKit.Boot();
		MobSpawnGateManager manager = MakeGates(new Vector3(6f, 0f, 6f), new Vector3(-6f, 0f, 6f));
		GameObject go = new GameObject("GateZombie");
		// Off until the spawner's fields are set, so the spawner starts with its prefab and isGate
		// in place.
		go.SetActive(false);
		go.transform.position = new Vector3(0f, 0f, 8f);
		go.AddComponent<LineRenderer>();
		MobSpawner spawner = go.AddComponent<MobSpawner>();
		spawner.mob0 = LevelKit.ZombiePrefab();
		spawner.isGate = true;
		spawner.fakeDeadRate = 0f;
		go.SetActive(true);
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 1.5f));
		Mob first = LevelKit.Mobs()[0];
		Engine.Run(0.5f);
		// A bullet hit worth the mob's full hitPoint is expected to destroy it within 12 s.
		first.StartHit(first.hitPoint, Mob.AttackType.bullet, Vector3.zero);
		Assert.True(Engine.RunUntil(() => first == null, 12f));
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 12f));
		// The next mob appears exactly at the first gate (6,0,6), and that gate's effect is
		// playing.
		Assert.Equal(new Vector3(6f, 0f, 6f), LevelKit.Mobs()[0].transform.position);
		Assert.True(manager.myMobSpawnGates[0].transform.Find("effect_blackMagicA").particleSystem.isPlaying);
		Assert.True(spawner != null);
	}
}
