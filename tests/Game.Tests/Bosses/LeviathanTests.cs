/*
 * Drives the Leviathan boss through scene graphs built by hand. MakeLeviathan assembles the boss
 * and its parts, and StageLeviathan adds the air walls and the waypoint way it follows. The tests
 * then advance the engine clock and assert on its collider, health label, the steel blocks, the
 * air walls, the effects and the player. Separate tests cover the Stage1-3 event that reveals it,
 * grenade damage placed around its origin, the warning fish, the lob projectile, and breakpoints
 * that free steel and send messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Stands in for Leviathan's animator controller asset: from the untagged idle state (tag hash 0), a pattern number plays
// that pattern's tagged attack state, then its tagged recovery state, then idle again (Leviathan's LateUpdate counts its
// attacks by the changes of the tag).
public class LeviathanTestsController : MonoBehaviour
{
	Animator animator;
	/// <summary>
	/// step is the phase (0 idle, 1 attack, 2 recovery), and until is the Time.time at which the
	/// current phase ends.
	/// </summary>
	int step;
	float until;

	void Start() { animator = GetComponent<Animator>(); }

	void Update()
	{
		int pattern = animator.GetInteger("patternNumber");
		// Attack lasts 1.2 s and recovery 0.4 s. Each branch checks the phase before the timer, so
		// a new pattern number is only taken up back in phase 0.
		if (step == 0 && pattern != 0) { step = 1; until = Time.time + 1.2f; animator.Play("attack" + pattern); }
		else if (step == 1 && Time.time > until) { step = 2; until = Time.time + 0.4f; animator.Play("recover"); }
		else if (step == 2 && Time.time > until) { step = 0; animator.Play(""); }
	}
}

// A receiver of the messages a breakpoint sends (SendABCDMessages): counts them.
public class LeviathanTestsReceiver : MonoBehaviour
{
	public int count;
	void Open() { count++; }
}

public class LeviathanTests : GameTest
{
	static GameObject Node(string name, Transform parent, params System.Type[] components) { return MobKit.Node(name, parent, components); }

	// Leviathan as Stage1-3 holds it: the animated model (with its controller), audio, the spinning part, the body and arm
	// colliders, four claws of three points under the two claw pivots, the splash/spark effects and the lob it spits
	static Leviathan MakeLeviathan()
	{
		GameObject go = new GameObject("Leviathan");
		// The object is built inactive, so Leviathan's Awake and Start run only when a caller
		// activates it, after every field below is set.
		go.SetActive(false);
		Transform t = go.transform;
		GameObject model = Node("Leviathan_model", t, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(LeviathanTestsController));
		Node("audio", t, typeof(AudioSource));
		Node("rotator", t, typeof(simpleRotate));
		GameObject body = Node("collider_body", t, typeof(BoxCollider));
		Node("collider_upper_body", body.transform, typeof(BoxCollider));
		// The body collider starts inactive. The first test expects it active once the health bar
		// is up, and inactive again a step after the killing hit.
		body.SetActive(false);
		Leviathan lev = go.AddComponent<Leviathan>();
		lev.charaModelTransform = model.transform;
		lev.myRenderer = model.GetComponent<SkinnedMeshRenderer>();
		lev.myRenderer.material = new Material(Shader.Find("Diffuse")) { name = "leviathan" };
		lev.myCollider = body.collider;
		// Four arm colliders, each on its own inactive node.
		lev.armColliders = Enumerable.Range(0, 4).Select(i => { GameObject arm = Node("arm" + i, t, typeof(BoxCollider)); arm.SetActive(false); return arm.collider; }).ToArray();
		Transform ac = Node("clawPivotAC", t).transform, bd = Node("clawPivotBD", t).transform;
		lev.clawTransforms = Enumerable.Range(0, 4).Select(i =>
		{
			Transform claw = Node("claw" + i, i % 2 == 0 ? ac : bd).transform;
			// Even claws go under clawPivotAC and odd claws under clawPivotBD. x is -3 for claws
			// 0–1 and +3 for claws 2–3, and z is +2 for even claws and -2 for odd ones, so claw0
			// sits at (-3,0,2) and claw3 at (3,0,-2); tip0 and tip1 sit one unit ahead of and
			// behind each claw.
			claw.localPosition = new Vector3(i < 2 ? -3f : 3f, 0f, i % 2 == 0 ? 2f : -2f);
			Node("tip0", claw).transform.localPosition = Vector3.forward;
			Node("tip1", claw).transform.localPosition = Vector3.back;
			return claw;
		}).ToArray();
		foreach (string effect in new[] { "effect_throwUp", "effect_LeviathanJiMotMi" }) Node(effect, t, typeof(ParticleSystem));
		Node("effect_waterSplashSmallB", t);
		lev.effect_waterSplash = MobKit.Prefab("effect_waterSplash");
		lev.effect_waterSplashB0 = MobKit.Prefab("effect_waterSplashB");
		lev.effect_sparks0 = MobKit.Prefab("effect_sparks");
		lev.effect_patternAHit0 = MobKit.Blast("effect_patternAHit");
		lev.projectile0 = MobKit.Prefab("Projectile_Leviathan", typeof(Projectile_Leviathan));
		// No extra mobs: an empty array.
		lev.mob0s = new GameObject[0];
		AudioClip[] clips = BossKit.Clips("leviathan", 6);
		// The six clips of one batch are assigned in a fixed order.
		lev.audio_splash = clips[0]; lev.audio_crashA = clips[1]; lev.audio_crashB = clips[2]; lev.audio_crashC = clips[3]; lev.audio_howl = clips[4]; lev.audio_howlB = clips[5];
		return lev;
	}

	// the stage's way for Leviathan: waypoints (each speed, height, turning and attack) under the manager
	static Leviathan_waypoint Waypoint(Transform manager, Vector3 position, float speed)
	{
		Leviathan_waypoint wp = Node("waypoint", manager, typeof(Leviathan_waypoint)).GetComponent<Leviathan_waypoint>();
		wp.transform.position = position;
		wp.wannaSpeed = speed;
		// Every waypoint keeps the boss at height 0 with turning multiplier 1; only the speed is
		// left to the caller.
		wp.wannaPositionY = 0f;
		wp.rotatingMultiplier = 1f;
		return wp;
	}

	// the stage's part: the air walls, the way (a waypoint manager over waypoints at the given points), and Leviathan on it,
	// which wakes as the level opens (it hides on its way until the stage's event shows it)
	static Leviathan StageLeviathan(params Vector3[] points)
	{
		GameObject walls = Node("AirWalls", null, typeof(AirWallsControl));
		Node("walls1", walls.transform).SetActive(false);
		Node("walls2", walls.transform);
		GameObject way = new GameObject("LeviathanWay");
		// The way is filled while inactive and activated only after the manager is added, so the
		// manager wakes with all its waypoints already present.
		way.SetActive(false);
		// Each point becomes a waypoint with speed 10.
		foreach (Vector3 point in points) Waypoint(way.transform, point, 10f);
		way.AddComponent<Leviathan_waypoint_manager>();
		way.SetActive(true);
		Leviathan lev = MakeLeviathan();
		lev.gameObject.SetActive(true);
		return lev;
	}

	// ... then shown, as the stage's event shows it
	internal static Leviathan StartLeviathan(params Vector3[] points)
	{
		Leviathan lev = StageLeviathan(points);
		lev.gameObject.SetActive(true);
		return lev;
	}

	static SteelBlock[] SteelBlocks(Vector3 center, int count)
	{
		return Enumerable.Range(0, count).Select(i =>
		{
			GameObject go = Node("SteelBlock" + i, null, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
			go.layer = Scene.Layer.Shootable;
			// Blocks ring the centre at 2 m, 30° apart, so twelve blocks make a full circle; block
			// 3 (90°) sits at centre + (2,0,0).
			go.transform.position = center + Quaternion.Euler(0f, i * 30f, 0f) * Vector3.forward * 2f;
			// Blocks stay kinematic until a breakpoint frees them, and the tests read isKinematic
			// false as broken loose.
			go.rigidbody.isKinematic = true;
			return go.AddComponent<SteelBlock>();
		}).ToArray();
	}

	[Fact]
	public void LeviathanSwimsItsWayBreakingTheSteelRisesLobsAtThePlayerAndSinksIntoTheClear()
	{
		shooterRoot player = BossKit.Boot(1);
		Leviathan lev = StartLeviathan(new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 10f));
		// The second waypoint, at z = 10, carries the breakpoint and the soundpoint, and the steel
		// ring is centred on it.
		Leviathan_waypoint last = lev.myWPs[1];
		Leviathan_breakpoint bp = Node("breakpoint", last.transform, typeof(Leviathan_breakpoint)).GetComponent<Leviathan_breakpoint>();
		bp.radius = 3f;
		// With number 1 the walls swap: after the break, child 0 (walls1) is active and child 1
		// (walls2) inactive, the reverse of how StageLeviathan set them.
		bp.airWallsControlNumber = 1;
		Leviathan_soundpoint sp = Node("soundpoint", last.transform, typeof(AudioSource), typeof(Leviathan_soundpoint)).GetComponent<Leviathan_soundpoint>();
		sp.audio.clip = BossKit.Clips("crash", 1)[0];
		sp.audio.playOnAwake = false;
		SteelBlock[] steel = SteelBlocks(new Vector3(0f, 0f, 10f), 12);
		EAP_Axis21 clear = BossKit.Event<EAP_Axis21>("Clear", "Axis21_4b");
		Transform walls = GameObject.Find("AirWalls").transform;
		// Within 3 s the boss play has started and the breakpoint has run: all twelve blocks are
		// non-kinematic and the crash sound plays.
		Assert.True(Engine.RunUntil(() => lev.isStarted_BossPlay, 3f));
		Assert.True(steel.All(s => !s.rigidbody.isKinematic));
		Assert.True(walls.GetChild(0).gameObject.activeSelf && !walls.GetChild(1).gameObject.activeSelf);
		Assert.True(sp.audio.isPlaying);

		UILabel hp = null;
		// The boss health label appears under the play panel only after the entrance. The
		// assignment inside the lambda keeps the found label for the later asserts.
		Assert.True(Engine.RunUntil(() => (hp = player.panel__Play.transform.Find("UISet_Boss/Top/Label_hitPoint")?.GetComponent<UILabel>()) != null, 14f));
		Assert.Equal("6000/6000", hp.text);
		Assert.True(lev.myCollider.gameObject.activeSelf);
		// The player is expected to be knocked down within 5 s, losing exactly 156 health.
		Assert.True(Engine.RunUntil(() => player.playingActionName == "KnockDown", 5f));
		Assert.Equal(player.hitPointMax - 156f, (float)player.hitPoint);

		// A 6000-point gun hit equals the full health, so the label reads 0 at once, and the body
		// collider is off one step later.
		lev.SendMessage("HitByGun", BossKit.PlayerGun(6000f));
		Assert.Equal("0/6000", hp.text);
		Engine.Step();
		Assert.False(lev.myCollider.gameObject.activeSelf);
		// Within 25 s the clear event takes over the player's auto-play. By then 3 to 5 item cases
		// have dropped and the boss has sunk below y = -10.
		Assert.True(Engine.RunUntil(() => player.externalAutoPlay == clear, 25f));
		Assert.InRange(BossKit.Count("itemCaseD(Clone)"), 3, 5);
		Assert.True(lev.transform.position.y < -10f);
	}

	[Fact]
	public void Stage1_3sEventShowsTheLeviathanAndItsWarningFishWaitingOnTheirWayAndTheFightBegins()
	{
		BossKit.Boot(1);
		BossKit.Stage("Stage1-3", Vector3.zero);
		Effect_glowSomethingBTests.Glow(Node("breakpoint", null, typeof(Leviathan_breakpoint)).GetComponent<Leviathan_breakpoint>());
		Node("LightChaos", null, typeof(LightChaos));
		// The test expects the stage run to reach quest 4 with these named nodes present, the way
		// point manager disabled, and no exception logged.
		Node("JHWayPoint", Node("Stage1-3", null).transform, typeof(JHWayPoint_Mng)).GetComponent<JHWayPoint_Mng>().enabled = false;
		Leviathan lev = StageLeviathan(new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 10f));
		LeviathanWarningFish fish = Node("LeviathanWarningFish", null, typeof(LeviathanWarningFish)).GetComponent<LeviathanWarningFish>();
		// Both are inactive before the event, even though StageLeviathan activated the boss.
		Assert.False(lev.gameObject.activeSelf || fish.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => StageHelper.Logged("Quest: Quest 4 (EAP_Axis21)"), 30f));
		Assert.True(lev.isStarted_BossPlay && fish.gameObject.activeSelf);
		Assert.True(StageHelper.NoException());
	}

	[Fact]
	public void AGrenadeInItsMouthHurtsItMostAndNothingHurtsItBeforeItsHealthBar()
	{
		shooterRoot player = BossKit.Boot(1);
		Leviathan lev = StartLeviathan(new Vector3(0f, 0f, 20f));
		// Boss play starts almost at once, within 0.1 s of activation.
		Assert.True(Engine.RunUntil(() => lev.isStarted_BossPlay, 0.1f));
		// Before the health bar exists, hits do nothing: 500 gun damage leaves 6000.
		lev.SendMessage("HitByGun", BossKit.PlayerGun(500f));
		Assert.Equal(6000f, (float)lev.hitPoint);
		UILabel hp = null;
		Assert.True(Engine.RunUntil(() => (hp = player.panel__Play.transform.Find("UISet_Boss/Top/Label_hitPoint")?.GetComponent<UILabel>()) != null, 14f));
		Vector3 mouth = lev.transform.position;
		// Blasts at (3,0,0) and (1,4,0) from the origin, about 3 m and 4.1 m away, cost 1000 and
		// then the remaining 5000. So where the blast lands, not its distance alone, sets the
		// damage, and health stops at 0.
		lev.FragInMe(mouth + new Vector3(3f, 0f, 0f));
		Assert.Equal("5000/6000", hp.text);
		lev.FragInMe(mouth + new Vector3(1f, 4f, 0f));
		Assert.Equal("0/6000", hp.text);
		Engine.Run(0.5f);
		// Half a second after death, the material's green channel has fallen below 0.9.
		Assert.True(lev.myRenderer.material.GetColor("_Color").g < 0.9f);
		// A further blast after death leaves the label at 0/6000.
		lev.FragInMe(mouth + new Vector3(1f, 4f, 0f));
		Assert.Equal("0/6000", hp.text);
	}

	[Fact]
	public void WarningFishSwimsTheWayAheadSoundingOnlyTheWarnings()
	{
		BossKit.Boot();
		GameObject way = new GameObject("LeviathanWay");
		way.SetActive(false);
		Waypoint(way.transform, new Vector3(0f, 0f, 20f), 8f);
		Leviathan_waypoint wp = Waypoint(way.transform, new Vector3(-12f, 0f, 10f), 8f);
		Leviathan_soundpoint warn = Node("sound (warn)", wp.transform, typeof(AudioSource), typeof(Leviathan_soundpoint)).GetComponent<Leviathan_soundpoint>();
		// Only this soundpoint is flagged as a warning, with its effect scaled to 2; the crash
		// soundpoint keeps its defaults.
		warn.isForWarning = true;
		warn.scaleOf_effect0 = 2f;
		Leviathan_soundpoint crash = Node("sound", wp.transform, typeof(AudioSource), typeof(Leviathan_soundpoint)).GetComponent<Leviathan_soundpoint>();
		warn.audio.clip = crash.audio.clip = BossKit.Clips("sound", 1)[0];
		warn.audio.playOnAwake = crash.audio.playOnAwake = false;
		way.AddComponent<Leviathan_waypoint_manager>();
		way.SetActive(true);
		LeviathanWarningFish fish = Node("LeviathanWarningFish", null).AddComponent<LeviathanWarningFish>();
		fish.gameObject.SetActive(true);
		// The fish is expected at (-10,0,10), 2 m along x from the second waypoint, as soon as it
		// is activated and before any frame runs.
		Assert.Equal(new Vector3(-10f, 0f, 10f), fish.transform.position);
		Assert.True(Engine.RunUntil(() => warn.audio.isPlaying, 1f));
		Assert.False(crash.audio.isPlaying);
		// The warning spawns a clone of effects[4]. The clone follows nothing and takes the
		// soundpoint's scale of 2.
		GameObject mark = GameObject.Find(Scene.One.effects[4].name + "(Clone)");
		Assert.NotNull(mark);
		Assert.Null(mark.GetComponent<SimpleFollow>());
		Assert.Equal(Vector3.one * 2f, mark.transform.localScale);
	}

	[Fact]
	public void LobLandsWhereThePlayerStoodAndMissesHimIfHeMoved()
	{
		shooterRoot player = BossKit.Boot();
		GameObject go = Node("Projectile_Leviathan", null);
		go.transform.position = new Vector3(0f, 5f, 10f);
		Projectile_Leviathan lob = go.AddComponent<Projectile_Leviathan>();
		// After StartShootMe(150) and one step, one instance each of gos[11] and gos[12] exists.
		lob.StartShootMe(150f);
		Engine.Step();
		Assert.Equal(1, BossKit.Count(Scene.One.gos[11]));
		Assert.Equal(1, BossKit.Count(Scene.One.gos[12]));
		// If the player moves 3 m aside before the landing, the lob is destroyed within 2 s, the
		// gos[11] object is gone, and the player keeps full health.
		player.SetMyTransform(new Vector3(3f, 0f, 0f), 0f);
		Assert.True(Engine.RunUntil(() => lob == null, 2f));
		Assert.Equal(0, BossKit.Count(Scene.One.gos[11]));
		Assert.Equal((float)player.hitPointMax, (float)player.hitPoint);
	}

	[Fact]
	public void BreakpointsConnectOrCutTheSteelAndLooseBlocksFallAway()
	{
		shooterRoot player = BossKit.Boot();
		Leviathan lev = StartLeviathan(new Vector3(0f, 0f, 50f), new Vector3(0f, 0f, 40f));
		SteelBlock[] steel = SteelBlocks(Vector3.zero, 4);
		// Block 0 is plain, block 1 unbreakable, and block 2 gets an extra upward force and a
		// spark child. The crate is a shootable body that is not steel, at z = -1; it and all four
		// blocks lie within the 3 m radius.
		steel[1].isUnbreakable = true;
		steel[2].otherForce = Vector3.up * 5f;
		Node("spark", steel[2].transform, typeof(ParticleSystem));
		GameObject crate = Node("Crate", null, typeof(Rigidbody), typeof(BoxCollider));
		crate.layer = Scene.Layer.Shootable;
		crate.transform.position = new Vector3(0f, 0f, -1f);
		crate.rigidbody.isKinematic = true;
		GameObject bpGo = Node("breakpoint", null, typeof(Leviathan_breakpoint), typeof(SendABCDMessages));
		Leviathan_breakpoint bp = bpGo.GetComponent<Leviathan_breakpoint>();
		bp.radius = 3f;
		// With mustConnect false, the blocks and the crate inside the radius are expected to be
		// set loose, and the unbreakable one stays kinematic.
		bp.mustConnect = false;
		SendABCDMessages send = bpGo.GetComponent<SendABCDMessages>();
		send.targetA = Node("Door", null, typeof(LeviathanTestsReceiver));
		send.messageA = "Open";
		// One step first, so every component's Start runs before BreakIt.
		Engine.Step();
		// BreakIt is a coroutine, run here on the boss; one more step lets its first part act.
		lev.StartCoroutine(bp.BreakIt());
		Engine.Step();
		Assert.False(steel[0].rigidbody.isKinematic);
		Assert.True(steel[0].rigidbody.useGravity);
		Assert.True(steel[1].rigidbody.isKinematic);
		Assert.False(steel[2].collider.enabled);
		// Block 2's otherForce of 5 upward shows as a vertical speed above 4, with its collider
		// off and its spark playing.
		Assert.True(steel[2].rigidbody.velocity.y > 4f);
		Assert.True(steel[2].GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.False(crate.rigidbody.isKinematic);
		// messageA reaches targetA exactly once.
		Assert.Equal(1, send.targetA.GetComponent<LeviathanTestsReceiver>().count);
		// Ten seconds later, loose block 0 has been destroyed, while unbreakable block 1 remains.
		Engine.Run(10f);
		Assert.True(steel[0] == null);
		Assert.False(steel[1] == null);

		// The vibration shows at 0.1 s as a rotation off identity. It is back at identity by 0.3
		// s, and the block is left non-kinematic.
		steel[1].StartSimpleVibrate(600f, 2f, 0.1f, true);
		Engine.Run(0.1f);
		Assert.NotEqual(Quaternion.identity, steel[1].transform.rotation);
		Engine.Run(0.2f);
		Assert.Equal(Quaternion.identity, steel[1].transform.rotation);
		Assert.False(steel[1].rigidbody.isKinematic);
	}
}
