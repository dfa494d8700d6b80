using System;
using System.Linq;
using UnityEngine;

// The level tests' set-up (the boot and the mobs are MobKit's): a zombie prefab for spawners, explosion effects that
// log when they go off, level events and triggers.
public static class LevelKit
{
	public static shooterRoot Boot() { return MobKit.Boot(); }

	// an inactive zombie prefab as spawners hold it
	public static GameObject ZombiePrefab()
	{
		GameObject go = Engine.CreatePrefab("Mob_Zombie");
		// Inactive, so copies are made inactive and only wake after their caller has set them up.
		go.SetActive(false);
		MobKit.Parts<Mob_Zombie>(go);
		return go;
	}

	// an explosion effect of a level's object, that logs when it goes off
	public static GameObject ExplosionPrefab(string name)
	{
		GameObject go = MobKit.Blast(name);
		go.SetActive(false);
		go.AddComponent<LevelKitBlastLog>();
		return go;
	}

	// a zombie that a spawner put at position (lying in wait, or standing), registered in MobsManager
	public static Mob Zombie(Vector3 at, bool lying = false, GameObject prefab = null)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab ?? ZombiePrefab(), at, Quaternion.identity);
		Mob mob = go.GetComponent<Mob>();
		// Set before the copy is switched on, so the mob wakes already lying.
		mob.mustFakeDead = lying;
		// The slot index that MobsManager returns is kept on the mob; the tests read it back as
		// its index in mobAs.
		mob.indexNumber = Scene.One.oneMobsManager.AddMobB(go.transform, MobsManager.ArrayKind.SP);
		go.SetActive(true);
		return mob;
	}

	public static Mob[] Mobs() { return UnityEngine.Object.FindObjectsOfType<Mob>(); }

	public static LevelKitEvent Event()
	{
		LevelKitEvent e = new GameObject("Event").AddComponent<LevelKitEvent>();
		e.autoPlayName = "Play";
		return e;
	}

	// a trigger box of the given size at position, as a level's switches and sight zones have
	public static T Trigger<T>(string name, Vector3 position, float size) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * size;
		return go.AddComponent<T>();
	}

}

// Logs "<effect> set off at <x>" when an explosion effect made from LevelKit's prefab is set off (even one gone that frame).
public class LevelKitBlastLog : MonoBehaviour
{
	/// <summary>
	/// OnEnable runs as soon as a copy is switched on, so the log is written even if the copy is
	/// destroyed in that frame. The x position is rounded.
	/// </summary>
	void OnEnable() { Debug.Log(name + " set off at " + Mathf.Round(transform.position.x)); }
}

// A level event (an ExternalAutoPlay of the stage) whose "Play" counts how often it was played.
public class LevelKitEvent : ExternalAutoPlay
{
	public int played;
	/// <summary>
	/// Runs under the name set in autoPlayName; each play adds one to the count before the short
	/// wait.
	/// </summary>
	System.Collections.IEnumerator Play() { played++; yield return new WaitForSeconds(0.1f); }
}
