/*
 * Drives a vampire bat enemy that hovers, charges the player and spins around afterwards. Update
 * lifts or lowers the model, checks once a second for a melee chance, and otherwise lets
 * MobAIUpdate choose a state, which MobAITrans then configures on the NavMeshAgent and animator. A
 * melee chance starts DashKick. DashKick sets currentSolidAction to melee, which pauses both the
 * melee check and the AI, runs a straight charge and then a spin, and sets the action back to none
 * when it ends. The agent is disabled during the spin, and MobAITrans ignores every call until it
 * is enabled again. Hit, HitDie and Decay handle push-back, death and the final fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Bat mob that overrides the base Mob's setup, AI states, rotation, melee and death handling.
/// </summary>
public class Mob_VampireBat : Mob
{
	/// <summary>
	/// The wing and body renderers whose shaders Decay switches to transparent; only the wing
	/// material's colour is faded.
	/// </summary>
	public GameObject			m_pWing_Obj;
	public GameObject			m_pBody_Obj;

	/// <summary>
	/// True from the start of a DashKick until it recovers or restarts.
	/// </summary>
	internal bool				m_bDash;
	internal bool				m_bRota;
	/// <summary>
	/// Trail renderers that are turned on while charging or spinning and off otherwise.
	/// </summary>
	public MeleeWeaponTrail		m_pTile_L;
	public MeleeWeaponTrail		m_pTile_R;
	/// <summary>
	/// Spawned on a successful hit and when the spin bumps a pillar or wall.
	/// </summary>
	public GameObject			m_pBlockEffect;

	protected override void Start ()
	{
		base.Start();

		myMobType = MobType.vampirebat;
		// SetRotation turns myRotateTransform itself, so the agent must not rotate the object as
		// well.
		myNavMeshAgent.updateRotation = false;

		preciseTimeToTurnSight = Random.Range (2.1f, 5.1f);

		myAnimator.SetInteger("codeNumber",2001);
		// The mob begins in a1MoveBack with animator code 2001, so Update starts lowering it
		// towards the ground.
		MobAITrans(MobAIState.a1MoveBack);

		m_pTile_L.Emit = false;
		m_pTile_R.Emit = false;
	}
	
	/// <summary>
	/// Fixed stats plus a few that scale with level; for example, level 10 gives 0.1 evasion and
	/// 25+70 = 95 experience. The base call comes last, after these fields are set.
	/// </summary>
	protected override void SetParameter (int level)
	{
		hitPointMax = 250; //체력
		
		damageMin = 50;	  //최소 데미지
		damageRandom = 10;//랜덤 데미지
		
		evasionRate = 0+(float)0.01*level;//회피율
		
		range_limit = 7.0f;	//시야 제한
		range_normal = 7.0f;	//순찰상태 시야거리
		range_attack = 7.0f;	//경계상태,전투상태 시야거리
		range_close = 4;	//가까움의 기준
		fCheckMeleeRange = 7;
		
		helpRange = 4;		//구원요청 받아들이는 거리
		
		experiencePoint = 25+(level*7);//죽였을때 경험치
		
		base.SetParameter(level);
	}
	
	/// <summary>
	/// The order is UpdateFront, height, melee check, AI, then UpdateBack. The melee and AI steps
	/// are skipped while a solid action such as a dash or a hit is running.
	/// </summary>
	void Update ()
	{
		base.UpdateFront();

		// Under animator code 2001 or 104 the model sinks at 1.5 units/s and is clamped at y = 0.
		// Otherwise it rises to about 0.6; from 0.6, reaching the ground takes 0.4 s.
		if((myAnimator.GetInteger("codeNumber") == 2001)|| (myAnimator.GetInteger("codeNumber") == 104) )
		{
			if(myCharaModelTransform.position.y > 0)
			{
				myCharaModelTransform.position -= Vector3.up * 1.5f * Time.deltaTime;
			}
			else
			{
				Vector3 temp = myCharaModelTransform.position;
				temp.y = 0;
				myCharaModelTransform.position = temp;
			}
		}
		else if (myCharaModelTransform.position.y < 0.6f)
		{
			myCharaModelTransform.position += Vector3.up * 1.5f * Time.deltaTime;
		}

		//Melee-------------------
		if(Time.time > timeTo_CheckMelee)//최초1회
		{
			if(currentSolidAction == SolidAction.none)
			{
				if(currentMobAIState == MobAIState.a2InStay || currentMobAIState == MobAIState.a2OutToIn)
				{
					Collider eCollider = CheckMelee();
					
					if(eCollider != null)
					{
						if(eCollider.GetComponent<shooterRoot>() != null)
						{
							if(!one.oneShooterRoot.isDead)
							{
								// Started by name so that StopCoroutine("DashKick") in this class
								// can end it.
								StartCoroutine("DashKick", eCollider);
							}
						}
					}
				}
			}
			timeTo_CheckMelee = Time.time+1.0f;
		}
		//------------------------

		//MobAI Update
		if(currentSolidAction == SolidAction.none)
		{
			// The next think time depends on the distance through DelayOfDistance. MobAITrans
			// resets it to 0, so the AI thinks again on the very next free frame after any
			// transition.
			if(Time.time > timeTo_thinkMobAI)//최초1회
			{
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				timeTo_thinkMobAI = Time.time+DelayOfDistance(distanceToPlayer);
			
				StartOnOffSightRange();
				MobAIUpdate();
			}
		}
		
		base.UpdateBack();
	}
	
	/// <summary>
	/// Builds a flat heading for the current rotation state. States that leave it zero (none, and
	/// right) keep the current rotation.
	/// </summary>
	protected override void SetRotation ()
	{
		Vector3 direct = Vector3.zero;
		
		switch(currentSetRotationState)
		{
		case SetRotationState.none :break;
		case SetRotationState.toAim :
			direct = myAimPointOfMob.transform.position-myRotateTransform.position;
			break;
		case SetRotationState.forward :
			direct = myNavMeshAgent.desiredVelocity;
			break;
		case SetRotationState.backward :
			direct = -myNavMeshAgent.desiredVelocity;
			break;
		case SetRotationState.left :
			// The cross product with up points 90 degrees to the side of the agent's intended
			// velocity.
			direct = Vector3.Cross(myNavMeshAgent.desiredVelocity, Vector3.up);
			break;
		case SetRotationState.right :
			break;
		default :Debug.Log("error");break;
		}
		
		// Only yaw is kept, so the mob never pitches toward the target.
		direct.y=0;
		
		if(direct != Vector3.zero) 
		{
			direct.Normalize();	
			Quaternion wantedRotation = Quaternion.LookRotation (direct);
			float angleToNow = Quaternion.Angle(myRotateTransform.rotation, wantedRotation);
			
			if(myGun != null)
			{
				float rate = 0.0f;
				// Large turns cost aim lock: at 50 degrees the rate is 0.2, so aimLockingTime
				// drops by 10 per second. Turns of 20 degrees or less cost nothing.
				if(angleToNow > 40)									rate = 0.2f;
				else if(angleToNow > 20)							rate = 0.1f;
				myGun.aimLockingTime -= angleToNow * rate *Time.deltaTime;
			}
			
			if(myNavMeshAgent != null)
			{
				myRotateTransform.rotation = Quaternion.Lerp(myRotateTransform.rotation,wantedRotation,Time.deltaTime*rotateSpeed);
			}
			else
			{
				// Without an agent, big turns ease in. Smaller ones turn at a fixed rate; at
				// rotateSpeed 8, Lerp is used above 80 degrees and 160 degrees/s below that.
				if(angleToNow > rotateSpeed*10)
				{
					myRotateTransform.rotation = Quaternion.Lerp(myRotateTransform.rotation,wantedRotation,Time.deltaTime*rotateSpeed);
				}
				else
				{
					myRotateTransform.rotation = Quaternion.RotateTowards(myRotateTransform.rotation,wantedRotation,Time.deltaTime*20*rotateSpeed);
				}
			}
		}
	}

	/// <summary>
	/// A charge followed by a spin. The charge drives the agent toward the target's flat position,
	/// fixed at the start, at 6 units/s for about 1 s. The first time the player comes within 1
	/// unit, it deals damage once and leaves the charge. The spin then moves the object directly
	/// until it hits a pillar or wall, faces the target again, or its time runs out.
	/// </summary>
	public IEnumerator DashKick(Collider hittingCollider)
	{
		if (theTarget == null)
		{
			yield break;
		}

		m_bDash = true;

		m_pTile_L.Emit = true;
		m_pTile_R.Emit = true;

		//Prepare
		if(myNavMeshAgent.enabled)	myNavMeshAgent.Stop();

		m_bRota = false;

		bool	bAttacked = false;
		
		rotateSpeed = 2;
		myAnimator.SetInteger("codeNumber", 201);
		// Setting melee here pauses Update's melee check and AI until one of the recovery paths
		// resets it to none.
		currentSolidAction = SolidAction.melee;
		
		Vector3 direction = transform.forward;
		
		direction = theTarget.position - transform.position;
		direction.y = 0;
		direction.Normalize ();
		
		Vector3	pPointDirect = (Vector3)theTarget.position;
		
		currentSetRotationState = SetRotationState.none;
		myNavMeshAgent.velocity = Vector3.zero;
		
		Vector3 pPos = transform.position;
		// Velocity is set again every frame because the agent would otherwise slow it down or
		// steer it.
		for (float i = 0; i < 1; i += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction*6.0f;
			
			if(hittingCollider != null && !bAttacked)
			{
				if(hittingCollider.GetComponent<shooterRoot>() !=null)
				{
					distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
					
					if(distanceToPlayer<1.0f)
					{
						GameObject temp = Instantiate (m_pBlockEffect, transform.position+Vector3.forward*1.2f, m_pBlockEffect.transform.rotation) as GameObject;
						bAttacked = true;
						i = 0.3f;
						// Damage is damageMin plus a random float between -damageRandom and
						// damageRandom+1; with 50 and 10 that gives 40 to 61.
						one.oneShooterRoot.StartHit(transform.position, 2, 0.0f,(float)damageMin+Random.Range((float)damageRandom*(-1.0f), (float)damageRandom+1.0f));
						m_bRota = true;
						break;
					}
				}
			}
			
			yield return null;
		}

		// LRFt is the spin direction, -1 or +1. RotaScale is the turn in degrees per frame, so the
		// spin speed depends on the frame rate.
		int	LRFt = Random.Range(0, 2);
		if(LRFt == 0)
			LRFt = -1;

		float	RotaScale = Random.Range(1.5f, 3.0f);
		float	fTurnTime = 0;

		m_pTile_L.Emit = false;
		m_pTile_R.Emit = false;
		
		m_bRota = true;
		myNavMeshAgent.speed = 2.5f;
		// With the agent off, the spin moves the transform directly. MobAITrans and MecanimMoveBT
		// do nothing until the agent is enabled again.
		myNavMeshAgent.enabled = false;
		if (m_bRota)
		{
			m_pTile_L.Emit = true;
			m_pTile_R.Emit = true;
			
			myAnimator.SetInteger("codeNumber", 1201);
			for (float i = 0; i < (200.0f); i += Time.deltaTime)
			{
				direction = transform.forward;
				direction.Normalize ();
				// Flies forward at 5 units/s while turning, which traces a circle.
				transform.position += direction*5.0f*Time.deltaTime;
				myRotateTransform.Rotate(new Vector3(0, RotaScale*LRFt,0));

				// Obstacles are checked only after more than 0.2 s since the last reset of
				// fTurnTime, which starts at 0, so the first check comes 0.2 s into the spin.
				if(Mathf.Abs(fTurnTime - i) > 0.2f)
				{
					Collider[] thisColliders = Physics.OverlapSphere(transform.position, 1.0f);

					for (int n = 0; n < thisColliders.Length; n++)
					{
						Collider thisCollider= thisColliders[n];

						// Obstacles are recognised only by these exact object names within 1 unit.
						if(thisCollider.transform.name == "PillarLower_prefab" ||
						   thisCollider.transform.name == "WallLower_prefab")
						{
							LRFt = Random.Range(0, 2);
							if(LRFt == 0)
								LRFt = -1;
							
							RotaScale = Random.Range(1.5f, 3.0f);
							fTurnTime = i;
							
							GameObject temp = Instantiate (m_pBlockEffect, transform.position+Vector3.forward, m_pBlockEffect.transform.rotation) as GameObject;

							m_pTile_L.Emit = false;
							m_pTile_R.Emit = false;

							//Recover
							m_bRota = false;
							m_bDash = false;
							// The agent must be enabled before MobAITrans, or that call would
							// return without doing anything.
							myNavMeshAgent.enabled = true;

							if(myAnimator != null)
							{
								myAnimator.SetInteger("codeNumber", 201);
							}
							
							// Delays the next melee check by a second so a new dash does not start
							// at once.
							timeTo_CheckMelee = Time.time+1.0f;
							MobAITrans(currentMobAIState);
							currentSolidAction = SolidAction.none;
							// Stops every DashKick started by name, including this one.
							StopCoroutine("DashKick");
							yield return false;
						}
					}
				}

				// After 1 s of spinning, if the facing is within 12 degrees of the target, it ends
				// the spin and starts a fresh charge with the same collider.
				if(i > 1.0f)
				{
					Vector3 direction2 = (Vector3)theTarget.position - transform.position;
			      	Quaternion  rotation = Quaternion.LookRotation(direction2, Vector3.up);
					
					Vector3 stforward = transform.forward;
					Quaternion  forRotation = Quaternion.LookRotation(stforward, Vector3.up);
					float angle = Quaternion.Angle(rotation, forRotation);

					if(angle < 12.0f)
					{
						m_bRota = false;
						m_bDash = false;
						// Enabled again so the new run can stop the agent and drive its velocity.
						myNavMeshAgent.enabled = true;
						
						StopCoroutine("DashKick");
						StartCoroutine("DashKick", hittingCollider);
						yield return false;
					}
				}

				yield return null;
			}
		}

		//Recover
		m_bRota = false;
		m_bDash = false;
		myNavMeshAgent.enabled = true;

		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}

		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}

	/// <summary>
	/// Stops only these three named coroutines; DashKick is stopped by HitDie.
	/// </summary>
	protected override void StopMelee()//외부에서 호출하면 근접중인 경우 제거
	{
		StopCoroutine("Melee");
		StopCoroutine("JumpMelee");
		StopCoroutine("DontMove");
	}
	
	/// <summary>
	/// The base update runs first. Each branch then picks a transition through MobAITrans, and any
	/// branch that makes no call stays in its state until the next think.
	/// </summary>
	protected override void MobAIUpdate ()
	{
		base.MobAIUpdate ();
		
		switch (currentMobAIState)
		{
		case MobAIState.a0Stay :
			// If a JHMobMng exists anywhere in the scene, the mob goes on alert and calls for help
			// whatever it can see.
			if(FindObjectOfType(typeof(JHMobMng))!=null)
			{
				MobAITrans(MobAIState.a1Alert);
				SendHelp(helpRange);
			}
			else if(IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if(waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
			{
				MobAITrans(MobAIState.a0Move);
			}
			break;
		case MobAIState.a0Move :
			if(IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined())
			{
				MobAITrans(MobAIState.a0Stay);
			}
			else
			{
				// One chance in four per think to rest for 0.3 s. The index steps back because
				// a0Move reads a waypoint and then advances: after reading k it holds k+1, the
				// step back makes it k, and the next a0Move goes to k again. An index of -1 wraps
				// to the last waypoint.
				if(Random.Range(0, 4)==0)
				{
					timeTo_stopRestLoaming = Time.time+0.3f;
					waypointNumber --;
					if(waypointNumber == -1 && myMobWaypointSet != null)
					{
						waypointNumber = myMobWaypointSet.waypoints.Length-1;
					}
					
					MobAITrans(MobAIState.a0Stay);
				}
			}
			break;
		case MobAIState.a1Stay :
			if(IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if(Time.time > timeTo_timeOut)
			{
				MobAITrans(MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Move :
			if(IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined())
			{
				MobAITrans(MobAIState.a1Stay);
			}
			else if(one.oneShooterRoot.isDead)
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			break;
		case MobAIState.a1MoveBack :
			if(FindObjectOfType(typeof(JHMobMng))!=null)
			{
				MobAITrans(MobAIState.a1Alert);
				StartCoroutine("SendHelpTimer", helpRange);
			}
			else if(IsAlert())
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined())
			{
				MobAITrans(MobAIState.a0Stay);
			}
			break;
		// Sight is refreshed every think. Once the 0.8 s alert timeout passes, a nearby player or
		// the scene manager makes the player the target. With a target the mob chases; without one
		// it moves to theDestination.
		case MobAIState.a1Alert :
			if(theTarget != null)
			{
				CheckSight(theTarget, range_limit);
			}
			else
			{
				IsAlert();
			}
			
			if(Time.time > timeTo_timeOut)
			{
				if(distanceToPlayer < range_close)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				if(FindObjectOfType(typeof(JHMobMng))!=null)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if(theTarget != null)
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

		case MobAIState.a2InStay :
			// A result of -2 sends the mob back. A positive value under range_attack keeps it in
			// place. Anything else makes it chase again once it faces within 10 degrees of the
			// target.
			float _1 = CheckSight(theTarget, range_limit);
			if(_1 == -2)
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if((_1 > 0) && (_1 < range_attack))
			{}
			else
			{
				Vector3 direction = (Vector3)theTarget.position - transform.position;
		      	Quaternion  rotation = Quaternion.LookRotation(direction, Vector3.up);
				
				Vector3 stforward = transform.forward;
				Quaternion  forRotation = Quaternion.LookRotation(stforward, Vector3.up);
				float angle = Quaternion.Angle(rotation, forRotation);
				
				if(angle < 10.0f)
				{
					StartCoroutine("SendHelpTimer", helpRange);
					
					MobAITrans(MobAIState.a2OutToIn);
				}
			}
			break;
		case MobAIState.a2OutToIn :
			float _2 = CheckSight(theTarget, range_limit);
			if(_2 == -2)
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if((_2 > 0) && (_2 < range_attack))
			{
				MobAITrans(MobAIState.a2InStay);
			}
			else if(Time.time < lastSawTime+10.0f)//10초 동안그 본적있는 이동타겟을 계속 향함
			{
				MobAITrans(MobAIState.a2OutToIn);
			}
			else if(IsDestined())
			{
				MobAITrans(MobAIState.a1Stay);
			}
			break;
		default :Debug.Log("error");break;
		}
	}

	/// <summary>
	/// Does nothing while the agent is disabled. currentMobAIState changes only at the end, so the
	/// a1Alert case still reads the state being left.
	/// </summary>
	protected override void MobAITrans (MobAIState stState)
	{
		if(!myNavMeshAgent.enabled)
		{
			return;
		}

		switch (stState)
		{
		case MobAIState.a0Stay :
			// Clearing the target here means the check below picks code 2001.
			theTarget = null;
			myNavMeshAgent.Stop();

			if(theTarget == null)
			{
				myAnimator.SetInteger("codeNumber",2001);
			}
			else
			{
				myAnimator.SetInteger("codeNumber",201);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 2;
		break;

		case MobAIState.a0Move :
			// With a JHMobMng present, only the target is set, and the agent keeps its previous
			// orders.
			if(FindObjectOfType(typeof(JHMobMng))!=null)
			{
				theTarget = one.oneShooterRoot.myTransform;
			}
			else
			{
				myAnimator.SetInteger("codeNumber",201);
				
				timeTo_timeOut = Time.time+100.0f;
				// Reads the current waypoint, then advances with wrap; with 3 waypoints, index 2
				// is read and the index becomes 0. moveBackPosition is also where a1MoveBack
				// returns.
				moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
				waypointNumber ++;
				if(waypointNumber == myMobWaypointSet.waypoints.Length)
				{
					waypointNumber = 0;
				}
				
				theDestination = moveBackPosition;
				
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed = 2.5f;
														 
				myNavMeshAgent.SetDestination(theDestination);
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.forward;
				rotateSpeed = 2;
			}
		break;

		case MobAIState.a1Stay :
			timeTo_timeOut = Time.time+4.0f;
			theTarget = null;
			myNavMeshAgent.Stop();

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 2;

			if(theTarget == null)
			{
				myAnimator.SetInteger("codeNumber",2001);
			}
			else
			{
				myAnimator.SetInteger("codeNumber",201);
			}
		break;

		case MobAIState.a1Move :
			timeTo_timeOut = Time.time+20.0f;
			myNavMeshAgent.speed = 6.0f;														 
			myNavMeshAgent.SetDestination(theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 8;

			myAnimator.SetInteger("codeNumber",201);
		break;

		case MobAIState.a1MoveBack :
			timeTo_timeOut = Time.time+100.0f;
			theDestination = moveBackPosition;
			myNavMeshAgent.speed = 2.0f;														 
			myNavMeshAgent.SetDestination(theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 8;

			myAnimator.SetInteger("codeNumber",201);
		break;

		case MobAIState.a1Alert :
			// Coming from any calm state, the alert lasts 0.8 s. From other states the old timeout
			// is kept and a warning is logged.
			switch (currentMobAIState)
			{
			case MobAIState.a0Stay :timeTo_timeOut = Time.time+0.8f;break;
			case MobAIState.a0Move :timeTo_timeOut = Time.time+0.8f;break;
			case MobAIState.a1Stay :timeTo_timeOut = Time.time+0.8f;break;
			case MobAIState.a1Move :timeTo_timeOut = Time.time+0.8f;break;
			case MobAIState.a1MoveBack :timeTo_timeOut = Time.time+0.8f;break;
			default :Debug.Log("warning");break;
			}
			
			myAnimator.SetInteger("codeNumber",201);
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 8;
			
			Warning();
		break;

		case MobAIState.a2InStay :
			myNavMeshAgent.Stop();

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 3;
			
			myAnimator.SetInteger("codeNumber",201);

			myNavMeshAgent.speed = 2.5f;
		break;
		case MobAIState.a2OutToIn :
			timeTo_timeOut = Time.time;
			// Requires theTarget to be set; MobAIUpdate reaches this case only with a target.
			theDestination = (Vector3)theTarget.position;
			
			myNavMeshAgent.speed = 6;
			myNavMeshAgent.SetDestination(theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 3;
			
			myAnimator.SetInteger("codeNumber",201);
		break;

		default :Debug.Log("error");break;
		}
		currentMobAIState = stState;
		timeTo_thinkMobAI = 0;
	}

	/// <summary>
	/// Feeds the agent's speed into the blend tree's "speed" parameter. It does nothing without an
	/// enabled animator or while the agent is disabled, as it is during the spin.
	/// </summary>
	protected override void MecanimMoveBT ()//애니메이션 블렌드 트리 입력
	{
		if(myAnimator == null)
		{
			return;
		}
		if(myAnimator.enabled == false)
		{
			return;
		}
		if(!myNavMeshAgent.enabled)
		{
			return;
		}

		float temp;
		temp = myNavMeshAgent.velocity.magnitude;

		myAnimator.SetFloat("speed",temp);
	}

	/// <summary>
	/// isInterruptHit works as a handshake. If it is false, another Hit may be in its push loop, so
	/// it is set true and one frame passes so that loop breaks before this one takes over.
	/// </summary>
	protected override IEnumerator Hit(int animatorCode, Vector3 pushDirection, float pushPower, float pushDuration, float waitDuration)
	{
		if (myNavMeshAgent == null)	yield break;
		
		if(myNavMeshAgent.enabled)	myNavMeshAgent.Stop();
		moveDirection = Vector3.zero;
		
		//Check whethe melee or other isInterruptHit
		if(!isInterruptHit)
		{
			isInterruptHit = true;
			yield return null;
		}
		
		currentSolidAction = SolidAction.hit;
		if(myHeadLookController != null)
		{
			myHeadLookController.enabled = false;
		}
		if(myGun != null)
		{
			myGun.timeTo_stopBlindShooting = 0;
		}
		
		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber",animatorCode);
		}
		else
		{
			switch (animatorCode)
			{
			case 110 :myAnimation.CrossFade(hit1AnimationName);break;
			case 111 :myAnimation.CrossFade(hit2AnimationName);break;
			default :Debug.Log ("error");break;
			}
		}
		
		if(myMobType == MobType.soldier)
		{
			AudioClip thisAudioClip = null;

			int random = Random.Range(0,3);
			switch (random)
			{
			case 0 :thisAudioClip = audioClips[1];break;
			case 1 :thisAudioClip = audioClips[3];break;
			case 2 :thisAudioClip = audioClips[4];break;
			default :Debug.Log("error");break;
			}
			audio.PlayOneShot(thisAudioClip);
		}
		
		//effect
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());

		//recover
		isInterruptHit = false;

		// The push speed falls linearly from pushPower to zero; power 4 over 0.5 s moves about 1
		// unit. The loop leaves early if a newer Hit or another action takes over.
		for (float i = 0; i < pushDuration; i += Time.deltaTime)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(-pushDirection),10.0f*Time.deltaTime);
			transform.Translate(pushDirection*(pushPower-pushPower*i/pushDuration)*Time.deltaTime,Space.World);

			if(isInterruptHit==true)	break;
			if(currentSolidAction != SolidAction.hit)	break;
			yield return null;
		}
		
		// Left true afterwards, so the next Hit skips its one-frame wait.
		isInterruptHit = true;
		
		// Recovery happens only if no other action replaced the hit, and MobAITrans re-applies the
		// current state's settings.
		if(currentSolidAction == SolidAction.hit)
		{
			if(myAnimator != null)
			{
				if(theTarget == null)
				{
					myAnimator.SetInteger("codeNumber",2001);
				}
				else
				{
					myAnimator.SetInteger("codeNumber",201);
				}
			}
			
			if(myHeadLookController != null)
			{
				myHeadLookController.enabled = true;
			}
			MobAITrans(currentMobAIState);
			currentSolidAction = SolidAction.none;
		}
	}

	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		if(myGun != null)
		{
			myGun.timeTo_stopBlindShooting = 0;
		}
		
		if(myNavMeshAgent == null)	
			yield break;

		// Ends any dash or spin. The agent is enabled again because the spin may have left it off,
		// and the base death runs as a separate coroutine.
		StopCoroutine("DashKick");
		myNavMeshAgent.enabled = true;
		
		if(myNavMeshAgent.enabled)	
			myNavMeshAgent.Stop();
		
		StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
		
		yield return false;
	}

	/// <summary>
	/// Hides the shadow, makes the materials transparent and darkens the wing to black over 2 s. It
	/// then spawns the effect from one.gos[21] half a unit below the chosen bone, fades the wing
	/// toward clear for 5 s, stops the particles after 3 s, and destroys both objects.
	/// </summary>
	protected override IEnumerator Decay()
	{
		transform.FindChild("BlobShadow").gameObject.SetActive(false);

		Material thisMaterial = m_pWing_Obj.GetComponent<SkinnedMeshRenderer>().material;
		thisMaterial.shader =  Shader.Find("Transparent/Diffuse");

		Material thisMaterial2 = m_pBody_Obj.GetComponent<SkinnedMeshRenderer>().material;
		thisMaterial2.shader =  Shader.Find("Transparent/Diffuse");

		Transform thisTransform;
		// With ragdoll bones present, the second bone is used as the anchor for the effect.
		if(pushableRagdollBones.Length>0)	thisTransform = pushableRagdollBones[1].transform;
		else	thisTransform = transform;

		Color firstColor = thisMaterial.color;

		for (float i = 0; i < 2.0f; i += Time.deltaTime)//color
		{
			thisMaterial.color = Color.Lerp(firstColor,Color.black,i/2.0f);
			yield return null;
		}

		GameObject effect_ashDisappear = Instantiate(one.gos[21], thisTransform.position+Vector3.down*0.5f, Quaternion.identity) as GameObject;
		effect_ashDisappear.transform.parent = thisTransform;
		effect_ashDisappear.particleSystem.Play();

		bool isDone3 = false;
		for (float i = 0; i < 5; i += Time.deltaTime)
		{
			// Each frame moves a deltaTime fraction of the way toward clear; after 5 s about e^-5,
			// under 1% of the alpha, is left.
			thisMaterial.color = Color.Lerp(thisMaterial.color,Color.clear,Time.deltaTime);
			yield return null;

			if(!isDone3 && i> 3)
			{
				effect_ashDisappear.particleSystem.Stop();
				isDone3 = true;
			}
		}

		Destroy (effect_ashDisappear);
		Destroy (gameObject);
	}
}
