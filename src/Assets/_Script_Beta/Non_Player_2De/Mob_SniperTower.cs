/*
 * Drives a sniper-type enemy whose AI state machine decides when to spawn an aiming effect, charge
 * a shot and hit the player. Update throttles two checks: a barrel-only melee check every 0.2 s,
 * and an AI "think" whose interval depends on distance to the player; MobAIUpdate picks the next
 * state and MobAITrans applies that state's agent, aim and rotation settings. From a2InStay the
 * mob starts CrouchShoot or SniperShoot by string name, so StopCrouchShoot can cancel either one.
 * Those coroutines keep currentSolidAction at melee, which blocks AI thinking until they end.
 * SnipeEffOn and m_pEfSnipe are shared by SniperShoot, StopCrouchShoot and HitDie, and every
 * teardown checks the flag before stopping the effect.
 */
using UnityEngine;
using System.Collections;

public class Mob_SniperTower : Mob
{
	/// <summary>
	/// Earliest time the next footstep sound may play; MecanimMoveBT pushes it 0.3 s ahead after
	/// each step.
	/// </summary>
	float footstepDelay;
	/// <summary>
	/// Start points this at the shared prefab entry and SniperShoot replaces it with the spawned
	/// instance; toStop is only called on it while SnipeEffOn is true, and it is then set to null.
	/// </summary>
	internal GameObject m_pEfSnipe;
	/// <summary>
	/// Seconds gathered in the current aiming phase; after the charge completes it is reused to
	/// time the 0.1 s delay before the hit.
	/// </summary>
	float m_fSniperTimer;
	/// <summary>
	/// True only while m_pEfSnipe holds a spawned effect that has not yet been stopped.
	/// </summary>
	bool SnipeEffOn;
	/// <summary>
	/// Charge fraction, m_fSniperTimer / m_fSniperShootTime; the shot starts once it reaches 1.0.
	/// </summary>
	internal float m_fSniperLateTime;
	/// <summary>
	/// Seconds of continuous sight needed for a full charge; after 1.25 s in sight the fraction is
	/// 0.5.
	/// </summary>
	float m_fSniperShootTime = 2.5f;
//---------------------------------------------------------------------
// INITIALIZE
//=====================================================================
	protected override void Start()
	{
		// call parent's Start() to call generic function of parent first	
		base.Start();
		myMobType = MobType.sniper;
		// The agent only moves the body; turning is left to the rotation state and speed chosen in
		// MobAITrans.
		myNavMeshAgent.updateRotation = false;
		
		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);
		
		StartCoroutine(RepeatSetUILabel());
		
		// A hostile start targets the player and stamps lastSawTime now, so a2OutToIn moves to
		// a2InStay within 10 s even without line of sight.
		if(isInitiallyHostile){

			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			MobAITrans(MobAIState.a2OutToIn);
		}
		else{
			MobAITrans(MobAIState.a0Stay);
		}
		// Only the prefab reference; a live instance is created in SniperShoot.
		m_pEfSnipe =  theOne.oneThis.gos[(int)theOne.GOCode.effectSnipe];
	}

	protected override void SetParameter(int level){
		
		hitPointMax = 180;
		damageMin = 80;
		damageRandom = 10;	
        // Both bounds grow 0.003 per level. At level 100, min = 0.5 and max = 0.95, which the cap
        // below cuts to 0.9.
        accuracyMin =  0.2f + 0.003f * level; 
        accuracyMax =  0.65f + 0.003f * level;
		
		// Max hits its cap from level 84 and min from level 134 (0.2 + 0.402 > 0.6).
		if(accuracyMin > 0.6f)  accuracyMin = 0.6f;
		if(accuracyMax > 0.9f)  accuracyMax = 0.9f;
		
		// range_limit splits CrouchShoot (closer) from SniperShoot (farther); most sight checks
		// use twice it, 12 units.
		range_limit = 6.0f;
		range_normal = 9.0f;
		range_attack = 7.0f;
		range_close = 3.0f;
		m_fSniperTimer=0.0f;
		
		evasionRate = 0;
		helpRange = 8.0f;
		fCheckMeleeRange = 0.8f;
		
		// Level 10 gives 25 + 80 = 105.
		experiencePoint = 25 + level * 8;
		bUseKarma = true;
		bDemon = false;
		timeTo_CheckMelee = 0;
		
		// Called last so the base runs with these values already in place.
		base.SetParameter(level);
	}
//=====================================================================
//
// UPDATE
//=====================================================================
    void Update() {

		// With the agent disabled, the whole frame is skipped, including UpdateFront and
		// UpdateBack.
		if(!myNavMeshAgent.enabled)	return;
		
	    // parent's ForTheUpdate() must be called right after the start of Update() 
		UpdateFront();
		
		// on board check
		if(freeze) return;
		
// Check Melee
		if(Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none)
		{
			// Melee is only tried while running in a2OutToIn, and below only barrels qualify as
			// targets.
			if(currentMobAIState == MobAIState.a2OutToIn)
			{
				Collider hittingCollider = CheckMelee();
				if(hittingCollider != null							//hitting
				&& hittingCollider.attachedRigidbody != null		//rigidbody
				&& hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>() != null)//barrel)
				{
					// Started by name like the other actions; Melee itself returns at once if an
					// action is already running.
					StartCoroutine("Melee", hittingCollider);			//melee
				}
			}
			// Limits melee probing to five times a second.
			timeTo_CheckMelee = Time.time + 0.2f;
		}
// State Machine (AI)
		if(currentSolidAction == SolidAction.none
		&& Time.time > timeTo_thinkMobAI){
			
			distanceToPlayer = Vector3.Distance( transform.position, one.oneShooterRoot.myTransform.position);
			// The next think time is derived from the current distance, so how often the AI reacts
			// varies with range.
			timeTo_thinkMobAI = Time.time + DelayOfDistance( distanceToPlayer );
			
	        StartOnOffSightRange();
			Presence();
		    MobAIUpdate(); 
		}

	    // parent's ForTheUpdate() must be called right before the end of Update() 
		UpdateBack();
	}
//=====================================================================
//
// ACTION CORUTINE
//=====================================================================
	public IEnumerator CrouchShoot(){
		
		// Close-range mode: it claims currentSolidAction so Update stops thinking, then waits 0.8
		// s before watching the player every frame.
		myAnimator.SetInteger("codeNumber", 1101);
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();
        myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
		float m_fWiaTime = 0;
		yield return new  WaitForSeconds(0.8f);
		while(true)
		{	
			theTarget = one.oneShooterRoot.myTransform; 
			// check target
			float los = CheckSight(theTarget, range_limit * 2);									// if banned
			// Time out of sight adds up and is never reset in this loop, so short gaps accumulate
			// toward the 5 s give-up.
			if(los == -2 || los == -1){ //out of sight
          		
				myGun.timeTo_stopBlindShooting = 0;
			
				m_fWiaTime+=Time.deltaTime;
				if(m_fWiaTime>5.0f)
				{
					if(myAnimator != null)
               			myAnimator.SetInteger("codeNumber", 201);
					// After more than 5 s unseen, it returns to idle and frees the action slot for
					// the AI.
					MobAITrans(MobAIState.a0Stay);
					currentSolidAction = SolidAction.none;
					break;
				}
			
			}
			else if(los < range_limit)		//in very close sight
			{
				// Renewed every frame while close, so the gun keeps firing until 0.8 s after the
				// last close sighting.
				myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			}
			else if(los > range_limit)
			{
				// Once the player is past range_limit, it hands over to the charged shot. A
				// distance exactly equal to range_limit matches no branch and just loops.
				StartCoroutine("SniperShoot");
				break;
			}
      		yield return null;
		}
	}
	/// <summary>
	/// Cancels both shooting coroutines by their string names and removes the aiming effect. It
	/// zeroes accuracy and blind firing, but leaves currentSolidAction and the AI state unchanged.
	/// </summary>
	public void StopCrouchShoot(){
		StopCoroutine("CrouchShoot");
		StopCoroutine("SniperShoot");
		if(SnipeEffOn){
			m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
			m_pEfSnipe = null;
		}
		SnipeEffOn = false;
		myGun.realShootAccuracy = 0;
		myGun.timeTo_stopBlindShooting = 0;
	}
	/// <summary>
	/// Charged shot: it waits 0.8 s, spawns the aiming effect, fills m_fSniperLateTime over
	/// m_fSniperShootTime while the player is visible, fires blind for 0.5 s, then hits the player
	/// 0.1 s later.
	/// </summary>
	public IEnumerator SniperShoot(){
		
		// Entered from CrouchShoot, the animator already shows 1101, so it is not set again.
		if(myAnimator.GetInteger("codeNumber") != 1101)	myAnimator.SetInteger("codeNumber", 1101);
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();
		
		// The label shows this as 100%: 1 × 1000 = 1000, floored, then divided by 10.
		myGun.realShootAccuracy = 1;
		m_fSniperLateTime = 0;
		m_fSniperTimer=0;
		myGun.myLineRenderer.enabled =false;
		//----
		bool bSHoot = false;
		bool bLose = false;
		float m_fWiaTime = 0;
		bool bWatch = false;
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
		yield return new  WaitForSeconds(0.8f);
		
		theTarget = one.oneShooterRoot.myTransform; 
		// The effect is parented to this mob and its SimpleFollow tracks the player; the effect
		// gets a back-reference to this tower.
		GameObject effect_snipe = Instantiate(theOne.oneThis.gos[(int)theOne.GOCode.effectSnipe] ) as GameObject;
		effect_snipe.GetComponent<Effect_snipe_Mob>().pSniperTower=this;
		effect_snipe.transform.parent = transform;
		effect_snipe.GetComponent<SimpleFollow>().theTarget = theTarget;
		m_pEfSnipe = effect_snipe;
		
		SnipeEffOn = true;
		
		while(true)
		{	
			// check target
			float los = CheckSight(theTarget, range_limit * 2);									// if banned
			if(los == -2 || los == -1){ //out of sight
				// The first out-of-sight frame after a sighting only resets the charge and sets
				// bLose; the coroutine keeps running.
				if(bLose ==false && bWatch == true)
				{	
					m_fSniperTimer =0;
					m_fSniperLateTime=0;
					if(m_fSniperLateTime <=0)
					{
						m_fSniperTimer =0;
						m_fSniperLateTime = 0;
						m_fWiaTime+=Time.deltaTime;
						bLose=true;
					}
				}
				else
				{
					// Reached on any loss of sight before the first sighting, or on any loss after
					// bLose is set; the mob aborts to idle and frees the action slot.
					if(SnipeEffOn){
						m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
						m_pEfSnipe = null;
					}	
					SnipeEffOn = false;
					m_fSniperLateTime = 0;
					m_fSniperTimer=0;
          			myGun.timeTo_stopBlindShooting = 0;
					if(myAnimator != null)
               			myAnimator.SetInteger("codeNumber", 201);
					MobAITrans(MobAIState.a0Stay);
					currentSolidAction = SolidAction.none;
					myGun.realShootAccuracy = 0;
					break;
				}
			}
			else		//in sight
			{
				m_fWiaTime =0;
				bWatch=true;
			myGun.myLineRenderer.enabled =false;
				// Charging: after 1.0 s in sight, the timer is 1.0 and the fraction 1.0 / 2.5 =
				// 0.4; it hits 1.0 at 2.5 s.
				if(m_fSniperLateTime<1.0)
				{
					m_fSniperTimer+= Time.deltaTime;
					m_fSniperLateTime = (m_fSniperTimer / m_fSniperShootTime) * 1.0f;
					
					// Re-creates the effect if a loss of sight had stopped it.
					if(SnipeEffOn == false)
					{
						effect_snipe = Instantiate(theOne.oneThis.gos[(int)theOne.GOCode.effectSnipe] ) as GameObject;
						effect_snipe.GetComponent<Effect_snipe_Mob>().pSniperTower=this;
						effect_snipe.transform.parent = transform;
						effect_snipe.GetComponent<SimpleFollow>().theTarget = theTarget;
						m_pEfSnipe = effect_snipe;
						SnipeEffOn = true;
					}
				}
				else if(bSHoot == false)
				{
          			// Full charge: the gun fires blind for 0.5 s, and the timer restarts to time
          			// the hit below.
          			myGun.timeTo_stopBlindShooting = Time.time + 0.5f;
					bSHoot = true;
					m_fSniperTimer =0;
				}
				else
				{
					m_fSniperTimer+=Time.deltaTime;
					if(m_fSniperTimer>0.1f)
					{
						// Damage argument grows 20 per level; level 10 gives 600.
						one.oneShooterRoot.StartHit(transform.position, 2, 0,400 + m_nLevel*20);
						// If the player was immortal at this moment, the evade-snipe achievement
						// is unlocked.
						if(one.oneShooterRoot.isImmortal)
						{
							theOne.oneThis.oneShooterRoot.UnlockAchievementById(one.oneShooterRoot.Achievement.EvadeSnipeCode[0]);
						}
						if(myAnimator != null)
							myAnimator.SetInteger("codeNumber", 201);
						if(SnipeEffOn)
						{
							m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
							m_pEfSnipe = null;
						}
						SnipeEffOn = false;
						MobAITrans(MobAIState.a0Stay);
	      		currentSolidAction = SolidAction.none;
						myGun.realShootAccuracy = 0;
						// Repeats the teardown and also stops any CrouchShoot still running; the
						// break ends this loop.
						StopCrouchShoot();
	      		break;
					}
				}
			}
      		yield return null;
		}
	}
	//-------------------------
	protected override IEnumerator Melee(Collider hittingCollider)
	{

		// Update already checks for a free action slot, but other callers may not.
		if(currentSolidAction != SolidAction.none) yield break;
		
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();
		
		if(myAnimator != null)
			myAnimator.SetInteger("codeNumber", 1001);

		// 0.7 s wind-up before the hit is applied.
		float delay = 0.7f;
		yield return new WaitForSeconds(delay);
		
		// attack method by each mob
		delay = 0.3f;
		// Unity's null check is also true if the collider was destroyed during the wind-up.
		if(hittingCollider != null)
		{
		  	if(hittingCollider.GetComponent<shooterRoot>() != null){
				
			}
			else if(hittingCollider.attachedRigidbody != null){
				
				MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if(thisBarrel != null){
					
					// Net push on a barrel is forward × 4 plus up × 1.5.
					Vector3 pushingVector = transform.forward * 2.0f + Vector3.up * 1.5f;
					pushingVector += transform.forward * 2;
					thisBarrel.MeleeHitMe(pushingVector);
					// Any hit object sets a 0.6 s recovery; a swing at nothing recovers in 0.3 s.
					delay = 0.6f;
				}
				
				MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if(thisFence != null){
					
					Vector3 pushingVector = transform.forward * 1.0f + Vector3.up * 1.0f;
					thisFence.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				
				Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if(artifact != null){
					
					artifact.MeleeHitMe();
					delay = 0.6f;
				}
			}
		}
		
		yield return new WaitForSeconds(delay);
		if(myAnimator != null)
			myAnimator.SetInteger("codeNumber", 201);
		
		// Re-enters the current state to restore its agent and aim settings after the stop above.
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}
//=====================================================================
//
// AI STATE UPDATE
//=====================================================================
	protected override void MobAIUpdate()
	{
		// must declare this parent's function	
		base.MobAIUpdate();
//---------------------------------------------
// A0 
		if(currentMobAIState == MobAIState.a0Stay){

			// state transition
			if(IsAlert()){								MobAITrans(MobAIState.a1Alert);}
			else if(waypointNumber != -1){if(Time.time > timeTo_stopRestLoaming){	MobAITrans(MobAIState.a0Move); }}
			
		}
		else if(currentMobAIState == MobAIState.a0Move){

			// state transition
			if(IsAlert())		MobAITrans(MobAIState.a1Alert);
			else if(IsDestined())	MobAITrans(MobAIState.a0Stay);
			else if(Random.Range(0, 10) == 0){
				// On 1 in 10 thinks while moving, it rests 4 s and steps the index back one.
				// a0Move had already advanced it, so the next a0Move heads to the same waypoint;
				// index 0 wraps to the last waypoint.
				timeTo_stopRestLoaming = Time.time + 4.0f;
				waypointNumber = waypointNumber - 1;if(waypointNumber == -1) waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				MobAITrans(MobAIState.a0Stay);
			}
		}
//---------------------------------------------
// A1
		else if(currentMobAIState == MobAIState.a1Stay){
			
			// state transition
			if(IsAlert())		MobAITrans(MobAIState.a1Alert);
			else if(Time.time > timeTo_timeOut) MobAITrans(MobAIState.a1MoveBack);
			
		}
		else if(currentMobAIState == MobAIState.a1Move){
			
			// state transition
			if(IsAlert())		MobAITrans(MobAIState.a1Alert);
			else if(IsDestined())	MobAITrans(MobAIState.a1Stay);
			else if(one.oneShooterRoot.isDead)			MobAITrans(MobAIState.a1MoveBack);
	
		}
		else if(currentMobAIState == MobAIState.a1MoveBack){
			
			// state transition
		if(IsAlert())		MobAITrans(MobAIState.a1Alert);
		  else if(IsDestined())	MobAITrans(MobAIState.a0Stay);
	
		}
//---------------------------------------------
// A2
		else if(currentMobAIState == MobAIState.a1Alert){
		
			// Sight is checked on every think, even before the alert delay ends.
			theTarget = one.oneShooterRoot.myTransform;
		 	if(theTarget != null)
				CheckSight(theTarget, range_limit * 2);
			else
				IsAlert();
			// The alert delay depends on the state it came from (see MobAITrans); once over, it
			// always moves to a2InStay.
			if(Time.time > timeTo_timeOut)
			{
				
				if(distanceToPlayer < range_close)				theTarget = one.oneShooterRoot.myTransform;
				
				if(theTarget != null)							{ SendHelp(helpRange);	MobAITrans(MobAIState.a2InStay); }
				else											
				{   audio.PlayOneShot(one.audioClips[6]);	MobAITrans(MobAIState.a2InStay); }
			}
		}
		// In 2D
		else if(currentMobAIState == MobAIState.a2InStay){
			
			// StartCoroutine runs each shooting coroutine up to its first yield, so
			// currentSolidAction is set to melee right away and the next think cannot start a
			// second one.
			float los = 0.0f;
			float distance = Vector3.Distance( transform.position, theTarget.position );
			
			//
			myNavMeshAgent.Stop();
			los = CheckSight(theTarget, range_limit * 2);									// if banned
			// -2 sends it home. 0 < los < 6 crouch-shoots, los ≥ 6 snipes, and any other value
			// calls for help and snipes anyway.
			if(los == -2 )	
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if(los > 0 && los < range_limit)		//in very close sight
			{
				StartCoroutine("CrouchShoot");
			}
			else if(los > 0 && los >= range_limit)
			{
				StartCoroutine("SniperShoot");
			}
			else
			{
				SendHelp(helpRange);
				StartCoroutine("SniperShoot");
			}
			//

		}
		else if(currentMobAIState == MobAIState.a2InMove){
			
			// Keeps blind fire going for 0.25 s past each think in this state.
			myGun.timeTo_stopBlindShooting = Time.time + 0.25f;
			float los = 0.0f;
			float distance = Vector3.Distance( transform.position, theTarget.position );
			//
			los = CheckSight(theTarget, range_limit * 2);									// if banned
			// -2 and close sightings do nothing here; every other result asks for help on a timer
			// and starts the charged shot.
			if(los == -2 )	{ }
			else if(los > 0 && los < range_limit)		
			{
			}
			else if(los > 0)
			{
				StartCoroutine("SendHelpTimer", helpRange);
				StartCoroutine("SniperShoot");
			}
			else
			{
				StartCoroutine("SendHelpTimer", helpRange);
				StartCoroutine("SniperShoot");
			}
			//
		
			if(Time.time > timeTo_timeOut)   MobAITrans(MobAIState.a2InStay);
		}
		else if(currentMobAIState == MobAIState.a2InToOut){
			
			// Holds a2InToOut for the 6 s set on entry, then stays put.
			if(Time.time > timeTo_timeOut)       MobAITrans(MobAIState.a2OutStay);
		}
		// Out 2D	
		else if(currentMobAIState == MobAIState.a2OutStay){

			// Uses the plain range_limit (6 units) here, not the doubled one used elsewhere.
			float los = CheckSight(theTarget, range_limit );												//check close
			if(los > 0 && los < range_close){ 			
				moveDirection = SetMoveDirection(0);
				MobAITrans(MobAIState.a2InToOut);
			}
			else if(los < 0){		myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;	}
			else{				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;	}
		}
		else if(currentMobAIState == MobAIState.a2OutToIn){

			float los = CheckSight(theTarget, range_limit );												//check close
			// Inside twice range_limit, or within 10 s of lastSawTime, it switches to shooting;
			// otherwise it waits until it reaches the destination.
			if(los == -2){		MobAITrans(MobAIState.a1MoveBack);	}
			else if(los > 0 && los < range_limit * 2){		MobAITrans(MobAIState.a2InStay);		}
			else if(Time.time < lastSawTime + 10){			MobAITrans(MobAIState.a2InStay);		}
			else if(IsDestined())			MobAITrans(MobAIState.a1Stay);

		}
//---------------------------------------------

	}
//=====================================================================
//
// AI STATE CHANGE
//=====================================================================
	protected override void MobAITrans(MobAIState stState){
		
		// Each case applies one state's settings. The state is only recorded at the end, so cases
		// can still read the previous currentMobAIState.
		switch(stState){
//---------------------------------------------
// A0
		case MobAIState.a0Stay:
			
			// state value
			theTarget = null;
			
			// UIFollowTarget OFF
			myUIFollowTarget.gameObject.SetActive(false);
			
			//
			myNavMeshAgent.Stop();
			// Idle mobs with isTurningFace keep slowly scanning; others stand still facing where
			// they are.
			if(isTurningFace){
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				currentSetRotationState = SetRotationState.toAim;
			}
			else{
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.none;
			}
			rotateSpeed = 1.0f;
			break;
			
		case MobAIState.a0Move:
			
		   	// state value
			timeTo_timeOut = Time.time + 100.0f;
			
			// destination headed for
			if(myMobWaypointSet != null){
				// Heads to the current waypoint, then advances with wrap. With 3 waypoints, index
				// 2 targets waypoint 2 and becomes 0.
				moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
				++waypointNumber;
				if(waypointNumber == myMobWaypointSet.waypoints.Length)		waypointNumber = 0;
			}
			theDestination = moveBackPosition;
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 1.0f;
			myNavMeshAgent.SetDestination(theDestination);
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			
			// Set Rotation by target
			currentSetRotationState = SetRotationState.forward;
			
			// speed of facing target
			rotateSpeed = 1.0f;
			break;
//---------------------------------------------
// A1
		case MobAIState.a1Stay:
			
			// state value
			timeTo_timeOut = Time.time + 10.0f;
			// Ten seconds of calm in a1Stay leads MobAIUpdate to send the mob back.
			theTarget = null;
			
			// UIFollowTarget OFF
			myUIFollowTarget.gameObject.SetActive(false);
			
			//
			myNavMeshAgent.Stop();
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			
			// Set Rotation by target
			currentSetRotationState = SetRotationState.toAim;
			
			// speed of facing target
			rotateSpeed = 4;
			
			// Send Halt
			SendHalt();
			break;
			
		// Moves to theDestination set before entry; IsAlert sets it to the help position.
		case MobAIState.a1Move:
			
			// state value
			timeTo_timeOut = Time.time + 20.0f;
			
			myNavMeshAgent.speed = 2;// run speed
			myNavMeshAgent.SetDestination(theDestination);
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
			
			// Set Rotation by target
			currentSetRotationState = SetRotationState.forward;
	 		
			// speed of facing target
			rotateSpeed = 4;
			break;
			
		case MobAIState.a1MoveBack:
			
			// state value
			timeTo_timeOut = Time.time + 100.0f;
			
			// destination
			theDestination = moveBackPosition;
			myNavMeshAgent.speed = 1.6f;// walk speed
			myNavMeshAgent.SetDestination(theDestination);
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchBackward;
			
			// Set Rotation by target
			currentSetRotationState = SetRotationState.backward;
	 		
			// speed of facing target
			rotateSpeed = 4;
			break;
//---------------------------------------------
// A2
		case MobAIState.a1Alert:
			
			// state value
			switch(currentMobAIState){
//----
// A0
			case MobAIState.a0Stay:
				
				// state value
				timeTo_timeOut = Time.time + 1.0f;
				break;
			
			case MobAIState.a0Move:
				
				// state value
				timeTo_timeOut = Time.time + 1.0f;
				break;
//---
// A1	
			case MobAIState.a1Stay:
				
				// state value
				timeTo_timeOut = Time.time + 0.4f;
				break;
			case MobAIState.a1Move:
				
				// state value
				timeTo_timeOut = Time.time + 0.4f;
				break;
			case MobAIState.a1MoveBack:
				
				// state value
				timeTo_timeOut = Time.time + 0.4f;
				break;
			}
			
			//
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			myNavMeshAgent.Stop();
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			
			// Set Rotation by target
			currentSetRotationState = SetRotationState.toAim;
			
			// speed of facing target
			rotateSpeed = 4;
			
			//
			Warning();
			break;

		case MobAIState.a2InStay:
			
			// state value
			moveDirection = Vector3.zero;
			
			//
			myNavMeshAgent.Stop();
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

			// Set Rotation by target
			currentSetRotationState = SetRotationState.toAim;
			
			// speed of facing target
			rotateSpeed = 4;
			break;
		
		case MobAIState.a2InMove:
			
			// state value
			timeTo_timeOut = Time.time + 2;
			
			myNavMeshAgent.speed = 1.2f;

			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

			// Set Rotation by target
			currentSetRotationState = SetRotationState.toAim;
			
			// speed of facing target
			rotateSpeed = 4;
			break;
		
		case MobAIState.a2InToOut:
			
			// state value
			timeTo_timeOut = Time.time + 6;
			
			// moveback start
			myNavMeshAgent.speed = 1.2f;
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

			// Set Rotation by target
			currentSetRotationState = SetRotationState.toAim;
			
			// speed of facing target
			rotateSpeed = 4;
			break;		
		
		case MobAIState.a2OutStay:
			
			// state value
			moveDirection = Vector3.zero;
			
			//
			myNavMeshAgent.Stop();
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;

			// Set Rotation by target
			currentSetRotationState = SetRotationState.toAim;
			
			// speed of facing target
			rotateSpeed = 4;
			break;		
		
		// theTarget must be non-null here; Start sets it to the player before the hostile-start
		// transition.
		case MobAIState.a2OutToIn:
			
			// state value
			timeTo_timeOut = Time.time + 20;
			
			// destination
			theDestination = theTarget.position;
			myNavMeshAgent.speed = 2.4f;// run speed
			myNavMeshAgent.SetDestination(theDestination);
			
			// Aim Point State
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			
			// Set Rotation by target
			currentSetRotationState = SetRotationState.forward;
	 		
			// speed of facing target
			rotateSpeed = 4;
			break;
		}
		
		// update ---------------------------------------
		// update value state
		currentMobAIState = stState;
		
		// force thinking
		timeTo_thinkMobAI = 0;
	}	
//---------------------------------------------------------------------
// AI STATE CHANGE BEHAVIOR
//=====================================================================
	protected override bool IsAlert()
	{
		float movingRange = range_limit * 2;
		// A zero help position means none. Any other value counts as alert and becomes the
		// destination for a1Move.
		if(helpingPosition != Vector3.zero)
		{
			theDestination = helpingPosition;
			return true;
		}
		return false;
	}
//=====================================================================
//
// ANIMATION
//=====================================================================
	protected override void MecanimMoveBT(){
		
		MecanimMoveBT_XY();
		
		// footstep sound
		Vector3 vec = myNavMeshAgent.velocity;
		// Only horizontal speed counts toward footsteps.
		vec.y = 0;
		if(Time.time > footstepDelay){
			// play footstep sounds
			if(audio.clip != audioClips[2] && audio.isPlaying == true)	return;				// check conflicting
			// At least 1 unit/s; a0Move walks at exactly 1.0, which still qualifies.
			if(vec.magnitude >= 1.0f){													// check mob moving
				audio.PlayOneShot(audioClips[2], 1);
				footstepDelay = Time.time + 0.3f;
			}
		}
	}
//---------------------------------------------------------------------
//
// HIT
//=====================================================================
	public override void StartHit(float damege, AttackType attackType, Vector3 fromPosition){
		
		//
		StopCrouchShoot();
		// Any hit cancels sniping and resets the charge before base damage handling runs.
		m_fSniperLateTime =0;
		m_fSniperTimer=0;
		
		//
		base.StartHit(damege, attackType, fromPosition);
	}

	/// <summary>
	/// Death sequence: it stops the effect and blind fire, kills the mob, throws the ragdoll, drops
	/// items, flickers for five 0.6 s steps, then starts Decay.
	/// </summary>
	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip){
		
		// effect sniper reset
		{
			if(SnipeEffOn){
				m_pEfSnipe.GetComponent<Effect_snipe_Mob>().toStop();
				m_pEfSnipe = null;
			}	
			SnipeEffOn = false;
		}

		if(myGun != null){
			myGun.timeTo_stopBlindShooting = 0;
		}
		
		// Returns before touching the agent if it is already gone.
		if(myNavMeshAgent == null)	yield break; // prevent from the instant destroy while occuring this function
		
		// mob state
		myNavMeshAgent.Stop();
		ResetSendHelp();
		
		// Invisible() in parent's func, zero hp and warning
		Die();
		
		// mecanim
		if(pushableRagdollBones.Length > 0){
			if(ragdollCode == 0){
				// Random.Range with ints excludes the upper bound, so only 1–3 can come from here;
				// 0 is replaced, and cases 4 and 5 need a caller to pass them.
				ragdollCode = Random.Range(0, 4);
			}
			switch(ragdollCode){
				case 0:	// swing1
					pushableRagdollBones[0].AddForce(pushDirection * -20 + Vector3.up * 20, ForceMode.Impulse);
					pushableRagdollBones[1].AddForce(pushDirection * 50 + Vector3.up * 0, ForceMode.Impulse);
					pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
					break;
				case 1:	// swing2
					pushableRagdollBones[0].AddForce(pushDirection * 0 + Vector3.up * 10, ForceMode.Impulse);
					pushableRagdollBones[1].AddForce(pushDirection * 5 + Vector3.up * 0, ForceMode.Impulse);
					pushableRagdollBones[2].AddForce(pushDirection * 10 + Vector3.up * -5, ForceMode.Impulse);
					break;
				case 2:	// backward
					pushableRagdollBones[0].AddForce(pushDirection * 50 + Vector3.up * 0, ForceMode.Impulse);
					pushableRagdollBones[1].AddForce(pushDirection * -5 + Vector3.up * 0, ForceMode.Impulse);
					pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * -5, ForceMode.Impulse);
					break;
				case 3:	// leftturn
					pushableRagdollBones[0].AddForce(pushDirection * 20 + Vector3.up * 50, ForceMode.Impulse);
					pushableRagdollBones[1].AddForce(pushDirection * 20 + Vector3.up * 0, ForceMode.Impulse);
					pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
					break;
				case 4:	// rightturn
					pushableRagdollBones[0].AddForce(pushDirection * 40 + Vector3.up * 70, ForceMode.Impulse);
					pushableRagdollBones[1].AddForce(pushDirection * 40 + Vector3.up * 0, ForceMode.Impulse);
					pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
					break;
				case 5:	// back turn
					Vector3 left = Vector3.Cross(pushDirection, Vector3.up).normalized;
					pushableRagdollBones[0].AddForce(pushDirection * 35 + -left * 20 + Vector3.up * 20, ForceMode.Impulse);
					pushableRagdollBones[1].AddForce(pushDirection * 35 + -left * 20 + Vector3.up * 20, ForceMode.Impulse);
					pushableRagdollBones[2].AddForce(pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
					break;
			}
		}
		else{
			// Without ragdoll bones, an animation code plays the death.
			myAnimator.SetInteger("codeNumber", 104);
		}
		
		// sound 
		if(audioClip != null)		audio.PlayOneShot(audioClip);
		
		// effect	
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());
		
		// self item drop
		switch (myItemCode) {
		case theOne.GOCode.itemCaseC :
			// One in five chance.
			if(Random.Range(0, 5) == 0){										// 1/5 probability
				SpawnItemCase(transform.position, transform.rotation);
			}
			break;
		case theOne.GOCode.randomKeyA :
			// Hides the key marker before spawning the drop.
			transform.FindChild("effect_keySign(Clone)").gameObject.SetActive(false);
			SpawnItemCase(transform.position, transform.rotation);
			break;
		}
		
		// blinking body
		for (int i = 0; i < 5; i++) {

			// Five 0.6 s passes, about 3 s, before Decay starts.
			if(isDistorted){
				timeTo_Distortion = Time.time + 40;
				StartDistortion(false, 0.6f);
			}
			yield return new WaitForSeconds(0.6f);
		}
		
		// disappear anyway
		StartCoroutine("Decay");

		// wait the decay anyway in case target is out of range
		yield return new WaitForSeconds(0.6f);
	}
//=====================================================================
//
// LABEL
//=====================================================================
	protected override IEnumerator RepeatSetUILabel(string pString = null){
		
		// Without a gun there is no accuracy to show, so the label loop never starts.
		if(myGun == null)	yield break;
		string weaponString ;
		// The caller's prefix replaces the default; the loop appends the accuracy and "%]" after
		// it.
		if(pString == null)		weaponString = "[777777]Ast.Rifle[-]\n[acr:";
		else weaponString = pString;
		while(true){
			if(myUIFollowTarget.gameObject.activeSelf){
				// Accuracy 0.4567 gives 456.7, floored to 456, then 45.6, shown as "45.6%".
				float currentShootAccuracy = (float) myGun.realShootAccuracy * 1000;	
				currentShootAccuracy = Mathf.Floor(currentShootAccuracy);
				currentShootAccuracy /= 10;
				myUILabel.text = weaponString + currentShootAccuracy.ToString() + "%]";
				myUILabel.color = myGun.myLineRenderer_startColor;
				
			}
			// Refreshes ten times a second, and only while the follow label is active.
			yield return new WaitForSeconds(0.1f);
		}
	}
//=====================================================================
}
