/*
 * Runs a fire-type mob as a timer-driven state machine. Update paces AI thinking by distance to
 * the player, starts JumpDown when the agent stands on an off-mesh link, and below 0.8 units runs
 * a close-range burst on itself and the player. MobAIUpdate chooses the next state, using IsAlert
 * to set a destination. MobAITrans applies that state's agent speed, aim and rotation settings,
 * then stores it. The Hit, HitDie and JumpDown coroutines take control through currentSolidAction,
 * which pauses thinking while it is not none; Hit and JumpDown return control by calling
 * MobAITrans on the current state.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

// < Mob_Fire > =======================================
public class Mob_Fire : Mob
{
	/// <summary>
	/// Used only in a0Move: once the counter passes the threshold, it is reset and a new threshold
	/// between 2 and 5 s is drawn.
	/// </summary>
	private float m_fCurrChangeTime;
	private float m_fAgoChangeTime = 3.0f;
	/// <summary>
	/// Grows once per MobAIUpdate call, by that frame's deltaTime rather than the wall time between
	/// thinks; only SetParameter and the a0Move help branch reset it.
	/// </summary>
	private float m_fHelpWaitTime;
	/// <summary>
	/// Target speed that MobAITrans sets and MobAIUpdate eases the agent speed toward.
	/// </summary>
	private float m_fSmoothSpeed;						// NavMesh Speed Smooth Take
	public GameObject m_pPointLight;

	public Mob_Fire()
	{
	}


	// ------------------------------------------------

	protected override void Start()
	{
		base.Start();
		myMobType = MobType.fire;
		// The agent neither crosses links nor turns the mob by itself, so Update can detect
		// isOnOffMeshLink and run JumpDown, and facing is left to rotateSpeed and
		// currentSetRotationState.
		myNavMeshAgent.autoTraverseOffMeshLink = false;			// ~0929
		myNavMeshAgent.updateRotation = false;					// ~0929
		preciseTimeToTurnSight = Random.Range( 2.1f, 5.1f);

		if (isInitiallyHostile)
		{
			theTarget = one.oneShooterRoot.myTransform;
			// Starting lastSawTime now opens the 10-second window in a2OutToIn that keeps the
			// chase going.
			lastSawTime = Time.time;
			MobAITrans(MobAIState.a2OutToIn);
		}
		else
		MobAITrans(MobAIState.a1MoveBack);
	}


	// ------------------------------------------------

	protected override void SetParameter(int level)
	{
		hitPointMax		= 50f;
		damageMin		= 30f;								// ~0918
		damageRandom	= 0f;								// ~0918
		// Example: level 10 gives 0.5 + 0.1 = 0.6.
		evasionRate		= 0.5f + 0.01f * level;				// ~0919
		range_limit		= 7f;
		range_normal	= 6f;
		range_attack	= 0f;
		range_close		= 0f;
		helpRange		= 8.0f;	
		fCheckMeleeRange	=  1f;
		experiencePoint		=  10 + level;
		m_fHelpWaitTime		= 0.0f;
		m_fCurrChangeTime	= 0.0f;
		m_fAgoChangeTime	= Random.Range( 2.0f, 5.0f);
		base.SetParameter( level);
	}


	// ------------------------------------------------

	void Update()
	{
		// is there an assassination attack? (super general purpose)
		base.UpdateFront();

		// Mob's act of melee attack (Enemycode: 12, Version: 0918)
		if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
		{
			// ~0929
			if( currentMobAIState == MobAIState.a2InStay ){
			}

			// === For Jump =============
			if( myNavMeshAgent.isOnOffMeshLink ){
				StartCoroutine( "JumpDown", myNavMeshAgent.currentOffMeshLinkData.endPos);
			}

			// Runs the link check at most five times a second.
			timeTo_CheckMelee = Time.time + 0.2f;
		}

		// State change(thinkMobAI)
		if (currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI)
		{
			distanceToPlayer	= Vector3.Distance( this.transform.position, one.oneShooterRoot.myTransform.position);
			// MobAITrans zeroes timeTo_thinkMobAI, so after any transition the next frame thinks
			// again whatever this delay was.
			timeTo_thinkMobAI	= Time.time + DelayOfDistance(distanceToPlayer);

			// The mob calls its own StartHit with hitPointMax, and the player's StartHit gets 50 +
			// 5 per level (70 at level 4), followed by a 4-second paralyze. The return skips
			// MobAIUpdate and UpdateBack for this frame.
			if( distanceToPlayer < 0.8f){
				SendHelp(10f);
				StartHit( hitPointMax, AttackType.melee, Vector3.one);
				one.oneShooterRoot.StartHit( transform.position, 1, 0f, 50f + (int)m_nLevel * 5.0f);
				one.oneShooterRoot.StartDebuffParalyze( 4.0f);
				return;
			}

			MobAIUpdate();
		}

		// is there an assassination attack? (super general purpose)
		base.UpdateBack();
	}


	// ------------------------------------------------

	protected override bool IsAlert() // 0616
	{
		// Range 7 (range_limit) applies once alerted, and range 6 (range_normal) while idle in
		// a0Stay or a0Move.
		float compareRange = range_limit;
		if (currentMobAIState == MobAIState.a0Stay || currentMobAIState == MobAIState.a0Move) {
			compareRange = range_normal;
		}

		theTarget = FindTarget(compareRange);

		// is player crawl zombie? if yes, player is always the target until player down
		if (isCrawlZombie) {
			theTarget = one.oneShooterRoot.myTransform;
		}
		
		// The result depends on noise, not on FindTarget: a player inside noiseRange but beyond
		// 7.5 units still gives false. A helpingPosition of Vector3.zero means no pending help
		// request.
		if( distanceToPlayer < one.oneShooterRoot.noiseRange){
			if( distanceToPlayer > 7.5f)
			return false;

			theDestination = one.oneShooterRoot.myTransform.position;
			return true;
		}
		else if( helpingPosition != Vector3.zero)
		{
			theDestination = helpingPosition;
			return true;
		}
		return false;
	}


	// ------------------------------------------------

	protected override void MobAIUpdate()
	{
	// STEP > 1
		base.MobAIUpdate();		// View Angle Smooth
		// With t = 0.2, SmoothStep covers 10.4% of the gap per think. Example: speed 0.3 toward
		// 6.0 becomes 0.3 + 5.7 × 0.104 ≈ 0.89.
		myNavMeshAgent.speed	= Mathf.SmoothStep(myNavMeshAgent.speed, m_fSmoothSpeed, 0.2f);

		m_fHelpWaitTime += Time.deltaTime;
		switch (currentMobAIState)
		{
			case MobAIState.a0Stay:
				// Any JHMobMng in the scene alerts the mob at once, without the noise test;
				// FindObjectOfType searches the scene on every call.
				if((FindObjectOfType(typeof(JHMobMng)) as JHMobMng) != null)
				{
					MobAITrans( MobAIState.a1Alert);						// Zombies automatically run
				}

				else if (IsAlert())
				{
					MobAITrans(MobAIState.a1Alert);
					StartCoroutine("SendHelpTimer", helpRange);
				}
				else if (Time.time > timeTo_stopRestLoaming)
				{
					MobAITrans(MobAIState.a0Move);
				}
				break;

			case MobAIState.a0Move:
				// Like m_fHelpWaitTime, this grows by one frame's deltaTime per think.
				m_fCurrChangeTime	+= Time.deltaTime;
				if(m_fCurrChangeTime > m_fAgoChangeTime)
				{
					m_fCurrChangeTime	= 0;
					m_fAgoChangeTime	= Random.Range( 2.0f, 5.0f);
				}

				if (IsAlert())
				{	// when player in detect range, send help
					MobAITrans(MobAIState.a1Alert);
					StartCoroutine("SendHelpTimer", helpRange);
				}
				else if ( m_fHelpWaitTime > 3.0f && IsAlert() ){
					m_fHelpWaitTime = 0.0f;
					MobAITrans(MobAIState.a1Alert);
					StartCoroutine("SendHelpTimer", helpRange);
				}
				else if (IsDestined())
				{
					MobAITrans(MobAIState.a0Stay);
				}
				else if (Random.Range(0, 4) == 0)
				{
					// Lets a0Stay switch back to a0Move after 0.3 s.
					timeTo_stopRestLoaming = Time.time + 0.3f;

					// MobAITrans advances the index when it enters a0Move, so stepping it back
					// makes the next a0Move return to the same waypoint. An index of 0 wraps to
					// the last waypoint.
					waypointNumber--;
					if (waypointNumber == -1 && myMobWaypointSet != null)
						waypointNumber = myMobWaypointSet.waypoints.Length - 1;

					MobAITrans(MobAIState.a0Stay);
				}
				break;

			// a1Stay returns to a0Stay 4 s after entry, the time MobAITrans stores in
			// timeTo_timeOut.
			case MobAIState.a1Stay:
				if (IsAlert())
				{
					MobAITrans(MobAIState.a1Alert);
				}
				else if (Time.time > timeTo_timeOut)
				{
					MobAITrans(MobAIState.a0Stay);
				}
				break;

			case MobAIState.a1Move:
				if (IsAlert())
				{
					MobAITrans(MobAIState.a1Alert);
				}
				else if (IsDestined())
				{
					MobAITrans(MobAIState.a1Stay);
				}
				else if (one.oneShooterRoot.isDead)
				{
					MobAITrans(MobAIState.a1MoveBack);
				}
				break;

			case MobAIState.a1MoveBack:
				 // Zombies automatically run
				if( (FindObjectOfType(typeof(JHMobMng)) as JHMobMng) != null)
				{
					MobAITrans(MobAIState.a1Alert);
					StartCoroutine("SendHelpTimer", helpRange);
				}

				else if (IsAlert())
				{
					MobAITrans(MobAIState.a1Alert);
					Debug.Log("Help");
					StartCoroutine("SendHelpTimer", helpRange);
				}
				else if (IsDestined())
				{
					MobAITrans(MobAIState.a0Stay);
				}
				break;

			case MobAIState.a1Alert:
				if (theTarget == null)
				{
					IsAlert();
				}

				// theTarget is always the player here, so the earlier IsAlert call matters only
				// for theDestination. a2OutToIn reads theTarget.position and needs it non-null.
				theTarget = one.oneShooterRoot.myTransform;
				// Zombies automatically run
				if((FindObjectOfType(typeof(JHMobMng)) as JHMobMng) != null){
					theTarget = one.oneShooterRoot.myTransform;
				}

				if (theTarget != null )
				{
					StartCoroutine("SendHelpTimer", helpRange);
					myUILabel.gameObject.SetActive(true);
					MobAITrans(MobAIState.a2OutToIn);

				}else{
					MobAITrans(MobAIState.a2OutToIn);
				}
				break;

			case MobAIState.a2InStay:
				// a2InStay lasts one think: it calls for help and goes straight back to chasing.
				StartCoroutine( "SendHelpTimer", helpRange);						// ~0730
				MobAITrans( MobAIState.a2OutToIn);
				break;

			case MobAIState.a2OutToIn:
				// Every branch except the last re-enters a2OutToIn, which retargets the target's
				// current position. The mob falls back to a1Stay only after 10 s past lastSawTime
				// and once it has reached its destination.
				float playerAngle	= CheckSight(theTarget, range_limit);
				if (playerAngle == -2)
				{
					MobAITrans(MobAIState.a2OutToIn);
				}
				else if (playerAngle > 0 && playerAngle < range_attack)
				{
					MobAITrans(MobAIState.a2OutToIn);
				}
				else if (Time.time < lastSawTime + 10f)
				{
					MobAITrans(MobAIState.a2OutToIn);
				}
				else if (IsDestined())
				{
					MobAITrans(MobAIState.a1Stay);
				}
				break;

			default:
				Debug.Log( "error");
				break;
		}
	}


	// ------------------------------------------------

	protected override void MobAITrans( MobAIState stState )
	{
		// Applies the entry settings of stState. currentMobAIState still holds the old state until
		// the end, which the a1Alert timeout choice depends on.
		switch (stState)
		{
			case MobAIState.a0Stay:
				theTarget	= null;
				m_fSmoothSpeed	= 0.3f;
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.none;
				currentSetRotationState			= SetRotationState.none;
				rotateSpeed	= 12.0f;
				break;

			case MobAIState.a0Move:
				// With a JHMobMng present, the state becomes a0Move but only the target is set;
				// destination and speed stay as they were.
				if((FindObjectOfType( typeof(JHMobMng)) as JHMobMng) != null){
					theTarget = one.oneShooterRoot.myTransform;
				}
				else {
					// A long time-out, so patrolling is ended by MobAIUpdate's checks rather than
					// by the timer.
					timeTo_timeOut = Time.time + 100.0f;
				
					if (myMobWaypointSet != null)
					{
						moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
						// The index wraps to 0 after the last waypoint.
						waypointNumber++;
						if (waypointNumber == myMobWaypointSet.waypoints.Length)
							waypointNumber = 0;
					}
					else
					{
						// Picks a point 3 units away on the horizontal plane. If the random
						// direction is nearly vertical, Normalize yields zero and the destination
						// becomes the current position.
						Vector3 randomOffset = (Vector3)UnityEngine.Random.onUnitSphere;
						randomOffset.y = 0;
						randomOffset.Normalize();
						randomOffset *= 3f;
						moveBackPosition = this.transform.position + randomOffset;
					}

					theDestination = moveBackPosition;		// GA
	
					myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
					m_fSmoothSpeed	= Random.Range( 0.5f, 2.5f);
					myNavMeshAgent.SetDestination(theDestination);
					myAimPointOfMob.currentAPState	= AimPointOfMob.APState.none;
					currentSetRotationState			= SetRotationState.forward;
					rotateSpeed	= 12.0f;
				}
				break;

			case MobAIState.a1Stay:
				timeTo_timeOut	= Time.time + 4.0f;
				theTarget = null;
				m_fSmoothSpeed	= 0.3f;
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.none;
				currentSetRotationState			= SetRotationState.none;
				rotateSpeed	= 12.0f;
				break;

			case MobAIState.a1Move:
				timeTo_timeOut = Time.time + 20.0f; 
				myNavMeshAgent.speed = 5.0f;
				myNavMeshAgent.SetDestination(theDestination);
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.none;
				currentSetRotationState			= SetRotationState.forward;
				rotateSpeed	= 8.0f;
				break;

			case MobAIState.a1MoveBack:
				timeTo_timeOut = Time.time + 100.0f; 
				theDestination = moveBackPosition;
				myNavMeshAgent.speed = 2.0f;
				myNavMeshAgent.SetDestination(theDestination);
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.none;
				currentSetRotationState			= SetRotationState.forward;
				rotateSpeed	= 18.0f;
				break;

			case MobAIState.a1Alert:
				// The delay depends on the previous state: 0.1 s from the idle states and 0.2 s
				// from the other listed states.
				switch (currentMobAIState)
				{
					case MobAIState.a0Stay:	timeTo_timeOut = Time.time + 0.1f;	break;
					case MobAIState.a0Move:	timeTo_timeOut = Time.time + 0.1f;	break;
					case MobAIState.a1Stay:	timeTo_timeOut = Time.time + 0.2f;	break;
					case MobAIState.a1Move:	timeTo_timeOut = Time.time + 0.2f;	break;
					case MobAIState.a1MoveBack:	timeTo_timeOut = Time.time + 0.2f;	break;
					default:
						Debug.Log("warning");
					break;
				}

				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.toDestination;
				currentSetRotationState			= SetRotationState.toAim;

				rotateSpeed	= 38.0f;

				Warning();
				one.oneShooterRoot.myAudio_effect.PlayOneShot( this.one.audioClips[4]);
				break;

			case MobAIState.a2InStay:
				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.toMeleeTarget;
				currentSetRotationState			= SetRotationState.toAim;
				rotateSpeed		= 16.0f;
				m_fSmoothSpeed	= 2.5f;
				break;

			case MobAIState.a2OutToIn:
				timeTo_timeOut	= Time.time + 20.0f;
				// Requires theTarget to be non-null.
				theDestination	= theTarget.position;
				myNavMeshAgent.speed = 5.0f;
				m_fSmoothSpeed	= 6.0f;
				myNavMeshAgent.SetDestination(theDestination);
				myAimPointOfMob.currentAPState	= AimPointOfMob.APState.none;
				currentSetRotationState			= SetRotationState.forward;
				rotateSpeed		= 6.0f;
				break;

			default:
				Debug.Log( "error");
				break;
		}

		currentMobAIState = stState;
		// Zeroing the think timer makes Update run MobAIUpdate on the next frame, so a mob that
		// keeps re-entering a2OutToIn refreshes its path every frame.
		timeTo_thinkMobAI = 0;
	}


	// ------------------------------------------------

	protected override void SendHelp(float range)
	{
		// Limits help calls to one per second.
		if (Time.time < timeOf_lastHelp + 1)
			return;

		timeOf_lastHelp = Time.time;

		// With no target, both positions sent are the mob's own.
		if(theTarget != null)
			one.oneMobsManager.SendHelp(this.transform.position, theTarget.position, range);
		else
			one.oneMobsManager.SendHelp(this.transform.position, this.transform.position, range);

		if (audioClips[0] != null)
			audio.PlayOneShot(audioClips[0]);
	}


	// ------------------------------------------------

	protected override IEnumerator Hit( int animatorCode, Vector3 pushDirection, float pushPower, float pushDuration, float waitDuration )
	{
		if (myNavMeshAgent == null)
		yield break;

		myNavMeshAgent.Stop();
		this.moveDirection	= Vector3.zero;	// from Test_GA_Engine
		// A false flag means another Hit is mid-push. Setting it true makes that loop break, and
		// the one-frame wait lets it finish before this one takes over.
		if (isInterruptHit == false)
		{
			isInterruptHit = true;
			yield return 0;
		}

		currentSolidAction = SolidAction.hit;
		audio.PlayOneShot( theOne.oneThis.oneShooterRoot.audioClips[ 3]);
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit( myShootableObject.MyShotPoint());

		isInterruptHit = false;
		float timePassed = 0;
		while ( timePassed < pushDuration )
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(-pushDirection), 10f * Time.deltaTime);
			// The push speed falls linearly to zero. Example: pushPower 4 and pushDuration 0.5
			// give 2 units/s at 0.25 s. Meanwhile the mob turns to face against the push.
			transform.Translate( pushDirection * (pushPower - pushPower * timePassed / pushDuration) * Time.deltaTime, Space.World );

			if (isInterruptHit)	break;
			if (currentSolidAction != SolidAction.hit) break;

			yield return 0;
			timePassed += Time.deltaTime;
		}

		isInterruptHit = true;
		// If another action replaced hit during the push, that action is left in place; otherwise
		// the current state's settings are reapplied.
		if (currentSolidAction == SolidAction.hit)
		{
			MobAITrans(currentMobAIState);
			currentSolidAction = SolidAction.none;
		}
	}


	// -------------------------------------------------

	protected override void MecanimMoveBT()
	{
		if( myAnimator == null )
		return;

		if( myAnimator.enabled == false )
		return;

		float fMoveSpeed = myNavMeshAgent.velocity.magnitude;
		// The animator's speed float follows the agent's actual velocity, not its set speed.
		myAnimator.SetFloat("speed", fMoveSpeed);
	}


	// ------------------------------------------------

	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		if (myGun != null)
			myGun.timeTo_stopBlindShooting = 0;

		// Order: stop, Die, sound and effect, possible item drop, then End is broadcast to the
		// model. The object is removed 1.2 s later.
		myNavMeshAgent.Stop();

		Die();

		if (audioClip != null)
			audio.PlayOneShot(audioClip);

		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit( myShootableObject.MyShotPoint());
		
		switch (myItemCode)
		{
		case theOne.GOCode.itemCaseC:
			// One chance in five (20%) of dropping a case.
			if (Random.Range(0, 5) == 0)
				SpawnItemCase(this.transform.position, this.transform.rotation);
			break;

		case theOne.GOCode.randomKeyA:
			// Hides the key-sign child by its exact name, then always drops the case.
			this.transform.FindChild("effect_keySign(Clone)").gameObject.SetActive(false);
			SpawnItemCase(this.transform.position, this.transform.rotation);
			break;
		}

		myCharaModelTransform.BroadcastMessage("End");
		if( m_pPointLight != null ){
			Destroy( m_pPointLight);
		}
		yield return new WaitForSeconds( 1.2f);
		Destroy( this.gameObject);
	}


	// === For Jump =============
	protected IEnumerator JumpDown( Vector3 position)
	{		
		// Setting melee pauses thinking and link checks until the jump ends, which also stops a
		// second JumpDown from starting.
		currentSolidAction = SolidAction.melee;
		Debug.Log( "JumpDown");
		myNavMeshAgent.Stop();
		
		timeTo_Distortion = Time.time + 2.0f;
		StartDistortion( false, 0.6f);
		Vector3 direction = position - transform.position;
		direction.y = 0;
		direction.Normalize();
		// Phase 0: still above ground. Phase 1: walked off the edge. Phase 2: over ground again,
		// falling until landed.
		byte ground = 0;
		float fallSpeed = 0.0f;
		float speed = 1.0f;
		float duration = 10.0f;
		float timePassed = 0;
		
		while( timePassed < duration)
		{
			transform.Translate( direction * speed * Time.deltaTime, Space.World);
			RaycastHit rh;
			// The ray starts 1 unit above the mob and reaches 3.5 units down, so a hit distance
			// below 1.2 means the feet are within 0.2 of the ground.
			if( Physics.Raycast( transform.position + Vector3.up * 1, Vector3.down, out rh, 3.5f, one.layerMasks[ 11].value))
			{
				if( ground == 1)
				{
					speed = 2.0f;										// speed restoration
					ground++;
				}
				
				if( ground == 2)
				{
					fallSpeed += 12.0f * Time.deltaTime;
					transform.Translate( Vector3.down * fallSpeed * Time.deltaTime);
					
					// A negative height is raised to 0.1.
					if( transform.position.y < 0)
						transform.Translate( Vector3.up * (transform.position.y * -1 + 0.1f));
					
					if(	rh.distance < 1.2f)
					break;
				}
			}
			else // if there is no blocking layer
			{
				if( ground == 0)
				{
					// The agent and the shootable object stay off until the jump ends.
					ground++;
					myNavMeshAgent.enabled			= false;			// R00102
					myShootableObject.gameObject.SetActive(false);		// R00102
				}
				else  // fall
				{
					// Fall speed grows by 12 units/s each second of falling.
					fallSpeed += 12.0f * Time.deltaTime;
					transform.Translate( Vector3.down * fallSpeed * Time.deltaTime);
				
					if( transform.position.y < 0)
						transform.Translate( Vector3.up * (transform.position.y * -1 + 0.1f));
				}
			}
			yield return 0;
			timePassed += Time.deltaTime;
		}
		
		yield return new WaitForSeconds( 0.1f);
		// After at most 10 s of movement and a 0.1 s wait, the agent and shootable object come
		// back and the current state is reapplied.
		myNavMeshAgent.enabled		= true;							// R00102
		myShootableObject.gameObject.SetActive(true);				// R00102
		currentSolidAction			= SolidAction.none;
		MobAITrans(currentMobAIState);
	}

}
// ---------------------------------------------------
