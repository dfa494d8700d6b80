/*
 * After a four-second wait, repeatedly checks the player's distance. When the player is within
 * range it marks the object as in range and starts its particles and audio; when the player leaves
 * it stops them. SendPick sends Pick to myMaster only while in range and returns whether it did.
 */
using UnityEngine;
using System.Collections;

public class Pickable : MonoBehaviour {

	bool isIn;
	public GameObject myMaster;
	public float range = 10.0f;

	public bool SendPick()
	{
		if (isIn)
		{
			myMaster.SendMessage("Pick");
			return true;
		}
		return false;
	}
	
	void Start()
	{
		// A range of zero or less never starts checking, so SendPick always returns false.
		if (range > 0.0f)StartCoroutine(RepeatDo());
	}
	
	IEnumerator RepeatDo(){
		yield return new WaitForSeconds(4.0f);
		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		
		while(true)
		{
			float distanceToPlayer = theOne.oneThis.oneShooterRoot.DistanceToPlayer(transform.position);
			

			float delay = DelayOfDistance(distanceToPlayer);
			
			if (distanceToPlayer < range)
			{
				// Particles and sound start only when the player enters range, not on every check
				// while inside.
				if (!isIn)
				{
					particleSystem.Play();
					if (audio != null)audio.Play();
				}
				isIn = true;
				
				if (myMaster.GetComponent<MobSpawnGate>() != null)
				{
				}
				else if (myMaster.GetComponent<MvO_Barrel>() != null)
				{
				}
			}
			else
			{
				// They stop only when the player leaves range.
				if (isIn)
				{
					particleSystem.Stop();
					if (audio != null)audio.Stop();
				}
				isIn = false;
			}

			yield return new WaitForSeconds(delay);
		}
	}
	
	float DelayOfDistance(float distance)
	{
		// For example, a distance of 30 waits 3 seconds. Any distance under 4 waits 0.4 seconds.
		float returnVal = distance*0.1f;
		
			if (distance < 4)
			{
				returnVal = 0.4f;
			}
		
		return returnVal;
	}
}
