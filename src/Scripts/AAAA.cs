/*
 * A soldier-type mob drives its behaviour through a timed state machine. Update thinks only when
 * no solid action is running and timeTo_thinkMobAI has passed; it then measures the distance to
 * the player and calls MobAIUpdate, which tests the current state's conditions and calls
 * MobAITrans to enter the next one. MobAITrans sets the nav agent, aim point and rotation for the
 * new state, records it and zeroes the think timer so the next free frame thinks again. Melee,
 * CrouchShoot and SniperShoot are coroutines that set currentSolidAction so Update stops thinking
 * while they run. RepeatSetUILabel redraws the accuracy label for the mob's whole life.
 */
using UnityEngine;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class AAAA : Mob
{
    /// <summary>
    /// Time.time before which MecanimMoveBT will not start another footstep clip; pushed 0.3 s
    /// ahead after each step.
    /// </summary>
    private float footstepDelay;

    private float m_fSniperShootTime = 2.5f;
    private float m_fSniperTimer = 0;
    /// <summary>
    /// Reset to 0 by SniperShoot when it starts.
    /// </summary>
    internal float m_fSniperLateTime;
    /// <summary>
    /// If set, StopCrouchShoot destroys this object and clears the field.
    /// </summary>
    private GameObject effect_snipe;

    public AAAA()
    {
    }

    protected override void Start()
    {
        // The base setup runs first; the lines below then fix this soldier's type, turning and
        // starting state.
        base.Start();

        myMobType = MobType.soldier;
        // The agent moves the body but does not turn it; turning follows currentSetRotationState
        // and rotateSpeed, which every MobAITrans case sets.
        myNavMeshAgent.updateRotation = false;

        // Each mob picks its own value between 2.1 and 5.1 s, so soldiers placed together do not
        // all turn at the same moment.
        preciseTimeToTurnSight = UnityEngine.Random.Range(2.1f, 5.1f);

        StartCoroutine(RepeatSetUILabel());

        // Entering a0Stay stops the agent, clears the target and sets a slow search aim.
        this.MobAITrans(MobAIState.a0Stay);
    }

    protected override void SetParameter(int level)
    {
        // The stats are the same at every level; level is only passed on to the base call at the
        // end.
        hitPointMax = 150f;

        damageMin = 80f;
        damageRandom = 10f;
        accuracyMin = 0.1f;
        accuracyMax = 0.6f;
        // range_limit is the main sight range (9); IsAlert and a1Alert double it to 18, while
        // range_close (3) is the distance at which a2OutStay backs away.
        range_limit = 9f;
        range_normal = 9f;
        range_attack = 7f;
        range_close = 3f;
        m_fSniperTimer = 0f;
        helpRange = 5f;
        fCheckMeleeRange = 0.8f;

        experiencePoint = 0;
        bUseKarma = true;
        bDemon = false;
        timeTo_CheckMelee = 0;

        // The fields above are already set when the base method receives level.
        base.SetParameter(level);
    }

    void Update()
    {
        // UpdateFront and UpdateBack run on every frame, before and after the throttled thinking
        // step.
        base.UpdateFront();

        // Thinking is skipped while a melee or shooting coroutine holds currentSolidAction, and
        // between think times.
        if (currentSolidAction == SolidAction.none
            && Time.time > timeTo_thinkMobAI)
        {
            // The cached distance is also read by IsAlert (noise range) and by a1Alert
            // (range_close).
            distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
            // The next think time depends on the player's distance through DelayOfDistance.
            timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

            StartOnOffSightRange();
            this.Presence();
            this.MobAIUpdate();
        }
        
        base.UpdateBack();
    }

    /// <summary>
    /// 몹AI - 저격 사격.
    /// </summary>
    /// <returns></returns>
    public IEnumerator CrouchShoot()
    {
        // The animator is set to code 1101 and currentSolidAction to melee, so Update stops
        // running the state machine until this is undone. The coroutine waits 0.8 s, then loops
        // for about 10 s of accumulated frame time and checks once per 0.1 s.
        if (myAnimator.GetInteger("codeNumber") != 1101)
        {
            myAnimator.SetInteger("codeNumber", 1101);
        }

        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();
        myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

        float i;
        float m_fWiaTime = 0;
        yield return new WaitForSeconds(0.8f);

        // i adds up Time.deltaTime, so the loop runs for about ten seconds of frames, whatever the
        // frame rate.
        for (i = 0f; i <= 10f; i += Time.deltaTime)
        {
            // While the solid action is held Update does not use timeTo_thinkMobAI, so this
            // coroutine reuses it as a 0.1 s check throttle.
            if (Time.time > timeTo_thinkMobAI)
            {
                timeTo_thinkMobAI = Time.time + 0.1f;

                theTarget = one.oneShooterRoot.myTransform;
                float los = 0f;
                // A -2 or -1 reading counts as no sight. m_fWiaTime grows by one frame's deltaTime
                // per check, and once it passes 5 the mob returns to a0Stay with animation 201 and
                // frees the solid action.
                if (los == -2f || los == -1f && los < range_limit)
                {
                    m_fWiaTime += Time.deltaTime;
                    if (m_fWiaTime > 5)
                    {
                        if (myAnimator != null)
                        {
                            myAnimator.SetInteger("codeNumber", 201);
                        }
                        MobAITrans(MobAIState.a0Stay);
                        currentSolidAction = SolidAction.none;
                        break;
                    }
                }
                else if (los > range_limit)
                {
                    // A reading beyond range_limit ends the loop early.
                    break;
                }
                else if (los < range_limit)
                {
                }
            }
            yield return null;
        }

        // A non-null yield makes Unity wait one more frame before the coroutine ends.
        yield return false;
    }

    public void StopCrouchShoot()
    {
        // Stopping by name only halts coroutine instances that were started with the same string
        // name.
        StopCoroutine("CrouchShoot");
        StopCoroutine("SniperShoot");
        if (effect_snipe != null)
        {
            UnityEngine.Object.Destroy(effect_snipe);
            effect_snipe = null;
        }
        // Resets the aim to the target, the gun accuracy to 0 and the blind-shooting timer to 0.
        myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
        myGun.realShootAccuracy = 0f;
        myGun.timeTo_stopBlindShooting = 0;
    }

    /// <summary>
    /// 몹AI - 저격 모션.
    /// </summary>
    /// <returns></returns>
    public IEnumerator SniperShoot()
    {
        // Like CrouchShoot, this claims the solid action and stops the agent. It also sets gun
        // accuracy to 1, resets the sniper timers, hides the gun's line renderer and aims at the
        // melee target. After 0.8 s it yields one frame at a time for about 10 s of frame time,
        // then yields false.
        if (myAnimator.GetInteger("codeNumber") != 1101)
        {
            myAnimator.SetInteger("codeNumber", 1101);
        }
        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();

        myGun.realShootAccuracy = 1f;
        m_fSniperLateTime = 0f;
        m_fSniperTimer = 0f;
        myGun.myLineRenderer.enabled = false;

        float i;
        bool bSHoot = false;
        bool bRepeat = false;
        float m_fWiaTime = 0;
        float m_fDontLookTime = 0;
        myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
        yield return new WaitForSeconds(0.8f);

        theTarget = one.oneShooterRoot.myTransform;
        float los = 0f;

        for (i = 0f; i <= 10f; i += Time.deltaTime)
        {
            yield return null;
        }

        yield return false;
    }

    protected override IEnumerator Melee(Collider hittingCollider)
    {
        // Another solid action in progress makes this return at once, so a melee never overlaps a
        // crouch or sniper action.
        if (currentSolidAction != SolidAction.none) { yield break; }
        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();
        if (myAnimator != null) { myAnimator.SetInteger("codeNumber", 1001); }

        // 0.7 s wind-up before the hit is applied.
        float delay = 0.7f;
        yield return new WaitForSeconds(delay);

        // Recovery time after the hit: 0.3 s by default, raised to 0.6 s when a barrel, fence or
        // artifact was struck. A whole melee therefore lasts 1.0 or 1.3 s.
        delay = 0.3f;
        if (hittingCollider != null)
        {
            // A player collider gets no push here.
            if (hittingCollider.GetComponent<shooterRoot>() != null) { }
            else if (hittingCollider.attachedRigidbody != null)
            {
                MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
                if (thisBarrel != null)
                {
                    // The two forward terms add up to forward*4 + up*1.5; a mob facing +z pushes
                    // the barrel by (0, 1.5, 4).
                    Vector3 pushingVector = transform.forward * 2f + Vector3.up * 1.5f;
                    pushingVector += transform.forward * 2f;
                    thisBarrel.MeleeHitMe(pushingVector);
                    delay = 0.6f;
                }

                // Barrel, fence and artifact are checked separately, so one rigidbody carrying
                // several of these components gets each hit.
                MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
                if (thisFence != null)
                {
                    // A mob facing +z pushes the fence by (0, 1, 1), a lighter push than the
                    // barrel gets.
                    Vector3 pushingVector = transform.forward * 1f + Vector3.up * 1f;
                    thisFence.MeleeHitMe(pushingVector);
                    delay = 0.6f;
                }

                Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
                if (artifact != null)
                {
                    artifact.MeleeHitMe();
                    delay = 0.6f;
                }
            }
        }

        yield return new WaitForSeconds(delay);

        if (myAnimator != null) { myAnimator.SetInteger("codeNumber", 201); }
        // Re-entering the current state restores its agent, aim and rotation settings after the
        // Stop above. Freeing the solid action afterwards lets Update resume thinking.
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
    }

    protected override void MobAIUpdate()
    {
        // The base update runs first; the switch then picks at most one transition for this think.
        base.MobAIUpdate();

        switch (currentMobAIState)
        {
            case MobAIState.a0Stay:
                {
                    // An alert always wins over patrolling; a mob with waypointNumber -1 has no
                    // route and stays put.
                    if (this.IsAlert()) { MobAITrans(MobAIState.a1Alert); }
                    else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
                    {
                        MobAITrans(MobAIState.a0Move);
                    }
                }
                break;
            case MobAIState.a0Move:
                {
                    if (this.IsAlert()) { MobAITrans(MobAIState.a1Alert); }
                    else if (this.IsDestined()) { MobAITrans(MobAIState.a0Stay); }
                    else if (UnityEngine.Random.Range(0, 10) == 0)
                    {
                        // On a 1-in-10 roll per think, the mob rests 4 s. The decrement undoes the
                        // increment that MobAITrans(a0Move) made after reading the waypoint, so
                        // the next a0Move heads for the same waypoint again.
                        timeTo_stopRestLoaming = Time.time + 4f;
                        waypointNumber--;
                        // If the index had wrapped to 0, decrementing gives -1, which a0Stay would
                        // treat as having no route; wrapping to the last index keeps the patrol
                        // going. Example: 3 waypoints, walking to index 2 leaves the index at 0,
                        // and a pause sets it back to 2.
                        if (waypointNumber == -1) { waypointNumber = myMobWaypointSet.waypoints.Length - 1; }
                        MobAITrans(MobAIState.a0Stay);
                    }
                }
                break;
            case MobAIState.a1Stay:
                {
                    if (this.IsAlert()) { MobAITrans(MobAIState.a1Alert); }
                    else if (Time.time > timeTo_timeOut) { MobAITrans(MobAIState.a1MoveBack); }
                }
                break;
            case MobAIState.a1Move:
                {
                    if (this.IsAlert()) { MobAITrans(MobAIState.a1Alert); }
                    else if (this.IsDestined()) { MobAITrans(MobAIState.a1Stay); }
                    else if (one.oneShooterRoot.isDead) { MobAITrans(MobAIState.a1MoveBack); }
                }
                break;
            case MobAIState.a1MoveBack:
                {
                    if (this.IsAlert()) { MobAITrans(MobAIState.a1Alert); }
                    else if (this.IsDestined()) { MobAITrans(MobAIState.a0Stay); }
                }
                break;
            case MobAIState.a1Alert:
                {
                    // While alert, the mob looks for the player at twice range_limit (18 with the
                    // stats above). If no target transform exists, IsAlert refreshes the
                    // destination instead.
                    theTarget = one.oneShooterRoot.myTransform;
                    if (theTarget != null)
                    {
                        CheckSight(theTarget, range_limit * 2f);
                    }
                    else
                    {
                        this.IsAlert();
                    }

                    // timeTo_timeOut was set when the alert began: 1 s after a calm state, 0.4 s
                    // after an a1 state.
                    if (Time.time > timeTo_timeOut)
                    {
                        if (distanceToPlayer < range_close) { theTarget = one.oneShooterRoot.myTransform; }
                        
                        if (theTarget != null)
                        {
                            // SendHelpTimer is started by name with helpRange (5) as its argument,
                            // and the label above the mob is shown before engaging.
                            StartCoroutine("SendHelpTimer", helpRange);
                            myUIFollowTarget.gameObject.SetActive(true);
                            MobAITrans(MobAIState.a2InStay);
                        }
                        else
                        {
                            // With no target, audio clip 6 plays and the mob still enters
                            // a2InStay.
                            audio.PlayOneShot(one.audioClips[6]);
                            MobAITrans(MobAIState.a2InStay);
                        }
                    }
                }
                break;
            case MobAIState.a2InStay:
                {
                    float pd = Vector3.Distance(transform.position, theTarget.position);
                    // A -2 reading sends the mob home. A positive distance inside range_limit
                    // holds position, and one at or beyond it calls for help again.
                    float los = CheckSight(theTarget, range_limit);
                    if (los == -2f) { MobAITrans(MobAIState.a1MoveBack); }
                    else if (los > 0 && los < range_limit) { }
                    else if (los > 0 && los >= range_limit) { StartCoroutine("SendHelpTimer", helpRange); }
                }
                break;
            case MobAIState.a2InMove:
                {
                    if (Time.time > timeTo_timeOut) { MobAITrans(MobAIState.a2InStay); }
                }
                break;
            case MobAIState.a2InToOut:
                {
                    if (Time.time > timeTo_timeOut) { MobAITrans(MobAIState.a2OutStay); }
                }
                break;
            case MobAIState.a2OutStay:
                {
                    float los = CheckSight(theTarget, range_limit);
                    // A target closer than range_close (3) makes the mob pick a move direction and
                    // back off through a2InToOut; otherwise only the aim mode changes with sight.
                    if (los > 0 && los < range_close)
                    {
                        moveDirection = SetMoveDirection(0);
                        MobAITrans(MobAIState.a2InToOut);
                    }
                    else if (los < 0) { myAimPointOfMob.currentAPState = AimPointOfMob.APState.search; }
                    else { myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget; }
                }
                break;
            case MobAIState.a2OutToIn:
                {
                    float los = CheckSight(theTarget, range_limit);
                    if (los == -2f) { MobAITrans(MobAIState.a1MoveBack); }
                    else if (los > 0 && los < range_limit * 2f) { MobAITrans(MobAIState.a2InStay); }
                    else if (Time.time < lastSawTime + 10f) { MobAITrans(MobAIState.a2OutToIn); }
                    else if (this.IsDestined()) { MobAITrans(MobAIState.a1Stay); }
                }
                break;
            default:
                Debug.Log("error");
                break;
        }
    }

    protected override void MobAITrans(MobAIState stState)
    {
        // Each case sets up the agent, aim and turning for the state being entered.
        // currentMobAIState still holds the previous state until the end of the method, and the
        // a1Alert case relies on that.
        switch (stState)
        {
            case MobAIState.a0Stay:
                {
                    // Clearing the target and hiding the label return the mob to the unengaged
                    // look.
                    theTarget = null;
                    myUIFollowTarget.gameObject.SetActive(false);
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 1f;
                }
                break;
            case MobAIState.a0Move:
                {
                    timeTo_timeOut = Time.time + 100f;
                    // The waypoint read here becomes moveBackPosition, the point a1MoveBack later
                    // returns to.
                    moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
                    waypointNumber++;
                    // The index wraps after being read. For example, with 3 waypoints and the
                    // index at 2, waypoint 2 becomes the destination and the index goes to 0.
                    if (waypointNumber == myMobWaypointSet.waypoints.Length) { waypointNumber = 0; }
                    theDestination = moveBackPosition;
                    // Patrol walks at speed 1 with obstacle avoidance off.
                    myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    myNavMeshAgent.speed = 1f;
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 1f;
                }
                break;
            case MobAIState.a1Stay:
                {
                    timeTo_timeOut = Time.time + 10f;
                    theTarget = null;
                    myUIFollowTarget.gameObject.SetActive(false);
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 4f;
                    // Called on entering a1Stay, after the agent has stopped.
                    SendHalt();
                }
                break;
            case MobAIState.a1Move:
                {
                    timeTo_timeOut = Time.time + 20f;
                    myNavMeshAgent.speed = 2f;
                    // theDestination here is whatever IsAlert last stored: the target, the noise
                    // position or the help position.
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 4f;
                }
                break;
            case MobAIState.a1MoveBack:
                {
                    timeTo_timeOut = Time.time + 100f;
                    // Returns to the waypoint recorded by the last a0Move, at speed 1.6 with a
                    // backward-searching aim.
                    theDestination = moveBackPosition;
                    myNavMeshAgent.speed = 1.6f;
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchBackward;
                    currentSetRotationState = SetRotationState.backward;
                    rotateSpeed = 4f;
                }
                break;
            case MobAIState.a1Alert:
                {
                    // The alert delay depends on the state being left: 1 s from patrol states and
                    // 0.4 s from a1 states. Any other previous state logs "warning" and leaves
                    // timeTo_timeOut unchanged.
                    switch (currentMobAIState)
                    {
                        case MobAIState.a0Stay:
                            {
                                timeTo_timeOut = Time.time + 1f;
                            }
                            break;
                        case MobAIState.a0Move:
                            {
                                timeTo_timeOut = Time.time + 1f;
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
                        default:
                            {
                                Debug.Log("warning");
                            }
                            break;
                    }
                    // Obstacle avoidance, turned off for patrol, is set back to medium quality
                    // while alert.
                    myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 4f;

                    Warning();
                }
                break;
            case MobAIState.a2InStay:
                {
                    moveDirection = Vector3.zero;
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                    // The gun gets 0.8 s before blind shooting stops.
                    myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 4f;
                }
                break;
            case MobAIState.a2InMove:
                {
                    timeTo_timeOut = Time.time + 2f;
                    myNavMeshAgent.speed = 1.2f;
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 4f;
                }
                break;
            case MobAIState.a2InToOut:
                {
                    timeTo_timeOut = Time.time + 6f;
                    myNavMeshAgent.speed = 1.2f;
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 4f;
                }
                break;
            case MobAIState.a2OutStay:
                {
                    moveDirection = Vector3.zero;
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 4f;
                }
                break;
            case MobAIState.a2OutToIn:
                {
                    timeTo_timeOut = Time.time + 20f;
                    // This needs a non-null theTarget; the destination is the target's position at
                    // this moment.
                    theDestination = theTarget.position;
                    myNavMeshAgent.speed = 2.4f;
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 4f;
                }
                break;
            default:
                Debug.Log("error");
                break;
        }

        // Zeroing the think timer lets the very next Update think in the new state, unless a solid
        // action is held.
        currentMobAIState = stState;
        timeTo_thinkMobAI = 0;
    }

    /// <summary>
    /// 경계 상태 체크 메소드.
    /// </summary>
    /// <returns></returns>
    protected override bool IsAlert()
    {
        // Sources are tried in order: a target found by FindTarget within twice range_limit, then
        // player noise within noiseRange, then a non-zero helpingPosition. A true result also
        // stores the matching theDestination. When FindTarget finds nothing, theTarget is left
        // null unless isCrawlZombie applies.
        float atk_limit = range_limit * 2f;
        theTarget = FindTarget(atk_limit);

        if (isCrawlZombie) { theTarget = one.oneShooterRoot.myTransform; }

        if (theTarget != null)
        {
            theDestination = theTarget.position;
            return true;
        }
        else if (distanceToPlayer < one.oneShooterRoot.noiseRange)
        {
            theDestination = one.oneShooterRoot.myTransform.position;
            return true;
        }
        else if (helpingPosition != Vector3.zero)
        {
            theDestination = helpingPosition;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 몹 움직임 애니 - 백터 기준.
    /// </summary>
    protected override void MecanimMoveBT()
    {
        // Only horizontal agent speed counts. A step sound plays at speed 1 or more, at most every
        // 0.3 s, and only while the footstep clip is the current clip or nothing is playing.
        base.MecanimMoveBT_XY();
        Vector3 v = myNavMeshAgent.velocity;
        v.y = 0;

        if (Time.time > footstepDelay)
        {
            if ((audio.clip == audioClips[2]) || !audio.isPlaying)
            {
                if (v.magnitude >= 1f)
                {
                    audio.PlayOneShot(audioClips[2], 1.0f);
                    footstepDelay = Time.time + 0.3f;
                }
            }
        }
    }

    protected override IEnumerator RepeatSetUILabel(string pString = null)
    {
        // Without a gun the label is never updated.
        if (myGun == null) { yield break; }

        string weaponString;
        // The default prefix carries label colour markup; the loop appends the accuracy and the
        // closing "%]".
        if (pString == null) { weaponString = "[777777]Ast.Rifle[-]\n[acr:"; }
        else { weaponString = pString; }

        // The loop never exits by itself; it ends when the coroutine is stopped or the object is
        // destroyed.
        while (true)
        {
            if (myUIFollowTarget.gameObject.activeSelf)
            {
                // Accuracy is shown as a percent with one decimal, truncated: 0.4567 becomes
                // 456.7, then 456 after Floor, then 45.6, and the label ends in "45.6%]".
                float currentShootAccuracy = myGun.realShootAccuracy * 1000f;//조준율.
                currentShootAccuracy = Mathf.Floor(currentShootAccuracy);
                currentShootAccuracy = currentShootAccuracy / 10f;
                myUILabel.text = weaponString + currentShootAccuracy + "%]";
                myUILabel.color = myGun.myLineRenderer_startColor;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
