using System;
using System.Linq;
using UnityEngine;

// The boss tests' set-up (the boot, the mobs and the blasts are MobKit's): the player's gun as his shots reach a boss;
// and what a boss stage's scene holds for it (its events, its start point, the boss HP set of the HUD).
public static class BossKit
{
	public static shooterRoot Boot(int level = 0)
	{
		shooterRoot player = MobKit.Boot();
		// The stage level sets the boss HP: the Beast has 2600 at 1, and the Dynamo has 3200 at 1
		// and 6000 at 5.
		player.NowStageLevel = level;
		return player;
	}

	// an Abyss boss stage of EAP_Random: the player's StartPoint, the boss's start event and the BossClear event;
	// chats go by at once (the game's very-skipping auto play). Do() the start event once the boss is built.
	public static EAP_Random AbyssStage(string startName, Vector3 startPoint, out EAP_Random clear)
	{
		shooterRoot player = Scene.Player;
		player.GameMode = shooterRoot.ENUMgameMode.Abyss;
		player.isAutoPlayVerySkipping = true;
		MobKit.Node("StartPoint", null).transform.position = startPoint;
		clear = Event<EAP_Random>("BossClear", "BossClear");
		return Event<EAP_Random>("BossStart", startName);
	}

	// a story stage opened as the title's menu opens it (Scene.StartStage), the start point of its start event moved to
	// startPoint; chats go by at once. Build the level's boss objects before the next frame.
	public static void Stage(string level, Vector3 startPoint)
	{
		Scene.Player.isAutoPlayVerySkipping = true;
		Scene.StartStage(level);
		// Moves the first child of the start event, the point the player is placed at.
		GameObject.Find("Events/Start").transform.GetChild(0).position = startPoint;
	}

	// the event object Events/name of a stage with its EAP_* script playing autoPlayName
	public static T Event<T>(string name, string autoPlayName) where T : ExternalAutoPlay
	{
		// GameObject.Find sees only active objects, so all events share one active Events root.
		GameObject events = GameObject.Find("Events") ?? new GameObject("Events");
		T eap = MobKit.Node(name, events.transform).AddComponent<T>();
		eap.autoPlayName = autoPlayName;
		return eap;
	}

	// a gun of an enemy as its prefab holds it: laser line, sound, red dot, trail, bang and its point
	public static Gun EnemyGun(Transform parent, string name)
	{
		GameObject go = MobKit.Node(name, parent, typeof(AudioSource), typeof(LineRenderer));
		MobKit.Node("redDot", go.transform);
		MobKit.Node("projectileTrailB", go.transform, typeof(Projectile130530)).SetActive(false);
		MobKit.Node("effect_gunBang", go.transform).SetActive(false);
		MobKit.Node("gunBangPoint", go.transform);
		return go.AddComponent<Gun>();
	}

	// a shootable body of master: a kinematic rigidbody with a box collider and the ShootableObject
	public static ShootableObject Body(string name, GameObject master, Transform parent, Vector3 localPosition, Vector3 size)
	{
		GameObject go = MobKit.Node(name, parent, typeof(Rigidbody), typeof(BoxCollider));
		// On the Shootable layer, so the player's shots find it.
		go.layer = Scene.Layer.Shootable;
		go.transform.localPosition = localPosition;
		// Kinematic, so gravity and hits do not move it.
		go.rigidbody.isKinematic = true;
		((BoxCollider)go.collider).size = size;
		ShootableObject body = go.AddComponent<ShootableObject>();
		body.myShotMaster = master;
		return body;
	}

	public static AudioClip[] Clips(string prefix, int count)
	{
		// 22050 samples at 44100 Hz, mono, makes each clip 0.5 s long.
		return Enumerable.Range(0, count).Select(i => AudioClip.Create(prefix + i, 22050, 1, 44100, false)).ToArray();
	}

	// the player's right-hand gun, each shot doing damage
	public static Gun PlayerGun(float damage)
	{
		Gun gun = MobKit.PlayerGun;
		gun.damageMin = damage;
		// No random part, so HP checks can expect exact numbers.
		gun.damageRandom = 0f;
		return gun;
	}

	// the boss HP set of the HUD as the stage scripts hand it to a boss
	public static GameObject BossUI(out UISprite fill, out UILabel label)
	{
		GameObject set = Scene.Player.SetUISet_Boss("Boss");
		fill = set.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		label = set.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		return set;
	}

	public static int Count(string name)
	{
		// FindObjectsOfType skips inactive objects, so only active ones are counted.
		return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
	}

	// the live copies of a prefab
	public static int Count(GameObject prefab)
	{
		// Instances carry the "(Clone)" suffix that Instantiate gives them.
		return Count(prefab.name + "(Clone)");
	}
}

