/*
 * Drives a watcher enemy built on Mob: it rests or patrols waypoints, raises an alert, closes on
 * the player and gazes at them, and falls back to its home point when it loses them. Update limits
 * how often the AI thinks, using the player's distance, and then calls MobAIUpdate. MobAIUpdate
 * reads currentMobAIState and calls MobAITrans, which sets the NavMeshAgent speed and destination,
 * the aim and rotation states and the timeout for the new state. MobAITrans then resets the think
 * timer, so the new state is checked again on the next frame. HitDie stops the mob, applies a
 * ragdoll push or a death animation, plays effects, may drop an item and runs a distortion loop
 * before Decay.
 */
using UnityEngine;
using System.Collections;

public class Mob_Watcher_0609 : Mob
{
	protected override void Start ()
	{
		base.Start();
		// Set after base.Start, so this value is the one left in place.
		myMobType = MobType.watcher;
		
		// The agent moves the transform without turning it; each state in MobAITrans sets
		// currentSetRotationState and rotateSpeed instead.
		myNavMeshAgent.updateRotation = false;
		// Float range, so the value falls between 2.1 and 5.1.
		preciseTimeToTurnSight = Random.Range (2.1f, 5.1f);
		
		// The mob starts by walking to moveBackPosition; arriving there moves it into a0Stay.
		MobAITrans (MobAIState.a1MoveBack);
	}
	
	protected override void SetParameter( int level )
	{
		hitPointMax = 250;
		damageMin = 80;
		damageRandom = 10;
		
		range_limit = 7.0f;
		range_normal = 7.0f;
		range_attack = 7.0f;
		range_close = 4.0f;
		helpRange = 4.0f;
		
		// Experience grows with level; for example, level 3 gives 50 + 30 = 80.
		experiencePoint = 50 + level * 10;
		
		base.SetParameter( level );
	}
	
	void Update ()
	{
		base.UpdateFront ();
		
		// The AI thinks only when no solid action is running and the think timer has passed.
		if (currentSolidAction == Mob.SolidAction.none && Time.time > timeTo_thinkMobAI)
		{
			distanceToPlayer = Vector3.Distance (transform.position, one.oneShooterRoot.myTransform.position);
			// The delay between thinks comes from DelayOfDistance; while gazing it is replaced by
			// a fixed 0.2 s.
			timeTo_thinkMobAI = Time.time + DelayOfDistance (distanceToPlayer);
			if (isGazeing)
			{
				timeTo_thinkMobAI = Time.time + 0.2f;
			}
			
			StartOnOffSightRange();
			
			MobAIUpdate();
		}
		
		base.UpdateBack ();
	}
	
	/// <summary>
	/// Each case checks the exit conditions of the current state and at most one MobAITrans call is
	/// made per think, except the help call in a0Stay.
	/// </summary>
	protected override void MobAIUpdate()
	{
		base.MobAIUpdate();
		
		switch (currentMobAIState)
		{
		case MobAIState.a0Stay:
			
			// While any JHMobMng exists, a resting mob alerts and calls for help without needing
			// to see anything.
			if (FindObjectOfType<JHMobMng>() != null)
			{
				MobAITrans(MobAIState.a1Alert);
				StartCoroutine("SendHelpTimer", helpRange);
				break;
			}
			
			if (IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
			{
				// A waypointNumber of -1 keeps the mob resting; otherwise it patrols once the rest
				// timer has passed.
				MobAITrans(MobAIState.a0Move);
			}
			
			break;
			
		case MobAIState.a0Move:
			
			if (IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if (IsDestined() || Time.time > timeTo_timeOut)
			{
				// Patrol ends on arrival or after the 100 s timeout set in MobAITrans.
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;
			
		case MobAIState.a1Stay:
			
			if (IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if (Time.time > timeTo_timeOut)
			{
				// After 10 s of searching with no alert, the mob heads home.
				MobAITrans(MobAIState.a1MoveBack);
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
			
			if (IsAlert())
			{
				Debug.Log("IsAlert");
				MobAITrans(MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				Debug.Log("IsDestined");
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;
			
		case MobAIState.a1Alert:
			
			// With a target, CheckSight refines it; without one, IsAlert is called and its result
			// is not used here.
			if (theTarget != null)
			{
				// search precise target
				CheckSight (theTarget, range_limit);
			}
			else
			{
				IsAlert();
			}
			
			// The alert lasts 1 s when it comes from a calm state and 0.4 s from a search state;
			// after that the mob either engages or investigates.
			if (Time.time > timeTo_timeOut)
			{
				// Being within range_close (4) of the player, or any JHMobMng existing, forces the
				// player as target.
				if (distanceToPlayer < range_close)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if (FindObjectOfType<JHMobMng>() != null)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if (theTarget != null)
				{
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
				else
				{
					// With no target, the mob walks to theDestination as it was last set.
					MobAITrans(MobAIState.a1Move);
				}
			}
			
			break;
			
		case MobAIState.a2InStay:
			
			float demand = Vector3.Distance (transform.position, theTarget.position);
			
			// Closer than range_close, the mob takes a move direction and switches to a2InMove,
			// which returns to a2InStay after 2 s.
			if (demand < range_close)
			{
				
				moveDirection = SetMoveDirection (0);
				MobAITrans(MobAIState.a2InMove);
			}
			else
			{
				float lookAt = CheckSight (theTarget, range_limit);
				
				// CheckSight results: -2 sends the mob home; a value strictly between 0 and
				// range_attack (7) makes it gaze, for example 5.0; anything else, such as 7.5 or
				// 0, makes it chase again.
				if (lookAt == -2.0f)
				{
					isGazeing = false;
					MobAITrans (MobAIState.a1MoveBack);
				}
				else if (lookAt > 0.0f && lookAt < range_attack)
				{
					// The isGazeing check keeps a second Gaze coroutine from starting while one is
					// running.
					if (isGazeing == false)
					{
						StartCoroutine(Gaze());
					}
				}
				else
				{
					isGazeing = false;
					
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
			}
			
			break;
			
		case MobAIState.a2InMove:
			
			if (Time.time > timeTo_timeOut)
			{
				MobAITrans(MobAIState.a2InStay);
			}
			
			if (isGazeing == false)
			{
				StartCoroutine(Gaze());
			}
			
			break;
			
		case MobAIState.a2OutToIn:
			
			// Same result codes as a2InStay, but an in-range result stops the chase and holds
			// position.
			float helpMySelf = CheckSight (theTarget, range_limit);
			
			if (helpMySelf == -2.0f)
			{
				MobAITrans (MobAIState.a1MoveBack);
			}
			else if (helpMySelf > 0.0f && helpMySelf < range_attack)
			{
				MobAITrans (MobAIState.a2InStay);
			}
			else if (Time.time < lastSawTime + 10.0f)
			{
				MobAITrans (MobAIState.a2OutToIn);
			}
			else if (IsDestined())
			{
				MobAITrans(MobAIState.a1Stay);
			}
			
			break;
			
		default:
			Debug.Log("error");
			break;
		}
	}
	
	/// <summary>
	/// Sets up the new state first and records it last, so the a1Alert case can still read the
	/// previous state.
	/// </summary>
	protected override void MobAITrans(MobAIState stState)
	{
		switch (stState)
		{
		case MobAIState.a0Stay:
			
			// Resting clears the target, so a later alert must find a new one.
			theTarget = null;
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 0.5f;
			
			break;
			
		case MobAIState.a0Move:
			
			// With any JHMobMng present, patrol setup is skipped, but the state still becomes
			// a0Move below.
			if (FindObjectOfType<JHMobMng>() != null)
			{
				break;
			}
			
			timeTo_timeOut = Time.time + 100.0f;
			
			// The mob takes the current waypoint and then advances the index with wrap-around;
			// with 3 waypoints, index 2 goes to its point and the index becomes 0.
			moveBackPosition = myMobWaypointSet.WaypointPosition (waypointNumber);
			waypointNumber++;
			if (waypointNumber == myMobWaypointSet.waypoints.Length)
			{
				waypointNumber = 0;
			}
			
			theDestination = moveBackPosition;
			
			myNavMeshAgent.speed = 1.0f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 0.5f;
			
			break;
			
		case MobAIState.a1Stay:
			
			timeTo_timeOut = Time.time + 10.0f;
			
			theTarget = null;
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a1Move:
			
			timeTo_timeOut = Time.time + 20.0f;
			
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a1MoveBack:
			
			timeTo_timeOut = Time.time + 100.0f;
			
			theDestination = moveBackPosition;
			
			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a1Alert:
			
			// currentMobAIState still holds the old state here, so the timeout depends on where
			// the alert came from.
			switch (currentMobAIState)
			{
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
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 2.0f;
			
			//	warning
			Warning();
			
			break;
			
		// No timeout is set here, so timeTo_timeOut keeps its earlier value.
		case MobAIState.a2InStay:
			moveDirection = Vector3.zero;
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a2InMove:
			
			timeTo_timeOut = Time.time + 2.0f;
			
			myNavMeshAgent.speed = 1.2f;
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a2InToOut:
			
			timeTo_timeOut = Time.time + 6.0f;
			
			myNavMeshAgent.speed = 1.2f;
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a2OutStay:
			moveDirection = Vector3.zero;
			
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 2.0f;
			
			break;
			
		case MobAIState.a2OutToIn:
			
			timeTo_timeOut = Time.time + 20.0f;
			
			// The destination is a snapshot of the target's position; a2OutToIn re-enters this
			// case to refresh it.
			theDestination = theTarget.position;
			myNavMeshAgent.speed = 2.4f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 2.0f;
			
			break;
			
		default:
			Debug.Log("error");
			break;
		}
		
		currentMobAIState = stState;
		
		// A zero timer makes the condition in Update pass on the next frame.
		timeTo_thinkMobAI = 0;
	}
	
	protected override void MecanimMoveBT()
	{
		if (myAnimator == null) return;
		if (myAnimator.enabled == false) return;
		
		// The animator speed follows the agent's actual velocity, not the requested agent speed.
		float speedValue = myNavMeshAgent.velocity.magnitude;
		myAnimator.SetFloat ("speed", speedValue);
	}
	
	protected override IEnumerator HitDie ( int ragdollCode, Vector3 pushDirection, AudioClip audioClip )
	{
		if (myGun != null)
		{
			myGun.timeTo_stopBlindShooting = 0.0f;
		}
		
		// Without an agent the coroutine ends before any death handling.
		if (myNavMeshAgent == null) yield break;
		
		myNavMeshAgent.Stop();
		
		Die ();
		// The cases index bones 0 to 2, so a ragdoll needs at least three bones.
		if (pushableRagdollBones.Length > 0)
		{
			if (ragdollCode == 0)
			{
				// The integer Random.Range excludes its maximum, so only codes 0 to 3 are drawn;
				// codes 4 and 5 happen only when passed in.
				ragdollCode = Random.Range (0, 4);
			}
			
			switch (ragdollCode)
			{
			case 0:	//	b-back x-w
				pushableRagdollBones[0].AddForce(pushDirection * -20.0f + Vector3.up * 20.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * 50.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
			case 1:	//	w
				pushableRagdollBones[0].AddForce(pushDirection * 0.0f + Vector3.up * 10.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * 5.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 10.0f + Vector3.up * -5.0f, ForceMode.Impulse);
				break;
			case 2:	//	x
				pushableRagdollBones[0].AddForce(pushDirection * 50.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * -5.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 0.0f + Vector3.up * -5.0f, ForceMode.Impulse);
				break;
			case 3:	//	flip
				pushableRagdollBones[0].AddForce(pushDirection * 20.0f + Vector3.up * 50.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * 20.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
			case 4:	//	high flip
				pushableRagdollBones[0].AddForce(pushDirection * 40.0f + Vector3.up * 70.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * 40.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
			case 5:	//	spin flip
				// spinRight is perpendicular to both the push and up, so pushing along its
				// negative turns the body sideways.
				Vector3 spinRight = Vector3.Cross (pushDirection, Vector3.up).normalized;
				pushableRagdollBones[0].AddForce(pushDirection * 20.0f + (-spinRight) * 20.0f + Vector3.up * 20.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * 20.0f + (-spinRight) * 20.0f + Vector3.up * 20.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
			}
		}
		else
		{
			// Without ragdoll bones, death plays through the animator code instead.
			myAnimator.SetInteger ("codeNumber", 104);
			if (myMobType == MobType.alien && Random.Range (0, 100) < 50)
			{
				myAnimator.SetInteger ("codeNumber", 1040);
			}
		}
		
		
		//	audio
		if (audioClip != null)
		{
			audio.PlayOneShot (audioClip);
		}
		
		//	particle
		GameObject effect_simpleHitOb0 = GameObject.Find ("theOne").GetComponent<theOne>().effect_simpleHit_original;
		// The effect appears 1.5 units up, offset by up to 0.5 units, with doubled start speed and
		// black colour.
		Vector3 thePosition = transform.position + Vector3.up * 1.5f + Random.insideUnitSphere * 0.5f;
		GameObject effect_simpleHit = Instantiate (effect_simpleHitOb0, thePosition, Quaternion.identity) as GameObject;
		effect_simpleHit.particleSystem.startSpeed = effect_simpleHit.particleSystem.startSpeed * 2.0f;
		effect_simpleHit.particleSystem.startColor = Color.black;
		effect_simpleHit.particleSystem.Play ();
		
		//	item
		switch (myItemCode)
		{
		case theOne.GOCode.itemCaseC:
			// This gives a one-in-five chance of dropping the case.
			if (Random.Range (0, 5) == 0)
			{
				SpawnItemCase (transform.position, transform.rotation);
			}
			break;
		case theOne.GOCode.randomKeyA:
			// A key carrier hides its key sign and always drops.
			transform.FindChild ("effect_keySign(Clone)").gameObject.SetActive (false);
			SpawnItemCase (transform.position, transform.rotation);
			break;
		default:
			break;
		}
		
		//	show distorted and break
		for (int i = 0; i < 5; i++)
		{
			if (isDistorted)
			{
				timeTo_Distortion = Time.time + 40.0f;
				StartDistortion (false, 0.6f);
			}
			
			yield return new WaitForSeconds (0.6f);
		}
		
		// The hit effect is removed only after the loop, then decay begins.
		Destroy (effect_simpleHit);
		
		StartCoroutine(Decay());
	}
}
