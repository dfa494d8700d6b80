/*
 * Tests BossSylus, the sniper boss. MakeSylus builds it as a mob with its trooper model and gun,
 * the three lock-on rings, the MagicBullet prefab, sniping points, dissolve effects, ragdoll bones
 * and death sparks. Each test activates the boss and then either starts the fight through the
 * Desert002 start event or calls StartPlay after a 1.2 s wait. The tests check the boss's
 * behaviour through its LockOnCore ring's active state and target, its HP label, the player's
 * knockdown and hit points, and the boss's shootable state and position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossSylusTests : GameTest
{
	// Desert002's BossSylus as a mob (MobKit) with the sniper's parts: the trooper model with its gun, the three lock-on
	// rings, the magic bullet prefab, the sniping points, the dissolve effects, the ragdoll bones and the death sparks.
	static BossSylus MakeSylus(Vector3 position, params Vector3[] snipingPoints)
	{
		BossSylus sylus = MobKit.Make<BossSylus>(position);
		Transform t = sylus.transform;
		BossKit.EnemyGun(MobKit.Node("UniversalTrooperHD_Ruby", t, typeof(Animator)).transform, "Gun");
		sylus.LockOnOuter = Ring("LockOnOuter");
		sylus.LockOnInner = Ring("LockOnInner");
		sylus.LockOnCore = Ring("LockOnCore");
		GameObject bullet = MobKit.Prefab("MagicBullet");
		bullet.AddComponent<MagicBullet>();
		sylus.bullet = bullet;
		// Each sniping point is a new, unparented Transform placed at one of the given positions,
		// in the given order.
		sylus.SnipingPoints = snipingPoints.Select(p => { Transform s = new GameObject("SnipingPoint").transform; s.position = p; return s; }).ToArray();
		sylus.myDissolveEffects = new[] { Dissolve(t, "Body"), Dissolve(t, "GunBody") };
		sylus.pushableRagdollBones = Enumerable.Range(0, 3).Select(i => MobKit.Node("Bone" + i, t, typeof(Rigidbody)).rigidbody).ToArray();
		sylus.bossRagdollControl = MobKit.Node("Ragdoll", t, typeof(RagdollControl)).GetComponent<RagdollControl>();
		sylus.mySkinnedMeshRendererMultiple = new SkinnedMeshRenderer[0];
		// The first ShootableObject under the mob is taken, with inactive ones included.
		sylus.myShootableObject = t.GetComponentsInChildren<ShootableObject>(true)[0];
		MobKit.Node("DeathSparkEffect", t, typeof(ParticleSystem));
		return sylus;
	}

	static SimpleFollowBillboardRotate Ring(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<SimpleFollowBillboardRotate>();
	}

	static DissolveEffect Dissolve(Transform parent, string name)
	{
		DissolveEffect effect = MobKit.Node(name, parent, typeof(MeshRenderer)).AddComponent<DissolveEffect>();
		// One material array is shared by both the dissolve and the normal slots.
		effect.dissolveMaterials = effect.normalMaterials = new[] { new Material(Shader.Find("Diffuse")) { name = name } };
		return effect;
	}

	[Fact]
	public void SylusStartsWithDesert002LocksOnSnipesThePlayerAndDiesToTheClear()
	{
		shooterRoot player = BossKit.Boot(1);
		// Very-skip mode is set so the start event's auto-play passes quickly.
		player.isAutoPlayVerySkipping = true;
		EAP_Desert start = BossKit.Event<EAP_Desert>("Start", "Desert002_Start");
		MobKit.Node("StartPoint", start.transform);
		EAP_Desert clear = BossKit.Event<EAP_Desert>("Clear", "Desert002_Clear");
		BossSylus sylus = MakeSylus(new Vector3(0f, 0f, 12f), new Vector3(0f, 0f, 12f));
		sylus.gameObject.SetActive(true);
		Engine.Step();
		start.Do();
		Assert.True(Engine.RunUntil(() => sylus.myHPUILabel != null, 5f));
		Assert.Equal(new Vector3(0f, 0f, 12f), sylus.transform.position);
		// The HP label shows 10300 when the fight opens.
		Assert.Equal("10300/10300", sylus.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => sylus.LockOnCore.gameObject.activeSelf, 1f));
		Assert.Same(player.myTransform, sylus.LockOnCore.theTarget);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 6f));
		// The snipe costs the player at least 500 hit points, and the core ring turns off after
		// the shot.
		Assert.True(player.hitPoint <= player.hitPointMax - 500f);
		Assert.False(sylus.LockOnCore.gameObject.activeSelf);

		UILabel hp = sylus.myHPUILabel;
		// The 11000 damage exceeds the 10300 maximum, and the label clamps the current value to 0.
		sylus.HitByGun(BossKit.PlayerGun(11000f));
		Assert.Equal("0/10300", hp.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 3f));
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 5);
		Assert.Equal(1, BossKit.Count(Scene.One.effects[3]));
	}

	[Fact]
	public void AHitBreaksTheLockOnAndTheMagicBulletMissesATumblingPlayer()
	{
		shooterRoot player = BossKit.Boot(1);
		BossSylus sylus = MakeSylus(new Vector3(0f, 0f, 12f), new Vector3(0f, 0f, 12f));
		sylus.gameObject.SetActive(true);
		// The test waits 1.2 s after activation before calling StartPlay.
		Engine.Run(1.2f);
		sylus.StartPlay();
		Assert.True(Engine.RunUntil(() => sylus.LockOnCore.gameObject.activeSelf, 0.5f));
		// A 10-point hit turns off the lock-on and takes the label from 10300 to 10290.
		sylus.HitByGun(BossKit.PlayerGun(10f));
		Assert.False(sylus.LockOnCore.gameObject.activeSelf);
		Assert.Equal("10290/10300", sylus.myHPUILabel.text);
		// The lock-on stays off for 2.5 s and then returns within one more second.
		Engine.Run(2.5f);
		Assert.False(sylus.LockOnCore.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => sylus.LockOnCore.gameObject.activeSelf, 1f));

		// While the player is tumbling, the bullet appears and vanishes without knocking him down
		// or lowering his hit points.
		player.isTumbleing = true;
		float hp = player.hitPoint;
		Assert.True(Engine.RunUntil(() => BossKit.Count(sylus.bullet) == 1, 6f));
		Assert.True(Engine.RunUntil(() => BossKit.Count(sylus.bullet) == 0, 2f));
		Assert.False(sylus.LockOnCore.gameObject.activeSelf);
		Assert.Equal("", player.playingActionName);
		Assert.True(player.hitPoint >= hp);
	}

	[Fact]
	public void PlayerAtItsSideMakesItCloakAwayToAFarSnipingPoint()
	{
		shooterRoot player = BossKit.Boot(1);
		BossSylus sylus = MakeSylus(new Vector3(0f, 0f, 12f), new Vector3(0f, 0f, 12f), new Vector3(0f, 0f, -12f));
		sylus.gameObject.SetActive(true);
		Engine.Run(1.2f);
		sylus.StartPlay();
		Engine.Run(0.5f);
		Vector3 point = sylus.transform.position;
		// At 0.97 of the boss's point (0, 0, 12), the player stands at z = 11.64, which is 0.36
		// units away.
		player.SetMyTransform(point * 0.97f, 0f);
		Assert.True(Engine.RunUntil(() => !sylus.myShootableObject.enabled, 1.5f));
		// The ShootableObject is disabled while the boss cloaks and enabled again when it
		// reappears, at the other point (0, 0, -12).
		Assert.True(Engine.RunUntil(() => sylus.myShootableObject.enabled, 1f));
		Assert.Equal(-point, sylus.transform.position);
	}
}
