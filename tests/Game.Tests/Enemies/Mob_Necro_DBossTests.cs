/*
 * Tests for the necromancer boss and its homing shot. ShotPrefab builds the shot, and NecroSet
 * builds the dungeon set whose boss manager raises the boss from an inactive template about four
 * seconds in. Once the player moves up, the boss opens its 2000-point bar, casts homing shots that
 * cost 200 and debuff him, and dies to the guns. If it is killed while its nav agent is off during
 * a dash to a gate, it raises no zombies. A wall in a shot's path bursts it before it reaches the
 * player.
 */
using UnityEngine;
using Xunit;

public class Mob_Necro_DBossTests : GameTest
{
	// the necromancer's homing shot: PrefabSettings on the root, its flying core (JHNecroShotCollisionBehaviour) with
	// sound, particles and a trigger body, the blast it leaves when it strikes
	internal static GameObject ShotPrefab()
	{
		GameObject shot = Engine.CreatePrefab("NecroShot");
		PrefabSettings settings = shot.AddComponent<PrefabSettings>();
		settings.MoveSpeed = 4f;
		settings.ColliderRadius = 1f;
		GameObject core = MobKit.Node("Core", shot.transform, typeof(AudioSource), typeof(ParticleSystem), typeof(Rigidbody), typeof(SphereCollider));
		core.rigidbody.isKinematic = true;
		core.GetComponent<SphereCollider>().isTrigger = true;
		JHNecroShotCollisionBehaviour behaviour = core.AddComponent<JHNecroShotCollisionBehaviour>();
		behaviour.Explosion = Engine.CreatePrefab("NecroBlast");
		// Two clips, each one second of mono audio at 44100 Hz.
		behaviour.audioClips = new[] { AudioClip.Create("whoosh", 44100, 1, 44100, false), AudioClip.Create("blast", 44100, 1, 44100, false) };
		return shot;
	}

	// the necromancer's boss set as a dungeon holds it: "B_BigNecro" with the boss manager that raises it (from the
	// level's inactive template) and opens the fight, its patrol route and the gate root its teleports look at (no gates)
	static JHDungeonBossMng NecroSet(Vector3 position)
	{
		Mob_Necro_DBoss template = MobKit.Make<Mob_Necro_DBoss>(position, typeof(Animator));
		template.m_pBulllet = ShotPrefab();
		template.m_pDashPar = Engine.CreatePrefab("NecroDash");
		GameObject set = new GameObject("B_BigNecro");
		// Built inactive so that the manager wakes only after its fields below are set.
		set.SetActive(false);
		JHDungeonBossMng manager = MobKit.Node("BossManager", set.transform).AddComponent<JHDungeonBossMng>();
		manager.transform.position = position;
		manager.transform.rotation = template.transform.rotation;
		// The Make result is the template from which the manager raises the boss.
		manager.m_pMob_Obj = template.gameObject;
		manager.m_pGateRoot = MobKit.Node("Gates", set.transform, typeof(MobSpawnGateManager)).GetComponent<MobSpawnGateManager>();
		manager.m_pMobRandomWaypoint = MobKit.Node("MobWaypoints", set.transform);
		GameObject route = MobKit.Node("Route", manager.m_pMobRandomWaypoint.transform);
		// Two waypoints, 2 m either side of the boss on x.
		foreach (float x in new[] { -2f, 2f }) MobKit.Node("waypoint", route.transform).transform.position = position + new Vector3(x, 0f, 0f);
		route.AddComponent<MobWaypointSet>();
		set.SetActive(true);
		return manager;
	}

	[Fact]
	public void MetInItsDungeonItOpensWithItsBarCastsHomingShotsAndFallsToTheGuns()
	{
		shooterRoot player = MobKit.Boot();
		JHDungeonBossMng boss = NecroSet(new Vector3(0f, 0f, 12f));
		Engine.Run(4.1f);
		Mob_Necro_DBoss m = (Mob_Necro_DBoss)boss.m_pMob_Src;
		// Moves the player 6.5 m along z, toward the boss raised at z 12.
		player.SetMyTransform(new Vector3(0f, 0f, 6.5f), 0f);
		Assert.True(Engine.RunUntil(() => m.myHPUILabel != null, 6f));
		Assert.Equal("2000/2000", m.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => GameObject.Find("NecroShot(Clone)") != null, 5f));
		GameObject shot = GameObject.Find("NecroShot(Clone)");
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 3f));
		// A single shot costs 200 hit points and applies a debuff.
		Assert.Equal(200f, (float)player.hitPointMax - (float)player.hitPoint);
		Assert.True(player.isDebuffed);
		Engine.Run(0.1f);
		Assert.Null(shot.transform.Find("Core"));	// on the player the core bursts and goes at once
		Assert.True(Engine.RunUntil(() => shot == null, 4f));

		MobKit.ShootUntilDead(m, 200);
		Assert.Equal("0/2000", m.myHPUILabel.text);
		GameObject go = m.gameObject;
		Assert.True(Engine.RunUntil(() => go == null, 11f));
	}

	[Fact]
	public void KilledInItsDashToAGateItRaisesNoMobs()
	{
		shooterRoot player = MobKit.Boot();
		JHDungeonBossMng boss = NecroSet(new Vector3(0f, 0f, 12f));
		// Gates 8 m to the left and right of the boss give its dash somewhere to go.
		foreach (float x in new[] { -8f, 8f }) MobKit.Node("Gate", boss.m_pGateRoot.transform, typeof(MobSpawnGate)).transform.position = new Vector3(x, 0f, 12f);
		Engine.Run(4.1f);
		Mob_Necro_DBoss m = (Mob_Necro_DBoss)boss.m_pMob_Src;
		m.m_pSown = Engine.CreatePrefab("NecroSown");
		m.m_pSpwanMob = LevelKit.ZombiePrefab();
		player.SetMyTransform(new Vector3(0f, 0f, 6.5f), 0f);
		// A disabled nav agent marks the dash to a gate.
		Assert.True(Engine.RunUntil(() => !m.myNavMeshAgent.enabled, 30f));
		// A bullet for all its remaining hit points kills it mid-dash.
		m.StartHit(m.hitPoint, Mob.AttackType.bullet, player.transform.position);
		Engine.Run(6f);
		Assert.Empty(Object.FindObjectsOfType<Mob_Zombie>());
	}
}

/// <summary>
/// Checks the homing shot on its own, against a wall standing between it and the player.
/// </summary>
public class JHNecroShotCollisionBehaviourTests : GameTest
{
	[Fact]
	public void AWallInItsWayBurstsTheShotBeforeItReachesThePlayer()
	{
		shooterRoot player = MobKit.Boot();
		GameObject wall = new GameObject("Wall");
		wall.layer = Scene.Layer.Wall;
		wall.transform.position = new Vector3(0f, 1f, 3f);
		// The wall's 0.5 m depth spans z 2.75 to 3.25, across the line at x 0.
		wall.AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 0.5f);
		// Starts at z 8 facing -z, so it flies toward the wall.
		GameObject shot = Object.Instantiate(Mob_Necro_DBossTests.ShotPrefab(), new Vector3(0f, 1f, 8f), Quaternion.LookRotation(Vector3.back)) as GameObject;
		shot.GetComponent<PrefabSettings>().Target = player.gameObject;
		shot.SetActive(true);
		Assert.True(Engine.RunUntil(() => shot.transform.Find("NecroBlast(Clone)") != null, 3f));
		// The burst happens between z 3.2 and 3.8, near the wall's face at 3.25.
		Assert.InRange(shot.transform.position.z, 3.2f, 3.8f);
		Engine.Run(4.1f);
		// Within 4.1 s of the burst the whole shot is destroyed, and the player is never hit.
		Assert.True(shot == null);
		Assert.Equal(0, player.ImHit);
	}
}
