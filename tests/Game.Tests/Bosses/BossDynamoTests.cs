/*
 * Builds BossDynamo as its stage holds it and tests the fight, its cluster shells and how blasts
 * hurt it, on a stepped engine. MakeDynamo wires every field while the boss is inactive, then
 * turns it on. Shell builds a homing shell that blows on the player, on a marked spot or where it
 * is shot. Blast fires an explosion at once through Explosion.JustDoIt. The asserts read the boss
 * HP label, the player's hit points and action name, and counts of live effect copies.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossDynamoTests : GameTest
{
	// SetBossDynamo/BossDynamo as the stage holds it: four legs under a legs animator, the turret with its three weapon
	// animators (the dual cannon's two guns), the shootable body, the steam and spark effects and the effect prefabs.
	internal static BossDynamo MakeDynamo()
	{
		GameObject set = new GameObject("SetBossDynamo");
		GameObject go = MobKit.Node("BossDynamo", set.transform, typeof(AudioSource));
		// Inactive while fields are set, so the components' Awake runs only after SetActive(true)
		// with every part in place.
		go.SetActive(false);
		BossDynamo d = go.AddComponent<BossDynamo>();
		d.legsAnimator = MobKit.Node("Legs", go.transform, typeof(Animator)).GetComponent<Animator>();
		// The four leg transforms sit under the legs animator's node.
		d.legTransforms = Enumerable.Range(0, 4).Select(i => MobKit.Node("Leg" + i, d.legsAnimator.transform).transform).ToArray();
		d.turretPart = MobKit.Node("Turret", go.transform).transform;
		d.turretPart.localPosition = Vector3.up * 2f;
		// All three weapon animators start inactive. The fight test expects the dual cannon's to
		// be active once the HP label appears.
		d.dualCannonAnimator = Weapon("DualCannon", d.turretPart);
		d.dualCannonGunLeft = BossKit.EnemyGun(d.dualCannonAnimator.transform, "GunL");
		d.dualCannonGunRight = BossKit.EnemyGun(d.dualCannonAnimator.transform, "GunR");
		d.clusterAnimator = Weapon("Cluster", d.turretPart);
		d.plasmaAnimator = Weapon("Plasma", d.turretPart);
		d.audioClips = BossKit.Clips("dynamo", 17);
		d.myShootableObjects = new[] { BossKit.Body("ShootableObject metal", go, go.transform, Vector3.up * 1.5f, new Vector3(3f, 2f, 3f)) };
		// An empty array leaves the Dynamo no boxes.
		d.boxs = new Rigidbody[0];
		d.effect_railGunTrail0 = MobKit.Prefab("effect_railGunTrail");
		d.effect_footstepDust0 = MobKit.Prefab("effect_footstepDust");
		d.effect_spark0 = MobKit.Prefab("effect_spark");
		d.effect_dustSplash0 = MobKit.Prefab("effect_dustSplash");
		d.effect_shockWave0 = MobKit.Prefab("effect_shockWave");
		d.effect_myFinalExplosion = MobKit.Prefab("effect_myFinalExplosion");
		d.effect_spark_final = MobKit.Node("effect_spark_final", go.transform);
		d.effect_spark_final.SetActive(false);
		// Eight steam systems go into effect_steamPushs, one goes to each gun and two to the gun
		// side, all under the boss root.
		d.effect_steamPushs = Enumerable.Range(0, 8).Select(i => MobKit.Node("steam" + i, go.transform, typeof(ParticleSystem)).particleSystem).ToArray();
		d.effect_steamPushGunLeft = MobKit.Node("steamL", go.transform, typeof(ParticleSystem)).particleSystem;
		d.effect_steamPushGunRight = MobKit.Node("steamR", go.transform, typeof(ParticleSystem)).particleSystem;
		d.effect_steamPushsGunSide = new[] { MobKit.Node("side0", go.transform, typeof(ParticleSystem)).particleSystem, MobKit.Node("side1", go.transform, typeof(ParticleSystem)).particleSystem };
		go.SetActive(true);
		return d;
	}

	static Animator Weapon(string name, Transform turret)
	{
		GameObject go = MobKit.Node(name, turret, typeof(Animator));
		go.SetActive(false);
		return go.GetComponent<Animator>();
	}

	[Fact]
	public void DynamoStartsFromTheAbyssEventFiresAtThePlayerAndDiesToTheBossClear()
	{
		shooterRoot player = BossKit.Boot(1);
		EAP_Random start = BossKit.AbyssStage("Dynamo1Start", new Vector3(0f, 0f, -4.2f), out EAP_Random clear);
		BossDynamo dynamo = MakeDynamo();
		Engine.Step();
		start.Do();
		Assert.True(Engine.RunUntil(() => dynamo.myHPUILabel != null, 8f));
		Assert.Equal("3200/3200", dynamo.myHPUILabel.text);
		// The dual cannon is active by the time the HP label shows, and a rail-gun trail must
		// appear within 15 seconds.
		Assert.True(dynamo.dualCannonAnimator.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => BossKit.Count("effect_railGunTrail(Clone)") > 0, 15f));
		Assert.True(Engine.RunUntil(() => player.playingActionName == "HitKnockBack" || player.playingActionName == "KnockDown", 20f));

		UILabel hp = dynamo.myHPUILabel;
		// 5000 is more than the 3200 HP at level 1, and the label clamps to 0.
		dynamo.HitByGun(BossKit.PlayerGun(5000f));
		Assert.Equal("0/3200", hp.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 25f));
		// The == null test holds because Unity treats a destroyed object as equal to null.
		Assert.True(dynamo.turretPart == null);
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 4);
		Assert.False(dynamo.myShootableObjects[0].gameObject.activeSelf);
	}

	// a cluster shell of the Dynamo: it homes (ProjectileHomingCircus), hits by ProjectileCollision and blows (ProjectileHit_BossDynamo)
	static ProjectileHit_BossDynamo Shell(Vector3 position, Transform target)
	{
		GameObject go = new GameObject("ClusterShell");
		go.SetActive(false);
		// Inactive while its parts are added, facing back toward the player's side.
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(Vector3.back);
		MobKit.Node("red", go.transform).SetActive(false);
		ProjectileHomingCircus homing = go.AddComponent<ProjectileHomingCircus>();
		homing.target = target;
		homing.moveSpeed = 6f;
		go.AddComponent<ProjectileCollision>().layerMask = Scene.One.layerMasks[6];
		ProjectileHit_BossDynamo hit = go.AddComponent<ProjectileHit_BossDynamo>();
		hit.explosionGO0 = MobKit.Blast("explosion_cluster");
		hit.flameGO0 = MobKit.Prefab("flame");
		// With radius 1 and damage 100, a direct hit on the player costs exactly 100.
		hit.radius = 1f;
		hit.damage = 100f;
		go.SetActive(true);
		return hit;
	}

	[Fact]
	public void ClusterShellHomesOnThePlayerAndBlowsOnHim()
	{
		shooterRoot player = BossKit.Boot();
		// The Dynamo is kept 20 away, so only the shell acts near the player.
		MakeDynamo().transform.position = new Vector3(0f, 0f, 20f);
		ProjectileHit_BossDynamo shell = Shell(new Vector3(0f, 1.5f, 2.5f), player.transform_ShootPivot);
		Transform red = shell.transform.Find("red");
		GameObject go = shell.gameObject;
		// The shell object must be destroyed within 6 seconds, and its red child with it.
		Assert.True(Engine.RunUntil(() => go == null, 6f));
		Assert.True(red == null);
		Assert.Equal(player.hitPointMax - 100f, (float)player.hitPoint);
		Assert.Equal("HitNormal", player.playingActionName);
		Assert.Equal(1, BossKit.Count("explosion_cluster(Clone)"));
		Assert.Equal(1, BossKit.Count("flame(Clone)"));
	}

	[Fact]
	public void UntargetedShellBombardsAMarkedSpotAndAShotShellBlowsWhereItIs()
	{
		shooterRoot player = BossKit.Boot();
		MakeDynamo().transform.position = new Vector3(0f, 0f, 20f);
		ProjectileHit_BossDynamo shell = Shell(new Vector3(0f, 2f, 6f), null);
		// After 0.6 seconds, the untargeted shell has one live copy each of two scene objects and
		// has lost its red child.
		Engine.Run(0.6f);
		Assert.Equal(1, BossKit.Count(Scene.One.gos[11]));
		Assert.Equal(1, BossKit.Count(Scene.One.gos[12]));
		Assert.True(shell.transform.Find("red") == null);
		Vector3 destination = shell.GetComponent<ProjectileHomingCircus>().destination;
		// The chosen destination is on the ground (y 0) and no more than 4 from the origin.
		Assert.Equal(0f, destination.y);
		Assert.InRange(destination.magnitude, 0f, 4f);

		ProjectileHit_BossDynamo shot = Shell(new Vector3(0f, 0.4f, 0.6f), null);
		// With a speed of 0 the second shell stays where it is, so the gun hit makes it blow
		// there.
		shot.GetComponent<ProjectileHomingCircus>().moveSpeed = 0f;
		Engine.Step();
		shot.SendMessage("HitByGun", BossKit.PlayerGun(10f));
		Engine.Step();
		Assert.True(shot == null);
		// Shot where it hangs near the player, it costs him 50, not the 100 of a direct hit.
		Assert.Equal(player.hitPointMax - 50f, (float)player.hitPoint);
	}

	static void Blast(string name, Vector3 at)
	{
		// The blast prefab is copied at the given point and set up, then turned on and fired right
		// away, without waiting a frame.
		GameObject go = Object.Instantiate(MobKit.Blast(name), at, Quaternion.identity) as GameObject;
		Explosion blast = go.GetComponent<Explosion>();
		blast.Set(0f, 0f, 100f, 200f, 3f, 0.5f, 1f, 0f, false, 0.5f);
		go.SetActive(true);
		blast.JustDoIt();
	}

	[Fact]
	public void AGrenadeBlastRightBesideItTakes5000ButNotItsOwnBlastsNorTwoInASecond()
	{
		// At level 5 the Dynamo has 6000 HP, where level 1 gave 3200.
		BossKit.Boot(5);
		BossDynamo dynamo = MakeDynamo();
		dynamo.transform.position = new Vector3(0f, 0f, 8f);
		Engine.Step();
		BossKit.BossUI(out dynamo.myHPUIFill, out dynamo.myHPUILabel);
		Blast("effect_grenade", new Vector3(1f, 1f, 8f));
		// One grenade beside it costs 5000: 6000 down to 1000.
		Assert.Equal("1000/6000", dynamo.myHPUILabel.text);
		Blast("effect_grenade", new Vector3(1f, 1f, 8f));
		// A second grenade in the same moment changes nothing.
		Assert.Equal("1000/6000", dynamo.myHPUILabel.text);
		// After 1.1 seconds the Dynamo's own shell blast costs only 100 (1000 to 900), not the
		// 5000 of a grenade.
		Engine.Run(1.1f);
		Blast("effect_DynamoShell", new Vector3(1f, 1f, 8f));
		Assert.Equal("900/6000", dynamo.myHPUILabel.text);
	}
}
