/*
 * Drives a hostile mob through a patrol, alert, chase and home-return state machine, firing
 * missiles at its target on a cooldown. Update runs melee checks every 0.2 s and, when no solid
 * action is playing, a distance-paced AI tick (MobAIUpdate). MobAIUpdate only decides the next
 * state. MobAITrans runs that state's entry actions (nav agent speed and destination, aim and
 * rotation modes, timeouts), then stores the state and zeroes timeTo_thinkMobAI so the next tick
 * comes on the next frame. HitDie spawns a follow-along explosion before handing off to the base
 * death routine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_Dog : Mob
{
	/// <summary>
	/// Minimum seconds between missiles. m_fAttackCurrTime gains Time.deltaTime every frame and is
	/// reset to 0 after each shot.
	/// </summary>
	private float m_fAttackAgoTime = 0.8f;
	private float m_fAttackCurrTime;		// 0

	/// <summary>
	/// Prefab cloned for each shot. It must carry a SmallRocket component, because
	/// ShootSmallMissile writes to it without a null check.
	/// </summary>
	public GameObject phaseBall0;

	public Mob_Dog () {}
	
	protected override void Start ()
	{
		base.Start ();
		myMobType = MobType.spider;
		// With updateRotation off, the agent no longer turns the transform. Facing comes from the
		// rotation state fields that MobAITrans sets.
		if (myNavMeshAgent.enabled)
			myNavMeshAgent.updateRotation = false;
		preciseTimeToTurnSight = Random.Range (2.1f, 5.1f);
		
		if (isInitiallyHostile)
		{
			// lastSawTime starts now, so the 10-second pursuit window in a2OutToIn begins at
			// spawn.
			theTarget = one.oneShooterRoot.myTransform;

			lastSawTime = Time.time;
			MobAITrans (MobAIState.a2OutToIn);
		}
		
		else
			MobAITrans (MobAIState.a1MoveBack);
	}
	
	protected override void SetParameter (int level)
	{
		// Stats scale with level. At level 10: 2100 HP, evasion 0.15, 150 experience. They are
		// assigned before base.SetParameter runs.
		hitPointMax = 2000f + 10f * level;
		damageMin = 100;
		damageRandom = 10f;
		evasionRate = 0.1f + 0.005f * level;
		range_limit = 7f;
		range_normal = 6f;
		range_attack = 4f;
		range_close = 0.4f;
		
		fCheckMeleeRange = 1f;
		helpRange = 6f;
		
		experiencePoint = 50 + (level * 10);
		
		bSpuerArmor = true;
		
		base.SetParameter (level);
	}

	void ShootSmallMissile()
	{
		shooterRoot sr = theOne.oneThis.oneShooterRoot;

		// The spawn point is 1 unit ahead of the animator's position and 1 unit up, and the
		// missile takes the mob's rotation.
		Vector3 vHitPos = myAnimator.transform.position + transform.forward*1f;
		vHitPos += Vector3.up * 1;

		Quaternion quat = transform.rotation;
		GameObject gameObjectBurst = Instantiate (phaseBall0, vHitPos, quat) as GameObject;
		gameObjectBurst.name += " noAffect";
		
		SmallRocket smallRocket = gameObjectBurst.GetComponent<SmallRocket> ();

		// With damageMin 100 the damages are 101 and 100. The object is activated only after both
		// fields are set.
		smallRocket.damageOf1st = (float)damageMin + 1f;
		smallRocket.damageOf2nd = (float)damageMin;
		
		gameObjectBurst.SetActive (true);
	}

	void Update ()
	{
		UpdateFront ();
		m_fAttackCurrTime += Time.deltaTime;
		
		// Melee checks are skipped during a solid action. In a2InStay only a living player's
		// shooterRoot collider starts Melee. In every other state only a collider whose
		// rigidbody's ShootableObject has a RescueBot master does.
		if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
		{
			if (currentMobAIState == MobAIState.a2InStay)
			{
				Collider colliderOfPlayer = CheckMelee ();
				if (colliderOfPlayer != null)
				{
					if (colliderOfPlayer.GetComponent<shooterRoot> () != null && !one.oneShooterRoot.isDead)
						StartCoroutine ("Melee", colliderOfPlayer);
				}
			}

			else
			{
				Collider colliderOfRest = CheckMelee ();
				if (colliderOfRest != null)
				{
					if (colliderOfRest.attachedRigidbody != null)
					{
						ShootableObject shootableObject = colliderOfRest.attachedRigidbody.GetComponent<ShootableObject> ();
						if (shootableObject != null && shootableObject.myShotMaster != null && shootableObject.myShotMaster.GetComponent<RescueBot> () != null)
							StartCoroutine ("Melee", colliderOfRest);
					}
				}
			}

			// The 0.2 s timer is rearmed whether or not a melee started.
			timeTo_CheckMelee = Time.time + 0.2f;
		}
		
		if (currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI)
		{
			distanceToPlayer = Vector3.Distance (myTransform.position, one.oneShooterRoot.myTransform.position);
			// Thinking frequency depends on distance to the player through DelayOfDistance.
			timeTo_thinkMobAI = Time.time + DelayOfDistance (distanceToPlayer);
			StartOnOffSightRange ();
			MobAIUpdate ();
		}
		
		UpdateBack ();
	}
	
	protected override void MobAIUpdate ()
	{
		base.MobAIUpdate ();
		CheckVictim ();

		// Shots fire in every state except a0Stay, a0Move and a1Stay, but only on AI ticks. So the
		// real interval is 0.8 s or more, stretched by the think delay.
		if (currentMobAIState != MobAIState.a0Stay && currentMobAIState != MobAIState.a0Move && currentMobAIState != MobAIState.a1Stay)
		{
			if (theTarget != null )
			{
				if (m_fAttackCurrTime > m_fAttackAgoTime)
				{
					ShootSmallMissile ();	
					m_fAttackCurrTime = 0f;
				}
			}
		}

		switch (currentMobAIState)
		{
		case MobAIState.a0Stay:
			// Any JHMobMng in the scene forces the alert and a help call, bypassing IsAlert.
			if (FindObjectOfType<JHMobMng> () != null)
			{
				MobAITrans (MobAIState.a1Alert);
				SendHelp (helpRange);
			}
			
			else if (IsAlert ())
				MobAITrans (MobAIState.a1Alert);
			
			else if (waypointNumber != -1)
			{
				// A waypointNumber of -1 means no patrol, so the mob keeps standing.
				if (Time.time > timeTo_stopRestLoaming)
					MobAITrans (MobAIState.a0Move);
			}
			
			break;
			
		case MobAIState.a0Move:
			if (IsAlert ())
				MobAITrans (MobAIState.a1Alert);
			
			else if (IsDestined ())
				MobAITrans (MobAIState.a0Stay);
			
			else if (Random.Range (0, 4) == 0)
			{
				// A 1-in-4 chance per tick to pause for 0.3 s. Stepping the index back undoes the
				// increment made when a0Move was entered, so the mob resumes toward the same
				// waypoint. Example: heading to waypoint 2 leaves the index at 3; it becomes 2
				// again. Heading to the last point left the index at 0, which becomes -1 and then
				// wraps to Length-1.
				timeTo_stopRestLoaming = Time.time + 0.3f;
				
				waypointNumber--;
				if (waypointNumber == -1 && myMobWaypointSet != null)
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				
				MobAITrans (MobAIState.a0Stay);
			}
			
			break;
			
		case MobAIState.a1Stay:
				if (IsAlert ())
					MobAITrans (MobAIState.a1Alert);
				
				else if (Time.time > timeTo_timeOut)
					MobAITrans (MobAIState.a1MoveBack);
			
			break;
			
		case MobAIState.a1Move:
				if (IsAlert ())
					MobAITrans (MobAIState.a1Alert);
				
				else if (IsDestined ())
					MobAITrans (MobAIState.a1Stay);
				
				else if (one.oneShooterRoot.isDead)
					MobAITrans (MobAIState.a1MoveBack);
			
			break;
			
		case MobAIState.a1MoveBack:
				if (FindObjectOfType<JHMobMng> () != null)
				{
					MobAITrans (MobAIState.a1Alert);
					
					StartCoroutine ("SendHelpTimer", helpRange);
				}
				
				else if (IsAlert ())
					MobAITrans (MobAIState.a1Alert);
				
				else if (IsDestined ())
					MobAITrans (MobAIState.a0Stay);
			
			break;
			
		case MobAIState.a1Alert:
			{
				if (theTarget != null)
					CheckSight (theTarget, range_limit);
				
				else
					IsAlert ();
				
				// When the alert times out, the player becomes the target if within range_limit or
				// if a JHMobMng exists. Any target means a chase; none means a1Move.
				if (Time.time > timeTo_timeOut)
				{
					if (distanceToPlayer < range_limit)
						theTarget = one.oneShooterRoot.myTransform;

					if (FindObjectOfType<JHMobMng> () != null)
						theTarget = one.oneShooterRoot.myTransform;
					
					if (theTarget != null)
					{
						StartCoroutine ("SendHelpTimer", helpRange);
						MobAITrans (MobAIState.a2OutToIn);
					}
					
					else
						MobAITrans (MobAIState.a1Move);
						
				}
			}
			
			break;
			
		case MobAIState.a2InStay:
			{
				// CheckSight returning -2 sends the mob home. Inside range_attack it holds
				// position.
				float distance = CheckSight (theTarget, range_limit);
				if (distance == -2)
				{
					MobAITrans (MobAIState.a1MoveBack);
				}

				else if (distance > 0 && distance < range_attack)
				{
				}

				else
				{
					Vector3 newVelocity = theTarget.position - transform.position;
					Quaternion rotationToward = Quaternion.LookRotation (newVelocity, Vector3.up);
					Vector3 toward = transform.forward;
					Quaternion thisQuat = Quaternion.LookRotation (toward, Vector3.up);
					// Quaternion.Angle returns 0 to 180. The mob resumes the chase once it faces
					// within 10 degrees of the target, and otherwise keeps setting animator code
					// 2030. Example: a target 90 degrees to the side keeps it turning.
					float backAngle = Quaternion.Angle (rotationToward, thisQuat);
					
					if (backAngle < 10 && backAngle > -10)
					{
						StartCoroutine ("SendHelpTimer", helpRange);
						MobAITrans (MobAIState.a2OutToIn);
					}
					
					else
						myAnimator.SetInteger ("codeNumber", 2030);
					
				}
					
				break;
			}

		case MobAIState.a2OutToIn:
			CheckVictim ();
		
			// Inside range_attack the mob switches to a2InStay. Within 10 s of lastSawTime it
			// re-enters a2OutToIn. After that it switches to a1Stay once the destination is
			// reached.
			float distance_ = CheckSight (theTarget, range_limit);
			if (distance_ == -2)
			{
				MobAITrans (MobAIState.a1MoveBack);
			}
			
			else if (distance_ > 0 && distance_ < range_attack)
			{
				MobAITrans (MobAIState.a2InStay);
			}
			
			else if (Time.time < lastSawTime + 10)
			{
				Vector3 newVelocity = theTarget.position - transform.position;
				Quaternion rotationToward = Quaternion.LookRotation (newVelocity, Vector3.up);
				Vector3 toward = transform.forward;
				Quaternion thisQuat = Quaternion.LookRotation (toward, Vector3.up);
				
				float overLine = Mathf.Sqrt (newVelocity.x * newVelocity.x + newVelocity.y * newVelocity.y);
				{
					// Re-entering a2OutToIn reruns its entry, which moves the destination to the
					// target's current position and renews the 20 s timeout.
					MobAITrans (MobAIState.a2OutToIn);
				}
			}
			
			else if (IsDestined ())
				MobAITrans (MobAIState.a1Stay);
		
			break;
			
		default:
			Debug.Log ("error");
			break;
		}
	}
	
	/// <summary>
	/// During the switch currentMobAIState still holds the old state, which the a1Alert case uses
	/// to pick its timeout.
	/// </summary>
	protected override void MobAITrans (MobAIState stState)
	{
		CheckVictim ();

		switch (stState)
		{
		case MobAIState.a0Stay:
			theTarget = null;
			
			if (myNavMeshAgent.enabled)
				myNavMeshAgent.Stop ();
			
			// Only a mob with isTurningFace slowly scans while standing.
			if (isTurningFace)
			{
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				currentSetRotationState = SetRotationState.toAim;
				myAnimator.SetInteger ("codeNumber", 2030);
			}
			
			else
			{
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.none;
			}
			
			rotateSpeed = 4f;
			break;
			
		case MobAIState.a0Move:
		// With a JHMobMng present, entering a0Move sets only the target and gives no new nav
		// destination.
		if (FindObjectOfType<JHMobMng> () != null)
		{
			theTarget = one.oneShooterRoot.myTransform;
		}

		else
		{
			// Patrol moves at speed 1.5 with obstacle avoidance off. The waypoint just chosen also
			// becomes moveBackPosition, the home point for a1MoveBack.
			timeTo_timeOut = Time.time + 100f;
			
			//	nextPath
			moveBackPosition = myMobWaypointSet.WaypointPosition (waypointNumber);
			
			waypointNumber++;
			// The index wraps to 0 after the last waypoint.
			if (waypointNumber ==  myMobWaypointSet.waypoints.Length)
				waypointNumber = 0;
			
			theDestination = moveBackPosition;
			
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed = 1.5f;
				myNavMeshAgent.SetDestination (theDestination);
			}

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4f;	
			break;
		}
			break;
			
		case MobAIState.a1Stay:
			// After 4 s in a1Stay with no alert, MobAIUpdate sends the mob home.
			timeTo_timeOut = Time.time + 4;
			
			theTarget = null;
			
			if (myNavMeshAgent.enabled)
				myNavMeshAgent.Stop ();

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 4f;
			
			break;
			
		case MobAIState.a1Move:
			// a1Move reuses whatever theDestination was last set.
			timeTo_timeOut = Time.time + 20;
			
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 2f;
				myNavMeshAgent.SetDestination (theDestination);
			}

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4f;
			break;
			
		case MobAIState.a1MoveBack:
			timeTo_timeOut = Time.time + 100;
			
			theDestination = moveBackPosition;

			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 2f;
				myNavMeshAgent.SetDestination (theDestination);
			}

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4f;
			
			break;
			
		case MobAIState.a1Alert:
			switch (currentMobAIState)
			{
			case MobAIState.a0Stay:
				// Alerts from patrol states wait 1 s before acting; alerts from a1 states wait 0.4
				// s.
				timeTo_timeOut = Time.time + 1f;
				
				break;
				
			case MobAIState.a0Move:
				timeTo_timeOut = Time.time + 1;
				
				break;
				
			case MobAIState.a1Stay:
				timeTo_timeOut = Time.time + 0.4f;
				
				break;
				
			case MobAIState.a1Move:
				timeTo_timeOut = Time.time + 0.4f;
				
				break;
				
			case MobAIState.a1MoveBack:
				timeTo_timeOut = Time.time + 0.4f;
				
				break;
				
			default:
				Debug.Log ("warning");
				break;
			}
			
			if (myNavMeshAgent.enabled)
			{
				// Medium avoidance is restored here because a0Move turns it off.
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
				myNavMeshAgent.Stop ();
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4f;
			Warning();
			
			break;
			
		case MobAIState.a2InStay:
			if (myNavMeshAgent.enabled)
				myNavMeshAgent.Stop ();

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4f;
			if (myNavMeshAgent.enabled)
				myNavMeshAgent.speed = 1.5f;
			
			break;
			
		case MobAIState.a2OutToIn:
			
			CheckVictim ();
			
			timeTo_timeOut = Time.time + 20;
			
			// theTarget must be non-null here. Each caller sets or checks it first.
			theDestination = theTarget.position;
			
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 2.5f;
				myNavMeshAgent.SetDestination (theDestination);
			}

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4f;
			
			break;
			
		default:
			Debug.Log ("error");
			break;
		}
		
		currentMobAIState = stState;
		timeTo_thinkMobAI = 0;
	}
	
	protected override void MecanimMoveBT ()
	{
		MecanimMoveBT_Speed ();
	}

	protected override IEnumerator		HitDie (int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		if (myGun != null)
			myGun.timeTo_stopBlindShooting = 0f;
		
		// Without a nav agent, the coroutine ends before the explosion and the base death.
		if (myNavMeshAgent == null)
			yield break;
		
		// The effect follows the mob 0.5 units above its origin.
		GameObject effect = Instantiate (one.effects[3], transform.position + Vector3.up*0.5f, one.effects[3].transform.rotation) as GameObject;
		effect.GetComponent<SimpleFollow> ().theTarget = transform;
		effect.GetComponent<SimpleFollow> ().offset = Vector3.up * 0.5f;

		Explosion myExplosion = effect.GetComponent<Explosion> ();
		myExplosion.Set (1f, 10f, 100f, 200f, 3f, 2f, 6f, 0.6f, true, 4f);
		effect.SetActive (true);
		myExplosion.StartWarnAndDoIt ();
		
		// The base death runs as its own coroutine, and this one ends at once.
		StartCoroutine (base.HitDie (ragdollCode, pushDirection, audioClip));
		
		yield break;
	}
}
