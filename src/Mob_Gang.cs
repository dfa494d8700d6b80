/*
 * Drives a soldier-type mob through a patrol, alert and combat state machine. Update runs a melee
 * check every 0.2 s and a distance-throttled AI step, placed between the base front and back
 * update hooks. MobAIUpdate reads the current state, timers and sight results to pick the next
 * state. MobAITrans applies that state's navigation, aim, rotation and timeout settings, then
 * records the state. The Melee coroutine sets currentSolidAction, which pauses both melee checks
 * and AI thinking until the swing ends. Shared fields such as timeTo_timeOut, theTarget,
 * waypointNumber and moveBackPosition carry decisions from one step to the next.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Gang : Mob
{
	/// <summary>
	/// Earliest Time.time at which the next footstep sound may play. MecanimMoveBT pushes it 0.3 s
	/// ahead after each step.
	/// </summary>
	float footstepDelay = 0f;

	public Mob_Gang(){
	}

	/// <summary>
	/// An initially hostile mob targets the player and sets lastSawTime to now. This gives
	/// a2OutToIn its 10 s pursuit window from the start, because MobAITrans(a2OutToIn) reads
	/// theTarget.position.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		myMobType = MobType.soldier;

		myHeadLookControllerIsAlwaysOn = false;

		myNavMeshAgent.updateRotation = false;

		preciseTimeToTurnSight = Random.Range( 2.1f , 5.1f );

		StartCoroutine( RepeatSetUILabel() );

		if( isInitiallyHostile ){
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			MobAITrans( MobAIState.a2OutToIn );
		}
		else {
			MobAITrans( MobAIState.a0Stay );
		}
	}

	/// <summary>
	/// Hit points by level: level 5 gives 100, level 20 gives 260, level 39 gives 412 and level 40
	/// gives 422. Accuracy grows by 0.002 per level and is capped. At level 150, min is 0.3 and max
	/// is 0.7 (the 0.8 result is clamped). Evasion is -0.3 at level 0 and reaches 0 at level 60.
	/// </summary>
	protected override void SetParameter( int level ){
		if( level < 10 ){
			hitPointMax = 100;
		}
		else if( level < 40 ){
			hitPointMax = 100 + level*8;
		}
		else {
			hitPointMax = 420 + (level-39)*2;
		}

		damageMin = 80; damageRandom = 10;

		accuracyMin = 0.0f + 0.002f*level; accuracyMax = 0.5f + 0.002f*level;
		if( (float)accuracyMin > 0.5f ) accuracyMin = 0.5f;
		if( (float)accuracyMax > 0.7f ) accuracyMax = 0.7f;

		evasionRate = -0.3f + 0.005f*level;

		range_limit = 7f; range_normal = 6f; range_attack = 5f; range_close = 2f;

		helpRange = 1f;

		fCheckMeleeRange = 0.8f;

		experiencePoint = 10 + level*6;

		bUseKarma = true;
		bDemon = false;

		timeTo_CheckMelee = 0f;

		base.SetParameter( level );
	}
	
	void Update(){
		base.UpdateFront();

		// The melee check is off while another solid action runs. The 0.2 s timer is rearmed in
		// every state, not only in a2OutToIn.
		if( Time.time > timeTo_CheckMelee
			&& currentSolidAction == SolidAction.none
		){
			if( currentMobAIState == MobAIState.a2OutToIn ){
				Collider hittingCollider = CheckMelee();
				// A melee starts only when the collider's rigidbody carries a barrel component,
				// even though Melee itself also handles fences and artifacts.
				if( hittingCollider != null
					&& hittingCollider.attachedRigidbody != null
					&& hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>() != null
				){
					StartCoroutine( "Melee" , hittingCollider );
				}
			}
			timeTo_CheckMelee = Time.time + 0.2f;
		}

		// AI thinking is throttled by distance to the player. MobAITrans sets timeTo_thinkMobAI to
		// 0, so the frame after any transition thinks again at once.
		if( currentSolidAction == SolidAction.none
			&& Time.time > timeTo_thinkMobAI
		)
		{
			distanceToPlayer = Vector3.Distance( transform.position , one.oneShooterRoot.myTransform.position );				
			timeTo_thinkMobAI = Time.time + DelayOfDistance( distanceToPlayer );

			StartOnOffSightRange();
			Presence();
			MobAIUpdate();
		}
		
		base.UpdateBack();
	}

	/// <summary>
	/// Returns at once if a solid action is already running. This keeps a second started coroutine
	/// from overlapping the first.
	/// </summary>
	protected override IEnumerator Melee( Collider hittingCollider ){
		if( currentSolidAction != SolidAction.none ){
			yield break;
		}
		currentSolidAction = SolidAction.melee;

		myNavMeshAgent.Stop();
		
		if( myAnimator != null ){
			myAnimator.SetInteger( "codeNumber" , 1001 );
		}
		
		float delay = 0.7f;
		// The 0.7 s wind-up runs before the target is examined, so a collider destroyed meanwhile
		// is skipped by the null check.
		yield return new WaitForSeconds( delay );

		delay = 0.3f;
		if( hittingCollider != null 
		  && hittingCollider.GetComponent<shooterRoot>() == null
		  && hittingCollider.attachedRigidbody != null
		)
		{
			MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
			if( thisBarrel != null ){
				// The added forward term makes the barrel push forward*4 + up*1.5.
				Vector3 pushingVector = transform.forward*2f + Vector3.up*1.5f;
				pushingVector += transform.forward*2f;
				thisBarrel.MeleeHitMe( pushingVector );
				// Any hit lengthens the recovery from 0.3 s to 0.6 s. A collider carrying several
				// of these components is hit once per component.
				delay = 0.6f;
			}

			MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
			if( thisFence != null ) {
				Vector3 pushingVector = transform.forward*1f + Vector3.up*1f;
				thisFence.MeleeHitMe( pushingVector );
				delay = 0.6f;
			}

			Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
			if( artifact != null ) {
				artifact.MeleeHitMe();
				delay = 0.6f;
			}
		}
		
		yield return new WaitForSeconds( delay );

		if( myAnimator != null ){
			myAnimator.SetInteger( "codeNumber" , 201 );
		}
		// Re-entering the current state reapplies its navigation settings after the agent was
		// stopped for the swing. The solid action is cleared only afterwards, so AI thinking stays
		// blocked for the whole swing.
		MobAITrans( currentMobAIState );
		
		currentSolidAction = SolidAction.none;
	}

	protected override void MobAIUpdate(){
		base.MobAIUpdate();
		
		switch( currentMobAIState ){
		case MobAIState.a0Stay:
			if(  IsAlert() ) {
				MobAITrans( MobAIState.a1Alert );
			}
			else if( waypointNumber != -1
			 && Time.time > timeTo_stopRestLoaming
			)
			{
				MobAITrans( MobAIState.a0Move);
			}
			break;
		case MobAIState.a0Move:
			if(  IsAlert() ) {
				MobAITrans( MobAIState.a1Alert );
			}
			else if( IsDestined() ){
				MobAITrans( MobAIState.a0Stay);
			}
			else if( UnityEngine.Random.Range( 0 , 10 ) == 0 ){
				timeTo_stopRestLoaming = Time.time + 4f;
				
				waypointNumber--;
				if( waypointNumber == -1 ){
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				}
				MobAITrans( MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Stay:
			if(  IsAlert() ) {
				MobAITrans( MobAIState.a1Alert );
			}
			else if( Time.time > timeTo_timeOut ){
				MobAITrans (MobAIState.a1MoveBack );
			}
			break;
		case MobAIState.a1Move:
			if(  IsAlert() ) {
				MobAITrans( MobAIState.a1Alert );
			}
			else if( IsDestined() ){
				MobAITrans( MobAIState.a1Stay);
			}
			else if( one.oneShooterRoot.isDead ){
				MobAITrans( MobAIState.a1MoveBack);
			}
			break;
		case MobAIState.a1MoveBack:
			if(  IsAlert() ) {
				MobAITrans( MobAIState.a1Alert );
			}
			else if( IsDestined() ){
				MobAITrans( MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Alert:
			if( theTarget != null ){
				CheckSight( theTarget , range_limit );
			}
			else {
				IsAlert();
			}

			if( Time.time > timeTo_timeOut ) {
				// When the alert timeout ends, a player within range_close (2) becomes the target
				// even if not seen.
				if( distanceToPlayer < range_close ){
					theTarget = one.oneShooterRoot.myTransform;
				}

				if( theTarget != null ){
					SendHelp(helpRange);
					MobAITrans( MobAIState.a2OutToIn);
				}
				else {
					// With no target, the mob plays clip 0 and investigates theDestination as it
					// stands.
					audio.PlayOneShot( audioClips[0] );
					MobAITrans( MobAIState.a1Move);
				}
			}
			break;
		case MobAIState.a2InStay:
			float distToTarget2 = Vector3.Distance( transform.position , theTarget.position );
			// Inside range_close the player is marked as watched and not hidden, and the mob steps
			// away in direction 0.
			if( distToTarget2 < range_close ){
				if( theTarget == one.oneShooterRoot.myTransform ){
					one.oneShooterRoot.timeOf_lastWatched = Time.time;
					one.oneShooterRoot.isWellHidden = false;
				}

				moveDirection = SetMoveDirection(0);
				MobAITrans( MobAIState.a2InMove);
			}
			else {
				float distanceFromTheTarget = CheckSight( theTarget , range_limit );
				// CheckSight returning -2 sends the mob back. Any other result outside (0,
				// range_attack) resumes the chase.
				if( distanceFromTheTarget == -2f ){
					MobAITrans( MobAIState.a1MoveBack);
				}
				else if ( distanceFromTheTarget > 0f 
				         && distanceFromTheTarget < range_attack
				         )
				{
					// The midpoint of range_close 2 and range_attack 5 is 3.5. Inside it, rnd 0
					// sidesteps in direction -1 and rnd 10 in direction 1, each with a 1 in 20
					// chance per think.
					if( distanceFromTheTarget < Mathf.Lerp( range_close , range_attack , 0.5f ) ){
						int rnd = Random.Range( 0 , 20 );
						if( rnd == 0 ){
							moveDirection = SetMoveDirection(-1);
							MobAITrans( MobAIState.a2InMove);
						}
						else if( rnd == 10 ){
							moveDirection = SetMoveDirection(1);
							MobAITrans( MobAIState.a2InMove);
						}
					}
				}
				else {
					MobAITrans( MobAIState.a2OutToIn);
				}
			}
			break;
		case MobAIState.a2InMove:
			if( Time.time > timeTo_timeOut ){
				MobAITrans ( MobAIState.a2InStay );
			}
			break;
		case MobAIState.a2InToOut:
			if( Time.time > timeTo_timeOut ){
				MobAITrans ( MobAIState.a2OutStay );
			}
			break;
		case MobAIState.a2OutStay:
			float distanceFromTheTarget2 = CheckSight( theTarget , range_limit );
			if( distanceFromTheTarget2 > 0f && distanceFromTheTarget2 < range_close ){
				moveDirection = SetMoveDirection(0);
				MobAITrans( MobAIState.a2InToOut);
			}
			else if( distanceFromTheTarget2 < 0f ){
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			}
			else {
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
				// adding accuracy
				myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			}
			break;
		case MobAIState.a2OutToIn:
			float distanceFromTheTarget3 = CheckSight(theTarget , range_limit );
			if( distanceFromTheTarget3 == -2f ){
				MobAITrans( MobAIState.a1MoveBack);
			}
			else if ( distanceFromTheTarget3 > 0f 
			         && distanceFromTheTarget3 < range_attack
			         )
			{
				MobAITrans( MobAIState.a2InStay );
			}
			else {
				// For 10 s after the last sighting, re-entering a2OutToIn refreshes the
				// destination to the target's current position. After that the mob waits until it
				// arrives, then switches to a1Stay.
				if(  Time.time < lastSawTime + 10f ){
					MobAITrans( MobAIState.a2OutToIn );
				}
				else {
					if( IsDestined() ){
						MobAITrans( MobAIState.a1Stay );
					}
				}
			}
			break;
		default:
			Debug.Log( "error" );
			break;
		}
	}

	protected override void MobAITrans( MobAIState stState ){
		switch( stState ){
		case MobAIState.a0Stay:
			
			theTarget = null;
			myUIFollowTarget.gameObject.SetActive( false );

			myNavMeshAgent.Stop();

			if( isTurningFace ){
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				currentSetRotationState = SetRotationState.toAim;
			}
			else {
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.none;
			}
			myHeadLookController.enabled = false;

			rotateSpeed = 1f;
			
			break;
		case MobAIState.a0Move:
			
			timeTo_timeOut = Time.time + 100f;

			// moveBackPosition records the waypoint being walked to, so a1MoveBack later returns
			// the mob to its patrol route. The index wraps to 0 at Length.
			moveBackPosition = myMobWaypointSet.WaypointPosition( waypointNumber );
			waypointNumber++;
			if( waypointNumber == myMobWaypointSet.waypoints.Length ){
				waypointNumber = 0;
			}

			theDestination = moveBackPosition;
			
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 1f;
			myNavMeshAgent.SetDestination( theDestination );

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			myHeadLookController.enabled = false;

			rotateSpeed = 1f;
			break;
		case MobAIState.a1Stay:
			
			timeTo_timeOut = Time.time + 10f;
			
			theTarget = null;
			myUIFollowTarget.gameObject.SetActive( false );
			
			myNavMeshAgent.Stop();
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			currentSetRotationState = SetRotationState.toAim;
			myHeadLookController.enabled = true;
			
			rotateSpeed = 4f;

			SendHalt();
			break;
		case MobAIState.a1Move:
			
			timeTo_timeOut = Time.time + 20f;
			
			myNavMeshAgent.speed = 2f;
			myNavMeshAgent.SetDestination( theDestination );
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
			currentSetRotationState = SetRotationState.forward;
			myHeadLookController.enabled = false;
			
			rotateSpeed = 4f;
			break;
		case MobAIState.a1MoveBack:
			
			timeTo_timeOut = Time.time + 100f;
			theDestination = moveBackPosition;
			
			myNavMeshAgent.speed = 1.6f;
			myNavMeshAgent.SetDestination( theDestination );
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchBackward;
			currentSetRotationState = SetRotationState.backward;
			myHeadLookController.enabled = true;
			
			rotateSpeed = 4f;
			break;
		// The timeout depends on the state being left, because currentMobAIState is overwritten
		// only at the end of this method. Calm states get 1 s and alerted states get 0.4 s.
		case MobAIState.a1Alert: 
			switch( currentMobAIState ){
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
			default:
				Debug.Log( "warning" );
				break;
			}

			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			myNavMeshAgent.Stop(); 

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			myHeadLookController.enabled = true;
			rotateSpeed = 4f;

			Warning();
			break;
		case MobAIState.a2InStay:
			
			moveDirection = Vector3.zero;
			
			myNavMeshAgent.Stop();
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			
			// adding accuracy
			myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			
			currentSetRotationState = SetRotationState.toAim;
			myHeadLookController.enabled = true;
			rotateSpeed = 4f;
			break;
		case MobAIState.a2InMove:
			
			timeTo_timeOut = Time.time + 2f;
			
			myNavMeshAgent.speed = 1.2f;
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			currentSetRotationState = SetRotationState.toAim;
			myHeadLookController.enabled = true;
			rotateSpeed = 4f;
			break;
		case MobAIState.a2InToOut:
			timeTo_timeOut = Time.time + 5f;
			myNavMeshAgent.speed = 3.1f;
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4f;
			break;
		case MobAIState.a2OutStay:
			
			moveDirection = Vector3.zero;
			
			myNavMeshAgent.Stop();
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4f;
			break;
		// theTarget must be non-null here, because its position becomes the destination.
		case MobAIState.a2OutToIn:
			
			timeTo_timeOut = Time.time + 20f;
			
			theDestination = theTarget.position;
			
			myNavMeshAgent.speed = 2.4f;
			myNavMeshAgent.SetDestination( theDestination );
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			myHeadLookController.enabled = true;
			rotateSpeed = 4f;
			break;
		default:
			Debug.Log( "error" );
			break;
		}
		
		// Updated after the switch so that cases, such as a1Alert, can still read the previous
		// state.
		currentMobAIState = stState;
		
		timeTo_thinkMobAI = 0f;
	}

	protected override void MecanimMoveBT(){
		MecanimMoveBT_XY();
		
		Vector3 thisVelocity = myNavMeshAgent.velocity;
		thisVelocity.y = 0f;


		// A footstep plays at most every 0.3 s when horizontal agent speed is at least 1. The
		// audio source must either hold the footstep clip or be idle. Vertical velocity is zeroed
		// so slopes do not count.
		if( Time.time > footstepDelay ){
			if( audio.clip == audioClips[2]
				|| audio.isPlaying == false
			)
			{
				if( thisVelocity.magnitude >= 1f ){
					audio.PlayOneShot( audioClips[2] , 1f );
					footstepDelay = Time.time + 0.3f;
				}
			}
		}

	}

	/// <summary>
	/// Ends immediately for a mob without a gun. Otherwise it refreshes the label every 0.1 s, but
	/// only while the UI follower object is active.
	/// </summary>
	protected override IEnumerator RepeatSetUILabel( string pString = null ){
		if( myGun == null ) {
			yield break;
		}

		string weaponString;
		if( pString == null ){
			weaponString = "[777777]Pistol[-]\n[acr:";
		}
		else {
			weaponString = pString;
		}

		while( true ){
			if( myUIFollowTarget.gameObject.activeSelf ){
				// Accuracy is shown as a percent truncated to one decimal. For example, 0.12345
				// becomes 123.45, is floored to 123 and divided down to 12.3, giving "12.3%]".
				float currentShootAccuracy = (float)(myGun.realShootAccuracy) * 1000f;
				currentShootAccuracy = Mathf.Floor( currentShootAccuracy );
				currentShootAccuracy /= 10f;
				
				myUILabel.text = weaponString + currentShootAccuracy.ToString() + "%]";
				myUILabel.color = myGun.myLineRenderer_startColor;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
