/*
 * A ranged enemy that patrols waypoints, grows alert when it notices a target, chases it and fires
 * explosive projectiles at timed intervals. Start sets up the navigation agent and picks a first
 * state. Update limits AI thinking to a delay based on distance and calls MobAIUpdate, which reads
 * the current state and conditions and calls MobAITrans. MobAITrans applies the speed, path, aim
 * and timeout for the new state, records it and zeroes the think timer, so the next Update thinks
 * again at once. JumpDown takes over movement while currentSolidAction is melee, which blocks AI
 * thinking until it reapplies the current state.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Watcher : Mob
{
    /// <summary>
    /// Prefab cloned by ShotBullet. Each clone gets this mob's target and has a reference back to
    /// this mob on its "Core" child.
    /// </summary>
    public GameObject m_pBulllet;
    /// <summary>
    /// Seconds since the last phase ball. It grows in every unfrozen Update and is reset to 0 only
    /// after ShootPhaseBall fires.
    /// </summary>
    private float m_fAttackCurrTime;
    /// <summary>
    /// Minimum gap between shots. The check runs only when MobAIUpdate runs in a2InStay, so the
    /// real gap can be longer than 2.5 s.
    /// </summary>
    private float m_fAttackAgoTime = 2.5f;

    /// <summary>
    /// Template for the phase ball. Start deactivates it, and ShootPhaseBall clones it and
    /// activates each clone.
    /// </summary>
    public GameObject phaseBall0;   // 오리지날 형광볼
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        myMobType = MobType.watcher;

        // With updateRotation off, the agent never turns the transform. Facing comes from the
        // rotation state and speed that MobAITrans sets for each state.
        myNavMeshAgent.updateRotation = false;
        // The agent stops at off-mesh links instead of crossing them by itself.
        myNavMeshAgent.autoTraverseOffMeshLink = false;

        // Each instance gets its own random value between 2.1 and 5.1 seconds.
        preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);

        phaseBall0.SetActive(false);

        // A hostile mob targets the player at once, and lastSawTime is set to now so that the
        // 10-second chase window in a2OutToIn counts from spawn.
        if (isInitiallyHostile)
        {
            theTarget = one.oneShooterRoot.myTransform;
            lastSawTime = Time.time;
            MobAITrans(MobAIState.a2OutToIn);
        } else
        {
            // A mob that is not hostile starts by walking to moveBackPosition.
            MobAITrans(MobAIState.a1MoveBack);
        }
    }


    protected override void SetParameter(int level)	//	설정, 매개 변수 
    {
        // Worked example at level 10: 110 hit points, evasion -0.20, 130 experience.
        hitPointMax = 100 + level;
        damageMin = 100f;
        damageRandom = 10f;

        evasionRate = -0.30f + 0.01f * level;		//	회피

        // Limit, normal and attack ranges are all 7, so a sight result must fall strictly between
        // 0 and 7 for the mob to shoot.
        range_limit = 7f;		// 7	시야 없앰
        range_normal = 7f;		// 7	시야 없앰
        range_attack = 7f;
        range_close = 4f;		// 근거리

        helpRange = 6f;			//	도움요청 범위

        experiencePoint = 50 + level * 8;

        base.SetParameter(level);
    }


    void ShootPhaseBall()	// Watcher가 쏘는 샷
    {
        shooterRoot theTargetOfShooterRoot = theOne.oneThis.oneShooterRoot;

        // The shot starts one unit ahead of the mob's facing and one unit above the animator's
        // position.
        Vector3 startPosition = myAnimator.transform.position + (transform.forward * 1) + Vector3.up;
        // The aim goes to one unit above the target's pivot. theTarget is read without a null
        // check, so the caller must have a target.
        Quaternion aimRotation = Quaternion.LookRotation(theTarget.position + Vector3.up - startPosition);

        GameObject anElement = Instantiate(phaseBall0, startPosition, aimRotation) as GameObject;
        anElement.name = anElement.name + " noAffect";
        ExplosiveProjectile2 tempExplosiveProjectile = anElement.GetComponent<ExplosiveProjectile2>();
        // The first hit does one more damage than the second. With damageMin at 100, that gives
        // 101 and then 100.
        tempExplosiveProjectile.damageOf1st = (float)damageMin + 1;
        tempExplosiveProjectile.damageOf2nd = (float)damageMin;
        // The clone starts inactive because the template is inactive. It is activated only after
        // its damage values are set.
        anElement.SetActive(true);
    }

	// Update is called once per frame
	void Update ()
    {
        // While the agent is disabled (as in JumpDown's fall), the whole frame is skipped,
        // including UpdateFront and UpdateBack.
        if (!myNavMeshAgent.enabled)
        {
            return;
        }
        UpdateFront();

        // When frozen, UpdateFront has still run, but the attack timer, AI and UpdateBack all
        // pause.
        if (freeze)
        {
            return;
        }

        m_fAttackCurrTime += Time.deltaTime;

        // AI thinking is held off while any solid action runs. JumpDown sets melee for its whole
        // length.
        if (currentSolidAction == SolidAction.none)
        {
            if (Time.time > timeTo_thinkMobAI)
            {
                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);

                // The next think time depends on distance. MobAITrans resets this to 0, so any
                // transition makes the next frame think again.
                timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

                StartOnOffSightRange();
                MobAIUpdate();
            }
        }
        UpdateBack();
    }

    /// <summary>
    /// Does nothing when there is no target. Otherwise the spawned bullet is aimed at the target's
    /// GameObject, and its "Core" child must exist and hold a JHEyeShotCollisionBehaviour.
    /// </summary>
    void ShotBullet()
    {
        if(theTarget == null)
        {
            return;
        }
        GameObject temp = Instantiate(this.m_pBulllet, this.transform.position + Vector3.up, m_pBulllet.transform.rotation) as GameObject;
        PrefabSettings prefabSettings = temp.GetComponent<PrefabSettings>();
        prefabSettings.Target = theTarget.transform.gameObject;
        temp.transform.FindChild("Core").GetComponent<JHEyeShotCollisionBehaviour>().m_pWather = this.gameObject;
    }

    /// <summary>
    /// Coroutine that hits the player from this mob's position, applies the second debuff, and ends
    /// after one yield.
    /// </summary>
    public IEnumerator Debuffing()
    {
        one.oneShooterRoot.StartHit(transform.position, 1, 0, 100);
        one.oneShooterRoot.StartDebuff2();
        yield return false;
    }

    protected override void MobAIUpdate()	//	동작 판정, 업데이트
    {
        // The base update runs first. The switch then reads currentMobAIState after the base has
        // run.
        base.MobAIUpdate();

        switch (currentMobAIState)
        {
            case MobAIState.a0Stay:
                {
                    // If any JHMobMng exists in the scene, the mob alerts at once and calls for
                    // help, without a sight check.
                    if (FindObjectOfType<JHMobMng>() != null)
                    {
                        MobAITrans(MobAIState.a1Alert);
                        StartCoroutine("SendHelpTimer", helpRange);
                    }
					else if (IsAlert() == true)
					{
						MobAITrans(MobAIState.a1Alert);
					}
//	Patrol
					else if (waypointNumber != -1)
					{
						// Patrol resumes only after the rest timer set in a0Move's random pause
						// has run out.
						if (Time.time > timeTo_stopRestLoaming)
						{
							MobAITrans(MobAIState.a0Move);
						}
					}
				}
                break;

			case MobAIState.a0Move:
				{
					if (IsAlert() == true)
					{
						MobAITrans(MobAIState.a1Alert);
					}
					else if (IsDestined() == true)
					{
						MobAITrans(MobAIState.a0Stay);
					}
//	Extend
					else if (Random.Range(0, 10) == 0)
					{
						timeTo_stopRestLoaming = Time.time + 4f;			//	움직일때 바로 앞에 있으면 멈춰서 꼬라지면서 방향 바꿈 [X는 정지] 뒤로 움직이게 함?


						waypointNumber --;
						if (waypointNumber == -1)
						{
							waypointNumber = myMobWaypointSet.waypoints.Length - 1;
						}
						MobAITrans(MobAIState.a0Stay);
					}
				}
				break;

			case MobAIState.a1Stay:
                {

                    if (IsAlert() == true)
                    {
                        MobAITrans(MobAIState.a1Alert);
                    }
                    else if (Time.time > timeTo_timeOut)
                    {
                        MobAITrans(MobAIState.a1MoveBack);
                    }
                }
                break;

            case MobAIState.a1Move:
                {
                    if (IsAlert() == true)
                    {
                        MobAITrans(MobAIState.a1Alert);
                    }
                    else if (IsDestined() == true)
                    {
                        MobAITrans(MobAIState.a1Stay);
                    }
                    else if (one.oneShooterRoot.isDead == true)		//	몹이 길 잃음 방지 임시 코드
                    {
                        MobAITrans(MobAIState.a1MoveBack);
                    }
                }
                break;

            case MobAIState.a1MoveBack:
                {
                    if (IsAlert() == true)
                    {
                        MobAITrans(MobAIState.a1Alert);
                    }
                    else if (IsDestined() == true)
                    {
                        MobAITrans(MobAIState.a0Stay);
                    }
                }
                break;

            case MobAIState.a1Alert:
                {
                    if (theTarget != null)
                    {
                        float currentAngle = CheckSight(theTarget, range_limit);
                    }
                    else
                    {
                        IsAlert();
                    }

                    // The alert delay is 1 s when coming from a0 states and 0.4 s when coming from
                    // a1 states. After it, the target is forced to the player if the player is
                    // closer than range_close (4) or a JHMobMng exists. With a target, the mob
                    // calls for help and chases; without one, a1Move walks to theDestination as
                    // last set.
                    if (Time.time > timeTo_timeOut)
                    {
						if (distanceToPlayer < range_close){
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
                            MobAITrans(MobAIState.a1Move);
                        }
                    }
                }
                break;

            case MobAIState.a2InStay:
                {
                    // theTarget must be non-null here. Entering a2InStay does not clear it.
                    float distance = Vector3.Distance(transform.position, theTarget.position);
                    float currentAngle = CheckSight(theTarget, range_limit);

                    // A sight result of -2 ends the fight and sends the mob home. A result
                    // strictly between 0 and range_attack lets it fire. Any other result restarts
                    // the chase.
                    if (currentAngle == -2)
                    {
                        MobAITrans(MobAIState.a1MoveBack);
                    }
                    else if (currentAngle > 0 && currentAngle < range_attack)
                    {
                        if(m_fAttackCurrTime > m_fAttackAgoTime)
                        {
                            ShootPhaseBall();
                            m_fAttackCurrTime = 0;
                        }
                    }
                    else
                    {
                        StartCoroutine("SendHelpTimer", helpRange);
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                }
                break;

            case MobAIState.a2InMove:
                {
                    // Goes back to a2InStay after the 2 s set when entering a2InMove.
                    if (Time.time > timeTo_timeOut)
                    {
                        MobAITrans(MobAIState.a2InStay);
                    }
                }
                break;

            case MobAIState.a2OutToIn:
                {
                    float currentAngle = CheckSight(theTarget, range_limit);

                    if (currentAngle == -2)
                    {
                        MobAITrans(MobAIState.a1MoveBack);
                    }
                    else if (currentAngle > 0 && currentAngle < range_attack)
                    {
                        MobAITrans(MobAIState.a2InStay);
                    }
                    else if (Time.time < lastSawTime + 10f)
                    {
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                    else if (IsDestined() == true)
                    {
                        MobAITrans(MobAIState.a1Stay);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Applies each state's setup first and stores the state last. The a1Alert setup depends on
    /// that order, because it reads the previous state.
    /// </summary>
    protected override void MobAITrans(MobAIState stState)	//	동작 변화 일괄
    {
        switch (stState)
        {
            case MobAIState.a0Stay:
                {
                    // Entering idle drops the target. The mob only searches slowly when
                    // isTurningFace is set.
                    theTarget = null;

                    myNavMeshAgent.Stop();

                    if (isTurningFace == true)
                    {
                        myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
                        currentSetRotationState = SetRotationState.toAim;
                    }
                    else
                    {
                        myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                        currentSetRotationState = SetRotationState.none;
                    }
                    rotateSpeed = 0.5f;
                }
                break;
            case MobAIState.a0Move:
                {
                    // With a JHMobMng present, the break skips the path setup, but
                    // currentMobAIState still becomes a0Move.
                    if (FindObjectOfType<JHMobMng>() != null)
                    {
                        break;
                    }
                    timeTo_timeOut = Time.time + 100f;
                    // The current waypoint becomes both the destination and the home point for
                    // a1MoveBack. Then the index moves on and wraps. With 4 waypoints and index 3,
                    // the mob heads to waypoint 3 and the index becomes 0.
                    moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
                    waypointNumber++;

                    if (waypointNumber == myMobWaypointSet.waypoints.Length)
                    {
                        waypointNumber = 0;
                    }
                    theDestination = moveBackPosition;
                    myNavMeshAgent.speed = 1f;

                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 0.5f;
                }
                break;
            case MobAIState.a1Stay:
                {
                    // The mob searches in place for 10 s. a1Stay in MobAIUpdate leaves when this
                    // runs out.
                    timeTo_timeOut = Time.time + 10f;
                    theTarget = null;
                    myNavMeshAgent.Stop();

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a1Move:
                {
                    timeTo_timeOut = Time.time + 20f;
                    myNavMeshAgent.speed = 2f;

                    myNavMeshAgent.SetDestination(theDestination);

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a1MoveBack:
                {
                    timeTo_timeOut = Time.time + 100f;
                    theDestination = moveBackPosition;
                    myNavMeshAgent.speed = 1.2f;

                    myNavMeshAgent.SetDestination(theDestination);

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a1Alert:
                {
                    // The alert delay depends on the state being left: 1 s from a0Stay or a0Move,
                    // 0.4 s from a1 states. From any other state, timeTo_timeOut stays as it was.
                    switch (currentMobAIState)
                    {
                        case MobAIState.a0Stay:
                            {
                                timeTo_timeOut = Time.time + 1f;
                            }
                            break;
                        case MobAIState.a0Move:
                            {
                                timeTo_timeOut = Time.time + 1f;			//	이동 중 일 때
                            }
                            break;
                        case MobAIState.a1Stay:
                            {
                                timeTo_timeOut = Time.time + 0.4f;
                            }
                            break;
                        case MobAIState.a1Move:
                            {
                                timeTo_timeOut = Time.time + 0.4f;
                            }
                            break;
                        case MobAIState.a1MoveBack:
                            {
                                timeTo_timeOut = Time.time + 0.4f;
                            }
                            break;
                    }

                    myNavMeshAgent.Stop();

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 2f;

                    Warning();
                }
                break;
            case MobAIState.a2InStay:
                {
                    // No timeout is set for a2InStay. Only the sight check in MobAIUpdate ends
                    // this state.
                    moveDirection = Vector3.zero;
                    myNavMeshAgent.Stop();

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a2InMove:
                {
                    timeTo_timeOut = Time.time + 2f;
                    myNavMeshAgent.speed = 1.2f;

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a2InToOut:
                {
                    timeTo_timeOut = Time.time + 6f;
                    myNavMeshAgent.speed = 1.2f;

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a2OutStay:
                {
                    moveDirection = Vector3.zero;
                    myNavMeshAgent.Stop();

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 2f;
                }
                break;
            case MobAIState.a2OutToIn:
                {
                    // In scene "Frame005" with "Object_SF_core" present, mobs with an even
                    // indexNumber target the player and those with an odd one target the core.
                    // Without the core, all of them target the player. In other scenes,
                    // CheckVictim chooses the target.
                    if (Application.loadedLevelName == "Frame005")
                    {// 프레임 005의 요원
                        GameObject temp = GameObject.Find("Object_SF_core");

                        if (temp != null)
                        {
                            if (indexNumber % 2 == 0)
                            {
                                theTarget = one.oneShooterRoot.myTransform;
                            }
                            else
                            {
                                theTarget = temp.transform;
                            }
                        }
                        else
                        {
                            theTarget = one.oneShooterRoot.myTransform;
                        }
                    }
                    else
                    {
                        CheckVictim();
                    }
                    timeTo_timeOut = Time.time + 20f;
                    // theTarget must be set by the step above. The path goes to where the target
                    // is now and is updated only by entering this state again.
                    theDestination = theTarget.position;
                    myNavMeshAgent.speed = 2.4f;

                    myNavMeshAgent.SetDestination(theDestination);

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 2f;
                }
                break;
        }
        currentMobAIState = stState;

        // A zero think time makes the next Update with no solid action call MobAIUpdate at once.
        timeTo_thinkMobAI = 0f;
    }

    protected override void MecanimMoveBT()	//	기계 운용, 에니메이션
    {
        if (myAnimator == null)
        {
            return;
        }
        if (myAnimator.enabled == false)
        {
            return;
        }

        // The animator's "speed" parameter takes the agent's actual velocity magnitude, so it
        // reads 0 whenever the agent is stopped.
        float tempSpeedForward = myNavMeshAgent.velocity.magnitude;
        myAnimator.SetFloat("speed", tempSpeedForward);
    }

	/// <summary>
	/// Coroutine that moves the mob toward position at 1 unit/s for up to 10 s. It checks for
	/// ground each frame with a 3.5-unit ray cast down from one unit above the pivot. It drops with
	/// speed that grows 12 units/s each second, lands when the ray's hit distance drops below 1.2,
	/// and then returns control to the AI.
	/// </summary>
	protected IEnumerator JumpDown(Vector3 position)
	{
		currentSolidAction = SolidAction.melee;

		myNavMeshAgent.Stop();

		timeTo_Distortion = Time.time + 2f;
		StartDistortion(false, 0.6f);

		Vector3 direction = position - transform.position;
		direction.y = 0;
		direction.Normalize();

		// Ground phase: 0 means still on the starting ground, 1 means falling after leaving it,
		// and 2 means new ground is under the mob.
		byte ground = 0;

		float fallSpeed = 0;

		float speed = 1;
		float duration = 10;

		for (float time = 0; time < duration; )
		{
			transform.Translate(direction * speed * Time.deltaTime, Space.World);

			RaycastHit hit;
			// Ground is tested only against the mask in layerMasks[11]. Anything else under the
			// mob counts as empty air.
			if (Physics.Raycast(transform.position + Vector3.up * 1f, Vector3.down, out hit, 3.5f, one.layerMasks[11].value))
			{
				// The first hit after a fall moves to phase 2 and doubles the sideways speed to 2
				// units/s.
				if (ground == 1)
				{
					speed = 2;
					ground++;
				}
				if (ground == 2)
				{
					fallSpeed += 12 * Time.deltaTime;
					transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);
					// Keeps the mob from sinking below height 0. For example, at y = -0.5 it is
					// moved up by 0.6, back to 0.1. Translate without a Space argument moves in
					// the mob's local axes.
					if (transform.position.y < 0)
					{
						transform.Translate(Vector3.up * (transform.position.y * -1 + 0.1f));
					}
					// The ray starts one unit above the pivot, so a hit closer than 1.2 means the
					// pivot is about 0.2 above the surface.
					if (hit.distance < 1.2f)
					{
						break;
					}
				}
			}
			else
			{
				if (ground == 0)
				{
					ground++;

					// Leaving the ground turns off the nav agent and the shootable object, so the
					// mob is not steered and cannot be hit while it falls.
					myNavMeshAgent.enabled = false;
					myShootableObject.gameObject.SetActive(false);
				}
				else
				{
					fallSpeed += 12 * Time.deltaTime;
					transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);
					if (transform.position.y < 0)
					{
						transform.Translate(Vector3.up * (transform.position.y * -1 + 0.1f));
					}
				}
			}
			yield return null;
			// Time is counted after the yield, so the 10 s limit counts frames that have already
			// been shown.
			time += Time.deltaTime;
		}

		yield return new WaitForSeconds(0.1f);

		// After a 0.1 s settle, the agent, hitbox and AI are restored, in that order.
		myNavMeshAgent.enabled = true;
		myShootableObject.gameObject.SetActive(true);
        currentSolidAction = SolidAction.none;

		// Reapplying the current state brings back its agent speed and destination, and zeroes the
		// think timer so the AI thinks on the next frame.
		MobAITrans(currentMobAIState);
	}

 
}
