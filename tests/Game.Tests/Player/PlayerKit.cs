using UnityEngine;

// The player tests' set-up: the game booted as Start builds it (MobKit.Boot; MobKit.Make and Wake make the mobs), then a
// plain level (the core objects and the ground at y 0, no stage events) with the player put on its ground and given the
// controls, as a stage start does; a few frames run, past the game's first 0.2 s (which hold the guns down).
public static class PlayerKit
{
	public static shooterRoot Boot()
	{
		// The game is built first; the level is loaded onto it.
		MobKit.Boot();
		Application.LoadLevel("PlayRoom");
		Engine.Step();
		shooterRoot player = Scene.Player;
		// At the origin on the ground, facing 0°, so the tests can measure moves from zero.
		player.SetMyTransform(Vector3.zero, 0f);
		player.isInputable = true;
		Engine.Run(0.3f);
		return player;
	}

	// a shootable body (kinematic rigidbody, box collider, ShootableObject) on the Shootable layer, whose hits go to master
	public static ShootableObject Body(string name, Vector3 position, GameObject master)
	{
		var go = new GameObject(name);
		go.layer = Scene.Layer.Shootable;
		go.transform.position = position;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<BoxCollider>();
		ShootableObject body = go.AddComponent<ShootableObject>();
		body.myShotMaster = master;
		return body;
	}

	// the mouse over a world point
	public static void PointAt(Vector3 world) { InputState.mousePosition = Camera.main.WorldToScreenPoint(world); }

	// a finger on the screen over a world point
	public static Touch Finger(int id, Vector3 world, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = Camera.main.WorldToScreenPoint(world), phase = phase };
	}

	// runs a test on a phone (touch controls, no keyboard movement); the platform is the desktop again afterwards
	public static void OnMobile(System.Action test)
	{
		Application.platform = RuntimePlatform.Android;
		// The finally restores the desktop even when an assert throws.
		try { test(); }
		finally { Application.platform = RuntimePlatform.WindowsPlayer; }
	}
}
