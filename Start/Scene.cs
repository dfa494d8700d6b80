// The host's part of the game's scenes: the objects that the Unity scenes hold and the core finds by name or holds in
// inspector fields, built with blank placeholder art; and the opening of a stage as the title's menu opens it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
	// The levels in build order (inferred from the level names the scripts compare and the stage scripts' start events),
	// each but the first with the EAP_* script and the start event of its event object, and the height of its start point
	// where the start event puts the player lower than the ground level y 0 (Axis21_1a: y -8).
	public static readonly string[] Levels = {
		"Stage0",
		"Stage1-1 EAP_Axis21 Axis21_1a -8", "Stage1-2 EAP_Axis21 Axis21_2a", "Stage1-3 EAP_Axis21 Axis21_3a", "Stage1-4 EAP_Axis21 Axis21_4a",
		"Harbor1 EAP_Harbor Harbor1Start", "Harbor2 EAP_Harbor Harbor2Start", "Harbor3 EAP_Harbor Harbor3Start",
		"Harbor4 EAP_Harbor2 Harbor4Start", "Harbor5 EAP_Harbor2 Harbor5Start", "Harbor6 EAP_Harbor2 Harbor6Start",
		"Factory1 EAP_Factory Factory1Start", "Factory2 EAP_Factory Factory2Start", "Factory3 EAP_Factory Factory3Start",
		"Stage010 EAP_Lab1 Stage010Start", "Stage011 EAP_Lab1 Stage011Start", "Lab003 EAP_Lab1 Lab003Start",
		"Stage013 EAP_Lab2 Stage013Start", "Stage014 EAP_Lab2 Stage014Start", "Lab006 EAP_Lab2 Lab006Start",
		"Base_001 EAP_Base1 Base1_Start", "Base_002 EAP_Base1 Base2_Start", "Base_003 EAP_Base1 Base3_Start",
		"Base_004 EAP_Base1 Base4_Start", "Base_005 EAP_Base1 Base5_Start",
		"Desert001 EAP_Desert Desert001_Start", "Desert002 EAP_Desert Desert002_Start", "Desert003 EAP_Desert Desert003_Start",
		"Zelevator EAP_Desert Zelevator_Start",
		"Frame001 EAP_MainFrame1 Frame001Start", "Frame002 EAP_MainFrame1 Frame002Start", "Frame003 EAP_MainFrame1 Frame003Start",
		"Frame004 EAP_MainFrame1 Frame004Start", "Frame005 EAP_MainFrame1 Frame005Start", "Frame006 EAP_MainFrame1 Frame006Start",
		"Frame007 EAP_MainFrame1 Frame007Start", "Beast EAP_MainFrame1 BeastStart",
		"Up001 EAP_Up1 Up001_Start", "Up002 EAP_Up1 Up002_Start", "Up003 EAP_Up1 Up003_Start", "Up004 EAP_Up1 Up004_Start",
		"Up005 EAP_Up1 Up005_Start", "Up006 EAP_Up1 Up006_Start", "Up007 EAP_Up1 Up007_Start",
		"Abyss001 EAP_Abyss1 Abyss1_Start", "Abyss002 EAP_Abyss1 Abyss2_Start", "Abyss003 EAP_Abyss1 Abyss3_Start",
		"Abyss004 EAP_Abyss1 Abyss4_Start",
		"RandomDungeon EAP_Random RandomDungeonStart", "RandomElimination EAP_Random EliminationStart", "Shelter EAP_Random ShelterStart",
	};

	// Layers (Unity's built-in ones below 8): what the masks below are made of.
	public static class Layer { public const int Default = 0, IgnoreRaycast = 2, Player = 8, Shootable = 9, Mob = 10, Ground = 11, Wall = 20, AirWall = 21; }

	public static theOne One { get { return theOne.oneThis; } }
	public static shooterRoot Player { get { return theOne.oneThis != null ? theOne.oneThis.oneShooterRoot : null; } }

	// The game starts: the first level of the build (Stage0) opens with its objects, in one frame.
	public static void BuildBoot()
	{
		// The level list holds only each entry's first word, so "Stage1-1 EAP_Axis21 Axis21_1a -8"
		// is registered as "Stage1-1".
		Application.levels.Clear();
		Application.levels.AddRange(Levels.Select(l => l.Split(' ')[0]));
		// This is hooked before the first LoadLevel so that the boot level is built too.
		Engine.LevelLoaded += OnLevelLoaded;
		Application.LoadLevel(Levels[0]);
		// Runs one frame, so the loaded level's objects exist when this returns.
		Engine.Step();
	}

	// Opens a stage behind the licence check, as the title's menu does (after BuildBoot); null for an unknown stage.
	// Chats that wait for a tap then go on after their reading time (the game's auto-play flag), as nobody taps here.
	public static ExternalAutoPlay StartStage(string stageName)
	{
		// Stage0 is refused because it has no event object and would give nothing to return.
		// StartStage needs BuildBoot to have run, since Player is null before theOne exists.
		if (!Application.levels.Contains(stageName) || stageName == Levels[0]) return null;
		Player.isAutoPlayAuto = true;
		Application.LoadLevel(stageName);
		Engine.Step();
		// Returns the first ExternalAutoPlay found, which is meant to be the one BuildLevel put on
		// Events/Start.
		return UnityEngine.Object.FindObjectOfType<ExternalAutoPlay>();
	}

	static void OnLevelLoaded(string level)
	{
		// theOne is built only on the first load of Stage0. Later loads of Stage0 find it kept and
		// skip this.
		if (level == Levels[0] && theOne.oneThis == null) BuildFirstScene();
		// A level missing from Levels is built from its bare name: one word, so ground at y 0 and
		// no event object.
		BuildLevel(Levels.FirstOrDefault(l => l.Split(' ')[0] == level) ?? level);
	}

	// What every level's scene holds for the core: MobsManager, the music (BGM), BetweenPosition, ground under the player
	// (at y 0, where the mobs' code has its ground, or at the stage's start height), and for a stage the event object
	// Events/Start with its EAP_* script and the start point (child 0), where the player is put.
	static void BuildLevel(string entry)
	{
		string[] parts = entry.Split(' ');
		// The fourth word is the start height, read culture-independently. "-8" gives floor -8;
		// three or fewer words give 0.
		float floor = parts.Length > 3 ? float.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture) : 0f;
		GameObject mobs = Inactive("MobsManager", null);
		MobsManager mobsManager = mobs.AddComponent<MobsManager>();
		mobsManager.mobOs = new Transform[8];
		mobsManager.mobAs = new Transform[64];
		GameObject bgm = Inactive("BGM", null);
		bgm.AddComponent<AudioSource>().loop = true;
		// Four silent 60 s clips of 44100 × 60 = 2,646,000 samples each.
		bgm.AddComponent<BGMsource>().BGM = Clips("BGM", 4, 60);
		GameObject between = Inactive("BetweenPosition", null);
		between.AddComponent<BetweenPosition>();
		GameObject ground = Inactive("Ground", null);
		ground.layer = Layer.Ground;
		ground.transform.position = new Vector3(0, floor, 0);
		BoxCollider box = ground.AddComponent<BoxCollider>();
		// Centre -0.5 with height 1 puts the box's top face exactly at the Ground's y, the floor.
		box.center = new Vector3(0, -0.5f, 0);
		box.size = new Vector3(400, 1, 400);
		// Every root stays inactive until its fields are set, then all are woken together.
		var roots = new List<GameObject> { mobs, bgm, between, ground };
		// Three or more words mark a stage with an EAP_* script. Stage0 and unknown levels have
		// one.
		if (parts.Length >= 3)
		{
			GameObject events = Inactive("Events", null);
			GameObject start = Node("Start", events.transform);
			Node("StartPoint", start.transform).transform.position = new Vector3(0, floor, 0);
			// The script type is looked up in the "Game" assembly and throws if the name is
			// unknown.
			var eap = (ExternalAutoPlay)start.AddComponent(Type.GetType(parts[1] + ", Game", true));
			eap.autoPlayName = parts[2];
			// These fields are set while Events is still inactive, so the script sees them when it
			// wakes.
			eap.isStageStart = true;
			roots.Add(events);
		}
		foreach (GameObject root in roots) root.SetActive(true);
		// The player is moved only after activation, to the start point's height.
		if (parts.Length >= 3) Player.SetMyTransform(new Vector3(0, floor, 0), 0f);
	}

	// The boot scene: theOne (kept from level to level) with the player, the camera rig, the aim rig and the text stores;
	// the NGUI root with the HUD panels; the splash with DownloadObb, which runs the options and the licence check.
	static void BuildFirstScene()
	{
		LayerMask.SetLayerName(Layer.Player, "Player"); LayerMask.SetLayerName(Layer.Shootable, "ShootableObject"); LayerMask.SetLayerName(Layer.Mob, "Mob");
		LayerMask.SetLayerName(Layer.Ground, "Ground"); LayerMask.SetLayerName(Layer.Wall, "Wall"); LayerMask.SetLayerName(Layer.AirWall, "AirWall");
		// the bodies' bones (kept together by their joints) and the grenades (thrown from inside the player) meet neither each
		// other nor the player's controller
		Physics.IgnoreLayerCollision(Layer.IgnoreRaycast, Layer.IgnoreRaycast); Physics.IgnoreLayerCollision(Layer.IgnoreRaycast, Layer.Player);

		// The UI is built first: theOne takes its root, and the spot sprites are found under
		// panel__Public.
		UIRoot uiRoot = BuildUI();
		GameObject oneGo = Inactive("theOne", null);
		theOne one = oneGo.AddComponent<theOne>();
		one.oneUIRoot = uiRoot;
		one.effect_lockOn = LockOnPrefab();
		one.effect_simpleHit_original = Prefab("effect_simpleHit", typeof(ParticleSystem));
		one.effect_explosionSmall_original = Prefab("effect_explosionSmall");
		one.effect_explosionBig_original = Prefab("effect_explosionBig");
		one.effect_bulletHole_concrete = Prefab("effect_bulletHole_concrete");
		one.effect_bulletHole_metal = Prefab("effect_bulletHole_metal");
		one.effect_bulletHole_softBody = Prefab("effect_bulletHole_softBody");
		// Indices 0 to 10. The scripts reach up to effects[10].
		one.effects = Enumerable.Range(0, 11).Select(i => Prefab("effect" + i)).ToArray();
		string[] goNames = Enum.GetNames(typeof(theOne.GOCode));
		// The i-th enum name goes to gos[i]. This matches (int)GOCode only while the enum's values
		// run 0, 1, 2, … without gaps. Slots past the names are "go" + i.
		one.gos = Enumerable.Range(0, 31).Select(i => Prefab(i < goNames.Length ? goNames[i] : "go" + i)).ToArray();
		one.gos[(int)theOne.GOCode.keySign].name = "effect_keySign";	// a dead key carrier finds its sign by this name
		// what the scripts take from them: explosions (effects 1-3: barrels, mines, bombs; gos 13, 14: bosses, drones), the
		// alert mark (effects 4) and the help-call skull (effects 10) that follow their mob, the presence arrow at the screen's
		// edge (effects 5), the gate's holy fire (effects 7), the warning column and range of a landing blow (gos 11, 12), the
		// snipers' aim ring (gos 5 effectSnipe of the sniper tower, gos 25 of the sniper), the ash of a dead mob (gos 21)
		foreach (GameObject blast in new[] { one.effects[1], one.effects[2], one.effects[3], one.gos[13], one.gos[14] }) ExplosionPrefab(blast);
		foreach (GameObject follower in new[] { one.effects[4], one.effects[10], one.gos[11] }) follower.AddComponent<SimpleFollow>();
		Node("Arrow", one.effects[5].transform, typeof(MeshRenderer)).renderer.material = new Material(Shader.Find("Particles/Additive")) { name = "arrow" };
		Node("HolyFireStrike", one.effects[7].transform).SetActive(false);
		one.gos[12].AddComponent<Effect_warningRange>();
		foreach (GameObject mark in new[] { one.gos[(int)theOne.GOCode.effectSnipe], one.gos[25] })
		{
			mark.AddComponent<SimpleFollow>();
			Effect_snipe_Mob snipe = mark.AddComponent<Effect_snipe_Mob>();
			snipe.normalColor = Color.red;
			snipe.disableColor = Color.gray;
			Node("Ring", mark.transform, typeof(MeshRenderer), typeof(simpleRotateBillboard));
		}
		one.gos[(int)resource.Effect.ashDissolve].AddComponent<ParticleSystem>();
		one.audio_hitBarrel = Clip("hitBarrel", 1);
		one.audio_hitChainlink = Clip("hitChainlink", 1);
		one.audioClips = Clips("theOne", 10, 1);
		one.materials = new[] { new Material(Shader.Find("Transparent/Diffuse")) { name = "material0" } };
		// 0 what a melee blow meets, 1 sight, 2 bodies, 4/9/11 ground, 5 the player's guns, 6 the mobs' guns, 7 the sight of
		// watchers, aliens and turrets, 8/10 solid things
		int solid = Bits(Layer.Default, Layer.Ground, Layer.Wall), ground = Bits(Layer.Default, Layer.Ground);
		int player = Bits(Layer.Player), shootable = Bits(Layer.Shootable);
		// Twelve masks, indices 0–11. Index 0 is 256 | 512 = 768, and index 3 is 0, which matches
		// nothing.
		one.layerMasks = new LayerMask[] { player | shootable, solid | player, player | shootable | Bits(Layer.Mob), 0, ground,
			solid | shootable, solid | player, solid | player, solid, ground, solid, ground };

		GameObject texts = Node("TextDatas", oneGo.transform);
		// Sorted so the stores' order does not depend on the file system. A missing TextDatas
		// folder throws.
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "TextDatas"), "*.txt").OrderBy(f => f))
			Node(Path.GetFileNameWithoutExtension(file), texts.transform, typeof(StringStore_Google));

		// the camera rig: CameraRoot rides on the player's chest, the Main Camera looks down on it from CameraCenter
		GameObject cameraRoot = Node("CameraRoot", oneGo.transform, typeof(SimpleFollow));
		cameraRoot.GetComponent<SimpleFollow>().smoothFollow = 3f;
		GameObject pivot = Node("CameraPivot", cameraRoot.transform);
		// A 55° pitch with CameraCenter 12 m back along -z sets the camera about 12·sin55 ≈ 9.8 m
		// above and 12·cos55 ≈ 6.9 m behind the chest, before CameraTilt moves it.
		pivot.transform.localRotation = Quaternion.Euler(55f, 0f, 0f);
		GameObject tiltX = Node("TiltX", pivot.transform, typeof(CameraTilt));
		GameObject center = Node("CameraCenter", Node("TiltY", tiltX.transform).transform);
		center.transform.localPosition = new Vector3(0f, 0f, -12f);
		GameObject cameraGo = Node("Main Camera", center.transform, typeof(Camera));
		// The tag is what Camera.main looks up.
		cameraGo.tag = "MainCamera";
		one.MainCamera = cameraGo.GetComponent<Camera>();

		// the player
		GameObject playerGo = Node("Player", oneGo.transform);
		playerGo.tag = "Player";
		playerGo.layer = Layer.Player;
		CharacterController charaCon = playerGo.AddComponent<CharacterController>();
		charaCon.center = new Vector3(0f, 1f, 0f);
		charaCon.radius = 0.3f;	// inside the 0.4 m at which a wall ahead starts wall mode
		shooterRoot shrt = playerGo.AddComponent<shooterRoot>();
		one.oneShooterRoot = shrt;
		shrt.one = one;
		shrt.VersionNumber = "1.0";
		shrt.Achievement = playerGo.AddComponent<Achievements>();
		// Every public string[] field gets 50 ids named after it, e.g. a field X gets "X0" to
		// "X49".
		foreach (var field in typeof(Achievements).GetFields().Where(f => f.FieldType == typeof(string[])))
			field.SetValue(shrt.Achievement, Enumerable.Range(0, 50).Select(i => field.Name + i).ToArray());
		shrt.Achievement.AbyssLeaderboard = "AbyssLeaderboard";
		// 2 walls (a shootable one is no wall), 9 the shootable parts of mobs, 10 ground, 13 steps to climb
		shrt.layerMasks = new LayerMask[14];
		// 1 | 1<<20 | 512 = 1049089.
		shrt.layerMasks[2] = Bits(Layer.Default, Layer.Wall) | shootable;
		shrt.layerMasks[9] = shootable;
		shrt.layerMasks[10] = shrt.layerMasks[13] = ground;
		shrt.audioClips = Clips("player", 48, 1);
		shrt.texts = new[] { "Agent", "Operator" };
		shrt.color_agentChatColor = Color.white;
		shrt.color_operaterChatColor = Color.cyan;
		shrt.testGUIStyle = new GUIStyle();
		shrt.testBGUIStyle = new GUIStyle();
		shrt.material_distortion = new Material(Shader.Find("FX/Glass/Stained BumpDistort")) { name = "distortion" };
		shrt.grenade_ob1 = Prefab("grenade_ob1", typeof(Rigidbody), typeof(SphereCollider), typeof(Grenade));
		// This layer ignores itself and the Player layer, so the grenade passes out of the
		// thrower's controller.
		shrt.grenade_ob1.layer = Layer.IgnoreRaycast;
		shrt.grenade_ob1.GetComponent<SphereCollider>().radius = 0.01f;	// small against its landing check's reach (a step of its flight)
		shrt.grenade_ob1.GetComponent<Grenade>().effect0 = ExplosionPrefab(Prefab("effect_explosion"));
		shrt.droneBomb_ob0 = Prefab("droneBomb_ob0");
		shrt.theSBPCs = one.theSBPCs = new[] { BodyPrefab() };	// the bots' bodies too
		shrt.fragRing = Node("fragRing", oneGo.transform);
		shrt.fragRing.SetActive(false);
		shrt.ScreenShotObject = Node("ScreenShotObject", uiRoot.transform);
		shrt.ScreenShotObject.SetActive(false);
		// Find returns null if BuildUI did not create this path, and the next lines then throw.
		Transform pub = uiRoot.transform.Find("panel__Public");
		shrt.spotSprite_spotA = pub.Find("SpotSprite_spotA").gameObject;
		shrt.spotSprite_spotB = pub.Find("SpotSprite_spotB").gameObject;
		shrt.spotSprite_fingerA = pub.Find("SpotSprite_fingerA").gameObject;
		Node("ShootPivot", playerGo.transform).transform.localPosition = new Vector3(0f, 1.2f, 0f);
		Node("ring_noiseRange", playerGo.transform, typeof(MeshRenderer)).renderer.material = new Material(Shader.Find("Particles/Additive")) { name = "ring" };
		Node("ring_moveDirection", playerGo.transform);
		Node("ring_shootDirection", playerGo.transform);
		Node("myAudio_effect", playerGo.transform, typeof(AudioSource));
		Node("myAudio_BGM", playerGo.transform, typeof(AudioSource)).audio.loop = true;

		// the aim points of head and hands, and their real pivots on the rig that follows the chest
		GameObject aimPoints = Node("AimPoints", oneGo.transform);
		foreach (string n in new[] { "apH", "apL", "apR" }) Node(n, aimPoints.transform, typeof(AimPoint));
		GameObject aimRig = Node("AimPivots", oneGo.transform, typeof(SimpleFollow));
		aimRig.transform.localPosition = new Vector3(0f, 1.2f, 0f);
		foreach (string n in new[] { "rapvH", "rapvL", "rapvR" }) Node(n, aimRig.transform, typeof(RealAimPointPivot));

		// The UI and theOne are woken only after all their fields are set.
		uiRoot.gameObject.SetActive(true);
		oneGo.SetActive(true);

		// the splash, and the gate that waits on it before the options load and the licence check
		GameObject splash = Inactive("SplashScreen", null);
		shrt.SplashScreen = splash.AddComponent<UISplashScreen>();
		foreach (string n in new[] { "BBR_Logo", "CK_Logo", "GRB1", "GRB2", "GRB3", "CreatedBy" })
			typeof(UISplashScreen).GetField(n).SetValue(shrt.SplashScreen, Node(n, splash.transform));
		GameObject gate = Inactive("DownloadObb", null);
		DownloadObb obb = gate.AddComponent<DownloadObb>();
		obb.theOne = oneGo;
		obb.splashScreen = splash;
		obb.gameUI = uiRoot.gameObject;
		obb.shrt = shrt;
		// The splash is woken before the gate that waits on it.
		splash.SetActive(true);
		gate.SetActive(true);
	}

	// The NGUI root with the panels that shooterRoot finds by name; wigets[] holds the parts the scripts use by index.
	static UIRoot BuildUI()
	{
		GameObject root = Inactive("UI Root", null);
		UIRoot uiRoot = root.AddComponent<UIRoot>();
		// The widget count bounds the indices Widget may use: 0–8 here.
		NGUIPanel pub = Panel(root, "panel__Public", 9);
		// "-" leaves the child as a bare object, inactive.
		Widget(pub, 0, "Tutorial", false, "Label:UILabel", "ButtonSet_skipTutorial:-");
		Widget(pub, 2, "Menu", false);
		Widget(pub, 7, "Label_StageTitle", false, ":UILabel", ":TweenAlpha");
		Widget(pub, 8, "Label_StageSubtitle", false, ":UILabel", ":TweenAlpha");
		foreach (string n in new[] { "SpotSprite_spotA", "SpotSprite_spotB", "SpotSprite_fingerA" })
			Node(n, pub.transform, typeof(UISprite), typeof(SpotSprite)).SetActive(false);
		NGUIPanel play = Panel(root, "panel__Play", 10);
		Widget(play, 1, "ButtonSet_Left", true, "Icon_Sneak:UISprite");
		Widget(play, 2, "ButtonSet_Right", true, "RightRingFrame:UISprite", "AimRing_Right:UISprite", "Icon_Kick:UISprite");
		Widget(play, 9, "ButtonSet_Grenade", true, "ButtonPoint:UISprite");
		Panel(root, "panel_TitleMenuA", 0);
		Panel(root, "panel_TitleMenuB", 0);
		NGUIPanel gameOver = Panel(root, "panel_GameOverMenu", 4);
		Widget(gameOver, 2, "Button_Continue", true, ":UISprite");
		Widget(gameOver, 3, "Menu", false);
		// The game-over and pause panels start hidden.
		gameOver.gameObject.SetActive(false);
		Panel(root, "panel_PauseMenu", 0).gameObject.SetActive(false);
		NGUIPanel jtj = Panel(root, "jtjPanel", 4);
		for (int i = 0; i < 4; i++) Widget(jtj, i, "jtj" + i, true, ":UISprite", ":TweenAlpha");
		// the HUD root, with the templates of the labels that follow each mob and each PvP bot (assets, copied by name)
		GameObject hud = Node("HUD", root.transform, typeof(HUDRoot));
		foreach (string n in new[] { "TheFollowingLabel", "FollowPvPBot" })
		{
			GameObject label = Prefab(n, typeof(UIFollowTarget));
			Node("Label", Node("Center", label.transform).transform, typeof(UILabel));
			label.transform.parent = hud.transform;
		}
		return uiRoot;
	}

	static NGUIPanel Panel(GameObject root, string name, int wigets)
	{
		NGUIPanel panel = Node(name, root.transform, typeof(UIPanel), typeof(NGUIPanel)).GetComponent<NGUIPanel>();
		// Widgets are named "wiget0", "wiget1", …; those that Widget never renames keep these
		// names.
		panel.wigets = Enumerable.Range(0, wigets).Select(i => Node("wiget" + i, panel.transform)).ToArray();
		return panel;
	}

	// wigets[index] renamed, with its parts: "child:Component" (an empty child name puts the component on the widget itself)
	static void Widget(NGUIPanel panel, int index, string name, bool active, params string[] parts)
	{
		GameObject w = panel.wigets[index];
		w.name = name;
		// Every part needs a colon, or p[1] is out of range.
		foreach (string[] p in parts.Select(p => p.Split(':')))
		{
			GameObject on = p[0] == "" ? w : Node(p[0], w.transform);
			// Component types come from the "Stubs" assembly and throw if unknown.
			if (p[1] != "-") on.AddComponent(Type.GetType(p[1] + ", Stubs", true));
			else on.SetActive(false);
		}
		w.SetActive(active);
	}

	// The player's body (SBPC_Kali): animator, ragdoll bones, head and hands that look at the aim points, a gun in each hand.
	static GameObject BodyPrefab()
	{
		GameObject body = Prefab("SBPC_Kali", typeof(Animator), typeof(RagdollControl), typeof(ActionEvent));
		SBPC_Kali sbpc = body.AddComponent<SBPC_Kali>();
		foreach (string n in new[] { "Kali Head_001", "Kali_suit_body001", "Hair" })
			Node(n, body.transform, typeof(SkinnedMeshRenderer)).renderer.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) { name = n } };
		GameObject hips = Node("Hips", body.transform, typeof(Rigidbody));
		hips.transform.localPosition = new Vector3(0f, 1f, 0f);
		GameObject chest = Node("Chest", hips.transform, typeof(Rigidbody));
		chest.transform.localPosition = new Vector3(0f, 0.3f, 0f);
		sbpc.chestBoneTransform = chest.transform;
		Node("Head", chest.transform, typeof(Rigidbody), typeof(LookHead)).transform.localPosition = new Vector3(0f, 0.4f, 0f);
		GameObject armL = Node("ArmL", chest.transform, typeof(Rigidbody), typeof(LookLeft));
		armL.transform.localPosition = new Vector3(-0.3f, 0.2f, 0.2f);
		GameObject armR = Node("ArmR", chest.transform, typeof(Rigidbody), typeof(LookRight));
		armR.transform.localPosition = new Vector3(0.3f, 0.2f, 0.2f);
		sbpc.myGun_L = GunIn(armL.transform, "Gun_L");
		sbpc.myGun_R = GunIn(armR.transform, "Gun_R");
		// Nodes take their parent's layer when created, but the body's layer was never set, so
		// every part is put on Player here.
		foreach (Transform t in body.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = Layer.Player;
		// the bones' colliders: they hold the dead body on the ground, out of the way of the guns' and sights' rays
		foreach (Rigidbody bone in body.GetComponentsInChildren<Rigidbody>()) { bone.isKinematic = true; bone.gameObject.layer = Layer.IgnoreRaycast; bone.gameObject.AddComponent<SphereCollider>().radius = 0.12f; }
		return body;
	}

	static Gun GunIn(Transform hand, string name)
	{
		GameObject gunGo = Node(name, hand, typeof(AudioSource), typeof(LineRenderer));
		gunGo.transform.localPosition = new Vector3(0f, 0f, 0.3f);
		gunGo.AddComponent<Gun>();
		Node("redDot", gunGo.transform);
		Node("projectileTrailB", gunGo.transform, typeof(Projectile130530)).SetActive(false);
		Node("effect_gunBang", gunGo.transform).SetActive(false);
		GameObject bang = Node("gunBangPoint", gunGo.transform);
		bang.transform.localPosition = new Vector3(0f, 0f, 0.3f);
		Node("GunSmokePoint", bang.transform, typeof(Smoke_Trail));
		return gunGo.GetComponent<Gun>();
	}

	// helpers ---------------------------------------------------------------------------------------------------------

	static GameObject Node(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name);
		// Each child takes its parent's layer. SetParent with false keeps the local position at
		// zero under the parent.
		if (parent != null) { go.layer = parent.gameObject.layer; go.transform.SetParent(parent, false); }
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// an object whose scripts wake only once their inspector fields are set (SetActive(true) then)
	static GameObject Inactive(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		go.SetActive(false);
		return go;
	}

	// an explosion effect: it follows what blew, and shows its warning mark first (public: a level's blasts are made so too)
	public static GameObject ExplosionPrefab(GameObject go)
	{
		go.AddComponent<SimpleFollow>();
		GameObject warning = Node("effect_warning", go.transform);
		warning.SetActive(false);
		// The warning child starts inactive, and Explosion is handed it to show.
		go.AddComponent<Explosion>().effect_warning = warning;
		return go;
	}

	// the lock-on mark of the player's held shot: the reticle (Effect_snipe, following the target) with the lock rings
	// (their inner and outer parts pop, Effect_lockOn, and spin) and the reticle's own spinning mesh
	static GameObject LockOnPrefab()
	{
		GameObject mark = Prefab("effect_lockOn", typeof(SimpleFollow), typeof(Effect_snipe));
		foreach (string ring in new[] { "effect_lockOnInner", "effect_lockOnOuter" }) Node(ring, mark.transform, typeof(Effect_lockOn), typeof(simpleRotate));
		Node("snipeRing", mark.transform, typeof(MeshRenderer), typeof(simpleRotate));
		return mark;
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Engine.CreatePrefab(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Mono at 44100 Hz, so a 1 s clip holds 44100 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }
	static AudioClip[] Clips(string prefix, int count, float seconds) { return Enumerable.Range(0, count).Select(i => Clip(prefix + i, seconds)).ToArray(); }
	/// <summary>
	/// Shift binds tighter than |, so Bits(0, 11) = 1 | 2048 = 2049.
	/// </summary>
	static int Bits(params int[] layers) { return layers.Aggregate(0, (m, l) => m | 1 << l); }
}
