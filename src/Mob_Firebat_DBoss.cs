/*
 * Drives a large fire-bat enemy that acts as a boss in two named scenes and as a regular mob
 * elsewhere. Start and SetParameter fix its stats and hook up the fire collision. Update throttles
 * melee checks and AI thinking, and MobAIUpdate reads the current state and asks MobAITrans to
 * enter the next one, which sets up the nav agent, animator code and fire attack. Dash, DashFail
 * and Melee are coroutines that hold currentSolidAction so Update skips the AI while they run;
 * when they finish they set it back to none and re-enter the current state. StartHit applies
 * bullet damage only, and HitDie and SetMyExplosion run the death sequence.
 */
using System.Collections;

using UnityEngine;
using System.Collections.Generic;


public class Mob_Firebat_DBoss : Mob
{
    public ParticleSystem m_pFireParticle;
    public JHFireColision m_pColision;
    public GameObject m_pWarning;
    public GameObject m_pWarningRing;
    public GameObject m_pBoomEffect;
    public AudioClip tempAudio;

    /// <summary>
    /// Grows in MobAIUpdate and lets a2OutToIn start a dash once it passes 3; Dash and DashFail
    /// reset it to zero when they finish.
    /// </summary>
    internal float m_fCheckDashTime = 0.0f;
    internal float m_fHitDash = 0.0f;
    /// <summary>
    /// Set by SetParameter from the loaded scene name; it picks boss HP and experience, and decides
    /// whether the boss health bar appears.
    /// </summary>
    internal bool imBoss;
    public GameObject m_pFrame;
    private bool m_bDash;
    public GameObject m_pGun2;

    protected override void Start()
    {
            base.Start();
            myMobType = MobType.bigfirebat;
            
            // With agent rotation off, the agent moves the body but does not turn it.
            myNavMeshAgent.updateRotation = false;
            
            preciseTimeToTurnSight = Random.Range(2.1f,5.1f);
            
            // The mob starts by heading back to moveBackPosition.
            MobAITrans(MobAIState.a1MoveBack);
            
            // If either reference is missing, the method returns before hooking up collision, so
            // the fire particle is left as it was in the scene.
            if (m_pFireParticle == null || m_pColision == null)
            {
                Debug.Log("No Object");
                return;
            }
            m_pColision.Enter(this);
            m_pFireParticle.Stop();
    }
    
    /// <summary>
    /// Stays true until the player first comes within 6 units while not auto-playing; Update checks
    /// it every frame until then.
    /// </summary>
    private bool ShowStartEvent = true;
    protected override void SetParameter(int level)
    {
        // Only these two scene names make this mob a boss.
        if (Application.loadedLevelName == "Frame002" || Application.loadedLevelName == "RandomElimination")
        {
            imBoss = true;
        }
        else
        {
            imBoss = false;
        }
        
        if (imBoss)
        {
            // Stats scale with level: a boss at level 5 gets 4000 + 500 = 4500 HP, and a regular
            // one gets 2000 + 200 = 2200 HP.
            hitPointMax = (float)(4000 + 100 * level);
        }
        else
        {
            hitPointMax = (float)(2000 + 40 * level);
        }
            
		damageMin = 10.0f;
		damageRandom = 5.0f;
		
		// Evasion grows by 0.01 per level from -0.3; for example, level 10 gives -0.2 and level 30
		// reaches zero.
		evasionRate = -0.3f + 0.01f * level;
		
		range_limit = 7.0f;
		range_normal = 6.0f;
		range_attack = 5.5f;
		range_close = 2.0f;
		
		helpRange = 0f;
		
		fCheckMeleeRange = 4.0f;
		
		if (imBoss)
		{
		    // At level 5 a boss gives 100 + 250 = 350 experience, and a regular one gives 50 + 50
		    // = 100.
		    experiencePoint = 100 + 50 * level;
		}
		else
		{   
		    experiencePoint = 50 + 10 * level;
        }
		
		
		bInvalidPhysicxAttack = true;
		
		bUseSendHelp = false;
		
		bDemon = false;
		
		base.SetParameter(level);
        // bSpuerArmor is set after base.SetParameter, so any value the base call writes is
        // replaced.
        bSpuerArmor = true;
        // The flame's collision component gets the same damage pair as the mob, so the fire
        // particle object must carry JHFireBat_FireCollision.
        m_pFireParticle.gameObject.GetComponent<JHFireBat_FireCollision>().SetDM(damageMin, damageRandom);
	}
    
    void Update()
    {
        
    // Each time WalkSound is raised, one clip plays and the flag is consumed.
    if(WalkSound)
		{
			audio.PlayOneShot(audioClips[3]);
			WalkSound = false;
		}
    
    if(ShowStartEvent)
    {
            //1.보스 몹과 플레이어의 거리를 구함
        float distance = Vector3.Distance(theOne.oneThis.oneShooterRoot.myTransform.position,
                                          this.transform.position);
        //2. 그 거리가 6보다 적으면 ShowStartEvent = false 시킴
        if (distance < 6f && !theOne.oneThis.oneShooterRoot.isAutoPlaying)
        {
            ShowStartEvent = false;
            //3.보스가 프레임보스일땐 경고표시 UI를 보여줌
            if (imBoss)
            {
                // The boss stops and shows its name bar; the HP bar references stored here are
                // what StartHit refreshes later.
                myNavMeshAgent.Stop();
                myAnimator.SetFloat("speed", 0.0f);
                GameObject temp = theOne.oneThis.oneShooterRoot.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[23]);
                            
                myHPUIFill = temp.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
                myHPUILabel = temp.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
                                
                // Example: at 3000 of 4500 HP the fill is 0.667 and the label reads 3000/4500.
                myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
                int currentHP = (int)hitPoint;
                string sDrawHP = currentHP.ToString() + "/" + hitPointMax.ToString();
                myHPUILabel.text = sDrawHP;
                if (Application.loadedLevelName == "Frame002")
                {
                    theOne.oneThis.oneShooterRoot.externalAutoPlayName = "Frame002_DropReady";
                    theOne.oneThis.oneShooterRoot.StartAutoPlay("external");
                }
                // Returning skips the melee check, AI thinking and base.UpdateBack for this one
                // frame; a regular mob clears the flag and carries on.
                return;
            }
        }
    }
    
        // Melee checks run at most every 0.2 s, and only while no coroutine holds
        // currentSolidAction.
        if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
        {
            //판정
            Collider result = null;
            if(theTarget != null)
            {
                float distance = Vector3.Distance(transform.position,theTarget.position);
                if(distance < range_close)    //가까워지면
                {
                    
                    
                    moveDirection = SetMoveDirection(0);      //똑바로 목표를 향해
                    // A close target cancels any melee and switches to a2InMove, whose 2 s timeout
                    // later drops it back to a2InStay.
                    StopMelee();
                    MobAITrans(MobAIState.a2InMove);
                }
            }
            
            // CheckMelee is consulted only while the mob holds position in a2InStay.
            if (result == null && currentMobAIState == MobAIState.a2InStay)
            {
                result = CheckMelee();
            }
            if (result != null)
            {
                // Melee starts only on a player collider and only while the player is alive; Melee
                // itself refuses to start if another solid action has taken over.
                if ((result.GetComponent<shooterRoot>() != null) && (!one.oneShooterRoot.isDead))
                {
                StartCoroutine("Melee", result);
                }
            }
            timeTo_CheckMelee = Time.time + 0.2f;
        }
        if (currentSolidAction == SolidAction.none)
        //계산함
        {
            // Thinking is throttled by a delay from DelayOfDistance. MobAITrans zeroes
            // timeTo_thinkMobAI, so a new state is evaluated on the next frame.
            if (Time.time > timeTo_thinkMobAI)
            {
                distanceToPlayer = Vector3.Distance(transform.position,one.oneShooterRoot.myTransform.position);
                timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
                
                StartOnOffSightRange();
                
                MobAIUpdate();
            }
        }
        base.UpdateBack();
    }
    
    /// <summary>
    /// Runs when a dash hits a pillar or wall. It plays animator code 110, stops the agent and the
    /// fire, and pauses 0.5 s. It then returns to idle code 201 and clears currentSolidAction so
    /// Update resumes.
    /// </summary>
    public IEnumerator DashFail()
    {
        Debug.Log("DashFail");
        
        if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 110);
		}
        myNavMeshAgent.Stop();
        
        m_pColision.End();
        
        yield return new WaitForSeconds(0.5f);
        if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
		
        // Re-entering currentMobAIState reapplies the speed, destination and attack setup that the
        // dash overrode.
        MobAITrans(currentMobAIState);
        m_fCheckDashTime = 0.0f;
        currentSolidAction = SolidAction.none;

        yield return false;
    }
    
    /// <summary>
    /// Charges at the player's position as it was when the dash began, for a random 1.2 to 3.5 s at
    /// speed 4.
    /// </summary>
    public IEnumerator Dash()
    {
         Debug.Log("Dash");

        m_pColision.End();
        
        myAnimator.SetInteger("codeNumber", 201);
         
        // While this solid action is held, Update skips melee checks and AI thinking, and Melee
        // refuses to start, until this coroutine or DashFail clears it.
        currentSolidAction = SolidAction.melee;
        currentSetRotationState = SetRotationState.none;
        
        
        
        float fTime = Random.Range(1.2f, 3.5f);
        
        theTarget = one.oneShooterRoot.transform;
        
        
        Vector3 direction = theTarget.position - transform.position;
        direction = transform.forward;
        direction.y = 0;
        direction.Normalize();
        
        //목적지
        myNavMeshAgent.SetDestination(theTarget.position);

        currentSetRotationState = SetRotationState.toAim;
        Quaternion toRotation = Quaternion.LookRotation(direction);
        myNavMeshAgent.speed = 4f;
        myAnimator.SetFloat("speed", 4f);
        yield return null;

        float m_fCheckTime = 0.0f;
        bool bAttacked = false;
        while(m_fCheckTime < fTime)
        {
            // The probe is a sphere of radius 0.8 centered 0.5 units ahead, so it catches
            // obstacles just before the body reaches them.
            Collider[] thisColliders = Physics.OverlapSphere(transform.position + transform.forward*0.5f, 0.8f);
			
            for (int i = 0; i < thisColliders.Length ; i ++)
            {
				// Obstacles are recognized by exact object name; no other collider stops the dash.
				if (thisColliders[i].transform.name == "PillarLower_prefab"
                || thisColliders[i].transform.name == "WallLower_prefab")
				{
					// DashFail takes over the cleanup, and this coroutine ends without reaching
					// its own reset steps.
					StartCoroutine("DashFail");
                    m_fCheckTime = 100f;
                    myNavMeshAgent.speed = 0f;
                    myNavMeshAgent.velocity = Vector3.one;
                   yield break;
				}
                    
                // The player check sits inside the collider loop, so it runs only when the sphere
                // returns at least one collider; bAttacked limits each dash to one hit.
                if (!bAttacked)   
                {
                    distanceToPlayer = Vector3.Distance(transform.position,one.oneShooterRoot.myTransform.position);
                    if (distanceToPlayer < 1.5f)
                    {
                        // Damage is damageMin plus a float from -damageRandom to damageRandom + 1;
                        // with 10 and 5 it lands between 5 and 16.
                        one.oneShooterRoot.StartHit(transform.position, 2, 0.0f, (float)damageMin + Random.Range((float)damageRandom * -1f, (float)damageRandom + 1f));
                        bAttacked = true;
                    }
                }
            }
            
            yield return null;
            // The timer advances after each yield, so it measures frame time across the whole
            // charge.
            m_fCheckTime += Time.deltaTime;
        }

		myNavMeshAgent.Stop();
        
		if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}

        m_fCheckDashTime = 0.0f;
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;

        yield return false;
    }
    
    
    /// <summary>
    /// Arrival rule: within 2 units always counts. Between 2 and 4 it counts only if halted or the
    /// agent has no path, and at 4 or more only once timeTo_timeOut passes. Example: at 3 units
    /// with a live path it returns false even after the timeout, because the timeout branch is
    /// never reached.
    /// </summary>
    protected override bool IsDestined()
    {
    	float distance;

		distance = Vector3.Distance(transform.position,theDestination);
    	if (distance < 2f)
		{
			return true;
		}
    	else if (distance < 4f)
    	{
    		if (isHalt)
    		{
    			return true;
    		}
    		
    		if (!myNavMeshAgent.hasPath)
    		{
    			return true;
    		} 
    	}
    	else if (Time.time > timeTo_timeOut)
    	{
    		// Timing out far from the destination is expected only in a2OutToIn; any other state
    		// logs it.
    		if (currentMobAIState != MobAIState.a2OutToIn)
    		{
    			Debug.Log("error");
    		}
    	
    		return true;
    	}
    	
    	return false;
    }
    
    
    /// <summary>
    /// Each think reads currentMobAIState and asks MobAITrans for the next state; nothing happens
    /// while dropping.
    /// </summary>
    protected override void MobAIUpdate()
    {
        if (dropping) return; 
    	base.MobAIUpdate();
        // The dash timer grows by one frame's deltaTime per think, not by the time between thinks,
        // so reaching 3.0 takes many thinks rather than 3 seconds.
        m_fCheckDashTime +=Time.deltaTime;
    	switch (currentMobAIState)
		{
            case MobAIState.a0Stay:
               Debug.Log("a0Stay");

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
                Debug.Log("a0Move");

                if (IsAlert())
                {
                    MobAITrans(MobAIState.a1Alert);
                }
            


                else if (IsDestined())
                {
                    MobAITrans(MobAIState.a0Stay);
                }


                else if(Random.Range(0,4) == 0)
                {
                    timeTo_stopRestLoaming = Time.time + 0.3f;
                    waypointNumber--;
                    if(waypointNumber == -1 && myMobWaypointSet != null)
                    {      waypointNumber = myMobWaypointSet.waypoints.Length-1;
                    }
                    MobAITrans(MobAIState.a0Stay);
                }
                break;

            case MobAIState.a1Stay:
                Debug.Log("a1Stay");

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
                Debug.Log("a1Move");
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
                    MobAITrans(MobAIState.a1Stay);
                }
                break;

            case MobAIState.a1MoveBack:
                Debug.Log("a1MoveBack");
                
                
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
                Debug.Log("a1Alert");
                
                if (theTarget != null)
                {
                    CheckSight(theTarget,range_limit);
                }
                else
                {
                    IsAlert();
                }
               
               
                // MobAITrans set the length of the alert pause from the previous state: 1 s or 0.4
                // s.
                if (Time.time > timeTo_timeOut)
                {
                    if (distanceToPlayer < range_close)
                    {
                        theTarget = one.oneShooterRoot.myTransform;
                    }
                    
                    
                    // When a JHMobMng exists in the scene, the player is always targeted, so every
                    // alert leads straight to the chase.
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
                //태세 전환
                
            //공격
            case MobAIState.a2InMove:
                Debug.Log("a2InMove");
                
           		if (Time.time > timeTo_timeOut)
				{
	                MobAITrans(MobAIState.a2InStay);
	                
				}
                
                
                break;
                
                
                
            case MobAIState.a2InStay:
                Debug.Log("a2InStay");
                
                
                // theTarget is used here without a null check, so this state relies on it still
                // being set.
                float distance = Vector3.Distance(transform.position, theTarget.position);
                if(distance < range_close)    //가까워지면
                {
                    moveDirection = SetMoveDirection(0);      //똑바로 목표를 향해
                    MobAITrans(MobAIState.a2InMove);
                }
            
              
                
                
                else
                {
                    // A CheckSight result of -2 sends the mob to a1Stay. A value between 0 and
                    // range_attack keeps it in place, and any other value resumes the chase.
                    float level = CheckSight(theTarget,range_limit);
                    
                    if (level == -2f)
                    {
                        MobAITrans(MobAIState.a1Stay);
                    }
                    else if (level > 0 && level < range_attack)
                    {
                        
                    }
                    else
                    {
                        StartCoroutine("SendHelpTimer", helpRange);
                        MobAITrans(MobAIState.a2OutToIn);
                    }
                }
                
                break;
                
            case MobAIState.a2OutToIn:
                Debug.Log("a2OutToIn");
                
                float distance2 = CheckSight(theTarget,range_limit);
            	
            	// The chase continues only while the target was seen within the last 10 s.
            	if (Time.time < lastSawTime + 10f)
            	{
                    
                    if (distance2 > 2f && m_fCheckDashTime > 3.0f)
                    {
                        // Random.Range on ints returns 0 to 99, so a dash starts whenever the
                        // distance and timer conditions hold.
                        float fPercent = Random.Range(0, 100);
                        
                        if (fPercent < 100f)
                        {
                            StartCoroutine("Dash");
                            // Returning skips the re-entry below, leaving the state at a2OutToIn
                            // for when the dash ends.
                            return;
                        }
                        else
                        {
                            m_fCheckDashTime = 0.0f;
                        }
                    }
                    // Re-entering a2OutToIn re-targets the player's current position and resets
                    // the 20 s timeout, so the path follows the player on every think.
                    MobAITrans(MobAIState.a2OutToIn);
				}
				else if (IsDestined())
            	{
                	MobAITrans(MobAIState.a1Stay);
            	}
                break;
        }
    }
    
    
    /// <summary>
    /// Applies the entry setup for stState before recording it, so code inside can still read the
    /// previous currentMobAIState. Nothing changes while dropping or dead.
    /// </summary>
    protected override void MobAITrans(MobAIState stState)
    {
        if (dropping) return; 
        if (currentSolidAction == SolidAction.dead) return;
    	switch (stState)
		{
			case MobAIState.a0Stay:
				// Idle: drops the target, stops the agent, turns the fire off and plays idle code
				// 201.
				theTarget = null;
                
                myNavMeshAgent.Stop();
				
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.none;
				
				rotateSpeed = 1f;

                myNavMeshAgent.Stop();
                m_pColision.End();
                myAnimator.SetInteger("codeNumber", 201);
         
            break;
            
        case MobAIState.a0Move:
            // With a JHMobMng present, patrol setup is skipped. The break only leaves the switch,
            // so the state still becomes a0Move with no new destination.
            if (FindObjectOfType<JHMobMng>() != null)
            {
                break;
            }
            
            timeTo_timeOut = Time.time + 100f;
            
            // moveBackPosition becomes this waypoint, and a1MoveBack later returns to it. The
            // index then advances with wraparound: with 4 waypoints, 3 becomes 0.
            moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
            
            waypointNumber++;
            
            if (waypointNumber == myMobWaypointSet.waypoints.Length)
            {
                waypointNumber = 0;
            }
            
            theDestination = moveBackPosition;
            
			// Patrol runs slowly at 1.2 with obstacle avoidance off; a1Alert turns avoidance back
			// on.
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination(theDestination);
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			
			rotateSpeed = 1f;

                m_pColision.End();
            break;

        case MobAIState.a1Stay:
            // The mob searches for 4 s before a1Stay times out to a0Stay.
            timeTo_timeOut = Time.time + 4f;
            
            theTarget = null;
            
            myNavMeshAgent.Stop();
            
            myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
            currentSetRotationState = SetRotationState.none;
            
            rotateSpeed = 4f;

            myAnimator.SetInteger("codeNumber", 201);

                m_pColision.End();
            break;

        case MobAIState.a1Move:
            timeTo_timeOut = Time.time + 20f;
            
            myNavMeshAgent.speed = 1.2f;
            myNavMeshAgent.SetDestination(theDestination);
            
            myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
            currentSetRotationState = SetRotationState.forward;
            
            rotateSpeed = 2f;
            
            myNavMeshAgent.Stop();

                m_pColision.End();
            break;

        case MobAIState.a1MoveBack:
            timeTo_timeOut = Time.time + 100f;
            
            theDestination = moveBackPosition;
            
            myNavMeshAgent.speed = 1.2f;
            myNavMeshAgent.SetDestination(theDestination);
            
            myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
            currentSetRotationState = SetRotationState.forward;
            
            rotateSpeed = 1f;

                m_pColision.End();
            break;

        case MobAIState.a1Alert:
            // The alert pause is 1 s from the unaware a0 states and 0.4 s from the a1 states. Any
            // other previous state logs a warning and keeps the old timeout.
            switch (currentMobAIState)
			{
				case MobAIState.a0Stay:     timeTo_timeOut = Time.time + 1f;
				    break;
				case MobAIState.a0Move:     timeTo_timeOut = Time.time + 1f;
				    break;
				    
				case MobAIState.a1Stay:     timeTo_timeOut = Time.time + 0.4f;
				    break;
				case MobAIState.a1Move:     timeTo_timeOut = Time.time + 0.4f;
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
            // Holds position, aims at the melee target, plays code 1200 and turns the fire on
            // through the collision helper.
            moveDirection = Vector3.zero;
            
            myNavMeshAgent.Stop();
            
            myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
            
            currentSetRotationState = SetRotationState.toAim;
            
            rotateSpeed = 4f;
            
            myNavMeshAgent.speed = 2.5f;
            myAnimator.SetInteger("codeNumber", 1200);
            m_pColision.Attack(one.oneShooterRoot, damageMin, damageRandom);

            break;
        case MobAIState.a2OutToIn:
            // Chase: targets the player, paths to the player's current position for up to 20 s and
            // keeps the fire on with code 1201.
            theTarget = one.oneShooterRoot.myTransform;
            
            timeTo_timeOut = Time.time + 20f;
            
            theDestination = theTarget.position;
            
			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination(theDestination);
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			
			rotateSpeed = 2f;

            m_pColision.Attack(one.oneShooterRoot, damageMin, damageRandom);

            myAnimator.SetInteger("codeNumber", 1201);

            break;
            
    case MobAIState.a2InMove:
            // Lasts 2 s before MobAIUpdate drops back to a2InStay; the fire stays on.
            timeTo_timeOut = Time.time + 2f;
            
			myNavMeshAgent.speed = 1.2f;
			
            m_pColision.Attack(one.oneShooterRoot, damageMin, damageRandom);

            myAnimator.SetInteger("codeNumber", 1201);

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			
			rotateSpeed = 2f;
			
            break;
            
            default:
                Debug.Log("error");
                break;
        }
        currentMobAIState = stState;
        // Zeroing the think time makes Update evaluate the new state on its next frame.
        timeTo_thinkMobAI = 0f;
    }
    protected override void MecanimMoveBT()
    {
        MecanimMoveBT_Speed();
    }
    
    /// <summary>
    /// Death sequence: unregisters from the mob manager, stops the gun, runs the base death
    /// alongside, stops the dash coroutines, and spawns the explosion. After 1.2 s it shakes the
    /// screen, hides the model and drops loot.
    /// </summary>
    protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
    {
        if (indexNumber != -1)
        {
            one.oneMobsManager.DeleteMob(indexNumber,1);
        }
		
		if (myGun != null)
		{
			myGun.timeTo_stopBlindShooting = 0f;
		}
		
		// Without a nav agent, everything below is skipped, including the base death and the loot.
		if (myNavMeshAgent == null){
		    yield break;
		}
        StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
        m_pColision.End();
        // StopCoroutine with a string stops coroutines that were started by string, which is how
        // Dash and DashFail are started.
        StopCoroutine("Dash");
        StopCoroutine("DashFail");
        SetMyExplosion(0);
        
        yield return new WaitForSeconds(0.6f);
        
        yield return new WaitForSeconds(0.6f);
        GameObject go0 = m_pBoomEffect;
        
        StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.4f, 0.4f));

        // Zero scale hides the model while the object stays alive for the remaining steps.
        myCharaModelTransform.transform.localScale = Vector3.zero;
        
        // Random.Range on ints excludes its upper bound, so 1 to 3 item cases drop, each 2 units
        // above the mob and 0.2 s apart.
        int items = Random.Range(1, 4);
        for(int i = 0; i < items; i++)
        {
            Vector3 myPosition = new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z);
            theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(myPosition);
            yield return new WaitForSeconds(0.2f);
        }
        
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());
    }
    
    //------------------------------------------------------------------
    private Explosion myExplosion;
    /// <summary>
    /// Spawns effects[1] following this mob, configures its Explosion from codeNumber and starts
    /// it. For codes other than 0 and 1, Set is never called.
    /// </summary>
    void SetMyExplosion(int codeNumber)
    {
        GameObject fireObject = (GameObject)Instantiate(theOne.oneThis.effects[1], transform.position, theOne.oneThis.effects[1].transform.rotation);
        fireObject.GetComponent<SimpleFollow>().theTarget = transform;
        fireObject.GetComponent<SimpleFollow>().offset = Vector3.up*0.0f;
            
        myExplosion = fireObject.GetComponent<Explosion>();
        
        switch (codeNumber)
        {
            case 0:
            myExplosion.Set(0.4f, 4f, 100f, 200f, 2.5f, 2f, 6f, 0.6f, true, 4f);
            break;
            
            case 1:
                myExplosion.Set(2f, 10f, 100f, 200f, 3f, 2f, 6f, 0.6f, true, 4f);
            break;
        }
        fireObject.SetActive(true);
        myExplosion.StartWarnAndDoIt();
    }
    public override void StartHit(float damage, AttackType attackType,Vector3 fromPosition)
	{
        // Hits land only with no solid action, melee or dontMove; a dash uses melee, so the mob
        // can be shot mid-charge.
        if (currentSolidAction != SolidAction.none 
        && currentSolidAction != SolidAction.melee
        && currentSolidAction != SolidAction.dontMove)
        {
            return;
        }
        
        // Only bullets damage this mob; every other attack type returns here.
        if (attackType != AttackType.bullet)
        {
            return;
        }
        
        // A bullet that lands cancels the melee in progress.
        StopMelee();
        
        hitPoint -= damage;
		if (hitPoint < 0f)
		{
			hitPoint = 0f;
		}
		//hp 게이지 조건문
		if(myHPUIFill != null)
		{
			Debug.Log("DrawHP");
			// The bar exists only after the boss start event, so a regular mob skips this refresh.
			myHPUIFill.fillAmount =  (float)hitPoint / (float)hitPointMax;
			int temp = (int)hitPoint;
			string sDrawHP= temp.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = sDrawHP;
		}
		
		
		// direction is the horizontal push away from the shooter and is passed on to HitDie.
		Vector3 direction = transform.position - fromPosition;
		direction.y = 0;
		direction.Normalize();

		timeOf_lastWarning = Time.time;
		
		isGazeing = false;

		if (hitPoint > 0f)
		{
		}
		//죽일 때
		else if (myNavMeshAgent != null)
		{
			// Non-bullet attacks returned earlier, so the case taken here is bullet, with ragdoll
			// code 1.
			switch (attackType)
			{
				case AttackType.bullet:
			        StartCoroutine(HitDie(1, direction, audioClips[1]));
				    break;
				case AttackType.explosion:
			        StartCoroutine(HitDie(0, direction, audioClips[1]));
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
            // Without a nav agent, death falls back to HitDestruct.
            HitDestruct();
		}
	}
    protected override void StopMelee()
    {
        base.StopMelee();
    }

    /// <summary>
    /// Melee swing: claims the melee action, stops the agent and plays a swing. It waits 1.5 s and
    /// pushes any prop hit, then waits a final delay and restores the state.
    /// </summary>
    protected override IEnumerator Melee(Collider hittingCollider)
    {
        if (currentSolidAction != SolidAction.none)
        {
            yield break;
        }
        currentSolidAction = SolidAction.melee;
        
        myNavMeshAgent.Stop();
        // The two variants are 0 and 1; crawl zombies use 3, which plays no legacy clip.
        int random = Random.Range(0, 2);//Melee 애니메이션 택해서
        
        if (isCrawlZombie)
        {
            random = 3;
        }
        else if (myAnimation != null)
        {
            myAnimation.Stop();
        }
        
        if (myAnimation != null)//episode1_zombie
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
            // Toggling between 120 and 1200 means consecutive swings write different values.
            if (myAnimator.GetInteger("codeNumber") == 120)
            {
                myAnimator.SetInteger("codeNumber", 1200);
            }
            else
            {
                myAnimator.SetInteger("codeNumber", 120);
            }
        }
                    if (audioClips[3] != null)
			{
				audio.PlayOneShot(audioClips[3]);
			}

        float delay = 0.3f;
        yield return new WaitForSeconds(delay);
        delay = 1.2f;
        yield return new WaitForSeconds(delay);
        //근접 몹
        
        
        delay = 0.3f;
        // Start sets bigfirebat, so the 0.3 s default applies unless myMobType changes.
        if (myMobType == MobType.vampire || myMobType == MobType.golam || myMobType == MobType.scythe)
        {
            delay = 0.8f;
        }
        if (hittingCollider != null)
        {
            if (hittingCollider.GetComponent<shooterRoot>() != null) //플레이어
            {
                
                if (myMobType == MobType.golam)
                {
                    SendMessage("ActiveEffect");
                }
                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
            }
            else if (hittingCollider.attachedRigidbody != null)//enviroment
            {
                MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
                if (thisBarrel != null)
                {
                    // The barrel is pushed forward 1 and up 1, plus 2 to the right for variant 1,
                    // 2 to the left for variant 0, or another 1 forward otherwise.
                    Vector3 pushingVector = transform.forward * 1f + Vector3.up * 1f;
                    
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
        yield return new WaitForSeconds(delay);
        
        if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
        // As after a dash, re-entering the current state restores its setup before the solid
        // action is released.
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
    }
}
