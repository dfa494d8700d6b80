/*
 * Drives the pang boss through its fights and checks the outcomes. MakePangs builds the inactive
 * BossPang template, one active copy under the BossPangsManager, and a disabled FinalEffect. Each
 * test then boots the player and steps the engine, either from the YogStart event or by spawning
 * pangs directly with manager.NewOne. Shots are delivered by calling SendHitByGun on each cube's
 * ShootableObject. The static BossPangsManager.hitPoint is the swarm counter shared across pangs,
 * so the tests that spawn pangs directly set it to 32 themselves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossPangTests : GameTest
{
	// a pang's jumping cube (shootable, a trigger with its cube script) with the small cube inside and the picking box,
	// and the pang's blob shadow
	static Transform Cube(GameObject pang, System.Type cubeScript)
	{
		// The cube carries the cube script passed in: BossPangCube for the boss pang,
		// JHBossPangCube for the dungeon one.
		GameObject c = MobKit.Node("cube", pang.transform, typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), cubeScript);
		// The cube is kinematic and a trigger, so contact is reported through trigger events
		// rather than by physical pushing.
		c.rigidbody.isKinematic = true;
		c.collider.isTrigger = true;
		// Hits on the cube are reported with the pang's own GameObject as shot master.
		c.AddComponent<ShootableObject>().myShotMaster = pang;
		MobKit.Node("small cube", c.transform, typeof(MeshRenderer));
		MobKit.Node("forPicking", c.transform);
		MobKit.Node("shadow", pang.transform, typeof(MeshRenderer), typeof(BlobShadow));
		return c.transform;
	}

	// YogStart's BossPangs: the manager with the first pang under it, the pang prefab it makes the others from, and the
	// FinalEffect beside it
	internal static BossPangsManager MakePangs()
	{
		GameObject room = new GameObject("PangRoom");
		GameObject effect = MobKit.Node("FinalEffect", room.transform);
		MobKit.Node("effect_shockWave", effect.transform).SetActive(false);
		MobKit.Node("LightDust_Sub", MobKit.Node("LightDust_Main", MobKit.Node("GroundFX_Line02", effect.transform).transform).transform, typeof(ParticleSystem));
		effect.SetActive(false);
		GameObject go = MobKit.Node("BossPangs", room.transform, typeof(AudioSource));
		BossPangsManager manager = go.AddComponent<BossPangsManager>();
		manager.startAudioClip = BossKit.Clips("start", 1)[0];
		GameObject original = new GameObject("BossPang");
		// The template stays inactive, so Instantiate copies it without running it; the active
		// first pang is made below.
		original.SetActive(false);
		original.AddComponent<AudioSource>();
		BossPang pang = original.AddComponent<BossPang>();
		pang.cube = Cube(original, typeof(BossPangCube));
		pang.audioClips = BossKit.Clips("pang", 14);
		manager.originalOne = original;
		GameObject first = Object.Instantiate(original) as GameObject;
		// The first copy is made a child of the manager, which places it in the manager's child
		// count and in GetComponentsInChildren.
		first.transform.parent = go.transform;
		manager.firstBossPang = first.GetComponent<BossPang>();
		return manager;
	}

	[Fact]
	public void PangsSwarmFromYogStartSplitUnderFireAndTheLastOnesEndTheFight()
	{
		shooterRoot player = BossKit.Boot(1);
		EAP_Random start = BossKit.AbyssStage("YogStart", new Vector3(0f, 0f, -6f), out EAP_Random clear);
		BossPangsManager manager = MakePangs();
		Engine.Step();
		start.Do();
		Assert.True(Engine.RunUntil(() => manager.hpUILabel != null, 8f));
		// After the start, the swarm counter is 32 and ten children sit under the manager, and the
		// test expects them to dwindle to one.
		Assert.Equal(32, BossPangsManager.hitPoint);
		Assert.Equal(10, manager.transform.childCount);
		Assert.True(Engine.RunUntil(() => manager.transform.childCount == 1, 6f));
		BossPang one = manager.GetComponentInChildren<BossPang>();
		Assert.Equal(-1, one.duplicateLevel);
		// A duplicateLevel -1 pang has hitPointMax 530, and the label shows the whole swarm's
		// pool: 32 * 530 = 16960.
		Assert.Equal(530f, (float)one.hitPointMax);
		Assert.Equal("16960/16960", manager.hpUILabel.text);

		Gun gun = BossKit.PlayerGun(1000f);
		// The loop runs at most 100 rounds. Each round shoots every live pang's cube and then runs
		// half a second, and the loop stops as soon as the swarm counter reaches 0.
		for (int i = 0; i < 100 && BossPangsManager.hitPoint > 0; i++)
		{
			foreach (BossPang pang in manager.GetComponentsInChildren<BossPang>()) pang.cube.GetComponent<ShootableObject>().SendHitByGun(gun);
			Engine.Run(0.5f);
		}
		Assert.Equal(0, BossPangsManager.hitPoint);
		// The label keeps the 16960 maximum and shows a current value of 0.
		Assert.Equal("0/" + (32 * 530), manager.hpUILabel.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlayName == "BossClear", 12f));
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 5);
		// Once the fight is cleared, every child pang has been removed from the manager.
		Assert.Equal(0, manager.transform.childCount);
	}

	[Fact]
	public void ShotPangsSplitInTwoSmallerOnesAndTheSmallestCountOffTheSwarm()
	{
		shooterRoot player = BossKit.Boot(1);
		BossPangsManager manager = MakePangs();
		// The counter is set directly because no YogStart event runs in this test.
		BossPangsManager.hitPoint = 32;
		Engine.Step();
		// BossUI supplies the fill and the label that the manager updates on each hit.
		BossKit.BossUI(out manager.hpUIFill, out manager.hpUILabel);
		Gun gun = BossKit.PlayerGun(1000f);
		// A level-3 pang hit once splits into two level-4 halves, each with moveSpeed 4 and
		// hitPointMax 530 * 0.6^4 = 68.688, and one small explosion is spawned.
		BossPang pang = manager.NewOne(3, new Vector3(0f, 0f, 5f));
		Engine.Step();
		pang.cube.GetComponent<ShootableObject>().SendHitByGun(gun);
		Engine.Step();
		BossPang[] halves = manager.GetComponentsInChildren<BossPang>();
		Assert.Equal(2, halves.Length);
		Assert.All(halves, h => Assert.Equal(4, h.duplicateLevel));
		Assert.All(halves, h => Assert.Equal(4f, h.moveSpeed));
		Assert.All(halves, h => Assert.Equal(530f * 0.6f * 0.6f * 0.6f * 0.6f, (float)h.hitPointMax, 2));
		Assert.Equal(1, BossKit.Count(Scene.One.gos[(int)theOne.GOCode.explosionSmall]));

		// A pang at level 5 is the smallest size. Shooting it destroys it instead of splitting it,
		// and the swarm counter drops from 32 to 31.
		BossPang smallest = manager.NewOne(5, new Vector3(0f, 0f, 5f));
		Engine.Step();
		smallest.cube.GetComponent<ShootableObject>().SendHitByGun(gun);
		Engine.Step();
		// Unity's overloaded == makes a destroyed object compare equal to null.
		Assert.True(smallest == null);
		Assert.Equal(31, BossPangsManager.hitPoint);
		Assert.Equal(2, manager.GetComponentsInChildren<BossPang>().Length);
		// The fill follows the counter over its start value: 31 / 32 = 0.96875.
		Assert.Equal(31f / 32f, manager.hpUIFill.fillAmount);
	}

	[Fact]
	public void PangRunningIntoThePlayerKnocksHimDown()
	{
		shooterRoot player = BossKit.Boot(1);
		BossPangsManager manager = MakePangs();
		BossPangsManager.hitPoint = 32;
		BossPang pang = manager.NewOne(2, new Vector3(0f, 0f, 3f));
		// With moveSpeed at 0 the pang stays at z = 3, so only the player's move brings them into
		// contact.
		pang.moveSpeed = 0f;
		Engine.Run(0.5f);
		// No action is playing before the contact, which shows that the knockdown comes from the
		// pang.
		Assert.Equal("", player.playingActionName);
		player.SetMyTransform(new Vector3(0f, 0f, 3f), 0f);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 3f));
		// Running into the pang costs the player 60 hit points.
		Assert.Equal(player.hitPointMax - 60f, (float)player.hitPoint);
		Assert.Equal(1, BossKit.Count(Scene.One.gos[5]));
	}

	[Fact]
	public void DungeonMiniPangChargesAPlayerItHearsHitsHimAndBurstsWhenShot()
	{
		shooterRoot player = BossKit.Boot(1);
		BossPangsManager.hitPoint = 32;
		// The dungeon pang is built as a lone mob with its own cube script and no manager.
		JHBossPang pang = MobKit.Make<JHBossPang>(new Vector3(0f, 0f, 4f));
		Transform cube = pang.cube = Cube(pang.gameObject, typeof(JHBossPangCube));
		pang.audioClips = BossKit.Clips("minipang", 14);
		pang.m_pParti = MobKit.Prefab("effect_pangBounce");
		MobKit.Wake(pang);
		// A noiseRange of 6 reaches the pang 4 units away. The test expects the pang to hold still
		// for 2 s, knock the player down within the next second, and then move past z = 4.
		player.noiseRange = 6f;
		Engine.Run(2f);
		Assert.Equal(4f, pang.transform.position.z, 0);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 1f));
		Assert.Equal(player.hitPointMax - 60f, (float)player.hitPoint);
		Engine.Run(0.5f);
		Assert.True(pang.transform.position.z > 4f);

		// The shot reaches the cube through SendMessage("HitByGun"), and one hit destroys the pang
		// with a simple explosion.
		cube.SendMessage("HitByGun", BossKit.PlayerGun(1000f));
		Engine.Step();
		Assert.True(pang == null);
		Assert.Equal(1, BossKit.Count(Scene.One.gos[(int)theOne.GOCode.explosionSimple]));
	}
}
