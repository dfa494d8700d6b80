/*
 * Moves a helper object that serves as a creature's gaze target. When its parent carries a PvPBot,
 * it registers itself with the bot, detaches, and jumps to the bot's target. Otherwise, for a Mob,
 * Update picks a destination from currentAPState and eases toward it. LateUpdate then copies the
 * resulting position into whichever head and limb look controllers are present, so they use this
 * frame's position.
 */
using UnityEngine;

public class AimPointOfMob : MonoBehaviour
{
	private HeadLookController myHeadLookController;
	private Mob myMob;
	
	internal APState currentAPState;
	
	internal float moveSpeed;
	private Vector3 moveDirection;
	private Vector3 trackingPosition;
	private float timeTo_stopSuperTracking;
	
	private float timeToCheck;
	private float timeToCheckB;
	private Vector3 relativePosition;
	private float randomFactor;
	
	private Vector3 offsetY;
	
	private PvPBot myPvPBot;
	
	internal enum APState
	{
		none = 0,
		toTarget = 1,
		toMeleeTarget = 7,
		toDestination = 2,
		searchSlow = 3,
		search = 4,
		searchForward = 5,
		searchBackward = 6,
		searchForwardSlow = 8,
	}

	void Start () 
	{
		myPvPBot = transform.parent.GetComponent<PvPBot>();
		myMob = transform.parent.GetComponent <Mob>();
		
		if (myPvPBot != null)
		{
			myPvPBot.myAimPointOfMob = this;
			
			// Detaching lets the point move in world space without following the bot's transform.
			transform.parent = null;
		}
		else if (myMob != null && myMob.myHeadLookController != null)
		{
			myHeadLookController = myMob.myHeadLookController;
		}
		
		offsetY = Vector3.up * 1f;
	}
	
	void Update () 
	{
		if (myPvPBot != null)
		{
			if (myPvPBot.myTarget != null && Time.time > myPvPBot.timeTo_reTarget)
			{
				transform.position = myPvPBot.myTarget.position + offsetY;
			}
		}
		else if (myMob != null)
		{
			// Ramps up by 10 per second until it reaches at least 10; from 0 this takes about one
			// second.
			if (moveSpeed < 10f)
				moveSpeed += 10f * Time.deltaTime;
			
			Vector3 destination = Vector3.zero;
			
			float speedLimit = 4f;
			
			switch (currentAPState)
			{
			case APState.none:
				destination = myMob.transform.TransformPoint(Vector3.forward * 2 + offsetY);
				break;
			case APState.toTarget:
				if (Time.time > timeToCheckB)
				{
					timeToCheckB = Time.time + Random.Range(0.2f, 0.6f);
					moveDirection = (myMob.theTarget.position + offsetY - transform.position).normalized;
					// Ratio of lock time to its maximum. Above 0.6, the point tracks the target
					// directly for that many seconds. Otherwise it aims past the target along the
					// approach direction by (1 - gap) times 0.1 to 2.1; for example, gap 0.25
					// gives 0.075 to 1.575 units.
					float gap = myMob.myGun.aimLockingTime / myMob.myGun.aimLockingTimeMax;
					if (gap > 0.6f)
					{
						timeTo_stopSuperTracking = Time.time + gap;
					}
					else
					{ 
						float trackGap = (1f - gap) * Random.Range(0.1f, 2.1f);
						
						trackingPosition = myMob.theTarget.position + offsetY + moveDirection * trackGap;
						// Adds a short 0.2 s burst of direct tracking when the last burst ended
						// over a second ago and blind shooting has more than 0.8 s left.
						if (Time.time > timeTo_stopSuperTracking + 1f && myMob.myGun.timeTo_stopBlindShooting > Time.time + 0.8f)
						{
							timeTo_stopSuperTracking = Time.time + 0.2f;
						}
					}
				}
				
				if (Time.time < timeTo_stopSuperTracking)
				{
					destination = myMob.theTarget.position + offsetY;
					speedLimit = 8f;
				}
				else
				{
					destination = trackingPosition;
				}
				
				break;
			case APState.toMeleeTarget:
				destination = myMob.theTarget.position + offsetY;
				// A limit above 10 makes the final step snap rather than ease, so melee aim is
				// exact each frame.
				speedLimit = 11f;
				break;
				
			case APState.toDestination:
				destination = myMob.theDestination + offsetY;
				break;
				
			case APState.searchSlow:
				if (Time.time > timeToCheck)
				{
					Vector3 newRelativePosition = Vector3.zero;
					
					int stayNumber = Random.Range(0, 8);
					
					switch (stayNumber)
					{
					case 0 :
						newRelativePosition = new Vector3(0, 0, 2);
						break;
					case 1 :
						newRelativePosition = new Vector3(0, 0, -2);
						break;
					case 2 :
						newRelativePosition = new Vector3(2, 0, 0);
						break;
					case 3 :
						newRelativePosition = new Vector3(-2, 0, 0);
						break;
					case 4 :
						newRelativePosition = new Vector3(2, 0, 2);
						break;
					case 5 :
						newRelativePosition = new Vector3(-2, 0, -2);
						break;
					case 6 :
						newRelativePosition = new Vector3(2, 0, -2);
						break;
					case 7 :
						newRelativePosition = new Vector3(-2, 0, 2);
						break;
					}
					// A candidate is kept only if it lies within 3 units of the current offset, so
					// the gaze shifts to a neighbouring direction. Otherwise timeToCheck stays due
					// and a new pick is tried next frame. From the initial zero offset, (0,1,2) is
					// 2.24 away and accepted, while diagonal (2,1,2) is exactly 3 away and
					// rejected.
					if (Vector3.Distance (relativePosition, newRelativePosition + offsetY) < 3f)
					{
						relativePosition = newRelativePosition + offsetY;
						timeToCheck = Time.time + myMob.preciseTimeToTurnSight;
					}
				}
				
				// The offset is added in world axes, so it does not turn with the mob.
				destination = myMob.transform.position + relativePosition;
				speedLimit = 1f;
				break;
			case APState.search:
				if (Time.time > timeToCheck)
				{
					Vector3 newRelativePosition = Vector3.zero;
					
					int stayNumber = Random.Range(0, 8);
					
					switch (stayNumber)
					{
					case 0 :
						newRelativePosition = new Vector3(0, 0, 2);
						break;
					case 1 :
						newRelativePosition = new Vector3(0, 0, -2);
						break;
					case 2 :
						newRelativePosition = new Vector3(2, 0, 0);
						break;
					case 3 :
						newRelativePosition = new Vector3(-2, 0, 0);
						break;
					case 4 :
						newRelativePosition = new Vector3(2, 0, 2);
						break;
					case 5 :
						newRelativePosition = new Vector3(-2, 0, -2);
						break;
					case 6 :
						newRelativePosition = new Vector3(2, 0, -2);
						break;
					case 7 :
						newRelativePosition = new Vector3(-2, 0, 2);
						break;
					}
					if (Vector3.Distance (relativePosition, newRelativePosition + offsetY) < 3f)
					{
						relativePosition = newRelativePosition + offsetY;
						timeToCheck = Time.time + Random.Range(0.6f, 2.1f);
					}
				}
				
				destination = myMob.transform.position + relativePosition;
				break;
			case APState.searchForward :
				if (Time.time > timeToCheck)
				{
					// Seven slots weight the sideways offset, making -2 and 2 each twice as likely
					// as -1, 0 or 1.
					int stayNumber = Random.Range(0, 7);
					
					switch (stayNumber)
					{
					case 0 : randomFactor = -2f; break;
					case 1 : randomFactor = -2f; break;
					case 2 : randomFactor = -1f; break;
					case 3 : randomFactor = 0f;  break;
					case 4 : randomFactor = 1f;  break;
					case 5 : randomFactor = 2f;  break;
					case 6 : randomFactor = 2f;  break;
					}
					
					timeToCheck = Time.time + Random.Range(0.4f, 1.1f);
				}
				
				// Targets a local point 2 ahead of the mob, shifted sideways by randomFactor; the
				// height is added in world space.
				destination = myMob.transform.TransformPoint(randomFactor, 0, 2) + offsetY;
				break;
			case APState.searchForwardSlow :
				if (Time.time > timeToCheck)
				{
					int stayNumber = Random.Range(0, 7);
					
					switch (stayNumber)
					{
					case 0 : randomFactor = -1f; break;
					case 1 : randomFactor = -1f; break;
					case 2 : randomFactor = 0f; break;
					case 3 : randomFactor = 0f;  break;
					case 4 : randomFactor = 0f;  break;
					case 5 : randomFactor = 1f;  break;
					case 6 : randomFactor = 1f;  break;
					}
					
					timeToCheck = Time.time + myMob.preciseTimeToTurnSight;
				}
				
				// Uses double the usual height, and 0 is chosen in three of seven picks.
				destination = myMob.transform.TransformPoint(randomFactor, 0, 2) + offsetY * 2f;
				break;
			case APState.searchBackward :
				if (Time.time > timeToCheck)
				{
					int stayNumber = Random.Range(0, 5);
					
					switch (stayNumber)
					{
					case 0 : randomFactor = -1f; break;
					case 1 : randomFactor = -0.5f; break;
					case 2 : randomFactor = 0f; break;
					case 3 : randomFactor = 0.5f; break;
					case 4 : randomFactor = 1f; break;
					}
					
					timeToCheck = Time.time + Random.Range(0.4f, 1.1f);
				}
				
				// Uses the same forward local point as the other forward modes, with a narrower
				// spread of -1 to 1 in steps of 0.5.
				destination = myMob.transform.TransformPoint(randomFactor, 0, 2) + offsetY;
				break;
			default :
				Debug.Log("error");
				break;
			}
			
			// Lerp with speedLimit * deltaTime closes that fraction of the remaining gap each
			// frame; for example, 4 at 60 fps moves about 6.7 percent.
			if (speedLimit > 10f)
			{
				transform.position = destination;
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position, destination, speedLimit * Time.deltaTime);
			}
		}
	}

	void LateUpdate () 
	{
		// Skips while the point sits within 1 unit of the mob, leaving the look targets from the
		// last frame it was farther away.
		if (myMob != null && Vector3.Distance(transform.position, myMob.transform.position) < 1f)
		{
			return;
		}

		if (myHeadLookController != null)
		{
			myHeadLookController.target = transform.position;
		}
		
		if (myPvPBot != null && myPvPBot.mySBPC != null)
		{
			if (myPvPBot.mySBPC.myLookHead != null)
			{
				myPvPBot.mySBPC.myLookHead.target = transform.position;
			}
			if (myPvPBot.mySBPC.myLookLeft != null)
			{
				myPvPBot.mySBPC.myLookLeft.target = transform.position;
			}
			if (myPvPBot.mySBPC.myLookRight != null)
			{
				myPvPBot.mySBPC.myLookRight.target = transform.position;
			}
		}
	}
	
}
