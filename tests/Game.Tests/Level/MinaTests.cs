/*
 * Builds the Mina boss room and tests its managers. MinaRoom creates everything under an inactive
 * "JHMina" object and wires the global manager to the map, item manager and mob manager. It also
 * wires the map to the pillars, the floor and the boss pangs before turning the room on, so every
 * component starts with its references set. One test runs the break sequence: the big pillar
 * swells and turns red, then it, its ring, the floor and the sub pillars are destroyed and the
 * boss wakes. The others check a sub pillar's blinking light and a gate wave that ends the room
 * once all its mobs are dead.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Mina boss room: JHMinaGlobalMng with its map, its item manager (the big pillar with its shock ring, the sub pillars, the floor under
// them, the loose pillar pieces), its gate wave manager, the boss pangs, effects and sounds.
public class MinaRoom
{
	public JHMinaGlobalMng global;
	public JHMinaMap map;
	public JHMinaMobMng mobs;
	public GameObject bigStick, ring, under, piece;
	public GameObject[] subSticks;
	/// <summary>
	/// Green starts at 0.5. The break test expects the big pillar's material to take this name and
	/// its green to fall below 0.4 a second later.
	/// </summary>
	public Material red = new Material(Shader.Find("Diffuse")) { name = "PillarRed", color = new Color(1f, 0.5f, 0.5f) };
	public BossPang boss;

	public MinaRoom()
	{
		GameObject room = new GameObject("JHMina");
		room.SetActive(false);
		global = room.AddComponent<JHMinaGlobalMng>();
		// Four effect prefabs, minaEffect0 to minaEffect3. The tests find their clones by name:
		// one minaEffect0 after the big pillar breaks, two minaEffect1 after the sub pillars, and
		// no minaEffect3 once a sub stick's light is off.
		global.m_pEffects = Enumerable.Range(0, 4).Select(i => Engine.CreatePrefab("minaEffect" + i)).ToArray();
		// Six mono clips of 4410 samples at 44100 Hz, so each lasts 0.1 s.
		global.audioClips = Enumerable.Range(0, 6).Select(i => AudioClip.Create("mina" + i, 4410, 1, 44100, false)).ToArray();
		map = MobKit.Node("Map", room.transform, typeof(AudioSource), typeof(JHMinaMap)).GetComponent<JHMinaMap>();
		bigStick = Pillar("BigStick", room, new Vector3(0f, 0f, 6f));
		bigStick.AddComponent<JHMinaBigStick>();
		GameObject sub = MobKit.Node("BigStickSub", room.transform);
		// The shock ring sits under its own BigStickSub node and points back at the big pillar.
		// The break test expects it to be gone with the pillar and its x scale to grow from 0.1 to
		// above 0.3.
		ring = MobKit.Node("KungKung", sub.transform, typeof(MeshRenderer), typeof(AudioSource), typeof(JHMinaKungKung));
		ring.renderer.material = new Material(Shader.Find("Particles/Additive"));
		ring.GetComponent<JHMinaKungKung>().m_pBig_Obj = bigStick;
		under = MobKit.Node("Under", room.transform);
		subSticks = new[] { Pillar("SubStick0", room, new Vector3(5f, 0f, 0f)), Pillar("SubStick1", room, new Vector3(-5f, 0f, 0f)) };
		// A loose piece at x 2, beside the big pillar at x 0. It is kinematic and has no gravity,
		// so it stays put until the break, after which it must be free and moving in +x.
		piece = MobKit.Node("pillar-w-08", room.transform, typeof(BoxCollider), typeof(Rigidbody));
		piece.transform.position = new Vector3(2f, 0.5f, 6f);
		piece.rigidbody.isKinematic = true;
		piece.rigidbody.useGravity = false;
		map.m_pBigStick = bigStick;
		map.m_pBigStickSub = sub;
		map.m_pUnder = under;
		map.m_pSubStick = subSticks;
		map.m_pPillarRed_Mate = red;
		map.myBossPangMng = MobKit.Node("BossPangs", room.transform, typeof(AudioSource), typeof(BossPangsManager)).GetComponent<BossPangsManager>();
		boss = MobKit.Node("BossPang", map.myBossPangMng.transform, typeof(AudioSource), typeof(BossPang)).GetComponent<BossPang>();
		boss.cube = MobKit.Node("cube", boss.transform, typeof(MeshRenderer)).transform;
		MobKit.Node("small cube", boss.cube, typeof(MeshRenderer));
		MobKit.Node("forPicking", boss.cube);
		MobKit.Node("shadow", boss.transform, typeof(MeshRenderer), typeof(BlobShadow));
		// Eighteen clips: the global six, three times over.
		boss.audioClips = global.audioClips.Concat(global.audioClips).Concat(global.audioClips).ToArray();
		// The boss starts hidden; the break test expects it to be active once the big pillar is
		// gone.
		boss.gameObject.SetActive(false);
		map.myBossPangMng.firstBossPang = boss;
		// The same boss is both the first pang and the original that the manager holds.
		map.myBossPangMng.originalOne = boss.gameObject;
		mobs = MobKit.Node("MobMng", room.transform, typeof(JHMinaMobMng)).GetComponent<JHMinaMobMng>();
		global.m_pMap_Obj = map.gameObject;
		global.m_pMobMng_Obj = mobs.gameObject;
		global.m_pItem_Obj = MobKit.Node("ItemMng", room.transform, typeof(JHItemMng));
		room.SetActive(true);
	}

	static GameObject Pillar(string name, GameObject room, Vector3 at)
	{
		GameObject pillar = MobKit.Node(name, room.transform, typeof(MeshRenderer));
		pillar.renderer.material = new Material(Shader.Find("Diffuse")) { name = name };
		pillar.transform.position = at;
		return pillar;
	}
}

public class JHMinaGlobalMngTests : GameTest
{
	[Fact]
	public void TheMapBreaksTheBigPillarThenTheSubPillarsAndWakesTheBoss()
	{
		LevelKit.Boot();
		MinaRoom mina = new MinaRoom();
		// One step lets the room's components start and set JHMinaGlobalMng.I and m_pMap_Src.
		Engine.Step();
		Assert.Same(mina.global, JHMinaGlobalMng.I);
		Assert.Same(mina.map, mina.global.m_pMap_Src);
		Engine.Run(1f);
		Assert.Equal(Vector3.one, mina.bigStick.transform.localScale);
		Assert.Equal(0.1f, mina.ring.transform.localScale.x);
		// Setting m_bActive on the map starts the break sequence; before it, the pillar and ring
		// keep their starting scales.
		mina.global.m_pMap_Src.m_bActive = true;
		Engine.Run(2f);
		Assert.True(mina.ring.transform.localScale.x > 0.3f);
		Assert.True(mina.bigStick.transform.localScale.x > 1.01f);
		Engine.Run(1f);
		// One of the player's effects, effects[7], is expected to be cloned at scale 5.
		Assert.Equal(5f, GameObject.Find(Scene.One.effects[7].name + "(Clone)").transform.localScale.x);
		Assert.StartsWith("PillarRed", mina.bigStick.renderer.sharedMaterial.name);
		Engine.Run(1f);
		Assert.True(mina.bigStick.renderer.material.color.g < 0.4f);
		Assert.True(Engine.RunUntil(() => mina.bigStick == null, 3.6f));
		Assert.True(mina.ring == null);
		Assert.NotNull(GameObject.Find("minaEffect0(Clone)"));
		Assert.False(mina.piece.rigidbody.isKinematic);
		Assert.True(mina.piece.rigidbody.velocity.x > 0f);
		Assert.True(mina.boss.gameObject.activeSelf);
		Assert.Contains(mina.global.audioClips[0], mina.map.audio.oneShots.Select(s => s.Key));
		Assert.True(Engine.RunUntil(() => mina.under == null, 1.5f));
		Assert.True(Engine.RunUntil(() => mina.subSticks.All(s => s == null), 3.5f));
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "minaEffect1(Clone)"));
		// The whole sequence must log no exception.
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
	}
}

public class JHMinaSubStickTests : GameTest
{
	[Fact]
	public void ItsLightBlinksAnewEveryThirdOfASecondUntilTurnedOff()
	{
		LevelKit.Boot();
		// The room itself is not used by name; it is built so the stick runs with the room's
		// global manager and effects in place.
		new MinaRoom();
		JHMinaSubStick stick = Make<JHMinaSubStick>("SubStick");
		stick.m_pLight = new GameObject("Light");
		stick.m_pLight.transform.position = new Vector3(1f, 2f, 3f);
		Engine.Step();
		stick.OnLight();
		GameObject light = stick.m_pSave;
		Assert.Equal(new Vector3(1f, 2f, 3f), light.transform.position);
		// After 0.4 s the first light is gone, yet m_pSave already holds a new one, so the light
		// has blinked anew.
		Engine.Run(0.4f);
		Assert.True(light == null);
		Assert.NotNull(stick.m_pSave);
		stick.OffLight();
		Engine.Run(0.5f);
		Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "minaEffect3(Clone)");
	}
}

public class JHMinaMobMngTests : GameTest
{
	[Fact]
	public void OpenedGatesGrowAndLetTheWaveOutThenTheRoomEndsWhenAllAreDead()
	{
		LevelKit.Boot();
		MinaRoom mina = new MinaRoom();
		JHMinaMobMng mng = mina.mobs;
		GameObject gates = new GameObject("GateMng");
		gates.AddComponent<MobSpawnGateManager>();
		JHSimpleGateDuple duple = gates.AddComponent<JHSimpleGateDuple>();
		duple.gate0 = JHMobMngTests.Gate(Engine.CreatePrefab("MobSpawnGate"));
		// Two gate points 16 apart, at (8,0,8) and (-8,0,8).
		duple.gatePoints = new[] { 8f, -8f }.Select(x => { Transform t = new GameObject("GatePoint").transform; t.position = new Vector3(x, 0f, 8f); return t; }).ToArray();
		mng.m_pGateMng_Obj = gates;
		mng.m_pBigGate_Obj = JHMobMngTests.Gate(new GameObject("MobSpawnGateBig"));
		GameObject zombie = LevelKit.ZombiePrefab();
		// All three mob slots use the same zombie prefab.
		mng.m_pPrefab = new[] { zombie, zombie, zombie };
		mng.m_pSpawnEffectModel = Enumerable.Range(0, 3).Select(i => { GameObject e = Engine.CreatePrefab("spawnEffect" + i); e.AddComponent<ParticleSystem>(); return e; }).ToArray();
		// No watcher waves and a single wave, so this one wave is expected to end the room.
		mng.m_nWatcherCreateWave = new int[0];
		mng.m_nMaxWave = 1;
		mng.m_fStartWaitTime = 1f;
		mng.m_fProgWaitTime = 1f;
		Engine.Step();
		// Enter is expected to leave every gate hidden until OpenGate is called.
		mng.Enter();
		Assert.All(mng.m_pGate_Obj, g => Assert.False(g.activeSelf));
		// Opening with 6 is expected to let out six mobs; one second in, the first gate is half
		// grown, between 0.45 and 0.7.
		mng.OpenGate(6);
		Engine.Run(1f);
		Assert.InRange(mng.m_pGate_Obj[0].transform.localScale.x, 0.45f, 0.7f);
		Assert.True(Engine.RunUntil(() => LevelKit.Mobs().Length == 6, 3f));
		Assert.Equal(6, Scene.One.oneMobsManager.liveMobAsCount);
		// Once all six are out, every gate has reached scale 1.
		Assert.All(mng.m_pGate_Obj, g => Assert.Equal(1f, g.transform.localScale.x, 2));
		Engine.Run(1f);
		Assert.Equal(6, LevelKit.Mobs().Length);
		Scene.One.oneMobsManager.KillAll();
		// With every mob killed, the gates are expected to go within 22 s. The global manager
		// stays active at that point and switches off within the next 4 s.
		Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<MobSpawnGate>().Length == 0, 22f));
		Assert.True(mina.global.m_bActive);
		Assert.True(Engine.RunUntil(() => !mina.global.m_bActive, 4f));
	}
}
