/*
 * Runs one enemy soldier as a timed state machine in three tiers: idle patrol (a0), alerted search
 * (a1) and combat (a2). Update re-thinks at a pace set by the distance to the player. MobAIUpdate
 * picks the next state from sight checks, health and timers. MobAITrans applies that state's entry
 * settings to the nav agent, aim point and rotation, then records the state. Every transition sets
 * timeTo_thinkMobAI to zero, so the next Update thinks again at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_PentomSoldier : Mob
{
	protected override void Start()
	{
		base.Start();
		
		myMobType = MobType.psoldier;
		
		// The agent does not turn the body; each state instead sets currentSetRotationState and
		// rotateSpeed in MobAITrans.
		myNavMeshAgent.updateRotation = false;
		
		// Each soldier draws its own value between 2.1 and 5.1.
		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);
		
		StartCoroutine(RepeatSetUILabel());
		
		// Entering a0Stay clears the target, hides the UI label and stops the agent.
		MobAITrans(MobAIState.a0Stay);
	}
	
	protected override void SetParameter(int level)
	{
		hitPointMax = 150.0f;
		
		damageMin = 80.0f;
		damageRandom = 10.0f;
		
		accuracyMin = 0.0f;
		accuracyMax = 0.4f;
		
		// Evasion grows with level: level 10 gives -0.1 + 0.1 = 0.0, and level 20 gives 0.1.
		evasionRate = -0.1f + 0.01f * level;
		
		// The ranges nest as limit 7 > normal 6 > attack 5 > close 3. MobAIUpdate uses range_limit
		// for sight checks, range_attack to keep fighting and range_close to react to a target
		// that is too near.
		range_limit = 7.0f;
		range_normal = 6.0f;
		range_attack = 5.0f;
		range_close = 3.0f;
		
		fCheckMeleeRange = 0.8f;
		
		helpRange = 5.0f;
		
		// Example: level 5 gives 25 + 7 * 5 = 60 experience.
		experiencePoint = 25 + 7 * level;
		
		// Called after the fields above are assigned, so anything the base computes from them sees
		// these values.
		base.SetParameter(level);
	}
	
	void Update()
	{
		UpdateFront();
		
		if (currentSolidAction == Mob.SolidAction.normal && Time.time > timeTo_thinkMobAI)
		{
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			// The wait before the next think is derived from the current distance to the player.
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
			
			StartOnOffSightRange();
			
			Presence();
			
			MobAIUpdate();
			
			// Each think sets the material's alpha to 0.5; MobAITrans swaps in
			// myTransparentMaterial on every transition.
			Color color = mySkinnedMeshRenderer.material.color;
			color.a = 0.5f;
			mySkinnedMeshRenderer.material.color = color;
		}
		
		UpdateBack();
	}
	
	protected override void MobAIUpdate()
	{
		base.MobAIUpdate();
		
		switch (currentMobAIState)
		{
		case Mob.MobAIState.a0Stay:
			// While any JHMobMng object exists in the scene, an idle soldier skips straight to
			// alert and calls for help. The same check makes a0Move skip its patrol setup and
			// makes a1Alert target the player.
			if (FindObjectOfType(typeof(JHMobMng)))
			{
				MobAITrans(Mob.MobAIState.a1Alert);
				
				StartCoroutine("SendHelpTimer", helpRange);
				break;
			}
			
			// Patrol resumes only when a waypoint index is set (not -1) and the rest timer has run
			// out.
			if (IsAlert())
			{
				MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
			{
				MobAITrans(Mob.MobAIState.a0Move);
			}
			break;
		case Mob.MobAIState.a0Move:
			if (IsAlert())
			{
				MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				MobAITrans(Mob.MobAIState.a0Stay);
			}
			else if (Random.Range(0, 10) == 0)
			{
				timeTo_stopRestLoaming = Time.time + 4.0f;
				
				waypointNumber--;
				
				if (waypointNumber == -1)
				{
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				}
				
				MobAITrans(Mob.MobAIState.a0Stay);
			}
			break;
		case Mob.MobAIState.a1Stay:
			if (IsAlert())
			{
				MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (Time.time > timeTo_timeOut)
			{
				MobAITrans(Mob.MobAIState.a1MoveBack);
			}
			break;
		case Mob.MobAIState.a1Move:
			if (IsAlert())
			{
				MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				MobAITrans(Mob.MobAIState.a1Stay);
			}
			else if (one.oneShooterRoot.isDead)
			{
				MobAITrans(Mob.MobAIState.a1MoveBack);
			}
			break;
		case Mob.MobAIState.a1MoveBack:
			if (IsAlert())
			{
				MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				MobAITrans(Mob.MobAIState.a0Stay);
			}
			break;
		case Mob.MobAIState.a1Alert:
			// With no target, IsAlert is called and its return value is discarded.
			if (theTarget != null)
			{
				CheckSight(theTarget, range_limit);
			}
			else
			{
				IsAlert();
			}
			
			if (FindObjectOfType(typeof(JHMobMng)))
			{
				theTarget = one.oneShooterRoot.myTransform;
			}
			
			// The alert window is 1 s when coming from idle and 0.4 s when coming from search.
			// When it ends, a player within range_close becomes the target even without sight.
			// With a target the soldier engages; otherwise it plays a clip and moves to
			// theDestination.
			if (Time.time > timeTo_timeOut)
			{
				if (distanceToPlayer < range_close)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if (theTarget != null)
				{
					StartCoroutine("SendHelpTimer", helpRange);
					
					myUIFollowTarget.gameObject.SetActive(true);
					
					MobAITrans(Mob.MobAIState.a2OutToIn);
				}
				else
				{
					audio.PlayOneShot(one.audioClips[6]);
					MobAITrans(Mob.MobAIState.a1Move);
				}
			}
			break;
		case Mob.MobAIState.a2InStay:
			float checkDistance = Vector3.Distance(transform.position, theTarget.position);
			
			// Inside range_close the soldier marks the player as seen (when the player is the
			// target) and moves for 2 seconds.
			if (checkDistance < range_close)
			{
				if (theTarget == one.oneShooterRoot.myTransform)
				{
					one.oneShooterRoot.timeOf_lastWatched = Time.time;
					one.oneShooterRoot.isWellHidden = false;
				}
				
				moveDirection = SetMoveDirection(0);
				
				MobAITrans(Mob.MobAIState.a2InMove);
			}
			else if (hitPoint < hitPointMax * 0.2f)
			{
				moveDirection = SetMoveDirection(0);
				
				MobAITrans(Mob.MobAIState.a2InToOut);
			}
			else
			{
				float distance = CheckSight(theTarget, range_limit);

				// CheckSight's -2 result sends the soldier home. A positive distance below
				// range_attack keeps it fighting here. Any other value, including distances of 5
				// or more, starts a chase.
				if (distance == -2.0f)
				{
					MobAITrans(Mob.MobAIState.a1MoveBack);
				}
				else if (distance > 0.0f && distance < range_attack)
				{
					// Lerp(3, 5, 0.5) = 4, so within 4 units each think draws 0 to 19. A draw of 0
					// gives direction -1 and a draw of 10 gives 1, each a 1 in 20 chance.
					if (distance < Mathf.Lerp(range_close, range_attack, 0.5f))
					{
						int select = Random.Range(0, 20);

						if (select == 0)
						{
							moveDirection = SetMoveDirection(-1);
							
							MobAITrans(Mob.MobAIState.a2InMove);
						}
						else if (select == 10)
						{
							moveDirection = SetMoveDirection(1);
							
							MobAITrans(Mob.MobAIState.a2InMove);
						}
					}
				}
				else
				{
					StartCoroutine("SendHelpTimer",helpRange);
					
					MobAITrans(Mob.MobAIState.a2OutToIn);
				}
			}
			break;
		case Mob.MobAIState.a2InMove:
			if (Time.time > timeTo_timeOut)
			{
				MobAITrans(Mob.MobAIState.a2InStay);
			}
			break;
		case Mob.MobAIState.a2InToOut:
			if (Time.time > timeTo_timeOut)
			{
				MobAITrans(Mob.MobAIState.a2OutStay);
			}
			break;
		case Mob.MobAIState.a2OutStay:
			// a2OutStay has no timer exit. It leaves only when the target comes within
			// range_close; otherwise it switches aim between search and target.
			float checkDistance2 = CheckSight(theTarget, range_limit);
			
			if (checkDistance2 > 0.0f && checkDistance2 < range_close)
			{
				moveDirection = SetMoveDirection(0);
				
				MobAITrans(Mob.MobAIState.a2InToOut);
			}
			else if (checkDistance2 < 0.0f)
			{
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			}
			else
			{
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
				
				// Seeing the target extends blind shooting 0.8 s past this think.
				myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			}
			break;
		case Mob.MobAIState.a2OutToIn:
			float ckDistance3 = CheckSight(theTarget, range_limit);
			
			if (ckDistance3 == -2.0f)
			{
				MobAITrans(Mob.MobAIState.a1MoveBack);
			}
			else if (ckDistance3 > 0.0f && ckDistance3 < range_attack)
			{
				MobAITrans(Mob.MobAIState.a2InStay);
			}
			else if (Time.time < lastSawTime + 10.0f)
			{
				MobAITrans(Mob.MobAIState.a2OutToIn);
			}
			else if (IsDestined())
			{
				MobAITrans(Mob.MobAIState.a1Stay);
			}
			break;
		default:
			Debug.Log("error");
			break;
		}
	}
	
	protected override void MobAITrans(MobAIState stState)
	{	
		// The material is swapped on every transition, before the state-specific setup runs.
		mySkinnedMeshRenderer.material = myTransparentMaterial;
		
		switch (stState)
		{
		case Mob.MobAIState.a0Stay:
			theTarget = null;
			
			myUIFollowTarget.gameObject.SetActive(false);
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (1.0f);
			
			break;
		case Mob.MobAIState.a0Move:
			// With a manager present, patrol setup is skipped, but the state is still recorded as
			// a0Move at the end.
			if (FindObjectOfType(typeof(JHMobMng)))
			{
				break;
			}
			
			timeTo_timeOut = Time.time + 100.0f;
			
			
			// moveBackPosition keeps this waypoint, so a1MoveBack later returns to it.
			moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
			
			
			waypointNumber++;
			
			if (waypointNumber == myMobWaypointSet.waypoints.Length)
			{
				waypointNumber = 0;
			}
			
			theDestination = moveBackPosition;
			
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 1.0f;
			
			myNavMeshAgent.SetDestination(theDestination);
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = Mob.SetRotationState.forward;
			rotateSpeed = (1.0f);
			
			break;
		case Mob.MobAIState.a1Stay:
			timeTo_timeOut = Time.time + 10.0f;
			
			theTarget = null;
			
			myUIFollowTarget.gameObject.SetActive(false);
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (4.0f);
			
			SendHalt();
			
			break;
		case Mob.MobAIState.a1Move:
			timeTo_timeOut = Time.time + 20.0f;
			
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination(theDestination);
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
			currentSetRotationState = Mob.SetRotationState.forward;
			rotateSpeed = (4.0f);
			
			break;
		case Mob.MobAIState.a1MoveBack:
			timeTo_timeOut = Time.time + 100.0f;
			
			theDestination = moveBackPosition;
			
			myNavMeshAgent.speed = 1.6f;
			myNavMeshAgent.SetDestination(theDestination);
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchBackward;
			currentSetRotationState = Mob.SetRotationState.backward;
			rotateSpeed = (4.0f);
			
			break;
		case Mob.MobAIState.a1Alert:
			// The alert duration depends on the state being left, which is read here before
			// currentMobAIState is overwritten below. Any other prior state logs a warning and
			// leaves the old timeout in place.
			switch (currentMobAIState)
			{
			case Mob.MobAIState.a0Stay:
				timeTo_timeOut = Time.time + 1.0f;
				break;
			case Mob.MobAIState.a0Move:
				timeTo_timeOut = Time.time + 1.0f;
				break;
			case Mob.MobAIState.a1Stay:
				timeTo_timeOut = Time.time + 0.4f;
				break;
			case Mob.MobAIState.a1Move:
				timeTo_timeOut = Time.time + 0.4f;
				break;
			case Mob.MobAIState.a1MoveBack:
				timeTo_timeOut = Time.time + 0.4f;
				break;
			default:
				Debug.Log("warning");
				break;
			}
			
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			
			myNavMeshAgent.Stop();
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (4.0f);
			
			Warning();
			
			break;
			
		case Mob.MobAIState.a2InStay:
			// a2InStay sets no timeout; it is left only through the distance, health and sight
			// checks.
			moveDirection = Vector3.zero;
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (4.0f);
			
			break;
		case Mob.MobAIState.a2InMove:
			timeTo_timeOut = Time.time + 2.0f;
			
			myNavMeshAgent.speed = 1.2f;
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (4.0f);
			
			break;
		case Mob.MobAIState.a2InToOut:
			timeTo_timeOut = Time.time + 6.0f;
			
			myNavMeshAgent.speed = 1.2f;
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (4.0f);
			
			break;
		case Mob.MobAIState.a2OutStay:
			moveDirection = Vector3.zero;
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			currentSetRotationState = Mob.SetRotationState.toAim;
			rotateSpeed = (4.0f);
			
			break;
		case Mob.MobAIState.a2OutToIn:
			timeTo_timeOut = Time.time + 20.0f;
			
			// This takes a snapshot of the target's position; the destination changes only when
			// this state is entered again.
			theDestination = theTarget.position;
	
			myNavMeshAgent.speed = 2.4f;
			myNavMeshAgent.SetDestination(theDestination);
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = Mob.SetRotationState.forward;
			rotateSpeed = (4.0f);
			
			break;
		default:
			Debug.Log("error");
			break;
		}
		
		currentMobAIState = stState;
		
		// Zero lies behind any Time.time, so the next Update runs MobAIUpdate immediately.
		timeTo_thinkMobAI = 0.0f;
	}
	
	protected override void MecanimMoveBT()
	{
		MecanimMoveBT_XY();
	}
	
	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		// The base coroutine is started on its own and runs alongside this one, which then adds
		// the death particle.
		StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
		
		if (myMobType == Mob.MobType.psoldier)
		{
			// The spawned particle is parented to the soldier, so it follows the body.
			GameObject pPSParticle = Instantiate(transform.GetComponent<JHPSDieParticle>().m_pParticle, transform.position, transform.rotation) as GameObject;
			if (pPSParticle == null)
				Debug.Log("No Particle OBJ");
			
			pPSParticle.transform.parent = transform;
			
			ParticleSystem pParticle = pPSParticle.GetComponent<ParticleSystem>();
			if (pParticle == null)
				Debug.Log("No Particle");
			pParticle.Play();
		}
		
		yield return false;
	}

	protected override IEnumerator RepeatSetUILabel(string pString = null)
	{
		// Without a gun the coroutine ends at once and the label is never updated.
		if (myGun == null)
		{
			yield break;
		}
		
		string weaponString;
		if (pString == null)
		{
			// The default prefix opens a bracket that the loop closes with "%]".
			weaponString = "[777777]Ast.Rifle[-]\n[acr:";
		}
		else
		{
			weaponString = pString;
		}

		while(true)
		{
			if (myUIFollowTarget.gameObject.activeSelf)
			{
				// Accuracy becomes a percentage with one decimal, truncated. Example: 0.4567 →
				// 456.7 → 456 → 45.6, shown as "45.6%]".
				float currentShootAccuracy = (float)myGun.realShootAccuracy * 1000.0f;
				currentShootAccuracy = Mathf.Floor(currentShootAccuracy);
				currentShootAccuracy /= 10.0f;
				
				myUILabel.text = weaponString + currentShootAccuracy.ToString() + "%]";
				myUILabel.color = myGun.myLineRenderer_startColor;
			}
			
			// The label refreshes every 0.1 s, but only while it is visible.
			yield return new WaitForSeconds(0.1f);
		}
	}
}
