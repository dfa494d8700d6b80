using System;
using System.Linq;
using UnityEngine;

// The shared set-up of the mob tests: the game booted as Start builds it (Scene.BuildBoot: its level floor at y 0) with
// the player at the origin facing +z; a mob as a level's prefab holds one, registered in MobsManager as the spawners do;
// a level's explosion prefabs; and the player's shots.
public static class MobKit
{
	// afterSplash: run on until the splash has loaded the options and the progress (about 8 s), as before any stage;
	// this brings the player to level 1 (hit points 1015) and sets his guns again.
	public static shooterRoot Boot(bool afterSplash = false)
	{
		Scene.BuildBoot();
		// One step so every component built by BuildBoot has run its Start.
		Engine.Step();
		if (afterSplash) Engine.RunUntil(() => Scene.Player.StartPatch, 20f);
		Scene.Player.SetMyTransform(Vector3.zero, 0f);
		// A step after the move so the new position is in effect before any mob is made.
		Engine.Step();
		return Scene.Player;
	}

	// An inactive mob of type T facing the origin from position: nav agent, audio, a model child ("Model", with legacy
	// animation, a skinned mesh and the given parts), the shootable body ("ShootableObject body") and the AimPointOfMob.
	// Set its fields, then Wake it.
	public static T Make<T>(Vector3 position, params Type[] modelParts) where T : Mob
	{
		GameObject go = new GameObject(typeof(T).Name);
		// Inactive so the mob's Awake and Start wait until Wake, after the caller has set its
		// fields.
		go.SetActive(false);
		go.transform.position = position;
		Vector3 toOrigin = -new Vector3(position.x, 0f, position.z);
		// y is flattened so the mob faces horizontally. A mob straight above the origin has a zero
		// look vector and keeps identity rotation.
		if (toOrigin != Vector3.zero) go.transform.rotation = Quaternion.LookRotation(toOrigin);
		T mob = Parts<T>(go, modelParts);
		// The spawn point is also where the mob returns to.
		mob.moveBackPosition = position;
		return mob;
	}

	// the parts of a mob of type T on go (a scene object or a spawner's prefab asset)
	public static T Parts<T>(GameObject go, params Type[] modelParts) where T : Mob
	{
		go.layer = Scene.Layer.Mob;
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<AudioSource>();
		// Legacy Animation always comes first; any given parts (Animator, HeadLookController, ...)
		// follow.
		GameObject model = Node("Model", go.transform, new[] { typeof(Animation) }.Concat(modelParts).ToArray());
		Node("Mesh", model.transform, typeof(SkinnedMeshRenderer)).renderer.material = new Material(Shader.Find("Diffuse")) { name = "skin" };
		GameObject body = Node("ShootableObject body", go.transform, typeof(Rigidbody), typeof(CapsuleCollider), typeof(ShootableObject));
		body.layer = Scene.Layer.Shootable;
		body.tag = "ShootableObject";
		// The body's collider sits 1 m up, at the height shots and aim points use.
		body.transform.localPosition = new Vector3(0f, 1f, 0f);
		// Kinematic, so physics never pushes the body off the mob.
		body.rigidbody.isKinematic = true;
		// Hits on the body are passed to the mob root through myShotMaster.
		body.GetComponent<ShootableObject>().myShotMaster = go;
		Node("AimPointOfMob", go.transform, typeof(AimPointOfMob));
		T mob = go.AddComponent<T>();
		mob.myCharaModelTransform = model.transform;
		// 8 clips and 4 textures, named after the mob type with an index (e.g. "Mob_Alien3",
		// "skin0").
		mob.audioClips = Enumerable.Range(0, 8).Select(i => AudioClip.Create(typeof(T).Name + i, 44100, 1, 44100, false)).ToArray();
		mob.textures = Enumerable.Range(0, 4).Select(i => new Texture2D(4, 4) { name = "skin" + i }).ToArray();
		return mob;
	}

	// The mob's gun in its model's hand, as the soldiers' prefabs hold it (the parts Gun.Start looks up by name).
	public static Gun GiveGun(Mob mob)
	{
		GameObject gunGo = Node("Gun", mob.myCharaModelTransform, typeof(AudioSource), typeof(LineRenderer));
		// At hand height (1.3 m) and 0.4 m ahead, in model space.
		gunGo.transform.localPosition = new Vector3(0f, 1.3f, 0.4f);
		Node("redDot", gunGo.transform);
		Node("projectileTrailB", gunGo.transform, typeof(Projectile130530)).SetActive(false);
		Node("effect_gunBang", gunGo.transform).SetActive(false);
		Node("GunSmokePoint", Node("gunBangPoint", gunGo.transform).transform, typeof(Smoke_Trail));
		Gun gun = gunGo.AddComponent<Gun>();
		gun.myMob = mob;
		return mob.myGun = gun;
	}

	// The Mina stage's global manager as its level holds it (map, item manager, effects and sound): the big mobs of that
	// stage take their death's effects and items from it.
	public static JHMinaGlobalMng MinaStage()
	{
		GameObject go = new GameObject("MinaGlobal");
		go.SetActive(false);
		JHMinaGlobalMng mina = go.AddComponent<JHMinaGlobalMng>();
		mina.m_pMobMng_Obj = Node("MobMng", go.transform);
		JHMinaMap map = Node("Map", go.transform, typeof(JHMinaMap)).GetComponent<JHMinaMap>();
		map.m_pBigStick = Node("BigStick", map.transform, typeof(MeshRenderer));
		map.m_pSubStick = new GameObject[0];
		mina.m_pMap_Obj = map.gameObject;
		mina.m_pItem_Obj = Node("ItemMng", go.transform, typeof(JHItemMng));
		// Item prefabs C and D, taken from theOne's table.
		mina.m_pItem_Obj.GetComponent<JHItemMng>().m_pPrefabs = new[] { Scene.One.gos[(int)theOne.GOCode.itemCaseC], Scene.One.gos[(int)theOne.GOCode.itemCaseD] };
		mina.m_pEffects = new[] { Engine.CreatePrefab("effect_minaDeath0"), Engine.CreatePrefab("effect_minaDeath1") };
		mina.audioClips = new[] { AudioClip.Create("minaDeath", 44100, 1, 44100, false) };
		go.SetActive(true);
		return mina;
	}

	// The level's spawner puts the mob in the scene and in MobsManager.
	public static T Wake<T>(T mob) where T : Mob
	{
		mob.gameObject.SetActive(true);
		// The index AddMobB returns is the mob's slot in MobsManager and must be stored on the
		// mob.
		mob.indexNumber = Scene.One.oneMobsManager.AddMobB(mob.transform, MobsManager.ArrayKind.SP);
		return mob;
	}

	// an object under parent (the scene root when null), on its layer
	public static GameObject Node(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) { go.transform.SetParent(parent, false); go.layer = parent.gameObject.layer; }
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// a route of two waypoints 4 m to each side of the mob, which it walks from the first
	public static void Route(Mob mob)
	{
		GameObject route = new GameObject("Route");
		// Waypoint positions are world positions, ±4 m in x from the mob.
		foreach (float x in new[] { 4f, -4f }) Node("wp", route.transform).transform.position = mob.transform.position + new Vector3(x, 0f, 0f);
		mob.myMobWaypointSet = route.AddComponent<MobWaypointSet>();
		// 0 starts the walk at the +4 m waypoint.
		mob.waypointNumber = 0;
	}

	// the player's right-hand gun, and one of its shots reaching the mob's body as Gun.Shoot hands it over
	public static Gun PlayerGun { get { return Scene.Player.mySBPC.myGun_R; } }
	public static void Shoot(Mob mob) { mob.myShootableObject.SendHitByGun(PlayerGun); }

	// a prefab asset of a level's object with the given components
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Engine.CreatePrefab(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// an explosion prefab of a level's object (a rocket's, a bomb's blast), made as Start makes theOne's explosions
	public static GameObject Blast(string name) { return Scene.ExplosionPrefab(Engine.CreatePrefab(name)); }

	// The player's shots reach the mob's body, one a frame, until it dies (some mobs only mark it in their action).
	public static int ShootUntilDead(Mob mob, int maxShots = 100)
	{
		int shots = 0;
		// At most one shot per frame. Gives up at maxShots even if the mob is still alive, so
		// callers check the returned count or Dead.
		for (; shots < maxShots && !Dead(mob); shots++) { Shoot(mob); Engine.Step(); }
		return shots;
	}

	/// <summary>
	/// Either flag counts, since some mobs set only the solid action.
	/// </summary>
	public static bool Dead(Mob mob) { return mob.isDead || mob.currentSolidAction == Mob.SolidAction.dead; }

	public static Material Mat(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

	// the faults (exceptions) the game logged
	public static string[] Faults() { return Engine.log.Where(l => l.Contains("Exception")).ToArray(); }
}
