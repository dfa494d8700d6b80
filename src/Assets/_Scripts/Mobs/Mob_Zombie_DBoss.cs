/*
 * Drives a large boss zombie on top of the shared Mob base. Update handles footstep screen shakes,
 * melee and jump-attack checks, and cooldowns for HP regeneration, charge runs and smell puffs,
 * then runs the AI think step and the jump arc. Attack coroutines coordinate through
 * currentSolidAction: each returns early unless it is none, holds it at melee while running, and
 * sets it back to none at the end, so only one action runs at a time. With m_bCanCraw set, the
 * first zero-HP hit turns the boss into a crawler through FakeDeadReally and WakeDead, and
 * SetWakeUp later stands it up with half the max HP. Outside Abyss mode, an opening cutscene
 * starts when the player comes near.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_Zombie_DBoss : Mob
{
	bool m_bFakeDeading;
	/// <summary>
	/// When true, the first hit that empties HP turns the boss into a crawler instead of killing
	/// it; see StartHit.
	/// </summary>
	public bool m_bCanCraw;
	/// <summary>
	/// Seconds counted toward the next 0.2 s regeneration tick. StartHit resets it, so regeneration
	/// restarts its count after every hit.
	/// </summary>
	float m_fHpRezenTime;
	/// <summary>
	/// Charge-run timer: this counts up toward m_fAgoRunTime, which Start and every run trigger
	/// reroll to a random 3–7 s.
	/// </summary>
	float m_fCurrRunTime;
	float m_fAgoRunTime = 100;
    /// <summary>
    /// True while SetRun is charging. It blocks normal melee checks and pauses both the run and
    /// jump cooldown timers.
    /// </summary>
    bool m_bRun;
    /// <summary>
    /// Armed by the 5 s cooldown in Update. CheckJumpMelee only runs while this is set, and
    /// JumpMelee clears it when it finishes.
    /// </summary>
    bool m_bJumpMelee;
    float m_fJumpMeleeAgoTime = 5;
    float m_fJumpMeleeCurrTime;
    /// <summary>
    /// True during the rising phase of the arc in JumpGravity and false while falling.
    /// </summary>
    bool m_bJumpState;
    /// <summary>
    /// m_fDT sums frame time during jumps, and m_fJumpDT records its value when the current phase
    /// began, so m_fDT - m_fJumpDT is the time spent in that phase.
    /// </summary>
    float m_fJumpDT;
    float m_fDT;
    bool m_bJump;
    /// <summary>
    /// Distance handed to SetJump. A longer distance gives a stronger launch in JumpGravity.
    /// </summary>
    float m_fJumpDistance;
    float m_fTurnTime;
    public  GameObject m_pWarning;
    public GameObject m_pWarningRing;
    public GameObject m_pEffectOnGround;    
    float m_fCrawPersent = 30;
    /// <summary>
    /// Set while SetWakeUp runs so that Update does not start it a second time.
    /// </summary>
    bool m_bWakeUp;
    float m_fResfonAgo = 10;
    float m_fResfonCurr;
    public GameObject m_pJumpDust;
    public GameObject m_pBuff;
    public GameObject m_pSmell;
    /// <summary>
    /// Counts toward the 0.5 s interval between smell effect spawns.
    /// </summary>
    float m_fSmellTime;
    public MobWaypointSet myWaypointSet;
    /// <summary>
    /// Simulated jump position. SetJump seeds it from the model position, and JumpGravity changes
    /// only its y.
    /// </summary>
    Vector3 m_pJumpVec;
    /// <summary>
    /// Earliest time the next footstep shake may fire.
    /// </summary>
    float timeTo_ShakeScreen;

    /// <summary>
    /// Default value only; SetParameter overwrites it from the level.
    /// </summary>
    float JumpDamage = 200;

    /// <summary>
    /// Per-leg flag that is true while the leg is above the step threshold. Indices 0–1 are read
    /// while standing and 2–3 while crawling.
    /// </summary>
    bool[] legTransformsIsUp;
    public Transform[] legTransforms;

    protected override void Start()
    {
        // The base Start runs first, so the later lines here override what it sets up.
        base.Start();
        myMobType = MobType.bigzombie;
        myNavMeshAgent.updateRotation = false;

        // A boss that starts hostile targets the player at once and chases. Otherwise it idles
        // until the think step sees the player.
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



        if (isSlowZombie)
        {
            MakeSlowZombie();
        }

        if (mustFakeDead)
        {
            StartCoroutine(FakeDead());
        }
        if (Application.loadedLevelName == "Harbor3")
        {
            // Registers in list 1 of the mobs manager. Die removes it again with the same
            // indexNumber.
            indexNumber = theOne.oneThis.oneMobsManager.AddMobB(transform, 1);
        }
        if (myWaypointSet != null)
        {
            waypointNumber = 0;
            myMobWaypointSet = myWaypointSet;
        }
        m_fHpRezenTime = 0;
        m_fCurrRunTime = 0;
        // The first charge run waits a random 3–7 s rather than the field's default of 100.
        m_fAgoRunTime = Random.Range(3f, 7f);
		m_bOpening = false;

        // All four legs start as "up", so a leg already below the threshold on the first frame
        // counts as a step.
        legTransformsIsUp = new bool[4];
        legTransformsIsUp[0] = true;
        legTransformsIsUp[1] = true;
        legTransformsIsUp[2] = true;
        legTransformsIsUp[3] = true;
		
		// Outside Abyss mode, CheckOpening waits for the player before starting the cutscene. In
		// Abyss mode, the name banner, play-panel fade, HP bar and music start at once with no
		// cutscene.
		if(theOne.oneThis.oneShooterRoot.GameMode != shooterRoot.ENUMgameMode.Abyss)
		{
			StartCoroutine(CheckOpening());
		}
		else
		{
			// Entries 2 and 3 of the BossName string store become the two lines of the banner.
			// Entry 3 is read again below as the HP bar title.
			string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
			StartCoroutine(theOne.oneThis.oneShooterRoot.StageStartComment(thisTexts[2], thisTexts[3],true,0.4f,1f,1.0f));
			theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(1f, 2f, false);
			GameObject gui = theOne.oneThis.oneShooterRoot.SetUISet_Boss(GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[3]);
			// Once myHPUIFill is set, Update begins HP regeneration and the run, jump and smell
			// timers.
			myHPUIFill = gui.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
			myHPUILabel = gui.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
			theOne.oneThis.oneShooterRoot.StartBGMFadeIn(1,1f,1f);
		}
    }
    protected override void SetParameter(int level)
    {
        // Stats grow linearly with level. For example, level 5 gives 2800 max HP, damageMin 95
        // with damageRandom 15, jump damage 150 and 600 experience.
        m_bBigMob = true;

        hitPointMax = 1800 + 200 * level;

        damageMin = 80 + 3 * level;
        damageRandom = 10 + (int)level;
        JumpDamage = 100 + 10 * level;

        range_limit = 7f;
        range_normal = 4f;
        range_attack = 1f;
        range_close = 0.4f;
		helpRange = 3.0f;

        experiencePoint = (int)(200 + 80 * level);

        m_bRun = false;
        // With super armour, StartHit does not run the death branch while the animator code is 120
        // or 121.
        bSpuerArmor = true;

        base.SetParameter(level);
    }
	
	IEnumerator CheckOpening()
	{
		// Polls once per second. Once the player is within 6 units and not auto-playing, it starts
		// Opening and ends the loop.
		while(!m_bOpening)
		{		
			float distanceToPlayer = Vector3.Distance(theOne.oneThis.oneShooterRoot.myTransform.position, transform.position);
			if(distanceToPlayer < 6.0f && !theOne.oneThis.oneShooterRoot.isAutoPlaying)
			{
				StartCoroutine("Opening");
				m_bOpening = true;
			}
			yield return new WaitForSeconds(1f);
		}
	}	
		
	/// <summary>
	/// Opening cutscene. It takes control from the player, points the camera at the boss, zooms in,
	/// shows the name banner, builds the boss HP bar, zooms back out, and then hands control back.
	/// </summary>
	public IEnumerator Opening()
    {
        ShowOpeningAni();

		m_bOpening	= true;
		float fBasic = theOne.oneThis.oneShooterRoot.cameraCenterDistance;
		float fZoomBasic = fBasic;
		
		// These flags freeze the player and other mobs and take the camera away from player
		// control for the length of the cutscene.
		theOne.oneThis.oneShooterRoot.isAutoPlaying = true;
		theOne.oneThis.oneShooterRoot.mustStopMobs = true;
		theOne.oneThis.oneShooterRoot.cameraPivotisOutControlled = true;	
		theOne.oneThis.oneShooterRoot.followingCameraRootIsOutControlled = true;
		theOne.oneThis.oneShooterRoot.followingCameraRoot.theTarget = myShootableObject.transform;
		theOne.oneThis.oneShooterRoot.followingCameraRoot.smoothFollow = 2f;
		theOne.oneThis.oneShooterRoot.OutControl(true);		
		theOne.oneThis.oneShooterRoot.moveSpeed = 0f;	
		theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(0f, 2f, false);

		theOne.oneThis.oneShooterRoot.StartBlackScreen(1, 1f, 0.35f);

		// Zooms in for about 0.5 s, moving the camera center 5 units per second closer, which is
		// roughly 2.5 units.
		for(float i = 0.0f; i<0.5f; i+=Time.deltaTime) 
		{
			theOne.oneThis.oneShooterRoot.cameraCenter.localPosition = Vector3.forward * fZoomBasic;
			fZoomBasic -= Time.deltaTime * 5.0f;
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		theOne.oneThis.oneShooterRoot.StartBlackScreen(1, 0f, 0.3f);	
		
		yield return new WaitForSeconds(0.2f);
		
		Debug.Log("Start BossName");
		
		string[] thisTexts = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(theOne.oneThis.oneShooterRoot.StageStartComment(thisTexts[2], thisTexts[3], true, 0.4f, 1f, 1.0f));
		Debug.Log("BossName = " + thisTexts[2] + thisTexts[3]);

		theOne.oneThis.oneShooterRoot.followingCameraRoot.offset = Vector3.up * 0.3f;
 
		yield return new WaitForSeconds(2f);
		
		theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(1f, 2f, false);
					

		// The HP bar title comes from the text of public widget 8, which the banner call above has
		// just shown.
		GameObject gui = theOne.oneThis.oneShooterRoot.SetUISet_Boss(theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text);
		myHPUIFill = gui.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		myHPUILabel = gui.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		// Fills the new bar from the current HP, for example 2800/2800 at full health.
		myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
		int hitPointToInt = (int)((float)hitPoint);
        string hitPintText = hitPointToInt.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = hitPintText;
		
		yield return new WaitForSeconds(0.5f);
		  
		// Zooms back out at 7 units per second for about 0.5 s.
		for(float i = 0.0f; i<0.5f; i+=Time.deltaTime) 
		{
			theOne.oneThis.oneShooterRoot.cameraCenter.localPosition = Vector3.forward * fZoomBasic;
			fZoomBasic += Time.deltaTime * 7f;
			yield return null;		
		}
		
		// Fades widgets 7 and 8 out over 0.4 s.
		theOne.oneThis.oneShooterRoot.SetTweenAlpha(theOne.oneThis.oneShooterRoot.panel__Public.wigets[7].GetComponent<TweenAlpha>(), 1f, 0f, 0.4f);
		theOne.oneThis.oneShooterRoot.SetTweenAlpha(theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<TweenAlpha>(), 1f, 0f, 0.4f);
		
        // Snaps back to the exact distance saved at the start, so leftover drift from the two
        // frame-rate dependent zoom loops does not persist.
        theOne.oneThis.oneShooterRoot.cameraCenter.localPosition = Vector3.forward * fBasic;
	    theOne.oneThis.oneShooterRoot.ResetCameraPivot();
		
		theOne.oneThis.oneShooterRoot.OutControl(false);
		theOne.oneThis.oneShooterRoot.isAutoPlaying = false;
		theOne.oneThis.oneShooterRoot.mustStopMobs = false;
		
		m_bOpening = false;
		
		if(myAnimator != null)
		{
			// Makes sure the animator is running once the cutscene ends.
			myAnimator.enabled = true;			
		}
    }

    void Update()
    {
        // Footstep detection: a step is counted when a watched leg drops below the threshold
        // height above the root after having been above it. Each leg must rise above the threshold
        // again before it can trigger another step.
        bool hit = false;

        float threshold = 0.1f;
        int degree = 0;
        int degreeLimit = 2;
        // Crawling uses the other two leg transforms and a higher threshold of 0.5.
        if(isCrawlZombie) 
        {
            threshold = 0.5f; 
            degree = 2;
            degreeLimit = 4;
        }

        for(int i=degree; i < degreeLimit; i++)
        {
            // Example: a standing leg that falls from 0.3 to 0.05 above the root crosses 0.1, is
            // flagged down, and counts as a step.
            float legHeight = legTransforms[i].position.y - transform.position.y;

            if(legTransformsIsUp[i])
            {
                if(legHeight < threshold)
                {
                    legTransformsIsUp[i] = false;
                    hit = true;
                }
            }
            else
            {
                if(legHeight > threshold)
                {
                    legTransformsIsUp[i] = true;
                }
            }
        }


        // Shakes are rate-limited: at most one every 0.4 s while standing and every 0.2 s while
        // crawling.
        if(hit && Time.time > timeTo_ShakeScreen)
        {
            if(!isCrawlZombie)
                timeTo_ShakeScreen = Time.time + 0.4f;
            else 
                timeTo_ShakeScreen = Time.time + 0.2f;

            Slam(0.1f, 0.2f);            
        }

        // While the animator code is 1109, which Cor_OpenAni sets, footstep shakes still run but
        // the AI, attacks and UpdateFront/UpdateBack are all skipped.
        if (myAnimator.GetInteger("codeNumber") == 1109)
            return;
        
        UpdateFront();

        #region CheckMelee And Action Area
        // Attack checks run every 0.2 s, and only when idle and chasing.
        if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
        {
            if (currentMobAIState == MobAIState.a2OutToIn)
            {
                if (!m_bRun)
                {
                    // StartCoroutine runs Melee up to its first yield, which sets
                    // currentSolidAction to melee. The jump check below therefore sees a busy
                    // state and is skipped whenever a melee has just started.
                    Collider hittingCollider = CheckMelee();

                    if (hittingCollider != null)
                    {
                        if (hittingCollider.GetComponent<shooterRoot>() != null)
                            StartCoroutine("Melee", hittingCollider);
                    }
                }

                if (currentSolidAction == SolidAction.none && m_bJumpMelee)
                {
                    Collider hittingCollider = CheckJumpMelee();
                    if (hittingCollider != null)
                    {
                        if (hittingCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
                            StartCoroutine("JumpMelee", hittingCollider);
                    }
                    
                }
            }			
            timeTo_CheckMelee = Time.time + 0.2f;		
		}
        #endregion

        #region CoolTime Area
        // Cooldowns advance only when no action is running. Regeneration also waits until the HP
        // bar exists, that is, after the opening or the Abyss setup.
        if (currentSolidAction == SolidAction.none)
        {
            if(myHPUIFill != null)
            {
                m_fHpRezenTime += Time.deltaTime;

                if (m_fHpRezenTime > 0.2f)
                {
                    // Each tick adds half the level. For example, level 4 heals 2 HP every 0.2 s,
                    // or 10 HP per second, capped at hitPointMax.
                    hitPoint += ((int)m_nLevel * 0.5f);

                    if (hitPoint > hitPointMax)
                    {
                        hitPoint = hitPointMax;
                    }

                    m_fHpRezenTime = 0;
                    myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
                    int hitPointToInt = (int)((float)hitPoint);
                    string hitPintText = hitPointToInt.ToString() + "/" + hitPointMax.ToString();
                    myHPUILabel.text = hitPintText;
                }
            }
            // The run, jump and smell timers apply only to the standing form.
            if (myHPUIFill != null && !isCrawlZombie)
            {
                // The run timer pauses while a run is active or a jump attack is armed.
                if (!m_bRun && !m_bJumpMelee)
                {
                    m_fCurrRunTime += Time.deltaTime;
                }

                // When the timer expires, a charge starts and the next interval is rerolled to 3–7
                // s.
                if (m_fCurrRunTime > m_fAgoRunTime)
                {
                    if (!m_bRun)
                    {
                        StartCoroutine("SetRun");                        
                    }

                    m_fCurrRunTime = 0;
                    m_fAgoRunTime = Random.Range(3f, 7f);
                }

                if (!m_bJumpMelee && !m_bRun)
                {
                    m_fJumpMeleeCurrTime += Time.deltaTime;
                }

                // After 5 s of accumulated time, the jump attack is armed until JumpMelee consumes
                // it.
                if (m_fJumpMeleeCurrTime > m_fJumpMeleeAgoTime)
                {
                    m_bJumpMelee = true;
                    m_fJumpMeleeCurrTime = 0;
                }

                if (!isCrawlZombie)
                {
                    m_fSmellTime += Time.deltaTime;
                    if (m_fSmellTime > 0.5f)
                    {
                        StartCoroutine("SetSmell");
                        m_fSmellTime = 0;
                    }
                }
            }
        }
        #endregion

        #region Think AI Mental	
        // Think step: any player within 16 units becomes the target and is chased. The next think
        // is scheduled by DelayOfDistance, which is given the distance just measured.
        if (Time.time > timeTo_thinkMobAI && currentSolidAction == SolidAction.none)
        {
            //Think Mental
            distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);

            if (distanceToPlayer < 16)
            {
                theTarget = one.oneShooterRoot.myTransform;

                if (currentMobAIState != MobAIState.a2OutToIn)
                    MobAITrans(MobAIState.a2OutToIn);
            }

            timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

            //Execute Act
            MobAIUpdate();
        }
        #endregion

        #region Update Area
            if (currentSolidAction != SolidAction.dead)
            {
                // A crawling boss gets up once its regenerated HP reaches half the max. For
                // example, with a max of 2800 it crawls at 1120 (40%) and gets up at 1400.
                if (isCrawlZombie)
                {
                    if(!m_bWakeUp && hitPoint >= hitPointMax * 0.5f)                    
                    {

                        StartCoroutine("SetWakeUp");                       
                    }
                }

                // Advances the jump arc each frame while alive. It returns at once when no jump is
                // running.
                JumpGravity();
            }
        #endregion

        UpdateBack();
    }

    protected override Collider CheckMelee()
    {
        // The reach grows from 2 to 2.4 while the player is debuffed.
        if (one.oneShooterRoot.isDebuffed)
        {
            fCheckMeleeRange = 2.4f;
        }
        else 
        {            
            fCheckMeleeRange = 2f;
        }

        // The player's collider wins over any other hit, then any collider with a rigidbody is
        // taken. If there is neither, the result is null.
        Collider[] hitColliders = CheckForward(fCheckMeleeRange, 1.9f, one.layerMasks[0]);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].GetComponent<shooterRoot>() != null)
                return hitColliders[i];
        }

        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].attachedRigidbody != null)
                return hitColliders[i];
        }

        return null;
    }

    public void ShowOpeningAni()
    {
        StartCoroutine("Cor_OpenAni");
    }

    /// <summary>
    /// Holds the solid action at melee so that no attack starts, and plays the root-motion intro
    /// animation. Including the sound cues, it runs about 3.7 s.
    /// </summary>
    IEnumerator Cor_OpenAni()
    {
        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();        

        yield return new WaitForSeconds(0.6f);

        myAnimator.applyRootMotion = true;
        myAnimator.SetInteger("codeNumber", 1109);
        yield return new WaitForSeconds(1f);
        theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[5]);

        yield return new WaitForSeconds(0.8f);
        theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[5]);

        yield return new WaitForSeconds(0.6f);
        theOne.oneThis.oneShooterRoot.myAudio_effect.PlayOneShot(audioClips[6]);

        yield return new WaitForSeconds(0.7f);

        // Copies the position and rotation left by root motion onto the root and recentres the
        // model. This way the boss stays where the animation ended once root motion is turned off.
        transform.position = myAnimator.transform.position;
        transform.rotation = myAnimator.transform.rotation;
        myAnimator.transform.localPosition = Vector3.zero;
        myAnimator.applyRootMotion = false;
        myAnimator.SetInteger("codeNumber", 201);

        currentSolidAction = SolidAction.none;
    }

    IEnumerator SetSmell()
    {
        // Spawns the smell effect 1.3 units above the boss. Update calls this every 0.5 s while it
        // is standing and idle.
        GameObject pJumpDust = Instantiate(m_pSmell, transform.position + Vector3.up * 1.3f, m_pSmell.transform.rotation) as GameObject;
        pJumpDust.SetActive(true);           
        yield return new WaitForSeconds(0.1f);    
        m_fSmellTime = 0;
    }

    /// <summary>
    /// Push attack. It plays code 120, and 0.3 s later hits the player with hit type 1 without any
    /// distance check. It then restores the idle animation and re-enters the current AI state.
    /// </summary>
    IEnumerator SetPush()
    {
        if (currentSolidAction != SolidAction.none)
            yield break;

        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();

        myAnimator.SetInteger("codeNumber", 120);
        yield return new WaitForSeconds(0.3f);
        // Damage is damageMin plus a random float from -damageRandom to damageRandom + 1. For
        // example, at level 5 that gives 80 to 111.
        one.oneShooterRoot.StartHit(transform.position, 1, 0, damageMin + Random.Range((float)damageRandom * -1, damageRandom + 1));
        yield return new WaitForSeconds(0.3f);

        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }

        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
    }

    /// <summary>
    /// Stands the crawler back up. It halves hitPointMax and refills HP to the new max, clears the
    /// crawl flag, and resumes chasing.
    /// </summary>
    IEnumerator SetWakeUp()
    {
        if (currentSolidAction != SolidAction.none)        
            yield break;

        currentSolidAction = SolidAction.melee;
        m_bWakeUp = true;

		StartWakeDead(0.1f, true);	
        hitPointMax *= 0.5f;

        myNavMeshAgent.Stop();
        myNavMeshAgent.velocity = Vector3.zero;

        myAnimator.SetInteger("codeNumber", 1102);
        yield return new WaitForSeconds(1f);
		
        // Undoes the model lift that StartHit applied when the boss began crawling.
        myCharaModelTransform.localPosition = Vector3.zero;
        hitPoint = hitPointMax;
        m_fResfonCurr = 0;
        // Clearing this switches the footstep check back to legs 0–1 and lets the run, jump and
        // smell timers run again.
        isCrawlZombie = false;

        m_bWakeUp = false;
        currentSolidAction = SolidAction.none;

        MobAITrans(MobAIState.a2OutToIn);
    }

    /// <summary>
    /// Charge attack. The boss runs at speed 6 and re-aims at the target every 0.1 s for up to 0.5
    /// s, hitting the player once if it gets within 1.2 units. It then slows down while pushing
    /// forward, and returns to speed 2 after a 0.4 s pause.
    /// </summary>
    IEnumerator SetRun()
    {
        Debug.Log("Run");
        myNavMeshAgent.speed = 6;
        rotateSpeed = 2f;
        m_bRun = true;
        audio.PlayOneShot(audioClips[6]); 

        bool isAttacked = false;

        for(float q = 0; q<0.5f; q+=Time.deltaTime)
        {
            if(!isAttacked) 
            {
                myNavMeshAgent.SetDestination(theTarget.position);                
                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
                if(distanceToPlayer < 1.2f)
                {
                    one.oneShooterRoot.StartHit(transform.position, 2, 0, damageMin + Random.Range((float)damageRandom * -1, damageRandom + 1));
                    isAttacked = true;
                    break;
                }
                
                // Ends the chase phase early once the agent is nearly stopped, for example when it
                // is blocked.
                if(myNavMeshAgent.velocity.magnitude < 1)
                    break;
            }
            else 
            {
                myNavMeshAgent.SetDestination(transform.position + transform.forward);
            }


            yield return new WaitForSeconds(0.1f);
        }

        isAttacked = true;

        float duration = 0.5f;
        if(isAttacked) 
        {
            rotateSpeed = 1f;
            duration = 2f;
        }

        // Eases the agent speed from 6 toward 1 over the duration while steering one unit ahead of
        // its facing. The loop stops early once it has nearly stopped.
        for(float f = 0; f<duration; f+=Time.deltaTime)
        {
            if(isAttacked) 
                myNavMeshAgent.SetDestination(transform.position + transform.forward);

            if(myNavMeshAgent.velocity.magnitude < 1)
                break;

            myNavMeshAgent.speed = Mathf.Lerp(6, 1, f / duration);
            yield return null;
        }

        myNavMeshAgent.speed = 1;

        yield return new WaitForSeconds(0.4f);
        m_bRun = false;
        myNavMeshAgent.speed = 2;
        rotateSpeed = 2f;
    }

    void StopCusAction()
    {
        // Stopped by name, which works because Update starts SetRun with its string name.
        StopCoroutine("SetRun");
    }

    /// <summary>
    /// Integrates the vertical part of the jump each frame. While rising, the vertical speed is
    /// JumpPower - 125.8·t. While falling, it is -75.8·t, where t is the time in the current phase.
    /// </summary>
    void JumpGravity()
    {
        if (!m_bJump)
            return;

        float JumpDeduct = 75.8f;

        // Example: a distance of 8 gives a power of 25.5 + 21.6 = 47.1, so the rise lasts about
        // 47.1 / 125.8 ≈ 0.37 s before the fall begins.
        float JumpPower = 25.5f + m_fJumpDistance * 2.7f;

        Vector3 jumpVec = m_pJumpVec;
        m_fDT += Time.deltaTime;

        if (m_bJumpState == false)
        {
            float Jump = JumpDeduct * (m_fDT - m_fJumpDT);
            jumpVec.y -= Jump * Time.deltaTime;
            // Landing clamps y to 0, ends the jump, and plays clip 4 if it is assigned.
            if (jumpVec.y <= 0)
            {
                jumpVec.y = 0;
                m_bJump = false;

                if (audioClips[4] != null)
                {
                    audio.PlayOneShot(audioClips[4]);
                }
            }
        }

        if (m_bJumpState == true)
        {
            float Jump = JumpPower - 125.8f * (m_fDT - m_fJumpDT);
            jumpVec.y += Jump * Time.deltaTime;
            // When the upward speed reaches zero, the phase clock is restarted so that the fall
            // accelerates from zero.
            if (Jump <= 0)
            {
                m_fJumpDT = m_fDT;
                m_bJumpState = false;
            }
        }
        m_pJumpVec = jumpVec;
    }

    public void SetJump(float dis)
    {
        // A second request during a running jump is ignored.
        if (m_bJump)
            return;

        m_pJumpVec = myCharaModelTransform.transform.position;
        m_bJump = true;
        m_bJumpState = true;
        m_fJumpDT = m_fDT;
        m_fJumpDistance = dis;
    }

    /// <summary>
    /// Leap attack. It marks the target's position with a warning effect and a ring, winds up for
    /// 0.5 s, and flies the boss straight to the marked spot over 0.9 s. The player is damaged if
    /// within 2.4 units of the landing point, and the boss recovers for 1.4 s.
    /// </summary>
    protected override IEnumerator JumpMelee(Collider hittingCollider)
    {
        if (currentSolidAction != SolidAction.none)
            yield break;

        currentSolidAction = SolidAction.melee;

        // The boss cannot be locked onto during the leap. StartHit also ignores damage while the
        // jump attack is armed and code 122 is playing.
        myShootableObject.LockOffMe();
        myShootableObject.isLockable = false;
        myAnimator.SetInteger("codeNumber", 122);
        myNavMeshAgent.Stop();

        audio.PlayOneShot(audioClips[7]);
        Vector3 direction = transform.forward;
        Vector3 directionUp = transform.up;

        // The landing point is fixed here at the start, one unit above the target, so a player who
        // moves away during the wind-up can escape the hit.
        Vector3 WarningDirect = theTarget.transform.position;
     
        WarningDirect = WarningDirect + Vector3.up;
        GameObject pWarning = Instantiate(m_pWarning, WarningDirect, m_pWarning.transform.rotation) as GameObject;
        GameObject pWarningRing = Instantiate(m_pWarningRing, WarningDirect, m_pWarningRing.transform.rotation) as GameObject;

        Effect_warningRange Ring_Src = pWarningRing.GetComponent<Effect_warningRange>();
        // The warning ring is drawn with radius 4.8 and lasts 2 s, which covers the whole wind-up
        // and flight.
        Ring_Src.warningRange = 4.8f;
        Ring_Src.allDuration = 2f;        

        pWarningRing.SetActive(true);       
        pWarning.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        
        GameObject pJumpDust = Instantiate(m_pJumpDust, transform.position, m_pJumpDust.transform.rotation) as GameObject;
        pJumpDust.SetActive(true);        

        distanceToPlayer = Vector3.Distance(transform.position, theTarget.position);

        SetJump(distanceToPlayer);
        direction = theTarget.position - transform.position;
        direction.y = 0;
        direction.Normalize();       

        // Turning is switched off so that the boss does not rotate mid-flight.
        currentSetRotationState = SetRotationState.none;		
        myNavMeshAgent.velocity = Vector3.zero;
		
        Vector3 fromPosition = transform.position;
		float duration = 0.9f;
        for(float f = 0; f<duration; f+= Time.deltaTime)
        {
            transform.position = Vector3.Lerp(fromPosition, WarningDirect, f / duration);
            yield return null;                
        }
        // Snaps to the exact spot, because the last Lerp step stops short of f / duration = 1.
        transform.position = WarningDirect;                


        if (hittingCollider != null)
        {
            if (hittingCollider.GetComponent<shooterRoot>() != null)
            {
                distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);

                // The hit is measured from the landing point rather than from the collider that
                // triggered the attack.
                float distance = one.oneShooterRoot.DistanceToPlayer(WarningDirect);
                if(distance < 2.4f)
                {
                    one.oneShooterRoot.StartHit(transform.position, 2, 0, JumpDamage);
                }
            }
        }

        StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.8f, 0.8f));

        GameObject go0 = m_pEffectOnGround as GameObject;
        if (go0 != null)
        {
            GameObject go = Instantiate(go0, transform.position, go0.transform.rotation) as GameObject;
            go.SetActive(true);            
        }

        myShootableObject.isLockable = true;

        // Plays the recovery at 40% animator speed for 1.4 s before returning to idle.
        myAnimator.speed = 0.4f;
        yield return new WaitForSeconds(1.4f);
        myAnimator.speed = 1f;
        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }
        MobAITrans(currentMobAIState);
        m_bJumpMelee = false;
        currentSolidAction = SolidAction.none;
    }

    /// <summary>
    /// Looks up to 12 units ahead in a narrow 0.6 band. As a side effect, it steers the agent at
    /// the target every time it is called.
    /// </summary>
    protected Collider CheckJumpMelee()
    {
        Collider[] hitColliders = CheckForward(12f, 0.6f, one.layerMasks[0]);

        theDestination = theTarget.position; 
        distanceToPlayer = Vector3.Distance(transform.position , one.oneShooterRoot.myTransform.position);
        // Within 2 units it returns null, so the leap never fires at close range and normal melee
        // handles that case.
        if (distanceToPlayer < 2)
        {            
            return null;
        }
        myNavMeshAgent.SetDestination(theDestination);

        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].GetComponent<shooterRoot>() != null)
                return hitColliders[i];
        }

        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].attachedRigidbody != null)
                return hitColliders[i];
        }

        return null;
    }
 
    protected override void MobAIUpdate()
    {
        base.MobAIUpdate();

        switch (currentMobAIState)
        {
            case MobAIState.a0Stay:
                // Idle: an alert goes straight to chasing. Otherwise the boss walks its route once
                // the rest time has passed, provided the waypoint index is not -1.
                if ((IsAlert()))
                {
                    MobAITrans(MobAIState.a2OutToIn);
                }
                else
                {
                    if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
                    {
                        MobAITrans(MobAIState.a0Move);
                    }
                }
                break;

            case MobAIState.a0Move:
                if ((IsAlert()))
                {
                    MobAITrans(MobAIState.a2OutToIn);
                }
                else
                {
                    if ((IsDestined()))
                    {
                        MobAITrans(MobAIState.a0Stay);
                    }
                    else
                    {
                        // Each think has a 1 in 4 chance of a 2 s rest. Stepping the index back,
                        // and wrapping to the last entry, makes the next a0Move re-target the same
                        // waypoint, because MobAITrans reads the index before incrementing it.
                        int restChance = Random.Range(0, 4);
                        if (restChance == 0)
                        {
                            timeTo_stopRestLoaming = Time.time + 2f;
                            waypointNumber--;
                            if (waypointNumber == -1)
                            {
                                waypointNumber = myMobWaypointSet.waypoints.Length - 1;
                            }
                            MobAITrans(MobAIState.a0Stay);
                        }
                    }
                }
                break;

            case MobAIState.a2OutToIn:
                {
                    // When a JHMobMng exists in the scene, the target is forced to the player's
                    // root transform.
                    if (FindObjectOfType<JHMobMng>() != null)
                    {
                        theTarget = one.oneShooterRoot.transform;
                    }



                    if (theTarget == null)
                    {
                        MobAITrans(MobAIState.a0Stay);
                        return;
                    }


                    // A sight result of -2 drops the boss back to idle. Any other result keeps
                    // chasing the target's current position.
                    float sightValue = CheckSight(theTarget, range_normal);
                    if (sightValue == -2)
                    {
                        MobAITrans(MobAIState.a0Stay);
                    }
                    else
                    {
                        theDestination = theTarget.position;
                        myNavMeshAgent.SetDestination(theDestination);
                    }
                }
                break;

            default:
                Debug.Log("error");
                break;
        }
    }
    protected override void MobAITrans(MobAIState stState)
    {
        switch (stState)
        {
            case MobAIState.a0Stay:
                // Idle animation 201, and the agent is stopped.
                myAnimator.SetInteger("codeNumber", 201);
                myNavMeshAgent.Stop();
                break;

            case MobAIState.a0Move:
                // With a JHMobMng in the scene, route setup is skipped, although the state below
                // still becomes a0Move.
                if (FindObjectOfType<JHMobMng>() != null)
                    break;

                timeTo_timeOut = Time.time + 100f;
                // Walks to the current waypoint, then advances the index with wraparound. For
                // example, with 3 waypoints index 2 is targeted and the index becomes 0.
                moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
                waypointNumber++;
                if (waypointNumber == myMobWaypointSet.waypoints.Length)
                {
                    waypointNumber = 0;
                }
                theDestination = moveBackPosition;
                myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                myNavMeshAgent.speed = 2;
                myNavMeshAgent.SetDestination(theDestination);
                myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
                currentSetRotationState = SetRotationState.forward;
                // rotateSpeed is left alone during a charge so that SetRun's value stays in
                // effect.
                if (!m_bRun)
                {
                    rotateSpeed = 2f;
                }

                break;

            case MobAIState.a2OutToIn:
                // The crawling form uses animation 1103 and moves faster, at 3.6 against 2.
                if (isCrawlZombie)
                {
                    myAnimator.SetInteger("codeNumber", 1103);
                    myNavMeshAgent.speed = 3.6f;
                }
                else
                {
                    myAnimator.SetInteger("codeNumber", 201);
                    myNavMeshAgent.speed = 2;
                }

                // In Stage1-2 with the tower present, a standing boss with an even indexNumber
                // chases the player and one with an odd indexNumber goes for the tower.
                if(Application.loadedLevelName == "Stage1-2")
                {
                    GameObject tower = GameObject.Find("MonolithOfGreatEvil");
                    if(tower != null && !isCrawlZombie) 
                    {
                        if(indexNumber % 2 == 0) 
                        {
                            theTarget = one.oneShooterRoot.myTransform;
                        }
                        else 
                        {
                            theTarget = tower.transform;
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



                myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
                currentSetRotationState = SetRotationState.forward;
                if (!m_bRun)
                {
                    rotateSpeed = 2f;
                }
                break;

            default:
                Debug.Log("error");
                break;
        }

        currentMobAIState = stState;
        // Zeroing the think timer makes the next Update run the AI think step at once.
        timeTo_thinkMobAI = 0;
    }

    protected override void MecanimMoveBT() {MecanimMoveBT_Speed();}

    /// <summary>
    /// Swipe attack. After a 0.1 s pause it picks an animation, lunges forward, checks for a hit,
    /// then steps back and returns to idle.
    /// </summary>
    protected override IEnumerator Melee(Collider hittingCollider)
    {
        if (currentSolidAction != SolidAction.none)
            yield break;

        currentSolidAction = SolidAction.melee;
        myNavMeshAgent.Stop();

        if(!m_bRun) 
        {
            rotateSpeed = 4f;
        }

        yield return new WaitForSeconds(0.1f);

        // 일반 공격
        int hitType = Random.Range(0, 2);

        if(isCrawlZombie)
        {
            hitType = 3;
        }
        else if(myAnimation != null)
        {
            myAnimation.Stop();
        }

        if (myAnimator != null)
        {

            // A swipe that starts while 120 or 121 is still set switches to the other one, so
            // repeated swipes alternate. Otherwise the random pick is used, and the crawler's type
            // 3 leaves the code unchanged.
            if (myAnimator.GetInteger("codeNumber") == 120)
            {
                myAnimator.SetInteger("codeNumber", 121);
            }
            else if (myAnimator.GetInteger("codeNumber") == 121)
            {
                myAnimator.SetInteger("codeNumber", 120);
            }
            else
            {
                if (hitType == 0)
                {
                    myAnimator.SetInteger("codeNumber", 120);
                }
                else if (hitType == 1)
                {
                    myAnimator.SetInteger("codeNumber", 121);
                }
            }
        }

        float delay = 0.8f;
        if(isCrawlZombie)
        {
            delay = 0.1f;
        }

        // Standing lunge profile: 1 unit/s for 0.1 s, a pause until 0.5 s, then 4, 7 and 3
        // units/s, roughly 1.5 units forward in all. A crawler moves at its agent speed plus 1 for
        // 0.1 s.
        for (float f = 0; f < delay; f += Time.deltaTime)
        {
			float speed = 0;
			
			if(f < 0.1f)
			{
				speed = 1;
			}
			else if(f < 0.2f)
			{
				speed = 0;
			}
			else if(f < 0.3f)
			{
				speed = 0;
			}
			else if(f < 0.4f)
			{				
				speed = 0;
			}
			else if(f < 0.5f)
			{				
				speed = 0;
			}
			else if(f < 0.6f)
			{				
				speed = 4;
			}
			else if(f < 0.7f)
			{				
				speed = 7;
			}
			else
			{				
				speed = 3;
			}

            if(isCrawlZombie) {
                speed = myNavMeshAgent.speed + 1;
            }

            transform.Translate(Vector3.forward * speed * Time.deltaTime);
		
            yield return null;
        }

        if (hittingCollider != null)
        {
            if (hittingCollider.GetComponent<shooterRoot>() != null)
            {
				distanceToPlayer = Vector3.Distance(transform.position , one.oneShooterRoot.myTransform.position);

                // The hit lands if the player is within 1.2 units of a point 1.2 units ahead of
                // the boss, which means up to about 2.4 units in front.
                float distance = one.oneShooterRoot.DistanceToPlayer(transform.position + (transform.forward * 1.2f));
                if(distance < 1.2f)
                {
                    float damage = damageMin + UnityEngine.Random.Range((float)damageRandom * -1, damageRandom + 1);

                    if(!isCrawlZombie) 
                    {
                        one.oneShooterRoot.StartHit(transform.position, 2, 0, damage);                                    
                    }
                    else 
                    {
                        // The crawler passes damage + 1 as the third StartHit argument, while the
                        // standing form passes 0.
                        if(distance < 1.2f) 
                            one.oneShooterRoot.StartHit(transform.position, 2, damage + 1f, damage);                                    
                    }

                    if (audioClips[2] != null)
                    {
                        audio.PlayOneShot(audioClips[2]);
                    }
                }
                else
                {
                    // A miss plays clip 6 instead of the hit sound.
                    if (audioClips[6] != null)
                    {
                        audio.PlayOneShot(audioClips[6]);
                    }
                }
            }
        }

        delay = 0.6f;
        if(isCrawlZombie)
        {
            delay = 0.2f;
        }

        // Standing recovery steps back: +0.1, then -0.3, -0.4, -0.4 and -0.2, about 1.2 units net.
        // A crawler instead keeps creeping forward at its agent speed for 0.2 s.
        for (float f = 0; f < delay; f += Time.deltaTime)
        {
			float speed = 0;
			
			if(f < 0.1f)
			{
				speed = 1;
			}
			else if(f < 0.2f)
			{
				speed = -3;
			}
			else if(f < 0.3f)
			{
				speed = -4;
			}
			else if(f < 0.4f)
			{				
				speed = -4;
			}
			else if(f < 0.5f)
			{				
				speed = -2;
			}
			else
			{				
				speed = 0;
			}

            if(isCrawlZombie) {
                speed = myNavMeshAgent.speed;
            }

            transform.Translate(Vector3.forward * speed * Time.deltaTime);
		
            yield return null;
        }

        if (myAnimator != null)
        {
            myAnimator.SetInteger("codeNumber", 201);
        }
        MobAITrans(currentMobAIState);
        currentSolidAction = SolidAction.none;
    }
    public override void StartHit(float damage, AttackType attackType, Vector3 fromPosition)
    {
        // Damage is ignored in any action other than none, melee or dontMove, so the boss cannot
        // be hurt while it is down or getting up.
        if (currentSolidAction != SolidAction.none && currentSolidAction != SolidAction.melee && currentSolidAction != SolidAction.dontMove)
        {
            return;
        }

        // Damage is also ignored while the jump attack is armed and its animation, code 122, is
        // playing.
        if (m_bJumpMelee && myAnimator != null && myAnimator.GetInteger("codeNumber") == 122)        
            return;       

        m_fHpRezenTime = 0;
        // HP is clamped at 0, and the bar and label are refreshed, for example "0/2800".
        hitPoint -= damage;

        if (hitPoint < 0)
        {
            hitPoint = 0;
        }
        if (myHPUIFill != null)
        {
            myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
            int hitPointToInt = (int)((float)hitPoint);
            string hitPintText = hitPointToInt.ToString() + "/" + hitPointMax.ToString();
            myHPUILabel.text = hitPintText;
        }

        Vector3 hitDirection = transform.position - fromPosition;
        hitDirection.y = 0;
        hitDirection.Normalize();
        timeOf_lastWarning = Time.time;
        if (hitPoint <= 0)
        {
            // With super armour, a killing blow that lands during swipe 120 or 121 leaves HP at 0
            // but skips the death branch. A later hit can still finish the boss.
            if (bSpuerArmor && myAnimator != null)
            {
                if (myAnimator.GetInteger("codeNumber") == 120 || myAnimator.GetInteger("codeNumber") == 121)
                {
                    return;
                }
            }

            StopCoroutine("Melee");
            StopCoroutine("SetSmell");

            // The first death turns a standing boss with m_bCanCraw into a crawler with 40% of the
            // max. For example, a max of 2800 gives 1120 HP. It then runs the fake-death sequence.
            if (!isCrawlZombie && m_bCanCraw)
            {
                isCrawlZombie = true;
                myNavMeshAgent.Stop();
                myNavMeshAgent.velocity = Vector3.zero;                

                hitPoint = (int)((float)hitPointMax * 0.4f);
                StartCoroutine(FakeDeadReally());
				// Lifts the model so that the crawling pose sits on the ground. SetWakeUp resets
				// this offset.
				myCharaModelTransform.localPosition = new Vector3(0,0.2589415f,0);
            }
            else 
            {
                if(myNavMeshAgent != null)
                {
                    if (m_pBuff != null)
                    {
                        m_pBuff.SetActive(false);
                    }

                    StopCusAction();

                    // A real death stops the charge and plays HitDie, with 4 for bullet, explosion
                    // and dash, 0 for melee and 5 for meleeF.
                    switch (attackType)
                    {
                        case AttackType.bullet:
                            StartCoroutine(HitDie(4, hitDirection, audioClips[1]));
                            break;

                        case AttackType.explosion:
                            StartCoroutine(HitDie(4, hitDirection, audioClips[1]));
                            break;

                        case AttackType.melee:
                            StartCoroutine(HitDie(0, hitDirection, audioClips[1]));
                            break;

                        case AttackType.meleeF:
                            StartCoroutine(HitDie(5, hitDirection, audioClips[1]));
                            break;

                        case AttackType.dash:
                            StartCoroutine(HitDie(4, hitDirection, audioClips[1]));
                            break;
                        default:
                            Debug.Log("error");
                            break;
                    }
                }
                else 
                {
                    // With no nav agent, HitDestruct is used instead of HitDie.
                    HitDestruct();
                }
            }
        }
    }

    /// <summary>
    /// Collapse and crawl sequence. It hides the shootable part, plays the fall and then the crawl
    /// animation, drops 1–3 item cases 0.2 s apart, and waits. It then starts the wake-up with
    /// StartWakeDead.
    /// </summary>
    protected override IEnumerator FakeDeadReally()
    {
        currentSolidAction = SolidAction.fakeDead;
        currentSetRotationState = SetRotationState.none;
        myShootableObject.gameObject.SetActive(false);
        myShootableObject.LockOffMe();
        one.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());
        audio.PlayOneShot(audioClips[1]);

        myAnimator.SetInteger("codeNumber", 111);

        yield return new WaitForSeconds(1f);

		myAnimator.SetInteger("codeNumber", 1101);

        byte count = 0;
		for(float f = 0; f<0.9f; f+=Time.deltaTime)
		{			
			float speed = 0;
			
			if(f < 0.2f)
			{
				speed = 1;
			}
			else if(f < 0.4f)
			{
				speed = 2;

                // The count makes each of the two ground slams fire only once, no matter how many
                // frames fall inside its time window.
                if(count == 0)
                {
                    Slam(0.2f, 0.2f);
                    ++count;
                }
			}
			else if(f < 0.6f)
			{
				speed = 4;
			}
			else if(f < 0.8f)
			{				
				speed = 2;

                if(count == 1)
                {
                    Slam(0.2f, 0.4f);
                    ++count;
                }
			}
			else if(f < 1f)
			{				
				speed = 1;
			}
			else if(f < 1.2f)
			{				
				speed = 0;
			}
			else if(f < 1.4f)
			{				
				speed = 0;
			}
			else if(f < 1.6f)
			{				
				speed = 0;
			}
			else if(f < 1.8f)
			{
				speed = 0;
			}
			else
			{				
				speed = 0;
			}

			transform.Translate(Vector3.forward * speed * Time.deltaTime);
		
            yield return null;
		}
		
		
		// Random.Range with int arguments excludes the upper bound, so this spawns 1, 2 or 3
		// items.
		int items = Random.Range(1,4);
				
		for(int i=0; i<items; i++) 
		{	
			Vector3 myPosition = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
			
            theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(myPosition);
			
			yield return new WaitForSeconds(0.2f);
		}
				
        // After 4 s, the loop waits until the player is 4 to 6 units away. It also stops once the
        // player is within 2 units after 2 s of waiting, or once 6 s have passed. distance starts
        // at 0 so the loop is always entered.
        yield return new WaitForSeconds(4f);

        float distance = 0;
        float wakeupTime = Time.time + 6f;

        while(distance < 4f || distance > 6f)
        {
            distance = one.oneShooterRoot.DistanceToPlayer(transform.position);

            if(Time.time > wakeupTime)
                break;
            else if(distance < 2.0f && Time.time > wakeupTime - 4f)
                break;

            yield return null;
        }

        StartWakeDead(1f, true);	
    }

    protected override IEnumerator WakeDead(float maxDelay)
    {
        // Runs only from the fakeDead state set by FakeDeadReally, so any other call returns at
        // once.
        if (currentSolidAction != SolidAction.fakeDead)
            yield break;

        // Re-enables movement and the shootable part, refreshes the HP bar to show the crawl HP,
        // and resumes chasing with the crawl animation.
        currentSolidAction = SolidAction.wakeDead;
        theTarget = one.oneShooterRoot.myTransform;
        currentSetRotationState = SetRotationState.toAim;
        myNavMeshAgent.enabled = true;
        myShootableObject.gameObject.SetActive(true);

        myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
        int hitPointToInt = (int)((float)hitPoint);
        string hitPintText = hitPointToInt.ToString() + "/" + hitPointMax.ToString();
        myHPUILabel.text = hitPintText;

        currentSolidAction = SolidAction.none;
        MobAITrans(MobAIState.a2OutToIn);

        if (shockSceneAudioClip != null)
        {
            one.oneShooterRoot.myAudio_effect.PlayOneShot(shockSceneAudioClip, 1);
        }
        myAnimator.SetInteger("codeNumber", 1103);

        // For up to 1.6 s, this eases the agent speed from 6 to 2 and the animator speed from 3 to
        // 1, re-aiming at the target each frame while it stays within 1 unit.
        float duration = 1.6f;
        for(float f = 0; f<duration; f+=Time.deltaTime)
        {
            if(1f < Vector3.Distance(theTarget.position, transform.position))
                break;

            myNavMeshAgent.speed = Mathf.Lerp(6, 2, f / duration);
            myAnimator.speed = Mathf.Lerp(3, 1, f / duration);

            myNavMeshAgent.SetDestination(theTarget.position);

            yield return null;
        }
    }

	
    protected override void Die()
    {
        base.Die();

		theOne.oneThis.oneShooterRoot.ResetCameraPivot();

		// Outside Abyss mode, the boss's death also kills every other mob.
		if(theOne.oneThis.oneShooterRoot.GameMode != shooterRoot.ENUMgameMode.Abyss)
		{
	        one.oneMobsManager.KillAll();
		}
        if (indexNumber != -1)
        {
            // Removes the boss from list 1 of the mobs manager, where Start registered it in
            // Harbor3.
            one.oneMobsManager.DeleteMob(indexNumber,1);
        }

		// In Harbor3, the boss's death fires the level's Clear event.
		if(Application.loadedLevelName == "Harbor3")
		{
            GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Harbor>().Do();			
		}
    }

    /// <summary>
    /// Corpse fade. It hides the shadow and switches the material to a transparent rim-light
    /// shader. A non-demon boss fades to clear over 2 s and is destroyed. A demon fades to black,
    /// then burns away to ash.
    /// </summary>
    protected override IEnumerator Decay()
    {
        transform.FindChild("BlobShadow").gameObject.SetActive(false);

        Material thisMaterial = GetComponentInChildren<SkinnedMeshRenderer>().material;

        Transform thisTransform;
        // The ash effect is attached to the second ragdoll bone if any bones exist, and to the
        // root otherwise.
        if (pushableRagdollBones.Length > 0)
            thisTransform = pushableRagdollBones[1].transform;
        else
            thisTransform = transform;

        thisMaterial.shader = Shader.Find("Calnoza/Rim_Light/Transparent_Culled");

        Color firstColor = thisMaterial.color;

        if (bDemon)
        {
            for (float f = 0; f < 2; f += Time.deltaTime)
            {
                thisMaterial.color = Color.Lerp(firstColor, Color.black, f / 2);
                yield return null;
            }
        }
		else 
		{
            for (float f = 0; f < 2; f += Time.deltaTime)
            {
                thisMaterial.color = Color.Lerp(firstColor, Color.clear, f / 2);
                yield return null;
            }
			
			Destroy(gameObject);
			
			yield break;
		}

        GameObject effect_ashDisappear = Instantiate(one.gos[21], thisTransform.position + Vector3.down * 0.5f, Quaternion.identity) as GameObject;
        effect_ashDisappear.transform.parent = thisTransform;
        effect_ashDisappear.particleSystem.Play();
        bool isDone3 = false;

        // For 5 s the color eases toward clear by a fraction of Time.deltaTime each frame. The ash
        // particles stop emitting after 3 s, and then both objects are destroyed.
        for (float f = 0; f < 5; f += Time.deltaTime)
        {
            thisMaterial.color = Color.Lerp(thisMaterial.color, Color.clear, Time.deltaTime);
            yield return null;

            if (isDone3 == false && f > 3)
            {
                effect_ashDisappear.particleSystem.Stop();
                isDone3 = true;
            }
        }

        Destroy(effect_ashDisappear);
        Destroy(gameObject);
    }

    void Slam(float power, float duration)
    {
        // Uses the most recently measured distanceToPlayer, so shakes and clip 5 play only while
        // the player is within 10 units.
        if(distanceToPlayer < 10f) 
        {
            StartCoroutine(one.oneShooterRoot.ShakeScreen(power, duration));
            audio.PlayOneShot(audioClips[5]);
        }
    }
}
