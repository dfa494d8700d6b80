/*
 * Drives a melee mob that can dash, built on the Mob base class. Update runs melee checks every
 * 0.2 s and AI thinking at a distance-based interval, and both run only while no solid action such
 * as melee, dash or death is in progress. MobAIUpdate reads the current MobAIState and picks the
 * next one. MobAITrans applies that state's navigation, aiming, rotation, animator code and
 * fire-collision setup, then records the state and zeroes the think timer. Dash and Melee are
 * coroutines started by name that set currentSolidAction to melee, and they and DashFail end by
 * re-entering the current state and clearing the solid action.
 */
using UnityEngine;
using System.Collections;

public class Mob_Firebat : Mob {

	public ParticleSystem m_pFireParticle;
	public JHFireColision m_pColision;
	public GameObject m_pWarning;
	public GameObject m_pWarningRing;
	public GameObject m_pBoomEffect;

	public AudioClip tempAudio;

	/// <summary>
	/// Dash readiness counter: MobAIUpdate adds one frame's Time.deltaTime per think, a2OutToIn
	/// dashes only once it exceeds 3.0, and Dash and DashFail reset it to zero.
	/// </summary>
	internal float m_fCheckDashTime;
	/// <summary>
	/// Time.time before which a dash may not land another hit; a player hit or a barrel push sets
	/// it 0.5 s ahead.
	/// </summary>
	internal float m_fHitDash;

	bool m_bDash = false;

	/// <summary>
	/// Explosion component of the effect most recently spawned by SetMyExplosion.
	/// </summary>
	Explosion myExplosion;

	/// <summary>
	/// After base setup, disables the agent's own rotation and starts in a1MoveBack. The fire
	/// collision is registered and the particle stopped only when both references are set;
	/// otherwise it logs and returns.
	/// </summary>
	protected override void Start() {
		base.Start();

		myMobType = MobType.firebat;

		myNavMeshAgent.updateRotation = false;

		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);
		MobAITrans(MobAIState.a1MoveBack);

		if(m_pFireParticle == null || m_pColision == null)
		{
			Debug.Log("No Object");
			return;
		}

		m_pColision.Enter(this);
		m_pFireParticle.Stop();
	}

	protected override void SetParameter(int level) {


		// These fields are set before base.SetParameter(level) runs.
		hitPointMax = 1000.0f;
		damageMin = 10.0f;
		damageRandom = 5.0f;

		// Evasion grows by 0.01 per level from -0.30, so level 10 gives -0.20.
		evasionRate = -0.30f + 0.01f * (float)level;

		// Ranges step down from sight limit 7 to normal 6, attack 3.5 and close 3.0; a target
		// nearer than range_close switches the mob to a2InMove.
		range_limit				= 7.0f;
		range_normal			= 6.0f;
		range_attack			= 3.5f;
		range_close				= 3.0f;

		// This value of 0 is what every SendHelpTimer call below receives.
		helpRange = 0.0f;
		fCheckMeleeRange = 4.0f;

		// Experience is 50 plus 10 per level, so level 5 gives 100.
		experiencePoint = 50 + level * 10;
		
		bInvalidPhysicxAttack = true;

		bUseSendHelp = false;
		bDemon = false;
		
		base.SetParameter(level);





		// The fire particle's object must carry JHFireBat_FireCollision, which takes the damage
		// values as they stand after base.SetParameter.
		m_pFireParticle.gameObject.GetComponent<JHFireBat_FireCollision>().SetDM(damageMin, damageRandom);

	}

	// Update is called once per frame
	void Update() {    
		base.UpdateFront();

		// The close-range test runs first: a target under range_close cancels melee and moves to
		// a2InMove, so the a2InStay melee below cannot start in the same tick.
		if(Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none) {
			
			// 오너먼트처럼 플레이어 보기만 해도 공격
			if(theTarget != null) {
				float	fDistanceToPlayer = Vector3.Distance(transform.position, theTarget.position);
				if(fDistanceToPlayer < range_close) {
					moveDirection = SetMoveDirection(0);
					StopMelee();
					MobAITrans(MobAIState.a2InMove);
				}
			}

			//일반 기본 melee
			if(currentMobAIState == MobAIState.a2InStay) {
				Collider hittingCollider = CheckMelee();
				// Melee starts only on a collider carrying shooterRoot while the player lives;
				// starting it by name lets it be stopped by name.
				if(hittingCollider != null && hittingCollider.GetComponent<shooterRoot>() != null && one.oneShooterRoot.isDead == false) {
					StartCoroutine("Melee", hittingCollider);
				}
			}

			timeTo_CheckMelee = Time.time + 0.2f;
		}

		// Thinking waits a distance-dependent delay; because MobAITrans zeroes timeTo_thinkMobAI,
		// every transition is followed by a think on the next frame without a solid action.
		if(currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI) {
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

			StartOnOffSightRange();

			MobAIUpdate();
		}

		base.UpdateBack();
	}



	/// <summary>
	/// Recovery after Dash hits a wall: plays animator code 110 and halts the agent and fire
	/// collision. After 0.5 s it re-enters the current state, resets the dash counter and frees the
	/// solid action that Dash set.
	/// </summary>
	public IEnumerator DashFail()
	{
		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 110);
		}
		myNavMeshAgent.Stop();
		m_pColision.End();

		
		yield return new WaitForSeconds(0.5f);
		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		m_fCheckDashTime = 0.0f;
		currentSolidAction = SolidAction.none;

		yield return false;
	}

	/// <summary>
	/// A charge made of about 1 s of turning, 1.2 to 3.5 s at 4.5 units/s, then three 0.2 s
	/// slow-down steps at 2, 1.5 and 1.0. Holding currentSolidAction at melee keeps Update from
	/// running melee checks and thinks until it ends.
	/// </summary>
	public IEnumerator Dash() {
		m_pColision.End();
		myAnimator.SetInteger("codeNumber", 201);

		currentSolidAction = SolidAction.melee;
		currentSetRotationState = SetRotationState.none;


		float fTime = Random.Range(1.2f,3.5f);

		theTarget = one.oneShooterRoot.transform;
		Vector3 direction = theTarget.position - transform.position;



		// The path is the mob's current facing flattened to the ground; the vector toward the
		// target computed above is replaced here.
		direction = transform.forward;
		direction.y = 0.0f;
		direction.Normalize();





		currentSetRotationState = SetRotationState.none;
		Quaternion toRotation	= Quaternion.LookRotation(direction);

		// About one second of easing myRotateTransform toward the dash direction at a factor of
		// deltaTime*5 per frame.
		for(float f = 0.0f; f < 1.0f; f += Time.deltaTime) {
			myRotateTransform.rotation = Quaternion.Lerp(myRotateTransform.rotation, toRotation, Time.deltaTime*5.0f);
			yield return null;
		}
		for(float f = 0.0f; f < fTime; f += Time.deltaTime)
		{
			myAnimator.SetFloat("speed", 4f);
			myNavMeshAgent.velocity = direction * 4.5f;


			// Each frame a sphere of radius 0.8 placed 0.5 ahead looks for pillar or wall prefabs
			// by object name; a match hands over to DashFail and ends this coroutine, so DashFail
			// frees the solid action.
			Collider[] thisColliders = Physics.OverlapSphere(transform.position + transform.forward * 0.5f, 0.8f);
			for(int i = 0; i < thisColliders.Length; i++)
			{
				if(thisColliders[i].transform.name == "PillarLower_prefab" ||
				   thisColliders[i].transform.name == "WallLower_prefab")
				{
					StartCoroutine("DashFail");
					f = 100.0f;
					myNavMeshAgent.speed = 0.0f;
					myNavMeshAgent.velocity = Vector3.one;

					yield break;
				}
			}


			// Hits are throttled by m_fHitDash. With damageMin 10 and damageRandom 5, the player
			// takes 10 plus a value from -5 to 6, so 5 to 16.
			if(Time.time > m_fHitDash)
			{
				Collider hittingCollider = CheckMelee();
				if(hittingCollider != null && hittingCollider.attachedRigidbody != null) {
					distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
					if(distanceToPlayer < 1.5f){
						one.oneShooterRoot.StartHit(transform.position, (int)EDamageType._ennemySpooker, 0f, damageMin + Random.Range(damageRandom*-1.0f, damageRandom+1.0f));
						m_fHitDash = Time.time + 0.5f;
					}

					float distanceToCollider = Vector3.Distance(hittingCollider.transform.position, transform.position);
					if(distanceToCollider < 1.5f){

						MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
						if(thisBarrel != null) {
							// After the second forward term is added, the barrel gets forward*4
							// plus up*1.5; only player and barrel hits restart the cooldown.
							Vector3 pushingVector = transform.forward * 2.0f + Vector3.up * 1.5f;
							
							pushingVector += transform.forward*2.0f;
							
							thisBarrel.MeleeHitMe(pushingVector);
							m_fHitDash = Time.time + 0.5f;
						}
						MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
						if(thisFence != null) {
							Vector3 pushingVector = transform.forward * 1.0f + Vector3.up * 1.0f;
							
							thisFence.MeleeHitMe(pushingVector);
						}
						Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
						if(artifact != null) {
							artifact.MeleeHitMe();
						}
					}

				}

			}
			yield return null;
		}


		// The slow-down steps repeat the wall check, so hitting a wall while braking also ends in
		// DashFail.
		for(float f = 0.0f; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 2f;
			Collider[] thisColliders = Physics.OverlapSphere(transform.position + transform.forward * 0.5f, 0.8f);
			for(int i = 0; i < thisColliders.Length; i++)
			{

				if(thisColliders[i].transform.name == "PillarLower_prefab" ||
				   thisColliders[i].transform.name == "WallLower_prefab")
				{
					StartCoroutine("DashFail");
					f = 100.0f;
					myNavMeshAgent.speed = 0.0f;
					myNavMeshAgent.velocity = Vector3.one;
					
					yield break;
				}
			}

			yield return null;
		}		
		for(float f = 0.0f; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 1.5f;
			Collider[] thisColliders = Physics.OverlapSphere(transform.position + transform.forward * 0.5f, 0.8f);
			for(int i = 0; i < thisColliders.Length; i++)
			{
				if(thisColliders[i].transform.name == "PillarLower_prefab" ||
				   thisColliders[i].transform.name == "WallLower_prefab")
				{
					StartCoroutine("DashFail");
					f = 100.0f;
					myNavMeshAgent.speed = 0.0f;
					myNavMeshAgent.velocity = Vector3.one;
					
					yield break;
				}
			}
			
			yield return null;
		}
		for(float f = 0.0f; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 1.0f;
			Collider[] thisColliders = Physics.OverlapSphere(transform.position + transform.forward * 0.5f, 0.8f);
			for(int i = 0; i < thisColliders.Length; i++)
			{
				if(thisColliders[i].transform.name == "PillarLower_prefab" ||
				   thisColliders[i].transform.name == "WallLower_prefab")
				{
					StartCoroutine("DashFail");
					f = 100.0f;
					myNavMeshAgent.speed = 0.0f;
					myNavMeshAgent.velocity = Vector3.one;
					
					yield break;
				}
			}
			
			yield return null;
		}

		// After the last step the agent's speed is zeroed and the current state's setup is applied
		// again before the solid action is freed.
		myNavMeshAgent.speed = 0.0f;
		myNavMeshAgent.velocity = Vector3.one;


		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
		m_fCheckDashTime = 0.0f;
		MobAITrans(currentMobAIState);
		myAnimator.SetFloat("speed", 1.0f);
		currentSolidAction = SolidAction.none;
		yield return false;
	}

	/// <summary>
	/// Transition table: each case tests its conditions in order and calls MobAITrans at most once
	/// per think. The a0 states idle and patrol, the a1 states alert, search and return home, and
	/// the a2 states fight.
	/// </summary>
	protected override void MobAIUpdate() {
		base.MobAIUpdate();

		// This adds one frame's deltaTime per think, not the time since the previous think.
		m_fCheckDashTime += Time.deltaTime;
		switch(currentMobAIState) {

		case MobAIState.a0Stay:
			// Any JHMobMng in the scene sends the mob straight to alert with a help call.
			if(FindObjectOfType<JHMobMng>() != null)
			{
				MobAITrans(MobAIState.a1Alert);
				StartCoroutine("SendHelpTimer", helpRange);
			}

			else if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			}
			else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming) {
				MobAITrans(MobAIState.a0Move);
			}

			break;

		case MobAIState.a0Move:
			if(IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined()) {
				MobAITrans(MobAIState.a0Stay);
			}
			else if(Random.Range(0, 4) == 0) {
				timeTo_stopRestLoaming = Time.time + 0.3f;

				waypointNumber--;
				if(waypointNumber == -1 && myMobWaypointSet != null) {
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				}
				MobAITrans(MobAIState.a0Stay);
			}

			break;

		case MobAIState.a1Stay:
			if(IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			}
			else if(Time.time > timeTo_timeOut) {
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;

		case MobAIState.a1Move:
			if(IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined()) {
				MobAITrans(MobAIState.a1Stay);
			}
			else if(one.oneShooterRoot.isDead) {
				MobAITrans(MobAIState.a1MoveBack);
			}
			
			break;

		case MobAIState.a1MoveBack:
			if(IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined()) {
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;

		case MobAIState.a1Alert:
			if(theTarget != null) {
				CheckSight(theTarget, range_limit);
			}
			else {
				IsAlert();
			}

			// After the alert timeout the player becomes the target if within range_close or if a
			// JHMobMng exists; with a target the mob chases via a2OutToIn, otherwise it searches
			// via a1Move.
			if(Time.time > timeTo_timeOut) {
				if(distanceToPlayer < range_close) {
					theTarget = one.oneShooterRoot.myTransform;				
				}
				if(FindObjectOfType<JHMobMng>() != null) 
				{
					theTarget = one.oneShooterRoot.myTransform;
				}

				if(theTarget != null) {
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
				else {
					MobAITrans(MobAIState.a1Move);
				}
			}
			
			break;

		case MobAIState.a2InMove:
			if(Time.time > timeTo_timeOut) {
				MobAITrans(MobAIState.a2InStay);
			}
			break;

		case MobAIState.a2InStay:
			// theTarget must be set here, since its position is read before any null test.
			float fDistanceToPlayer = Vector3.Distance(transform.position, theTarget.position);
			if(fDistanceToPlayer < range_close) {
				moveDirection = SetMoveDirection(0);
				MobAITrans(MobAIState.a2InMove);
			}
			else {
				float hitDistance = CheckSight(theTarget, range_limit);
				
				// A CheckSight result of exactly -2 sends the mob home, a distance inside (0,
				// range_attack) keeps it in place, and anything else resumes the chase.
				if(hitDistance == -2.0f) {
					MobAITrans(MobAIState.a1MoveBack);
				}
				else if(hitDistance > 0.0f && hitDistance < range_attack) {
				}
				else {
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
			}
			break;

		case MobAIState.a2OutToIn:
			float fHitDistance = CheckSight(theTarget, range_limit);
			if(fHitDistance == -2.0f) {
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if(fHitDistance > 0.0f && fHitDistance < range_attack) {
				MobAITrans(MobAIState.a2InStay);
			}
				else if(Time.time < lastSawTime + 10.0f){
				
				// A dash needs a sight distance above 2.0 and a counter above 3.0. Integer
				// Random.Range(0, 100) gives 0 to 99, so a < 100 always holds and the dash starts;
				// returning skips re-entering a2OutToIn.
				if(fHitDistance > 2.0f && m_fCheckDashTime > 3.0f)
				{
					float a = Random.Range(0, 100);
					if(a < 100)
					{
						StartCoroutine("Dash");
						return;
					}
					else
					{
						m_fCheckDashTime = 0.0f;
					}
				}
				// Re-entering a2OutToIn moves the destination to the target's current position and
				// restarts the 20 s timeout.
				MobAITrans(MobAIState.a2OutToIn);
			}
				else if(IsDestined()) {
				MobAITrans(MobAIState.a1Stay);
			}
				
				break;

	   	default:break;
		}
	}

	/// <summary>
	/// Applies the setup for stState, then records it. Passing the current state, as Dash, DashFail
	/// and Melee do, reapplies its setup. While dying, every request is ignored.
	/// </summary>
	protected override void MobAITrans(MobAIState stState) {
		if(currentSolidAction == SolidAction.dead) {
			// 죽는 중이라면
			return;
		}

		switch(stState) {

		case MobAIState.a0Stay:
			theTarget = null;

			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

			currentSetRotationState	= SetRotationState.none;
			rotateSpeed				= 1.0f;

			myNavMeshAgent.Stop();
			m_pColision.End();
			myAnimator.SetInteger("codeNumber", 201);

			break;

		case MobAIState.a0Move:
			// With a JHMobMng present the patrol setup is skipped, but the state is still recorded
			// as a0Move below.
			if(FindObjectOfType<JHMobMng>() != null) break;  

			timeTo_timeOut		= Time.time + 100.0f;
			// Heads for the waypoint at waypointNumber, then advances the index and wraps it to 0,
			// so the next patrol leg targets the following waypoint.
			moveBackPosition	= myMobWaypointSet.WaypointPosition(waypointNumber);

			waypointNumber++;
			if(waypointNumber == myMobWaypointSet.waypoints.Length) {
				waypointNumber = 0;
			}

			theDestination = moveBackPosition;

			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination(theDestination);

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

			currentSetRotationState = SetRotationState.forward;
			rotateSpeed				= 1.0f;
			m_pColision.End();
			break;

		case MobAIState.a1Stay:
			timeTo_timeOut = Time.time + 4.0f;
			theTarget = null;

			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

			currentSetRotationState	= SetRotationState.none;
			rotateSpeed				= 4.0f;

			myAnimator.SetInteger("codeNumber", 201);	
			m_pColision.End();
			break;

		case MobAIState.a1Move:
			timeTo_timeOut = Time.time + 20.0f;

			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination(theDestination);

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

			currentSetRotationState = SetRotationState.forward;
			rotateSpeed				= 4.0f;

			myNavMeshAgent.Stop();			
			m_pColision.End();
			break;

		case MobAIState.a1MoveBack:
			timeTo_timeOut = Time.time + 100.0f;

			theDestination = moveBackPosition;
			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination(theDestination);

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

			currentSetRotationState = SetRotationState.forward;
			rotateSpeed				= 4.0f;
			m_pColision.End();
			break;

		case MobAIState.a1Alert:
			// currentMobAIState still holds the previous state, since it changes only after this
			// switch. Coming from idle states the alert lasts 1.0 s and from a1 states 0.4 s; any
			// other source logs and keeps the old timeout.
			switch(currentMobAIState) {
			case MobAIState.a0Stay:				timeTo_timeOut = Time.time + 1.0f;		break;
			case MobAIState.a0Move:				timeTo_timeOut = Time.time + 1.0f;		break;
			case MobAIState.a1Stay:				timeTo_timeOut = Time.time + 0.4f;		break;
			case MobAIState.a1Move:				timeTo_timeOut = Time.time + 0.4f;		break;
			case MobAIState.a1MoveBack:			timeTo_timeOut = Time.time + 0.4f;		break;
			default:	Debug.Log("warning");	break;
			}

			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;

			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed				= 4.0f;

			Warning();

			break;

		case MobAIState.a2InStay:
			moveDirection = Vector3.zero;

			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;

			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed				= 4.0f;

			myNavMeshAgent.speed = 2.5f;
			myAnimator.SetInteger("codeNumber", 201);
			// The combat states arm the fire collision against the player with the mob's damage
			// values; the idle and a1 states end it.
			m_pColision.Attack(one.oneShooterRoot, damageMin, damageRandom);

			break;

		case MobAIState.a2OutToIn:
			timeTo_timeOut = Time.time + 20.0f;

			// This reads theTarget, so entering a2OutToIn requires a target.
			theDestination = theTarget.position;
			myNavMeshAgent.speed = 1.2f;
			myNavMeshAgent.SetDestination(theDestination);

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

			currentSetRotationState = SetRotationState.forward;
			rotateSpeed				= 4.0f;
			m_pColision.Attack(one.oneShooterRoot, damageMin, damageRandom);
			myAnimator.SetInteger("codeNumber", 1201);
			break;

		case MobAIState.a2InMove:
			timeTo_timeOut = Time.time + 2.0f;

			myNavMeshAgent.speed = 1.2f;
			m_pColision.Attack(one.oneShooterRoot, damageMin, damageRandom);
			myAnimator.SetInteger("codeNumber", 1201);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;

			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed				= 2.0f;
			break;

		default:
		   Debug.Log("error");
			break;
		}

		currentMobAIState	= stState;
		timeTo_thinkMobAI	= 0.0f;
	}

	protected override void MecanimMoveBT() {
		MecanimMoveBT_Speed();
	}

	/// <summary>
	/// Death sequence: the base HitDie runs alongside, the dash coroutines are stopped by the names
	/// they were started with, and an explosion spawns at once. After 0.6 s it plays tempAudio,
	/// shakes the screen, scales the model to zero and shows a hit effect at the shot point.
	/// </summary>
	protected override	IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip) {
		if(myGun != null) {
			myGun.timeTo_stopBlindShooting = 0;
		}

		if(myNavMeshAgent == null) {
			yield break;
		}

		StartCoroutine(base.HitDie(ragdollCode, pushDirection, audioClip));
		m_pColision.End();


		StopCoroutine("Dash");
		StopCoroutine("DashFail");

		SetMyExplosion(0);
			
		yield return new WaitForSeconds(0.6f);
		audio.PlayOneShot(tempAudio);

		StartCoroutine(theOne.oneThis.oneShooterRoot.ShakeScreen(0.4f,0.4f));
		
		myCharaModelTransform.transform.localScale = Vector3.zero;
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit(myShootableObject.MyShotPoint());

	}

	/// <summary>
	/// Spawns effects[1] at the mob with the prefab's rotation and makes it follow this transform
	/// with zero offset. It is configured with one of two presets by codeNumber, then activated and
	/// started. Codes other than 0 and 1 skip Set.
	/// </summary>
	void SetMyExplosion(int codeNumber)
	{
		GameObject newExplosion = (GameObject)Instantiate(
			theOne.oneThis.effects[1],
			transform.position,
			theOne.oneThis.effects[1].transform.rotation);

		newExplosion.GetComponent<SimpleFollow>().theTarget = transform;
		newExplosion.GetComponent<SimpleFollow>().offset = Vector3.up * 0.0f;		

		myExplosion = newExplosion.GetComponent<Explosion>();

		switch(codeNumber)
		{
		case 0:
			myExplosion.Set(0.4f,
			                4.0f,
			                100.0f,
			                200.0f,
			                2.5f,
			                2.0f,
			                6.0f,
			                0.6f,
			                true,
			                4.0f);
			break;
		case 1:
			myExplosion.Set(2.0f,
			                10.0f,
			                100.0f,
			                200.0f,
			                3.0f,
			                2.0f,
			                6.0f,
			                0.6f,
			                true,
			                4.0f);
			break;
		}
		
		newExplosion.SetActive(true);	

		myExplosion.StartWarnAndDoIt();
	}
	protected override void StopMelee() {
		base.StopMelee();
	}
	
	/// <summary>
	/// One swing: returns at once if another solid action runs, otherwise stops the agent and waits
	/// 1.5 s before resolving the hit. A final delay follows, then the mob re-enters the current
	/// state and the solid action is freed.
	/// </summary>
	protected override IEnumerator Melee(Collider hittingCollider) {
		if(currentSolidAction != SolidAction.none) {
			yield break;
		}
		currentSolidAction = SolidAction.melee;		

		myNavMeshAgent.Stop();
		
		// Integer Random.Range(0, 2) picks swing 0 or 1; crawling uses 3, which plays no legacy
		// clip and gives barrels an extra forward push.
		int ranInt = Random.Range(0, 2);
		if(isCrawlZombie) {
			ranInt = 3;
		}
		else if(myAnimation != null) {
			myAnimation.Stop();
		}
		
		
		if(myAnimation != null) {
			if(ranInt == 0) {
				myAnimation.Play(melee1AnimationName);
			}
			else if(ranInt == 1) {
				myAnimation.Play(melee2AnimationName);
			}
			
		}
		else if(myAnimator != null) {
			// Toggling between 120 and 1200 changes the animator value on every swing, even when
			// the last swing left it at 120.
			if(myAnimator.GetInteger("codeNumber") == 120) {
				myAnimator.SetInteger("codeNumber", 1200);
			} else {
			myAnimator.SetInteger("codeNumber", 120);
			}
		}

		if(audioClips[2] != null) {
			audio.PlayOneShot(audioClips[2]);
		}

		float delay = 0.3f;
		yield return new WaitForSeconds(delay);	// wait
		
		delay = 1.2f;
		yield return new WaitForSeconds(delay);

		delay = 0.3f;
		// The final delay is 0.3 s, 0.8 s for vampire, golam or scythe types, and 0.6 s after
		// hitting a barrel, fence or artifact, so a firebat swinging at the player takes 1.8 s in
		// all.
		if(myMobType == MobType.vampire || myMobType == MobType.golam || myMobType == MobType.scythe) {
			delay = 0.8f;
		}
		
		//	melee hit	//////////////////////////////////////////////////////
		if(hittingCollider != null) {
			// On the player this only refreshes distanceToPlayer; golam types also send
			// ActiveEffect.
			if(hittingCollider.GetComponent<shooterRoot>() != null) {
				if(myMobType == MobType.golam) {
					SendMessage("ActiveEffect");
				}
				
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			}
			else if(hittingCollider.attachedRigidbody != null) {
				MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if(thisBarrel != null) {
					Vector3 pushingVector = transform.forward * 1.0f + Vector3.up * 1.0f;

					// The sideways push follows the swing: +right*2 for swing 1, -right*2 for
					// swing 0, and an extra forward push for 3.
					if(ranInt == 1) {
						pushingVector += transform.right*2.0f;
					}
					else if(ranInt == 0) {
						pushingVector -= transform.right*2.0f;
					}
					else {
						pushingVector += transform.forward*1.0f;
					}

					thisBarrel.MeleeHitMe(pushingVector);

					delay = 0.6f;
				}

				MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if(thisFence != null) {
					Vector3 pushingVector = transform.forward * 1.0f + Vector3.up * 1.0f;

					thisFence.MeleeHitMe(pushingVector);

					delay = 0.6f;
				}

				Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
			if(artifact != null) {
				artifact.MeleeHitMe();

				delay = 0.6f;
			}
			}
		}
		//	melee hit	//////////////////////////////////////////////////////
		
		
		yield return new WaitForSeconds(delay);

		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}
}
