/*
 * Tests BossTeemoVayne, its dungeon mob version JHBossTeemoVayne_DBoss, BossTeemoVayne_Back150418,
 * and their mushroom mines. Body builds what all three share: audio, a human form with gun and
 * dissolving body, a shootable body, an inactive mine template, a deflector shield and scene
 * effects. Each builder keeps the object inactive while adding its own script and fields;
 * MakeTeemo and MakeBackup then activate it, while JHTeemoPrefab returns it still inactive. The
 * fight tests deal fixed damage with HitByGun and follow the HP label, form changes and clear
 * events. The mine tests clone the template's "MushroomMine" child and time activation, damage and
 * destruction.
 */
using UnityEngine;
using Xunit;

public class BossTeemoVayneTests : GameTest
{
	static DissolveEffect Dissolving(Transform parent, string name)
	{
		DissolveEffect effect = MobKit.Node(name, parent, typeof(SkinnedMeshRenderer)).AddComponent<DissolveEffect>();
		effect.dissolveMaterials = effect.normalMaterials = new[] { new Material(Shader.Find("Diffuse")) { name = name } };
		return effect;
	}

	static GameObject Inactive(string name, Transform parent, params System.Type[] components)
	{
		// Most callers leave the node inactive: forms, effects and the mine template are switched
		// on later by the boss or by the test.
		GameObject go = MobKit.Node(name, parent, components);
		go.SetActive(false);
		return go;
	}

	// a mushroom mine (mineScript: MushroomMine or JHMushroomMine) as the boss holds its template: a rigidbody with a
	// light, its shootable mesh with the two glow lines, the visible and the fading material
	internal static GameObject Mine(Transform parent, System.Type mineScript)
	{
		GameObject go = Inactive("MushroomMine", parent, typeof(Rigidbody), typeof(SphereCollider), typeof(Light));
		// The mine's light starts disabled.
		go.light.enabled = false;
		GameObject mesh = MobKit.Node("mesh", go.transform, typeof(MeshRenderer), typeof(ShootableObject));
		// Hits on the mesh are reported with the mine root as shot master.
		mesh.GetComponent<ShootableObject>().myShotMaster = go;
		MobKit.Node("lightA", mesh.transform, typeof(LineRenderer)).SetActive(false);
		MobKit.Node("lightB", mesh.transform, typeof(LineRenderer)).SetActive(false);
		// The mine script is added by Type, so myMaterials is set through reflection. The script
		// must expose a public instance field of that name that can take a Material[]; otherwise
		// the call throws.
		object mine = go.AddComponent(mineScript);
		// Element 0 is the opaque visible material and element 1 is the transparent fading one.
		mineScript.GetField("myMaterials").SetValue(mine, new[] { new Material(Shader.Find("Diffuse")) { name = "mine" }, new Material(Shader.Find("Transparent/Diffuse")) { name = "mineFade" } });
		return go;
	}

	// what the three Teemo Vayne bosses hold under them: audio, the human form (an animator named humanName with its gun
	// and dissolving body), the shootable body, the mine template, the deflector shield and the scene effects
	static GameObject Body(string name, string humanName, System.Type mineScript)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		GameObject human = MobKit.Node(humanName, go.transform, typeof(Animator));
		BossKit.EnemyGun(human.transform, "Gun");
		Dissolving(human.transform, "DK_BasicBody");
		// The shootable body is one unit up with size (1, 2, 1).
		BossKit.Body("ShootableObject metal", go, go.transform, Vector3.up, new Vector3(1f, 2f, 1f));
		Mine(go.transform, mineScript);
		// The shield gets the effect_deflect prefab and a shootable child of its own.
		GameObject shield = MobKit.Node("DeflecterShield", go.transform, typeof(Effect_deflecterShield));
		shield.GetComponent<Effect_deflecterShield>().effect0 = MobKit.Prefab("effect_deflect");
		MobKit.Node("ShootableObject shield", shield.transform, typeof(ShootableObject));
		// SummonMineEffect and ChangeMeEffect start inactive, while FlyEffect and DeathSparkEffect
		// are live particle nodes.
		foreach (string effect in new[] { "SummonMineEffect", "ChangeMeEffect" }) Inactive(effect, go.transform);
		foreach (string effect in new[] { "FlyEffect", "DeathSparkEffect" }) MobKit.Node(effect, go.transform, typeof(ParticleSystem));
		return go;
	}

	static GameObject PhaseBall(string name)
	{
		GameObject go = MobKit.Prefab(name, typeof(ProjectileBall), typeof(SphereCollider));
		// Every phase ball, fast or slow, spawns the same explosion_phaseBall blast.
		go.AddComponent<PhaseBall>().explosionGO0 = MobKit.Blast("explosion_phaseBall");
		return go;
	}

	// BossTeemoVayne of the Abyss: the body above, her demon form (animator, gun with its dissolving part, devil body) and
	// her phase balls and blink effects
	internal static BossTeemoVayne MakeTeemo(Vector3 position)
	{
		GameObject go = Body("BossTeemoVayne", "DK_human_2015_0402", typeof(MushroomMine));
		go.transform.position = position;
		// The script is added while the object is still inactive, so Unity runs its Awake only at
		// the SetActive(true) call below, after every field is set.
		BossTeemoVayne teemo = go.AddComponent<BossTeemoVayne>();
		// These Find calls rely on the child names that Body created.
		teemo.myShootableObject = go.transform.Find("ShootableObject metal").GetComponent<ShootableObject>();
		teemo.HumanForm = go.transform.Find("DK_human_2015_0402").gameObject;
		teemo.DemonForm = Inactive("DK_devil", go.transform, typeof(Animator));
		Dissolving(BossKit.EnemyGun(teemo.DemonForm.transform, "Gun").transform, "GunBody");
		Dissolving(teemo.DemonForm.transform, "DK_DevilBody");
		teemo.audioClips = BossKit.Clips("teemo", 8);
		teemo.phaseBall0 = PhaseBall("PhaseBall");
		teemo.phaseBallSlow0 = PhaseBall("PhaseBallSlow");
		teemo.BlinkEffect1 = MobKit.Prefab("BlinkEffect1");
		teemo.BlinkEffect2 = MobKit.Prefab("BlinkEffect2");
		teemo.Explosion = MobKit.Prefab("TeemoExplosion");
		// Activation happens last, so the boss starts with all its parts in place.
		go.SetActive(true);
		return teemo;
	}

	// the dungeon's Teemo Vayne (a mob) as its prefab holds it, left inactive in the scene for a JHDungeonBossMng to copy
	internal static GameObject JHTeemoPrefab()
	{
		GameObject go = Body("Mob_TeemoVayne_DBoss", "DK_human_2015_0402", typeof(JHMushroomMine));
		// The dungeon copy moves with a NavMeshAgent.
		go.AddComponent<NavMeshAgent>();
		JHBossTeemoVayne_DBoss teemo = go.AddComponent<JHBossTeemoVayne_DBoss>();
		teemo.audioClips = BossKit.Clips("jhteemo", 8);
		teemo.phaseBall0 = PhaseBall("PhaseBall");
		teemo.phaseBallSlow0 = PhaseBall("PhaseBallSlow");
		// An empty renderer array is given instead of null.
		teemo.mySkinnedMeshRendererMultiple = new SkinnedMeshRenderer[0];
		return go;
	}

	[Fact]
	public void TeemoStartsFromTheAbyssEventShootsTurnsDemonAndDiesToTheBossClear()
	{
		shooterRoot player = BossKit.Boot(1);
		EAP_Random start = BossKit.AbyssStage("TeemoStart", new Vector3(0f, 0f, -4f), out EAP_Random clear);
		BossTeemoVayne teemo = MakeTeemo(new Vector3(0f, 0f, 4f));
		Engine.Step();
		start.Do();
		Assert.True(Engine.RunUntil(() => teemo.myHPUILabel != null, 8f));
		Assert.Equal("1500/1500", teemo.myHPUILabel.text);
		// Starting from the Abyss event leaves the boss without a scenario wait, and it damages
		// the player by more than 40 within 8 s.
		Assert.True(teemo.isScenarioWaiting == false);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax - 40f, 8f));

		UILabel hp = teemo.myHPUILabel;
		// 450 damage takes 1500 to 1050, and the boss then shows its demon form and drops its
		// human form.
		teemo.HitByGun(BossKit.PlayerGun(450f));
		Assert.Equal("1050/1500", hp.text);
		Assert.True(Engine.RunUntil(() => teemo.DemonForm.activeSelf, 2f));
		Assert.True(Engine.RunUntil(() => teemo.HumanForm == null, 6f));
		// 1100 exceeds the remaining 1050, so the boss dies and the clear event follows.
		teemo.HitByGun(BossKit.PlayerGun(1100f));
		Assert.Equal("0/1500", hp.text);
		Assert.True(teemo.isDead);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 12f));
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 5);
		// On death the boss deactivates its shootable body.
		Assert.False(teemo.myShootableObject.gameObject.activeSelf);
	}

	[Fact]
	public void DungeonTeemoFightsAfterItsOpeningAndDyingPlaysTheLab003Clear()
	{
		shooterRoot player = BossKit.Boot(1);
		player.externalAutoPlay = BossKit.Event<EAP_Lab1>("Start", "Lab003Start");
		// The manager copies the inactive dungeon prefab, and the test waits until the copy has
		// made its HP label.
		JHDungeonBossMng manager = BossDestinyTests.DungeonBoss("B_BigTeemoVayne", "BigMonMng", new Vector3(0f, 0f, 4f), JHTeemoPrefab());
		Assert.True(Engine.RunUntil(() => manager.m_pMob_Src != null && manager.m_pMob_Src.myHPUILabel != null, 10f));
		JHBossTeemoVayne_DBoss teemo = (JHBossTeemoVayne_DBoss)manager.m_pMob_Src;
		Assert.Equal("1500/1500", teemo.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax - 40f, 8f));

		UILabel hp = teemo.myHPUILabel;
		// 2000 exceeds 1500, and one hit ends the fight with Lab003Clear.
		teemo.HitByGun(BossKit.PlayerGun(2000f));
		Assert.Equal("0/1500", hp.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlayName == "Lab003Clear", 3f));
		// On death the dungeon copy destroys its shootable body.
		Assert.True(teemo.myShootableObject == null);
	}

	// a mine of the boss template, set down at position
	static GameObject LaidMine(Component boss, Vector3 position)
	{
		// The template child is inactive, so the clone is activated after being placed.
		GameObject mine = Object.Instantiate(boss.transform.Find("MushroomMine").gameObject, position, Quaternion.identity) as GameObject;
		mine.SetActive(true);
		return mine;
	}

	[Fact]
	public void MushroomMineHidesThenBlowsNearThePlayerButNotBesideOneGoingOff()
	{
		shooterRoot player = BossKit.Boot(1);
		BossTeemoVayne teemo = MakeTeemo(new Vector3(0f, 0f, 15f));
		Engine.Step();
		// The first and second mines sit 1.5 units from the origin, and the third sits 8 units
		// away.
		MushroomMine first = LaidMine(teemo, new Vector3(0f, 0f, 1.5f)).GetComponent<MushroomMine>();
		MushroomMine second = LaidMine(teemo, new Vector3(1.5f, 0f, 0f)).GetComponent<MushroomMine>();
		GameObject shot = LaidMine(teemo, new Vector3(0f, 0f, 8f));
		// The first mine activates between 1.9 s and 2.1 s after being laid.
		Engine.Run(1.9f);
		Assert.False(first.isActivated);
		Engine.Run(0.2f);
		Assert.True(first.isActivated);
		// The second mine, beside the one going off, stays unarmed. The first mine's blast knocks
		// the player down for 155 damage and then removes it.
		Assert.False(second.isActivated);
		Assert.True(Engine.RunUntil(() => first == null, 3f));
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.Equal(player.hitPointMax - 155f, (float)player.hitPoint);

		// The far mine is destroyed by a 200-damage shot and spawns a small explosion.
		shot.SendMessage("HitByGun", BossKit.PlayerGun(200f));
		Engine.Step();
		Assert.True(shot == null);
		Assert.Equal(1, BossKit.Count(Scene.One.gos[(int)theOne.GOCode.explosionSmall]));
	}

	[Fact]
	public void DungeonMushroomMinesAllGoOffNearThePlayer()
	{
		shooterRoot player = BossKit.Boot(1);
		GameObject prefab = JHTeemoPrefab();
		// The clone of the inactive prefab is activated by hand, because no dungeon manager does
		// it here.
		GameObject teemo = Object.Instantiate(prefab, new Vector3(0f, 0f, 15f), Quaternion.identity) as GameObject;
		teemo.SetActive(true);
		Engine.Step();
		JHMushroomMine first = LaidMine(teemo.transform, new Vector3(0f, 0f, 1.5f)).GetComponent<JHMushroomMine>();
		JHMushroomMine second = LaidMine(teemo.transform, new Vector3(1.5f, 0f, 0f)).GetComponent<JHMushroomMine>();
		// Unlike the boss mines, both dungeon mines activate within 2.2 s.
		Assert.True(Engine.RunUntil(() => first.isActivated && second.isActivated, 2.2f));
		// The mine's first glow line turns on before it blows.
		Assert.True(Engine.RunUntil(() => first.transform.Find("mesh/lightA").gameObject.activeSelf, 1f));
		Assert.True(Engine.RunUntil(() => first == null && second == null, 3f));
		// The test expects 155 damage in total, even though both mines go off.
		Assert.Equal(player.hitPointMax - 155f, (float)player.hitPoint);
	}

	// the 2015-04-18 copy of the boss: the SWAT human form, the trooper form it changes into, its lightning circle
	internal static BossTeemoVayne_Back150418 MakeBackup(Vector3 position)
	{
		// This copy's human form is "genSWAT", and it changes into the trooper node built below.
		GameObject go = Body("BossTeemoVayne", "genSWAT", typeof(MushroomMine));
		go.transform.position = position;
		GameObject trooper = MobKit.Node("UniversalTrooperHD_Ruby", go.transform, typeof(Animator));
		BossKit.EnemyGun(trooper.transform, "Gun");
		Dissolving(MobKit.Node("Bip01", trooper.transform).transform, "uni_trooper");
		Dissolving(trooper.transform, "dummy_gun");
		Inactive("LightningCircle", go.transform);
		// No fields are set for HP, shootable or forms; the tuning comes from the stage level that
		// the test sets.
		BossTeemoVayne_Back150418 teemo = go.AddComponent<BossTeemoVayne_Back150418>();
		teemo.audioClips = BossKit.Clips("teemo", 8);
		teemo.phaseBall0 = PhaseBall("PhaseBall");
		teemo.phaseBallSlow0 = PhaseBall("PhaseBallSlow");
		go.SetActive(true);
		return teemo;
	}

	[Fact]
	public void DatedCopyTakesTheTuningWaitsForTheScenarioChangesFormAndDiesToTheClear()
	{
		shooterRoot player = BossKit.Boot();
		// Stage level 1 gives this copy a hitPointMax of 1500.
		player.SetStageLevel(1);
		EAP_Up1 clear = BossKit.Event<EAP_Up1>("Clear", "Up007_Clear");
		BossTeemoVayne_Back150418 teemo = MakeBackup(new Vector3(0f, 0f, 4f));
		Engine.Step();
		Assert.Equal(1500f, (float)teemo.hitPointMax);
		Assert.True(teemo.isScenarioWaiting);
		// BossUI supplies the fill and the label, because this copy waits for the scenario.
		BossKit.BossUI(out teemo.myHPUIFill, out teemo.myHPUILabel);
		Engine.Run(2f);
		// While isScenarioWaiting is true, the boss does no damage for 2 s.
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
		teemo.isScenarioWaiting = false;
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax - 40f, 8f));

		// 500 damage leaves 1000 of 1500. The trooper form is inactive right after the hit and
		// activated within 8 s, replacing genSWAT.
		teemo.HitByGun(BossKit.PlayerGun(500f));
		Assert.Equal("1000/1500", teemo.myHPUILabel.text);
		GameObject trooper = teemo.transform.Find("UniversalTrooperHD_Ruby").gameObject;
		Assert.False(trooper.activeSelf);
		Assert.True(Engine.RunUntil(() => trooper.activeSelf, 8f));
		Assert.False(teemo.transform.Find("genSWAT").gameObject.activeSelf);
		// 1100 exceeds the remaining 1000, so the boss dies.
		teemo.HitByGun(BossKit.PlayerGun(1100f));
		Assert.True(teemo.isDead);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 12f));
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 5);
	}
}
