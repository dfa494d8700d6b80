/*
 * Drives an enemy mob with a state machine that is polled from Update rather than run every frame.
 * Update performs melee checks every 0.2 s and AI "thinking" at a delay that depends on distance
 * to the player. Each think calls MobAIUpdate, which picks the next state; MobAITrans then applies
 * that state's entry actions to the NavMeshAgent, aim point and rotation. A dash timer, advanced
 * on think ticks, alternates waiting periods with dashes, during which MecanimMoveBT forces the
 * agent speed to 1.5 times the speed captured when the dash began. On an off-mesh link, the
 * JumpDown coroutine moves the transform by hand and holds currentSolidAction, which blocks melee
 * and thinking until it hands control back.
 */
using System.Collections;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Scythe : Mob
{
    /// <summary>
    /// Seconds accumulated in the current dash phase, whether waiting or dashing; it only grows on
    /// think ticks, by the real time since the previous tick.
    /// </summary>
    private float m_fCurrDashTime;

    /// <summary>
    /// Waiting time before a dash starts; SetParameter replaces the 10 s initializer with a random
    /// value between 5 and 10 s.
    /// </summary>
    private float m_fAgoDashTime = 10.0f;

    /// <summary>
    /// Length of a dash phase, compared with m_fCurrDashTime only while m_bDash is set.
    /// </summary>
    private float m_fDoDashTime = 3.0f;

    /// <summary>
    /// Agent speed captured at dash start, multiplied by 1.5; a 2 m/s walk becomes 3 m/s, and
    /// MecanimMoveBT applies it each call while dashing.
    /// </summary>
    private float m_fDashSpeed;

    /// <summary>
    /// True during a dash phase, false while waiting for the next one.
    /// </summary>
    private bool m_bDash;

    /// <summary>
    /// Time.time of the previous think tick, used to measure how much to add to m_fCurrDashTime.
    /// </summary>
    private float m_fLastThinkTime;

    protected override void Start()
    {
        // 파라메터
        base.Start();

        myMobType = MobType.scythe;
        // Seeded here so the first dash interval is measured from spawn rather than from time
        // zero.
        m_fLastThinkTime = Time.time;
        // Facing is driven by currentSetRotationState and rotateSpeed, so the agent must not
        // rotate the body; off-mesh links are crossed by JumpDown instead of by automatic
        // traversal.
        myNavMeshAgent.updateRotation = false;
        myNavMeshAgent.autoTraverseOffMeshLink = false;
        // Randomized per instance so several mobs do not turn their sight in step.
        preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);

        // Hostile spawns skip the patrol. Setting lastSawTime to now lets a2OutToIn keep chasing
        // for 10 s even before the player is seen.
        if (isInitiallyHostile)
        {
            theTarget = one.oneShooterRoot.myTransform;
            lastSawTime = Time.time;
            MobAITrans(MobAIState.a2OutToIn);
        }
        else
        {
            // Non-hostile mobs start by walking to moveBackPosition, which ends in a0Stay once
            // IsDestined reports arrival.
            MobAITrans(MobAIState.a1MoveBack);
        }
    }

    /// <summary>
    /// Scales stats by level before the base class runs. For example, at level 10 hit points are
    /// 170, evasion is 0.1 + 0.08 = 0.18 and experience is 25 + 80 = 105.
    /// </summary>
    protected override void SetParameter(int level)
    {
        //# Health		
        hitPointMax = 150 + 2 * level;
        //# Power
        damageMin = 100f;
        damageRandom = 10f;

        //# Evade
        evasionRate = 0.1f + 0.008f * (float)level;

        //# SIGHT
        range_limit = 7;
        range_normal = 6;
        // A CheckSight result above 0 and below this distance counts as "in reach" in the a2
        // states.
        range_attack = 1;
        range_close = 0.4f;
        helpRange = 5f;

        // Drawn once per SetParameter call, so mobs of the same level still dash on different
        // rhythms.
        m_fAgoDashTime = Random.Range(5.0f, 10.0f);

        //# exp
        experiencePoint = 25 + (level * 8);

        // Called last so the base class sees the values assigned above.
        base.SetParameter(level);
    }

    void Update()
    {
        // While the agent is disabled, such as during JumpDown's fall, the whole update is
        // skipped, including the dash timer and AI thinking.
        if (!myNavMeshAgent.enabled)
        {
            return;
        }

        UpdateFront();

        //## Melee Strike ############## 
        if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
        {
            // When holding position next to the target, a distorted mob restarts its distortion,
            // with a 2 s timer, instead of striking; otherwise whatever CheckMelee returned is
            // attacked.
            if (currentMobAIState == MobAIState.a2InStay)
            {
                if (isDistorted)
                {
                    timeTo_Distortion = Time.time + 2f;
                    StartDistortion(false, 0.6f);
                }
                else
                {
                    Collider getCol = CheckMelee();
                    if (getCol != null)
                    {
                        if (getCol.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
                        {
                            StartCoroutine(Melee(getCol));
                        }
                        else
                        {
                            StartCoroutine(Melee(getCol));
                        }
                    }
                }
            }
            else
            {
                // Outside a2InStay, the mob only strikes a collider whose rigidbody holds a
                // ShootableObject whose master carries a RescueBot. If the mob is distorted, the
                // strike also restarts distortion with a 6 s timer.
                Collider isHuman = CheckMelee();
                if (isHuman != null && isHuman.attachedRigidbody != null)
                {
                    ShootableObject getShootableObject = isHuman.attachedRigidbody.GetComponent<ShootableObject>();
                    if (getShootableObject != null && getShootableObject.myShotMaster != null && getShootableObject.myShotMaster.GetComponent<RescueBot>() != null)
                    {
                        StartCoroutine("Melee", isHuman);
                        if (isDistorted)
                        {
                            timeTo_Distortion = Time.time + 6f;
                            StartDistortion(false, 0.6f);
                        }
                    }
                }
            }

            // Links are detected inside the 0.2 s tick. JumpDown sets currentSolidAction, so this
            // block cannot start it a second time while it runs.
            if (myNavMeshAgent != null && myNavMeshAgent.enabled && myNavMeshAgent.isOnOffMeshLink)
            {
                StartCoroutine("JumpDown", myNavMeshAgent.currentOffMeshLinkData.endPos);
            }

            // Re-arms the melee tick whether or not anything was struck.
            timeTo_CheckMelee = Time.time + 0.2f;
        }

        if (currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI)
        {
            distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
            // The next think time depends on distance through DelayOfDistance, so the AI reacts at
            // different rates depending on how far away the player is.
            timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

            StartOnOffSightRange();

            MobAIUpdate();


            // Adds the real time between ticks. For ticks at 12.0 s and 12.5 s, 0.5 s is added,
            // regardless of how many frames passed.
            m_fCurrDashTime += Time.time - m_fLastThinkTime;
            m_fLastThinkTime = Time.time;

            if (!m_bDash)
            {
                // With m_fAgoDashTime at 7.3, the dash begins on the first tick after 7.3 s has
                // accumulated. The speed is captured only if the agent is enabled at that moment.
                if (m_fCurrDashTime > m_fAgoDashTime)
                {
                    m_fCurrDashTime = 0.0f;

                    m_bDash = true;

                    if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                    {
                        m_fDashSpeed = myNavMeshAgent.speed;
                        m_fDashSpeed *= 1.5f;
                    }
                }
            }
            else
            {
                // Ending the dash only stops MecanimMoveBT from overriding the speed. The agent
                // keeps its current speed until a state entry in MobAITrans sets a new one.
                if (m_fCurrDashTime > m_fDoDashTime)
                {
                    m_fCurrDashTime = 0.0f;
                    m_bDash = false;
                }
            }
        }

        UpdateBack();
    }

    /// <summary>
    /// Each case tests its conditions in priority order, and only the first matching transition is
    /// taken on a given tick.
    /// </summary>
    protected override void MobAIUpdate()
    {
        base.MobAIUpdate();
        CheckVictim();

        switch (currentMobAIState)
        {
            //# [0STAY]
            case MobAIState.a0Stay:

                // Any JHMobMng in the scene makes a resting mob alert at once and call for help
                // within helpRange. FindObjectOfType searches the scene on every think tick in
                // this state.
                if (FindObjectOfType(typeof(JHMobMng)) != null)
                {
                    MobAITrans(MobAIState.a1Alert);
                    StartCoroutine("SendHelpTimer", (float)helpRange);
                }

                else if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
                {
                    // A waypointNumber of -1 means the mob has no patrol route, so it rests
                    // indefinitely.
                    MobAITrans(MobAIState.a0Move);
                }

                SetDistortion();

                break;

            //# [0MOVE]
            case MobAIState.a0Move:

                if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (IsDestined())
                {
                    // On arrival, the sound in audioClips[3] plays half of the time.
                    if (Random.Range(0, 100) < 50)
                    {
                        audio.PlayOneShot(audioClips[3]);
                    }

                    MobAITrans(MobAIState.a0Stay);
                }
                else if (Random.Range(0, 4) == 0)
                {
                    // There is a one-in-four chance per tick to cut the leg short and rest for 2
                    // s. Entering a0Move had already advanced the index, so stepping it back makes
                    // the next a0Move aim at the same waypoint; an index of -1 wraps to the last
                    // waypoint.
                    timeTo_stopRestLoaming = Time.time + 2f;
                    waypointNumber--;
                    if (waypointNumber == -1)
                    {
                        waypointNumber = myMobWaypointSet.waypoints.Length - 1;
                    }

                    MobAITrans(MobAIState.a0Stay);
                }

                ThinkDistortion(true);

                break;

            //# [1Stay]
            case MobAIState.a1Stay:

                if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (Time.time > timeTo_timeOut)
                {
                    // After the 4 s timeout set on entry, the mob drops back to calm.
                    MobAITrans(MobAIState.a0Stay);
                }

                break;

            //# [1MOVE]
            case MobAIState.a1Move:

                if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (IsDestined())
                {
                    if (Random.Range(0, 100) < 50)
                    {
                        audio.PlayOneShot(audioClips[3]);
                    }

                    MobAITrans(MobAIState.a1Stay);
                }
                else if (one.oneShooterRoot.isDead)
                {
                    // Once the player is dead, the mob returns to its last patrol point.
                    MobAITrans(MobAIState.a1MoveBack);
                }

                ThinkDistortion(true);

                break;

            //# [1MOVEBACK]
            case MobAIState.a1MoveBack:

                if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (IsDestined())
                {
                    MobAITrans(MobAIState.a0Stay);
                }

                break;

            //# [1ALERT]
            case MobAIState.a1Alert:

                // Refreshes sight on an existing target, or otherwise lets IsAlert look for one,
                // during the alert delay.
                if (theTarget != null)
                {
                    CheckSight(theTarget, range_limit);
                }
                else
                {
                    IsAlert();
                }

                // The delay was set on entering a1Alert, at 1 s from calm states or 0.4 s from
                // alert-level states; once it passes, the mob either chases or investigates.
                if (Time.time > timeTo_timeOut)
                {
                    // A player closer than range_close (0.4) becomes the target even if it was not
                    // seen.
                    if (distanceToPlayer < range_close)
                    {
                        theTarget = one.oneShooterRoot.myTransform;
                    }

                    if (FindObjectOfType(typeof(JHMobMng)) != null)
                    {
                        theTarget = one.oneShooterRoot.myTransform;
                    }

                    if (theTarget != null)
                    {
                        StartCoroutine("SendHelpTimer", (float)helpRange);
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                    else
                    {
                        // With no target, the mob walks to the last value of theDestination.
                        MobAITrans(MobAIState.a1Move);
                    }
                }

                break;

            //# [2IN_STAY]
            case MobAIState.a2InStay:

                // A result of -2 sends the mob home, and a result in (0, range_attack) keeps it in
                // place. For example, 0.8 stays, while 1.3 or 0 resumes the chase.
                float checkSituation = CheckSight(theTarget, range_limit);

                if (checkSituation == -2)
                {
                    MobAITrans(MobAIState.a1MoveBack);
                }
                else if (!(checkSituation > 0 && checkSituation < range_attack))
                {
                    StartCoroutine("SendHelpTimer", (float)helpRange);
                    MobAITrans(MobAIState.a2OutToIn);
                }

                break;

            //# [2OUT_IN]
            case MobAIState.a2OutToIn:

                CheckVictim();

                float checkSituation2 = CheckSight(theTarget, range_limit);

                if (checkSituation2 == -2)
                {
                    MobAITrans(MobAIState.a1MoveBack);
                }
                else if (checkSituation2 > 0 && checkSituation2 < range_attack)
                {
                    MobAITrans(MobAIState.a2InStay);
                }
                else if (Time.time < lastSawTime + 10f)
                {
                    // For 10 s after lastSawTime, re-entering a2OutToIn reruns its entry, which
                    // retargets the agent to the target's current position on each think.
                    MobAITrans(MobAIState.a2OutToIn);
                }
                else if (IsDestined())
                {
                    // After the chase window ends and the destination is reached, the mob waits 4
                    // s in a1Stay.
                    MobAITrans(MobAIState.a1Stay);
                }

                ThinkDistortion(true);

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Entry actions run while currentMobAIState still holds the previous state, which the a1Alert
    /// case relies on. Clearing timeTo_thinkMobAI afterwards makes the next Update think again
    /// immediately, unless a solid action is running.
    /// </summary>
    protected override void MobAITrans(MobAIState stState)
    {
        CheckVictim();

        switch (stState)
        {
            //# [* - 0STAY]
            case MobAIState.a0Stay:

                theTarget = null;

                if (myNavMeshAgent != null &&  myNavMeshAgent.enabled)
                {
                    myNavMeshAgent.Stop();
                }

                // Only mobs with isTurningFace keep slowly scanning while resting.
                if (isTurningFace)
                {
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
                    currentSetRotationState = SetRotationState.toAim;
                }
                else
                {
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.none;
                }

                rotateSpeed = 1f;

                break;

            //# [* - 0MOVE]
            case MobAIState.a0Move:

                // With a JHMobMng present, no destination is set, yet the state still becomes
                // a0Move at the end of this method.
                if (FindObjectOfType(typeof(JHMobMng)) != null)
                {
                    break;
                }

                timeTo_timeOut = Time.time + 100f;

                // The current waypoint becomes both the destination and the return point for
                // a1MoveBack. The index then advances with wraparound; with 3 waypoints, index 2
                // goes to 3 and then back to 0.
                moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);

                waypointNumber++;
                if (waypointNumber == myMobWaypointSet.waypoints.Length)
                {
                    waypointNumber = 0;
                }
                theDestination = moveBackPosition;

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    // Obstacle avoidance is off on patrol and switched to medium quality on
                    // entering a1Alert.
                    myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    myNavMeshAgent.speed = 2f;
                    myNavMeshAgent.SetDestination(theDestination);
                }

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 1f;

                break;

            //# [* - 1Stay]
            case MobAIState.a1Stay:

                timeTo_timeOut = Time.time + 4.0f;

                theTarget = null;

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    myNavMeshAgent.Stop();
                }

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.none;
                rotateSpeed = 1f;

                break;

            //# [* - 1MOVE]
            case MobAIState.a1Move:

                // A 20 s timeout is set here; a distorted mob moves at 6 instead of 2.
                timeTo_timeOut = Time.time + 20f;

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    if (isDistorted)
                    {
                        myNavMeshAgent.speed = 6f;
                    }
                    else
                    {
                        myNavMeshAgent.speed = 2f;
                    }

                    myNavMeshAgent.SetDestination(theDestination);
                }

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;

            //# [* - 1MOVEBACK]
            case MobAIState.a1MoveBack:

                timeTo_timeOut = Time.time + 100f;

                theDestination = moveBackPosition;

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    myNavMeshAgent.speed = 2f;
                    myNavMeshAgent.SetDestination(theDestination);
                }

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;

            //# [* - 1ALERT]
            case MobAIState.a1Alert:

                // Entering from a2InStay or a2OutToIn leaves timeTo_timeOut as it was, so an old
                // value may already have expired.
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
                        break;
                }

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                    myNavMeshAgent.Stop();
                }

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;

                Warning();

                break;

            //# [* - 2IN_STAY]
            case MobAIState.a2InStay:

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    myNavMeshAgent.Stop();
                }

                // The aim point tracks the melee target while the agent stands still.
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;

                break;

            //# [* - 2OUT_IN]
            case MobAIState.a2OutToIn:

                //## CR1
                if (Application.loadedLevelName == "Frame005")
                {
                    // Only in the level "Frame005", and only if "Object_SF_core" exists, the
                    // target is picked by distance. With the core at 8 and the player at 5, the
                    // player is chosen; with the player at 12, the core is chosen. The core only
                    // counts within 1000.
                    GameObject coreObject = GameObject.Find("Object_SF_core");
                    Transform coreA = coreObject != null ? coreObject.transform : null;

                    if (coreA != null)
                    {
                        float bossDistance = 1000f;
                        Transform bossTarget = null;
                        float dist = Vector3.Distance(coreA.position, transform.position);
                        if (dist < bossDistance)
                        {
                            bossDistance = dist;
                            bossTarget = coreA;
                        }

                        if (one.oneShooterRoot.DistanceToPlayer(transform.position) < bossDistance)
                        {
                            theTarget = one.oneShooterRoot.myTransform;
                        }
                        else
                        {
                            theTarget = bossTarget;
                        }
                    }
                }

                CheckVictim();

                timeTo_timeOut = Time.time + 20f;
                // Reads theTarget.position, so a target must already be set on every path into
                // this state.
                theDestination = theTarget.position;

                if (myNavMeshAgent != null && myNavMeshAgent.enabled)
                {
                    if (isDistorted)
                    {
                        myNavMeshAgent.speed = 6f;
                    }
                    else
                    {
                        myNavMeshAgent.speed = 2f;
                    }

                    myNavMeshAgent.SetDestination(theDestination);
                }

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;

            default:
                break;
        }

        // Assigned after the entry actions so the switch above could read the previous state.
        currentMobAIState = stState;

        timeTo_thinkMobAI = 0;
    }

    /// <summary>
    /// Returns early without an enabled animator, which also skips the dash speed override.
    /// </summary>
    protected override void MecanimMoveBT()
    {
        if (myAnimator == null)
        {
            return;
        }

        if (!myAnimator.enabled)
        {
            return;
        }


        // Applied on every call while dashing, so it overrides any speed a state entry set in the
        // meantime.
        if (m_bDash)
        {
            if (myNavMeshAgent != null && myNavMeshAgent.enabled)
            {
                myNavMeshAgent.speed = m_fDashSpeed;
            }
        }

        if (myNavMeshAgent != null && myNavMeshAgent.enabled)
        {
            // Feeds the agent's actual velocity to the animator, so the animation follows real
            // movement rather than the requested speed.
            float speed = myNavMeshAgent.velocity.magnitude;

            myAnimator.SetFloat("speed", speed);
        }
    }

    /// <summary>
    /// Crosses an off-mesh link by hand. The ground counter is 0 while still on the ledge, 1 after
    /// the downward ray first misses, and 2 once ground is hit again. Falling stops when the ground
    /// is within reach or after a 10 s cap.
    /// </summary>
    protected IEnumerator JumpDown(Vector3 position)
    {
        // Holding a solid action blocks melee checks and thinking in Update for the whole jump.
        currentSolidAction = SolidAction.melee;

        if (myNavMeshAgent != null && myNavMeshAgent.enabled)
        {
            myNavMeshAgent.Stop();
        }

        timeTo_Distortion = Time.time + 2f;
        StartDistortion(false, 0.6f);

        // Flattened so that horizontal travel never climbs or sinks.
        Vector3 direction = position - transform.position;
        direction.y = 0;
        direction.Normalize();

        byte ground = 0;
        float fallSpeed = 0f;
        float speed = 1f;
        float duration = 10f;

        myAnimator.SetInteger("codeNumber", 200);

        float time = 0;
        while (time < duration)
        {
            transform.Translate(direction * speed * Time.deltaTime);

            RaycastHit getRayInfo;
            // The ray is cast from 1 m above the mob, down 3.5 m, against layerMasks[11]. A miss
            // means the mob has walked off the edge.
            if (Physics.Raycast(transform.position + Vector3.up * 1f, Vector3.down, out getRayInfo, 3.5f, one.layerMasks[11].value))
            {
                // On the first hit after falling, the horizontal speed doubles. The count reaches
                // 2 so the check below also runs in this same frame.
                if (ground == 1)
                {
                    speed = 2f;
                    ground++;
                }

                if (ground == 2)
                {
                    // Fall speed grows by 12 per second; after 0.5 s of falling it is 6.
                    fallSpeed += 12.0f * Time.deltaTime;
                    transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);

                    // Below y 0, the mob is lifted by its depth plus 0.1; from y -0.3 it moves up
                    // 0.4.
                    if (transform.position.y < 0)
                    {
                        transform.Translate(Vector3.up * (transform.position.y * -1 + 0.1f));
                    }

                    // The ray starts 1 m up, so a hit distance under 1.2 means the feet are within
                    // about 0.2 m of the ground.
                    if (getRayInfo.distance < 1.2f)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (ground == 0)
                {
                    // The agent and the shootable object are disabled only once, on the first
                    // miss.
                    ground++;
                    if (myNavMeshAgent != null)
                    {
                        myNavMeshAgent.enabled = false;
                    }
                    myShootableObject.gameObject.SetActive(false);
                }
                else
                {
                    fallSpeed += 12.0f * Time.deltaTime;
                    transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);

                    if (transform.position.y < 0)
                    {
                        transform.Translate(Vector3.up * (transform.position.y * -1 + 0.1f));
                    }
                }
            }

            // Time is advanced after the yield, using the frame that just passed.
            yield return null;
            time += Time.deltaTime;
        }

        yield return new WaitForSeconds(0.1f);

        // The landing animation plays after a 0.1 s pause; then the agent and the shootable object
        // are restored.
        myAnimator.SetInteger("codeNumber", 201);
        if (myNavMeshAgent != null)
        {
            myNavMeshAgent.enabled = true;
        }
        myShootableObject.gameObject.SetActive(true);
        currentSolidAction = SolidAction.none;

        // Reapplies the current state's entry, so the re-enabled agent gets its speed and
        // destination again.
        MobAITrans(currentMobAIState);
    }
}
