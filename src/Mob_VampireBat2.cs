/*
 * Controls one bat enemy that patrols, alerts and chases through a timed state machine, then
 * attacks by dashing at the player. Update lowers or raises the model each frame and checks for
 * melee range once per second while chasing. When the player is in reach it starts the DashKick
 * coroutine. DashKick turns toward the target, charges in a straight line, and on contact either
 * latches on through Staick or deals one hit. Then it spins forward until it meets a pillar or
 * wall, or faces the target again and dashes once more. Shared state is m_bStickiy,
 * currentSolidAction and whether the NavMeshAgent is enabled; MobAITrans ignores every call while
 * the agent is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_VampireBat2 : Mob
{
	int n;
	
    public GameObject m_pWing_Obj;
	public GameObject m_pBody_Obj;
    internal bool m_bDash;
    /// <summary>
    /// Set to true when the spin phase of DashKick begins and cleared when the spin ends or the bat
    /// attaches; in this class it gates the spin loop.
    /// </summary>
    internal bool m_bRota;
    /// <summary>
    /// Both trails turn on for the dash and the spin and turn off between phases and when the bat
    /// attaches.
    /// </summary>
    public MeleeWeaponTrail m_pTile_L;
    public MeleeWeaponTrail m_pTile_R;
    /// <summary>
    /// Spawned at the point of impact when a dash reaches the player and when the spin meets a
    /// pillar or wall.
    /// </summary>
    public GameObject m_pBlockEffect;
    /// <summary>
    /// While true, Update returns at once, so no height change, melee check or AI thinking runs;
    /// Staick sets it and EndStick clears it.
    /// </summary>
    bool m_bStickiy;
    /// <summary>
    /// Recorded in Start so EndStick can move the bat back under its starting parent after it was
    /// attached to the player's ragdoll bone.
    /// </summary>
    Transform m_pOriginPar;
    /// <summary>
    /// When false, a bat attaches only if no other Mob_VampireBat2 already sits under the player's
    /// first ragdoll bone; otherwise it deals a normal hit instead.
    /// </summary>
    public bool m_bMultiStick;
    /// <summary>
    /// base.Start runs first so that the inherited components used below, such as the agent,
    /// animator and trails, are ready before they are set.
    /// </summary>
    protected override void Start()
    {
        base.Start();
		
        myMobType = MobType.vampirebat;
        // The agent must not turn the bat itself, because SetRotation turns myRotateTransform by
        // hand.
        myNavMeshAgent.updateRotation = false;
        preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);
        myAnimator.SetInteger("codeNumber", 2001);
        // The bat starts heading home, so the first AI thinking step decides whether to alert or
        // rest.
        MobAITrans(MobAIState.a1MoveBack);
        m_pTile_L.Emit = false;
        m_pTile_R.Emit = false;
        m_bBigMob = true;
        // This must be read before any dash can re-parent the bat to a ragdoll bone.
        m_pOriginPar = transform.parent;
    }

    /// <summary>
    /// Sets fixed combat stats, and only evasion and experience grow with level. base.SetParameter
    /// is called last, after every field here has been assigned.
    /// </summary>
    protected override void SetParameter(int level)
    {
        hitPointMax = 250f;
        damageMin = 50f;
        damageRandom = 10f;
        // For example, level 5 gives an evasion rate of 0.05 and 25 + 35 = 60 experience points.
        evasionRate = 0f + 0.01f * level;
        range_limit = 7f;
        range_normal = 7f;
        range_attack = 7f;
        range_close = 4f;
        fCheckMeleeRange = 7f;
        helpRange = 4f;
        experiencePoint = 25 + level * 7;
        base.SetParameter(level);
    }

    /// <summary>
    /// Runs the frame loop, which does nothing while the bat is stuck to the player.
    /// </summary>
    void Update()
    {
        if (m_bStickiy)
            return;

        UpdateFront();

        // With animator code 2001 or 104 the model sinks 1.5 units per second and is clamped at y
        // = 0; with any other code it rises toward 0.6. At 60 fps a step is 0.025, so a full
        // descent from 0.6 takes about 0.4 s.
        if (myAnimator.GetInteger("codeNumber") == 2001 || myAnimator.GetInteger("codeNumber") == 104)
        {
            if (myCharaModelTransform.position.y > 0)
                myCharaModelTransform.position -= Vector3.up * 1.5f * Time.deltaTime;
            else
            {
                Vector3 pPos = myCharaModelTransform.position;
                pPos.y = 0;
                myCharaModelTransform.position = pPos;
            }
        }
        else if (myCharaModelTransform.position.y < 0.6f)
        {
            myCharaModelTransform.position += Vector3.up * 1.5f * Time.deltaTime;
        }

        // The melee probe runs at most once per second and never during a solid action, so a dash
        // already under way is not started twice.
        if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
        {
            if (
                    currentMobAIState == MobAIState.a2InStay ||
                    currentMobAIState == MobAIState.a2OutToIn
               )
            {
                var hittingCollider = CheckMelee();
                // A dash starts only for a collider that carries shooterRoot, and only while the
                // player is alive.
                if (hittingCollider != null && hittingCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
                {
                    // It is started by name so that StopMelee, HitDie and DashKick itself can stop
                    // it by the same string.
                    StartCoroutine("DashKick", hittingCollider);
                }
            }
            // The one-second timer resets whether or not a target was found.
            timeTo_CheckMelee = Time.time + 1f;
        }

        if (currentSolidAction == SolidAction.none)
        {
            // AI thinking is throttled by a delay that DelayOfDistance computes from the current
            // distance to the player.
            if (Time.time > timeTo_thinkMobAI)
            {
                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
                timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

                StartOnOffSightRange();
                MobAIUpdate();
            }
        }

        UpdateBack();
    }

    /// <summary>
    /// Builds a flat facing direction from the current rotation state and turns myRotateTransform
    /// toward it. forward and backward follow the agent's desired velocity, and left uses its cross
    /// product with up. When the direction is zero, for example with a stopped agent, the rotation
    /// is left unchanged.
    /// </summary>
    protected override void SetRotation()
    {
        Vector3 direction = Vector3.zero;
        switch (currentSetRotationState)
        {
            case SetRotationState.none:
                {
                    break;
                }
            case SetRotationState.toAim:
                {
                    direction = myAimPointOfMob.transform.position - myRotateTransform.position;
                    break;
                }
            case SetRotationState.forward:
                {
                    direction = myNavMeshAgent.desiredVelocity;
                    break;
                }
            case SetRotationState.backward:
                {
                    direction = -myNavMeshAgent.desiredVelocity;
                    break;
                }
            case SetRotationState.left:
                {
                    direction = Vector3.Cross(myNavMeshAgent.desiredVelocity, Vector3.up);
                    break;
                }
            case SetRotationState.right:
                {
                    break;
                }
            default:
                {
                    Debug.Log("error");
                    break;
                }
        }

        // The vertical part is removed so that the bat only yaws and never pitches.
        direction.y = 0;
        if (direction != Vector3.zero)
        {
            direction.Normalize();
            Quaternion rotation = Quaternion.LookRotation(direction);
            float angle = Quaternion.Angle(myRotateTransform.rotation, rotation);

            // A large turn drains the gun's aim lock. For example, a 50° gap uses factor 0.2 and
            // removes 10 per second; a 30° gap uses 0.1 and removes 3; 20° or less removes
            // nothing.
            if (myGun != null)
            {
                float value = 0;
                if (angle > 40) //hard
                    value = 0.2f;
                else if (angle > 20)//weak
                    value = 0.1f;
                myGun.aimLockingTime -= angle * value * Time.deltaTime;
            }

            // With an agent the turn is always an eased lerp. Without one, a gap wider than
            // rotateSpeed × 10 degrees is lerped, and a smaller gap turns at a fixed 20 ×
            // rotateSpeed degrees per second. With rotateSpeed 2 that means a 20° threshold and
            // 40°/s.
            if (myNavMeshAgent != null)
            {
                myRotateTransform.rotation = Quaternion.Lerp(myRotateTransform.rotation, rotation, Time.deltaTime * rotateSpeed);
            }
            else
            {
                if (angle > rotateSpeed * 10)
                    myRotateTransform.rotation = Quaternion.Lerp(myRotateTransform.rotation, rotation, Time.deltaTime * rotateSpeed);
                else
                    myRotateTransform.rotation = Quaternion.RotateTowards(myRotateTransform.rotation, rotation, Time.deltaTime * 20 * rotateSpeed);
            }
        }
    }

    /// <summary>
    /// Attaches the bat to the player. For one second it pulls x and z toward the first ragdoll
    /// bone, holds y at 0.5, turns the model 90° and hides the shootable object. It then follows
    /// that bone every frame, applying bleeding and hitting for 50 damage every second. It ends
    /// when the player dies or tumbles.
    /// </summary>
    public IEnumerator Staick()
    {
        myAnimator.SetInteger("codeNumber", 1201);
        m_pTile_L.Emit = false;
        m_pTile_R.Emit = false;
        m_bRota = false;
        m_bDash = false;
        Vector3 pPos = transform.position;
        m_bStickiy = true;
        // The lerp factor s × 4 reaches 1 at s = 0.25, so the bat has fully snapped onto the bone
        // after about a quarter second and then holds there for the rest of the second.
        for (float s = 0.0f; s < 1.0f; s += Time.deltaTime)
        {
            pPos.x = Mathf.Lerp(pPos.x, theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform.position.x, s * 4);
            pPos.z = Mathf.Lerp(pPos.z, theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform.position.z, s * 4);
            pPos.y = 0.5f;
            transform.position = pPos;
            myCharaModelTransform.localRotation = Quaternion.Euler(new Vector3(90, -180, 0));
            myShootableObject.gameObject.SetActive(false);
            yield return null;
        }
        // Starting the timer at 100 makes the first loop pass exceed 1 at once, so the first
        // 50-point hit lands immediately and later hits follow each time more than a second has
        // gathered.
        float fTime = 100;
        while (true)
        {
            // On the player's death the parent is restored before EndStick, and the loop ends.
            if (one.oneShooterRoot.isDead)
            {
                transform.parent = m_pOriginPar;
                EndStick();
                break;
            }
            // Bleeding is restarted every frame the bat stays attached.
            theOne.oneThis.oneShooterRoot.StartDebuffBleeding();
            pPos = theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform.position;
            pPos.y = 0.5f;
            transform.position = pPos;
            // The bat is re-parented each frame, so it moves with the bone between frames.
            transform.parent = theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform;
            fTime += Time.deltaTime;
            if (fTime > 1)
            {
                one.oneShooterRoot.StartHit(transform.position, 1, 0, 50);
                fTime = 0f;
            }
            // A tumbling player shakes the bat off, and EndStick hands it back to the AI.
            if (one.oneShooterRoot.isTumbleing)
            {
                EndStick();
                break;
            }
            yield return null;
        }
    }

	/// <summary>
	/// Undoes an attachment: clears m_bStickiy, restores the parent, model rotation and shootable
	/// object, and re-enables the agent. It is called from Staick's exits and from HitDie. The
	/// agent has to be enabled before MobAITrans, which returns at once while the agent is off.
	/// currentSolidAction is cleared last so that Update's AI and melee checks resume.
	/// </summary>
	public void EndStick()
	{
		m_bStickiy = false;
		myAnimator.SetInteger("codeNumber", 201);
		transform.parent = m_pOriginPar;
		myCharaModelTransform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
		myShootableObject.gameObject.SetActive(true);
		myNavMeshAgent.enabled = true;

		if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
	}

    /// <summary>
    /// The dash attack runs in phases: aim, pause, a one-second straight charge, contact handling,
    /// then a spin. It holds currentSolidAction at melee for its whole run, which blocks Update's
    /// AI thinking and melee probing until it or EndStick clears it.
    /// </summary>
    public IEnumerator DashKick(Collider hittingCollider)
    {
        // With no target the coroutine exits before it changes any state.
        if (theTarget == null)
            yield break;
            
        m_bDash = true;
        m_pTile_L.Emit = true;
        m_pTile_R.Emit = true;
        if (myNavMeshAgent.enabled)
            myNavMeshAgent.Stop();
        m_bRota = false;
        bool bAttacked = false;
        rotateSpeed = 2;

        myAnimator.SetInteger("codeNumber", 201);
        // The melee solid action is what stops Update from thinking or starting a second dash.
        currentSolidAction = SolidAction.melee;
        theDestination = theTarget.position;
        // The toAim state makes SetRotation turn the bat toward the aim point at the faster
        // rotateSpeed of 15 set below.
        currentSetRotationState = SetRotationState.toAim;

        rotateSpeed = 15;
        // Waits with no time limit until the bat's forward lies within 10° of the direction to the
        // target.
        while(true)
        {

            Vector3 directionA = theTarget.position - transform.position;
            Quaternion rotationA = Quaternion.LookRotation(directionA, Vector3.up);
            Vector3 stforwardA = transform.forward;
            Quaternion forRotationA = Quaternion.LookRotation(stforwardA, Vector3.up);
            float angleA = Quaternion.Angle(rotationA, forRotationA);
            if(angleA<10)
                break;
            yield return null;
        }
        // A half-second wind-up comes before the charge.
        yield return new WaitForSeconds(0.5f);

        
        currentSetRotationState = SetRotationState.none;
        // The charge direction is taken once from the current forward, so the dash is a straight
        // line and does not track the target.
        Vector3 direction = transform.forward;
            direction.y = 0;
            direction.Normalize();
            Vector3 pPointDirect = theTarget.position;

        currentSetRotationState = SetRotationState.none;
        myNavMeshAgent.velocity = Vector3.zero;
        Vector3 pPos = transform.position;

        
        
        
        // For one second the agent is driven at speed 6 along that line, which covers about 6
        // units. Each frame checks whether the player is within 1.5 units.
        for (float s = 0.0f; s < 1.0f; s += Time.deltaTime)
        {
            myNavMeshAgent.velocity = direction * 6;
            if (hittingCollider != null && !bAttacked)
            {
                
                if (hittingCollider.GetComponent<shooterRoot>() != null)
                {
                    distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
                    // On contact, the block effect spawns 1.2 units along world forward, and the
                    // charge loop exits after one more frame.
                    if (distanceToPlayer < 1.5)
                    {
                        GameObject temp =
                        Instantiate(m_pBlockEffect, transform.position + Vector3.forward * 1.2f, m_pBlockEffect.transform.rotation) as GameObject; 
                        bAttacked = true;
                        s = 0.3f;
                    

                    // An immortal or dead player is neither attached to nor hit.
                    if (!one.oneShooterRoot.isImmortal && !one.oneShooterRoot.isDead)
                    {
                        if (!m_bMultiStick)
                        {
                            // The bat attaches only when no other bat is found under the player's
                            // first ragdoll bone.
                            if (theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform.GetComponentInChildren<Mob_VampireBat2>() == null)
                            {
                                transform.parent = theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform;
                                Debug.Log("WTF SSIBAL");
                                // Control passes to Staick, which keeps the bat on the bone.
                                StopCoroutine("DashKick");
                                StartCoroutine("Staick");
                            }
                            else
                            {
                                // Damage is damageMin plus a float Random.Range(-damageRandom,
                                // damageRandom + 1), which is inclusive. With 50 and 10 it falls
                                // between 40 and 61.
                                one.oneShooterRoot.StartHit(transform.position, 2, 0, damageMin + Random.Range((float)damageRandom * -1, (float)damageRandom + 1));
                            }
                        }
                        else
                        {
                            transform.parent = theOne.oneThis.oneShooterRoot.mySBPC.myRagdollControl.ragdollBones[0].transform;
                            Debug.Log("WTF SSIBAL");
                            StopCoroutine("DashKick");
                            StartCoroutine("Staick");
                        }
                    }
                   
                        yield return false;
						m_bRota = true;
                        break;
                    }
                }
            }
            yield return null;
        }

        // The integer Random.Range(0, 2) returns 0 or 1, and 0 is mapped to -1, so LRFt picks the
        // spin direction as -1 or +1.
        int LRFt = Random.Range(0, 2);
        
        if (LRFt == 0)
            LRFt = -1;
        // The turn step is applied once per frame and is not scaled by deltaTime, so the spin rate
        // in degrees per second rises with frame rate. At 60 fps a 2° step gives 120°/s.
        float RotaScale = Random.Range(1.5f, 3f);
        float fTurnTime = 0;
        m_pTile_L.Emit = false;
        m_pTile_R.Emit = false;
        m_bRota = true;
        myNavMeshAgent.speed = 2.5f;
		// The agent is turned off so that the spin can move the transform directly. While it is
		// off, MobAITrans and MecanimMoveBT both return early.
		myNavMeshAgent.enabled = false;
        if (m_bRota)
            {
                m_pTile_L.Emit = true;
                m_pTile_R.Emit = true;
                myAnimator.SetInteger("codeNumber", 1201);
                // The spin lasts up to 200 seconds unless a wall or pillar, or facing the target,
                // ends it sooner.
                for (float s = 0.0f; s < 200f; s += Time.deltaTime)
                {
                       
                        direction = transform.forward;
                        direction.Normalize();
                        // The bat moves forward at 5 units per second while turning, so it traces
                        // a circle.
                        transform.position += direction * 5 * Time.deltaTime;
                        myRotateTransform.Rotate(new Vector3(0, RotaScale * LRFt, 0));

                        // Obstacle probing begins once more than 0.2 s have passed since the last
                        // reroll of the turn, which at the start means after 0.2 s of spin.
                        if (Mathf.Abs(fTurnTime - s) > 0.2f)
                        {
                            // A one-unit sphere around the bat is tested, and only colliders whose
                            // transform name matches one of the two prefab names count.
                            Collider[] thisColliders = Physics.OverlapSphere(transform.position, 1.0f);
                            foreach (Collider thisCollider in thisColliders)
                            {
                                if (thisCollider.transform.name == "PillarLower_prefab" || thisCollider.transform.name == "WallLower_prefab")
                                {
                                    // On a hit, the turn direction and rate are rerolled and the
                                    // bat is returned to normal AI control. The melee probe is
                                    // pushed back one second so that a new dash cannot start at
                                    // once.
                                    LRFt = Random.Range(0, 2);

                                    if (LRFt == 0)
                                        LRFt = -1;
                                    RotaScale = Random.Range(1.5f, 3f);
                                    fTurnTime = s;
                                    GameObject temp =
                                    Instantiate(m_pBlockEffect, transform.position + Vector3.forward * 1f, m_pBlockEffect.transform.rotation) as GameObject;
                                    m_pTile_L.Emit = false;
                                    m_pTile_R.Emit = false;
                                    m_bRota = false;
                                    m_bDash = false;
									myNavMeshAgent.enabled = true;
									if (myAnimator != null)
									{
										myAnimator.SetInteger("codeNumber", 201);
									}
                                    timeTo_CheckMelee = Time.time + 1f;
                                    MobAITrans(currentMobAIState);
                                    currentSolidAction = SolidAction.none;
                                    StopCoroutine("DashKick");
                                    yield return false;
                                }
                            }
                        }

                        // After the first second of spin, facing within 12° of the target ends the
                        // spin and starts a fresh DashKick, so the bat chains dashes for as long
                        // as it keeps lining up.
                        if (s > 1)
                        {
                            Vector3 direction2 = theTarget.position - transform.position;
                            Quaternion rotation = Quaternion.LookRotation(direction2, Vector3.up);
                            Vector3 stforward = transform.forward;
                            Quaternion forRotation = Quaternion.LookRotation(stforward, Vector3.up);
                            float angle = Quaternion.Angle(rotation, forRotation);
                            if (angle < 12)
                            {
                                
                                m_bRota = false;
                                m_bDash = false;
                                myNavMeshAgent.enabled = true;
                                StopCoroutine("DashKick");
                                StartCoroutine("DashKick", hittingCollider);
                                yield return false;
                            }
                        }

                        
                        
                        yield return null;
                    
                }
            }
        // Shared cleanup for a spin that ran its full duration: it re-enables the agent before
        // MobAITrans for the same reason as EndStick, then clears the solid action.
        m_bRota = false;
        m_bDash = false;
        myNavMeshAgent.enabled = true;

        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }

        MobAITrans(currentMobAIState);

        currentSolidAction = SolidAction.none;
    }

    /// <summary>
    /// Stops the inherited melee coroutines and this class's Staick and DashKick, each by the name
    /// it was started with.
    /// </summary>
    protected override void StopMelee()
    {
        StopCoroutine("Melee");
        StopCoroutine("JumpMelee");
        StopCoroutine("DontMove");
        StopCoroutine("Staick");
        StopCoroutine("DashKick");
    }

    /// <summary>
    /// base.MobAIUpdate runs first, and then the bat's own state machine picks the next state from
    /// alertness, arrival and timers.
    /// </summary>
    protected override void MobAIUpdate()
    {
        base.MobAIUpdate();

        switch (currentMobAIState)
        {
            case MobAIState.a0Stay:
                {
                    // The mere presence of a JHMobMng anywhere in the scene forces an alert and a
                    // call for help. That scene search runs on every thinking step in this state.
                    if (FindObjectOfType<JHMobMng>() != null)
                    {
                        MobAITrans(MobAIState.a1Alert);
                        SendHelp(helpRange);
                    }
                    else if (IsAlert())
                    {
                        MobAITrans(MobAIState.a1Alert);
                    }
                    else if (waypointNumber != -1)
                    {
                        if (Time.time > timeTo_stopRestLoaming)
                        {
                            MobAITrans(MobAIState.a0Move);
                        }
                    }
                    break;
                }
            case MobAIState.a0Move:
                {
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
                }
            case MobAIState.a1Stay:
                {
                    if (IsAlert())
                    {
                        MobAITrans(MobAIState.a1Alert);
                    }
                    else if (Time.time > timeTo_timeOut)
                    {
                        MobAITrans(MobAIState.a0Stay);
                    }
                    break;
                }
            case MobAIState.a1Move:
                {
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
                }
            case MobAIState.a1MoveBack:
                {
                    // The same scene-wide JHMobMng check as in a0Stay, but here help is sent
                    // through the SendHelpTimer coroutine.
                    if (FindObjectOfType<JHMobMng>() != null)
                    {
                        MobAITrans(MobAIState.a1Alert);
                        StartCoroutine("SendHelpTimer", helpRange);
                    }
                    else if (IsAlert())
                    {
                        MobAITrans(MobAIState.a1Alert);
                    }
                    else if (IsDestined())
                    {
                        MobAITrans(MobAIState.a0Stay);
                    }
                    break;
                }
            case MobAIState.a1Alert:
                {
                    // A known target is rechecked within range_limit; otherwise IsAlert looks for
                    // one.
                    if (theTarget != null)
                        CheckSight(theTarget, range_limit);
                    else
                        IsAlert();

                    // The alert lasts the 0.8 s that MobAITrans set. After that the bat chases if
                    // it has a target and otherwise wanders.
                    if (Time.time > timeTo_timeOut)
                    {
                        // The player becomes the target when closer than range_close, which is 4.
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
                            MobAITrans(MobAIState.a1Move);
                        }
                    }
                    break;
                }
            case MobAIState.a2InStay:
                {
                    // A sight value of -2 sends the bat home. A positive value below range_attack
                    // (7) keeps it waiting, so the melee probe in Update can start a dash.
                    float sightValue = CheckSight(theTarget, range_limit);

                    if (sightValue == -2)
                    {
                        MobAITrans(MobAIState.a1MoveBack);
                        break;
                    }

                    if (sightValue > 0 && sightValue < range_attack)
                    {
                        break;
                    }

                    Vector3 direction = theTarget.position - transform.position;
                    Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
                    Vector3 stforward = transform.forward;
                    Quaternion forRotation = Quaternion.LookRotation(stforward, Vector3.up);
                    // If the target is out of that range, the bat starts chasing only once it
                    // faces within 10° of the target.
                    float angle = Quaternion.Angle(rotation, forRotation);

                    if (angle < 10)
                    {
                        StartCoroutine("SendHelpTimer", helpRange);
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                    break;
                }
            case MobAIState.a2OutToIn:
                {
                    float sightValue = CheckSight(theTarget, range_limit);

                    if (sightValue == -2)
                    {
                        MobAITrans(MobAIState.a1MoveBack);
                    }
                    else if (sightValue > 0 && sightValue < range_attack)
                    {
                        MobAITrans(MobAIState.a2InStay);
                    }
                    else if (Time.time < lastSawTime + 10)
                    {
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                    else if (IsDestined())
                    {
                        MobAITrans(MobAIState.a1Stay);
                    }
                    break;
                }
            default:
                {
                    Debug.Log("error");
                    break;
                }
        }

    }
    /// <summary>
    /// Applies the agent speed, destination, aim and rotation settings and the animator code for
    /// the new state, then stores it. While the agent is disabled the call is ignored, and the
    /// state stays unchanged. Setting timeTo_thinkMobAI to 0 makes the next Update without a solid
    /// action think again at once.
    /// </summary>
    protected override void MobAITrans(MobAIState stState)
    {
        if (!myNavMeshAgent.enabled)
        {
            return;
        }

        switch (stState)
        {
            case MobAIState.a0Stay:
                {
                    // The target is cleared first, so the check below always picks code 2001 here.
                    theTarget = null;
                    myNavMeshAgent.Stop();

                    if (theTarget == null)
                    {
                        myAnimator.SetInteger("codeNumber", 2001);
                    }
                    else
                    {
                        myAnimator.SetInteger("codeNumber", 201);
                    }

                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.none;
                    rotateSpeed = 2;
                    break;
                }
            case MobAIState.a0Move:
                {
                    // With a JHMobMng present, only the target is set. The agent and animator keep
                    // their settings, but the state still becomes a0Move.
                    if (FindObjectOfType<JHMobMng>() != null)
                    {
                        theTarget = one.oneShooterRoot.myTransform;
                        break;
                    }

                    myAnimator.SetInteger("codeNumber", 201);

                        timeTo_timeOut = Time.time + 100;

                        // The waypoint is read before the index advances and wraps. With 4
                        // waypoints an index of 3 is read, becomes 4, then wraps to 0.
                        moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);

                        waypointNumber++;
                        if (waypointNumber == myMobWaypointSet.waypoints.Length)
                        {
                            waypointNumber = 0;
                        }
                        theDestination = moveBackPosition;
                        // Patrol movement turns obstacle avoidance off, and alerting turns it back
                        // to medium quality.
                        myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                        myNavMeshAgent.speed = 2.5f;
                        myNavMeshAgent.SetDestination(theDestination);
                        myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                        currentSetRotationState = SetRotationState.forward;
                        rotateSpeed = 2;
                        break;
                }
            case MobAIState.a1Stay:
                {
                    // A resting bat goes back to a0Stay after 4 s if nothing alerts it.
                    timeTo_timeOut = Time.time + 4;
                    theTarget = null;
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.none;
                    rotateSpeed = 2;

                    if (theTarget == null)
                    {
                        myAnimator.SetInteger("codeNumber", 2001);
                    }
                    else
                    {
                        myAnimator.SetInteger("codeNumber", 201);
                    }
                    break;
                }
            case MobAIState.a1Move:
                {
                    timeTo_timeOut = Time.time + 20;
                    myNavMeshAgent.speed = 6f;
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 8;

                    myAnimator.SetInteger("codeNumber", 201);
                    break;
                }
            case MobAIState.a1MoveBack:
                {
                    timeTo_timeOut = Time.time + 100;
                    theDestination = moveBackPosition;
                    myNavMeshAgent.speed = 2.0f;
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 8;

                    myAnimator.SetInteger("codeNumber", 201);
                    break;
                }
            case MobAIState.a1Alert:
                {
                    // Each listed earlier state gives the alert 0.8 s. Any other state logs a
                    // warning and keeps the old timeout.
                    switch (currentMobAIState)
                    {
                        case MobAIState.a0Stay:
                            {
                                timeTo_timeOut = Time.time + 0.8f;
                                break;
                            }
                        case MobAIState.a0Move:
                            {
                                timeTo_timeOut = Time.time + 0.8f;
                                break;
                            }
                        case MobAIState.a1Stay:
                            {
                                timeTo_timeOut = Time.time + 0.8f;
                                break;
                            }
                        case MobAIState.a1Move:
                            {
                                timeTo_timeOut = Time.time + 0.8f;
                                break;
                            }
                        case MobAIState.a1MoveBack:
                            {
                                timeTo_timeOut = Time.time + 0.8f;
                                break;
                            }
                        default:
                            {
                                Debug.Log("warning");
                                break;
                            }
                    }
                    myAnimator.SetInteger("codeNumber", 201);
                    myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 8;

                    Warning();
                    break;
                }
            case MobAIState.a2InStay:
                {
                    myNavMeshAgent.Stop();
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                    currentSetRotationState = SetRotationState.toAim;
                    rotateSpeed = 3;

                    myAnimator.SetInteger("codeNumber", 201);
                    myNavMeshAgent.speed = 2.5f;
                    break;
                }
            case MobAIState.a2OutToIn:
                {
                    // The timeout is set to the current time, so any later timeout check in this
                    // state has already expired.
                    timeTo_timeOut = Time.time;
                    // theTarget must not be null here; a2OutToIn is entered only after a target
                    // was set or while a2 states keep one.
                    theDestination = theTarget.position;
                    myNavMeshAgent.speed = 6.0f;
                    myNavMeshAgent.SetDestination(theDestination);
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                    currentSetRotationState = SetRotationState.forward;
                    rotateSpeed = 3;

                    myAnimator.SetInteger("codeNumber", 201);
                    break;
                }
            default:
                {
                    Debug.Log("error");
                    break;
                }
        }

        currentMobAIState = stState;

        timeTo_thinkMobAI = 0;
    }
    /// <summary>
    /// Feeds the agent's speed to the animator's speed float. It is skipped whenever the animator
    /// is missing or off or the agent is disabled, as during the spin and while stuck.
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
        if (!myNavMeshAgent.enabled)
        {
            return;
        }

        // For example, an agent velocity of (3, 0, 4) sends a speed of 5.
        float speed = myNavMeshAgent.velocity.magnitude;

        myAnimator.SetFloat("speed", speed);
    }

    /// <summary>
    /// Handles a non-lethal hit: it stops the agent, plays the hit animation and pushes the bat
    /// back. The push slows linearly from pushPower to 0 over pushDuration. The bat turns to face
    /// against the push, and the push loop ends early if another Hit interrupts it or the solid
    /// action changes.
    /// </summary>
    protected override IEnumerator Hit(int animatorCode, Vector3 pushDirection, float pushPower, float pushDuration, float waitDuration)
    {
        if (myNavMeshAgent == null)
        {
            yield break;
        }

        if (myNavMeshAgent.enabled)
        {
            myNavMeshAgent.Stop();
        }

        moveDirection = Vector3.zero;

        // The first call that finds the flag clear sets it and waits a frame, so a Hit loop
        // already running sees the flag and exits before this one takes over.
        if (!isInterruptHit)
        {
            isInterruptHit = true;
            yield return null;
        }

        currentSolidAction = SolidAction.hit;

        if (myHeadLookController != null)
        {
            myHeadLookController.enabled = false;
        }

        if (myGun != null)
        {
            myGun.timeTo_stopBlindShooting = 0;
        }

        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", animatorCode);
        }
        else
        {
            switch (animatorCode)
            {
                case 110:
                    {
                        myAnimation.CrossFade(hit1AnimationName);
                        break;
                    }
                case 111:
                    {
                        myAnimation.CrossFade(hit2AnimationName);
                        break;
                    }
                default:
                    {
                        Debug.Log("error");
                        break;
                    }
            }
        }


        // When myMobType is soldier, one of audioClips 1, 3 or 4 is picked at random.
        if (myMobType == MobType.soldier)
        {
            AudioClip audioClip = null;
            int random = Random.Range(0, 3);
            switch (random)
            {
                case 0:
                    {
                        audioClip = audioClips[1];
                        break;
                    }
                case 1:
                    {
                        audioClip = audioClips[3];
                        break;
                    }
                case 2:
                    {
                        audioClip = audioClips[4];
                        break;
                    }
                default:
                    {
                        Debug.Log("error");
                        break;
                    }
            }
            audio.PlayOneShot(audioClip);
        }

        theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());


        isInterruptHit = false;
        for (float t = 0.0f; t < pushDuration; t += Time.deltaTime)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(-pushDirection), 10f * Time.deltaTime);
            // Push speed at time t is pushPower × (1 − t / pushDuration). With a power of 4 over
            // 0.5 s, the bat moves at 2 units per second at t = 0.25.
            transform.Translate(pushDirection * (pushPower - pushPower * t / pushDuration) * Time.deltaTime, Space.World);
            if (isInterruptHit)
            {
                break;
            }

            if (currentSolidAction != SolidAction.hit)
            {
                break;
            }

            yield return null;
        }
        // Setting the flag afterward means the next Hit will not wait the extra frame.
        isInterruptHit = true;

        // State is restored only if nothing else took over the solid action during the push.
        if (currentSolidAction == SolidAction.hit)
        {

            if (myAnimator != null)
            {
                if (theTarget == null)
                {
                    myAnimator.SetInteger("codeNumber", 2001);
                }
                else
                {
                    myAnimator.SetInteger("codeNumber", 201);
                }
            }

            if (myHeadLookController != null)
            {
                myHeadLookController.enabled = true;
            }

            MobAITrans(currentMobAIState);

            currentSolidAction = SolidAction.none;
        }
    }

    /// <summary>
    /// On death it stops the dash and attachment coroutines by name, then calls EndStick to detach
    /// the bat and restore its parent and parts. The agent is enabled so that it can be stopped,
    /// and the base HitDie is started as a separate coroutine.
    /// </summary>
    protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
    {
        if (myGun != null)
        {
            myGun.timeTo_stopBlindShooting = 0;
        }

        if (myNavMeshAgent == null)
        {
            yield break;
        }

        
        StopCoroutine("DashKick");
		StopCoroutine("Staick");
        EndStick();

        myNavMeshAgent.enabled = true;
        
        if (myNavMeshAgent.enabled)
        {
            myNavMeshAgent.Stop();
        }
        StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
        yield return false;
    }

    /// <summary>
    /// Fades the corpse and removes it. Both meshes get the Transparent/Diffuse shader so that a
    /// color fade can show. The wing material darkens to black over 2 s. An effect from one.gos[21]
    /// then plays under a bone while the color eases toward clear for 5 s. After that the effect
    /// and the bat are destroyed.
    /// </summary>
    protected override IEnumerator Decay()
    {
        transform.FindChild("BlobShadow").gameObject.SetActive(false);
        Material thisMaterial = m_pWing_Obj.GetComponent<SkinnedMeshRenderer>().material;
        thisMaterial.shader = Shader.Find("Transparent/Diffuse");

        Material thisMaterial2 = m_pBody_Obj.GetComponent<SkinnedMeshRenderer>().material;
        thisMaterial2.shader = Shader.Find("Transparent/Diffuse");

        Transform thisTransform;
        // The effect anchors to pushableRagdollBones[1] when the ragdoll array is non-empty, and
        // to the bat itself otherwise.
        if (pushableRagdollBones.Length > 0)
            thisTransform = pushableRagdollBones[1].transform;
        else
            thisTransform = transform;


        Color firstColor = thisMaterial.color;
        for (float t = 0.0f; t < 2; t += Time.deltaTime)
        {
            // This fade is linear: at t = 1 the color is halfway between the starting color and
            // black.
            thisMaterial.color = Color.Lerp(firstColor, Color.black, t / 2);
            yield return null;
        }

        GameObject effect_ashDisappear = Instantiate(one.gos[21], thisTransform.position + Vector3.down * 0.5f, Quaternion.identity) as GameObject;
        effect_ashDisappear.transform.parent = thisTransform;
        effect_ashDisappear.particleSystem.Play();
        bool isDone3 = false;
        for (float t = 0.0f; t < 5; t += Time.deltaTime)
        {
            // Lerping by deltaTime each frame shrinks the remaining color by about that fraction
            // per frame, an exponential fade. After 5 s about e^-5, or under 1%, is left.
            thisMaterial.color = Color.Lerp(thisMaterial.color, Color.clear, Time.deltaTime);
            yield return null;

            // The particles stop emitting once 3 s into the fade, which leaves about 2 s for them
            // to die out before the effect object is destroyed.
            if (!isDone3 && t > 3)
            {
                effect_ashDisappear.particleSystem.Stop();
                isDone3 = true;
            }

        }

        Destroy(effect_ashDisappear);
        Destroy(gameObject);
    }
}
