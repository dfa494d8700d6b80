/*
 * Drives an alien enemy. Unity calls Start and Update on it, and the base Mob supplies sensing,
 * movement and combat helpers. Stats are set from a level, and the alien starts either chasing the
 * player or walking back. Each frame, Update runs a melee check every 0.2 s and then a decision
 * step whose timing is set by the alien's distance from the player. MobAIUpdate reads the current
 * state and chooses a new one, and MobAITrans applies it: it sets the NavMeshAgent, aim state,
 * rotation mode and rotate speed, and it sets the timeouts that MobAIUpdate later checks.
 */
using UnityEngine;
using System.Collections;

public class Mob_Alien : Mob {

	protected override void Start()
	{
		base.Start();
		
		myMobType = MobType.alien;
		
		// The agent's own rotation is turned off so that the mob's rotation states control facing.
		// The agent is not touched when it is disabled.
		if (myNavMeshAgent.enabled) {
			myNavMeshAgent.updateRotation = false;
		}
		
		preciseTimeToTurnSight = Random.Range(2.1f,5.1f);
	
		
		if (isInitiallyHostile) {
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			MobAITrans(MobAIState.a2OutToIn);
		} else {
			MobAITrans(MobAIState.a1MoveBack);
		}
		
	}
	
	protected override void SetParameter(int level)
	{
		// Stats grow with the level. At level 5 the mob has 105 hit points, an evasion rate of
		// 0.15 and 60 experience points. The base call comes after the fields are set.
		hitPointMax = 100 + level;
		
		damageMin = 50f;
		damageRandom = 10f;
		
		evasionRate = 0.1f + 0.01f*level;
		
		range_limit = 7f;
		range_normal = 1.8f;
		range_attack = 1f;
		range_close = 0.4f;
		
		fCheckMeleeRange = 1f;
		experiencePoint = 25 + (level*7);
		helpRange = 4f;
		
		base.SetParameter(level);
		
	}
	
	//Update Pattern
	void Update () {
		
		// A disabled agent stops every per-frame step, including UpdateFront and UpdateBack.
		if (!myNavMeshAgent.enabled) {
			return;
		}
		
		UpdateFront();
		
		// Melee
		if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none) {
			// While holding position next to the player, the mob only melees colliders that carry
			// a shooterRoot, and only while the player is alive. In every other state it only hits
			// objects whose ShootableObject master has a RescueBot.
			if (currentMobAIState == MobAIState.a2InStay) {
				Collider checkMelee = CheckMelee();
				if (checkMelee != null && checkMelee.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead) {
					StartCoroutine("Melee", checkMelee);
				}
			} else {
				Collider checkMelee = CheckMelee();
				if (checkMelee != null && checkMelee.attachedRigidbody != null) {
					ShootableObject so = checkMelee.attachedRigidbody.GetComponent<ShootableObject>();
					if (so != null) {
						if (so.myShotMaster != null) {
							if (so.myShotMaster.GetComponent<RescueBot>() != null) {
								StartCoroutine("Melee", checkMelee);
							}
						}
					}
				}
			}
			
			// The timer is reset whether or not a melee started, so the check runs at most every
			// 0.2 s.
			timeTo_CheckMelee = Time.time + 0.2f;
		}
		
		// MobAI
		
		if (currentSolidAction == SolidAction.none) {
			if (Time.time > timeTo_thinkMobAI) {
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				// Decisions happen less or more often depending on the distance to the player.
				// MobAITrans sets this timer to zero so the new state is evaluated on the next
				// free frame.
				timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
				
				StartOnOffSightRange();	
				MobAIUpdate();
			}
		}
		UpdateBack();
		
	}
	
	
	protected override void MobAIUpdate()
	{
		base.MobAIUpdate();
		
		CheckVictim();
		
		switch(currentMobAIState)
		{
			case MobAIState.a0Stay: // Level 1 Stay

				// If any JHMobMng exists in the scene, an idle alien goes on alert right away and
				// calls for help, before any other check.
				if (FindObjectOfType<JHMobMng>() != null) {
					MobAITrans(MobAIState.a1Alert);
					SendHelp(helpRange);
					break;
				}
				
				if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
				break;
			}
			
			// A waypointNumber of -1 means no patrol, so the mob stays idle until something alerts
			// it.
			if (waypointNumber != -1) {
				if (Time.time > timeTo_stopRestLoaming) {
						MobAITrans(MobAIState.a0Move);
					}
				
			}
			
			break;
			
			// Level 1 Move
			case MobAIState.a0Move:
				
				if (IsAlert()) {
					MobAITrans(MobAIState.a1Alert);
					break;
				}
				
				if (IsDestined()) {
					MobAITrans(MobAIState.a0Stay);
					break;
				}
				
				// On each decision step there is a 1 in 4 chance to pause for 0.3 s. Entering
				// a0Move reads the current waypoint and then increments it, so the decrement here
				// makes the walk resume toward the same waypoint. For example, heading to waypoint
				// 0 leaves the index at 1; the decrement brings it back to 0. If the index was 0
				// (after wrapping), the decrement gives -1, which becomes the last index, the
				// waypoint it was heading to.
				if (Random.Range(0,4)==0) {
					timeTo_stopRestLoaming = Time.time + 0.3f;
					waypointNumber --;
					if (waypointNumber == -1) {
						if (myMobWaypointSet != null) {
							waypointNumber = myMobWaypointSet.waypoints.Length -1;
						}
					}
					
					MobAITrans(MobAIState.a0Stay);
				}
				break;
			
			// Level 2 Stay
			case MobAIState.a1Stay:
				
				if (IsAlert()) {
					MobAITrans(MobAIState.a1Alert);
				} else {
					// The timeout comes from entering a1Stay, 4 s, after which the mob walks back.
					if (Time.time > timeTo_timeOut) {
						MobAITrans(MobAIState.a1MoveBack);
					}
				}
				break;
				
			// Level 2 Move
			case MobAIState.a1Move:
				if (IsAlert()) {
					MobAITrans(MobAIState.a1Alert);
					break;
				}
				
				if (IsDestined()) {
					MobAITrans(MobAIState.a1Stay);
					break;
				}
				
				if (one.oneShooterRoot.isDead) {
					MobAITrans(MobAIState.a1MoveBack);
					break;
				}
				break;
				
			// Level 2 Start MoveBack / Sight Lost
			case MobAIState.a1MoveBack:
				
				if (FindObjectOfType<JHMobMng>() != null) { 
					MobAITrans(MobAIState.a1Alert);
					StartCoroutine("SendHelpTimer", helpRange);
					break;
				}
				
				if (IsAlert()) {
					MobAITrans(MobAIState.a1Alert);
					break;
				}
				
				if (IsDestined()) {
					MobAITrans(MobAIState.a0Stay);
					break;
				}
				break;
			
			// Level 2 Interrupt Alert
			case MobAIState.a1Alert:
				
				// These calls are made for their effect on the mob's sight state. The return value
				// is discarded.
				if (theTarget != null) {
					CheckSight(theTarget, range_limit);
				} else {
					IsAlert();
				}
				
				// The timeout is 1 s when alerted from a level-1 state and 0.4 s from a level-2
				// state. A player within range_close, or a JHMobMng in the scene, forces the
				// player as target. Without a target, the mob walks to theDestination instead.
				if (Time.time > timeTo_timeOut) {
					if (distanceToPlayer < range_close) {
						theTarget = one.oneShooterRoot.myTransform;
					}
					
					if (FindObjectOfType<JHMobMng>() != null) {
						theTarget = one.oneShooterRoot.myTransform;
					}
					
					if (theTarget != null) {
						StartCoroutine("SendHelpTimer", helpRange);
						MobAITrans(MobAIState.a2OutToIn);
					} else {
						MobAITrans(MobAIState.a1Move);
					}
				}
				break;
			
			// Level 3 Stay
			case MobAIState.a2InStay:
				
				float a2InStaySight = CheckSight(theTarget, range_limit);
				
				// CheckSight returns -2 when the target is lost. A positive value below
				// range_attack means the target is still within arm's reach.
				if (a2InStaySight == -2) {
					MobAITrans(MobAIState.a1MoveBack);
					break;
				}
				
				if (a2InStaySight > 0 && a2InStaySight < range_attack) {
					break;
				}
				
				// Victim angle Check
				Vector3 XAVector = theTarget.position - transform.position;
				Quaternion XAVectorQ = Quaternion.LookRotation(XAVector, Vector3.up);

				Vector3 YAVector = transform.forward;
				Quaternion YAVectorQ = Quaternion.LookRotation(YAVector, Vector3.up);
				float angle = Quaternion.Angle(XAVectorQ, YAVectorQ);
				
				
				// When the target is out of reach and within 10 degrees of the mob's facing, it
				// chases again.
				if (angle < 10f) {
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
				
				break;
			
			// Level 3 Attack to arm's length for attack to close by melee
			case MobAIState.a2OutToIn:
				
				CheckVictim();
				
				float a2OutToInSight = CheckSight(theTarget, range_limit);
				
				if (a2OutToInSight == -2) {
					MobAITrans(MobAIState.a1MoveBack);
					break;
				}
				
				if (a2OutToInSight > 0 && a2OutToInSight < range_attack) {
					MobAITrans(MobAIState.a2InStay);
					break;
				}
				
				// While the target was seen within the last 10 s, re-entering a2OutToIn moves the
				// agent's destination to the target's current position.
				if (Time.time < lastSawTime + 10f ) {
					
					Vector3 Avector = theTarget.position - transform.position;
					Quaternion Avectorq = Quaternion.LookRotation(Avector, Vector3.up);

					Vector3 Bvector = transform.forward;
					Quaternion Bvectorq = Quaternion.LookRotation(Bvector, Vector3.up);
					float targetAngle = Quaternion.Angle(Avectorq, Bvectorq);
					float xz =  Mathf.Sqrt(Avector.x*Avector.x + Avector.y*Avector.y);
					
					MobAITrans(MobAIState.a2OutToIn);
					break;
				}
			
				if (IsDestined()) {
					MobAITrans(MobAIState.a1Stay);
					break;
				}
				break;
		}
		
	}
	
	protected override void MobAITrans(MobAIState stState)
	{
		CheckVictim();
		
		switch(stState)
		{
			//1. Level 1 Stay
			case MobAIState.a0Stay:
				
				// theTarget is cleared so that later sight checks start without a target.
				theTarget = null;
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.Stop();
				}
				
				if (isTurningFace) {
					myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
					currentSetRotationState = SetRotationState.toAim;
				} else {
					myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
					currentSetRotationState = SetRotationState.none;
				}
				
				rotateSpeed = 2f;
				break;
			
			//2. Level 1 Move
			case MobAIState.a0Move:
				
				// When a JHMobMng exists, only the target is set. The agent gets no new
				// destination or speed, and the patrol index stays as it is.
				if (FindObjectOfType<JHMobMng>() != null) { 
					theTarget = one.oneShooterRoot.myTransform;
				} else {
					timeTo_timeOut = Time.time + 100f;
					moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
					waypointNumber ++;
					// The index wraps to 0 after the last waypoint, so the patrol loops.
					if (waypointNumber == myMobWaypointSet.waypoints.Length) {
						waypointNumber = 0;
					}
				
					theDestination = moveBackPosition;
				
					if (myNavMeshAgent.enabled) {
						myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
						myNavMeshAgent.speed = 2.5f;
						myNavMeshAgent.SetDestination(theDestination);
					
					}
				
					myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
					currentSetRotationState = SetRotationState.forward;
					rotateSpeed = 2f;
					break;
				}
				break;
			
			//3. Level 2 Stay
			case MobAIState.a1Stay:
				
				timeTo_timeOut = Time.time + 4;
				theTarget = null;
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.Stop();
				}
				
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.none;
				rotateSpeed = 2f;
				break;
			
			//4. Level 2 Move	
			case MobAIState.a1Move:
				
				// The mob runs at speed 6 toward whatever theDestination already holds, with a 20
				// s timeout.
				timeTo_timeOut = Time.time + 20f;
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.speed = 6f;
					myNavMeshAgent.SetDestination(theDestination);
				}
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.forward;
				rotateSpeed = 8f;
				break;
			
			//5. Level 2 Move Back
			case MobAIState.a1MoveBack:
				
				timeTo_timeOut = Time.time + 100f;
				
				// moveBackPosition is the last patrol waypoint read on entering a0Move.
				theDestination = moveBackPosition;
					
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.speed = 2f;
					myNavMeshAgent.SetDestination(theDestination);	
				}
				
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				
				currentSetRotationState = SetRotationState.forward;

				rotateSpeed = 8f;
				
				break;
				
			//6. Level 2 Alert
			case MobAIState.a1Alert:
				
				// currentMobAIState still holds the state being left, because it is only assigned
				// after this outer switch. That is what lets the alert timeout depend on where the
				// mob came from.
				switch(currentMobAIState)
				{
					case MobAIState.a0Stay:
						timeTo_timeOut = Time.time + 1f;
						break;
					case MobAIState.a0Move:
						timeTo_timeOut = Time.time + 1f;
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
				}
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
					myNavMeshAgent.Stop();
				}
				
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed = 8f;
				
				Warning();
				
				break;
			
			//Level 3 Stays
			case MobAIState.a2InStay:
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.Stop();
				}
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
				
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed = 16f;
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.speed = 2.5f;
				}
				
				break;
			
			//Level 3 Attack to ArmsLength
			case MobAIState.a2OutToIn:
				
				CheckVictim();
				
				timeTo_timeOut = Time.time + 20f;
				// Requires a non-null theTarget. The destination is a snapshot of the target's
				// position and is refreshed by re-entering this state.
				theDestination = theTarget.position;
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.speed = 6f;
					myNavMeshAgent.SetDestination(theDestination);
				}
				
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.forward;
				rotateSpeed = 6f;
				break;
		}
		
		currentMobAIState = stState;
		
		// A zero think time makes Update run MobAIUpdate on the next frame without an active solid
		// action.
		timeTo_thinkMobAI = 0f;
	}
	
	protected override void MecanimMoveBT() {
		// Movement animation is driven by the speed-based variant of the base method.
		base.MecanimMoveBT_Speed();
	}
	
	
	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		if (myGun != null)
		{
			// Setting the gun's blind-shooting timer to zero ends any blind shooting in progress.
			myGun.timeTo_stopBlindShooting = 0f;
		}
		
		// Without a NavMeshAgent the base death sequence is skipped entirely.
		if (myNavMeshAgent == null)
			yield break;
		
		// The base death runs as its own coroutine, so this one yields once and finishes without
		// waiting for it.
		StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
		
		yield return false;
	}
}
