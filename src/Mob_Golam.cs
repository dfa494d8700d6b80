/*
 * Runs a heavy melee mob: it picks a navigation setup by game mode, sets its stats, and then walks
 * back to its home point. Update polls for melee every 0.2 s and runs a state machine at a
 * distance-based interval. MobAIUpdate decides on the next state, and MobAITrans applies that
 * state's agent speed, destination and aim mode. Hits raise a shared speed multiplier that drives
 * the chase speed. The Melee coroutine holds the solid-action lock while it runs, then re-applies
 * the current state and releases the lock.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
public class Mob_Golam : Mob
{
	/// <summary>
	/// Prefab spawned one unit in front of the mob when a melee swing connects with the player. It
	/// stays unset by default, and in that case no effect is spawned.
	/// </summary>
	public GameObject m_pBoomEffect = null;
	protected override void Start()
	{
		// The base start runs first, so the mob type and agent settings below are applied after
		// whatever it sets up.
		base.Start();
		myMobType = MobType.golam;
		 shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		// In Normal mode the agent keeps its enabled state and only loses automatic rotation. In
		// every other mode it is forced on.
		if (shrt.GameMode == shooterRoot.ENUMgameMode.Normal)
		{
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.updateRotation = false;
			}
		}
		else 
		{
			myNavMeshAgent.enabled = true;
		}
		
		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);
		
		// The mob begins in return-home mode, heading for moveBackPosition.
		MobAITrans(MobAIState.a1MoveBack);
	}
	
	protected override void SetParameter (int level)
	{
		 shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		if (shrt.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			// Health grows more slowly in Abyss mode. At level 10 Abyss gives 1000 + 400 = 1400,
			// while other modes give 1000 + 1000 = 2000.
			hitPointMax = (ObscuredFloat)(1000 + (40 * level));
		}
		else
		{
			hitPointMax = (ObscuredFloat)(1000 + (100 * level));
		}
		damageMin = 150;
		damageRandom = 0;
		
		// Evasion starts negative and rises slowly with level, for example -0.5 + 0.05 = -0.45 at
		// level 10.
		evasionRate = (ObscuredFloat)(-0.5f + (0.005f * level));
		
		range_limit = 7;
		range_normal = 6;
		range_attack = 1;
		range_close = 0.4f;
		helpRange = 0.0f;
		
		experiencePoint = 50 + (level * 10);

		fCheckMeleeRange = 1f;
		
		bUseSendHelp = false;
		
		bInvalidPhysicxAttack = true;
		 bSpuerArmor = true;
		
		// All fields are assigned before the base call, so the base runs with these values already
		// in place.
		base.SetParameter(level);
	}
	
	void Update ()
	{
		// With the agent disabled, nothing else in Update runs: no front/back updates, no melee
		// checks and no AI thinking.
		if (!myNavMeshAgent.enabled)
		{
			return;
		}
		
		UpdateFront();
		
		// The flag is consumed here, so the shake and footstep clip fire once each time it is
		// raised.
		if (WalkSound)
		{
			 shooterRoot shrt = theOne.oneThis.oneShooterRoot;
			StartCoroutine(shrt.ShakeScreen(0.4f, 0.2f));
			
			audio.clip = audioClips[3];
			audio.Play();
			WalkSound = false;
		}
		
		// The melee probe runs at most every 0.2 s, is skipped during any solid action, and only
		// fires when the mob is standing in melee range.
		if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
		{
			if (currentMobAIState == MobAIState.a2InStay)
			{
				Collider hittingCollider = CheckMelee();
				// A swing starts only if the hit collider belongs to the player and the player is
				// alive.
				if (hittingCollider != null && hittingCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
				{
					StartCoroutine("Melee", hittingCollider);
				}
			}
			
			timeTo_CheckMelee = Time.time + 0.2f;
		}
			
		if (currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI)
		{
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			// The delay until the next think depends on distance. MobAITrans resets this timer to
			// 0, so a transition forces a think on the next frame.
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
			StartOnOffSightRange();
			MobAIUpdate();
		}
		
		UpdateBack();
	}
	
	protected override void MobAIUpdate ()
	{
		base.MobAIUpdate ();
		
		// Only frames in which the AI thinks add their deltaTime here, so the 5-second threshold
		// counts summed think-frame time. StartHit resets the counter to 0, and the hit speed
		// bonus drops back to 1 once the threshold is passed.
		m_fGolamNormalTime += Time.deltaTime;
		if (m_fGolamNormalTime > 5.0f)
		{
			m_fGolamPlusSpeed = 1.0f;
		}
		
		switch (currentMobAIState)
		{
		case MobAIState.a0Stay:
			if (FindObjectOfType<JHMobMng>() != null) //몹매니저일때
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
				MobAITrans(MobAIState.a0Move);
			}
			break;
		case MobAIState.a0Move:
			if (IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				MobAITrans(MobAIState.a0Stay);
			}
			else if (Random.Range(0, 4) == 0)
			{
				timeTo_stopRestLoaming = Time.time + 0.3f;
				waypointNumber--;
				if (waypointNumber == -1 && myMobWaypointSet != null)
				{
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				}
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
			if (FindObjectOfType<JHMobMng>() != null) //몹매니저일때
			{
				MobAITrans(MobAIState.a1Alert);
				StartCoroutine("SendHelpTimer", helpRange);
				break;
			}
			if (IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}									
			else if (IsDestined())
			{
				MobAITrans(MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Alert:
			if (theTarget != null)
			{
				CheckSight(theTarget, range_limit);
			}
			else
			{
				IsAlert();
			}
			
			// The alert delay, 1 s from the idle states or 0.4 s from the others, was set on entry
			// to a1Alert. Until it expires, the mob only looks around.
			if (Time.time > timeTo_timeOut)
			{
				if (distanceToPlayer < range_close)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if (FindObjectOfType<JHMobMng>() != null) //몹매니저일때
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				// Having a target, whether from sight, closeness or the mob manager, starts a
				// chase. Otherwise the mob walks to theDestination.
				if (theTarget != null)
				{
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
				else
				{
					MobAITrans(MobAIState.a1Move);
				}
			}
			break;
		case MobAIState.a2InStay:
			float original = CheckSight(theTarget, range_limit);
			if (original == -2)
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if (!(original > 0 && original < range_attack))
			{
				MobAITrans(MobAIState.a2OutToIn);
			}
			break;
		case MobAIState.a2OutToIn:
			original = CheckSight(theTarget, range_limit);
			if (original == -2)
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if (original > 0 && original < range_attack)
			{
				MobAITrans(MobAIState.a2InStay);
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
			Debug.Log("error");
			break;
		}
	}
	
	protected override void MobAITrans(MobAIState stState)
	{
		// The switch reads currentMobAIState before it is overwritten at the end, which lets
		// a1Alert choose its delay from the previous state.
		switch (stState)
		{
		case MobAIState.a0Stay:
			theTarget = null;
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1;
			break;
		case MobAIState.a0Move:
			// With a mob manager present, no route is set up, but the state still becomes a0Move
			// below.
			if (FindObjectOfType<JHMobMng>() != null) //몹매니저일때
			{
				break;
			}
			timeTo_timeOut = Time.time + 100;
			
			// The mob heads to the current waypoint, which also becomes its return-home point. The
			// index then advances and wraps to 0 after the last waypoint.
			moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
			
			waypointNumber++;
			if (waypointNumber == myMobWaypointSet.waypoints.Length)
			{
				waypointNumber = 0;
			}
			theDestination = moveBackPosition;
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed = 1.2f;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 1;
			break;
		case MobAIState.a1Stay:
			timeTo_timeOut = Time.time + 4f;
			theTarget = null;
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 4;
			break;
		case MobAIState.a1Move:
			timeTo_timeOut = Time.time + 20;
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 1.2f;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		case MobAIState.a1MoveBack:
			timeTo_timeOut = Time.time + 100;
			theDestination = moveBackPosition;
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 1.2f;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		case MobAIState.a1Alert:
			switch (currentMobAIState)
			{
			case MobAIState.a0Stay:
				timeTo_timeOut = Time.time + 1;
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
			default :
				Debug.Log("warning");
				break;
			}
			
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.MedQualityObstacleAvoidance;
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4;
			Warning();
			break;
		case MobAIState.a2InStay:
			if (myNavMeshAgent.enabled)
			{
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4;
			myNavMeshAgent.speed = 2.5f;
			break;
		case MobAIState.a2OutToIn:
			timeTo_timeOut = Time.time + 20;
			// theTarget must be set before this state is entered, because its position is read
			// without a null check.
			theDestination = theTarget.position;
			if (myNavMeshAgent.enabled)
			{
				// The chase speed scales with the hit bonus, which is kept between 1 and 3, so the
				// speed ranges from 1.2 to 3.6. For example, five accepted hits give 1.5, which
				// makes the speed 1.8.
				myNavMeshAgent.speed = 1.2f * m_fGolamPlusSpeed;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		default:
			Debug.Log("error");
			break;
		}
		
		currentMobAIState = stState;
		timeTo_thinkMobAI = 0;
	}
	
	protected override void MecanimMoveBT()
	{
		MecanimMoveBT_Speed();
	}
	
	public override void StartHit(float damage, AttackType attackType, Vector3 fromPosition)
	{
		// Hits that arrive during a solid action other than melee or dontMove return before the
		// base handler, so they neither change speed nor reach the base hit logic.
		if (currentSolidAction != SolidAction.none &&
		    currentSolidAction != SolidAction.melee &&
		    currentSolidAction != SolidAction.dontMove)
		{
			return;
		}
		
		m_fGolamNormalTime = 0;
		// Each accepted hit adds 0.1 to the chase multiplier, capped at 3, and restarts the
		// 5-second calm-down count in MobAIUpdate.
		m_fGolamPlusSpeed += 0.1f;
		if (m_fGolamPlusSpeed > 3)
		{
			m_fGolamPlusSpeed = 3;
		}
		
		base.StartHit(damage, attackType, fromPosition);
	}
	
	protected override IEnumerator Melee(Collider hittingCollider)
	{
		// This guard and the assignment below make the coroutine exclusive: a second start while a
		// solid action is running exits at once.
		if (currentSolidAction != SolidAction.none)
		{
			yield break;
		}
		currentSolidAction = SolidAction.melee;
		
		if (myMobType == MobType.golam)
		{
			m_fGolamPlusSpeed = 1.0f;
		}
		
		if (myNavMeshAgent.enabled)
		{
			myNavMeshAgent.Stop();
		}
		
		// The integer Range excludes its upper bound, so this gives 0 or 1. Crawlers use 3, which
		// plays no legacy clip and selects the straight push on objects.
		int randomSelect = Random.Range(0, 2);
		
		if (isCrawlZombie)
		{
			randomSelect = 3;
		}
		else if (myAnimation != null)
		{
			myAnimation.Stop();
		}
		
		if (myAnimation != null)
		{
			if (randomSelect == 0)
			{
				myAnimation.Play(melee1AnimationName);
			}
			else if (randomSelect == 1)
			{
				myAnimation.Play(melee2AnimationName);
			}
		}
		else if (myAnimator != null)
		{
			// The Animator alternates between the two melee codes when it is already on one of
			// them. Otherwise the random pick chooses between them.
			if(myAnimator.GetInteger("codeNumber") == 120)
			{
				myAnimator.SetInteger("codeNumber", 121);
			}
			else if(myAnimator.GetInteger("codeNumber") == 121)
			{
				myAnimator.SetInteger("codeNumber", 120);
			}
			else if (randomSelect == 0)
			{
				myAnimator.SetInteger("codeNumber", 120);
			}
			else if (randomSelect == 1)
			{
				myAnimator.SetInteger("codeNumber", 121);
			}
		}
		
		if (audioClips[2] != null)
		{
			audio.PlayOneShot(audioClips[2]);
		}
		
		float delay = 0.3f;
		
		if (isCrawlZombie)
		{
			delay = 0.1f;
		}
		
		// This is the wind-up before impact: 0.3 s, or 0.1 s for crawlers.
		yield return new WaitForSeconds(delay);
		
		delay = 0.3f;
		
		// This is the recovery after impact: 0.8 s for this mob type, 0.3 s otherwise. Hitting a
		// barrel, fence or artifact changes it to 0.6 s.
		if (myMobType == MobType.vampire ||
			myMobType == MobType.golam ||
			myMobType == MobType.scythe)
		{
			delay = 0.8f;
		}
		
		if (hittingCollider != null)
		{
			if (hittingCollider.GetComponent<shooterRoot>() != null)
			{
				GameObject go0 = m_pBoomEffect;

				if (go0 != null)
				{
					var go = Instantiate(go0, transform.position + transform.forward, go0.transform.rotation) as GameObject;
					go.SetActive(true);
				}

				audio.PlayOneShot(audioClips[4]);
				 shooterRoot shrt = theOne.oneThis.oneShooterRoot;
				StartCoroutine(shrt.ShakeScreen(0.8f, 0.84f));
				
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				// The effect, sound and shake play on any player collider. Damage is dealt only if
				// the player is still within 1.2 at impact, or always for vampire and scythe
				// types.
				if (distanceToPlayer < 1.2f || 
					myMobType == MobType.vampire ||
					myMobType == MobType.scythe)
				{
					if (myMobType == MobType.golam)
					{
						// The float Range includes both ends. With damageMin 150 and damageRandom
						// 0, this gives Range(0, 1), so the damage falls between 150 and 151.
						one.oneShooterRoot.StartHit(transform.position, 2, 0, (float)damageMin + Random.Range((float)damageRandom * -1, (float)damageRandom + 1));
					}
					else
					{
						one.oneShooterRoot.StartHit(transform.position, 1, 0, (float)damageMin + Random.Range((float)damageRandom * -1, (float)damageRandom + 1));
					}
				}
			}
			else if (hittingCollider.attachedRigidbody != null)
			{
				MvO_Barrel MvO_BarrelDemo = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if(MvO_BarrelDemo != null)
				{
					// The push always goes forward and up. Pick 1 adds two units to the right,
					// pick 0 adds two to the left, and any other pick adds one more unit forward.
					Vector3 pushingVector = transform.forward * 1 + Vector3.up * 1;
					if (randomSelect == 1)
					{
						pushingVector += transform.right * 2;
					}
					else if (randomSelect == 0)
					{
						pushingVector -= transform.right * 2;
					}
					else
					{
						pushingVector += transform.forward * 1;
					}

					MvO_BarrelDemo.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				
				MovableOb_fence MvO_BarrelDemo1 = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if(MvO_BarrelDemo1 != null)
				{
					Vector3 pushingVector = transform.forward * 1 + Vector3.up * 1;
					MvO_BarrelDemo1.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				Artifact artifactG = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if (artifactG != null)
				{
					artifactG.MeleeHitMe();

					delay = 0.6f;
				}
			}
		}
		
		yield return new WaitForSeconds(delay);
		
		// Code 201 moves the Animator off the melee codes once the swing ends.
		if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		// Re-applying the current state restarts its agent destination and speed, since the agent
		// was stopped for the swing. Clearing the lock afterwards lets Update resume melee checks
		// and thinking.
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}
}
