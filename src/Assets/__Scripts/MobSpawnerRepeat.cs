/*
 * Runs a spawn loop, started through StartRepeatSpawn or StartRepeatSpawnB, that adds random
 * prefabs from mob0s to the mobs manager. It keeps the number of live mobs under a cap that rises
 * with the total spawned and with elapsed time. Spawning is held back while the spawner is visible
 * and for five seconds after it leaves view. Start marks the manager as not finished, and
 * RepeatSpawn marks it finished once TotalMobCount is reached.
 */
using UnityEngine;
using System.Collections;

public class MobSpawnerRepeat : MonoBehaviour 
{
	theOne one;
	public bool AwakeHostile = true;
	public bool Endless;
	public bool NotInSight;
	public float BaseDelay = 40f;
	public int TotalMobCount = 70;
	public GameObject[] mob0s;
	
	float timeOf_becameInvisible;
	
	void Start () 
	{
		one = theOne.oneThis;

		one.oneMobsManager.isFinishedSpawn = false;
		GetComponent<LineRenderer>().enabled = false;
	}

	void DestroyRepeatSpawner()
	{
		Destroy(gameObject);
	}

	void StartRepeatSpawn()
	{
		StartCoroutine(RepeatSpawn());
	}
	
	IEnumerator RepeatSpawn()
	{
		float timeOf_startRepeatSpawn = Time.time;

		while (true) {
			float delayMultiply = BaseDelay - one.oneMobsManager.mobAsCount;
			if (delayMultiply < 10f) delayMultiply = 10f; 
			delayMultiply = 10f; 
			if(Endless) delayMultiply = BaseDelay; 
			
			// Each wait is 10 to 20 percent of the multiplier, so 1 to 2 seconds at 10, or 4 to 8
			// seconds when Endless with a BaseDelay of 40.
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f) * delayMultiply);
			// Check Sight
			if(NotInSight && Vector3.Distance(theOne.oneThis.oneShooterRoot.myTransform.position, transform.position) <= 11.0f) {
				// With NotInSight set, nothing spawns while the shooter is within 11 units.
				continue;
			}
			
			int mobAsCount = one.oneMobsManager.mobAsCount;
			if(mobAsCount >= TotalMobCount && !Endless)
			{
				one.oneMobsManager.isFinishedSpawn = true;
				one.oneMobsManager.FinishedTime = Time.time;
				break;
			}
			// The live cap is the larger of half the total spawned and one per five elapsed
			// seconds, held to 2 to 12. For example, 10 spawned after 40 seconds gives max(5, 8) =
			// 8.
			int liveMobsLimit = mobAsCount / 2;
			float elapsedTime = Time.time - timeOf_startRepeatSpawn;
			if (liveMobsLimit < elapsedTime / 5) liveMobsLimit = (int)elapsedTime / 5;
			liveMobsLimit = Mathf.Clamp(liveMobsLimit, 2, 12);

			if(one.oneMobsManager.CountLiveMobs() < liveMobsLimit && Time.time > timeOf_becameInvisible + 5f) {
				GameObject mob = Instantiate( mob0s[Random.Range(0, mob0s.Length)], transform.position, transform.rotation) as GameObject;
				mob.transform.parent = transform.parent;
				Mob mobMob = mob.GetComponent<Mob>();

				mobMob.indexNumber = one.oneMobsManager.mobAsCount;
				one.oneMobsManager.AddMob(mob.transform, MobsManager.ArrayKind.SP);
				mobAsCount = one.oneMobsManager.mobAsCount;
			
				// Clones of the two zombie prefabs get a texture from 0 to 2; all others use 0.
				if(mobMob.name.Replace("(Clone)", "") == "Mob_Zombie" || mobMob.name.Replace("(Clone)", "") == "Mob_ZombieFat") 
				{
					mobMob.textureNumber = Random.Range(0, 3);
				} 
				else 
				{
					mobMob.textureNumber = 0;
				}
			
				mobMob.isInitiallyHostile = AwakeHostile;
				mobMob.moveBackPosition = transform.position;
			
				// Below 50 in total, a mob whose count after adding is a multiple of 3 is made
				// slow, so about every third early mob.
				if (mobAsCount < 50 && (mobAsCount % 3 == 0) ) {
					mobMob.isSlowZombie = true;
				}
				mob.SetActive(true);
			}

		}
	}

	void StartRepeatSpawnB()
	{
		StartCoroutine("RepeatSpawnB");
	}
	
	/// <summary>
	/// Works like RepeatSpawn but caps live mobs at 2 to 6, adds one to the cap per six seconds,
	/// has no sight check and sets no finished flag. Its wait shrinks as the count grows: BaseDelay
	/// 40 with 25 spawned gives 15, so 1.5 to 3 seconds.
	/// </summary>
	IEnumerator RepeatSpawnB()
	{
		float timeOf_startRepeatSpawn = Time.time;
		
		float delayMultiplyBase = BaseDelay;
		int mobAsCountLimit = TotalMobCount;
		int elapsedTimeFactor = 6;
		int liveMobsLimitMin = 2;
		int liveMobsLimitMax = 6;
		int slowFactor = 3;
		int stopSlowLine = 50;
		
		while (true) {
			float delayMultiply = delayMultiplyBase - one.oneMobsManager.mobAsCount;
			if (Endless)
				delayMultiply = BaseDelay;
			if (delayMultiply < 10f) 
				delayMultiply = 10f; 
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f) * delayMultiply);

			int mobAsCount = one.oneMobsManager.mobAsCount;
			if (mobAsCount == mobAsCountLimit)
				break;
			float elapsedTime = Time.time - timeOf_startRepeatSpawn;
			// For example, 4 spawned after 30 seconds gives max(2, 5) = 5, which is within 2 to 6.
			int liveMobsLimit = Mathf.Max(mobAsCount / 2, (int) elapsedTime / elapsedTimeFactor);
			liveMobsLimit = Mathf.Clamp(liveMobsLimit, liveMobsLimitMin, liveMobsLimitMax);

			if(one.oneMobsManager.CountLiveMobs() < liveMobsLimit && Time.time > timeOf_becameInvisible + 5f) {
				GameObject mob = Instantiate( mob0s[Random.Range(0, mob0s.Length)], transform.position, transform.rotation) as GameObject;

				mob.transform.parent = transform.parent;
				Mob mobMob = mob.GetComponent<Mob>();
				mobMob.indexNumber = one.oneMobsManager.mobAsCount;
				one.oneMobsManager.AddMob(mob.transform, MobsManager.ArrayKind.SP);
				mobAsCount = one.oneMobsManager.mobAsCount;
				if(mobMob.name.Replace("(Clone)", "") == "Mob_Zombie" || mobMob.name.Replace("(Clone)", "") == "Mob_ZombieFat") 
				{
					mobMob.textureNumber = Random.Range(0, 3);
				} 
				else 
				{
					mobMob.textureNumber = 0;
				}
			
				mobMob.isInitiallyHostile = AwakeHostile;
				
				if (mobAsCount < stopSlowLine && (mobAsCount % slowFactor == 0) ) {
					mobMob.isSlowZombie = true;
				}
				mob.SetActive(true);
			}
			
		}
	}
	
	/// <summary>
	/// Spawns one mob at once, ignoring the caps and visibility, and leaves it unparented at the
	/// scene root.
	/// </summary>
	void JustSpawn()
	{
		GameObject mob = Instantiate( mob0s[Random.Range(0, mob0s.Length)], transform.position, transform.rotation) as GameObject;
		Mob mobMob = mob.GetComponent<Mob>();
		mobMob.indexNumber = one.oneMobsManager.mobAsCount;

		one.oneMobsManager.AddMob(mob.transform, MobsManager.ArrayKind.SP);
		if(mobMob.name.Replace("(Clone)", "") == "Mob_Zombie" || mobMob.name.Replace("(Clone)", "") == "Mob_ZombieFat") 
		{
			mobMob.textureNumber = Random.Range(0, 3);
		} 
		else 
		{
			mobMob.textureNumber = 0;
		}
		mobMob.isInitiallyHostile = AwakeHostile;
		mob.SetActive(true);
	}
	
	/// <summary>
	/// Storing infinity while visible makes the five-second check fail in both loops.
	/// </summary>
	void OnBecameVisible() {
		timeOf_becameInvisible = float.PositiveInfinity;
	}
	
	void OnBecameInvisible() {
		timeOf_becameInvisible = Time.time;
	}

}
