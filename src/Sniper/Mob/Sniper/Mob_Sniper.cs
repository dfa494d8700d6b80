/*
 * A sniper enemy built on Mob picks its behaviour through a state machine and fires charged
 * long-range shots at the player. Update gates AI thinking on currentSolidAction and a think
 * timer, and calls MobAIUpdate. MobAIUpdate chooses transitions, and MobAITrans applies each
 * state's agent, aim and timeout settings. From a2InStay or a2InMove it starts CrouchShoot or
 * SniperShoot by name. Those coroutines hold currentSolidAction at melee until they finish. The
 * aim charge fields and the live aim effect (SnipeEffOn with m_pEfSnipe) are shared with
 * StopCrouchShoot, StartHit and HitDie, which tear them down.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Sniper : Mob
{
    /// <summary>
    /// Earliest time the next footstep sound may play; MecanimMoveBT pushes it 0.3 s ahead after
    /// each step, so steps come at most about three per second.
    /// </summary>
    private float footstepDelay = 0;

    /// <summary>
    /// Start sets this to the gos[25] prefab itself, and SniperShoot later replaces it with a
    /// spawned copy; toStop is only ever called while SnipeEffOn is true, which is set only right
    /// after a spawned copy is stored here.
    /// </summary>
    internal GameObject m_pEfSnipe;
    /// <summary>
    /// Seconds of aim charge so far, or seconds since the shot window opened once the charge is
    /// full.
    /// </summary>
    private float m_fSniperTimer = 0f;
    /// <summary>
    /// True while a spawned aim effect is stored in m_pEfSnipe; every teardown checks it before
    /// calling toStop and clears it afterwards.
    /// </summary>
    private bool SnipeEffOn = false;
    /// <summary>
    /// Charge fraction from 0 to 1, computed as m_fSniperTimer / m_fSniperShootTime; for example,
    /// 1.25 s of sight gives 1.25 / 2.5 = 0.5, and the shot phase starts once it reaches 1.
    /// </summary>
    internal float m_fSniperLateTime = 0f;
    /// <summary>
    /// Seconds of sight needed before the shot phase, since the fraction above reaches 1 at 2.5 s.
    /// </summary>
    private float m_fSniperShootTime = 2.5f;

    protected override void Start()
    {
        // The base setup runs first, so the values below overwrite whatever it set for these
        // fields.
        base.Start();

        myMobType = MobType.sniper;

        // Navmesh turning is switched off because MobAITrans sets currentSetRotationState and
        // rotateSpeed for every state.
        myNavMeshAgent.updateRotation = false;
        preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);

        StartCoroutine(RepeatSetUILabel());

        // A hostile spawn targets the player at once and stamps lastSawTime, so a2OutToIn's
        // ten-second "recently seen" window applies straight away.
        if (isInitiallyHostile)
        {
            theTarget = one.oneShooterRoot.myTransform;
            lastSawTime = Time.time;

            MobAITrans(MobAIState.a2OutToIn);
        }
        else
        {
            MobAITrans(MobAIState.a0Stay);
        }

        // Only a reference to the prefab is kept here; no effect is spawned until SniperShoot
        // runs.
        m_pEfSnipe = theOne.oneThis.gos[25];
    }

    protected override void SetParameter(int level)
    {
        hitPointMax = 180;
        damageMin = 80;
        damageRandom = 10;

        // Accuracy grows by 0.003 per level; for example, level 50 gives 0.25 to 0.80, max caps at
        // 0.9 from level 84 and min caps at 0.6 from level 167.
        accuracyMin = 0.100f + 0.003f * level;
        accuracyMax = 0.650f + 0.003f * level;
        if (accuracyMin > 0.600f)
            accuracyMin = 0.600f;

        if (accuracyMax > 0.900f)
            accuracyMax = 0.900f;

        // range_limit splits close crouch fire from sniping, and range_limit * 2 (12) is the sight
        // range used by most CheckSight calls here.
        range_limit = 6f;
        range_normal = 9f;
        range_attack = 7f;
        range_close = 3f;

        m_fSniperTimer = 0f;
        // Evasion is negative below level 20: level 0 gives -0.1 and level 20 gives 0.
        evasionRate = -0.100f + 0.005f * level;

        helpRange = 8f;
        fCheckMeleeRange = 0.8f;

        // Level 10 gives 25 + 80 = 105 experience.
        experiencePoint = 25 + level * 8;


        bUseKarma = true;

        bDemon = false;

        timeTo_CheckMelee = 0f;

        // The base call comes after this class has set every field above.
        base.SetParameter(level);
    }

    void Update()
    {

        // A disabled agent skips the whole frame, including UpdateFront and UpdateBack.
        if (!myNavMeshAgent.enabled)
        {
            return;
        }

        base.UpdateFront();

		// Frozen mobs still run UpdateFront but skip AI and UpdateBack.
		if(freeze)
        {
            return;
        }
		
        // The melee probe runs at most every 0.2 s, and only while no coroutine action is running.
        if (Time.time > timeTo_CheckMelee && currentSolidAction == Mob.SolidAction.none)
        {
            if (currentMobAIState == MobAIState.a2OutToIn)
            {
                Collider temp = CheckMelee();
                
                // Only barrels trigger melee from here, even though Melee can also push fences and
                // artifacts.
                if (temp != null && temp.attachedRigidbody != null && temp.attachedRigidbody.GetComponent<MvO_Barrel>() != null)
                {
                    StartCoroutine("Melee", temp);
                }

            }
			
			// The timer is rearmed whatever the state, so the probe cadence stays fixed.
			timeTo_CheckMelee = Time.time + 0.2f;
        }

        // Shoot and melee coroutines hold currentSolidAction away from none, so no AI thinking
        // happens while they run.
        if (currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI)
        {
            // distanceToPlayer is refreshed only here and is read later by IsAlert and the a1Alert
            // case.
            distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);

            // MobAITrans resets timeTo_thinkMobAI to 0, so any transition forces a new think on
            // the next frame regardless of this delay.
            timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

            StartOnOffSightRange();

            Presence();

            MobAIUpdate();
        }

        base.UpdateBack();


    }

    /// <summary>
    /// Close-range fire from a crouch. It holds the mob in place while the player is within
    /// range_limit, gives up after 5 s of no sight, and hands off to SniperShoot once the player is
    /// beyond range_limit.
    /// </summary>
    public IEnumerator CrouchShoot()
    {


        myAnimator.SetInteger("codeNumber", 1101);
        // Marking the mob busy before the first yield stops Update from thinking and from starting
        // this coroutine again.
        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();
        myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

        float m_fWiaTime = 0f;


        yield return new WaitForSeconds(0.8f);

        while (true)
        {
            theTarget = one.oneShooterRoot.myTransform;
            float los = CheckSight(theTarget, range_limit * 2);
            // On either negative sight result the blind-fire deadline is cleared and the no-sight
            // time grows; this sum is never reset, so 5 s of no-sight frames in total ends the
            // crouch, even if they are not in a row.
            if (los == -2f || los == -1f)
            {
                myGun.timeTo_stopBlindShooting = 0f;

                m_fWiaTime += Time.deltaTime;


               if (m_fWiaTime > 5f)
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
            else if (los < range_limit)
            {

                // The blind-fire deadline is pushed 0.8 s ahead on each frame the player is closer
                // than range_limit.
                myGun.timeTo_stopBlindShooting = Time.time + 0.8f;

            }
            else if (los > range_limit)
            {
                // currentSolidAction stays melee across the hand-off, so SniperShoot starts with
                // the mob still busy; at exactly range_limit neither branch runs and the loop just
                // waits a frame.
                StartCoroutine("SniperShoot");

                break;
            }

            yield return null;
        }
    }

    public void StopCrouchShoot()
    {
        // Stopping by name works only because both coroutines are always started by name.
        StopCoroutine("CrouchShoot");
        StopCoroutine("SniperShoot");

        // The guard keeps toStop off the prefab reference that Start stores here.
        if(SnipeEffOn)
        {
            m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
            m_pEfSnipe = null;
        }

		SnipeEffOn = false;
		
        myGun.realShootAccuracy = 0f;
        myGun.timeTo_stopBlindShooting = 0f;
    }

    /// <summary>
    /// Charged long-range shot. It spawns the aim effect, fills the charge over 2.5 s of sight, and
    /// opens a 0.5 s blind-fire window. It hits the player 0.1 s later. Losing sight before the
    /// first sighted frame, or a second time after one grace frame, aborts back to a0Stay.
    /// </summary>
    public IEnumerator SniperShoot()
    {

        if (myAnimator.GetInteger("codeNumber") != 1101)
        {
            myAnimator.SetInteger("codeNumber", 1101);
        }
        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();
        // Accuracy 1 makes the label show 100% while aiming, since 1 * 1000 / 10 = 100.
        myGun.realShootAccuracy = 1f;

        m_fSniperLateTime = 0f;
        m_fSniperTimer = 0f;
        if (myGun.myLineRenderer != null)
        {
            myGun.myLineRenderer.enabled = false;
        }


        bool bSHoot = false;
        bool bLose = false;

        float m_fWiaTime = 0f;
        bool bWatch = false;

        myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;

        yield return new WaitForSeconds(0.8f);

        theTarget = one.oneShooterRoot.myTransform;

        // Each run spawns its own effect as a child of this mob, with SimpleFollow aimed at the
        // player and pSniper pointing back here.
        GameObject effect_snipe = Instantiate(theOne.oneThis.gos[25]) as GameObject;

        effect_snipe.GetComponent<Effect_snipe_Mob>().pSniper = this;

        effect_snipe.transform.parent = transform;
        effect_snipe.GetComponent<SimpleFollow>().theTarget = theTarget;

        m_pEfSnipe = effect_snipe;
		
		SnipeEffOn = true;
		
		

        while (true)
        {

            float los = CheckSight(theTarget, range_limit * 2);
            if (los == -2f || los == -1f)
            {
                
                // The abort path runs if sight is lost before any sighted frame, or on any loss
                // after the first; for example, seen, lost (grace), lost again ends the shot.
                if(bLose || bWatch == false)
                {
                    if (SnipeEffOn)
                    {
                        m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
                        m_pEfSnipe = null;
                    }
					
					SnipeEffOn = false;
					
                    m_fSniperLateTime = 0f;
                    m_fSniperTimer = 0f;


                    myGun.realShootAccuracy = 0f;
                    myGun.timeTo_stopBlindShooting = 0f;

                    if (myAnimator != null)
                    {
                        myAnimator.SetInteger("codeNumber", 201);
                    }


                    MobAITrans(MobAIState.a0Stay);

                    currentSolidAction = SolidAction.none;
                   
                    break;
                }
                else
                {
                    // The first loss after watching only resets the charge and sets bLose; since
                    // bLose is never cleared, the next loss aborts.
                    m_fSniperTimer = 0f;
                    m_fSniperLateTime = 0f;

                    if (m_fSniperLateTime <= 0f)
                    {

                        m_fSniperTimer = 0f;
                        m_fSniperLateTime = 0f;

                        m_fWiaTime += Time.deltaTime;

                        bLose = true;


                    }
                }
            }
            else
            {
                // Any sighted frame re-enables watching and hides the gun's line renderer.
                m_fWiaTime = 0f;

                bWatch = true;

                if (myGun.myLineRenderer != null)
                {
                    myGun.myLineRenderer.enabled = false;
                }

                // Charge accumulates only over sighted frames, and a grace-frame loss restarts it
                // from zero.
                if (m_fSniperLateTime < 1f)
                {
                    m_fSniperTimer = m_fSniperTimer + Time.deltaTime;
                    m_fSniperLateTime = m_fSniperTimer / m_fSniperShootTime * 1f;

					// If no effect is live, a new one is spawned with the same wiring as above.
					if(SnipeEffOn == false)
					{

					    effect_snipe = Instantiate(theOne.oneThis.gos[25]) as GameObject;
					    effect_snipe.GetComponent<Effect_snipe_Mob>().pSniper = this;

					    effect_snipe.transform.parent = transform;
					    effect_snipe.GetComponent<SimpleFollow>().theTarget = theTarget;

					    m_pEfSnipe = effect_snipe;
						SnipeEffOn = true;
					}
                }
                else
                {
                    // The first full-charge frame sets a 0.5 s blind-fire deadline and reuses
                    // m_fSniperTimer to time the 0.1 s delay before the hit.
                    if (!bSHoot)
                    {
                        myGun.timeTo_stopBlindShooting = Time.time + 0.5f;
                        bSHoot = true;
                        m_fSniperTimer = 0;
                    }
                    else
                    {
                        m_fSniperTimer += Time.deltaTime;
                        if (m_fSniperTimer > 0.1f)
                        {

                            // The last argument grows 20 per level; for example, level 10 gives
                            // 400 + 200 = 600.
                            one.oneShooterRoot.StartHit(transform.position, 2, 0, 400 + (int)m_nLevel * 20);

                            // If the player is immortal when the hit lands, the snipe-evasion
                            // achievement is unlocked.
                            if(one.oneShooterRoot.isImmortal)
                            {
                                theOne.oneThis.oneShooterRoot.UnlockAchievementById(one.oneShooterRoot.Achievement.EvadeSnipeCode[0]);
                            }
							
                            if (myAnimator != null)
                            {
                                myAnimator.SetInteger("codeNumber", 201);
                            }
							
							if(SnipeEffOn)
							{
		                        m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
		                        m_pEfSnipe = null;
							}
							
							SnipeEffOn = false;
							
                            MobAITrans(MobAIState.a0Stay);

                            currentSolidAction = SolidAction.none;

                            myGun.realShootAccuracy = 0f;

                            // StopCrouchShoot also zeroes the blind-fire deadline and stops both
                            // named coroutines, this one included, which is why break follows
                            // right after.
                            StopCrouchShoot();

                            break;

                        }
                    }
                }
            }
            yield return null;
        }

    }

    protected override IEnumerator Melee(Collider hittingCollider)
    {
        // Update only starts this when idle, and this check refuses a second overlapping swing.
        if (currentSolidAction != SolidAction.none)
        {
            yield break;
        }

        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();

        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 1001);
        }

        // The wind-up is 0.7 s, and the recovery is 0.3 s, or 0.6 s if something was pushed, so a
        // swing lasts 1.0 or 1.3 s.
        float delay = 0.7f;

        yield return new WaitForSeconds(delay);

        delay =  0.3f;
		
		// Colliders carrying shooterRoot are not pushed here.
		if (hittingCollider != null && hittingCollider.GetComponent<shooterRoot>() == null)
		 {
		     if (hittingCollider.attachedRigidbody != null)
		     {
		 
		         MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
		         if(thisBarrel != null)
		         {    
		             // The barrel push adds up to forward * 4 + up * 1.5.
		             Vector3 pushingVector = transform.forward*2f + Vector3.up*1.5f;
		             pushingVector += transform.forward*2f;
		             
		             thisBarrel.MeleeHitMe(pushingVector);

		             delay = 0.6f;
		         }

		         MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
		         if(thisFence != null)
		         {
		             Vector3 pushingVector = transform.forward*1f + Vector3.up*1f;
		             
		             thisFence.MeleeHitMe(pushingVector);

		             delay = 0.6f;
		         }

				 Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				 
		         if(artifact != null)
		         {
		             artifact.MeleeHitMe();            
		             delay = 0.6f;
		         }		         		        
		     }
		 }

        yield return new WaitForSeconds(delay);



        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }

        // Re-entering the current state reapplies its settings; in a2OutToIn this renews the 20 s
        // timeout and sets the destination to the target again.
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
    }

    protected override void MobAIUpdate()
    {

        // The base update runs before this class picks a transition.
        base.MobAIUpdate();

        switch (currentMobAIState)
        {
            case MobAIState.a0Stay:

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
                else
                {
                    // Random.Range(0, 10) gives 0 to 9, so each think has a one-in-ten chance of a
                    // 4 s rest.
                    if (Random.Range(0, 10) == 0)
                    {
                        timeTo_stopRestLoaming = Time.time + 4f;

                        // a0Move's entry takes a waypoint and then advances the index, so stepping
                        // back here makes the next a0Move target the same waypoint again; going
                        // below 0 wraps to the last index so the index never stays at -1.
                        waypointNumber--;
                        if (waypointNumber == -1)
                            waypointNumber = myMobWaypointSet.waypoints.Length - 1;

                        MobAITrans(MobAIState.a0Stay);
                    }
                }
                break;

            case MobAIState.a1Stay:

                if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (Time.time > timeTo_timeOut)
                {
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
                    MobAITrans(MobAIState.a1Alert);
                }
                else if (IsDestined())
                {
                    MobAITrans(MobAIState.a0Stay);
                }

                break;

            case MobAIState.a1Alert:

                // The target is always reset to the player, so the else branch below runs only
                // when that transform is null.
                theTarget = one.oneShooterRoot.myTransform;

                if (theTarget != null)
                {
                    CheckSight(theTarget, range_limit * 2);
                }
                else
                {
                    IsAlert();
                }

                // The timeout is 1 s when alerted from a calm state and 0.4 s from an a1 state;
                // either way the mob ends in a2InStay, calling for help if it has a target.
                if (Time.time > timeTo_timeOut)
                {
                    if(distanceToPlayer<range_close)
                    {
                        theTarget = one.oneShooterRoot.myTransform;
                    }

                    if (theTarget != null)
                    {
                        SendHelp(helpRange);
                        MobAITrans(MobAIState.a2InStay);

                    }
                    else
                    {

                        audio.PlayOneShot(one.audioClips[6]);
                        MobAITrans(MobAIState.a2InStay);


                    }

                }
                break;

            case MobAIState.a2InStay:

                float distance_a2InStay = Vector3.Distance(transform.position, theTarget.position);
                myNavMeshAgent.Stop();

                float los_a2InStay = CheckSight(theTarget, range_limit * 2);

                // A -2 result falls back; between 0 and range_limit it crouch-fires; at
                // range_limit or beyond it snipes; any other result calls for help and snipes.
                if (los_a2InStay == -2f)
                {
                    MobAITrans(MobAIState.a1MoveBack);
                }
                else if (los_a2InStay > 0f && los_a2InStay < range_limit)
                {
                    StartCoroutine("CrouchShoot");
                }
                else if (los_a2InStay > 0f && los_a2InStay >= range_limit)
                {
                    StartCoroutine("SniperShoot");
                }
                else
                {
                    SendHelp(helpRange);
                    StartCoroutine("SniperShoot");
                }

                break;
            case MobAIState.a2InMove:

                // The blind-fire deadline is kept 0.25 s ahead on each think in this state.
                myGun.timeTo_stopBlindShooting = Time.time + 0.25f;
                float distance_a2InMove = Vector3.Distance(transform.position, theTarget.position);

                float los_a2InMove = CheckSight(theTarget, range_limit * 2);
                if (los_a2InMove == -2f)
                {
                }
                else if (los_a2InMove > 0f && los_a2InMove < range_limit)
                {
                }
                else if (los_a2InMove > 0f && los_a2InMove >= range_limit)
                {
                    StartCoroutine("SendHelpTimer", helpRange);
                    StartCoroutine("SniperShoot");

                }
                else
                {

                    StartCoroutine("SendHelpTimer", helpRange);
                    StartCoroutine("SniperShoot");

                }

                // a2InMove lasts 2 s before falling back to a2InStay.
                if (Time.time > timeTo_timeOut)
                {
                    MobAITrans(MobAIState.a2InStay);
                }

                break;
            case MobAIState.a2InToOut:

                if (Time.time > timeTo_timeOut)
                {
                    MobAITrans(MobAIState.a2OutStay);
                }

                break;
            case MobAIState.a2OutStay:
                // This check uses range_limit (6) rather than 12, and only a player closer than
                // range_close (3) makes the mob move away.
                float los_a2OutStay = CheckSight(theTarget, range_limit);
                if (los_a2OutStay > 0f && los_a2OutStay < range_close)
                {
                    moveDirection = SetMoveDirection(0);

                    MobAITrans(MobAIState.a2InToOut);

                }
                else if(los_a2OutStay< 0)
                {
                     myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
                }
                else
                {
                    myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

                }
                break;
            case MobAIState.a2OutToIn:

                // Within 12 the mob engages; otherwise it still engages for 10 s after
                // lastSawTime, and only when both fail does arrival send it to a1Stay.
                float los_a2OutToIn = CheckSight(theTarget, range_limit);
                if (los_a2OutToIn == -2f)
                {
                    MobAITrans(MobAIState.a1MoveBack);

                }
                else if (los_a2OutToIn > 0f && los_a2OutToIn < range_limit * 2)
                {
                    MobAITrans(MobAIState.a2InStay);

                }
                else if (Time.time < lastSawTime + 10f)
                {
                    MobAITrans(MobAIState.a2InStay);

                }
                else if (IsDestined())
                {
                    MobAITrans(MobAIState.a1Stay);
                }
                break;
            default:
                break;
        }
    }

    protected override void MobAITrans(MobAIState stState)
    {
        // Each case sets the agent, aim and rotation for the state being entered, and the state
        // field is written only at the end, so cases can still read the previous state.
        switch (stState)
        {
            case MobAIState.a0Stay:

                // Clearing the target and hiding the UI follower also stops RepeatSetUILabel's
                // updates, which run only while it is active.
                theTarget = null;

                myUIFollowTarget.gameObject.SetActive(false);

                myNavMeshAgent.Stop();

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

            case MobAIState.a0Move:
                timeTo_timeOut = Time.time + 100f;

                // The agent heads to the current waypoint, and then the index advances, wrapping
                // from the last waypoint back to 0.
                if (myMobWaypointSet != null)
                {
                    moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);

                    waypointNumber++;
                    if (waypointNumber == myMobWaypointSet.waypoints.Length)
                        waypointNumber = 0;
                }

                theDestination = moveBackPosition;

                // Patrol turns obstacle avoidance off; a1Alert switches it back to medium quality.
                myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

                myNavMeshAgent.speed = 1;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 1f;
                break;

            case MobAIState.a1Stay:
                timeTo_timeOut = Time.time + 10f;

                theTarget = null;

                myUIFollowTarget.gameObject.SetActive(false);
                myNavMeshAgent.Stop();
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;
                SendHalt();
                break;
            case MobAIState.a1Move:

                timeTo_timeOut = Time.time + 20f;

                myNavMeshAgent.speed = 2;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;
                break;
            case MobAIState.a1MoveBack:
                timeTo_timeOut = Time.time + 100f;

                theDestination = moveBackPosition;

                myNavMeshAgent.speed = 1.6f;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchBackward;
                currentSetRotationState = SetRotationState.backward;
                rotateSpeed = 4f;
                break;

            case MobAIState.a1Alert:

                // The alert delay depends on the state being left: 1 s from a0 states, 0.4 s from
                // a1 states, and unchanged from any other.
                switch (currentMobAIState)
                {
                    case MobAIState.a0Stay:
                        timeTo_timeOut = Time.time + 1f;
                        break;

                    case MobAIState.a0Move:
                        timeTo_timeOut = Time.time + 1f;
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

                myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;

                myNavMeshAgent.Stop();

                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;
                Warning();
                break;

            case MobAIState.a2InStay:

                moveDirection = Vector3.zero;

                myNavMeshAgent.Stop();
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;

                break;
            case MobAIState.a2InMove:
                timeTo_timeOut = Time.time + 2f;

                myNavMeshAgent.speed = 1.2f;
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;

                break;
            case MobAIState.a2InToOut:
                timeTo_timeOut = Time.time + 6f;

                myNavMeshAgent.speed = 1.2f;
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;

                break;

            case MobAIState.a2OutStay:
                moveDirection = Vector3.zero;

                myNavMeshAgent.Stop();
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;

                break;
            case MobAIState.a2OutToIn:
                timeTo_timeOut = Time.time + 20f;

                // theTarget must be set before this state is entered, because its position becomes
                // the destination.
                theDestination = theTarget.position;

                myNavMeshAgent.speed = 2.4f;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;
            default:
                break;
        }

        // The state is stored last, and resetting the think timer makes the new state evaluate on
        // the next frame.
        currentMobAIState = stState;
        timeTo_thinkMobAI = 0;
    }

    /// <summary>
    /// Returns true when a target is found within 12, when the player is inside the player's noise
    /// range, or when a help position is set, checking in that order. As a side effect it
    /// overwrites theTarget with the FindTarget result and sets theDestination to the chosen point.
    /// </summary>
    protected override bool IsAlert()
    {
        float searchRange = range_limit * 2;
        theTarget = FindTarget(searchRange);
        if (theTarget != null)
        {
			theDestination = theTarget.position;
            return true;
        }


        if (distanceToPlayer < one.oneShooterRoot.noiseRange)
        {
            theDestination = one.oneShooterRoot.myTransform.position;
            return true;
        }
        else
        {
            if (helpingPosition != Vector3.zero)
            {
                theDestination = helpingPosition;
                return true;
            }
        }
        return false;
    }


    protected override void MecanimMoveBT()
    {
        base.MecanimMoveBT_XY();

        // Only horizontal speed counts, so falling or slopes alone don't trigger footsteps.
        Vector3 temp = myNavMeshAgent.velocity;
        temp.y = 0;

        if (Time.time > footstepDelay)
        {
            // A step plays if the source's clip is the footstep clip or nothing is playing, and
            // only when horizontal speed is at least 1 and the delay has passed.
            if ((audio.clip == audioClips[2]) || audio.isPlaying == false)
            {
                if (temp.magnitude >= 1)
                {
                    audio.PlayOneShot(audioClips[2], 1);
                    footstepDelay = Time.time + 0.3f;
                }
            }
        }




    }

    public override void StartHit(float damege, AttackType attackType, Vector3 fromPosition)
    {
		// Any hit cancels the aim and the shot and clears the charge before base damage handling.
		StopCrouchShoot();
		
         m_fSniperLateTime = 0f;
         m_fSniperTimer = 0f;

        base.StartHit(damege, attackType, fromPosition);

    }

    protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
    {


        // The aim effect is torn down first, before the null-agent exit below.
        if (SnipeEffOn)
        {
            m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
            m_pEfSnipe = null;
        }

		SnipeEffOn = false;
		
        if (myGun != null)
        {
            myGun.timeTo_stopBlindShooting = 0f;
        }

        if (myNavMeshAgent == null)
        {
            yield break;
        }





        myNavMeshAgent.Stop();

        ResetSendHelp();

        Die();

        // Forces go to bones 0 to 2, so a non-empty bone array must hold at least three; a code of
        // 0 is replaced by a random 0 to 3, so codes 4 and 5 apply only when passed in, and codes
        // outside 0 to 5 add no force.
        if (pushableRagdollBones.Length > 0)
        {
            if (ragdollCode == 0)
                ragdollCode = Random.Range(0, 4);

            switch (ragdollCode)
            {
                case 0:
                    {
                        pushableRagdollBones[0].AddForce(pushDirection * -20 + Vector3.up * 20, ForceMode.Impulse);
                        pushableRagdollBones[1].AddForce(pushDirection * 50 + Vector3.up * 0, ForceMode.Impulse);
                        pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);

                        break;
                    }
                case 1:
                    {
                        pushableRagdollBones[0].AddForce(pushDirection * 0 + Vector3.up * 10, ForceMode.Impulse);
                        pushableRagdollBones[1].AddForce(pushDirection * 5 + Vector3.up * 0, ForceMode.Impulse);
                        pushableRagdollBones[2].AddForce(pushDirection * 10 + Vector3.up * -5, ForceMode.Impulse);

                        break;
                    }
                case 2:
                    {
                        pushableRagdollBones[0].AddForce(pushDirection * 50 + Vector3.up * 0, ForceMode.Impulse);
                        pushableRagdollBones[1].AddForce(pushDirection * -5 + Vector3.up * 0, ForceMode.Impulse);
                        pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * -5, ForceMode.Impulse);

                        break;
                    }
                case 3:
                    {
                        pushableRagdollBones[0].AddForce(pushDirection * 20 + Vector3.up * 50, ForceMode.Impulse);
                        pushableRagdollBones[1].AddForce(pushDirection * 20 + Vector3.up * 0, ForceMode.Impulse);
                        pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);

                        break;
                    }
                case 4:
                    {
                        pushableRagdollBones[0].AddForce(pushDirection * 40 + Vector3.up * 70, ForceMode.Impulse);
                        pushableRagdollBones[1].AddForce(pushDirection * 40 + Vector3.up * 0, ForceMode.Impulse);
                        pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);

                        break;
                    }
                case 5:
                    {
                        // The sideways axis comes from the cross product of push direction and up,
                        // and the bones are pushed along its negative.
                        Vector3 left = Vector3.Cross(pushDirection, Vector3.up).normalized;
                        pushableRagdollBones[0].AddForce(pushDirection * 35 + -left * 20 + Vector3.up * 20, ForceMode.Impulse);
                        pushableRagdollBones[1].AddForce(pushDirection * 35 + -left * 20 + Vector3.up * 20, ForceMode.Impulse);
                        pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);

                        break;
                    }
            }

        }
        else
        {
            myAnimator.SetInteger("codeNumber", 104);
        }

        if (audioClip != null)
        {
            audio.PlayOneShot(audioClip);
        }

        theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());

        switch (myItemCode)
        {
            case theOne.GOCode.itemCaseC:
                {
                    // Random.Range(0, 5) == 0 gives a one-in-five drop chance.
                    if (Random.Range(0, 5) == 0)
                    {
                        SpawnItemCase(transform.position, transform.rotation);
                    }
                    break;
                }
            case theOne.GOCode.randomKeyA:
                {
                    // A key carrier always drops its case and hides its key-sign child first.
                    transform.FindChild("effect_keySign(Clone)").gameObject.SetActive(false);
                    SpawnItemCase(transform.position, transform.rotation);
                    break;
                }
            default:
                {
                    break;
                }
        }


        // Five waits of 0.6 s keep the body for 3 s, restarting distortion each time while
        // isDistorted, before Decay starts.
        for (int i = 0; i < 5; i++)
        {
            if (isDistorted)
            {
                timeTo_Distortion = Time.time + 40f;
				StartDistortion(false, 0.6f);
            }

            yield return new WaitForSeconds(0.6f);
        }

        StartCoroutine("Decay");

        yield return new WaitForSeconds(0.6f);


    }

    /// <summary>
    /// Refreshes the overhead label every 0.1 s with the gun's current accuracy while the UI
    /// follower is active, and gives up at once if there is no gun.
    /// </summary>
    protected override IEnumerator RepeatSetUILabel(string pString = null)
    {
        if (myGun == null)
        {
            yield break;
        }

        string weaponString;

        if (pString == null)
        {
            weaponString = "[777777]Ast.Rifle[-]\n" + "[acr:";
        }
        else
        {
            weaponString = pString;
        }

        while (true)
        {
            if (myUIFollowTarget.gameObject.activeSelf)
            {
                // Accuracy is shown as a percent with one decimal, truncated; for example, 0.4567
                // → 456.7 → 456 → 45.6.
                float currentShootAccuracy = myGun.realShootAccuracy * 1000;

                currentShootAccuracy = Mathf.Floor(currentShootAccuracy);
                currentShootAccuracy /= 10f;

                myUILabel.text = weaponString + currentShootAccuracy.ToString() + "%]";

                if (myGun.myLineRenderer != null)
                {
                    // When the gun has a line renderer, the label takes that renderer's start
                    // color.
                    myUILabel.color = myGun.myLineRenderer_startColor;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
