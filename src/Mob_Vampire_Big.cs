/*
 * Drives a large vampire boss: its stats, its boss HP bar, a first-frame drop from the sky, melee
 * strikes, a timed blink to the player, a random-hop move once it is hurt, and a staged death and
 * fade. Update is the hub. It advances the skill timers, starts the skill coroutines by name,
 * checks for melee every 0.2 s, and asks MobAIUpdate for a state change at an interval based on
 * distance. MobAIUpdate picks the next MobAIState, and MobAITrans sets up the NavMeshAgent, aim
 * and rotation for that state. currentSolidAction works as a lock shared by the coroutines: each
 * action claims it and frees it when done, and Update ignores timers and AI while it is held.
 * StartHit updates the HP UI, shortens the skill intervals as HP falls, and at zero stops the
 * skills and runs HitDie, then Die and Decay.
 */
using UnityEngine;
using System.Collections;

//--맵에 배치한 몹 오브젝트에 붙는 MonoBehaviour 측 스크립트다.
public class Mob_Vampire_Big : Mob{

	/// <summary>
	/// One-shot flag: false after SetParameter, so the first Update runs the sky-drop and facing
	/// setup once, then sets it true.
	/// </summary>
	bool m_bFix;
	/// <summary>
	/// Seconds counted toward the next Clocking; it only grows while no skill, distortion or solid
	/// action is running, and resets when Clocking starts.
	/// </summary>
	float m_fSkillCurrTime;
	/// <summary>
	/// Clocking interval. It starts at 8 s, and StartHit rescales it to HP fraction × 8, with a
	/// floor of 4.
	/// </summary>
	float m_fSkillAgoTime = 8.0f;
	/// <summary>
	/// True while Clocking runs; it pauses timers, melee checks and AI thinking in Update.
	/// </summary>
	bool m_bSkill;

	/// <summary>
	/// Dash timer; it advances while no skill, distortion or dash is active, and the a2OutToIn
	/// state resets it once it passes m_fDashAgoTime.
	/// </summary>
	float m_fDashCurrTime;
	float m_fDashAgoTime = 12.0f;
	/// <summary>
	/// True during DashMelee; Update then returns before UpdateBack.
	/// </summary>
	bool m_bDash;


	/// <summary>
	/// Seconds since the last BBangsoni. The move fires only after more than 10 s and only at or
	/// below 60% HP.
	/// </summary>
	float m_fBBangTime;

	/// <summary>
	/// Component switched on only for the length of a BBangsoni hop sequence.
	/// </summary>
	public JHAlienFlame m_pFrame;
	

	/// <summary>
	/// Sets up the boss after base init. It shows the stage comment from the BossName string store,
	/// fades the play panel, builds the boss UI set and keeps its HP fill and label for StartHit,
	/// fades in the BGM, and starts in a1MoveBack.
	/// </summary>
	protected override void Start() {
		base.Start();
		myMobType = MobType.vampire;
		myNavMeshAgent.updateRotation = false;
		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);


		string[] strings = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(theOne.oneThis.oneShooterRoot.StageStartComment(strings[14], strings[15], true, 0.4f, 1.0f, 1.0f));
		
		theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(1f, 2f, false);
		GameObject obj = theOne.oneThis.oneShooterRoot.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[15]);
		myHPUIFill = obj.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		myHPUILabel = obj.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();

		theOne.oneThis.oneShooterRoot.StartBGMFadeIn(1, 1f, 1f);
		
		MobAITrans(MobAIState.a1MoveBack);

	
	}
	/// <summary>
	/// Stats scale linearly with level. For example, level 10 gives 6000 + 2500 = 8500 HP, 100 + 50
	/// = 150 base damage, evasion -0.5 + 0.1 = -0.4, and 200 + 800 = 1000 XP. Skill state is reset
	/// here before the base call.
	/// </summary>
	protected override void SetParameter (int level) {
		//obscured
		hitPointMax = 6000 + level * 250;
		damageMin = 100 + level * 5;
		damageRandom = 10;
		evasionRate = -0.5f + level * 0.01f;
		range_limit = 7;
		range_normal = 6;
		range_attack = 2;
		range_close = 0.4f;
		helpRange = 4;
		experiencePoint = 200 + level * 80;

		m_bFix = false;
		m_bBigMob = true;

		m_bSkill = false;
		m_fSkillCurrTime = 0.0f;
		base.SetParameter (level);
	}
	/// <summary>
	/// Scans forward within range_attack. Any collider carrying shooterRoot wins, even if a
	/// rigidbody collider came earlier in the array. Otherwise the first collider with an attached
	/// rigidbody is used, and null means nothing to hit.
	/// </summary>
	protected override Collider CheckMelee () {
		Collider[] hitColliders = CheckForward (range_attack, 0.6f, one.layerMasks[0]);
		
		for (int i = 0; i < hitColliders.Length; i++) {
			if(hitColliders[i].GetComponent<shooterRoot>()!= null){
				return hitColliders[i];
			}
		}
		for (int i = 0; i < hitColliders.Length; i++) {
			if(hitColliders[i].attachedRigidbody != null){
				return hitColliders[i];
			}
		}
		return null;
	}
		
	/// <summary>
	/// Runs in two phases. For 0.5 s the model is held at height 2.5 while its scale eases toward
	/// 1.5 and is capped at 1.3. For 1 s after that it sinks toward -3.5 while still above 0, and
	/// then it is snapped to y = 0 and m_bFixed is cleared.
	/// </summary>
	public override IEnumerator FixedSky(){
		Vector3 pPos = myCharaModelTransform.transform.position;
		Vector3 stScale = myCharaModelTransform.transform.localScale;
		float fDownSpeed = 1.0f;
		for(float f = 0f; f < 0.5f ; f+=Time.deltaTime){
			pPos.y = 2.5f;
			// SmoothStep with t = 0.18 moves about 8.6% of the gap each frame, because 0.18² × (3
			// − 0.36) ≈ 0.0855. From scale 1.0 that gives about 1.043 on the first frame.
			stScale.x = Mathf.SmoothStep(stScale.x, 1.5f, fDownSpeed * 0.18f);
			if(stScale.x > 1.3f )
				stScale.x =  1.3f ;
			stScale.y = stScale.x;
			stScale.z = stScale.x;

			myCharaModelTransform.transform.localScale = stScale;
			myCharaModelTransform.transform.position = pPos;

			yield return null;
		}
		// The scale is forced to exactly 1.3, since the frame-based easing may not have reached
		// the cap within 0.5 s.
		stScale.x = 1.3f;
		stScale.y = stScale.x;
		stScale.z = stScale.x;
		myCharaModelTransform.transform.localScale = stScale;
		for(float f = 0f; f < 1f ; f+=Time.deltaTime){
			if(pPos.y > 0.0f){
				// With t = 0.2 each frame covers about 10.4% of the way. From 2.5 toward -3.5 that
				// lands near 1.876 on the first frame, and the 0 guard stops updates once it dips
				// below ground.
				pPos.y = Mathf.SmoothStep(pPos.y, -3.5f, fDownSpeed *  0.2f);
				myCharaModelTransform.transform.position = pPos;
			}

			yield return null;
		}
		// The final snap keeps the model on the ground however far the last eased frame overshot
		// below 0.
		pPos.y = 0.0f;
		myCharaModelTransform.transform.position = pPos;

		m_bFixed = false;

	}

	/// <summary>
	/// Random-hop move. It claims the melee lock and becomes unlockable for aiming, then jumps
	/// between random arena points with afterimages. Afterward it restores lockability, re-enters
	/// the current AI state and releases the lock.
	/// </summary>
	public IEnumerator BBangsoni(){
		// Refuses to start while any other solid action holds the lock, so it never overlaps Melee
		// or DashMelee.
		if(currentSolidAction != SolidAction.none){
			yield break;
		}
		
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();
		myAnimator.SetInteger("codeNumber", 201);

		float fTotalSpeed = 10.0f;
		Vector3 stMovePos = Vector3.zero;
		float fSpeedX = 0.0f;
		float fSpeedZ = 0.0f;
		float fSide = 0.0f;

		myShootableObject.LockOffMe();
		myShootableObject.isLockable = false;
		m_pFrame.enabled = true;
		// The bound Random.Range(1, 5) is rolled again on each loop test, so the hop count varies.
		// At least one hop always happens, because i = 0 is below any roll from 1 to 4.
		for(int i = 0; i < Random.Range(1, 5); ++i){
			StartCoroutine("Cor_Shadow", 1.0f);
			// Rejection sampling picks a point inside radius 9 of the world origin and more than 4
			// units from the current position. It yields a frame after each rejected try.
			while(true){
				stMovePos.x = Random.Range(-9.0f, 9.0f);
				stMovePos.z = Random.Range(-9.0f, 9.0f);
				fSide = Vector3.Distance(stMovePos, Vector3.zero);
				if(fSide < 9.0f && Vector3.Distance(stMovePos, transform.position) > 4.0f){
					break;
				}
				yield return null;
			}

			Vector3 stForward = transform.position - stMovePos;
			stForward.Normalize();
			stForward.y = 0.0f;

			currentSetRotationState = SetRotationState.none;

			Vector3 stCurrPos = transform.position;
			// Each frame moves a fraction f/2 of the remaining gap, so the steps grow over time.
			// The hop ends within 1 unit of the target or after 1 s, whichever comes first.
			for(float f = 0.0f; f < 1.0f; f += Time.deltaTime){
				stCurrPos.x = Mathf.Lerp(stCurrPos.x, stMovePos.x, f / 2.0f);
				stCurrPos.z = Mathf.Lerp(stCurrPos.z, stMovePos.z, f / 2.0f);
				
				transform.position = stCurrPos;
				if(Vector3.Distance(stCurrPos, stMovePos) < 1.0f){
					break;
				}
				yield return null;

			}
			yield return null;
		}
		m_pFrame.enabled = false;
		myShootableObject.isLockable = true;

		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
		yield return null;
	}


	/// <summary>
	/// Hides the blob shadow and spawns 5 clones of the character model at the current pose. For
	/// fTime seconds they trail the body, and then they are destroyed and the shadow comes back.
	/// </summary>
	IEnumerator Cor_Shadow(float fTime){
		transform.Find("BlobShadow").gameObject.SetActive(false);
		GameObject[] pShadow = new GameObject[5];

		for(int i = 0 ; i < 5 ; ++i){
			pShadow[i] = Instantiate(myCharaModelTransform.gameObject, transform.position, transform.rotation) as GameObject;
			StartCoroutine(Cor_ShadowsAlpha(pShadow[i], 5.0f));
		}

		yield return null;
		Vector3 pTempPos = Vector3.zero;

		for(float f = 0.0f; f < fTime ; f += Time.deltaTime){
			for(int i = 0 ;i < 5 ; ++i){
				pTempPos = pShadow[i].transform.position;
				// The step f / i is larger for small i. Clone 1 follows most closely and clone 4
				// lags the most. For clone 0 the step is 0/0 = NaN on the first pass and infinite
				// after that, and the NaN check below skips any frame whose result is NaN.
				pTempPos.x = Mathf.SmoothStep(pTempPos.x, transform.position.x, f / (float)i);
				pTempPos.y = Mathf.SmoothStep(pTempPos.y, transform.position.y, f / (float)i);
				pTempPos.z = Mathf.SmoothStep(pTempPos.z, transform.position.z, f / (float)i);
				if(float.IsNaN(pTempPos.x) || float.IsNaN(pTempPos.y) || float.IsNaN(pTempPos.z))
					continue;

				pShadow[i].transform.position = pTempPos;

			}

			yield return null;
		}
		for(int i = 0 ; i < 5 ; ++i){
			Destroy(pShadow[i]);
		}
		transform.Find("BlobShadow").gameObject.SetActive(true);
		pShadow = null;
		yield return null;
	}

	/// <summary>
	/// Swaps the clone's skinned mesh to the shared afterimage material in one.materials[0].
	/// </summary>
	IEnumerator Cor_ShadowsAlpha(GameObject pObj, float fTime){
		SkinnedMeshRenderer pSkin = pObj.GetComponentInChildren<SkinnedMeshRenderer>();
		pSkin.material = one.materials[0];
		yield return null;
	}

	/// <summary>
	/// Blink attack. It sets m_bSkill, starts distortion for 0.6 s, waits about 1.1 s, and moves
	/// 1.2 units from the player on the side it came from. Then it tries a melee hit and ends the
	/// distortion.
	/// </summary>
	public IEnumerator Clocking(){

		if(isDistorted)
			yield return false;

		m_bSkill = true;
		Debug.Log("ClockIng");
		myNavMeshAgent.Stop();

		// The target is forced to the player, so the blink always aims at the player whatever the
		// AI was tracking.
		theTarget = one.oneShooterRoot.myTransform;
		StartDistortion(true, 0.6f);
		yield return null;
		for(float i = 0.0f; i < 0.6f; i += Time.deltaTime){
			yield return null;
		}
		
		yield return null;
		for(float i = 0.0f; i < 0.5f; i += Time.deltaTime){
			yield return null;
		}
		if(currentSolidAction == SolidAction.dead)
			yield return false;

		Vector3 pPos = transform.position;
		Vector3 direction = (pPos - theTarget.transform.position).normalized;
		// Placement example: standing 10 units east of the player gives a direction pointing east,
		// so it lands 1.2 units east of the player. The height is kept from its own position.
		pPos = theTarget.transform.position +  direction * 1.2f;
		pPos.y = transform.position.y;
		transform.position = pPos;
		// m_bSkill is cleared before the melee check. This matters because Melee itself needs the
		// solid-action lock to be free.
		m_bSkill = false;


		Collider hitableCollider = CheckMelee ();
		if(hitableCollider != null && hitableCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead){
			StartCoroutine("Melee", hitableCollider);
		}

		yield return null;
		StartDistortion(false, 0.6f);
	}
	/// <summary>
	/// Short lunge along the facing captured at the start. It sets the agent velocity directly in
	/// five 0.2 s bands at 15, 14, 13, 12 and 1 units/s, about 1 s in all. Then it frees the lock
	/// and re-enters the current AI state.
	/// </summary>
	protected IEnumerator DashMelee(){
		if(currentSolidAction != SolidAction.none)
			yield break;
		
		m_bDash = true;
		Debug.Log("Dash");
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();

		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber",122);
		}
		Vector3 direction = transform.forward;
		
		currentSetRotationState = SetRotationState.none;

		for(float f = 0f; f < 0.2f; f += Time.deltaTime){
			myNavMeshAgent.velocity = direction * 15f;
			yield return null;
		}
		for(float f = 0f; f < 0.2f; f += Time.deltaTime){
			myNavMeshAgent.velocity = direction * 14f;
			yield return null;
		}
		for(float f = 0f; f < 0.2f; f += Time.deltaTime){
			myNavMeshAgent.velocity = direction * 13f;
			yield return null;
		}
		for(float f = 0f; f < 0.2f; f += Time.deltaTime){
			myNavMeshAgent.velocity = direction * 12f;
			yield return null;
		}
		for(float f = 0f; f < 0.2f; f += Time.deltaTime){
			myNavMeshAgent.velocity = direction * 1f;
			yield return null;
		}


		m_bDash = false;
		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}


	/// <summary>
	/// The order matters. UpdateFront runs first, then the skill timers, the first-frame setup,
	/// melee checks and AI thinking, and UpdateBack runs last unless a dash is in progress.
	/// </summary>
	void Update () {

		base.UpdateFront ();
		if(!m_bSkill && !isDistorted && currentSolidAction == SolidAction.none){
			m_fBBangTime += Time.deltaTime;
			m_fSkillCurrTime += Time.deltaTime;
			// Clocking is checked before BBangsoni, so when both are due in the same frame only
			// Clocking starts. The BBangsoni timer keeps its value and is tried again later.
			if(m_fSkillCurrTime > m_fSkillAgoTime ){
				StartCoroutine("Clocking");
				m_fSkillCurrTime = 0.0f;
			}else if(hitPoint <= hitPointMax * 0.6f && m_fBBangTime > 10.0f){
				StartCoroutine("BBangsoni");
				m_fBBangTime = 0.0f;
			}
		}
		if(!m_bSkill && !isDistorted && !m_bDash){
			m_fDashCurrTime += Time.deltaTime;
		}
		// Runs once. It turns instantly to face the player so the sky-drop lands already looking
		// at them.
		if(!m_bFix){
			m_bFix = true;
			theTarget = one.oneShooterRoot.myTransform;
			currentSetRotationState = SetRotationState.toAim;
			StartCoroutine(FixedSky());
			Vector3 vTargetDir = theTarget.position - transform.position;
			Quaternion stRotQuat = Quaternion.LookRotation(vTargetDir, Vector3.up);
			myRotateTransform.localRotation = stRotQuat;
		}

		// Melee is polled at most every 0.2 s and only in a2InStay with no action or skill
		// running.
		if(Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none && !m_bSkill && !m_bDash){
			if(currentMobAIState == MobAIState.a2InStay){
				if(isDistorted){	//am i now blinking?
					//if is true, protect timeTo_Distortion against updating.
					timeTo_Distortion = Time.time + 2.0f;
				}
				else{
					Collider hitableCollider = CheckMelee ();
					if(hitableCollider != null && hitableCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead){
						StartCoroutine("Melee", hitableCollider);
					}
				}
			}
			timeTo_CheckMelee = Time.time + 0.2f;
		}

		if(currentSolidAction == SolidAction.none && !m_bSkill && !m_bDash && Time.time > timeTo_thinkMobAI){

			distanceToPlayer = Vector3.Distance (transform.position, one.oneShooterRoot.myTransform.position);
			// The next think time depends on distance to the player, and MobAITrans resets it to 0
			// so a new state is re-evaluated on the very next Update.
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
			StartOnOffSightRange();

			MobAIUpdate();

		}

		if(m_bDash)
			return;

		base.UpdateBack ();


	}
	/// <summary>
	/// Decides transitions from the current state after the base update. Alert checks generally
	/// pre-empt other moves, and once a target is confirmed the boss cycles between a2OutToIn for
	/// chasing and a2InStay when it is in melee range.
	/// </summary>
	protected override void MobAIUpdate(){
		base.MobAIUpdate();

		switch (currentMobAIState) {
		case MobAIState.a0Stay:	//idle alone.
			// When a JHMobMng exists in the scene, an idle mob goes straight to alert and calls
			// for help without waiting to notice the player.
			if(FindObjectOfType<JHMobMng>() != null){
				MobAITrans(MobAIState.a1Alert);				//몹매니저가있을때는 알림상태로 바로 변환
				StartCoroutine("SendHelpTimer", helpRange);
			}
			else if(IsAlert()){
				MobAITrans(MobAIState.a1Alert);
			}
			else if(waypointNumber != -1){
				if(Time.time > timeTo_stopRestLoaming){
					MobAITrans(MobAIState.a0Move);
				}
			}
			break;
		case MobAIState.a0Move:
			if(IsAlert()){
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined()){//심심함해소타입;
				if(Random.Range(0, 100) < 50){
					audio.PlayOneShot(audioClips[3]);
				}
				MobAITrans(MobAIState.a0Stay);
			}
			else if(Random.Range(0, 4) == 0){	//순찰구역을 돌다가 쉬기;
				timeTo_stopRestLoaming = Time.time + 2.0f;
				waypointNumber --;
				if(waypointNumber == -1){
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				}
				MobAITrans(MobAIState.a0Stay);
			}
			break;

		case MobAIState.a1Stay://타겟,출발지(stay장소) ///타겟이 있는경우;
			if(IsAlert()){
				MobAITrans(MobAIState.a1Alert);
			}
			else if(Time.time > timeTo_timeOut){
				MobAITrans(MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Move:
			if(IsAlert()){
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined()){
				if(Random.Range(0, 100) < 50){
					audio.PlayOneShot(audioClips[3]);
				}
				MobAITrans(MobAIState.a1Stay);
			}
			else if(one.oneShooterRoot.isDead){
				MobAITrans(MobAIState.a1MoveBack);
			}
			break;
		case MobAIState.a1MoveBack:
			if(IsAlert()){
				MobAITrans(MobAIState.a1Alert);
			}
			else if(IsDestined()){
				MobAITrans(MobAIState.a0Stay);
			}
			break;

			//----------------
		case MobAIState.a1Alert://타겟
			// With no target the IsAlert call is made only for its effect on state, and its result
			// is ignored.
			if(theTarget != null){
				CheckSight(theTarget, range_limit);
			}
			else{
				IsAlert();
			}
			if(Time.time > timeTo_timeOut){
				// Closeness to the player or a present mob manager forces the player as target.
				// Otherwise, if no target was acquired during the alert window, it walks to the
				// last destination.
				if(distanceToPlayer < range_close){
					theTarget = one.oneShooterRoot.myTransform;
				}
				if(FindObjectOfType<JHMobMng>() != null){
					theTarget = one.oneShooterRoot.myTransform;
				}
				if(theTarget != null){
					StartCoroutine("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
				else{
					MobAITrans(MobAIState.a1Move);
				}
			}
			break;

		case MobAIState.a2InStay:// nearest, inMelee;
			float fSide = CheckSight(theTarget, range_limit);
			// A CheckSight result of -2 sends it home. A positive distance under range_attack
			// keeps it in place, and anything else restarts the chase.
			if(fSide == -2){
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if(fSide > 0.0f && fSide < range_attack){
			}
			else{
				StartCoroutine("SendHelpTimer", helpRange);
				MobAITrans(MobAIState.a2OutToIn);
			}
			break;
		case MobAIState.a2OutToIn://타겟 목적지;
			if(m_fDashCurrTime > m_fDashAgoTime ){
				m_fDashCurrTime = 0.0f;
			}

			float fSide2 = CheckSight(theTarget, range_limit);
			if(fSide2 == -2){
				MobAITrans(MobAIState.a1MoveBack);
			}
			else if(fSide2 > 0.0f && fSide2 < range_attack){
				MobAITrans(MobAIState.a2InStay);
			}
			else if(Time.time < lastSawTime + 10.0f){
				MobAITrans(MobAIState.a2OutToIn);
			}
			else if(IsDestined()){
				MobAITrans(MobAIState.a1Stay);
			}
			break;
		default :
			Debug.Log("error");
			break;
		}
	}
	/// <summary>
	/// Applies per-state agent, aim and rotation settings, then records the new state. Because
	/// currentMobAIState is still the old state during the switch, the a1Alert case can pick its
	/// timeout from the state being left.
	/// </summary>
	protected override void MobAITrans(MobAIState stState){

		switch (stState) {
		case MobAIState.a0Stay:// idle; non-threatnithing; alone; init myState;
			theTarget = null;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1;
			break;
		case MobAIState.a0Move:// loaming; cause theTarget is dead; idle with movement; alone;
			// With a mob manager present, roaming setup is skipped entirely, but the state is
			// still set to a0Move below.
			if(FindObjectOfType<JHMobMng>() != null){
				break;
			}
			timeTo_timeOut = Time.time + 100;	//순찰중에 플레이어가 공격을 직접시작하면 플레이어에게 달려나간다;
			moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);	//사실, 내가 다시 두리번거리는 위치를 지정해준다;
			// The waypoint index advances and wraps to 0 after the last entry, so patrol loops
			// through the set in order.
			waypointNumber++;
			if(waypointNumber == myMobWaypointSet.waypoints.Length){
				waypointNumber = 0;
			}
			theDestination = moveBackPosition;	//각 워포인트의 대기시간을 설정할 수 있으면 좋겠다;
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination (theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 1;
			break;
			
			//----
		case MobAIState.a1Stay:// hear strange sounds; see target far away; shooting;(or hardly.)
			timeTo_timeOut = Time.time + 4;
			theTarget = null;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1;
			break;
		case MobAIState.a1Move:// hear strange sounds; see target far away; shooting;(or hardly.)
			timeTo_timeOut = Time.time + 20;
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination (theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		case MobAIState.a1MoveBack:// hear strange sounds; see target far away; shooting;(or hardly.)
			timeTo_timeOut = Time.time + 100;
			theDestination = moveBackPosition;
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination (theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		// Alert delay depends on where it came from: 1 s from idle states and 0.4 s from states
		// already aware of something.
		case MobAIState.a1Alert:
			switch (currentMobAIState) {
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
			rotateSpeed = 4;
			Warning ();
			break;
			
			//----
		case MobAIState.a2InStay:
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4;
			break;
		case MobAIState.a2OutToIn:
			timeTo_timeOut = Time.time + 20;
			// Destination is taken from theTarget, so this state must only be entered with a
			// non-null target.
			theDestination = theTarget.position;
			myNavMeshAgent.speed = 2.0f;
			myNavMeshAgent.SetDestination (theDestination);
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		default :
			Debug.Log("error");
			break;
		}
		currentMobAIState = stState;
		timeTo_thinkMobAI = 0.0f;//ahead of want do'nt need thinking.;

	}
	/// <summary>
	/// Feeds the agent's current speed to the animator "speed" float. It is skipped when there is
	/// no animator or the animator is disabled.
	/// </summary>
	protected override void MecanimMoveBT () {
		if (myAnimator == null) {
			return;
		}
		if (!myAnimator.enabled) {
			return;
		}
		float nextSpeed = myNavMeshAgent.velocity.magnitude;

		myAnimator.SetFloat ("speed", nextSpeed);
	}
	/// <summary>
	/// Marks the mob dead and disables animation, navigation and head look. It hides the UI and
	/// shootable object, removes itself from the mob manager when registered, and credits the
	/// player with a kill, XP and twice the stage level as abyss score.
	/// </summary>
	protected override void Die(){
		currentSolidAction = SolidAction.dead;
	
		if(myAnimation != null){
			myAnimation.enabled = false;
		}

		if(myNavMeshAgent != null){
			myNavMeshAgent.enabled = false;
		}
		
		if(myHeadLookController != null){
			myHeadLookController.enabled = false;
		}
		currentSetRotationState = SetRotationState.none;
		
		myUIFollowTarget.gameObject.SetActive(false);
		myShootableObject.gameObject.SetActive (false);
		
		if(indexNumber != -1){
			one.oneMobsManager.DeleteMob(indexNumber, 1);
		}
		StartOnOffSightRange();
		myShootableObject.LockOffMe ();
		
		one.oneShooterRoot.kills ++;
		one.oneShooterRoot.GetExperiencePoint(experiencePoint);
		theOne.oneThis.oneShooterRoot.GetAbyssScore(RandomStage.stageLevel * 2);

	}

	/// <summary>
	/// Death sequence. Die runs first, then the death animation code 104, sound, a hit effect and
	/// item drops. A 3 s loop (5 × 0.6 s) cancels any distortion, and then Decay starts.
	/// </summary>
	protected override IEnumerator HitDie (int ragdollCode, Vector3 pushDirection, AudioClip audioClip) {
		
		
		if (myGun != null) {
			myGun.timeTo_stopBlindShooting = 0.0f;
		}


		// Without a NavMeshAgent the coroutine ends before Die, so the mob is never marked dead by
		// this path.
		if (myNavMeshAgent == null) {
			yield break;
		}
		myNavMeshAgent.Stop ();

		Die ();
		
		myAnimator.SetInteger("codeNumber", 104);
		if (audioClip != null) {
			audio.PlayOneShot(audioClip);//보이스랑 피격음 등이 물려있다;
		}
		
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit (myShootableObject.MyShotPoint ());
		switch (myItemCode) {
		case theOne.GOCode.itemCaseC:
			// itemCaseC drops a case with 1-in-5 odds, since Random.Range(0, 5) returns 0 to 4.
			// randomKeyA always drops one and hides its key sign effect first.
			if(Random.Range(0, 5) == 0){
				SpawnItemCase(transform.position, transform.rotation);
			}
			break;
		case theOne.GOCode.randomKeyA:
			transform.FindChild("effect_keySign(Clone)").gameObject.SetActive(false);
			SpawnItemCase(transform.position, transform.rotation);
			break;
		}
		for(int i = 0 ;i < 5; ++i){
			if(isDistorted){
				timeTo_Distortion = Time.time + 40.0f;
				StartDistortion(false, 0.3f);
			}

			yield return new WaitForSeconds(0.6f);
		}
		// Decay runs synchronously up to its first yield, so it fetches the skinned mesh material
		// while the model is still active. GetComponentInChildren skips inactive objects by
		// default, so hiding the model first would break that lookup.
		StartCoroutine(Decay());
			myCharaModelTransform.gameObject.SetActive (false);
	}
	/// <summary>
	/// Fades the body out in two steps. Zombies and vampires first darken to black over 2 s. Then
	/// an ash effect attached to a ragdoll bone, or to the root, plays while the colour eases
	/// toward clear for 5 s, with the particles stopped after 3 s. Finally the object is destroyed.
	/// </summary>
	protected override IEnumerator Decay () {
		transform.FindChild("BlobShadow").gameObject.SetActive(false);

		Material thisMaterial = GetComponentInChildren<SkinnedMeshRenderer> ().material;
		thisMaterial.shader = Shader.Find("Transparent/Diffuse");
		Transform thisTransform;
		if (pushableRagdollBones.Length > 0) {
			thisTransform = pushableRagdollBones [1].transform;
		} else {
			thisTransform = transform;
		}
		Color firstColor = thisMaterial.color;
		if (myMobType == MobType.zombie || myMobType == MobType.vampire) {
			for(float addValue = 0.0f; addValue < 2f ; addValue += Time.deltaTime){
				thisMaterial.color = Color.Lerp (firstColor, Color.black, addValue / 2f);
				yield return null;
			}	//첫 잿빛;

		}
		GameObject effect_ashDisappear = Instantiate (one.gos [21], thisTransform.position + Vector3.down * 0.5f, Quaternion.identity) as GameObject;
		effect_ashDisappear.transform.parent = thisTransform;
		effect_ashDisappear.particleSystem.Play ();
		bool isDone3 = false;

		for(float addValue = 0.0f; addValue < 5f ; addValue += Time.deltaTime){
			// Lerping from the current colour by deltaTime each frame closes about that fraction
			// of the remaining gap per frame, which gives an exponential fade.
			thisMaterial.color = Color. Lerp (thisMaterial.color, Color.clear, Time.deltaTime);
			yield return null;
			if(!isDone3 && addValue > 3f){
				effect_ashDisappear.particleSystem.Stop ();
				isDone3 = true;
			}
		}

		Destroy (effect_ashDisappear);
		
		Destroy (this.gameObject);
		
	}


	/// <summary>
	/// Damage is taken only while idle, in melee or in dontMove, so hits during dead or other
	/// actions are ignored. HP is clamped at 0 and the bar and label are refreshed; for example,
	/// 4250 of 8500 shows as "4250/8500" with fill 0.5.
	/// </summary>
	public override void StartHit (float damage, AttackType attackType, Vector3 fromPosition) {
		if(currentSolidAction != SolidAction.none && currentSolidAction != SolidAction.melee && currentSolidAction != SolidAction.dontMove){
			return;
		}
		hitPoint -= damage;
		if (hitPoint < 0) {
			hitPoint = 0;
		}
		
		myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;

		int tempHP = (int)hitPoint;
		string outHP = tempHP.ToString() + "/" + hitPointMax.ToString ();
		myHPUILabel.text = outHP;

			// Skill cadence speeds up with damage. At 75% HP the interval is 6 s, and at 40% it is
			// 3.2 s, which is raised to the 4 s floor.
			m_fSkillAgoTime = ((float)hitPoint / (float)hitPointMax) * 8.0f;
			if(m_fSkillAgoTime < 4.0f)
				m_fSkillAgoTime = 4.0f;
			
			m_fDashAgoTime = ((float)hitPoint / (float)hitPointMax) * 8.0f;
			if(m_fDashAgoTime  < 4.0f)
				m_fDashAgoTime = 4.0f;


		Vector3 pushDirection = transform.position - fromPosition;
		pushDirection.y = 0;
		pushDirection.Normalize ();
			

		
		timeOf_lastWarning = Time.time;
		isGazeing = false;
		
		if ((float)hitPoint > 0) {
		}
		else {
			// At 0 HP no death runs while animator codes 120–122 are active or Clocking is
			// running. The mob stays at 0 HP and the next accepted hit repeats this check.
			if(myAnimator.GetInteger("codeNumber") == 120
			   || myAnimator.GetInteger("codeNumber") == 121
			   || myAnimator.GetInteger("codeNumber") == 122){
				return;
			}
			if(m_bSkill)
				return;
			// The skill coroutines are stopped by name, which only affects those started through
			// the string overload, as Update does.
			StopCoroutine("Clocking");
			StopCoroutine("DashMelee");
			StopCoroutine("BBangsoni");

			if (myNavMeshAgent != null) {
				switch (attackType) {
				case AttackType.bullet:
					StartCoroutine (HitDie (0, pushDirection, audioClips[1]));
					break;
				case AttackType.explosion:
					StartCoroutine (HitDie (0, pushDirection, audioClips[1]));
					break;
				case AttackType.melee:
					StartCoroutine (HitDie (0, pushDirection, audioClips[1]));
					break;
				// Attack type picks the ragdoll code passed to HitDie: 5 for meleeF, 4 for dash,
				// and 0 otherwise.
				case AttackType.meleeF:
					StartCoroutine (HitDie (5, pushDirection, audioClips[1]));
					break;
				case AttackType.dash:
					StartCoroutine (HitDie (4, pushDirection, audioClips[1]));
					break;
				default :
					Debug.Log("error");
					break;
				}
			}
			else {
				HitDestruct ();
			}
		}
	}

	/// <summary>
	/// Claims the melee lock, plays an alternating swing, waits a wind-up, and applies damage or a
	/// push to what was hit. It then waits a recovery, re-enters the current AI state and releases
	/// the lock.
	/// </summary>
	protected override IEnumerator Melee (Collider hittingCollider) {
		if (currentSolidAction != SolidAction.none) {
			yield break;
		}

		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop();
		// The integer Random.Range excludes its upper bound, so this yields 0 or 1. Crawling
		// zombies use 3, which matches neither swing branch.
		int random = Random.Range (0, 2);
		if (isCrawlZombie) {
			random = 3;
		}
		else if(myAnimation != null){
			myAnimation.Stop ();
		}
	
		if (myAnimation != null  ) {
			if(random == 0){
				myAnimation.Play (melee1AnimationName);
			}
			else if(random == 1){
				myAnimation.Play (melee2AnimationName);
			}
		}
		else if(myAnimator != null){
			
			// If a swing code is already set, the other one is used, so consecutive strikes
			// alternate between 120 and 121.
			if(myAnimator.GetInteger("codeNumber") == 120){
				myAnimator.SetInteger("codeNumber", 121);
			}
			else if(myAnimator.GetInteger("codeNumber") == 121){
				myAnimator.SetInteger("codeNumber", 120);
			}
			else if(random == 0){
				myAnimator.SetInteger("codeNumber", 120);
			}
			else if(random == 1){
				myAnimator.SetInteger("codeNumber", 121);
			}

		}
		if(audioClips[2] != null){
			audio.PlayOneShot(audioClips[2]);	//근접공격사운드;
		}

		float delay = 0.3f;
		if (isCrawlZombie) {
			delay = 0.1f;
		}

		yield return new WaitForSeconds (delay);

		delay = 0.3f;
		// Recovery after the hit is 0.3 s by default, 0.8 s for vampire, golam and scythe, and 0.6
		// s after striking a barrel, fence or artifact.
		if(myMobType == MobType.vampire || myMobType == MobType.golam || myMobType == MobType.scythe){
			delay = 0.8f;
		}

		if (hittingCollider != null) {
			if (hittingCollider.GetComponent<shooterRoot>() != null) {
				if(myMobType == MobType.golam){
					SendMessage("ActiveEffect");
				}
				distanceToPlayer = Vector3.Distance (transform.position, one.oneShooterRoot.myTransform.position);
				// The 1.2-unit distance check is bypassed for vampire and scythe, so they land the
				// hit wherever the player has moved. Damage is damageMin plus a float in
				// [-damageRandom, damageRandom + 1]; for example, 150 with spread 10 gives 140 to
				// 161.
				if(distanceToPlayer < 1.2f || myMobType == MobType.vampire || myMobType == MobType.scythe){
					one.oneShooterRoot.StartHit (transform.position, 2, 0f, (float)damageMin + Random.Range((float)damageRandom * -1f, (float)damageRandom + 1f));
				}
			}
			else if(hittingCollider.attachedRigidbody != null){
				MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if(thisBarrel != null){
					// Barrel push is forward plus up. Swing 1 adds 2 units to the right, swing 0
					// adds 2 to the left, and the crawl value adds extra forward push.
					Vector3 pushingVector = transform.forward * 1.0f + Vector3.up * 1.0f;
					if(random == 1){
						pushingVector +=  transform.right * 2.0f;
					}
					else if(random == 0){
						pushingVector -= transform.right * 2.0f;
					}
					else {
						pushingVector +=  transform.forward * 1.0f;
					}


					thisBarrel.MeleeHitMe(pushingVector);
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
		
		yield return new WaitForSeconds (delay);

		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}

}
