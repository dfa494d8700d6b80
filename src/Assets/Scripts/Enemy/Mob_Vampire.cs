/*
 * Drives a melee mob that patrols waypoints, goes on alert, chases and strikes a target, dashes at
 * intervals and crosses off-mesh links with a scripted jump. Start turns off agent rotation and
 * automatic link traversal, then enters a2OutToIn if the mob is initially hostile or a1MoveBack
 * otherwise. Update checks for melee contacts and links every 0.2 s and, at a distance-based
 * interval, runs MobAIUpdate and the dash timer. MobAIUpdate reads the current state and calls
 * MobAITrans, which sets up the agent, aim, rotation and timeout before storing the new state.
 * JumpDown holds a solid action, so AI and melee pause until it lands.
 */
using UnityEngine;
using System.Collections;

public class Mob_Vampire : Mob
{
	//=========================================================
	// Values
	//=========================================================

	
	private float m_fAgoDashTime = 10.0f;
	/// <summary>
	/// Length of a dash in seconds, compared against m_fCurrDashTime.
	/// </summary>
	private float m_fDoDashTime = 3.0f;


/// <summary>
/// Time built up since the last dash start or end; it is reset to 0 on each toggle.
/// </summary>
private float m_fCurrDashTime;
/// <summary>
/// Time of the last accumulation step, so each think tick adds only the time since the previous
/// one.
/// </summary>
private float m_fLastDashCheckTime;
/// <summary>
/// Agent speed used while dashing: 1.5 times the speed at the moment the dash starts.
/// </summary>
private float m_fDashSpeed;
/// <summary>
/// True while dashing; MecanimMoveBT then forces the agent speed to m_fDashSpeed on every call.
/// </summary>
private bool m_bDash;
//=========================================================
// Methods
//=========================================================


// Use this for initialization
protected override void Start ()
{
	base.Start ();
	
	myMobType = MobType.vampire;
	// Starting the dash clock here makes the first dash interval count from spawn.
	m_fLastDashCheckTime = Time.time;
	
	myNavMeshAgent.updateRotation = false;
	// With automatic traversal off, the agent halts on an off-mesh link and reports
	// isOnOffMeshLink. Update responds to that by starting JumpDown.
	myNavMeshAgent.autoTraverseOffMeshLink = false;

	// 몹이 회전할때 대기시간을 약간씩 다르게 한다.
	preciseTimeToTurnSight = Random.Range (2.1f,5.1f);
	
	// 태어나자마자 싸워야 하는 경우
	if(isInitiallyHostile == true ) {
		theTarget = one.oneShooterRoot.myTransform;
		
		// Setting lastSawTime opens the 10-second window in which a2OutToIn keeps chasing without
		// a fresh sighting.
		lastSawTime = Time.time;

		MobAITrans( MobAIState.a2OutToIn );
	} else {
		MobAITrans( MobAIState.a1MoveBack );
	}
}

protected override void SetParameter( int level ) {
	hitPointMax = 250.0f;
	
	damageMin = 80.0f;
	damageRandom = 10.0f;
	
	// Evasion rises by 0.01 per level: level 5 gives -0.1 + 0.05 = -0.05.
	evasionRate = -0.1f + level * 0.01f;
	
	range_limit = 7;		// 100%
	range_normal = 6;		// 50%
	range_attack = 1;		// 35%
	range_close = 0.4f;		// 15%
	
	helpRange = 4.0f;		// 0 when you does not support

	// Each mob draws its own dash interval between 5 and 10 s, replacing the field's default of 10
	// s.
	m_fAgoDashTime = Random.Range(5.0f, 10.0f);
	
	experiencePoint = 25 + level * 7;		// per each level it is increased by an amount shown...

	base.SetParameter (level);
}

void Update () {
	//------------------------------------------------------------
	//------------------------------------------------------------

	base.UpdateFront ();

	//------------------------------------------------------------
	if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none) {

		//------------------------------------------------------------
		if( currentMobAIState == MobAIState.a2InStay ) {
			// While engaged, a distorted mob sets the distortion deadline 2 s ahead and calls
			// StartDistortion before each melee check.
			if(isDistorted == true) {
				timeTo_Distortion = Time.time + 2.0f;		// continue in 2 seconds for a distorted attack
				StartDistortion(false, 0.6f);
			}
			Collider rayColTarget = CheckMelee();
			if( rayColTarget != null) {		// melee
				// A hit on the player's shooterRoot starts Melee only while the player is alive;
				// any other collider is struck without that check.
				if(rayColTarget.GetComponent<shooterRoot> ()) {
					if(one.oneShooterRoot.isDead == false) {
						StartCoroutine("Melee", rayColTarget);
					}
				} else {
					StartCoroutine("Melee", rayColTarget);
				}
			}
		}
		else
		{
			Collider rayColTarget = CheckMelee();
			if(rayColTarget != null) {
				// Outside the engaged state, only a rescue bot is attacked. The collider must lead
				// through its attached rigidbody to a ShootableObject whose myShotMaster carries
				// RescueBot; a null at any step skips the attack.
				if(rayColTarget.attachedRigidbody != null) {
					ShootableObject tempSO = rayColTarget.attachedRigidbody.GetComponent<ShootableObject>();
					if(tempSO != null) {
						if(tempSO.myShotMaster != null) {
							if(tempSO.myShotMaster.GetComponent<RescueBot>() != null) {
								// attack the rescue bot
								StartCoroutine("Melee", rayColTarget);
								
								//------------------------------------------------------
								if(isDistorted == true) {
									timeTo_Distortion = Time.time + 6.0f;
									StartDistortion(false, 0.6f);
								}
							}
						}
					}
				}
			}
		}

		//------------------------------------------------------------
		// jump down off-mesh links
		if( myNavMeshAgent.isOnOffMeshLink == true) {
			// JumpDown sets a solid action before its first yield. This block is therefore skipped
			// on later frames until the jump ends, and the coroutine is not started twice.
			StartCoroutine("JumpDown", myNavMeshAgent.currentOffMeshLinkData.endPos);
		}
		
		//------------------------------------------------------------
		timeTo_CheckMelee = Time.time + 0.2f;
	}

	if(currentSolidAction == SolidAction.none ) {
		//------------------------------------------------------------
		if( Time.time > timeTo_thinkMobAI ) {
			distanceToPlayer = Vector3.Distance( transform.position , one.oneShooterRoot.myTransform.position );
			// The think interval comes from DelayOfDistance. The distanceToPlayer computed here is
			// also read by the a1Alert branch.
			timeTo_thinkMobAI = Time.time + DelayOfDistance( distanceToPlayer );

			// Creatures close to the player and the transition between the on-off.
			StartOnOffSightRange();

			//AI
			MobAIUpdate();

			//------------------------------------------------------------		
			m_fCurrDashTime += Time.time - m_fLastDashCheckTime;
			m_fLastDashCheckTime = Time.time;

			if( !m_bDash ) {
				if( m_fCurrDashTime > m_fAgoDashTime  ) {
					m_fCurrDashTime = 0.0f;
					m_bDash = true;
					
					// The dash speed is based on the current agent speed, normally the 2.0 set by
					// MobAITrans, giving 3.0. Ending the dash leaves the agent at that speed until
					// a later transition sets 2.0 again.
					m_fDashSpeed = myNavMeshAgent.speed * 1.5f;
				}
			} else {
				if( m_fCurrDashTime > m_fDoDashTime ) {
					m_fCurrDashTime = 0.0f;
					m_bDash = false;
				}
			}
		}
	}

	//=======================================================
	base.UpdateBack ();
}
protected override void MobAIUpdate() {
	base.MobAIUpdate();
	CheckVictim();
	
	//------------------------------------------------------------
	switch( currentMobAIState ) {
	case MobAIState.a0Stay:
		// during a siege, go on alert at once
		if( FindObjectOfType<JHMobMng>() != null ) {
			MobAITrans(MobAIState.a1Alert);		// warning-> check for
			StartCoroutine("SendHelpTimer", helpRange);
		}
		
		else if( IsAlert() ) {		// If you know is an alert state
			MobAITrans( MobAIState.a1Alert );
		} else if( waypointNumber != -1 && Time.time > timeTo_stopRestLoaming ) { 
			//------------------------------------------------------------
			MobAITrans( MobAIState.a0Move );
		}

		SetDistortion();

		break;
		//------------------------------------------------------------
	case MobAIState.a0Move:
		//------------------------------------------------------------
		if( IsAlert() ) {
			MobAITrans( MobAIState.a1Alert );
		} else if( IsDestined() )  {
			// Reaching the destination plays the suspicion clip audioClips[3] in 50 of 100 draws.
			if (Random.Range (0, 100) < 50) {
				audio.PlayOneShot( audioClips[3] );			// suspicion voice
			}
			MobAITrans( MobAIState.a0Stay );
		} else if( Random.Range (0, 4) == 0 ) {
			//------------------------------------------------------------
			// rest for a while, then head back to the previous waypoint
			timeTo_stopRestLoaming = Time.time + 2.0f;
			
			//------------------------------------------------------------
			waypointNumber--;
			// This branch fires on one tick in four. Entering a0Move advances waypointNumber after
			// taking the waypoint's position, so stepping back here makes the next a0Move head for
			// the same waypoint. For example, heading for 2 leaves the index at 3, and this brings
			// it back to 2. An index of 0 wraps to the last one.
			if( waypointNumber == -1 ) {
				waypointNumber = myMobWaypointSet.waypoints.Length - 1;
			}
			
			//------------------------------------------------------------
			MobAITrans( MobAIState.a0Stay );
		}	
		
		// ThinkDistortion logic.
		ThinkDistortion(true);

	break;
		//------------------------------------------------------------
	case MobAIState.a1Stay:
		// a1Stay waits out the 4 s set on entry before returning to a0Stay, unless an alert comes
		// up first.
		if( IsAlert() ) {		// If you know is an alert state
			MobAITrans( MobAIState.a1Alert );
		} else if( Time.time > timeTo_timeOut ) {
			// is warning to the safe state.
			MobAITrans( MobAIState.a0Stay );
		}
		
		break;
		//------------------------------------------------------------
	case MobAIState.a1Move:
		//------------------------------------------------------------
		if( IsAlert() ) {
			MobAITrans( MobAIState.a1Alert );
		} else if( IsDestined() )  {
			if (Random.Range (0, 100) < 50) {
				audio.PlayOneShot( audioClips[3] );			// suspicion voice
			}
			MobAITrans( MobAIState.a1Stay );
		} else if( one.oneShooterRoot.isDead == true ) {
			//------------------------------------------------------------
			MobAITrans( MobAIState.a1MoveBack );
		}
		
		// ThinkDistortion logic.
		ThinkDistortion(true);

		break;
		//------------------------------------------------------------
	case MobAIState.a1MoveBack:
		//------------------------------------------------------------
		if( IsAlert() ) {
			MobAITrans( MobAIState.a1Alert );
		} else if( IsDestined() ) {
			MobAITrans( MobAIState.a0Stay );
		}
		
		break;
		//------------------------------------------------------------
	case MobAIState.a1Alert:
		//------------------------------------------------------------
		if( theTarget != null ) {
			CheckSight(theTarget, range_limit);
		} else {
			IsAlert();
		}

		//------------------------------------------------------------
		if( Time.time > timeTo_timeOut ) {
			//------------------------------------------------------------
			// the player is very close: target the player
			if( distanceToPlayer < range_close)  {		// 15%
				theTarget = one.oneShooterRoot.myTransform;
			}
			//------------------------------------------------------------
			// during a siege, always target the player
			if( FindObjectOfType<JHMobMng>() != null )  {
				theTarget = one.oneShooterRoot.myTransform;
			}
			
			// is warning to the check
			if( theTarget != null ) {
				StartCoroutine("SendHelpTimer", helpRange);
				MobAITrans( MobAIState.a2OutToIn );
				
			} else {
				// no target: go to the last known position
				MobAITrans( MobAIState.a1Move );
			}
		}
		
		break;
		//------------------------------------------------------------
	case MobAIState.a2InStay:
		//check		
		float mydis = CheckSight(theTarget, range_limit);
		// With range_attack at 1, a sight value of 0.8 keeps the mob in place, while 1.3 sends it
		// back to a2OutToIn.
		if(mydis == -2) {		// -2: the target is dead
			MobAITrans( MobAIState.a1MoveBack );
		} else if(mydis <= 0 || mydis >= range_attack) {		// not seen or out of attack range
			
			// If you Lost track of
			StartCoroutine("SendHelpTimer", helpRange);
			MobAITrans( MobAIState.a2OutToIn );		// chase the target again
			
		}

		break;
		//------------------------------------------------------------
	case MobAIState.a2OutToIn:
		CheckVictim();
		float mydistance2 = CheckSight(theTarget , range_limit);

		if(mydistance2 == -2) {		// -2: the target is dead
			//------------------------------------------------------------
			MobAITrans( MobAIState.a1MoveBack );
			//------------------------------------------------------------
		} else if(mydistance2 > 0 && mydistance2 < range_attack) {
			//	attack
			MobAITrans( MobAIState.a2InStay );
		} else if( Time.time < lastSawTime + 10 ) {
			// target seen recently: keep chasing
			MobAITrans( MobAIState.a2OutToIn );

		} else if( IsDestined() )  {

			// Past the 10 s window, the mob gives up only on reaching its destination. Until then
			// it stays in a2OutToIn and keeps its last path.
			MobAITrans( MobAIState.a1Stay );
		}

		// ThinkDistortion logic.
		ThinkDistortion(true);

		break;
	default:
		Debug.Log("error");
		break;
	}
	
}

	protected override void MobAITrans( MobAIState stState ) {
	CheckVictim();
	
	switch( stState ) {
	//------------------------------------------------------------
	case MobAIState.a0Stay:
		theTarget = null;
		myNavMeshAgent.Stop();
		if( isTurningFace ) {
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
			currentSetRotationState = SetRotationState.toAim;
			
		} else {
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
		}
		
		rotateSpeed = 1.0f;
		break;
		
		//------------------------------------------------------------
	case MobAIState.a0Move:{
		//------------------------------------------------------------
		// no patrol during a siege
		if( FindObjectOfType<JHMobMng>() == null ) {
			//------------------------------------------------------------
			timeTo_timeOut = Time.time + 100.0f;
			
			//------------------------------------------------------------
			// waypoint position
			moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
			
			// new point to change the waypoint
			waypointNumber++;
			// moveBackPosition takes the waypoint before the index advances, so a1MoveBack later
			// returns to the patrol point last headed for. The index wraps from Length back to 0.
			if( waypointNumber == myMobWaypointSet.waypoints.Length ) {
				waypointNumber = 0;
			}
			
			//------------------------------------------------------------
			theDestination = moveBackPosition;
			
			// Patrol walks without obstacle avoidance; entering a1Alert restores medium-quality
			// avoidance.
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination( theDestination );
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			
			rotateSpeed = 1.0f;
		}

		// When a JHMobMng is present, the state still becomes a0Move below, but the agent, aim and
		// timeout are left unchanged.
		break;
			
	}
		//------------------------------------------------------------
	case MobAIState.a1Stay:
		
		//------------------------------------------------------------
		timeTo_timeOut = Time.time + 4.0f;
		
		theTarget = null;
		myNavMeshAgent.Stop();
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
		currentSetRotationState = SetRotationState.none;
		
		rotateSpeed = 1.0f;
		break;
		
		//------------------------------------------------------------
	case MobAIState.a1Move:
		//------------------------------------------------------------
		timeTo_timeOut = Time.time + 20.0f;
		
		//------------------------------------------------------------
		myNavMeshAgent.speed = 2.0f;
		// a1Move walks to theDestination as last set, such as the target position stored by
		// a2OutToIn.
		myNavMeshAgent.SetDestination( theDestination );
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
		currentSetRotationState = SetRotationState.forward;
		
		rotateSpeed = 4.0f;
		
		break;
		
		//------------------------------------------------------------
	case MobAIState.a1MoveBack:
		//------------------------------------------------------------
		timeTo_timeOut = Time.time + 100.0f;
		
		//------------------------------------------------------------
		theDestination = moveBackPosition;
		
		// MoveBack heads for moveBackPosition, the last patrol waypoint taken in a0Move.
		myNavMeshAgent.speed = 2.0f;
		myNavMeshAgent.SetDestination( theDestination );
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
		currentSetRotationState = SetRotationState.forward;
		
		rotateSpeed = 4.0f;
		
		break;
		
		//------------------------------------------------------------
	case MobAIState.a1Alert:
		// This switch is read before currentMobAIState is overwritten at the end, so the timeout
		// reflects the state being left. Coming from the a2 states, the old timeout is kept and a
		// warning is logged.
		switch( currentMobAIState ) {
		case MobAIState.a0Stay:
			timeTo_timeOut = Time.time + 1.0f;
			break;
		case MobAIState.a0Move:
			timeTo_timeOut = Time.time + 1.0f;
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
			Debug.Log("warning");
			break;
		}
		
		// stop pathfinding
		myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		myNavMeshAgent.Stop();
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
		currentSetRotationState = SetRotationState.toAim;
		
		rotateSpeed = 4.0f;
		Warning();
		break;
		
		//------------------------------------------------------------
	case MobAIState.a2InStay:
		myNavMeshAgent.Stop();
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
		currentSetRotationState = SetRotationState.toAim;
		
		rotateSpeed = 4.0f;
		
		break;
		
		//------------------------------------------------------------
	case MobAIState.a2OutToIn:
		// In the scene named Frame005, the chase target is whichever of Object_SF_core and the
		// player is nearer. With the core 5 units away, a player at 3 units is chosen and a player
		// at 6 units is not.
		if( Application.loadedLevelName == "Frame005" ) {
			Transform Object_SF_core = GameObject.Find("Object_SF_core").transform;
			if( Object_SF_core != null ) {
				float minDis = 1000;
				Transform newTarget = null;
				float cDis = Vector3.Distance(Object_SF_core.position, transform.position );
				if( cDis < minDis ) {
					minDis = cDis;
					newTarget = Object_SF_core;
					
				}
				
				if( one.oneShooterRoot.DistanceToPlayer(transform.position) < minDis ) {
					theTarget = one.oneShooterRoot.myTransform;
				} else {
					theTarget = newTarget;
				}
			}
		}
		
		
		//------------------------------------------------------------
		CheckVictim();
		
		
		//------------------------------------------------------------
		timeTo_timeOut = Time.time + 20.0f;
		
		//------------------------------------------------------------
		theDestination = theTarget.position;
		
		// theTarget must be non-null at this point, because its position has just become the
		// destination.
		myNavMeshAgent.speed = 2.0f;
		myNavMeshAgent.SetDestination( theDestination );
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
		currentSetRotationState = SetRotationState.forward;
		
		rotateSpeed = 4.0f;
		
		break;
		
	default:
		Debug.Log("error");
		break;
	}
	
	// The state is stored only after the switch, which lets the a1Alert case read the state being
	// left. Zeroing the think timer makes Update think again on the next frame.
	currentMobAIState = stState;
	timeTo_thinkMobAI = 0.0f;
	
}

	protected override void MecanimMoveBT() {
		
		// has not been the animator component set
		if( myAnimator == null ) {
			return;
		}		
		// Because the animator is currently an off-state
		if( !myAnimator.enabled ) {
			return;
		}

		if( m_bDash ) {
			myNavMeshAgent.speed = m_fDashSpeed;
		}

		// The animator receives the raw agent speed, so a dash shows up as a higher speed value.
		float vecSpeed = myNavMeshAgent.velocity.magnitude;

		// parameters of the animation state
		myAnimator.SetFloat("speed", vecSpeed );
	}	

	//------------------------------------------------------------
	protected IEnumerator JumpDown( Vector3 position) {
		// block other actions while jumping
		currentSolidAction = SolidAction.melee;
		
		Debug.Log( "JumpDown");
		
		// stop the current navigation
		myNavMeshAgent.Stop();
		
		//------------------------------------------------------------
		// distorted movement
		timeTo_Distortion = Time.time + 2.0f;
		StartDistortion(false, 0.6f);
		
		//------------------------------------------------------------
		// horizontal direction to the end of the link
		Vector3 direction = position - transform.position;
		// Only the horizontal direction is kept; height is handled by the fall logic below.
		direction.y = 0.0f;
		direction.Normalize();
		
		//------------------------------------------------------------
		byte ground = 0;
		float fallSpeed = 0.0f;
		float speed = 1.0f;
		
		// The loop stops after 10 s of frames even if the mob never lands.
		float duration = 10.0f;
		
		//------------------------------------------------------------
		// jump animation
		myAnimator.SetInteger("codeNumber", 200);
		
		//------------------------------------------------------------
		for( float rt=0; rt < duration; rt += Time.deltaTime ) {
			// Horizontal speed is 1 unit per second until ground reappears below, then 2.
			transform.Translate( direction * speed * Time.deltaTime, Space.World );
			
			//------------------------------------------------------------
			// check for ground below
			RaycastHit hit;
			// Casts the ray and get the first game object hit
			if (Physics.Raycast(transform.position + Vector3.up*1.0f, Vector3.down, out hit, 3.5f, one.layerMasks[ 11 ].value) ) {
				// ground found again after leaving the edge
				if(ground == 1) {
					speed = 2.0f;
					ground++;
				}
				
				//------------------------------------------------------------
				// descend onto the ground
				if( ground == 2 ) {
					// Fall speed grows by 12 per second of frame time: after 0.5 s of descent it
					// is 6 units per second.
					fallSpeed += 12.0f * Time.deltaTime;
					
					// fall
					transform.Translate( Vector3.down * fallSpeed * Time.deltaTime );
					
					if( transform.position.y < 0) {
						// Anything below y = 0 is lifted back to 0.1; at y = -0.3 the lift is 0.3
						// + 0.1 = 0.4.
						transform.Translate( Vector3.up * ( transform.position.y * -1 + 0.1f ));
					}

					//------------------------------------------------------------
					// landed: leave the loop
					if(hit.distance < 1.2f) {	// 1.2f
						break;
					}
				}
				
			} else if( ground == 0 ) {
				//------------------------------------------------------------
				// the mob has just left the edge
				ground++;
				
				//------------------------------------------------------------
				// taken out of navigation
				myNavMeshAgent.enabled = false;
				
				// cannot be hit while jumping
				myShootableObject.gameObject.SetActive( false );
			} else {
				//------------------------------------------------------------
				// no ground under the mob: fall
				fallSpeed += 12.0f * Time.deltaTime;		// 9.8 faster
				
				transform.Translate( Vector3.down * fallSpeed * Time.deltaTime );
				
				if( transform.position.y < 0) {
					transform.Translate( Vector3.up * ( transform.position.y * -1 + 0.1f ));
				}
			}
			
			//------------------------------------------------------------
			yield return null;			// next frame
		}
		
		//------------------------------------------------------------
		//animation.
		yield return new WaitForSeconds(0.1f);
		// The 0.1 s wait also applies when the loop ended by running out of time.
		myAnimator.SetInteger("codeNumber", 201);
		
		//------------------------------------------------------------
		//the status to the original.
		myNavMeshAgent.enabled = true;
		// can be hit again
		myShootableObject.gameObject.SetActive( true );
		
		//------------------------------------------------------------
		currentSolidAction = SolidAction.none;
		
		//------------------------------------------------------------
		// resume the current state
		MobAITrans( currentMobAIState );
		
	}


}
