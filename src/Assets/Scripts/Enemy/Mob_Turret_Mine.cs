/*
 * Runs a stationary turret mob that looks for objects tagged ShootableObject and moves through
 * stay, alert and engaged AI states. Start fixes the mob type, hides the gun line and enters
 * a0Stay. SetParameter fills in the stats and copies the damage into the gun. Update calls
 * MobAIUpdate between the base UpdateFront and UpdateBack while no solid action runs. MobAIUpdate
 * polls GetTarget and, when the target changes, calls MobAITrans, which sets aiming, rotation and
 * timers before it records the new state.
 */
using UnityEngine;

public class Mob_Turret_Mine : Mob
{
	//=========================================================
	// Methods
	//=========================================================
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();

		myMobType = MobType.turret;
		myGun.DrawLine = false;

		// 몹이 회전할때 대기시간을 약간씩 다르게 한다.
		preciseTimeToTurnSight = Random.Range (2.1f,5.1f);

		MobAITrans( MobAIState.a0Stay );
	}

	/// <summary>
	/// Stats are set before base.SetParameter runs and the gun fields are copied after it, so the
	/// gun takes the damage values as they stand once the base call returns.
	/// </summary>
	protected override void SetParameter( int level ) {
		hitPointMax = 100.0f;
		
		damageMin = 200.0f;
		damageRandom = 10.0f;
		
		accuracyMin = 0.6f;
		accuracyMax = 0.8f;
		
		evasionRate = -0.5f + level * 0.0f;
		
		
		range_limit = 9;		// 100%
		range_normal = 7;		// 50%
		range_attack = 7.0f;
		range_close = -1;
		
		helpRange = 2.0f;
		
		experiencePoint = 50 + level * 10;

		bUseSendHelp = false;
		bDemon = false;

		base.SetParameter (level);
		
		myGun.damageMin = damageMin;
		myGun.damageRandom = damageRandom;
		// The gun's accuracy is pinned at 1.0, whatever accuracyMin and accuracyMax are set to
		// above.
		myGun.shootAccuracy = 1.0f;
		myGun.realShootAccuracy = 1.0f;
	}

	// Update is called once per frame
	void Update () {
		//------------------------------------------------------------
		//------------------------------------------------------------
		base.UpdateFront ();

		//------------------------------------------------------------
		if (currentSolidAction == SolidAction.none) {

			//------------------------------------------------------------
			if( Time.time > timeTo_thinkMobAI )
			{
				// MobAITrans zeroes timeTo_thinkMobAI and so cuts this one-second interval short:
				// the frame after any transition enters this block again.
				timeTo_thinkMobAI = Time.time + 1.0f;
				
				MobAIUpdate();
			}

			MobAIUpdate();		// AI
		}
		
		
		
		//=======================================================
		base.UpdateBack ();
	}

	protected override void MobAIUpdate() {
		base.MobAIUpdate();

		myGun.DrawLine = false;

		// 상태 동작
		switch( currentMobAIState ) {
		case MobAIState.a0Stay:
			GetTarget();
			if( theTarget != null ) {
				MobAITrans( MobAIState.a1Alert );
			}
			break;

			//------------------------------------------------------------
		case MobAIState.a1Stay:
			GetTarget();
			if( theTarget != null ) {
				MobAITrans( MobAIState.a1Alert );
			} else if( Time.time > timeTo_timeOut ) {
				MobAITrans( MobAIState.a0Stay );
			}
			break;

			//------------------------------------------------------------
		case MobAIState.a1Alert:
			// Alert waits for the timeout set in MobAITrans (0.4 s when coming from a0Stay or
			// a1Stay). It then engages if a target is still found, or drops to a1Stay if not.
			GetTarget();

			if( Time.time > timeTo_timeOut ) {
				// warning-> check for
				// target found
				GetTarget();
				
				if( theTarget != null ) {
					MobAITrans( MobAIState.a2InStay );
					
				} else {
					// no target found, go back to waiting
					MobAITrans( MobAIState.a1Stay );
				}
			}
			break;

			//------------------------------------------------------------
		case MobAIState.a2InStay:
			GetTarget();
			// Each tick in this state moves the gun's timeTo_stopBlindShooting to 0.1 s past now,
			// so that deadline keeps sliding forward only while the turret stays engaged.
			myGun.timeTo_stopBlindShooting = Time.time + 0.1f;
			
			if( theTarget == null ) {
				// Losing the target plays audioClips[2], so the clip array needs at least three
				// entries.
				audio.PlayOneShot( audioClips[2] );
				theTarget = null;
				MobAITrans( MobAIState.a1Stay );
			}
			break;
		default:
			Debug.Log("error");
			
			break;
		}
	}

	// used to transition to a different state.
	protected override void MobAITrans( MobAIState stState ) {
		// AI 상태 전이
		switch( stState ) {
		case MobAIState.a0Stay:
			theTarget = null;
			myUIFollowTarget.gameObject.SetActive( false);
			if( isTurningFace ) {
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				currentSetRotationState = SetRotationState.toAim;
				
			} else {
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForwardSlow;
				currentSetRotationState = SetRotationState.toAim;
			}
			
			rotateSpeed = 1.0f;
			break;
			
		case MobAIState.a1Stay:
			// With no target found, a1Stay falls back to a0Stay once this one-second timeout has
			// passed.
			timeTo_timeOut = Time.time + 1f;
			
			theTarget = null;
			myUIFollowTarget.gameObject.SetActive( false);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			
			rotateSpeed = 1.0f;
			break;
			
		case MobAIState.a1Alert:
			// This switch reads currentMobAIState before it is overwritten at the end, so the
			// timeout depends on the state being left. From any other state the old timeout stays
			// in place and a warning is logged.
			switch( currentMobAIState ) {
			case MobAIState.a0Stay:
				timeTo_timeOut = Time.time + 0.4f;
				break;
			case MobAIState.a1Stay:
				timeTo_timeOut = Time.time + 0.4f;
				break;
			default:
				Debug.Log("warning");
				break;
			}

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			
			rotateSpeed = 1.0f;
			Warning();
			break;
			
		case MobAIState.a2InStay:
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			
			rotateSpeed = 1.0f;
			
			break;
		default:
			Debug.Log("error");
			break;
		}
		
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
		
		// The agent velocity is flattened and turned into the mob's local space, then each axis is
		// scaled by 0.6 of the flat speed. A forward velocity of 2 gives vectorZ = 2 × 1.2 = 2.4,
		// so the value grows with the square of the speed.
		Vector3 navVelocity = myNavMeshAgent.velocity;
		navVelocity.y = 0;
		Vector3 velocity = transform.InverseTransformDirection(navVelocity);
		
		float vecSpeed = navVelocity.magnitude * 0.6f;

		// parameters of the animation state
		myAnimator.SetFloat("vectorX", velocity.x * vecSpeed );
		myAnimator.SetFloat("vectorZ", velocity.z * vecSpeed );

	}	

	//------------------------------------------------------------
	private void GetTarget() {
		// Only objects strictly nearer than 11 units and farther than 0.5 count. The nearest one
		// that qualifies wins, because minDistance shrinks with each accepted candidate.
		float minDistance = 11.0f;

		int optTargetArrayIndex = -1;

		//------------------------------------------------------------
		GameObject[] targets = GameObject.FindGameObjectsWithTag("ShootableObject");
		
		//------------------------------------------------------------
		if( targets.Length > 0 ) {
			//------------------------------------------------------------
			for( int i = 0; i < targets.Length; ++i ) {
				// the selected object targets
				Transform tr = targets[ i ].transform;
				
				// distance between the mob and the target
				float dist = Vector3.Distance( transform.position, tr.position );

				float checkdist = dist;
				
				// viewport position
				Vector3 viewport = Camera.main.WorldToViewportPoint( tr.position );
				
				// nearer than the best so far, but not closer than 0.5
				if( dist < minDistance && dist > 0.5f ) {
					// low, active and not blocked targets only
					if( tr.position.y < 2.0f && tr.GetComponent<ShootableObject>().gameObject.activeSelf == true
						&& one.oneShooterRoot.IsBlocked( tr.GetComponent<ShootableObject>() ) == false ) {
						optTargetArrayIndex = i;
						minDistance = dist;
					}
				}
			}
			//------------------------------------------------------------
			if( optTargetArrayIndex >= 0 ) {
				theTarget = targets[ optTargetArrayIndex ].transform;
				theDestination = theTarget.position;
			} else {
				theTarget = null;
			}
		}
		
	}

	
}
