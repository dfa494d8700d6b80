/*
 * Drives mob bookkeeping and spawners through the game loop and checks what ends up in
 * MobsManager. LevelKit.Boot places the player, and Scene.One.oneMobsManager holds the registry
 * arrays. Each test advances time with Engine.Run, Engine.Step or Engine.RunUntil and then reads
 * state back. Spawner objects are built inactive, configured, and then activated, so their
 * start-up code sees the finished settings. Several tests assign a small new array to mobAs, which
 * fills the registry without creating many mobs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers the MobsManager registry: how slots are handed out, how death or DeleteMob frees them,
/// and the peace check.
/// </summary>
public class MobsManagerTests : GameTest
{
	[Fact]
	public void HoldsThePlayerAndTheLiveMobsUntilTheyDie()
	{
		shooterRoot player = LevelKit.Boot();
		MobsManager mobs = Scene.One.oneMobsManager;
		Mob a = LevelKit.Zombie(new Vector3(3f, 0f, 0f)), b = LevelKit.Zombie(new Vector3(-3f, 0f, 0f));
		Mob lying = LevelKit.Zombie(new Vector3(0f, 0f, 3f), true);
		// The player is kept apart from the mobs in slot 0 of mobOs, while the three zombies take
		// slots 0, 1 and 2 of mobAs in creation order.
		Assert.Same(player.transform, mobs.mobOs[0]);
		Assert.Equal(new[] { 0, 1, 2 }, new[] { a.indexNumber, b.indexNumber, lying.indexNumber });
		// With the player and three mobs registered, the SP array is expected to have 61 free
		// slots.
		Assert.Equal(61, mobs.CountEmptyArray(MobsManager.ArrayKind.SP));
		// Half a second lets the mobs finish starting up before they are killed.
		Engine.Run(0.5f);
		mobs.KillAll();
		// KillAll takes out the standing mobs but leaves the lying one, so the live count settles
		// at 1. RunUntil fails the test if that has not happened within 12 seconds.
		Assert.True(Engine.RunUntil(() => mobs.liveMobAsCount == 1, 12f));
		Assert.True(a.isDead && b.isDead);
		Assert.False(lying.isDead);
		// Death clears a mob's slot to null while the survivor stays in slot 2, so slots are not
		// compacted.
		Assert.Null(mobs.mobAs[0]);
		Assert.Null(mobs.mobAs[1]);
		Assert.Same(lying.transform, mobs.mobAs[2]);
	}

	[Fact]
	public void AFullRegistryRefusesAndAFreedSlotIsReused()
	{
		LevelKit.Boot();
		MobsManager mobs = Scene.One.oneMobsManager;
		// With only two slots, the registry is full after two adds.
		mobs.mobAs = new Transform[2];
		Transform[] t = Enumerable.Range(0, 3).Select(i => new GameObject("m" + i).transform).ToArray();
		// AddMobB returns the slot index it used, or -1 when no slot is free.
		Assert.Equal(0, mobs.AddMobB(t[0], 1));
		Assert.Equal(1, mobs.AddMobB(t[1], 1));
		Assert.Equal(-1, mobs.AddMobB(t[2], 1));
		// The refusal also holds when the kind argument is 0.
		Assert.Equal(-1, mobs.AddMobB(t[2], 0));
		Assert.Equal(0, mobs.CountEmptyArray(1));
		// Freeing slot 0 lets the next add reuse it instead of failing.
		mobs.DeleteMob(0, 1);
		Assert.Equal(0, mobs.AddMobB(t[2], 1));
	}

	[Fact]
	public void AfterAFullRegistryFreesASlotAddMobTakesOnlyFreeSlotsAndAllLiveMobsCount()
	{
		LevelKit.Boot();
		MobsManager mobs = Scene.One.oneMobsManager;
		// Three slots and six candidate transforms: three fill the registry and three more are
		// offered after a slot is freed.
		mobs.mobAs = new Transform[3];
		Transform[] t = Enumerable.Range(0, 6).Select(i => new GameObject("m" + i).transform).ToArray();
		for (int i = 0; i < 3; i++) mobs.AddMob(t[i], 1);
		mobs.DeleteMob(0, 1);
		mobs.AddMob(t[3], 1);	// full: refused, the count goes back to the freed slot
		// Only t[1] and t[2] are live, so t[3] was not stored.
		Assert.Equal(2, mobs.CountLiveMobs());
		// This add lands in the freed slot 0.
		mobs.AddMob(t[4], 1);
		mobs.AddMob(t[5], 1);	// full again: refused
		// Final layout: t[4] sits in slot 0 and t[1] and t[2] stay where they were, while t[3] and
		// t[5] never entered.
		Assert.Equal(new[] { t[4], t[1], t[2] }, mobs.mobAs);
	}

	[Fact]
	public void PeaceOnlyWhileNoMobNearbyFights()
	{
		shooterRoot player = LevelKit.Boot();
		// A mob 5 m from the player that is not hostile does not break the peace.
		Mob near = LevelKit.Zombie(new Vector3(5f, 0f, 0f));
		Engine.Run(0.5f);
		Assert.True(Scene.One.oneMobsManager.IsPeace());
		// Making the mob hostile and waking it turns it into a fighting mob nearby, so IsPeace
		// becomes false.
		near.isInitiallyHostile = true;
		near.StartWakeDead(0.2f, true);
		Engine.Run(1.5f);
		Assert.False(Scene.One.oneMobsManager.IsPeace());
		// IsPeace is read right after the teleport with no step in between, so it judges from
		// current positions. At 40 m the mob no longer counts as nearby.
		player.SetMyTransform(new Vector3(0f, 0f, 40f), 0f);
		Assert.True(Scene.One.oneMobsManager.IsPeace());
	}
}

/// <summary>
/// Checks that a TriggerForAwake wakes only the lying mobs whose number matches its own.
/// </summary>
public class TriggerForAwakeTests : GameTest
{
	[Fact]
	public void WakesTheLyingMobsOfItsNumberOnly()
	{
		LevelKit.Boot();
		// Both zombies start lying (third argument true), and their wake numbers are set next.
		Mob[] mobs = { LevelKit.Zombie(new Vector3(3f, 0f, 0f), true), LevelKit.Zombie(new Vector3(7f, 0f, 0f), true) };
		mobs[0].wakeNumber = 2;
		mobs[1].wakeNumber = 1;
		TriggerForAwake trigger = Make<TriggerForAwake>("WakeTrigger");
		trigger.triggerNumber = 2;
		trigger.isInitiallyHostile = true;
		Engine.Run(0.5f);
		Assert.Equal(Mob.SolidAction.fakeDead, mobs[0].currentSolidAction);
		// SendMessage calls Do synchronously, and the 3.5 s that follow let the wake-up run its
		// course.
		trigger.SendMessage("Do");
		Engine.Run(3.5f);
		// A woken mob is no longer fake-dead, its AI has left a0Stay, and its shootable object is
		// enabled so it can be hit.
		Assert.NotEqual(Mob.SolidAction.fakeDead, mobs[0].currentSolidAction);
		Assert.NotEqual(Mob.MobAIState.a0Stay, mobs[0].currentMobAIState);
		Assert.True(mobs[0].myShootableObject.gameObject.activeSelf);
		// The mob with wake number 1 stays fake-dead and cannot be hit.
		Assert.Equal(Mob.SolidAction.fakeDead, mobs[1].currentSolidAction);
		Assert.False(mobs[1].myShootableObject.gameObject.activeSelf);
	}
}

/// <summary>
/// Covers the one-shot MobSpawner, which waits for the player's distance, the spawn queue and a
/// free registry slot.
/// </summary>
public class MobSpawnerTests : GameTest
{
	/// <summary>
	/// The object stays inactive while the LineRenderer, prefab, angle and wake number are set.
	/// Awake and OnEnable therefore run only on activation, with every field already filled in.
	/// </summary>
	static MobSpawner MakeSpawner(Vector3 at)
	{
		GameObject go = new GameObject("Zombie_A");
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<LineRenderer>();
		MobSpawner spawner = go.AddComponent<MobSpawner>();
		spawner.mob0 = LevelKit.ZombiePrefab();
		spawner.fixedAngle = 90f;
		spawner.wakeNumber = 3;
		go.SetActive(true);
		return spawner;
	}

	[Fact]
	public void SpawnsItsMobNearThePlayerIntoMobsManagerAndGoes()
	{
		LevelKit.Boot();
		MobSpawner spawner = MakeSpawner(new Vector3(10f, 0f, 0f));
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length > 0, 1.5f));
		Mob mob = Assert.Single(LevelKit.Mobs());
		// The spawned mob takes the spawner object's name, position, fixed yaw and wake number,
		// and uses the spawn point as its moveBackPosition.
		Assert.Equal("Zombie_A", mob.name);
		Assert.Equal(new Vector3(10f, 0f, 0f), mob.transform.position);
		Assert.Equal(90f, mob.transform.eulerAngles.y, 1);
		Assert.Equal(3, mob.wakeNumber);
		Assert.Equal(new Vector3(10f, 0f, 0f), mob.moveBackPosition);
		// The mob is registered in mobAs at its own indexNumber.
		Assert.Same(mob.transform, Scene.One.oneMobsManager.mobAs[mob.indexNumber]);
		Engine.Step();
		// One step after spawning, the spawner is destroyed. Unity's overloaded == reports a
		// destroyed component as null.
		Assert.True(spawner == null);
	}

	[Fact]
	public void WaitsForThePlayerWithin16MetresAndForItsQueue()
	{
		shooterRoot player = LevelKit.Boot();
		MakeSpawner(new Vector3(20f, 0f, 0f)).SpawnQueue = 2;
		Engine.Run(5f);
		// At x 8 the player is 12 m away, inside the 16 m radius, but the queue is still below 2,
		// so nothing spawns.
		player.SetMyTransform(new Vector3(8f, 0f, 0f), 0f);
		Engine.Run(5f);
		Assert.Empty(LevelKit.Mobs());
		// Raising the player's queue to the spawner's value of 2 releases the spawn.
		player.MobSpawnQueue = 2;
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 2f));
	}

	[Fact]
	public void AFullMobsManagerKeepsItWaiting()
	{
		LevelKit.Boot();
		// An empty mobAs leaves no free slot.
		Scene.One.oneMobsManager.mobAs = new Transform[0];
		MobSpawner spawner = MakeSpawner(new Vector3(10f, 0f, 0f));
		Engine.Run(2f);
		Assert.Empty(LevelKit.Mobs());
		// The spawner logs the refusal and keeps retrying instead of giving up.
		Assert.Contains("Zombie_A can't spawn because full array", Engine.log);
		// Once slots exist, the retry succeeds within 3 s.
		Scene.One.oneMobsManager.mobAs = new Transform[4];
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 3f));
	}
}

/// <summary>
/// Covers MobSpawnerRepeat, which starts on a message and spawns hostile mobs up to a total.
/// </summary>
public class MobSpawnerRepeatTests : GameTest
{
	static MobSpawnerRepeat MakeRepeat(Vector3 at, int total)
	{
		GameObject go = new GameObject("RepeatSpawner");
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<LineRenderer>();
		MobSpawnerRepeat spawner = go.AddComponent<MobSpawnerRepeat>();
		spawner.mob0s = new[] { LevelKit.ZombiePrefab() };
		spawner.TotalMobCount = total;
		go.SetActive(true);
		return spawner;
	}

	[Fact]
	public void SpawnsHostileMobsUntilItsTotalThenMarksTheSpawnFinished()
	{
		LevelKit.Boot();
		MobSpawnerRepeat spawner = MakeRepeat(new Vector3(12f, 0f, 0f), 2);
		// One step runs start-up. Spawning does not begin until StartRepeatSpawn arrives.
		Engine.Step();
		Assert.False(Scene.One.oneMobsManager.isFinishedSpawn);
		spawner.SendMessage("StartRepeatSpawn");
		Assert.True(Engine.RunUntil(() => Scene.One.oneMobsManager.isFinishedSpawn, 12f));
		Mob[] mobs = LevelKit.Mobs();
		Assert.Equal(2, mobs.Length);
		Assert.All(mobs, m => Assert.True(m.isInitiallyHostile));
		Assert.Equal(2, Scene.One.oneMobsManager.mobAsCount);
		// Five more seconds with no new mob show that the spawner stops at its total.
		Engine.Run(5f);
		Assert.Equal(2, LevelKit.Mobs().Length);
	}

	[Fact]
	public void ADeadMobFreesItsOwnSlot()
	{
		LevelKit.Boot();
		MobsManager mobs = Scene.One.oneMobsManager;
		MobSpawnerRepeat spawner = MakeRepeat(new Vector3(12f, 0f, 0f), 2);
		Engine.Step();
		spawner.SendMessage("StartRepeatSpawn");
		Engine.RunUntil(() => mobs.isFinishedSpawn, 12f);
		Mob first = mobs.mobAs[0].GetComponent<Mob>(), second = mobs.mobAs[1].GetComponent<Mob>();
		// A hit equal to the mob's full hit points kills it.
		first.StartHit(first.hitPoint, Mob.AttackType.bullet, Vector3.zero);
		// The death clears slot 0 and leaves the other mob in slot 1.
		Assert.True(Engine.RunUntil(() => mobs.mobAs[0] == null, 12f));
		Assert.Same(second.transform, mobs.mobAs[1]);
	}

	[Fact]
	public void NotInSightHoldsBackWhileThePlayerIsWithin11Metres()
	{
		shooterRoot player = LevelKit.Boot();
		// The spawner sits 8 m from the player, inside the 11 m hold-back distance.
		MobSpawnerRepeat spawner = MakeRepeat(new Vector3(8f, 0f, 0f), 2);
		spawner.NotInSight = true;
		Engine.Step();
		spawner.SendMessage("StartRepeatSpawn");
		Engine.Run(6f);
		Assert.Empty(LevelKit.Mobs());
		// At x -8 the player is 16 m away, beyond 11 m, so the held spawn goes out.
		player.SetMyTransform(new Vector3(-8f, 0f, 0f), 0f);
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 3f));
	}
}

public class MobSpawnerRepeatedTests : GameTest
{
	[Fact]
	public void OnItsQueueSpawnsAMobEveryDelayTurnedAndOnItsWaypoints()
	{
		shooterRoot player = LevelKit.Boot();
		GameObject go = new GameObject("Repeated");
		go.SetActive(false);
		go.transform.position = new Vector3(0f, 0f, 12f);
		go.AddComponent<LineRenderer>();
		MobSpawnerRepeated spawner = go.AddComponent<MobSpawnerRepeated>();
		spawner.mob0s = new[] { LevelKit.ZombiePrefab() };
		// A delayMultiply of 2 is expected to give 2-second delays: the first mob appears 2 to 3.1
		// s after the queue is raised, and the next one 2 s later.
		spawner.delayMultiply = 2f;
		spawner.SpawnQueue = 4;
		spawner.fixedAngle = 45f;
		spawner.AwakeHostile = true;
		// An empty waypoint set is enough to check that the spawner hands its own set to the mob.
		spawner.myMobWaypointSet = new GameObject("Waypoints").AddComponent<MobWaypointSet>();
		go.SetActive(true);
		// Four seconds with the player's queue below 4 produce no mob.
		Engine.Run(4f);
		Assert.Empty(LevelKit.Mobs());
		player.MobSpawnQueue = 4;
		float queued = Time.time;
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 1, 3.5f));
		Assert.InRange(Time.time - queued, 2f, 3.1f);
		Mob mob = Assert.Single(LevelKit.Mobs());
		Assert.Equal("Repeated", mob.name);
		Assert.Equal(45f, mob.transform.eulerAngles.y, 1);
		Assert.Same(spawner.myMobWaypointSet, mob.myMobWaypointSet);
		Assert.True(mob.isInitiallyHostile);
		float first = Time.time;
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 2, 2.5f));
		Assert.Equal(2f, Time.time - first, 1);
	}
}
