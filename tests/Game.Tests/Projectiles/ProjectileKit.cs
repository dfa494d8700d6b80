using System;
using UnityEngine;

// The projectile tests' set-up: the game booted as Start builds it with the player standing at the origin, and the
// things a level holds for its projectiles: the blast prefab, walls, and a projectile flying along +x.
public static class ProjectileKit
{
	// what the mobs' projectiles meet: the player and solid things (theOne.layerMasks[6], as the mobs' guns use)
	public static LayerMask MobShots { get { return Scene.One.layerMasks[6]; } }

	public static shooterRoot Boot() { return MobKit.Boot(); }

	/// <summary>
	/// Hit points lost since Boot, so this sums every hit the player took, not just the last.
	/// </summary>
	public static float Damage { get { return (float)Scene.Player.hitPointMax - (float)Scene.Player.hitPoint; } }

	// the blast prefab the projectiles make
	public static GameObject Blast() { return MobKit.Blast("effect_explosion"); }

	public static GameObject Wall(Vector3 position, int layer = Scene.Layer.Default)
	{
		GameObject wall = new GameObject("Wall");
		wall.layer = layer;
		wall.transform.position = position;
		// The box is centred on position: faces at x ±0.5, spanning y ±2 and z ±4.
		wall.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 8f);
		return wall;
	}

	// an inactive projectile at from flying along +x at speed (ProjectileBall), with the given scripts: set fields, then activate it
	public static GameObject Projectile(Vector3 from, float speed, params Type[] scripts)
	{
		GameObject go = new GameObject("Projectile");
		// Kept inactive so the caller's field values are in place before Awake and Start run on
		// activation.
		go.SetActive(false);
		go.transform.position = from;
		// Points forward along +x, the direction the projectile flies.
		go.transform.rotation = Quaternion.LookRotation(Vector3.right);
		ProjectileBall ball = go.AddComponent<ProjectileBall>();
		ball.speed = ball.speedB = speed;
		foreach (Type t in scripts) go.AddComponent(t);
		ProjectileCollision collision = go.GetComponent<ProjectileCollision>();
		// Only projectiles with a ProjectileCollision get the mobs' mask. The rest keep whatever
		// mask they start with.
		if (collision != null) collision.layerMask = MobShots;
		return go;
	}

	// the player's gun, as its shots reach what they hit (damage with no spread)
	public static Gun PlayerGun(float damage)
	{
		Gun gun = Scene.Player.GetComponentInChildren<Gun>();
		// With no random part, every hit deals exactly damage.
		gun.damageMin = damage; gun.damageRandom = 0f;
		return gun;
	}


	public static int Count(string name)
	{
		int n = 0;
		// FindObjectsOfType returns only active objects, so inactive ones with this name are not
		// counted.
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) if (go.name == name) n++;
		return n;
	}
}
