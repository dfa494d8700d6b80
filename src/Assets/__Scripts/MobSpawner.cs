/*
 * Spawns mobs from this spot into the mobs manager's SP array and sets them up from the inspector
 * fields. Start rotates the spawner and starts one coroutine: the C loop for no-gate repeat
 * spawners, or otherwise a loop that spawns once the player is close. After their first mob, gate
 * spawners get more mobs through SpawnB, which asks MobSpawnGateManager for a gate and places the
 * mob there. timeTo_respawn, Spawned and spawnedMob are shared by these loops and decide when the
 * next spawn may happen.
 */
using UnityEngine;
using System.Collections;

public class MobSpawner : MonoBehaviour 
{
	theOne one;
	public GameObject mob0;
	public int textureNumber;
	public int wakeNumber;
	public AudioClip shockSceneAudioClip;
	public float fixedAngle;
	public theOne.GOCode itemCode;	
	public MobWaypointSet myMobWaypointSet;
	public int SpawnQueue;
	public int DropQueue;
	public bool useFOW;
	public bool TurningFace;
	public bool AwakeHostile;
	public bool isRepeatSpawner;
	public bool isGate;
	public bool isNoGateRepeatSpawner;

	Mob spawnedMob;
	public int spawnLevel;
	public bool forceSpawn;
//---------------------------------------------------------------
	float timeTo_respawn = -1f;
	/// <summary>
	/// Seconds between respawns; Start replaces this with the gate manager's RespawnTime if a
	/// MobSpawnGates object exists.
	/// </summary>
	internal int respawnDelay = 60;
	public float fakeDeadRate = 1f;
	
	public int m_nSpawnCActiveNum;
	public float m_fSpawnCActiveWaitTime;
	private float m_fSpawnCActiveCurrTime;
//---------------------------------------------------------------
	float timeOf_becameInvisible;
	bool Spawned;
	public bool RandomCharacter;
	public GameObject[] RandomMob;

	void Start () {
		
		one = GameObject.Find("theOne").GetComponent<theOne>();
		if (GameObject.Find ("MobSpawnGates") != null) {
			respawnDelay = GameObject.Find ("MobSpawnGates").GetComponent<MobSpawnGateManager> ().RespawnTime;
		}

		m_fSpawnCActiveCurrTime = 0;
		// Zero means the angle is unset, and it is replaced with a random whole-degree yaw from 0
		// to 359.
		if(fixedAngle == 0) {
			fixedAngle = Random.Range(0, 360);
		}
		transform.Rotate(Vector3.up, fixedAngle);
		if( isNoGateRepeatSpawner ) {
			StartCoroutine(WaitForSpawnC());
			return;
		}
		if(isGate) {
			StartCoroutine(WaitForSpawn());
		} else {
			StartCoroutine(WaitForSpawn());
		}
		GetComponent<LineRenderer>().enabled = false;
		Spawned = false;
	}

	void OnBecameVisible() {
		timeOf_becameInvisible = float.PositiveInfinity;
	}

	void OnBecameInvisible() {
		timeOf_becameInvisible = Time.time;
	}

	IEnumerator WaitForSpawn()
	{
		yield return new WaitForSeconds(1f);
		// A spawner that follows waypoints tries one spawn after one second, whatever the player's
		// distance.
		if (myMobWaypointSet != null) {
			Spawn();
		}
		while (true) {
			float delay = 0.6f;
			// While the mob lives, the respawn time keeps moving forward. With a delay of 60, a
			// mob last seen alive at t=100 blocks respawning until t=160.
			if ( spawnedMob != null ) {
				delay = 10f;
				timeTo_respawn = Time.time + respawnDelay;
			} else if(Spawned == false ) {
				float distance = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
				if(distance < 16 || forceSpawn) {
					Spawn();
				} else if(distance < 20) {
					delay = 0.6f;
				} else if(distance < 24) {
					delay = 1f;
				} else if(distance < 30) {
					delay = 2f;
				} else {
					delay = 3f;
				}
			} else if(isGate) {
				StartCoroutine(SpawnB());
			}
			yield return new WaitForSeconds(delay);
		}
	}

	/// <summary>
	/// The guards run in this order: respawn cooldown, a free SP slot, the queue number matching
	/// the shooter root's, and, once the level is two seconds old, the spawner having left view
	/// more than four seconds ago.
	/// </summary>
	void Spawn()
	{
		if (Time.time < timeTo_respawn ) {
			return;
		}
		if (one.oneMobsManager.CountEmptyArray(MobsManager.ArrayKind.SP) <= 0) {
			Debug.Log(name + " can't spawn because full array");
			return;
		}

		if (SpawnQueue > 0 && one.oneShooterRoot.MobSpawnQueue != SpawnQueue) return;
		if (Time.timeSinceLevelLoad > 2f && Time.time < timeOf_becameInvisible + 4f) {
			Debug.Log (name + " can't spawn because visible now");
			return;
		}
		GameObject mob;
		if (RandomCharacter == true) {
			int RandIndex = Random.Range(0, RandomMob.Length);
			mob = Instantiate(RandomMob[RandIndex], transform.position, transform.rotation) as GameObject;
		} else {
			mob = Instantiate(mob0, transform.position, transform.rotation) as GameObject;
		}
		mob.name = name;
		mob.transform.parent = transform.parent;
		
		if (useFOW) {
			mob.GetComponent<FOWRenderers>().enabled = true;
		}
		Mob mobMob = mob.GetComponent<Mob>();
		mobMob.SpawnLevel = spawnLevel;
		if(TurningFace) {
			mobMob.isTurningFace = true;
		} else {
			mobMob.isTurningFace = false;
		}
		// Only queued spawners placed between heights 1 and 5 produce droppers.
		if (SpawnQueue > 0 && transform.position.y > 1 && transform.position.y < 5 ) {
			mobMob.isDropper = true;
		} else {
			mobMob.isDropper = false;
		}
		mobMob.myDropQueue = DropQueue;
		mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, MobsManager.ArrayKind.SP);
		
		mobMob.textureNumber = textureNumber;
		mobMob.wakeNumber = wakeNumber;

		if (shockSceneAudioClip != null) {
			mobMob.shockSceneAudioClip = shockSceneAudioClip;
		}

		// fakeDeadRate works as a probability: 1 marks almost every mob and 0 marks none.
		if (Random.value < fakeDeadRate) {
			mobMob.mustFakeDead = true;
		}
		mobMob.moveBackPosition = transform.position;
		mobMob.myItemCode = itemCode;
		
		if (myMobWaypointSet != null) {
			mobMob.waypointNumber = 0; 
			mobMob.myMobWaypointSet = myMobWaypointSet;
		}
		mobMob.isInitiallyHostile = AwakeHostile;
		mob.SetActive(true);
		Spawned = true;
		SpawnQueue = 0;
		spawnedMob = mobMob;

		// One-shot spawners destroy themselves after their first mob, which also stops their
		// coroutine.
		if(isRepeatSpawner == false && isGate == false) {
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Waits for the shooter root to reach this queue number, then spawns. After that, every 7 to
	/// 13 seconds it retries a spawn near the player, starts SpawnB after the first spawn, or
	/// pushes the respawn time forward while the mob lives.
	/// </summary>
	IEnumerator WaitForSpawnB()
	{
		yield return new WaitForSeconds(1f);
		while( SpawnQueue > 0 && one.oneShooterRoot.MobSpawnQueue != SpawnQueue ) {
			yield return new WaitForSeconds(1f);
		}
		Spawn();
		SpawnQueue = 0;
		while (true) {
			if ( spawnedMob == null ) {
				if (Spawned == false) {
					float distance = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
					Debug.Log ("Check Spawn Distance");
					if (distance < 16 || forceSpawn) {
						Spawn();
					}
				} else if (!isNoGateRepeatSpawner) {
					StartCoroutine(SpawnB());
				}
			} else {
				timeTo_respawn = Time.time + respawnDelay;
			}
			yield return new WaitForSeconds(Random.Range(7, 14));
		}
	}

	/// <summary>
	/// Puts the mob at the gate's position but keeps this spawner's rotation and return point. The
	/// respawn time is set before the gate is requested, so a null gate still costs a full
	/// respawnDelay.
	/// </summary>
	IEnumerator SpawnB()
	{
		if (Time.time < timeTo_respawn) {
			yield break;
		}
		if (one.oneMobsManager.CountEmptyArray(MobsManager.ArrayKind.SP) <= 0) {
			yield break;
		}
		timeTo_respawn = Time.time + respawnDelay;
		MobSpawnGate gate = MobSpawnGateManager.oneThis.NextGate();
		if (gate == null) {
			yield break;
		}
		GameObject mob;
		if (RandomCharacter == true) {
			int RandIndex = Random.Range(0, RandomMob.Length);
			mob = Instantiate(RandomMob[RandIndex], gate.transform.position, transform.rotation) as GameObject;
		} else {
			mob = Instantiate(mob0, gate.transform.position, transform.rotation) as GameObject;
		}
		mob.name = name;
		mob.transform.parent = transform.parent;
		spawnedMob = mob.GetComponent<Mob>();
		spawnedMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, MobsManager.ArrayKind.SP);
		spawnedMob.moveBackPosition = transform.position;
		spawnedMob.myItemCode = itemCode;
		if (myMobWaypointSet != null) {
			spawnedMob.waypointNumber = 0;
			spawnedMob.myMobWaypointSet = myMobWaypointSet;
		}
		yield return new WaitForSeconds(1f);
		mob.SetActive(true);
	}
	
	/// <summary>
	/// Every five seconds it counts all Mob_Fire objects in the scene and calls SpawnC when there
	/// are fewer than m_nSpawnCActiveNum; for example, with a limit of 3 and two present, one more
	/// spawn is tried.
	/// </summary>
	IEnumerator WaitForSpawnC()
	{
		yield return new WaitForSeconds(1f);
		if (myMobWaypointSet != null) {
			SpawnC();
		}
		while (true) {
			float delay = 0.6f;
			m_fSpawnCActiveCurrTime += Time.deltaTime;
			Mob_Fire[] allFires = FindObjectsOfType<Mob_Fire>();
			int allFiresCount = allFires.Length;
			if( allFiresCount < m_nSpawnCActiveNum ) { 
				Debug.Log (allFiresCount);
				float distance = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position); 
				SpawnC(); 
				if(distance < 16) { 
				} else if(distance < 20) { 
					delay = 0.6f; 
				} else if(distance < 24) { 
					delay = 1f; 
				} else if(distance < 30) { 
					delay = 2f; 
				} else { 
					delay = 3f; 
				} 
				m_fSpawnCActiveCurrTime = 0; 
			}
			yield return new WaitForSeconds(5f);
		}
	}	

	/// <summary>
	/// Sets up the mob like Spawn but without the respawn cooldown, queue, FOW, dropper, facing,
	/// level or hostility settings, and destroys the spawner unless isRepeatSpawner is set.
	/// </summary>
	void SpawnC()
	{
		Debug.Log ("Start Spawn");
		if (one.oneMobsManager.CountEmptyArray(MobsManager.ArrayKind.SP) <= 0) {
			Debug.Log(name + " can't spawn because full array");
			return;
		}

		if (Time.timeSinceLevelLoad > 2f && Time.time < timeOf_becameInvisible + 4f) {
			Debug.Log (name + " can't spawn because visible now");
			return;
		}
		Debug.Log ("End Spawn");
		
		GameObject mob;
		if (RandomCharacter == true) {
			int RandIndex = Random.Range(0, RandomMob.Length);
			mob = Instantiate(RandomMob[RandIndex], transform.position, transform.rotation) as GameObject;
		} else {
			mob = Instantiate(mob0, transform.position, transform.rotation) as GameObject;
		}		
		mob.name = name;
		mob.transform.parent = transform.parent;

		Mob mobMob = mob.GetComponent<Mob>();
		mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, MobsManager.ArrayKind.SP); 
		mobMob.textureNumber = textureNumber;
		mobMob.wakeNumber = wakeNumber;
		
		if (shockSceneAudioClip != null) {
			mobMob.shockSceneAudioClip = shockSceneAudioClip;
		}
		
		if (Random.value < fakeDeadRate) {
			mobMob.mustFakeDead = true;
		}
		mobMob.moveBackPosition = transform.position;
		mobMob.myItemCode = itemCode;
		
		if (myMobWaypointSet != null) {
			mobMob.waypointNumber = 0; 
			mobMob.myMobWaypointSet = myMobWaypointSet;
		}
		mob.SetActive(true);
		spawnedMob = mobMob;
		if(isRepeatSpawner == false) {
			Destroy(this.gameObject);
		}
	}
}
