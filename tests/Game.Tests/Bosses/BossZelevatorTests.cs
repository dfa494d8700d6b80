/*
 * Tests BossZelevator, the elevator tower boss. MakeZelevator builds it inactive with its model
 * and its shootable bodies, hands and head. It also gets the pizza-slice bottom, the stair and
 * wall prefabs with their parents, the big laser, the fall block, the homing magic ball and the
 * effect prefabs, and it is activated last. The fight test places and rotates the boss, lets it
 * build the tower on the first step, calls Run, and follows it until the clear. The other tests
 * run one part alone: the homing ball, a fall block hitting a stair, or the bottom's DoUp and
 * DoDown.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossZelevatorTests : GameTest
{
	/// <summary>
	/// Shorthand for MobKit.Node.
	/// </summary>
	static GameObject Node(string name, Transform parent, params System.Type[] components) { return MobKit.Node(name, parent, components); }

	// a homing magic ball of the boss: ProjectileHomingZelevator flies it, ProjectileCollision and ProjectileHit_Zelevator blow it
	static GameObject MagicBall()
	{
		GameObject go = MobKit.Prefab("MagicBall", typeof(ProjectileHomingZelevator));
		// The ball flies at 4 units per second, collides against layerMasks[6], and blows with a
		// radius of 1.5 and a damage of 100.
		go.GetComponent<ProjectileHomingZelevator>().moveSpeed = 4f;
		go.AddComponent<ProjectileCollision>().layerMask = Scene.One.layerMasks[6];
		ProjectileHit_Zelevator hit = go.AddComponent<ProjectileHit_Zelevator>();
		hit.explosionGO0 = MobKit.Blast("explosion_magicBall");
		hit.radius = 1.5f;
		hit.damage = 100f;
		return go;
	}

	static GameObject StairPrefab(string name)
	{
		GameObject go = MobKit.Prefab(name, typeof(Rigidbody), typeof(BoxCollider), typeof(BossZelevatorBreakStair));
		// A kinematic 3 x 0.5 x 2 box serves as the stair or landing piece that a fall block
		// strikes.
		go.rigidbody.isKinematic = true;
		((BoxCollider)go.collider).size = new Vector3(3f, 0.5f, 2f);
		return go;
	}

	// Base_002's elevator tower as the scene holds it: the boss (animator with head-look, three shootable bodies, six hands,
	// the head it shoots from), its bottom of pizza slices, the stair and wall pieces it builds the tower of, its big laser,
	// the fall block and the effect prefabs, the direction tool and the camera pivot
	internal static BossZelevator MakeZelevator()
	{
		// The directionTool object is created unparented, before the boss exists.
		new GameObject("directionTool");
		GameObject go = new GameObject("BossZelevator");
		go.SetActive(false);
		Transform t = go.transform;
		BossZelevator z = go.AddComponent<BossZelevator>();
		z.myAnimator = Node("Zelevator_model", t, typeof(Animator), typeof(HeadLookController)).GetComponent<Animator>();
		// Three 2 x 2 x 2 bodies stack at heights 2, 4 and 6.
		z.myShootableObjects = Enumerable.Range(0, 3).Select(i => BossKit.Body("ShootableObject" + i, go, t, Vector3.up * (2f + 2f * i), new Vector3(2f, 2f, 2f))).ToArray();
		z.myHands = Enumerable.Range(0, 6).Select(i => Node("hand" + i, t).transform).ToArray();
		z.myAudio = go.AddComponent<AudioSource>();
		z.audioClips = BossKit.Clips("zelevator", 9);
		z.tallCollider = Node("tallCollider", t);
		z.tallCollider.SetActive(false);
		z.bottomSet = Node("Bottom", null, typeof(BossZelevatorBottom)).GetComponent<BossZelevatorBottom>();
		z.bottomSet.center = Node("center", z.bottomSet.transform).transform;
		z.bottomSet.pizzas = Enumerable.Range(0, 3).Select(i => Node("pizza" + i, z.bottomSet.transform).transform).ToArray();
		// Even indices make landings and odd ones stairs: landing0, stair1, landing2, stair3,
		// landing4.
		z.stair0s = Enumerable.Range(0, 5).Select(i => StairPrefab(i % 2 == 0 ? "landing" + i : "stair" + i)).ToArray();
		z.wall0s = Enumerable.Range(0, 7).Select(i => MobKit.Prefab("wall" + i, typeof(MeshFilter), typeof(MeshRenderer))).ToArray();
		z.stairsParent = Node("Stairs", null).transform;
		z.wallsParent = Node("Walls", null).transform;
		// The wall sequence uses indices 0 to 4 of the seven wall prefabs.
		z.wallSequence = new[] { 0, 1, 2, 3, 4 };
		z.elevatorCameraPivot = Node("ElevatorCameraPivot", null).transform;
		// Stair checks hit only the Default layer, and the laser's layerMask below uses the Ground
		// layer.
		z.checkStairLayerMask = 1 << Scene.Layer.Default;
		z.fallBlock0 = MobKit.Prefab("ZelevatorFallBlock", typeof(Rigidbody), typeof(BoxCollider), typeof(BossZelevatorFallBlock));
		z.effect_spark0 = MobKit.Prefab("effect_spark");
		z.effect_dustSplash0 = MobKit.Prefab("effect_dustSplash");
		z.effect_dustSplashBig0 = MobKit.Prefab("effect_dustSplashBig");
		z.sound_steelFriction0 = MobKit.Prefab("sound_steelFriction");
		z.effect_throwUp = Node("effect_throwUp", t);
		z.effect_throwUp.SetActive(false);
		z.Head = Node("Head", t).transform;
		// The head sits 10 units above the boss. The magic balls and the laser's bigEye use it.
		z.Head.localPosition = new Vector3(0f, 10f, 0f);
		z.MagicBall = MagicBall();

		GameObject laser = Node("BigLaser", t);
		BossZelevatorBigLaser big = laser.AddComponent<BossZelevatorBigLaser>();
		big.bigEye = z.Head;
		big.effect_shoot = Node("effect_shoot", laser.transform, typeof(ParticleSystem));
		Node("light", big.effect_shoot.transform, typeof(Light));
		big.effect_hit = Node("effect_hit", laser.transform, typeof(ParticleSystem));
		Node("flare", big.effect_hit.transform, typeof(LensFlare), typeof(AudioSource));
		big.effect_spark = Node("effect_spark", laser.transform);
		Node("volume", laser.transform).SetActive(false);
		big.effectLine = Node("line", laser.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
		big.layerMask = 1 << Scene.Layer.Ground;
		// The boss is activated only after the laser is wired to the head.
		go.SetActive(true);
		return z;
	}

	[Fact]
	public void ZelevatorDropsItsBottomBuildsTheTowerBurnsThePlayerAndFallsIntoTheClear()
	{
		shooterRoot player = BossKit.Boot(1);
		// With the player at (6, 0, 0) and the boss facing +x, the boss faces the player.
		player.SetMyTransform(new Vector3(6f, 0f, 0f), 0f);
		EAP_Base1 clear = BossKit.Event<EAP_Base1>("Clear", "Zelevator_Clear");
		BossZelevator z = MakeZelevator();
		z.transform.position = new Vector3(0f, -4f, 0f);
		z.transform.rotation = Quaternion.LookRotation(Vector3.right);
		Engine.Step();
		// The tower's stairs and walls are built within the first step.
		Assert.True(z.stairsParent.childCount > 0);
		Assert.True(z.wallsParent.childCount > 0);
		z.Run();
		// Run turns on the tall collider at once, and the bottom is destroyed within 12 s.
		Assert.True(z.tallCollider.activeSelf);
		GameObject bottom = z.bottomSet.gameObject;
		Assert.True(Engine.RunUntil(() => bottom == null, 12f));
		Assert.True(Engine.RunUntil(() => BossZelevatorBigLaser.oneThis.isAttacking, 4f));
		// The laser and the magic balls both hurt the player before the HP label appears.
		Assert.True(Engine.RunUntil(() => player.hitPoint < player.hitPointMax, 1f));
		Assert.True(BossKit.Count(z.MagicBall) > 0);
		Assert.True(Engine.RunUntil(() => z.myHPUILabel != null, 8f));
		// The label appears showing 3788 of 3800.
		Assert.Equal("3788/3800", z.myHPUILabel.text);

		UILabel hp = z.myHPUILabel;
		// 4000 exceeds 3800. The clear comes with Time.timeScale below 0.85, and the scale returns
		// to 1 once the boss is destroyed.
		z.HitByGun(BossKit.PlayerGun(4000f));
		Assert.Equal("0/3800", hp.text);
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 25f));
		Assert.True(Time.timeScale < 0.85f);
		Assert.True(Engine.RunUntil(() => z == null, 1.5f));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(player.isOnStage);
	}

	static ProjectileHomingZelevator Ball(Vector3 position, Vector3 forward, Transform target, Vector3 destination)
	{
		// A fresh ball prefab is made for every call, and the ball is cloned from it at the given
		// position, facing forward.
		GameObject go = Object.Instantiate(MagicBall(), position, Quaternion.LookRotation(forward)) as GameObject;
		ProjectileHomingZelevator ball = go.GetComponent<ProjectileHomingZelevator>();
		ball.target = target;
		ball.destination = destination;
		return ball;
	}

	[Fact]
	public void MagicBallOnThePlayerOnlyPushesButBlowingBesideHimHurtsAndItFizzlesAfterTenSeconds()
	{
		shooterRoot player = BossKit.Boot();
		// The ball starts 1 unit in front of the player at height 1.2 and homes on his shoot
		// pivot. The test expects it to blow without costing him any hit points.
		ProjectileHomingZelevator onHim = Ball(new Vector3(0f, 1.2f, 1f), Vector3.back, player.transform_ShootPivot, Vector3.zero);
		Assert.True(Engine.RunUntil(() => onHim == null, 3f));
		Assert.Equal(1, BossKit.Count("explosion_magicBall(Clone)"));
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);

		// With no target, the ball falls to (0.5, 0, 0), half a unit beside the player, and the
		// blast costs him 50.
		ProjectileHomingZelevator beside = Ball(new Vector3(0.5f, 3f, 0f), Vector3.down, null, new Vector3(0.5f, 0f, 0f));
		Assert.True(Engine.RunUntil(() => beside == null, 3f));
		Assert.Equal(player.hitPointMax - 50f, (float)player.hitPoint);

		// Aimed up and away, the ball survives 9.9 s and is gone by 10.1 s.
		ProjectileHomingZelevator away = Ball(new Vector3(0f, 50f, 0f), Vector3.up, null, new Vector3(0f, 500f, 0f));
		Assert.False(Engine.RunUntil(() => away == null, 9.9f));
		Assert.True(Engine.RunUntil(() => away == null, 0.2f));
	}

	[Fact]
	public void FallBlockLoosensAStairByItsDragThenBreaksItAndKnocksDownThePlayerUnder()
	{
		shooterRoot player = BossKit.Boot();
		BossZelevator z = MakeZelevator();
		Vector3 spot = new Vector3(-15f, 0f, 0f);
		player.SetMyTransform(spot + new Vector3(0.5f, 0f, 0f), 0f);
		Engine.Step();
		GameObject stair = Object.Instantiate(StairPrefab("stairTest"), spot + new Vector3(0f, 3f, 0f), Quaternion.identity) as GameObject;
		stair.rigidbody.drag = 1f;
		// The anchors sit at the box's ends, 1.5 units each side of its centre.
		Node("BreakAnchorA", stair.transform).transform.localPosition = new Vector3(-1.5f, 0f, 0f);
		Node("BreakAnchorB", stair.transform).transform.localPosition = new Vector3(1.5f, 0f, 0f);
		// Each block starts 6 units above the player's spot, falling at 8 units per second toward
		// that spot.
		System.Func<BossZelevatorFallBlock> drop = () =>
		{
			GameObject go = Object.Instantiate(z.fallBlock0, spot + new Vector3(0.5f, 6f, 0f), Quaternion.identity) as GameObject;
			go.rigidbody.velocity = Vector3.down * 8f;
			BossZelevatorFallBlock block = go.GetComponent<BossZelevatorFallBlock>();
			block.targetPosition = spot + new Vector3(0.5f, 0f, 0f);
			return block;
		};
		BossZelevatorFallBlock first = drop();
		// The block rebounding upward marks its hit on the stair.
		Assert.True(Engine.RunUntil(() => first.rigidbody.velocity.y > 0f, 1f));
		// The first hit sets the stair's drag to 0 and leaves it kinematic, and the stair then
		// tilts and knocks the player down for 1 damage.
		Assert.Equal(0f, stair.rigidbody.drag);
		Assert.True(stair.rigidbody.isKinematic);
		Engine.Run(0.2f);
		Assert.NotEqual(Quaternion.identity, stair.transform.rotation);
		Assert.Equal("KnockDown", player.playingActionName);
		Assert.Equal(player.hitPointMax - 1f, (float)player.hitPoint);

		// The stair is set level again and the first block removed, so the second block strikes
		// the stair in the state the first hit left it in.
		stair.transform.rotation = Quaternion.identity;
		Object.Destroy(first.gameObject);
		Engine.Step();
		BossZelevatorFallBlock second = drop();
		Assert.True(Engine.RunUntil(() => second.rigidbody.velocity.y > 0f, 1f));
		// The second hit releases the stair. It plays one steel friction sound, raises the drag
		// above 7, and makes more than two sparks within a second.
		Assert.False(stair.rigidbody.isKinematic);
		Assert.Equal(1, BossKit.Count(z.sound_steelFriction0));
		Assert.True(stair.rigidbody.drag > 7f);
		Engine.Run(1f);
		Assert.True(BossKit.Count(z.effect_spark0) > 2);
	}

	[Fact]
	public void BottomSlicesRiseOnDoUpAndFallAwayOnDoDown()
	{
		BossKit.Boot();
		BossZelevator z = MakeZelevator();
		BossZelevatorBottom bottom = z.bottomSet;
		Engine.Step();
		// After DoUp and 12.1 s, the centre stands 6 up and the slices stand at 14 * 0.4 = 5.6, 13
		// * 0.4 = 5.2 and 0.
		bottom.DoUp();
		Engine.Run(12.1f);
		Assert.Equal(Vector3.up * 6f, bottom.center.localPosition);
		Assert.Equal(Vector3.up * 14f * 0.4f, bottom.pizzas[0].localPosition);
		Assert.Equal(Vector3.up * 13f * 0.4f, bottom.pizzas[1].localPosition);
		Assert.Equal(Vector3.zero, bottom.pizzas[2].localPosition);
		// The pieces are captured before DoDown destroys them.
		Transform[] pieces = bottom.pizzas.Concat(new[] { bottom.center }).ToArray();
		bottom.StartCoroutine(bottom.DoDown());
		Engine.Run(1f);
		Assert.True(bottom.center.localPosition.y < 6f);
		// DoDown lowers the centre and spawns two dust splashes within 1 s, and all four pieces
		// are gone 3.6 s later.
		Assert.Equal(2, BossKit.Count(z.effect_dustSplash0));
		Engine.Run(3.6f);
		Assert.True(pieces.All(p => p == null));
	}
}
