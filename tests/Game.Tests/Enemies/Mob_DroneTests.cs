using UnityEngine;
using Xunit;

public class Mob_DroneTests : GameTest
{
	// a drone as its prefab holds it: its body, its gun, the marker it shows at the screen's edge (DronePresence1),
	// its sight (a trigger sphere, DroneSight) and its fire zone (a trigger ahead, DroneFire); patrolling two waypoints
	static Mob_Drone Drone(Vector3 position, params Vector3[] waypoints)
	{
		GameObject go = new GameObject("Drone");
		// Kept inactive while parts are added, so the drone's Awake and OnEnable run only at
		// SetActive(true) below, with every field already set.
		go.SetActive(false);
		go.transform.position = position;
		Mob_Drone drone = go.AddComponent<Mob_Drone>();
		GameObject body = MobKit.Node("ShootableObject body", go.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(ShootableObject));
		body.layer = Scene.Layer.Shootable;
		body.rigidbody.isKinematic = true;
		// Hits on the body are sent to the drone's root; the kill loop below shoots this body, not
		// the drone.
		body.GetComponent<ShootableObject>().myShotMaster = go;
		GameObject gunGo = MobKit.Node("Gun", go.transform, typeof(AudioSource), typeof(LineRenderer));
		MobKit.Node("redDot", gunGo.transform);
		MobKit.Node("projectileTrailB", gunGo.transform, typeof(Projectile130530)).SetActive(false);
		MobKit.Node("effect_gunBang", gunGo.transform).SetActive(false);
		MobKit.Node("GunSmokePoint", MobKit.Node("gunBangPoint", gunGo.transform).transform, typeof(Smoke_Trail));
		drone.myGun = gunGo.AddComponent<Gun>();
		drone.myGun.myDrone = drone;
		GameObject presence = Engine.CreatePrefab("DronePresence");
		presence.AddComponent<DronePresence1>();
		MobKit.Node("Arrow", presence.transform, typeof(MeshRenderer)).renderer.material = MobKit.Mat("arrow");
		drone.EffectPresence = presence;
		GameObject route = new GameObject("DroneRoute");
		// Waypoints are made first and placed after, so child i holds waypoints[i]; with no
		// waypoints the route has no children.
		foreach (Vector3 p in waypoints) new GameObject("waypoint").transform.SetParent(route.transform, false);
		for (int i = 0; i < waypoints.Length; i++) route.transform.GetChild(i).position = waypoints[i];
		drone.myMobWaypointSet = route.AddComponent<MobWaypointSet>();
		go.SetActive(true);
		return drone;
	}

	[Fact]
	public void OffScreenItShowsAtTheEdgeInViewItAlarmsThenChasesAndFiresUntilShotDown()
	{
		shooterRoot player = MobKit.Boot();
		Mob_Drone m = Drone(new Vector3(0f, 3f, 30f), new Vector3(0f, 3f, 40f), new Vector3(0f, 3f, 3f));
		Engine.Step();
		DronePresence1 mark = Object.FindObjectOfType<DronePresence1>();
		Assert.Same(Camera.main.transform, mark.transform.parent);
		Color tint = mark.GetComponentInChildren<MeshRenderer>().material.GetColor("_TintColor");
		Assert.Equal(tint.r, tint.g);
		// The drone starts 30 m out. StartAlert must come before isAlert, and the player counts
		// the drone as seen exactly once.
		Assert.True(Engine.RunUntil(() => m.StartAlert, 12f));
		Assert.Equal(1, player.SeenDrone);
		Assert.False(m.isAlert);
		// The full alarm has to follow within 5.1 s of StartAlert.
		Assert.True(Engine.RunUntil(() => m.isAlert, 5.1f));
		Assert.True(Engine.RunUntil(() => player.ImHit > 0, 10f));
		Assert.InRange((float)player.hitPointMax - (float)player.hitPoint, 80f, 120f);

		GameObject go = m.gameObject;
		// Capped at 200 hits so a drone that never dies fails the assert instead of hanging. A
		// destroyed object compares equal to null in Unity.
		for (int i = 0; i < 200 && go != null; i++) { m.GetComponentInChildren<ShootableObject>().SendHitByGun(player.mySBPC.myGun_R); Engine.Step(); }
		Assert.True(go == null);
		Assert.NotNull(Object.FindObjectOfType<Explosion>());
	}

	// the drone's own look at the screen and its sight sphere (DroneSight) both pass over a player under a tree
	[Fact]
	public void APlayerUnderATreeIsNotSeenByTheDroneNorItsSightSphere()
	{
		shooterRoot player = MobKit.Boot();
		player.underTree = true;
		Mob_Drone m = Drone(new Vector3(0f, 3f, 4f), new Vector3(0f, 3f, 8f), new Vector3(0f, 3f, -2f));
		// A 40 m trigger sphere easily covers the drone's 4 m distance, so only underTree can keep
		// the player unseen.
		GameObject sight = MobKit.Node("Sight", m.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(DroneSight));
		sight.rigidbody.isKinematic = true;
		sight.GetComponent<SphereCollider>().isTrigger = true;
		sight.GetComponent<SphereCollider>().radius = 40f;
		sight.GetComponent<DroneSight>().myDrone = m;
		Engine.Run(0.5f);
		Assert.Contains(Engine.log, l => l.StartsWith("PositionInScreen"));
		Assert.False(m.StartAlert || m.isAlert);
		Assert.Equal(0, player.SeenDrone);
		player.underTree = false;
		Assert.True(Engine.RunUntil(() => m.StartAlert, 30f));
	}

	// a drone put in the level without a route goes for the player from the start, and its alarm runs out without a fault
	[Fact]
	public void ADroneWithoutARouteEndsItsAlarmWithoutAFault()
	{
		MobKit.Boot();
		Mob_Drone m = Drone(new Vector3(0f, 3f, 20f));
		// Drone() always attaches a route, so it is removed here, before the first step.
		m.myMobWaypointSet = null;
		Assert.True(Engine.RunUntil(() => m.isAlert, 10f));
		// The alarm has to run out within 45 s, and one more step lets any late fault be logged.
		Assert.True(Engine.RunUntil(() => !m.isAlert, 45f));
		Engine.Step();
		Assert.Empty(MobKit.Faults());
	}
}
