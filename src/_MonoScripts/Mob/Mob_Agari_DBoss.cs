/*
 * A boss mob that roams waypoints, chases the player, fires a tethered projectile, shoves at very
 * close range, and eats nearby mobs to grow in scale, maximum HP and damage. Update drives it each
 * frame: it counts down the burn timer, checks for melee in a2InStay, starts run bursts, and on
 * each think tick calls MobAIUpdate and EatMob. Cor_EatMob, CorShot, SetPush and Melee set
 * currentSolidAction to melee while they run and, on their normal exit, replay the current AI
 * state and set it back to none; Update's AI only runs while it is none. HitByExplosion sets a
 * three-second burn, which raises damage taken, caps speed and shrinks heals. At zero HP StartHit
 * stops the attack coroutines and starts Finish, which drops items.
 */
using UnityEngine;
using System.Collections;

public class Mob_Agari_DBoss : Mob 
{
	/// <summary>
	/// Prefab that CorShot clones; its clone must have a "Ball" child carrying a
	/// JHAgariCollisionBehaviour.
	/// </summary>
	public GameObject m_pShop;			// 공격 Effect 오브젝트	
	/// <summary>
	/// The live shot clone. Gaze and CorShot both loop until it becomes null, so whatever destroys
	/// it ends the shot attack.
	/// </summary>
	internal GameObject m_pShotObject;
	/// <summary>
	/// Effect prefab spawned at the head during a meal and parented to m_pHead so it follows the
	/// head.
	/// </summary>
	public GameObject m_pEatEffect;
	public GameObject[] m_pFoot;
	public GameObject m_pHead;
	/// <summary>
	/// Tether line; Gaze moves its point 1 each frame to the shot's Edge, given in the line's local
	/// space.
	/// </summary>
	public LineRenderer m_pLine;
	public GameObject m_pBigEffect;
	/// <summary>
	/// Prefab that MakeTrail drops once per second while hitPoint is above zero.
	/// </summary>
	public GameObject walkTrail;
	public ParticleSystem  EffectBurning;

	/// <summary>
	/// m_fCurrRunTime grows while not running; once it passes m_fAgoRunTime (6 s), Update starts
	/// SetRun and resets it.
	/// </summary>
	private float m_fCurrRunTime = 0.0f;
	private float m_fAgoRunTime = 6.0f;
	bool m_bRun = false;

	/// <summary>
	/// Number of finished meals; the tenth and every later meal call the achievement unlock.
	/// </summary>
	private int GrowCounter;
	/// <summary>
	/// Seconds of burning left. HitByExplosion sets it to 3 and Update counts it down; while it is
	/// positive, damage taken is 1.5x, speed is capped at 2 (3 when running), and heals are cut.
	/// </summary>
	private float BurningTimer;
	
	/// <summary>
	/// m_fAttackCurrTime grows while idle with the HP bar shown. A shot is allowed once it exceeds
	/// m_fAttackAgoTime, which is re-rolled to 1..5 s after each shot decision. CorShot and
	/// Cor_EatMob reset it to 0.
	/// </summary>
	private float m_fAttackCurrTime = 0.0f;
	private float m_fAttackAgoTime = 2.5f;
	
	/// <summary>
	/// Transform of the collider being eaten; while it is non-null, EatMob will not start another
	/// meal.
	/// </summary>
	private Transform m_pEatTarget = null;
	
	/// <summary>
	/// Keeps Finish from starting twice when StartHit runs again at zero HP.
	/// </summary>
	private bool Finished = false;

	protected override void Start()
	{
		// base.Start runs first so the inherited references used below exist.
		base.Start();
		
		myMobType = MobType.bigagari;
		// The agent does not turn the transform; facing is left to the rotation state this class
		// sets on each transition.
		if(myNavMeshAgent != null && myNavMeshAgent.enabled==true)
			myNavMeshAgent.updateRotation = false;
		
		preciseTimeToTurnSight = Random.Range(2.1f,5.1f);
		
		GrowCounter = 0;
		
		// The boss begins in a1MoveBack, walking to moveBackPosition.
		MobAITrans(MobAIState.a1MoveBack);
		StartCoroutine(MakeTrail());
		
		// Outside Abyss mode the intro waits for the player to come close; in Abyss the title, HP
		// bar and music start at once.
		if(theOne.oneThis.oneShooterRoot.GameMode != shooterRoot.ENUMgameMode.Abyss){
			StartCoroutine(CheckOpening());
		}else{
			// Entries 24 and 25 of the boss name table are the two title lines; entry 25 also
			// labels the HP bar.
			string[] bossNameText = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
			StartCoroutine(theOne.oneThis.oneShooterRoot.StageStartComment(bossNameText[24], bossNameText[25], true, 0.4f, 1, 1));
			theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(1, 2, false);
			GameObject pHPBarObject = theOne.oneThis.oneShooterRoot.SetUISet_Boss(GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[25]);
			// Once myHPUIFill is set, Update treats the fight as active and starts chasing, attack
			// cooldowns and run bursts.
			myHPUIFill = pHPBarObject.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
			myHPUILabel = pHPBarObject.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
			theOne.oneThis.oneShooterRoot.StartBGMFadeIn(1, 1, 1);
		}
	}
	
	IEnumerator MakeTrail()
	{
		while(hitPoint > 0)
		{
			GameObject trail = Instantiate(walkTrail, transform.position, transform.rotation) as GameObject;
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Maximum HP is 5000 plus 100 per stage level in the Harbor5 scene, else 150 per level; at
	/// stage 10 that is 6000 or 6500. Evasion is -0.3 + 0.01 * level, reaching 0 at level 30, and
	/// experience is 200 + 100 * level. base.SetParameter runs after these fields are set.
	/// </summary>
	protected override void SetParameter(int level)
	{			
		BurningTimer = 0;
		
		if(Application.loadedLevelName == "Harbor5"){
			hitPointMax = (float)(5000 + (theOne.oneThis.oneShooterRoot.NowStageLevel * 100));
		}else{
			hitPointMax = (float)(5000 + (theOne.oneThis.oneShooterRoot.NowStageLevel * 150));
		}
		damageMin = 100;
		damageRandom = 10;
		evasionRate = -0.3f + 0.01f * level;
		range_limit = 7;
		range_normal = 6.0f;
		range_attack = 7;
		range_close = 0.4f;
		helpRange = 4.0f;

		m_bBigMob = true;
		experiencePoint = (200 + (100 * level));
		base.SetParameter(level);
	}
	
	/// <summary>
	/// Polls once per second and runs Opening the first time the player is within 8 units while not
	/// auto-playing. Opening is started by name, so it can also be stopped by name.
	/// </summary>
	IEnumerator CheckOpening()
	{
		while(m_bOpening == false){
			
			float distanceToPlayer = Vector3.Distance(theOne.oneThis.oneShooterRoot.myTransform.position, transform.position);
			
			if(distanceToPlayer < 8.0f && theOne.oneThis.oneShooterRoot.isAutoPlaying == false){
				StartCoroutine("Opening");
				m_bOpening = true;
				break;
			}else{
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	/// <summary>
	/// Setting m_bOpening makes Update return right after UpdateFront, which freezes the AI while
	/// the title and HP bar are built over two frames. It then re-enables the animator and clears
	/// any burn.
	/// </summary>
	public IEnumerator Opening()
	{
		m_bOpening = true;
		theOne.oneThis.oneShooterRoot.StartBGMFadeIn(1, 0.1f, 1);
		yield return null;
		Debug.Log("Start BossName");
		string[] bossNameText = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine(theOne.oneThis.oneShooterRoot.StageStartComment(bossNameText[24], bossNameText[25], true, 0.4f, 1, 1));

		Debug.Log("BossName = " + bossNameText[24] + bossNameText[25]);
		theOne.oneThis.oneShooterRoot.followingCameraRoot.offset = Vector3.up * 0.3f;
		// The HP bar title is taken from the text of widget 8 on the public panel.
		GameObject pHPBarObject = theOne.oneThis.oneShooterRoot.SetUISet_Boss(theOne.oneThis.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text);
		myHPUIFill = pHPBarObject.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		myHPUILabel = pHPBarObject.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		
		// Fill is current/max, and the label shows the truncated current value over the max, e.g.
		// 4321.7 of 6000 shows "4321/6000".
		myHPUIFill.fillAmount = hitPoint / hitPointMax;
		int _hitPointToInt = (int)hitPoint;
		string _text = _hitPointToInt.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = _text;
		
		
		yield return null;
		m_bOpening = false;
		if(myAnimator != null){
			myAnimator.enabled = true;
		}
		BurningTimer = 0.0f;
	}
	
	/// <summary>
	/// Shows the tether while isGazeing is true and the shot exists. CorShot clears isGazeing after
	/// the shot is gone, and StartHit stops this coroutine by name at death.
	/// </summary>
	protected override IEnumerator Gaze()
	{
		isGazeing = true;
		LineRenderer pLine = m_pLine;
		pLine.enabled = true;
		pLine.particleSystem.Play();
		audio.PlayOneShot(audioClips[4]);
		while(isGazeing){
			if(m_pShotObject == null){
				break;
			}
			
			pLine.SetPosition(1, pLine.transform.InverseTransformPoint(m_pShotObject.transform.FindChild("Ball").GetComponent<JHAgariCollisionBehaviour>().Edge.position));
			
			yield return null;
		}
		pLine.enabled = false;
		pLine.particleSystem.Stop();
		isGazeing = false;
	}
	
	/// <summary>
	/// Spawns a copy of the big effect at the mob. Over about one second of frames it scales from
	/// the model's current scale to 1.5x and fades the material colour to clear, then destroys it;
	/// a model at 0.8 gives a ghost growing from 0.8 to 1.2.
	/// </summary>
	public IEnumerator BigEffect()
	{
		GameObject temp = Instantiate(m_pBigEffect, transform.position, transform.rotation) as GameObject;
		Material mat1 = temp.GetComponentInChildren<SkinnedMeshRenderer>().material;
		Color color = mat1.color;
		
		Vector3 TempScale = myCharaModelTransform.localScale;
		
		float _sx = 0.0f;
		while (_sx < 1.0f)
		{
			temp.transform.localScale = Vector3.Lerp(TempScale, TempScale*1.5f, _sx);
			mat1.color = Color.Lerp(color, Color.clear, _sx);
			yield return null;
			_sx += Time.deltaTime;
		}

		Destroy(temp);
		yield return null;
	}
	
	/// <summary>
	/// Runs on each AI think tick. A meal only starts when none is in progress and a candidate is
	/// found, and the agent is pointed at the victim before the coroutine starts.
	/// </summary>
	public void EatMob()
	{
		if (m_pEatTarget != null) {
			return;
		}
		
		Collider hittingCollider = null;

		hittingCollider = CheckMobEatMelee();
		
		if (hittingCollider != null) {
			m_pEatTarget = hittingCollider.transform;
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.SetDestination(hittingCollider.transform.position);
			}
			StartCoroutine("Cor_EatMob");
		}
	}
	
	private Collider CheckMobEatMelee()
	{
		// Looks within radius 2 of the shot point on layer mask 0. It keeps colliders that have a
		// rigidbody, are not the player, and whose parent is not named like this object and
		// carries a Mob, and it returns the nearest one or null.
		Collider[] hittingColliders = Physics.OverlapSphere(myShootableObject.MyShotPoint(), 2, (int)one.layerMasks[0]);
		Collider tempCollider = null;
		
		for(int i=0; i<hittingColliders.Length; ++i)
		{
			if(hittingColliders[i].attachedRigidbody != null)
			{
				if ((hittingColliders[i].GetComponent<shooterRoot>() == null)&&(hittingColliders[i].transform.parent.name != transform.name)&&(hittingColliders[i].transform.parent.GetComponent<Mob>() != null)) {
					if (tempCollider == null) {
						tempCollider = hittingColliders[i];
					}else{
						if (Vector3.Distance(tempCollider.transform.position, transform.position) > Vector3.Distance(hittingColliders[i].transform.position, transform.position)) {
							tempCollider = hittingColliders[i];
						}
					}
				}
			}
		}
		return tempCollider;
	}
	
	/// <summary>
	/// Runs one meal attempt. It chases the victim for up to 10 s of game time; within 1.9 units it
	/// bites, kills and swallows the victim, then grows and heals.
	/// </summary>
	IEnumerator Cor_EatMob()
	{
		// If another action is already running, the attempt is dropped and the target cleared so a
		// later tick can try again.
		if (currentSolidAction != SolidAction.none) {
			m_pEatTarget = null;
			yield break;
		}
		currentSolidAction = SolidAction.melee;
		if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
			myNavMeshAgent.speed = 4.5f;
		}
		
		Mob pMo = m_pEatTarget.parent.GetComponent<Mob>();
		if (pMo == null) {
			yield break;
		}
		Transform pMobBody = pMo.myCharaModelTransform;
		// The victim's ragdoll bone at index 5 is held in front of the head while it is eaten.
		GameObject m_pSp = pMo.myRagdollControl.ragdollBones[5].gameObject;
		float diss = 100.0f;
		
		for(float i=0.0f; i<10.0f; i+=Time.deltaTime)
		{
			// Gives up when the target is gone, already dead, or the boss has died.
			if(m_pEatTarget == null || m_pEatTarget.parent.GetComponent<Mob>().currentSolidAction == SolidAction.dead || hitPoint <= 0){
				m_pEatTarget = null;
				break;
			}
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.SetDestination(m_pEatTarget.position);
			}
			
			diss = Vector3.Distance(m_pEatTarget.position, transform.position);
			
			if (diss <= 1.9f) {
				if (audioClips[2] != null) {
					audio.PlayOneShot(audioClips[2]);
				}
				myAnimator.SetInteger("codeNumber", 120);
				// After the one-second bite the target is checked again, now also rejecting
				// fakeDead.
				yield return new WaitForSeconds(1.0f);
				
				if (m_pEatTarget == null || m_pEatTarget.parent.GetComponent<Mob>().currentSolidAction == SolidAction.dead || m_pEatTarget.parent.GetComponent<Mob>().currentSolidAction == SolidAction.fakeDead || hitPoint <= 0) {
					break;
				}

				GameObject temp = Instantiate(m_pEatEffect, m_pHead.transform.position, m_pEatEffect.transform.rotation) as GameObject;
				temp.transform.parent = m_pHead.transform;
				
				
				// The victim becomes a corpse and its animator, animation and Mob script are
				// switched off before it is held.
				pMo.myRagdollControl.MakeCorpse();
				if(pMo.myAnimator != null){
					pMo.myAnimator.enabled = false;
				}
				if(pMo.myAnimation != null){
					pMo.myAnimation.enabled = false;
				}
				pMo.enabled = false;
				
				myAnimator.SetInteger("codeNumber", 110);
				
				Vector3 sca = myCharaModelTransform.localScale;
				
				// Each meal adds 0.05 to the uniform scale, capped at 1.0; 0.9 becomes 0.95 and
				// 0.98 becomes 1.0.
				float grownScale = sca.x + 0.05f;
				
				if(grownScale > 1.0f)
					grownScale = 1.0f;
				

				
				// For 1.3 s the bone is pinned half a unit along world forward from the head;
				// after 1.2 s an eat effect spawns every frame.
				for(float j=0.0f; j<1.3f; j+=Time.deltaTime)
				{
					if(hitPoint <= 0){
						break;
					}
					if(m_pSp == null){
						break;
					}
					m_pSp.transform.position = m_pHead.transform.position + Vector3.forward * 0.5f;

					if(j > 1.2f){
						GameObject eatEffect = Instantiate(m_pEatEffect, m_pSp.transform.position, m_pEatEffect.transform.rotation) as GameObject;
						eatEffect.transform.parent = m_pHead.transform;
					}else if (j > 0.6f && j < 0.56f) {
						GameObject eatEffect = Instantiate(m_pEatEffect, m_pHead.transform.position, m_pEatEffect.transform.rotation) as GameObject;
						eatEffect.transform.parent = m_pHead.transform;
					}

					yield return null;
				}
				GameObject eatenEffect = Instantiate(m_pEatEffect, m_pHead.transform.position, m_pEatEffect.transform.rotation) as GameObject;
				eatenEffect.transform.parent = m_pHead.transform;
				
				// Maximum HP grows by 5% of its current value, e.g. 6000 becomes 6300, or by a
				// quarter of that once it is 40000 or more.
				float addMaxHP = hitPointMax * 0.05f;
				float addHP = 1000;
				// Destroys the victim's whole parent object, which holds its Mob.
				Destroy(m_pEatTarget.parent.gameObject);
				StartCoroutine("BigEffect");
				
				GrowCounter ++;
				if(GrowCounter >= 10){
					shooterRoot _shrt =  theOne.oneThis.oneShooterRoot;
					_shrt.UnlockAchievementById(_shrt.Achievement.StageHiddenCode[32]);
				}
				// Eases the scale toward grownScale for about one second. Because sca.x is both
				// the start and the result of each Lerp and t only reaches 0.5, it closes in
				// gradually and is then set exactly below.
				for(float j=0.0f; j<1.0f; j+=Time.deltaTime)
				{	
					if(hitPoint <= 0){
						break;
					}
					if(m_pSp == null){
						break;
					}
					m_pSp.transform.position = m_pHead.transform.position + Vector3.forward * 0.5f;
					
					sca.x = Mathf.Lerp(sca.x, grownScale, j/2);
					sca.y = sca.x;
					sca.z = sca.x;
					myCharaModelTransform.localScale = sca;

					yield return null;
				}
				
				if(hitPoint <= 0){
					break;
				}

				sca.x = grownScale;
				sca.y = sca.x;
				sca.z = sca.x;

				// The int cast truncates: 41000 + 2050/4 = 41512.5 becomes 41512.
				if(hitPointMax < 40000)
				{
					hitPointMax = (int)(hitPointMax + addMaxHP);
				}else{
					hitPointMax = (int)(hitPointMax + (addMaxHP/4));
				}

				// Heals 1000, or 250 while burning, then clamps to the new maximum.
				if(BurningTimer > 0)
				{
					hitPoint = (int)(hitPoint + (addHP/4));
				}else{
					hitPoint = (int)(hitPoint + addHP);
				}
				if(hitPoint > hitPointMax)
				{
					hitPoint = hitPointMax;
				}
			
				myCharaModelTransform.localScale = sca;
				
				// Each meal adds 50 to the base damage that Melee and SetPush use.
				damageMin = damageMin + 50;
				if(myHPUIFill != null)
				{
					myHPUIFill.fillAmount = hitPoint / hitPointMax;
					int _hitPointToInt = (int)hitPoint;
					string _text = _hitPointToInt.ToString() + "/" + hitPointMax.ToString();
					myHPUILabel.text = _text;
				}	

				// Ends the chase loop, so each coroutine run eats at most one mob.
				break;
				
			}

			yield return null;
		}
		// Common exit: clear the target, set animator code 201, restart the shot cooldown, and
		// replay the current AI state to restore agent speed and destination. The action is
		// released last.
		m_pEatTarget = null;
		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		m_fAttackCurrTime = 0.0f;
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
		yield return null;
	}
	
	void Update()
	{
		// UpdateFront always runs, but during the opening the method returns before UpdateBack.
		UpdateFront();
		
		if (m_bOpening == true) {
			return;
		}
		
		// The burn countdown stops at 0 and never goes negative.
		if(BurningTimer > 0.0f)
		{
			BurningTimer -= Time.deltaTime;
		}else{
			BurningTimer = 0.0f;
		}

		// Plays clip 5 once each time the WalkSound flag is raised, then clears it.
		if(WalkSound == true){
			audio.PlayOneShot(audioClips[5]);
			WalkSound = false;
		}

		// This cap is applied every frame, so it overrides faster speeds set by MobAITrans or
		// Cor_EatMob.
		if(BurningTimer > 0 && myNavMeshAgent != null && myNavMeshAgent.enabled==true)
		{
			if(myNavMeshAgent.speed > 2.0f)
				myNavMeshAgent.speed = 2.0f;
		}
		
		// Every 0.2 s while idle in a2InStay, a melee is started only if the hit collider is the
		// living player.
		if (Time.time > timeTo_CheckMelee) {
			if (currentSolidAction == SolidAction.none) {
				if (currentMobAIState == MobAIState.a2InStay) {
					Collider hittingCollider = null;
					hittingCollider = CheckMelee();
					if (hittingCollider != null) {
						if (hittingCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead) {
							StartCoroutine("Melee", hittingCollider);
						}
					}
				}
				// The next check is only scheduled when idle, so while busy the check is retried
				// on the next frame.
				timeTo_CheckMelee = Time.time + 0.2f;
			}
		}
		if(currentSolidAction == SolidAction.none)
		{
			if(myHPUIFill != null)
			{	
				m_fAttackCurrTime += Time.deltaTime;
				// distanceToPlayer is the value from the last think tick or Melee; within 15 units
				// the player becomes the target and the boss chases.
				if(myHPUIFill != null && distanceToPlayer < 15)
				{
					theTarget = one.oneShooterRoot.myTransform;
					if (currentMobAIState != MobAIState.a2OutToIn)
					{
						MobAITrans(MobAIState.a2OutToIn);
					}
				}
				if(m_bRun==false)
				{
					m_fCurrRunTime += Time.deltaTime;
				}
				// After 6 s of accumulated non-running idle time, a 2.5 s run burst starts.
				if(m_fCurrRunTime > m_fAgoRunTime){
					StartCoroutine(SetRun());
					m_fCurrRunTime = 0.0f;
				}
			}
			if (Time.time > timeTo_thinkMobAI) {
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				// The think interval comes from DelayOfDistance for the new distance; MobAITrans
				// zeroes it so a transition is followed by an immediate think.
				timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
				StartOnOffSightRange();
				MobAIUpdate();
				
				EatMob();

			}
		}

		UpdateBack();

	}
	
	
	/// <summary>
	/// The a2OutToIn transitions run while m_bRun is true, so the agent gets speed 5 (3 while
	/// burning). The second one, after 2.5 s, still sees the flag set, so the fast speed stays
	/// until the next a2OutToIn transition after the flag clears.
	/// </summary>
	IEnumerator SetRun()
	{
		m_bRun = true;
		MobAITrans(MobAIState.a2OutToIn);
		yield return new WaitForSeconds(2.5f);
		MobAITrans(MobAIState.a2OutToIn);
		m_bRun = false;
		yield return false;
	}

	/// <summary>
	/// Prefers the player among the CheckForward hits; otherwise it returns the first hit with a
	/// rigidbody, or null.
	/// </summary>
	protected override Collider CheckMelee()
	{
		Collider[] hittingColliders = CheckForward(1.2f,0.6f,one.layerMasks[0]);
		
		for(int i=0; i<hittingColliders.Length; ++i)
		{
			if(hittingColliders[i].GetComponent<shooterRoot>() != null)
			{
				return hittingColliders[i];
			}
		}
		
		for(int i=0; i<hittingColliders.Length; ++i)
		{
			// 근접 공격	
			if(hittingColliders[i].attachedRigidbody != null)
			{
				return hittingColliders[i];
			}
		}
		return null;
	}

	#region AI
	protected override void MobAIUpdate()
	{
		base.MobAIUpdate();
		
		// 상태 설명
		// 0 : 평소 상태
		// 1 : 적이 있을 수도 있는 상태
		// 2 : 적이 있는 상태
		
		switch(currentMobAIState)
		{
		case MobAIState.a0Stay:

			// If any JHMobMng exists in the scene, the boss skips idling and goes straight to
			// alert.
			if(FindObjectOfType<JHMobMng>() != null){
				MobAITrans(MobAIState.a1Alert);
			}
			
			else if( IsAlert() == true)
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if( waypointNumber != -1 && Time.time > timeTo_stopRestLoaming )
			{
				MobAITrans(MobAIState.a0Move);
			}
			break;
		case MobAIState.a0Move:
			
			if( IsAlert() == true)
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if( IsDestined() == true )
			{
				
				// Two separate 2% rolls, the second only if the first fails, so clip 0 plays about
				// 2% of the time and clip 3 about 1.96%.
				if(Random.Range(0,100) < 2){
					audio.PlayOneShot(audioClips[0]);
				}else if(Random.Range(0,100) < 2){
					audio.PlayOneShot(audioClips[3]);
				}
				
				MobAITrans(MobAIState.a0Stay);
			}
			else if(Random.Range(0,4) == 0 )
			{
				timeTo_stopRestLoaming = Time.time + 2.0f;
				waypointNumber --;
				if( waypointNumber == -1 ) {
					waypointNumber = myMobWaypointSet.waypoints.Length - 1;
				}
				MobAITrans(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1Stay:
			
			if( IsAlert() == true)
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if( Time.time > timeTo_timeOut)
			{
				MobAITrans(MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Move:
			
			if( IsAlert() == true)
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if( IsDestined() == true )
			{
				if(Random.Range(0,100) < 2){
					audio.PlayOneShot(audioClips[0]);
				}else if(Random.Range(0,100) < 2){
					audio.PlayOneShot(audioClips[3]);
				}
				
				MobAITrans(MobAIState.a1Stay);
			}
			else if( one.oneShooterRoot.isDead == true )
			{
				MobAITrans(MobAIState.a1MoveBack);
			}
			break;
		case MobAIState.a1MoveBack:
			
			if( IsAlert() == true)
			{
				MobAITrans(MobAIState.a1Alert);
			}
			else if( IsDestined() == true)
			{
				MobAITrans(MobAIState.a0Stay);
			}
			break;
		case MobAIState.a1Alert:

			// After the alert timeout the player is taken as target if closer than range_close
			// (0.4) or a JHMobMng exists. With a target it chases, otherwise it moves to
			// theDestination.
			if (theTarget != null) {
				CheckSight(theTarget, range_limit);
			} else {
				IsAlert();
			}
			if( Time.time > timeTo_timeOut)
			{
				if(distanceToPlayer < range_close){
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if(FindObjectOfType<JHMobMng>() != null){
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				if (theTarget != null) {
					MobAITrans(MobAIState.a2OutToIn);
				}else{
					MobAITrans(MobAIState.a1Move);
				}
			}
			break;
			
		case MobAIState.a2InStay:
			
			// A result of exactly -2 sends it home; a result of 0 or less, or of range_attack (7)
			// or more, resumes the chase.
			float rr2 = CheckSight(theTarget, range_limit);
			if( rr2 == -2.0f )
			{
				MobAITrans( MobAIState.a1MoveBack );
			}
			else if( rr2 <= 0.0f || rr2 >= range_attack )
			{
				MobAITrans( MobAIState.a2OutToIn );
			}
			break;
			
		case MobAIState.a2OutToIn:
			
			// Between 0 and 1 units it shoves, and SetPush returns at once if busy. From 1 to
			// range_attack, once the cooldown has elapsed, it shoots if it faces the target;
			// otherwise it chases while the target was seen within 10 s, else it rests on arrival.
			float rr3 = CheckSight(theTarget, range_limit);
			if( rr3 == -2.0f )
			{
				MobAITrans( MobAIState.a1MoveBack );
			}
			else if( rr3 > 0.0f && rr3 < 1.0f )
			{
				StartCoroutine(SetPush());
			}
			else if( rr3 >= 1.0f && rr3 <= range_attack && m_fAttackCurrTime > m_fAttackAgoTime)
			{
				Vector3 dir = theTarget.position - transform.position;
				Quaternion rot = Quaternion.LookRotation(dir, Vector3.up);
				Vector3 forward = transform.forward;
				Quaternion rot2 = Quaternion.LookRotation(forward, Vector3.up);
				// The angle between the direction to the target and the current forward; e.g. at
				// 10 degrees off it only re-chases, though the cooldown is re-rolled either way.
				float rr4 = Quaternion.Angle( rot, rot2 );
				if(rr4 < 5.0f)
				{
					ShotBullet();
					m_fAttackAgoTime = Random.Range(1.0f,5.0f);
				}else{
					MobAITrans( MobAIState.a2OutToIn );
					m_fAttackAgoTime = Random.Range(1.0f,5.0f);
				}
			}
			// In Point
			else if( Time.time < lastSawTime+10.0f )
			{
				MobAITrans( MobAIState.a2OutToIn );
			}
			else if( IsDestined() == true )
			{
				MobAITrans( MobAIState.a1Stay );
			}
			break;
			
		// error
		default:
			Debug.Log("error");
			break;
			
		}
	}

	/// <summary>
	/// Sets the agent, aim-point state, rotation mode and turn speed for the new state, then
	/// records the state and zeroes the think timer. Re-entering the same state refreshes these,
	/// which is how the coroutines restore movement when they end.
	/// </summary>
	protected override void MobAITrans(MobAIState stState)
	{		
		switch(stState)
		{
		case MobAIState.a0Stay:
			theTarget = null;
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1;
			break;
		case MobAIState.a0Move:
			
			// With a JHMobMng present nothing is set up here, but the state is still recorded as
			// a0Move below.
			if(FindObjectOfType<JHMobMng>() != null){
				break;
			}
			
			timeTo_timeOut = Time.time + 100.0f;
			// 원래는 랜덤으로 가는데 경유지는 함정이 생기는 지점들로 하도록 아예 방침을 튼다.
			moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
			
			waypointNumber ++;
			if( waypointNumber == myMobWaypointSet.waypoints.Length ){
				waypointNumber = 0;
			}
			
			theDestination = moveBackPosition;
			
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed = 2;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 1;
			break;
		case MobAIState.a1Stay:
			timeTo_timeOut = Time.time + 4.0f;
			theTarget = null;
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1;
			break;
		case MobAIState.a1Move:
			timeTo_timeOut = Time.time + 20.0f;
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.speed = 2;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		case MobAIState.a1MoveBack:
			
			timeTo_timeOut = Time.time + 100.0f;
			theDestination = moveBackPosition;
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.speed = 2;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 4;
			break;
		case MobAIState.a1Alert:
			// This reads the previous state, since currentMobAIState is only overwritten at the
			// end: 1 s after a0 states and 0.4 s after a1 states.
			switch(currentMobAIState)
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
				Debug.Log("warning");
				break;
			}
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 4;
			Warning();
			break;
			
		case MobAIState.a2InStay:
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed =4;
			break;
		case MobAIState.a2OutToIn:
			timeTo_timeOut = Time.time + 20.0f;
			// Needs theTarget to be set. The destination is captured at this moment, so the chase
			// point only updates when this state is entered again.
			theDestination = theTarget.position;
			if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
				myNavMeshAgent.speed = 2;
				// Chase speed is 2, or 5 during a run burst, or 3 during a run burst while
				// burning.
				if(m_bRun==true)
				{
					if(BurningTimer > 0.0f)
					{
						myNavMeshAgent.speed = 3;
					}else{
						myNavMeshAgent.speed = 5;
					}
				}
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 6;
			break;

		// error
		default:
			Debug.Log("error");
			break;
		}
		currentMobAIState = stState;
		
		timeTo_thinkMobAI = 0;
	}
	protected override void MecanimMoveBT()
	{
		base.MecanimMoveBT_Speed();
	}
	
	#endregion
	


	/// <summary>
	/// Started from Update against the player. It winds up for 0.3 s (0.1 when crawling), then hits
	/// only if the player is within 1.2 units (or for vampire or scythe types). The damage is
	/// damageMin plus -10..10 with the base values, since Random.Range with ints excludes the upper
	/// bound. Each landed hit heals the boss 1000 HP, or 100 while burning.
	/// </summary>
	protected override IEnumerator Melee(Collider hittingCollider) 
	{
		if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
			myNavMeshAgent.Stop();
		}
		int random = Random.Range(0,2);
		if(isCrawlZombie == true){
			random = 3;
		}else{
			if(myAnimation != null)
				myAnimation.Stop();
		}
		if(myAnimation != null)
		{
			if( random == 0 ) {
				myAnimation.Play(melee1AnimationName);
			}else if( random == 1 ) {
				myAnimation.Play(melee2AnimationName);
			}
		}
		else if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 120);
		}
		audio.PlayOneShot(audioClips[4]);
		
		float delay = 0.3f;
		if(isCrawlZombie == true){
			delay = 0.1f;
		}
		yield return new WaitForSeconds(delay);
		
		delay = 0.3f;
		// For this boss's own type the recovery delay stays at 0.3 s.
		if(myMobType == MobType.vampire || myMobType == MobType.golam || myMobType == MobType.scythe){
			delay = 0.8f;
		}
		
		if (hittingCollider != null) {
			if (hittingCollider.GetComponent<shooterRoot>() != null) {
				if(myMobType == MobType.golam){
					SendMessage("ActiveEffect");
				}
				
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				
				if(distanceToPlayer < 1.2f || myMobType == MobType.vampire || myMobType == MobType.scythe)
				{
					one.oneShooterRoot.StartHit(transform.position, (int)AttackType.melee, 0, damageMin + Random.Range(damageRandom * -1,damageRandom+1));
					
					if(BurningTimer > 0.0f)
					{
						hitPoint = (int)(hitPoint + 100);
					}else{
						hitPoint = (int)(hitPoint + 1000);
					}
					if(hitPoint > hitPointMax)
					{
						hitPoint = hitPointMax;
					}
				}
				
				// The melee action is claimed only after the hit; if another action already holds
				// it, the method exits without the recovery steps.
				if( currentSolidAction != SolidAction.none ) {
					yield break;
				}
				currentSolidAction = SolidAction.melee;
			}
			// MvO_Barrel
			else if(hittingCollider.attachedRigidbody != null) {

				// Non-player rigidbody targets: barrels, fences and artifacts are pushed or hit,
				// and rescue bots take melee damage. Each hit sets a 0.6 s recovery.
				MvO_Barrel thisMvO_Barrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if( thisMvO_Barrel != null ) {
					
					// The base push is forward plus up. random 1 adds 2 to the right, 0 adds 2 to
					// the left, and any other value adds another unit forward.
					Vector3 pushingVector = 
						transform.forward * 1.0f +
							Vector3.up * 1.0f;
					if( random == 1 ) {
						pushingVector += transform.right * 2.0f;
					}else if( random == 0 ) {
						pushingVector -= transform.right * 2.0f;
					}else{
						pushingVector += transform.forward * 1.0f;
					}
					
					thisMvO_Barrel.MeleeHitMe(pushingVector);
					
					delay = 0.6f;
				}
				
				MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if( thisFence != null ) {
					
					Vector3 pushingVector = 
						transform.forward * 1.0f +
							Vector3.up * 1.0f;
					thisFence.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				
				Artifact thisArtifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if( thisArtifact != null ) {
					thisArtifact.MeleeHitMe();
					delay = 0.6f;
				}
				
				// 구조봇 아군 공격
				ShootableObject thisShootableObject = hittingCollider.attachedRigidbody.GetComponent<ShootableObject>();
				if(thisShootableObject != null && thisShootableObject.myShotMaster != null) {
					RescueBot thisRescueBot = thisShootableObject.myShotMaster.GetComponent<RescueBot>();
					if(thisRescueBot != null) {
						thisRescueBot.HitByMelee(damageMin + Random.Range(damageRandom * -1,damageRandom+1),this);
					}
				}
			}
		}
		
		// After recovery it sets animator code 201, replays the state and releases the action.
		yield return new WaitForSeconds(delay);
		
		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}
	
	/// <summary>
	/// Drops 3 to 5 item cases 0.2 s apart, each one unit up plus a random unit-sphere offset. In
	/// the Harbor5 scene the clear event fires 3 s later.
	/// </summary>
	IEnumerator Finish()
	{
		Finished = true;
		
		int items = Random.Range(3,6);
		
		for (int i = 0; i < items; i++) {
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position + Vector3.up * 1.0f + Random.onUnitSphere);
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(3.0f);
		if(Application.loadedLevelName == "Harbor5"){
			GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Harbor2>().Do();
		}
	}
	
	#region HIT

	public override void StartHit(float damage, AttackType attackType, Vector3 fromPosition)
	{
		// Hits are ignored during any solid action other than none, melee or dontMove.
		if(currentSolidAction != SolidAction.none && currentSolidAction != SolidAction.melee && currentSolidAction != SolidAction.dontMove){
			return;
		}
		if(BurningTimer > 0.0f)
		{
			// Burning multiplies the damage by 1.5, so 2000 becomes 3000.
			damage = damage * 1.5f;
		}
		
		hitPoint -= damage;
		if(hitPoint < 0)
		{
			hitPoint = 0f;
		}
		if(myHPUIFill != null)
		{
			myHPUIFill.fillAmount = hitPoint / hitPointMax;
			int _hitPointToInt = (int)hitPoint;
			string _text = _hitPointToInt.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = _text;
		}

		Vector3 dir = transform.position - fromPosition;
		dir.y = 0;
		dir.Normalize();
		
		timeOf_lastWarning = Time.time;
		if(hitPoint > 0)
		{

		}
		else
		{
			// While animator code 120, 121 or 122 is set, death is not processed. hitPoint stays
			// 0, so the next accepted hit comes back here.
			if(myAnimator.GetInteger("codeNumber") == 120 || myAnimator.GetInteger("codeNumber") == 121 || myAnimator.GetInteger("codeNumber") == 122)
			{
				return;
			}
			
			// Stopping by name works because these coroutines were started with their name
			// strings.
			StopCoroutine("Gaze");
			m_pEatTarget = null;
			StopCoroutine("Cor_EatMob");
			StopCoroutine("CorShot");
			
			shooterRoot _shrt = theOne.oneThis.oneShooterRoot;
			myShootableObject.LockOffMe();


			if(Application.loadedLevelName == "Harbor5"){
				_shrt.SetCameraPivotForBossFinale(transform);
			}
			
			_shrt.StartBGMFadeOut(1);
			
			
			if (Finished == false) {
				StartCoroutine(Finish());
			}

			// With a nav agent the mob dies through HitDie, code 3 for bullets and 4 for the
			// listed melee and explosion types; without one it is destructed directly.
			if(myNavMeshAgent != null)
			{
				switch(attackType)
				{
				case AttackType.bullet: StartCoroutine(HitDie( 3, dir, audioClips[1] )); break;
				case AttackType.explosion: StartCoroutine(HitDie( 4, dir, audioClips[1] ));	break;
				case AttackType.melee: StartCoroutine(HitDie( 4, dir, audioClips[1] ));	break;
				case AttackType.meleeF: StartCoroutine(HitDie( 4, dir, audioClips[1] )); break;
				case AttackType.dash: StartCoroutine(HitDie( 4, dir, audioClips[1] )); break;
				default: Debug.Log("error"); break;
				}
			}
			else
			{
				HitDestruct();
			}
		}
	}


	#endregion
	
	void ShotBullet()
	{
		if(theTarget == null) {
			return;
		}
		
		StartCoroutine("CorShot");
	}
	
	/// <summary>
	/// Claims the action, almost stops the agent and turns fast toward the aim with animator code
	/// 121. After 0.05 s it spawns the shot and starts Gaze, then waits until the shot object is
	/// destroyed before cleaning up like Cor_EatMob.
	/// </summary>
	IEnumerator CorShot()
	{
		currentSolidAction = SolidAction.melee;
		if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
			myNavMeshAgent.speed = 0.1f;
		}
		currentSetRotationState = SetRotationState.toAim;
		rotateSpeed = 15;
		audio.PlayOneShot(audioClips[4]);
		Debug.Log("Take my Tentacle!!!!");
		myAnimator.SetInteger("codeNumber", 121);

		// pos is the forward direction flattened and normalized, e.g. forward (0.6, 0.8, 0) gives
		// (1, 0, 0); the shot receives it as targetPos.
		Vector3 pos = (transform.forward * 1f);
		pos.y = 0.0f;
		pos.Normalize();
		
		yield return new WaitForSeconds(0.05f);
		
		// Spawns one unit along world +Z and half a unit above the mob, with the mob's rotation.
		m_pShotObject = Instantiate(m_pShop, transform.position + Vector3.forward + Vector3.up * 0.5f, transform.rotation) as GameObject;
		
		PrefabSettings _Settings = m_pShotObject.GetComponent<PrefabSettings>();
		_Settings.Target = theTarget.transform.gameObject;
		m_pShotObject.transform.FindChild("Ball").GetComponent<JHAgariCollisionBehaviour>().bNonTarget = true;
	
		m_pShotObject.transform.FindChild("Ball").GetComponent<JHAgariCollisionBehaviour>().m_pWather = gameObject;
		m_pShotObject.transform.FindChild("Ball").GetComponent<JHAgariCollisionBehaviour>().targetPos = pos;
		StartCoroutine("Gaze");
		yield return new WaitForSeconds(0.25f);
		while (true) {
			
			if(m_pShotObject == null){
				break;
			}
			yield return null;
		}
		isGazeing = false;
		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		m_fAttackCurrTime = 0.0f;
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
		yield return null;
	}

	/// <summary>
	/// A close-range shove: 0.3 s windup, then damageMin plus -10..10 to the player, then 0.3 s
	/// recovery.
	/// </summary>
	IEnumerator SetPush()
	{
		if(currentSolidAction != SolidAction.none){
			yield break;
		}
		currentSolidAction = SolidAction.melee;
		if(myNavMeshAgent != null && myNavMeshAgent.enabled==true){
			myNavMeshAgent.Stop();
		}
		myAnimator.SetInteger("codeNumber", 120);
		yield return new WaitForSeconds(0.3f);
		float damageRandom2 = damageMin + Random.Range(damageRandom * -1,damageRandom+1);

		one.oneShooterRoot.StartHit(transform.position, (int)AttackType.melee, 0, damageRandom2);

		yield return new WaitForSeconds(0.3f);
		if(myAnimator != null){
			myAnimator.SetInteger("codeNumber", 201);
		}
		MobAITrans(currentMobAIState);
		currentSolidAction = SolidAction.none;
	}

	void HitByExplosion(Explosion thisExplosion)
	{
		Vector3 _ExplosionPos = thisExplosion.effect_warning.transform.position;
		// Damage is the larger of 2000 and 10% of current HP, doubled within radiusOf1st; at 30000
		// HP that is 3000, or 6000 close in.
		float tempDamage = Mathf.Max(2000f, hitPoint * 0.1f);
		
		if(Vector3.Distance(transform.position, _ExplosionPos) < thisExplosion.radiusOf1st)
		{
			tempDamage = tempDamage * 2.0f;
		}

		StartHit(tempDamage, AttackType.explosion, _ExplosionPos);
		// The burn starts after StartHit, so the 1.5x multiplier applies to this explosion only if
		// the boss was already burning.
		BurningTimer = 3.0f;
		EffectBurning.Play();
		
		if(myHPUIFill != null)
		{
			myHPUIFill.fillAmount = hitPoint / hitPointMax;
			int _hitPointToInt = (int)hitPoint;
			string _text = _hitPointToInt.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = _text;
		}
	}
}
