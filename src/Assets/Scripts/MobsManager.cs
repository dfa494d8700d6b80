/*
 * Holds the mob transform arrays for a level. Group O gets the shooter in Awake. Group A is a slot
 * table for spawned mobs: they register through AddMobB, get back an index and free it with
 * DeleteMob, while liveMobAsCount tracks how many are registered. The event methods walk group A
 * to wake, kill, rally or halt mobs. IsPeace reports whether any nearby living mob is in a state
 * outside the calm ones.
 */
using UnityEngine;
using System.Collections;

//when restart a level, call me firstly.
public class MobsManager : MonoBehaviour
{
	private theOne one;
	public static class ArrayKind { public const int SP = 1; } //group number of spawned mobs (AddMobB takes only group 1)

	public Transform[] mobOs; //total size of group O
	internal int mobOsCount;
	
	public Transform[] mobAs; //total size of group A
	internal int mobAsCount; //total size of group A, but you must not use this value
	
	internal int liveMobAsCount;
	
	internal bool isFinishedSpawn;
	internal float FinishedTime;
	
	/// <summary>
	/// Static, so it is shared by all managers and outlives scene reloads; IsPeace returns false
	/// until Time.time passes it.
	/// </summary>
	internal static float timeToPeace = 0;

	#region resource base methods
	
	void Awake()
	{
		if(GameObject.Find("theOne") != null)
		{
			one = GameObject.Find ("theOne").GetComponent<theOne>();
			one.oneMobsManager = this;
			// The shooter takes index 0 of group O.
			AddMob(one.oneShooterRoot.myTransform, 0);
		}
		else
		{
			Debug.Log("theOne is null");
		}
	}

	#endregion//resource base methods
	
	#region mob array manager methods
	
	public void AddMob(Transform mob, int groupNumber)
	{
		switch(groupNumber)
		{
			case 0://group O
	
				mobOs[mobOsCount] = mob;
				mobOsCount++;
						
				break;
			
			case 1://group A
				
				// When mobAsCount has reached the end, this scans for the first null slot and
				// moves mobAsCount there, but returns without storing. The call adds nothing, and
				// the next call fills that slot.
				if(mobAsCount >= mobAs.Length)
				{
					for(int i = 0; i < mobAs.Length; i++)
					{
						if(mobAs[i] == null)
						{
							mobAsCount = i;
							break;
						}
					}
					
					return;//failed
				}
				
				mobAs[mobAsCount] = mob;
				mobAsCount++;
				while(mobAsCount < mobAs.Length && mobAs[mobAsCount] != null) mobAsCount++;
			
				break;
		}
	}
	
	public int AddMobB(Transform mobTransform, int groupNumber)//call by mob
	{
		if(groupNumber != 1)
		{
			return -1;//failed
		}
		else
		{
			// First-fit slot; the returned index is what the mob later passes to DeleteMob.
			for(int i = 0; i < mobAs.Length; i++)
			{
				if(mobAs[i] == null)
				{
					mobAs[i] = mobTransform;
					liveMobAsCount++;
					
					return i;
				}
			}
			
			return -1;
		}
	}
	
	public void DeleteMob(int indexNumber, int groupNumber)
	{
		switch(groupNumber)
		{
			case 0:
				break;
				
			case 1:
				
				if(mobAs.Length > indexNumber)
				{
					mobAs[indexNumber] = null;
					liveMobAsCount--;
				}
				
				break;
		}
	}
	
	/// <summary>
	/// Counts by scanning the slots, independent of liveMobAsCount.
	/// </summary>
	public int CountLiveMobs()
	{
		int countLiveMobs = 0;
		for(int i = 0; i < mobAs.Length; i++)
		{
			if(mobAs[i] != null)
			{
				countLiveMobs++;
			}
		}
		
		return countLiveMobs;
	}
	
	public int CountEmptyArray(int groupNumber)
	{
		switch(groupNumber)
		{
			case 1:
			
				// Free slots are Length minus live mobs: 20 slots with 7 live gives 13.
				return mobAs.Length - liveMobAsCount;
				
			default:
				return -1;
		}
	}
	
	public void NewArray()
	{
		// Replaces the array, at the same length, only when every slot is empty.
		if(CountLiveMobs()!=0)return;

		mobAs = new Transform[mobAs.Length];				
		mobAsCount = 0;
	}
	
	#endregion//mob array manager methods
	
	#region event methods

	public void WakeMobs(int triggerNumber, float maxAwakeDelay, bool isInitiallyHostile)
	{
		for(int i = 0; i < mobAs.Length; i++)
		{
			if(mobAs[i] == null) continue;
			
			Mob mob = mobAs[i].GetComponent<Mob>();
			
			if(mob != null)
			{
				if(mob.wakeNumber == triggerNumber)
				{
					mob.StartWakeDead(maxAwakeDelay, isInitiallyHostile);
				}
			}
		}
	}
	
	public void KillOneByOne(float Delay)
	{
		StartCoroutine(KillAllbyOne(Delay));
	}
	
	private IEnumerator KillAllbyOne(float Delay)
	{
		// Waits Delay after every slot, empty or not: 20 slots at 0.5 s take 10 s.
		for(int i = 0; i < mobAs.Length; i++)
		{
			Transform mob = mobAs[i];
			
			if(mob != null)
			{
				Mob mobmob = mob.GetComponent<Mob>();
				if(mobmob != null && mobmob.myShootableObject.gameObject.activeSelf)
				{
					// Damage equal to current hit points brings them to zero.
					mobmob.StartHit(mobmob.hitPoint, Mob.AttackType.bullet, mob.position);
				}
			}
			
			yield return new WaitForSeconds(Delay);
		}
	}
	
	public void KillAll()
	{
		for(int i = 0; i < mobAs.Length; i++)
		{
			Transform mob = mobAs[i];
			
			if(mob != null)
			{
				Mob mobmob = mob.GetComponent<Mob>();
				if(mobmob != null && mobmob.myShootableObject.gameObject.activeSelf)
				{
					mobmob.StartHit(mobmob.hitPoint, Mob.AttackType.bullet, mob.position);
				}
			}
		}
	}
	public void KillAll_ExceptSadame()
	{
		for(int i = 0; i < mobAs.Length; i++)
		{
			Transform mob = mobAs[i];
			
			if(mob != null)
			{
				Mob mobmob = mob.GetComponent<Mob>();
				if(mobmob.myShootableObject.gameObject.activeSelf && mobmob.GetComponent<JHBossDestiny_DBoss>() == null)
				{
					mobmob.StartHit(mobmob.hitPoint, Mob.AttackType.bullet, mob.position);
				}
			}
		}
	}

	public void SendHelp(Vector3 position, Vector3 targetPosition, float range)
	{
		for(int i = 0; i < mobAs.Length; i++)
		{
			Transform mob = mobAs[i];
			
			if(mob == null) continue;
			
			float distance = Vector3.Distance(mob.position, position);
			
			// The 0.1 lower bound skips a mob standing at the caller's position.
			if(distance > 0.1f && distance < range)
			{
				if(mob.GetComponent<Mob>() != null)
				{
					StartCoroutine(mob.GetComponent<Mob>().ReceiveHelp(targetPosition));
				}
			}
		}
	}
	
	public void SendHalt(Vector3 position)
	{
		for(int i = 0; i < mobAs.Length; i++)
		{
			Transform mob = mobAs[i];
			
			if(mob == null) continue;
			
			float distance = Vector3.Distance(mob.position, position);
			
			if(distance > 0.1f && distance < 4)
			{
				if(mob.GetComponent<Mob>() != null)
				{
					StartCoroutine(mob.GetComponent<Mob>().ReceiveHalt());
				}
			}
		}
	}

	public bool IsPeace()
	{
		if(Time.time < timeToPeace)
		{
			return false;
		}
		
		for(int i = 0; i < mobAs.Length; i ++)
		{	
			if(mobAs[i] == null) continue;

			Mob mob = mobAs[i].GetComponent<Mob>();

			if(mob == null) continue;

			float distance = 0;

			distance = theOne.oneThis.oneShooterRoot.DistanceToPlayer(mob.transform.position);

			// Only mobs within 10 units that are alive and not dying count. Any state other than
			// the calm ones listed below means no peace.
			if(distance > 10) continue;//not near
            if (mob.hitPoint <= 0) continue;//isDead
			if (mob.m_bDieing == true) continue; //isDead
			
			switch(mob.currentMobAIState)
			{
				case Mob.MobAIState.a0Move:
					continue;
				
				case Mob.MobAIState.a0Stay:
					continue;
				
				case Mob.MobAIState.a1Stay:
					continue;

				case Mob.MobAIState.a1Move:
					continue;
					
				case Mob.MobAIState.a1MoveBack:
					continue;
				
				default:
					return false;
			}
		}
		
		return true;
	}
	#endregion//event methods
}
