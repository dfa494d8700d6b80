/*
 * Builds BossAzazel of stage Abyss002 by hand, together with its eyes, head-look bones, force
 * field, stone and hand-shot prefabs, and big laser. It then steps the engine to check each attack
 * and the final sinking. Objects are kept inactive while their fields are filled and only then
 * activated, so the components' wake-up code sees a complete setup. One test runs the whole fight.
 * The others start a single attack directly and time it in game seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossAzazelTests : GameTest
{
	static GameObject Node(string name, Transform parent, params System.Type[] components) { return MobKit.Node(name, parent, components); }

	// a bone looking at its target: a HeadLookController with two bending segments on its own bone
	static HeadLookController Look(string name, Transform parent)
	{
		HeadLookController look = Node(name, parent).AddComponent<HeadLookController>();
		// Both segments start and end on the look's own transform, so any bending acts on that one
		// bone.
		look.segments = Enumerable.Range(0, 2).Select(i => new BendingSegment { firstTransform = look.transform, lastTransform = look.transform }).ToArray();
		return look;
	}

	// an eye: its line, its targeter (trail and laser sound), the ground it aims at; the first is the big centre eye
	static GameObject Eye(Transform parent, int i)
	{
		GameObject socket = Node("eyeSocket" + i, parent);
		// Each socket sits 6 units up and 2 forward of the boss, so the eyes look down at the
		// ground from there.
		socket.transform.localPosition = new Vector3(0f, 6f, 2f);
		GameObject go = Node("Eye" + i, socket.transform, typeof(LineRenderer));
		// Kept inactive while the eye and its targeter are attached, so the eye's wake-up code
		// runs only after the fields are set.
		go.SetActive(false);
		BossAzazelEye eye = go.AddComponent<BossAzazelEye>();
		eye.isCenter = i == 0;
		// The targeter is a root object, so it moves on its own rather than with the eye.
		eye.myTargeter = Node("targeter" + i, null, typeof(TrailRenderer), typeof(AudioSource)).transform;
		// The eye aims only at the Ground layer.
		eye.layerMask = 1 << Scene.Layer.Ground;
		go.SetActive(true);
		return go;
	}

	internal static GameObject ForceFieldPrefab()
	{
		GameObject go = MobKit.Prefab("ForceField", typeof(SphereCollider), typeof(AudioSource));
		go.collider.isTrigger = true;
		go.audio.clip = BossKit.Clips("forceField", 1)[0];
		Node("renderer", go.transform);
		// The reflection test reads back this gun. It is the one the field fires when shot.
		BossKit.EnemyGun(go.transform, "ReflectGun");
		go.AddComponent<BossAzazelForceField>();
		return go;
	}

	internal static GameObject StonePrefab()
	{
		GameObject go = MobKit.Prefab("Stone", typeof(MeshRenderer), typeof(AudioSource));
		go.renderer.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "stone" };
		GameObject body = Node("ShootableObject stone", go.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(ShootableObject));
		// Kinematic, so physics leaves the body where the stone's own code puts it.
		body.rigidbody.isKinematic = true;
		body.GetComponent<ShootableObject>().myShotMaster = go;
		Node("effect_electricCenter", go.transform).SetActive(false);
		BossAzazelStone stone = go.AddComponent<BossAzazelStone>();
		stone.AudioClips = BossKit.Clips("stone", 4);
		stone.otherMaterial = new Material(Shader.Find("Diffuse")) { name = "stoneAttack" };
		stone.transparentMaterial = new Material(Shader.Find("Transparent/Diffuse")) { name = "stoneFade" };
		stone.hitPointMax = 300f;
		// This 150 is the damage that the stone test expects the player to lose when a rushing
		// stone knocks him down.
		stone.myDamage = 150f;
		return go;
	}

	// BossAzazel as Abyss002 holds it: the body with its five eyes, the centre and six arm head-looks with their hands'
	// eyes and charges, three shootable parts (the third is the mouth), the spears, and every effect and projectile prefab;
	// beside it the big laser, the stones' parent and the heart
	internal static BossAzazel MakeAzazel(float testRate)
	{
		GameObject go = new GameObject("BossAzazel");
		go.SetActive(false);
		Transform t = go.transform;
		go.AddComponent<AudioSource>();
		Node("Azazel_model", t, typeof(Animator));
		BossAzazel a = go.AddComponent<BossAzazel>();
		a.hitPointTestRate = testRate;
		a.AudioClips = BossKit.Clips("azazel", 10);
		a.myEyes = Enumerable.Range(0, 5).Select(i => Eye(t, i)).ToArray();
		a.centerHLC = Look("centerLook", t);
		a.armHLCs = Enumerable.Range(0, 6).Select(i => Look("arm" + i, Node("shoulder" + i, t).transform)).ToArray();
		a.eyeOfHands = a.armHLCs.Select(h => Node("eyeOfHand", h.transform).transform).ToArray();
		a.effect_handCharges = Enumerable.Range(0, 6).Select(i => { GameObject c = Node("charge" + i, t); c.SetActive(false); return c; }).ToArray();
		// Three bodies stacked at heights 3, 4 and 5 (3 + i), 1 unit forward, each 2 units across.
		a.myShootableObjects = Enumerable.Range(0, 3).Select(i => BossKit.Body("ShootableObject" + i, go, t, new Vector3(0f, 3f + i, 1f), Vector3.one * 2f)).ToArray();
		a.Chest = Node("Chest", t).transform;
		a.Chest.localPosition = Vector3.up * 4f;
		a.Head = Node("Head", t).transform;
		Node("AzazelSpears", t, typeof(AudioSource)).SetActive(false);
		a.forceField0 = ForceFieldPrefab();
		a.stone0 = StonePrefab();
		GameObject trail = MobKit.Prefab("laserTrailExplosion");
		// The thin-laser test expects this child to be found unparented once a trail blast has
		// spawned.
		Node("realProjectile", trail.transform);
		a.laserTrailExplosion0 = trail;
		// Fields are set by name through reflection. A misspelt name gives a null FieldInfo, and
		// SetValue then throws.
		foreach (string prefab in new[] { "effect_waterSplash0", "effect_waterSplashB0", "effect_stoneBreak0", "effect_Blood", "effect_shootFromHand0" })
			typeof(BossAzazel).GetField(prefab).SetValue(a, MobKit.Prefab(prefab));
		a.effect_electric0 = MobKit.Prefab("effect_electric", typeof(BetweenPosition));
		a.spear0 = MobKit.Prefab("AzazelSpear", typeof(AudioSource));
		Node("spearMesh", a.spear0.transform, typeof(MeshRenderer));
		a.effect_explosionAzazelSpear0 = MobKit.Blast("effect_explosionAzazelSpear");
		a.MagicBall = MobKit.Prefab("AzazelMagicBall", typeof(ProjectileHomingZelevator));
		a.projectile0 = HandShot();
		a.altars = new BossAzazelAltar[0];
		a.layerMask = 1 << Scene.Layer.Ground;

		// The big laser is a separate root object. Its component is reached as
		// BossAzazelBigLaser.oneThis in the big-laser test.
		GameObject laser = Node("BigLaser", null);
		BossAzazelBigLaser big = laser.AddComponent<BossAzazelBigLaser>();
		big.effect_shoot = Node("effect_shoot", laser.transform, typeof(ParticleSystem));
		Node("light", big.effect_shoot.transform, typeof(Light));
		big.effect_hit = Node("effect_hit", laser.transform, typeof(ParticleSystem));
		Node("flare", big.effect_hit.transform, typeof(LensFlare), typeof(AudioSource));
		Node("volume", laser.transform).SetActive(false);
		big.effectLine = Node("line", laser.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
		// Both are made while the boss is still inactive, so they already exist when it wakes.
		new GameObject("AzazelStones");
		new GameObject("Heart");
		go.SetActive(true);
		return a;
	}

	// a hand's shot: it flies straight on (ProjectileBall) and hits by ProjectileCollision and ProjectileHit_BossAzazel
	static GameObject HandShot()
	{
		GameObject go = MobKit.Prefab("AzazelHandShot", typeof(ProjectileBall));
		// Both speeds are 8. From z = 2 heading back, 0.6 s carries the shot to about z = -2.8,
		// past the -1 that the hand-shot test checks.
		go.GetComponent<ProjectileBall>().speed = go.GetComponent<ProjectileBall>().speedB = 8f;
		go.AddComponent<ProjectileCollision>().layerMask = Scene.One.layerMasks[6];
		// These 80 points are what the hand-shot test expects the player to lose.
		go.AddComponent<ProjectileHit_BossAzazel>().damage = 80f;
		return go;
	}

	[Fact]
	public void AzazelFightsThroughLasersForceFieldsHomingBallsAndStonesAndSinksIntoTheClear()
	{
		shooterRoot player = BossKit.Boot(1);
		player.SetMyTransform(new Vector3(0f, 0f, -6f), 0f);
		EAP_Abyss1 clear = BossKit.Event<EAP_Abyss1>("Clear", "Abyss2_Clear");
		BossAzazel a = MakeAzazel(1f);
		Engine.Step();
		// Wires a boss HP fill and label into the boss, so its hit points can be read as text.
		BossKit.BossUI(out a.myHPUIFill, out a.myHPUILabel);
		// Even a hit with no gun costs 4 points, giving 3796/3800.
		a.HitByGun(null);
		Assert.Equal("3796/3800", a.myHPUILabel.text);
		a.StartPlay();
		Assert.True(Engine.RunUntil(() => a.isThinLaserOn, 1.2f));
		Assert.True(Engine.RunUntil(() => BossKit.Count(a.laserTrailExplosion0) > 0, 3f));
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax - 100f, 4f));

		bool wasImmortal = false;
		// Steps frame by frame for up to the given seconds. When game time crosses a multiple of 2
		// s, which Mathf.Repeat below frameTime marks for one frame, it hits the boss for 300
		// unless the boss is immortal. It records whether immortality was ever seen and stops as
		// soon as the condition holds.
		System.Func<System.Func<bool>, float, bool> fight = (until, seconds) =>
		{
			for (float f = 0f; f < seconds; f += Engine.frameTime)
			{
				if (Mathf.Repeat(Time.time, 2f) < Engine.frameTime && !a.isImmortal) a.HitByGun(BossKit.PlayerGun(300f));
				Engine.Step();
				wasImmortal |= a.isImmortal;
				if (until()) return true;
			}
			return false;
		};
		// The phases must come in this order: force field, homing magic ball, a spell of
		// immortality, six stones at once, then death. Each has its own time limit.
		Assert.True(fight(() => BossKit.Count(a.forceField0) > 0, 12f));
		Assert.True(fight(() => BossKit.Count(a.MagicBall) > 0, 12f));
		Assert.True(wasImmortal);
		Assert.True(fight(() => BossKit.Count(a.stone0) == 6, 20f));
		Assert.True(fight(() => a.isDead, 10f));
		Assert.Equal("0/3800", a.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 12f));
		// The boss drops between 4 and 7 item cases. By this point every stone is gone and the
		// body has sunk below ground.
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 4, 7);
		Assert.Equal(0, BossKit.Count(a.stone0));
		Assert.True(a.transform.position.y < 0f);
	}

	[Fact]
	public void ThinLaserSweepsNearThePlayerAndLeavesATrailOfBlasts()
	{
		shooterRoot player = BossKit.Boot(1);
		BossAzazel a = MakeAzazel(1f);
		Engine.Step();
		BossAzazelEye eye = a.myEyes[1].GetComponent<BossAzazelEye>();
		LineRenderer line = eye.GetComponent<LineRenderer>();
		Assert.False(line.enabled);
		// Forcing the flag and the eye's timer to now makes that eye fire at once, without the
		// boss's own schedule.
		a.isThinLaserOn = true;
		eye.timeTo_ThinLaser = Time.time;
		Engine.Run(0.2f);
		Assert.True(line.enabled);
		// The targeter lands 8 units from the player on the ground plane; the comparison rounds to
		// whole units.
		Assert.Equal(8f, Vector3.Distance(new Vector3(eye.myTargeter.position.x, 0f, eye.myTargeter.position.z), player.myTransform.position), 0);
		Assert.True(Engine.RunUntil(() => BossKit.Count(a.laserTrailExplosion0) == 1, 1f));
		GameObject trail = GameObject.Find(a.laserTrailExplosion0.name + "(Clone)");
		Vector3 from = trail.transform.position;
		Assert.NotNull(GameObject.Find("realProjectile"));
		Assert.Null(GameObject.Find("realProjectile").transform.parent);
		Engine.Run(0.5f);
		// The blast travelled 10 units in 0.5 s, which is 20 units per second.
		Assert.Equal(10f, Vector3.Distance(from, trail.transform.position), 0);
		Assert.False(line.enabled);
	}

	[Fact]
	public void BigLaserBurnsThePlayerEveryPhysicsStepUnlessHeIsImmortalThenGoesOff()
	{
		shooterRoot player = BossKit.Boot(1);
		BossAzazel a = MakeAzazel(1f);
		Engine.Step();
		// The player is immortal during the first 3 s of burning, so no points are lost then.
		player.isImmortal = true;
		a.myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
		Assert.True(Engine.RunUntil(() => BossAzazelBigLaser.oneThis.gameObject.activeSelf, 1.1f));
		Engine.Run(3f);
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
		player.isImmortal = false;
		Engine.Run(0.1f);
		// In 0.1 s unprotected, five physics steps each burn 5.2, so 26 points are lost. This
		// implies 0.02 s per physics step.
		Assert.Equal(player.hitPointMax - 5 * 5.2f, (float)player.hitPoint, 2);
		player.isImmortal = true;
		Assert.True(Engine.RunUntil(() => !BossAzazelBigLaser.oneThis.gameObject.activeSelf, 4f));
	}

	[Fact]
	public void ForceFieldGrowsAndDriftsKnocksDownThePlayerItMeetsReflectsShotsAndFades()
	{
		shooterRoot player = BossKit.Boot(1);
		MakeAzazel(1f);
		// The field starts at z = 6 facing back, toward the player at the origin.
		GameObject go = Object.Instantiate(ForceFieldPrefab(), new Vector3(0f, 1f, 6f), Quaternion.LookRotation(Vector3.back)) as GameObject;
		BossAzazelForceField field = go.GetComponent<BossAzazelForceField>();
		Engine.Step();
		field.StartDo();
		Engine.Run(0.5f);
		Assert.True(go.transform.localScale.x > 1.5f);
		Assert.True(go.transform.position.z < 3f);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 1f));
		// Meeting the field knocks the player down and costs 156 points.
		Assert.Equal(player.hitPointMax - 156f, (float)player.hitPoint);

		Gun reflect = go.GetComponentInChildren<Gun>();
		Gun gun = BossKit.PlayerGun(10f);
		// A default RaycastHit has its point at the origin. This is why the reflect gun is
		// expected to sit at Vector3.zero after the hit.
		gun.tempRaycastHit = new RaycastHit();
		go.SendMessage("HitByGun", gun);
		Assert.True(go.audio.isPlaying);
		Assert.Equal(Vector3.zero, reflect.transform.position);
		Assert.True(Engine.RunUntil(() => go == null, 8.5f));
	}

	[Fact]
	public void StoneRisesRushesDownOnThePlayerWhenCalledAndShotItRegrowsOrBreaks()
	{
		shooterRoot player = BossKit.Boot(1);
		BossAzazel a = MakeAzazel(1f);
		// Emptied before the copies are made, then set to just these two, so only they count as
		// the boss's stones.
		BossAzazelStone.allThiss = new BossAzazelStone[0];
		// Both start 3 units underground: one 8 ahead, the other 7 to the side.
		GameObject far = Object.Instantiate(a.stone0, new Vector3(0f, -3f, 8f), Quaternion.identity) as GameObject;
		GameObject near = Object.Instantiate(a.stone0, new Vector3(7f, -3f, 0f), Quaternion.identity) as GameObject;
		BossAzazelStone.allThiss = new[] { far.GetComponent<BossAzazelStone>(), near.GetComponent<BossAzazelStone>() };
		Assert.True(Engine.RunUntil(() => near.GetComponent<BossAzazelStone>().isUpdate, 8f));
		Assert.Equal(6f, far.transform.position.y, 1);
		Engine.Run(1f);
		// A risen stone waits a full second without attacking until SetAttack is called.
		Assert.Equal("", player.playingActionName);
		near.GetComponent<BossAzazelStone>().SetAttack(true);
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 2f));
		Assert.Equal(player.hitPointMax - 150f, (float)player.hitPoint);
		Assert.Equal(1, BossKit.Count(a.effect_stoneBreak0));
		Assert.True(Engine.RunUntil(() => near == null, 4f));

		// Four hits of 10, with a 2 s pause between the pairs, leave the far stone standing. The
		// fifth hit, straight after, breaks it and spawns a second break effect.
		Gun gun = BossKit.PlayerGun(10f);
		far.SendMessage("HitByGun", gun);
		far.SendMessage("HitByGun", gun);
		Engine.Run(2f);
		far.SendMessage("HitByGun", gun);
		far.SendMessage("HitByGun", gun);
		Engine.Step();
		Assert.False(far == null);
		far.SendMessage("HitByGun", gun);
		Engine.Step();
		Assert.True(far == null);
		Assert.Equal(2, BossKit.Count(a.effect_stoneBreak0));
	}

	[Fact]
	public void AltarChainsBreakLooseAfterTheirDelayAndBoxesFlyThenSettle()
	{
		BossKit.Boot();
		GameObject chains = new GameObject("Chain1");
		chains.SetActive(false);
		BossAzazelAltar altar = chains.AddComponent<BossAzazelAltar>();
		// Two chains at local x -1 and +1, height 1. They are held kinematic and without gravity
		// until the altar frees them.
		altar.chains = Enumerable.Range(0, 2).Select(i => { Rigidbody r = Node("chain" + i, chains.transform, typeof(Rigidbody)).rigidbody; r.transform.localPosition = new Vector3(2f * i - 1f, 1f, 0f); r.isKinematic = true; r.useGravity = false; return r; }).ToArray();
		altar.effect_bang0 = MobKit.Prefab("effect_bang");
		// With equal minimum and maximum, the push has a fixed strength of 3.
		altar.forceMin = altar.forceMax = 3f;
		chains.SetActive(true);
		Engine.Run(1.3f);
		Assert.True(altar.chains.All(c => c.isKinematic));
		// At 1.3 s, the two bang effects have already spawned, but the chains are still held.
		Assert.Equal(2, BossKit.Count(altar.effect_bang0));
		Engine.Run(0.2f);
		Assert.True(altar.chains.All(c => !c.isKinematic && c.useGravity));
		// By 1.5 s, both chains fall under gravity. Each is pushed away from the altar's centre:
		// the left one to -x, the right one to +x.
		Assert.True(altar.chains[0].velocity.x < 0f && altar.chains[1].velocity.x > 0f);

		// This altar has no chains, only a child box at x = 1, which it sets flying itself.
		GameObject boxes = new GameObject("Altar", typeof(AudioSource));
		boxes.SetActive(false);
		BossAzazelAltar boxAltar = boxes.AddComponent<BossAzazelAltar>();
		GameObject box = Node("box", boxes.transform);
		box.transform.localPosition = new Vector3(1f, 1f, 0f);
		boxAltar.forceMin = boxAltar.forceMax = 2f;
		boxes.SetActive(true);
		Engine.Run(1.05f);
		Assert.NotNull(box.GetComponent<BoxCollider>());
		// By 1.05 s the box has a collider and a rigidbody moving toward +x, away from the centre.
		Assert.True(box.rigidbody.velocity.x > 0f);
		Engine.Run(1f);
		// One second later the rigidbody is removed; one more second and the collider goes too.
		Assert.Null(box.GetComponent<Rigidbody>());
		Engine.Run(1f);
		Assert.Null(box.GetComponent<BoxCollider>());
	}

	[Fact]
	public void HandShotKnocksBackAndThrowsUpThePlayerButPassesAnImmortalOne()
	{
		shooterRoot player = BossKit.Boot();
		player.isImmortal = true;
		GameObject passing = Object.Instantiate(HandShot(), new Vector3(0f, 1f, 2f), Quaternion.LookRotation(Vector3.back)) as GameObject;
		Engine.Run(0.6f);
		// An immortal player lets the shot pass untouched and undestroyed.
		Assert.False(passing == null);
		Assert.True(passing.transform.position.z < -1f);
		player.isImmortal = false;
		GameObject shot = Object.Instantiate(HandShot(), new Vector3(0f, 1f, 2f), Quaternion.LookRotation(Vector3.back)) as GameObject;
		Assert.True(Engine.RunUntil(() => shot == null, 1f));
		Assert.Equal("HitKnockBack", player.playingActionName);
		Assert.Equal(player.hitPointMax - 80f, (float)player.hitPoint);
	}
}
