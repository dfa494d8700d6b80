/*
 * Tests JHMobMng, the elimination arena's wave manager. After its start wait it opens six gates on
 * three points and sends mobs through them two at a time. Once all of them are dead,
 * VELSALIXGlobalMng clears the stage under its auto-play name and AbyssLevel goes up by one. With
 * a Boss set, the boss comes out through the big gate; without one, the item manager drops cases
 * there. MakeArena wires the managers while the arena is inactive.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JHMobMngTests : GameTest
{
	/// <summary>
	/// The three gate points lie 12 m out, and every spawned mob must stand exactly on one of them.
	/// </summary>
	static readonly Vector3[] points = { new Vector3(12f, 0f, 0f), new Vector3(-12f, 0f, 0f), new Vector3(0f, 0f, 12f) };

	internal static GameObject Gate(GameObject go)
	{
		go.AddComponent<MobSpawnGate>();
		go.AddComponent<JHGateRemove>();
		MobKit.Node("effect_blackMagicA", go.transform, typeof(ParticleSystem));
		return go;
	}

	// The elimination arena as the level holds it: VELSALIXGlobalMng with the wave manager, whose gate maker puts six gates
	// on the points in turn, the big gate, and the item manager.
	static JHMobMng MakeArena(GameObject boss = null)
	{
		GameObject arena = new GameObject("VELSALIX");
		arena.SetActive(false);
		VELSALIXGlobalMng global = arena.AddComponent<VELSALIXGlobalMng>();
		global.ClearAutoPlayName = "EliminationClear";
		GameObject gates = MobKit.Node("GateMng", arena.transform, typeof(MobSpawnGateManager), typeof(JHSimpleGateDuple));
		JHSimpleGateDuple duple = gates.GetComponent<JHSimpleGateDuple>();
		duple.gate0 = Gate(Engine.CreatePrefab("MobSpawnGate"));
		duple.gatePoints = points.Select(p => { Transform t = MobKit.Node("GatePoint", arena.transform).transform; t.position = p; return t; }).ToArray();
		GameObject bigGate = Gate(MobKit.Node("MobSpawnGateBig", arena.transform));
		bigGate.transform.position = new Vector3(0f, 0f, -12f);
		JHMobMng mng = MobKit.Node("MobMng", arena.transform, typeof(JHMobMng)).GetComponent<JHMobMng>();
		mng.m_pGateMng_Obj = gates;
		mng.m_pBigGate_Obj = bigGate;
		mng.m_pPrefab = new[] { LevelKit.ZombiePrefab() };
		mng.Boss = boss;
		// There are no watcher waves and one wave at most, with 2 mobs at a time, a 1 s start wait
		// and a 2 s wait between spawns.
		mng.m_nWatcherCreateWave = new int[0];
		mng.m_nMaxWave = 1;
		mng.m_SameTimeSpawnCnt = 2;
		mng.m_fStartWaitTime = 1f;
		mng.m_fProgWaitTime = 2f;
		JHItemMng items = MobKit.Node("ItemMng", arena.transform, typeof(JHItemMng)).GetComponent<JHItemMng>();
		items.m_pBigGate_Obj = bigGate;
		items.m_pPrefabs = new[] { Scene.One.gos[(int)theOne.GOCode.itemCaseC], Scene.One.gos[(int)theOne.GOCode.itemCaseD] };
		global.m_pMobMng_Obj = mng.gameObject;
		global.m_pItemMng_Obj = items.gameObject;
		arena.SetActive(true);
		return mng;
	}

	[Fact]
	public void TheEliminationStageSendsWavesThroughTheGatesAndClearsWhenAllAreDead()
	{
		shooterRoot player = LevelKit.Boot();
		Scene.StartStage("RandomElimination");
		JHMobMng mng = MakeArena();
		MobsManager mobs = Scene.One.oneMobsManager;
		int abyssLevel = player.AbyssLevel;
		Assert.True(Engine.RunUntil(() => mng.m_bActive, 5f));
		Assert.Equal(6, mng.m_pGate_Obj.Count(g => g != null));
		// The first two mobs come, there are still two a second later, and then two more make
		// four, all on gate points.
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 2, 4f));
		Mob[] wave1 = LevelKit.Mobs();
		Assert.All(wave1, m => Assert.Contains(m.transform.position, points));
		Engine.Run(1f);
		Assert.Equal(2, LevelKit.Mobs().Length);
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 4, 3f));
		Assert.All(LevelKit.Mobs().Except(wave1), m => Assert.Contains(m.transform.position, points));
		Assert.Equal(4, mobs.liveMobAsCount);
		Assert.Equal(55f, (float)player.wannaNoiseRange);
		Engine.Run(1f);
		// AbyssLevel is unchanged before the clear and rises by exactly one with it.
		Assert.Equal(0, player.AbyssLevel - abyssLevel);
		mobs.KillAll();
		Assert.True(Engine.RunUntil(() => player.externalAutoPlayName == "EliminationClear", 13f));
		Assert.Equal(1, player.AbyssLevel - abyssLevel);
		// The gates are removed within 8 s of the clear.
		Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<MobSpawnGate>().Length == 0, 8f));
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
	}

	[Fact]
	public void WithoutABossTheBigGateDropsItemsWhereItStoodAsItCloses()
	{
		LevelKit.Boot();
		Scene.StartStage("RandomElimination");
		MakeArena();
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 4, 10f));
		Engine.Run(1f);
		Scene.One.oneMobsManager.KillAll();
		// The item cases appear at the big gate's spot, (0, 0, -12).
		Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Transform>().Any(t => t.name.StartsWith("itemCase") && t.position == new Vector3(0f, 0f, -12f)), 20f));
	}

	[Fact]
	public void AfterTheLastWaveTheBossComesThroughTheBigGate()
	{
		LevelKit.Boot();
		Scene.StartStage("RandomElimination");
		GameObject boss = LevelKit.ZombiePrefab();
		boss.name = "Boss";
		JHMobMng mng = MakeArena(boss);
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 4, 10f));
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 5, 3f));
		// The boss is the only mob standing at the big gate's spot.
		Mob bossMob = LevelKit.Mobs().Single(m => m.transform.position == new Vector3(0f, 0f, -12f));
		Assert.Equal("MobMngbody", bossMob.name);
		Assert.Equal(5, Scene.One.oneMobsManager.liveMobAsCount);
	}

	[Fact]
	public void WithTheFirstWaveGoneTheStageWaitsForTheBossBeforeItClears()
	{
		shooterRoot player = LevelKit.Boot();
		Scene.StartStage("RandomElimination");
		JHMobMng mng = MakeArena(LevelKit.ZombiePrefab());
		// With the wait between spawns raised to 14 s, the first wave is killed before the next
		// spawn is due. The boss still comes out at the big gate, and the clear name is not set
		// while it lives.
		mng.m_fProgWaitTime = 14f;
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 2, 10f));
		Engine.Run(1f);
		Scene.One.oneMobsManager.KillAll();
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Any(m => m.transform.position == new Vector3(0f, 0f, -12f)), 20f));
		Assert.NotEqual("EliminationClear", player.externalAutoPlayName);
	}
}
