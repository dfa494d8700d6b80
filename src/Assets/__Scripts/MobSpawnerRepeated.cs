/*
 * Start begins spawning. It waits for the shooter root's spawn queue to reach SpawnQueue, then
 * every delayMultiply seconds adds a random mob from mob0s, as long as live mobs are under a cap
 * and the spawner has been out of view for five seconds. It stops when the total count equals
 * SpawnLimit.
 */
using UnityEngine;
using System.Collections;

public class MobSpawnerRepeated : MonoBehaviour {
	theOne one;
	public GameObject[] mob0s;
	public int textureNumber;
	public float delayMultiply;
	public int SpawnQueue;
	public int SpawnLimit = 70;
	public float fixedAngle;
	public bool useFOW;
	public bool TurningFace;
	public bool AwakeHostile;
	public MobWaypointSet myMobWaypointSet;
	
	float timeOf_becameInvisible;

	void Start () {
		
		one = theOne.oneThis;
		GetComponent<LineRenderer>().enabled = false;
		StartCoroutine(RepeatSpawn());
	}

	void StartRepeatSpawn()
	{
		StartCoroutine(RepeatSpawn());
	}
	
	IEnumerator RepeatSpawn()
	{
		float timeOf_startRepeatSpawn = Time.time;

		while (SpawnQueue > 0 && one.oneShooterRoot.MobSpawnQueue != SpawnQueue ) {
			yield return new WaitForSeconds(1f);
		}
		while (true) {
			// A delay of zero or less is replaced on first use with 40 minus the total count,
			// floored at 10, and that value is kept from then on. For example, 12 spawned gives 28
			// seconds.
			if(delayMultiply <= 0) {
				delayMultiply = 40 - one.oneMobsManager.mobAsCount;
				if (delayMultiply < 10f) delayMultiply = 10f;
			}
			yield return new WaitForSeconds(delayMultiply);
			Debug.Log ("Wait End");
			
			int mobAsCount = one.oneMobsManager.mobAsCount;
			if(mobAsCount == SpawnLimit) {
				break;
			}
			Debug.Log ("MobAsCount = " + mobAsCount);
			int liveMobsLimit = mobAsCount / 2;
			float elapsedTime = Time.time - timeOf_startRepeatSpawn;
			// The cap is the larger of half the total and one per five elapsed seconds, held to 2
			// to 15.
			if (liveMobsLimit < elapsedTime / 5) liveMobsLimit = (int)elapsedTime / 5;


			liveMobsLimit = Mathf.Clamp(liveMobsLimit, 2, 15);
			Debug.Log ("liveMobsLimit = "  + liveMobsLimit);
			if(one.oneMobsManager.CountLiveMobs() < liveMobsLimit && Time.time > timeOf_becameInvisible + 5f) {
				Debug.Log ("OK Go");
				GameObject mob = Instantiate( mob0s[Random.Range(0, mob0s.Length)], transform.position, transform.rotation) as GameObject;
				mob.name = name;
				mob.transform.parent = transform.parent;

				if (useFOW) {
					mob.GetComponent<FOWRenderers>().enabled = true;
				}
				Mob mobMob = mob.GetComponent<Mob>();
				if(TurningFace) {
					mobMob.isTurningFace = true;
				} else {
					mobMob.isTurningFace = false;
				}
				mobMob.isDropper = false;
				// The first spawn picks a random yaw if none was set, and every later mob reuses
				// it.
				if(fixedAngle == 0) {
					fixedAngle = Random.Range(0, 360);
				}
				mobMob.transform.Rotate(Vector3.up, fixedAngle);
				mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, MobsManager.ArrayKind.SP);
				
				mobMob.textureNumber = textureNumber;
				
				mobMob.isInitiallyHostile = AwakeHostile;
				
				if (myMobWaypointSet != null) {
					mobMob.waypointNumber = 0; 
					mobMob.myMobWaypointSet = myMobWaypointSet;
				}
				mob.SetActive(true);
			}
		}
	}

	void OnBecameVisible() {
		timeOf_becameInvisible = float.PositiveInfinity;
	}
	
	void OnBecameInvisible() {
		timeOf_becameInvisible = Time.time;
	}
}
