/*
 * Runs one zombie enemy. Start picks the first AI state, a random texture and the body child.
 * Update checks for melee every 0.2 s and lets MobAIUpdate decide state changes after a delay set
 * by the distance to the shooter. MobAITrans applies each new state's animation, navigation and
 * target. StartHit turns damage into a hit reaction, a death or a one-time switch to crawling.
 * JumpDown crosses off-mesh links by hand. currentSolidAction is shared by all of these: while it
 * is not none, Update does no melee or AI work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mob_Zombie : Mob
{
	private bool m_bFakeDeading;
	/// <summary>
	/// When true, a killing hit may turn a standing zombie into a crawler instead of killing it
	/// (see StartHit).
	/// </summary>
	public bool m_bCanCraw = false;	
	/// <summary>
	/// Set in Start to the "ShootableObject body" child; it is moved down one unit when the zombie
	/// starts crawling.
	/// </summary>
	private GameObject m_pEye;
	/// <summary>
	/// Percent chance, compared against Random.Range(0, 100); 30 gives about a 30% chance of
	/// crawling.
	/// </summary>
	private float m_fCrawPersent = 30.0f;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		myMobType = MobType.zombie;

		// With automatic traversal off, the agent stops on off-mesh links, so Update can see
		// isOnOffMeshLink and run JumpDown itself.
		myNavMeshAgent.autoTraverseOffMeshLink = false;

		if (isInitiallyHostile)
		{
			// A zombie that is hostile from the start targets the shooter and records the sight
			// time before it starts chasing.
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			
			MobAITrans(MobAIState.a2OutToIn);
		}
		else
		{
			MobAITrans(MobAIState.a0Stay);			
		}
		
		if (isSlowZombie) MakeSlowZombie();
		if (mustFakeDead) StartCoroutine(FakeDead());
		
		// The int overload of Random.Range excludes its max, so the index is 0 to 3 and textures
		// needs at least four entries.
		myMaterial.mainTexture = textures[Random.Range(0,4)];

        m_pEye = transform.FindChild("ShootableObject body").gameObject;
	}

	protected override void SetParameter(int level)
	{
		// Example at level 10: hitPointMax 150, evasionRate -0.45, experiencePoint 70; evasionRate
		// stays negative below level 100.
		hitPointMax = (float)(100 + 5 * level);
		damageMin = 80f;
		damageRandom = 10f;
		evasionRate = 0.005f * level - 0.5f;
		range_limit = 7f;
		range_normal = 4f;
		range_attack = 1f;
		range_close = 0.4f;
		helpRange = 3f;
		experiencePoint = 10 + level * 6;
		
		base.SetParameter(level);
	}

	// Update is called once per frame
	private void Update ()
	{
		base.UpdateFront();
		
		//check melee
		if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
		{
			// Zombies in a0Stay never start melee.
			if (currentMobAIState != MobAIState.a0Stay)
			{
				Collider theCollider = CheckMelee();
				if (theCollider != null)
				{
					// The shooter is always attacked. Another zombie makes this one wait with
					// DontMove. Any other collider is attacked only by a non-crawler.
					if (theCollider.GetComponent<shooterRoot>() != null)
					{
						StartCoroutine("Melee", theCollider);
					}
					else if (theCollider.GetComponentInParent<Mob_Zombie>() != null)
					{
						StartCoroutine("DontMove", true);
					}
					else if (isCrawlZombie == false)
					{
						StartCoroutine("Melee", theCollider);
					}
				}
			}
			
			//Funnel
			if (myNavMeshAgent.isOnOffMeshLink)
			{
				// This check sits inside the 0.2 s throttle. JumpDown sets currentSolidAction to
				// melee, so it cannot start again until it finishes.
				StartCoroutine("JumpDown", myNavMeshAgent.currentOffMeshLinkData.endPos);
			}
			
			timeTo_CheckMelee = Time.time + 0.2f;
		}
			
		//galculate distance to the player
		if(currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI)
		{
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			// The next AI think time is pushed out by DelayOfDistance of the current distance.
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

			MobAIUpdate();
		}

		if (isCrawlZombie)
		{
			// Set every frame so the crawl animation always plays at 2.5x speed.
			myAnimation[crawlAnimationName].speed = 2.5f;
		}

		
		base.UpdateBack();
	}
	
	protected override void MobAIUpdate ()
	{
		base.MobAIUpdate();
		
		switch (currentMobAIState)
		{
			case MobAIState.a0Stay:
			
				if (IsAlert())
				{
 					MobAITrans(MobAIState.a2OutToIn);
				}
				else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
				{
					MobAITrans(MobAIState.a0Move);
				}

			break;
			
			case MobAIState.a0Move:
			
				if (IsAlert())
				{
					MobAITrans(MobAIState.a2OutToIn);
				}
				else if (IsDestined())
				{
					MobAITrans(MobAIState.a0Stay);
				}
				else if (Random.Range(0, 4) == 0)
				{
					timeTo_stopRestLoaming = Time.time + 2;
					waypointNumber--;
					if (waypointNumber == -1) waypointNumber = myMobWaypointSet.waypoints.Length - 1;

					MobAITrans(MobAIState.a0Stay);
				}
			break;
			
			
			case MobAIState.a2OutToIn:
				
				// Rescue mode targets the nearest living child of "NPC" within 1000 units, or the
				// shooter if the shooter is nearer.
				if (one.oneShooterRoot.isRescueMode)
				{
					Transform npcs = GameObject.Find("NPC").transform;
	
					if (npcs != null)
					{
						float tFloat = 1000;
						Transform tTransform = null;
		
						for(int i = 0;i < npcs.childCount;i++)
						{
							float distance = Vector3.Distance(npcs.GetChild(i).position, transform.position);
							if (distance < tFloat && !npcs.GetChild(i).GetComponent<RescueBot>().isDead)
							{
								tFloat = distance;
								tTransform = npcs.GetChild(i);
							}
						}
	
						if ( one.oneShooterRoot.DistanceToPlayer(transform.position) < tFloat)
						{
							theTarget = one.oneShooterRoot.myTransform;
						}
						else
						{
							theTarget = tTransform;
						}
					}
				}

				if (FindObjectOfType<JHMobMng>() != null)
				{
					theTarget = one.oneShooterRoot.transform;
				}

				if (theTarget == null)
				{
					MobAITrans(MobAIState.a0Stay);
					return;
				}

				
				float distanceToTarget = CheckSight(theTarget, range_normal);
						
				// A CheckSight result of -2 sends the zombie back to a0Stay. Otherwise it re-paths
				// to the target's current position on every think.
				if (distanceToTarget == -2)
				{
					MobAITrans(MobAIState.a0Stay);
					return;
				}
				
				theDestination = theTarget.position;
				myNavMeshAgent.SetDestination(theDestination);
				
				
			break;
			
			default: break;
		}
	}
	
	
	protected override void MobAITrans (MobAIState stState)
	{
		switch (stState)
		{
			case MobAIState.a0Stay:
						
				myAnimation.CrossFade(idleAnimationName);
				// Entering a0Stay halts the agent as well as playing idle.
				myNavMeshAgent.Stop();

			break;
			
			case MobAIState.a0Move:
	
				if (isCrawlZombie)
				{
					myAnimation.CrossFade(crawlAnimationName);
				}
				else
				{
					myAnimation.CrossFade(runAnimationName);
				}

				if (FindObjectOfType<JHMobMng>() != null)
				{
					break;
				}
				
				timeTo_timeOut = Time.time + 100;

				// Reads the current waypoint, then advances with wraparound: with 3 waypoints and
				// waypointNumber 2, it heads to waypoint 2 and the number becomes 0.
				moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
				waypointNumber++;
				if (waypointNumber == myMobWaypointSet.waypoints.Length) waypointNumber = 0;

				theDestination = moveBackPosition;
				
				// Wandering uses a slow speed of 1 and no obstacle avoidance.
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed = 1f;
				
				myNavMeshAgent.SetDestination(theDestination);
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				
				currentSetRotationState = SetRotationState.forward;
				rotateSpeed = 10;
					
			break;
			
			case MobAIState.a2OutToIn:

				if (isCrawlZombie)
				{
					myAnimation.CrossFade(crawlAnimationName);
				}
				else
				{
					myAnimation.CrossFade(runAnimationName);
				}
				
				if (Application.loadedLevelName == "Frame005")
				{
					GameObject theThing = GameObject.Find("Object_SF_core");

					if (theThing != null && isCrawlZombie == false)
					{
						// Even indexNumber targets the shooter and odd targets the scene object,
						// so non-crawlers split between the two; crawlers always target the
						// shooter.
						if (indexNumber % 2 == 0)
						{
							theTarget = one.oneShooterRoot.myTransform;
						}
						else
						{
							theTarget = theThing.transform;
						}
					}
					else
					{
						theTarget = one.oneShooterRoot.myTransform;
					}
				}
				else if (Application.loadedLevelName == "Stage1-2")
				{
					GameObject theThing = GameObject.Find("MonolithOfGreatEvil");
					
					if (theThing != null && isCrawlZombie == false)
					{
						if (indexNumber % 2 == 0)
						{
							theTarget = one.oneShooterRoot.myTransform;
						}
						else
						{
							theTarget = theThing.transform;
						}
					}
					else
					{
						theTarget = one.oneShooterRoot.myTransform;
					}
				}
				else if (Application.loadedLevelName == "Factory1")
				{
					// Same nearest-within-1000 choice as rescue mode, but over "Victims" children
					// and with no dead check.
					Transform victims = GameObject.Find ("Victims").transform;

					if (victims != null)
					{
						float tFloat = 1000;
						Transform tTransform = null;

						for (int i = 0; i < victims.childCount; i++)
						{
							float distance = Vector3.Distance(victims.GetChild(i).position, transform.position);
							if (distance < tFloat)
							{
								tFloat = distance;
								tTransform = victims.GetChild(i);
							}
						}

						if (one.oneShooterRoot.DistanceToPlayer(transform.position) < tFloat)
						{
							theTarget = one.oneShooterRoot.myTransform;
						}
						else
						{
							theTarget = tTransform;
						}
					}
					else
					{
						theTarget = one.oneShooterRoot.myTransform;
					}
				}
				else
				{
					theTarget = one.oneShooterRoot.myTransform;
				}

			break;
			
			default: break;	
		}

		currentMobAIState = stState;
		timeTo_thinkMobAI = 0; // immediate update of mob AI
	}


	protected override void MecanimMoveBT ()
	{
		if (myAnimator == null) return;
		
		if (myAnimator.enabled == false) return;
		
		// Horizontal agent velocity in local space, scaled by its own magnitude × 0.6. At 2 m/s
		// straight ahead, vectorZ = 2 × 1.2 = 2.4, or 4.8 for a crawler.
		Vector3 mob_velocity = myNavMeshAgent.velocity;
		mob_velocity.y = 0;
		Vector3 mob_relativevelocity = transform.InverseTransformDirection(mob_velocity);
		float speedRate = mob_velocity.magnitude * 0.6f;

		if (isCrawlZombie)
		{
			speedRate *= 2.0f;
		}
		
		myAnimator.SetFloat("vectorX",mob_relativevelocity.x * speedRate);
		myAnimator.SetFloat("vectorZ",mob_relativevelocity.z * speedRate);
	}
	
	public override void StartHit (float damage, AttackType attackType, Vector3 fromPosition)
	{
		// Hits are ignored during any solid action other than none, melee or dontMove. JumpDown
		// sets melee, so a jumping zombie can still be hit.
		if (currentSolidAction != SolidAction.none && currentSolidAction != SolidAction.melee && currentSolidAction != SolidAction.dontMove) return;
		
		StopMelee();
		
		hitPoint -= damage;
		if( hitPoint < 0 ) hitPoint = 0;
		 
		// Horizontal unit vector pointing away from the attacker.
		Vector3 directionToDie = transform.position - fromPosition;
		directionToDie.y = 0;
		directionToDie.Normalize();
		
		timeOf_lastWarning = Time.time;

		if( hitPoint > 0 )
		{
			int animationNumber = 110;

			// Alternates between reaction animations 110 and 111 on consecutive hits.
			isHit1 = !isHit1;
			if (isHit1)
			{
				animationNumber = 111;
			}

			switch(attackType)
			{
			case AttackType.bullet:
				StartCoroutine(Hit(animationNumber, directionToDie, 1, 0.2f, 0));
				break;
			case AttackType.explosion:
				StartCoroutine(Hit(animationNumber, directionToDie, 3, 0.6f, 0));
				break;
			case AttackType.melee:
				StartCoroutine(Hit(animationNumber, directionToDie, 3, 0.6f, 0));
				break;
			case AttackType.meleeF:
				StartCoroutine(Hit(animationNumber, directionToDie, 4, 1.0f, 0));
				break;
			case AttackType.dash:
				StartCoroutine(Hit(animationNumber, directionToDie, 6, 1.2f, 0));
				break;
			default: 
				break;
			}
		}
		else
		{
			if (isCrawlZombie == false && m_bCanCraw == true)
			{
				if (Random.Range(0.0f, 100.0f) < m_fCrawPersent)
				{
                    if (isCrawlZombie == false)
                    {
                        m_pEye.transform.position -= Vector3.up;
                    }
					isCrawlZombie = true;
					StartCoroutine(FakeDeadForCrawl());
					
					hitPoint = hitPointMax / 2.1f;
					return;
				}
			}

			if( myNavMeshAgent != null )
			{
				switch(attackType)
				{
				case AttackType.bullet:
					StartCoroutine(HitDie(0, directionToDie, audioClips[1]));
					break;
				case AttackType.explosion:
					StartCoroutine(HitDie(0, directionToDie, audioClips[1]));
					break;
				case AttackType.melee:
					StartCoroutine(HitDie(0, directionToDie, audioClips[1]));
					break;
				case AttackType.meleeF:
					StartCoroutine(HitDie(5, directionToDie, audioClips[1]));
					break;
				case AttackType.dash:
					StartCoroutine(HitDie (4, directionToDie, audioClips[1]));
					break;
				default: 
					break;
				}
			}
			else
			{
				HitDestruct();
			}
		}
	}
	
	protected IEnumerator JumpDown(Vector3 position)
	{
		// The melee action blocks Update's melee and AI work until the jump ends.
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();
		
		Vector3 direction = position - transform.position;
		direction.y = 0;
		direction.Normalize();
			
		//Jump
		byte ground = 0;float fallSpeed = 0;
		float speed = 1f;
		
		// The loop is capped at 10 seconds in case no landing is detected.
		float duration = 10f;
		for(float fTime = 0; fTime < duration; fTime += Time.deltaTime)
		{	
			transform.Translate(direction * speed * Time.deltaTime, Space.Self);
			
			RaycastHit hit;
			if(Physics.Raycast(transform.position + Vector3.up * 1f, Vector3.down, out hit, 3.5f, one.layerMasks[11]))
			{
				if(ground==1)
				{
					myAnimation.CrossFade(fakeDeadAnimationName);
					speed = 2f;
					ground++;
				}
				
				if(ground==2)
				{
					// Falling accelerates at 12 units/s².
					fallSpeed += 12 * Time.deltaTime;					
					transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);
					// Pushes the zombie back up to y = 0.1 if it sinks below zero; at y = -0.3 it
					// moves up 0.4.
					if(transform.position.y<0)transform.Translate(Vector3.up * (transform.position.y * -1 + 0.1f));
					if (hit.distance < 1.2f)
					{
						audio.PlayOneShot(audioClips[4]);
						break;
					}
				}
			}
			else if(ground == 0)
			{
				ground++;
				myNavMeshAgent.enabled = false;
				myShootableObject.gameObject.SetActive(false);
			}
			else
			{
				fallSpeed += 12 * Time.deltaTime;			
				transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);
				if(transform.position.y<0)transform.Translate(Vector3.up * (transform.position.y * -1 + 0.1f));
			}
			
			yield return null;
		}
		
		// After landing or timing out, waits 1 s, plays the wake animation, waits 1 s more,
		// restores the agent and shootable, then re-enters the current state to reapply its setup.
		yield return new WaitForSeconds(1f);
		myAnimation.CrossFade(wakeDeadAnimationName);
		yield return new WaitForSeconds(1f);
		myNavMeshAgent.enabled = true;
		myShootableObject.gameObject.SetActive(true);
		currentSolidAction = SolidAction.none;
		MobAITrans(currentMobAIState);

	}
}
