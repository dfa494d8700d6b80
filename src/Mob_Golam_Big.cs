/*
 * Drives a large boss golem enemy in Unity: it scales stats by level, plays a descent entrance,
 * runs a patrol/alert/chase state machine, and uses three attacks (a close melee smash, a dash
 * that ends in a smash, and a multi-impact ground slam with warning markers). Update runs every
 * frame, starts the entrance once, polls for attacks every 0.2 seconds and calls MobAIUpdate on
 * the think timer. MobAIUpdate chooses the next state and MobAITrans applies its navigation,
 * aiming and rotation settings. Attack coroutines claim currentSolidAction and stop the
 * NavMeshAgent, then call MobAITrans(currentMobAIState) to restore movement before they release
 * the action. Hits from StartHit raise the golem's chase speed, and at zero hit points HitDie
 * plays the death, drops items and hides the model.
 */
using UnityEngine;
using System.Collections;



public class Mob_Golam_Big : Mob
{
    /// <summary>
    /// Latches after the first Update so the FixedSky entrance and the initial facing toward the
    /// player happen once per spawn; SetParameter clears it.
    /// </summary>
    private bool m_bFix;

	/// <summary>
	/// Spawned three units in front of the golem when a melee smash or a ground slam lands.
	/// </summary>
	public GameObject m_pBoomEffect;
	/// <summary>
	/// Explosion spawned at each slam impact point. Notilrus also runs its chain of impacts only
	/// when this is assigned.
	/// </summary>
	public GameObject m_pNotillEffect;
	/// <summary>
	/// m_pWarning and m_pWarningRing are cloned above each slam impact point 0.4 seconds before
	/// that impact explodes.
	/// </summary>
	public GameObject m_pWarning;
	public GameObject m_pWarningRing;
	
    /// <summary>
    /// Seconds since the last melee or dash. The dash roll in Update is allowed only once this
    /// exceeds m_fSpalshAgoTime (2 seconds).
    /// </summary>
    private float m_fSpalshCurrTime;
    private float m_fSpalshAgoTime = 2.0f;
	
	/// <summary>
	/// True while the Dash coroutine runs. Update skips MobAIUpdate during that time so the think
	/// step cannot overwrite the dash destination and speed.
	/// </summary>
	private bool m_bDash;
	
	/// <summary>
	/// Time.time at which the next footstep sound may play.
	/// </summary>
	private float m_fFootStepCurrTime;
	
	/// <summary>
	/// Seconds since the last ground slam. FixedSky also resets it, so the first slam comes at
	/// least 5 seconds after the entrance lands.
	/// </summary>
	private float m_fNotilTime;
	
	/// <summary>
	/// Seconds since the last melee or dash started, or since Melee finished. A slam needs more
	/// than 0.8 seconds here, which keeps it from following a melee at once.
	/// </summary>
	private float m_fNotilDelayTime;
	
	/// <summary>
	/// Percent chance that a dash roll succeeds. Each failed roll adds 10 and a success resets it
	/// to 0.
	/// </summary>
	private int m_nPersent = 10;
	
    /// <summary>
    /// base.Start must run first, so that the agent and other shared members it prepares exist
    /// before they are configured here.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        myMobType = MobType.golam;
        // Rotation is driven by the SetRotationState logic, not by the agent, so the agent must
        // not turn the golem itself.
        myNavMeshAgent.updateRotation = false;
        preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);

        // The golem begins by walking to moveBackPosition. From there the a1MoveBack branch of
        // MobAIUpdate sends it to alert at once if a JHMobMng exists.
        MobAITrans(MobAIState.a1MoveBack);
    }
	
	/// <summary>
	/// Scales stats linearly with level before base.SetParameter runs. At level 5 this gives 8750
	/// max HP, 185 base damage, -0.45 evasion and 600 experience.
	/// </summary>
	protected override void SetParameter(int level)
	{
		hitPointMax = 7500 + ((float)level * 250.0f);
		
		damageMin = 135 + ((float)level * 10.0f);		
		// With zero randomness, damage rolls computed as damageMin + Random.Range(-damageRandom,
		// damageRandom + 1) fall between damageMin and damageMin + 1.
		damageRandom = 0.0f;
		
		evasionRate = -0.5f + 0.01f * level;
		
		range_limit  = 7f;
		range_normal = 6f;
		// Melee reach of 2.5. CheckMelee probes 2.8, Melee deals full damage under 2.5 and half
		// damage under 3.75, and the chase hands off to a2InStay under 2.25.
		range_attack = 0f + 2.5f;
		range_close  = 0.4f;
		helpRange    = 0f;
		
		experiencePoint = 200 + 80 * level;
		
		m_bBigMob = true; 
		
		// Clearing these flags here means a re-initialised golem replays its entrance and starts
		// again with a 10 percent dash chance.
		m_bFix = false;
		
	    m_bDash = false;
	    m_nPersent = 10;
		
		base.SetParameter(level);
	}
	
    /// <summary>
    /// Entrance coroutine. For half a second it holds the model at world height 2.5 while growing
    /// its scale toward 1.2. Over the next second it eases the model down, then snaps it to height
    /// 0 and clears m_bFixed and m_fNotilTime.
    /// </summary>
    public override IEnumerator FixedSky()
    {
        Vector3 pPos = myCharaModelTransform.transform.position;
        Vector3 stScale = myCharaModelTransform.transform.localScale;

        float fDownSpeed = 1.0f;
        for(float f = 0.0f; f < 0.5f; f += Time.deltaTime)
        {
            pPos.y = 2.5f;
            // SmoothStep with t = 0.18 moves about 8.6 percent of the remaining gap each frame,
            // aiming at 1.4. From scale 1.0 the first frame gives about 1.034. The cap below stops
            // growth at 1.2, so 1.4 itself is never reached.
            stScale.x = Mathf.SmoothStep(stScale.x, 1.4f, 0.18f);

            if(stScale.x > 1.2f)
                stScale.x = 1.2f;

            stScale.y = stScale.x;
            stScale.z = stScale.x;
            myCharaModelTransform.transform.localScale = stScale;
            myCharaModelTransform.transform.position = pPos;

            yield return null;
        }
        // Forces the exact final scale in case the half second ran out before the cap was reached.
        stScale.x = 1.2f;
        stScale.y = stScale.x;
        stScale.z = stScale.x;
        myCharaModelTransform.transform.localScale = stScale;
        
        for(float f = 0.0f; f < 1.0f; f += Time.deltaTime)
        {
            if(pPos.y > 0.0f)
            {
                // Each frame closes about 10.4 percent of the gap to -3.5 (t = 0.2). From 2.5 the
                // first step gives about 1.876. Aiming below zero keeps the fall from slowing to a
                // crawl near the ground, and updates stop once y drops below zero.
                pPos.y = Mathf.SmoothStep(pPos.y, -3.5f, 0.2f);
                myCharaModelTransform.transform.position = pPos;
            }

            yield return null;
        }

        // Snaps the model exactly onto the ground, undoing any overshoot below zero from the last
        // eased step.
        pPos.y = 0.0f;
        myCharaModelTransform.transform.position = pPos;

        

        m_bFixed = false;
        m_fNotilTime = 0.0f;
    }
	
    /// <summary>
    /// Returns -2 if the player is dead, -1 if the target is not visible, or else the raycast
    /// distance to the target. For the player it also refreshes timeOf_lastWatched and
    /// isWellHidden, and lastSawTime is updated on a successful sighting.
    /// </summary>
    protected override float CheckSight(Transform target, float range)
    {
        // While a JHMobMng exists the player is always chased: theTarget becomes the player and
        // the range for this call grows to 20. The target parameter itself is not reassigned, so
        // the checks below still use the caller's target.
        if (FindObjectOfType<JHMobMng>() != null)
        {
            theTarget = one.oneShooterRoot.myTransform;
            range = 20f;

            one.oneShooterRoot.timeOf_lastWatched = Time.time;
            one.oneShooterRoot.isWellHidden = false;
        }

        if (target == one.oneShooterRoot.myTransform)
        {
            if (one.oneShooterRoot.isDead)
            {
                return -2f;
            }
            if (one.oneShooterRoot.isDistorted)
            {
                lastSawTime = 0f;
                return -1f;
            }
            // A hidden player stays unseen only while standing still. Moving while hidden falls
            // through to the normal cone and ray test.
            if (one.oneShooterRoot.isWellHidden && !one.oneShooterRoot.isMoving)
            {
                lastSawTime = 0f;
                return -1f;
            }
        }

        Vector3 direction = target.position - myRotateTransform.position;
        if (direction.magnitude > range)
        {
            return -1f;
        }
        Quaternion rotationOfDirection = Quaternion.LookRotation(direction);
        // Vision cone: targets more than 60 degrees off the facing direction are unseen, which
        // gives a 120-degree field of view.
        if (Quaternion.Angle(myRotateTransform.rotation, rotationOfDirection) > 60f)
        {
            return -1f;
        }

        // The ray starts one unit above the pivot, so low obstacles between the two do not block
        // sight.
        Ray ray = new Ray(myRotateTransform.position + Vector3.up, direction);
        RaycastHit hit;

        LayerMask layerMask = one.layerMasks[1];
        if (myMobType == MobType.watcher || myMobType == MobType.alien || myMobType == MobType.alien_Boss || myMobType == MobType.turret)
        {
            layerMask = one.layerMasks[7];
        }

        if (Physics.Raycast(ray, out hit, range, layerMask.value))
        {
            // Sight counts only if the first collider hit along the ray belongs to the target. Any
            // other object in the layer mask blocks the view.
            if (hit.transform == target)
            {
                lastSawTime = Time.time;

                if (target == one.oneShooterRoot.myTransform)
                {
                    one.oneShooterRoot.timeOf_lastWatched = Time.time;
                    one.oneShooterRoot.isWellHidden = false;
                }

                return hit.distance;
            }            
        }
        return -1f;
    }
	
    /// <summary>
    /// Looks for something to smash within range_attack + 0.3 ahead. The player is preferred;
    /// otherwise the first collider with a rigidbody is returned, and null if nothing is found.
    /// </summary>
    protected override Collider CheckMelee()
    {
        Collider[] hittingCollider = new Collider[0];
        hittingCollider = CheckForward(range_attack + 0.3f, 0.6f, one.layerMasks[0]);

        for (int i = 0; i < hittingCollider.Length; i++)
        {
            if (hittingCollider[i].GetComponent<shooterRoot>() != null)
            {
                return hittingCollider[i];
            }
        }

        // The second pass runs only when no player collider was found, so a barrel beside the
        // player never takes the hit instead of the player.
        for (int i = 0; i < hittingCollider.Length; i++)
        {
            if (hittingCollider[i].attachedRigidbody != null)
            {
                return hittingCollider[i];
            }
        }

        return null;
    }
	
    /// <summary>
    /// Same selection as CheckMelee but with a probe length of 100, so after a dash the player is
    /// found almost anywhere straight ahead.
    /// </summary>
    protected Collider CheckMeleeSpelash()
    {
        Collider[] hittingCollider = new Collider[0];
        hittingCollider = CheckForward(100f, 0.6f, one.layerMasks[0]);

        for (int i = 0; i < hittingCollider.Length; i++)
        {
            if (hittingCollider[i].GetComponent<shooterRoot>() != null)
            {
                return hittingCollider[i];
            }
        }

        for (int i = 0; i < hittingCollider.Length; i++)
        {
            if (hittingCollider[i].attachedRigidbody != null)
            {
                return hittingCollider[i];
            }
        }

        return null;
    }
	
    /// <summary>
    /// Charges at the player's current position at speed 4 for half a second. A long forward probe
    /// then starts Melee if the player is in that line. The agent speed stays at 4 until the next
    /// MobAITrans sets a new speed.
    /// </summary>
    IEnumerator Dash()
    {
        // Set before the first yield so that Update stops calling MobAIUpdate from this frame
        // onward.
        m_bDash = true;
        theTarget = one.oneShooterRoot.myTransform;
        myAimPointOfMob.transform.position = theTarget.position;
        theDestination = theTarget.position;
        myNavMeshAgent.SetDestination(theDestination);
        
        myAimPointOfMob.transform.position = theTarget.position;
        currentSetRotationState = SetRotationState.forward;
        currentSetRotationState = SetRotationState.toAim;
        
        m_bDash = true;
        
        yield return null;
        
        for (float f = 0f; f < 0.5f; f += Time.deltaTime)
        {
            // Speed is set again every frame so that nothing else can lower it during the charge.
            myNavMeshAgent.speed = 4f;

            yield return null;
        }
        
        Collider hitableCollider;
        hitableCollider = CheckMeleeSpelash();
        if (hitableCollider != null)
        {
            if (hitableCollider.GetComponent<shooterRoot>() != null)
            {
                if (!one.oneShooterRoot.isDead)
                {
                    // Melee is started by name so that HitDie's StopCoroutine("Melee") can cancel
                    // it.
                    StartCoroutine("Melee", hitableCollider);
                }
            }
        }
        
        // Clearing the flag lets MobAIUpdate run again, including when no player was in the probe
        // and no Melee started.
        m_bDash = false;
    }
    
    /// <summary>
    /// Ground slam. The golem turns to face the player for up to one second, and gives up if not
    /// aligned. Otherwise it plays animation 120, spawns a boom effect, and chains up to five
    /// warned impacts half a second apart, each two units further on.
    /// </summary>
    IEnumerator Notilrus()
    {
        // Leaves at once if another attack already holds currentSolidAction, so two attack
        // coroutines never overlap.
        if (currentSolidAction != SolidAction.none)
            yield break;

        currentSolidAction = SolidAction.melee;

        theTarget = one.oneShooterRoot.myTransform;
        
        // Starting a slam drops any speed gained from being hit, so the chase speed is back to
        // normal afterward.
        if (myMobType == MobType.golam)
        {
            m_fGolamPlusSpeed = 1.0f;
        }
        
        myAimPointOfMob.transform.position = theTarget.position;
        theTarget = theOne.oneThis.oneShooterRoot.transform;

        theDestination = theTarget.position;
        currentSetRotationState = SetRotationState.toAim;
        rotateSpeed = 15f;

        bool bOpen = false;

        for (float f = 0.0f; f < 1.0f; f += Time.deltaTime)
        {
            theDestination = theTarget.position;
            currentSetRotationState = SetRotationState.forward;
            
            Vector3 directionA = theTarget.position - transform.position;
            Quaternion rotationA = Quaternion.LookRotation(directionA, Vector3.up);

            Vector3 stforwardA = transform.forward;
            Quaternion forRotationA = Quaternion.LookRotation(stforwardA, Vector3.up);

            float angleA = Quaternion.Angle(rotationA, forRotationA);

            // The slam fires only once the target is within 10 degrees of the golem's forward
            // direction. If a full second passes without that, the bOpen branch below cancels the
            // slam.
            if (angleA < 10.0f)
            {
                bOpen = true;
                break;
            }

            yield return null;
        }

        if (!bOpen)
        {
            if (myAnimator != null)
            {
                myAnimator.SetInteger("codeNumber", 201);
            }
            // Re-applies the current AI state to restore navigation and aiming, then releases
            // currentSolidAction.
            MobAITrans(currentMobAIState);
            currentSolidAction = SolidAction.none;
            yield break;
        }

        // The golem stands still for the slam, since no later call resumes the agent before
        // MobAITrans at the end.
        myNavMeshAgent.Stop();
        myAnimator.SetInteger("codeNumber", 120);
        
        if (audioClips[2] != null)
        {
            audio.PlayOneShot(audioClips[2]);
        }
        
        float delay = 0.3f;
        currentSetRotationState = SetRotationState.none;
        // Wind-up pause, matching the 0.3-second lead before Melee's impact.
        yield return new WaitForSeconds(delay);
        
        GameObject go0 = m_pNotillEffect;
        
		Vector3 BForward = transform.forward;
		BForward.Normalize();
		BForward.y = 0.0f;
		
		Vector3 Boompos = transform.position + BForward*3.0f;
		
		bool bMode = false;
		// When an object with this name exists in the scene, each impact point bends two units
		// toward the player's current position. Otherwise the points march straight ahead in a
		// line.
		if(GameObject.Find("zSetMinaMobGolam2"))
		{
			bMode = true;
		}
		
		GameObject go = Instantiate(m_pBoomEffect, transform.position + transform.forward * 3.0f, m_pBoomEffect.transform.rotation) as GameObject;
		go.SetActive(true);
        
        if (go0 != null)
        {
            
            StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.8f, 0.8f));
			
			
			// Once Boompos lies more than 8.9 units from the world origin, the iteration is
			// skipped without a wait and Boompos does not move, so every later iteration is
			// skipped as well. Example: the first point at 8 units and a straight step of 2 give
			// one impact at 8, and then the 10-unit point ends the chain.
			for(int i = 0; i < 5;i++)
			{
				if(Vector3.Distance(Boompos,Vector3.zero) > 8.9f)
				continue;
				
				// Each impact runs in its own coroutine and is started by name. The loop moves on
				// without waiting for its 0.4-second warning.
				StartCoroutine("Cor_WarringBoom",Boompos);
				
				if(bMode)
				{
			        Vector3 bPlayerLon = one.oneShooterRoot.myTransform.position - Boompos;
					bPlayerLon.Normalize();	
					bPlayerLon.y = 0.0f;
					
					Boompos += bPlayerLon*2.0f;
				}
				else
				{
					Boompos += BForward*2.0f;
				}
				
				yield return new WaitForSeconds(0.5f);
				
			}
			
        }

        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }
        
        // Releases the slam in the same order as the cancel path above: navigation is restored
        // first, then currentSolidAction is cleared.
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
        
        yield return null;
    }
    
    
    /// <summary>
    /// One slam impact. It shows a warning marker and a ring of range 3 lasting 0.4 seconds, one
    /// unit above the point. It then spawns the explosion, shakes the screen, plays a sound, and
    /// damages the player if within 2.5 units of the impact.
    /// </summary>
    IEnumerator Cor_WarringBoom(Vector3 stPos)
    {
        Vector3 WarningDirect = stPos;
		WarningDirect += Vector3.up;
		
        GameObject pWarning = Instantiate(m_pWarning, WarningDirect, m_pWarning.transform.rotation) as GameObject;
		GameObject pWarningRing = Instantiate(m_pWarningRing, WarningDirect, m_pWarningRing.transform.rotation) as GameObject;
		
		Effect_warningRange Ring_Src = pWarningRing.GetComponent<Effect_warningRange>();
		Ring_Src.warningRange = 3.0f;
		Ring_Src.allDuration = 0.4f;
		
		pWarningRing.SetActive(true);
		pWarning.SetActive(true);
		
		yield return new WaitForSeconds(0.4f);
		
		GameObject go = Instantiate(m_pNotillEffect, stPos, m_pNotillEffect.transform.rotation) as GameObject;
		
		
		StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.4f, 0.4f));
		go.SetActive(true);
		
		// Plays audioClips[4], the same clip the melee smash uses on impact.
		audio.PlayOneShot(audioClips[4]);
		
		float dis = Vector3.Distance(stPos,one.oneShooterRoot.myTransform.position);
		
		// The damage radius (2.5) is smaller than the ring drawn (3.0). Standing at 2.7 units is
		// inside the ring but takes no damage.
		if(dis < 2.5f)
		{
			// With damageRandom at 0, Random.Range(-0, 1) adds 0 to 1, so at level 5 the impact
			// deals between 185 and 186.
			one.oneShooterRoot.StartHit(stPos, 2, 0f, ( (float)damageMin + Random.Range(( (float)damageRandom * -1.0f), ( (float)damageRandom + 1.0f) ) ));
		}
		
		yield return null;
    }
	
	
	/// <summary>
	/// Per-frame logic between UpdateFront and UpdateBack. It starts the entrance once, advances
	/// the attack timers, checks attacks every 0.2 seconds, runs AI thinking on its own timer, and
	/// paces footstep sounds by agent speed.
	/// </summary>
	private void Update()
	{	
	    UpdateFront();

        if (m_bFix == false)
        {
            m_bFix = true;
            theTarget = one.oneShooterRoot.myTransform;
            currentSetRotationState = SetRotationState.forward;
            StartCoroutine(FixedSky());
            
            Vector3 direction = theTarget.position - transform.position;
            Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
            // The look rotation is built from a world-space direction but assigned as a local
            // rotation on myRotateTransform.
            myRotateTransform.localRotation = rotation;
        }
	    
	    m_fNotilTime += Time.deltaTime;
	    m_fSpalshCurrTime += Time.deltaTime;
	    m_fNotilDelayTime += Time.deltaTime;
	    
	    // Attack selection, gated to every 0.2 seconds and only while chasing or standing in melee
	    // range. Priority: a smash if something is in reach, else a slam when HP is under 60
	    // percent, else a random dash roll.
	    if (Time.time > timeTo_CheckMelee)
        {
            if (currentSolidAction == SolidAction.none)
            {
                if (currentMobAIState == MobAIState.a2InStay || currentMobAIState == MobAIState.a2OutToIn)
                {
                    Collider hitableCollider;
                    hitableCollider = CheckMelee();
                    if (hitableCollider != null)
                    {
                        if (hitableCollider.GetComponent<shooterRoot>() != null)
                        {
                            if (!one.oneShooterRoot.isDead)
                            {
                                StartCoroutine("Melee", hitableCollider);
                                m_fNotilDelayTime = 0.0f;
                                m_fSpalshCurrTime = 0.0f;
                            }
                        }
                    }
                    else
                    {
                        // At level 5 the slam becomes possible below 5250 HP (60 percent of 8750).
                        // It also needs 5 seconds since the last slam and 0.8 seconds since the
                        // last melee or dash.
                        if (hitPoint < hitPointMax * 0.6f && m_fNotilTime > 5.0f && m_fNotilDelayTime > 0.8f)
                        {
                            // A player closer than 2 units blocks the slam. While the other slam
                            // conditions hold, the dash roll is also skipped, because the else-if
                            // below is not reached.
                            if (distanceToPlayer >= 2.0f)
                            {
                                StartCoroutine("Notilrus");
                                m_fNotilTime = 0.0f;

                                // Returning here skips rescheduling timeTo_CheckMelee and the rest
                                // of this frame, including UpdateBack.
                                return;
                            }
                        }
                        else if (m_fSpalshCurrTime > m_fSpalshAgoTime)
                        {
                            // Rolls 0 to 99 against m_nPersent. With checks every 0.2 seconds
                            // after the 2-second cooldown, the chance goes 10, 20 and so on up to
                            // 100 percent, so a dash comes by the tenth roll at the latest.
                            int nPercnt = Random.Range(0, 100);
                            if (nPercnt < m_nPersent)
                            {   
                                StartCoroutine("Dash");
                                m_fNotilDelayTime = 0.0f;
                                m_fSpalshCurrTime = 0.0f;
                                // Resetting to 0 means the first roll after the next cooldown can
                                // never succeed, since no roll is below 0. The chance then climbs
                                // from 10 again.
                                m_nPersent = 0;
                                
                                return;
                            }
                            else
                            {
                                m_nPersent += 10;
                            }
                        }
                    }
                }
            }

            timeTo_CheckMelee = Time.time + 0.2f;
        }

        if (currentSolidAction == SolidAction.none)
        {
            if (Time.time > timeTo_thinkMobAI)
            {
                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
                // The think interval comes from DelayOfDistance, so how often the AI thinks
                // depends on how far away the player is.
                timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

                StartOnOffSightRange();

                if (m_bDash == false)
                {
                    MobAIUpdate();
                }
            }
        }

        if (myNavMeshAgent.velocity.magnitude != 0.0f)
        {
            if (Time.time > m_fFootStepCurrTime)
            {
                audio.PlayOneShot(audioClips[6]);

                // The step interval shrinks as speed grows, with a floor of 0.4 seconds. At speed
                // 0.5 steps come every 0.7 seconds; at speed 1.2 or more, every 0.4 seconds.
                float BastFootTime = 1.2f - myNavMeshAgent.velocity.magnitude;
                Debug.Log(BastFootTime);
                if(BastFootTime < 0.4f)
                    BastFootTime = 0.4f;

                m_fFootStepCurrTime = Time.time + BastFootTime;
            }
        }
        else
        {
            // Parking the timer at 0.8 (a time stamp, not a delay) means that once Time.time is
            // past 0.8 the first moving frame plays a step at once.
            m_fFootStepCurrTime = 0.8f;
        }

        UpdateBack();
	}
	
    /// <summary>
    /// Chooses the next AI state from the current one on each think tick. It also decays hit-gained
    /// speed: once m_fGolamNormalTime exceeds 5, m_fGolamPlusSpeed returns to 1.
    /// </summary>
    protected override void MobAIUpdate()
    {
        base.MobAIUpdate();
        
        // Adds one frame's deltaTime per think tick, not per frame, so this count grows more
        // slowly than real time.
        m_fGolamNormalTime += Time.deltaTime;
        
        if (m_fGolamNormalTime > 5.0f)
        {
            m_fGolamPlusSpeed = 1.0f;
        }

        switch (currentMobAIState)
        {
            case MobAIState.a0Stay:
                // While a JHMobMng exists, idle golems skip patrol and go straight to alert.
                if (FindObjectOfType<JHMobMng>() != null)
                {
                    MobAITrans(MobAIState.a1Alert);
                    StartCoroutine("SendHelpTimer", helpRange);
                }
                
                else if (IsAlert())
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

            // Alert phase: the golem looks around until timeTo_timeOut (1 second from idle states,
            // 0.4 seconds from a1 states). It then chases if it has a target, or else walks to
            // theDestination.
            case MobAIState.a1Alert:
                if (theTarget != null)
                {
                    CheckSight(theTarget, range_limit);
                }
                else
                {
                    IsAlert();
                }

                if(Time.time > timeTo_timeOut)
                {
                    // A player closer than range_close (0.4) is taken as the target even if sight
                    // failed.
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
                        // a2OutToIn reads theTarget.position, so this transition is made only when
                        // a target exists.
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                    else
                    {
                        MobAITrans(MobAIState.a1Move);
                    }
                }
                break;

            case MobAIState.a2InStay:
                float distance = CheckSight(theTarget, range_limit);
                
                // -2 means the player is dead, so the golem walks back to moveBackPosition.
                if (distance == -2f)
                {
                    MobAITrans(MobAIState.a1MoveBack);
                }
                else if (0f < distance && distance < range_attack)
                {
                }
                else
                {
                    MobAITrans(MobAIState.a2OutToIn);
                }
                break;

            case MobAIState.a2OutToIn:
                float distance2 = CheckSight(theTarget, range_limit);
                if (distance2 == -2f)
                {
                    MobAITrans(MobAIState.a1MoveBack);
                }
                else if (0f < distance2 && distance2 < range_attack * 0.9f)
                {
                    MobAITrans(MobAIState.a2InStay);
                }
                else if (Time.time < lastSawTime + 10f)
                {
                    // Re-entering the same state refreshes the destination to the target's current
                    // position, for up to 10 seconds after it was last seen.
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


    /// <summary>
    /// Applies one state's agent, aim-point and rotation settings, then records the state and
    /// zeroes timeTo_thinkMobAI so MobAIUpdate runs again at the next Update. Passing the current
    /// state re-applies its settings, which attack coroutines use to resume movement.
    /// </summary>
    protected override void MobAITrans(MobAIState stState)
    {
        switch(stState)
        {
            case MobAIState.a0Stay:
                theTarget = null;
                myNavMeshAgent.Stop();
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.none;
                rotateSpeed = 1f;
                break;

            case MobAIState.a0Move:
            {
                // With a JHMobMng present nothing is applied here, but currentMobAIState still
                // becomes a0Move at the end of the method.
                if (FindObjectOfType<JHMobMng>() != null)
                {
                    break;
                }

                timeTo_timeOut = Time.time + 100f;

                moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);

                // The index is advanced after its position is read, so it always points one past
                // the waypoint being walked to, wrapping to 0 after the last one.
                waypointNumber++;
                if (waypointNumber == myMobWaypointSet.waypoints.Length)
                {
                    waypointNumber = 0;
                }

                theDestination = moveBackPosition;
                // Patrol turns avoidance off, and alert turns medium-quality avoidance back on.
                myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

                myNavMeshAgent.speed = 1.2f;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 1f;

                break;
            }
            

            case MobAIState.a1Stay:
                timeTo_timeOut = Time.time + 4f;
                theTarget = null;
                myNavMeshAgent.Stop();
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.none;
                rotateSpeed = 4f;
                break;

            case MobAIState.a1Move:
            {
                timeTo_timeOut = Time.time + 20f;

                myNavMeshAgent.speed = 1.2f;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;
            }
            

            case MobAIState.a1MoveBack:
            {
                timeTo_timeOut = Time.time + 100f;

                theDestination = moveBackPosition;

                myNavMeshAgent.speed = 1.2f;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;
            }
            

            case MobAIState.a1Alert:
                // The alert timeout depends on the state being left: 1 second from idle patrol
                // states, 0.4 seconds from a1 states. From any other state a warning is logged and
                // the old timeTo_timeOut is kept.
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
                        Debug.Log("warning");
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
                myNavMeshAgent.Stop();
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                currentSetRotationState = SetRotationState.toAim;
                rotateSpeed = 4f;
                // The speed is set while stopped so the golem moves at 2.5 if the agent resumes
                // before the next transition.
                myNavMeshAgent.speed = 2.5f;
                break;

            case MobAIState.a2OutToIn:
            {
                timeTo_timeOut = Time.time + 20f;

                // Requires theTarget to be non-null. The callers enter this state only with a
                // target set, or with one carried over from a2InStay.
                theDestination = theTarget.position;
                
                // The chase speed grows with hits taken: 1.2 × m_fGolamPlusSpeed, from 1.2 up to
                // 2.4 after four hits.
                myNavMeshAgent.speed = 1.2f * m_fGolamPlusSpeed;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                rotateSpeed = 4f;

                break;
            }

            default:
                Debug.Log("error");
                break;
        }

        currentMobAIState = stState;
        timeTo_thinkMobAI = 0f;
    }
	
    /// <summary>
    /// Feeds the agent's actual velocity to the animator's "speed" parameter and does nothing while
    /// the animator is missing or disabled.
    /// </summary>
    protected override void MecanimMoveBT()
    {
        if (myAnimator == null)
        {
            return;
        }

        if (myAnimator.enabled == false)
        {
            return;
        }

        float speed = myNavMeshAgent.velocity.magnitude;
        myAnimator.SetFloat("speed", speed);
    }

    /// <summary>
    /// Death sequence. It stops the agent and any attack coroutine started by name, and plays death
    /// animation 104. After 1.5 seconds it plays the sound and hit effect and drops 3 to 5 items
    /// 0.2 seconds apart. It rolls extra drops by item code and keeps distortion alive for 3
    /// seconds, then starts Decay, spawns an effect and hides the model.
    /// </summary>
    protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
    {
        if (myGun != null)
        {
            myGun.timeTo_stopBlindShooting = 0f;
        }

        if (myNavMeshAgent == null)
        {
            yield break;
        }
        
        myNavMeshAgent.Stop();
        // StopCoroutine by name cancels only the coroutines started by name, which is how Update,
        // Dash and Notilrus start these two.
        StopCoroutine("Notilrus");
        StopCoroutine("Melee");
        Die();
        
        myAnimator.SetInteger("codeNumber", 104);
        if (myMobType == MobType.alien)
        {
            if (Random.Range(0, 100) < 50)
            {
                myAnimator.SetInteger("codeNumber", 1040);
            }
        }

        yield return new WaitForSeconds(1.5f);
        if (audioClip != null)
        {
            audio.PlayOneShot(audioClip);
        }
        theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());

        // The integer Random.Range excludes its upper bound, so this gives 3, 4 or 5 drops. Each
        // drop is a coin flip between kind 0 and kind 1.
        int Ra = Random.Range(3, 6);
        for (int i = 0; i < Ra; i++)
        {
            if (Random.Range(0, 2) == 0)
            {
                JHMinaGlobalMng.I.m_pItem_Src.Create(this.transform.gameObject, 0);
            }
            else
            {
                JHMinaGlobalMng.I.m_pItem_Src.Create(this.transform.gameObject, 1);
            }
            yield return new WaitForSeconds(0.2f);
        }

        switch (myItemCode)
        {
            case theOne.GOCode.itemCaseC:
                // An itemCaseC holder drops a case one time in five, while a randomKeyA holder
                // always drops one after hiding its key marker.
                if (Random.Range(0, 5) == 0)
                {
                    SpawnItemCase(transform.position, transform.rotation);
                }
                break;

            case theOne.GOCode.randomKeyA:
                transform.FindChild("effect_keySign(Clone)").gameObject.SetActive(false);
                SpawnItemCase(transform.position, transform.rotation);
                break;
        }

        // Five 0.6-second steps (3 seconds) during which an active distortion is renewed for 40
        // seconds each step.
        for (int i = 0; i < 5; i++)
        {
            if (isDistorted)
            {
                timeTo_Distortion = Time.time + 40f;
                StartDistortion(false, 0.3f);
            }

            yield return new WaitForSeconds(0.6f);
        }

        StartCoroutine(Decay());

        GameObject go0 = JHMinaGlobalMng.I.m_pEffects[0];
        GameObject go = Instantiate(go0, transform.position - transform.forward * 2.5f, go0.transform.rotation) as GameObject;

        audio.PlayOneShot(JHMinaGlobalMng.I.audioClips[0]);
        go.SetActive(true);

        myCharaModelTransform.gameObject.SetActive(false);
    }
    
	/// <summary>
	/// Applies incoming damage, updates the HP bar and its "current/max" label, and either plays a
	/// hit reaction or starts HitDie. Hits are ignored while any solid action other than none,
	/// melee or dontMove is running.
	/// </summary>
	public override void StartHit(float damage, AttackType attackType, Vector3 fromPosition)
	{
        if (currentSolidAction != SolidAction.none)
            if (currentSolidAction != SolidAction.melee)
                if (currentSolidAction != SolidAction.dontMove)
                    return;

        if (myMobType == MobType.golam)
        {
            // The golem is immune to melee, meleeF and dash attacks, yet still takes the speed
            // boost and marks itself alerted.
            if (attackType == AttackType.dash || attackType == AttackType.melee || attackType == AttackType.meleeF)
            {
                damage = 0f;
            }

            m_fGolamNormalTime = 0f;
            // Each hit adds 0.25 to the chase speed factor, capped at 2, and restarts the 5-second
            // decay in MobAIUpdate.
            m_fGolamPlusSpeed += 0.25f;
            if (m_fGolamPlusSpeed > 2f)
            {
                m_fGolamPlusSpeed = 2f;
            }
        }
        else
        {
            StopMelee();
        }


        hitPoint -= damage;
        if (hitPoint < 0f)
        {
            hitPoint = 0f;
        }
        myHPUIFill.fillAmount = hitPoint / (float)hitPointMax;
        // At level 5 after 4375 damage the label reads "4375/8750". Hit points are truncated to an
        // integer for display only.
        string text = ((int)hitPoint).ToString() + "/" + hitPointMax.ToString();
        myHPUILabel.text = text;

        Vector3 direction = transform.position - fromPosition;
        direction.y = 0f;
        direction.Normalize();

        timeOf_lastWarning = Time.time;
        isGazeing = false;

        if (hitPoint > 0)
        {
            // The golem shows no flinch. Only other mob types play hit reactions, alternating
            // between codes 110 and 111.
            if (myMobType != MobType.golam)
            {
                int nCode = 110;
                isHit1 = !isHit1;

                if (isHit1)
                {
                    nCode = 111;
                }

                switch (attackType)
                {
                    case AttackType.bullet:
                        StartCoroutine(Hit(nCode, direction, 1.0f, 0.2f, 0f));
                        break;

                    case AttackType.explosion:
                        StartCoroutine(Hit(nCode, direction, 3.0f, 0.6f, 0f));
                        break;

                    case AttackType.melee:
                        StartCoroutine(Hit(nCode, direction, 2f, 0.6f, 0f));
                        break;

                    case AttackType.meleeF:
                        break;

                    case AttackType.dash:
                        break;

                    default:
                        Debug.Log("error");
                        break;
                }
            }
        }

        else
        {
            if (myMobType == MobType.golam)
            {
                // A golem killed mid-smash (animator code 120 or 121) does not start HitDie from
                // this hit. Hit points stay at 0, and the death starts on a later hit that lands
                // outside those animations.
                if (myAnimator.GetInteger("codeNumber") == 120 || myAnimator.GetInteger("codeNumber") == 121)
                {
                    return;
                }
            }

            if (myNavMeshAgent != null)
            {
                // The attack type chooses the first HitDie argument: 0 for bullets, explosions and
                // melee, 5 for meleeF and 4 for dash.
                switch (attackType)
                {
                    case AttackType.bullet:

                        StartCoroutine(HitDie(0, direction, audioClips[1]));

                        if (myMobType == MobType.soldier || myMobType == MobType.GangFat)
                        {
                            Killed();
                            one.oneShooterRoot.GetKarmaPoint(50);
                        }

                        break;
                    case AttackType.explosion:

                        StartCoroutine(HitDie(0, direction, audioClips[1]));

                        if (myMobType == MobType.soldier || myMobType == MobType.GangFat)
                        {
                            Killed();
                            one.oneShooterRoot.GetKarmaPoint(50);
                        }
                        break;
                    case AttackType.melee:
                        StartCoroutine(HitDie(0, direction, audioClips[1]));
                        break;
                    case AttackType.meleeF:
                        StartCoroutine(HitDie(5, direction, audioClips[1]));
                        break;
                    case AttackType.dash:
                        StartCoroutine(HitDie(4, direction, audioClips[1]));
                        break;
                    default:
                        Debug.Log("error");
                        break;
                }
            }
            else
            {
                HitDestruct();
            }
        }
    }
    
    /// <summary>
    /// Melee smash. It claims currentSolidAction, stops the agent and plays the smash animation and
    /// sound. After the wind-up it damages the player by distance or pushes a struck barrel, fence
    /// or artifact. After a fixed 1.2-second recovery it restores the AI state.
    /// </summary>
    protected override IEnumerator Melee(Collider hittingCollider)
    {
        if (currentSolidAction != SolidAction.none)
            yield break;

        currentSolidAction = SolidAction.melee;

        if (myMobType == MobType.golam)
        {
            m_fGolamPlusSpeed = 1.0f;
        }

        myNavMeshAgent.Stop();

        // Picks 0 or 1 (the integer upper bound is excluded); crawling zombies use 3. The value
        // picks the animation and the side a barrel is pushed to.
        int random = Random.Range(0, 2);

        if (isCrawlZombie)
        {
            random = 3;
        }
        else if (myAnimation != null)
        {
            myAnimation.Stop();
        }

        if (myAnimation != null)
        {
            if (random == 0)
            {
                myAnimation.Play(melee1AnimationName);
            }
            else if (random == 1)
            {
                myAnimation.Play(melee2AnimationName);
            }
        }
        else if (myAnimator != null)
        {
            // For an animator the smash always sets code 120, whichever branch is taken.
            if (myAnimator.GetInteger("codeNumber") == 120)
            {
                myAnimator.SetInteger("codeNumber", 120);
            }
            else if (myAnimator.GetInteger("codeNumber") == 121)
            {
                myAnimator.SetInteger("codeNumber", 120);
            }
            else if (random == 0)
            {
                myAnimator.SetInteger("codeNumber", 120);
            }
            else if (random == 1)
            {
                myAnimator.SetInteger("codeNumber", 120);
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

        // Wind-up before impact: 0.3 seconds, or 0.1 for crawling zombies.
        yield return new WaitForSeconds(delay);

        delay = 0.3f;
        if (myMobType == MobType.vampire || myMobType == MobType.golam || myMobType == MobType.scythe)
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
                    GameObject go = Instantiate(go0, transform.position + transform.forward * 3.0f, go0.transform.rotation) as GameObject;
                    StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.8f, 0.8f));
                    go.SetActive(true);
                }

                audio.PlayOneShot(audioClips[4]);

                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);

                // Full damage within range_attack (2.5) with a knock-up of 1.0, half damage within
                // 3.75 with a knock-up of 0.8, and nothing beyond that. At level 5 that is about
                // 185 or 92.5. Vampire and scythe types always take the full branch.
                if (distanceToPlayer < range_attack || myMobType == MobType.vampire
                    || myMobType == MobType.scythe)
                {
                    one.oneShooterRoot.StartHit(transform.position, 2, 0f,
                        ((float)damageMin + Random.Range(((float)damageRandom * -1.0f), ((float)damageRandom + 1.0f))));

                    // The knock-up is skipped while the player is tumbling.
                    if (one.oneShooterRoot.playingActionName != "Tumble")
                    {
                        one.oneShooterRoot.KnockUp(1.0f);
                    }

                }
                else if (distanceToPlayer < (range_attack * 1.5) || myMobType == MobType.vampire
                    || myMobType == MobType.scythe)
                {
                    one.oneShooterRoot.StartHit(transform.position, 2, 0, ((float)damageMin + Random.Range(((float)damageRandom * -1.0f), ((float)damageRandom + 1.0f))) * 0.5f);

                    if (one.oneShooterRoot.playingActionName != "Tumble")
                    {
                        one.oneShooterRoot.KnockUp(0.8f);
                    }

                }
            }
            else if (hittingCollider.attachedRigidbody != null)
            {
                MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
                if (thisBarrel != null)
                {
                    Vector3 pushingVector = transform.forward * 1f + Vector3.up * 1f;

                    // Barrels are pushed forward and up, then two units to the right when the roll
                    // is 1, to the left when it is 0, or further forward when it is 3.
                    if (random == 1)
                    {
                        pushingVector += transform.right * 2f;
                    }
                    else if (random == 0)
                    {
                        pushingVector -= transform.right * 2f;
                    }
                    else
                    {
                        pushingVector += transform.forward * 1f;
                    }

                    thisBarrel.MeleeHitMe(pushingVector);

                    delay = 0.6f;
                }

                MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
                if (thisFence != null)
                {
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

        // The recovery time is fixed at 1.2 seconds, whatever the delay variable holds.
        yield return new WaitForSeconds(1.2f);

        // Resetting this holds back a slam for 0.8 seconds after each smash.
        m_fNotilDelayTime = 0.0f;
        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }

        // Re-applying the current state resumes the agent that was stopped at the start of the
        // smash. The solid action is released only afterward.
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
    }
}
