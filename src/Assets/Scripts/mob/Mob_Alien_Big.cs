/*
 * A boss alien enemy built on Mob. It takes its boss stats from a level, shows a boss HP bar
 * unless it is the weak variant, and each frame runs timer-driven melee checks, AI thinking and
 * egg lobbing. Update runs in this order: UpdateFront, the jump-melee cooldown, JumpGravity, melee
 * checks every 0.2 s, MobAIUpdate on a distance-based schedule, egg spawning, then UpdateBack.
 * MobAIUpdate chooses transitions, and MobAITrans applies each state's navigation, aim and
 * rotation settings. Melee and JumpMelee keep currentSolidAction set while they run, which pauses
 * the melee checks and AI thinking until they reset it to none. StartHit applies damage, shortens
 * the jump-melee cooldown as HP falls, and at zero HP starts HitDie, which calls Die and then
 * drops items.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Alien_Big : Mob {

	
	/// <summary>
	/// One-shot flag. SetParameter clears it, and the first Update sets it, locks the target onto
	/// the player, starts FixedSky and snaps the model's rotation toward the player.
	/// </summary>
	bool m_bFix;


	//-------------------------------
	private	bool		m_bJumpMelee;
	/// <summary>
	/// Seconds counted toward arming the jump melee. It only advances while m_bJumpMelee is false
	/// and returns to 0 each time it passes m_fJumpMeleeAgoTime.
	/// </summary>
	private float		m_fJumpMeleeCurrTime;
	/// <summary>
	/// Cooldown threshold in seconds. StartHit rewrites it as remaining HP fraction × 10, floored
	/// at 4: full HP gives 10 s, 60% gives 6 s, and 25% gives 2.5, which is raised to 4.
	/// </summary>
	private float		m_fJumpMeleeAgoTime = 10f;
	//-------------------------------
	
	private bool					m_bJumpState;
	/// <summary>
	/// The jump runs on its own clock. m_fDT only grows while m_bJump is set, m_fJumpDT holds the
	/// m_fDT value at the start of the current phase, and m_bJumpState is true while rising and
	/// false while falling.
	/// </summary>
	private float					m_fJumpDT;
	private float					m_fDT;
	private bool					m_bJump;

	
	/// <summary>
	/// Set in Start for the level named "Abyss001" before base.Start runs. The weak variant skips
	/// the boss banner, the HP bar and egg spawning.
	/// </summary>
	public bool isWeak;
	float m_fTurnTime = 0.0f;
	
	// 경고로

	public GameObject m_pWarning;
	/// <summary>
	/// Prefabs cloned at the player's position when JumpMelee begins, to mark where the leap will
	/// land.
	/// </summary>
	public GameObject m_pWarningRing;
	
	
	/// <summary>
	/// Egg damage values set in SetParameter and copied into every Grenade spawned by SpawnEgg.
	/// ObscuredFloat keeps them obscured in memory.
	/// </summary>
	ObscuredFloat eggDamage2nd;
	ObscuredFloat eggDamage1st;
	public GameObject egg0;
	
	/// <summary>
	/// timeToSpawnEgg is the earliest time the next egg may fire. phaseOfSpawnEgg counts eggs in
	/// the current burst and wraps back to 0 when the burst ends.
	/// </summary>
	float timeToSpawnEgg = 0.0f;
	byte phaseOfSpawnEgg = 0;

	/// <summary>
	/// isWeak is decided before base.Start and before the UI block, because both the HP bar setup
	/// and later egg spawning depend on it.
	/// </summary>
	protected override void Start() {
		if( Application.loadedLevelName == "Abyss001" ){
			isWeak = true;
		}
		
		base.Start();
		
		myMobType = MobType.alien_Boss;
		
		// The agent is stopped from turning the transform, so facing is driven only by
		// currentSetRotationState and the rotation handling.
		myNavMeshAgent.updateRotation = false;
		
		
		
		preciseTimeToTurnSight = Random.Range(2.1f, 5.1f);

		if( !isWeak ){
			// Entries 8 and 9 of the boss-name string store feed the intro comment, and entry 9
			// also labels the boss UI.
			string[] strings = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
			
			StartCoroutine( theOne.oneThis.oneShooterRoot.StageStartComment( strings[8], strings[9], true, 0.4f, 1.0f, 1.0f  ) );
			theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel( 1.0f, 2.0f, false );		
			
			GameObject BossUI = theOne.oneThis.oneShooterRoot.SetUISet_Boss( theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[9] );
			
			myHPUIFill = BossUI.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
			myHPUILabel = BossUI.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
			
			// The bar shows hitPoint / hitPointMax. At level 10 a fresh boss reads 5800/5800 with
			// fill 1.
			myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
			string hp2String = ((int)hitPoint).ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = hp2String;
		}
		
		
		
		
		// A hostile spawn targets the player and starts chasing at once. Otherwise it starts
		// walking back in a1MoveBack.
		if (isInitiallyHostile) {
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			MobAITrans(MobAIState.a2OutToIn);
		} else {
			MobAITrans(MobAIState.a1MoveBack);
		}
	}
	
	/// <summary>
	/// All values scale linearly with level. For example, level 10 gives hitPointMax 5800,
	/// damageMin 150, egg damage 200 / 100 and 1000 experience. Every field is assigned before
	/// base.SetParameter is called.
	/// </summary>
	protected override void SetParameter(int level) {
		hitPointMax = 5000 + level * 80;
		damageMin = 100 + level * 5;
		damageRandom = 10;
		
		eggDamage2nd = 50 + level * 5;
		eggDamage1st = 100 + level * 10;
		
		// Starts negative and reaches 0 at level 50. For example, level 10 gives -0.4.
		evasionRate = -0.5f + 0.01f * (float)level;
		
		range_limit = 7.0f;
		range_normal = 6.0f;
		range_attack = 3.0f;
		range_close = 0.4f;
		
		helpRange = 4.0f;
		
		experiencePoint = 200+ 80 * level;
		
		m_bBigMob = true;
		
		m_bFix = false;
		
		base.SetParameter(level);
	}
	
	private void Update() {
		
		base.UpdateFront();
		
		//------------------------------------
		if( !m_bJumpMelee ){
			// The cooldown only counts while the jump melee is not armed. JumpMelee clears
			// m_bJumpMelee when it ends, which restarts the count from 0.
			m_fJumpMeleeCurrTime +=	Time.deltaTime;
			if( m_fJumpMeleeCurrTime > m_fJumpMeleeAgoTime ){
				m_fJumpMeleeCurrTime = 0f;
				m_bJumpMelee = true;
			}
		}		
		//------------------------------------
		
		
		JumpGravity();
		
		// Runs once after SetParameter has cleared m_bFix. It forces aim at the player and turns
		// the model to face them immediately.
		if( !m_bFix ){
			m_bFix = true;
			
			theTarget = one.oneShooterRoot.myTransform;
			currentSetRotationState = SetRotationState.toAim;
			
			StartCoroutine(FixedSky());
			
			Vector3 LookVec = theTarget.position - transform.position;
			Quaternion lookRot = Quaternion.LookRotation(LookVec, Vector3.up);
			myRotateTransform.localRotation = lookRot;
		}
		
		
		// Checked every 0.2 s, and only when no solid action is running and the state is a2InStay
		// or a2OutToIn. While the jump melee is armed, the 12-unit probe replaces the 3-unit one.
		if (Time.time > timeTo_CheckMelee && currentSolidAction == SolidAction.none) {
			if ( currentMobAIState == MobAIState.a2InStay || currentMobAIState == MobAIState.a2OutToIn ) {
				Collider hittedCollider = null; 
				
				if(!m_bJumpMelee) {
					hittedCollider = CheckMelee();	
					
					if (hittedCollider != null && hittedCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead) {
						StartCoroutine("Melee", hittedCollider);
					}
				} else {
					hittedCollider = CheckJumpMelee();
					
					if ( hittedCollider != null && hittedCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead) {
						StartCoroutine("JumpMelee", hittedCollider);
					}
				}

			}
			
			timeTo_CheckMelee = Time.time + 0.2f;
		}
		
		// The think interval comes from DelayOfDistance(distanceToPlayer). Separately, m_bFixed (a
		// different field from m_bFix) suppresses state changes.
		if (currentSolidAction == SolidAction.none && Time.time > timeTo_thinkMobAI) {
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
			
			StartOnOffSightRange();
			
			if (!m_bFixed) {
				MobAIUpdate();
			}
		}
		
		// Eggs start below 70% HP while alive and not weak. The burst length compared is drawn
		// from 3–5 on each call. Mid-burst eggs are 0.4 s apart, and a finished burst waits 4–8 s,
		// or 2–4 s below 30% HP. For example, with a burst length of 3, phase goes 1, 2, 3, then 4
		// resets it to 0.
		if ((float)hitPoint < (float)hitPointMax * 0.7f && Time.time > timeToSpawnEgg && (float)hitPoint > 0.0f && !isWeak) {
			int nextTurn = Random.Range(2, 4);
			nextTurn = Random.Range(3, 6);
			if (phaseOfSpawnEgg >= nextTurn) {
				int delay = Random.Range(4, 9);
				if ((float)hitPoint < (float)hitPointMax * 0.3f) {
					delay = Random.Range(2, 5);
				}
				timeToSpawnEgg = Time.time + delay; // 알을 다 쏘고 딜레이
			} else {
				timeToSpawnEgg = Time.time + 0.4f; // 알을 쏘는 간격
			}
			
			// A new burst needs rotateSpeed ≥ 2. a0Stay, a0Move and a2OutToIn set it to 1, so
			// those states cannot start a burst, but a burst already running continues.
			if (phaseOfSpawnEgg != 0 || rotateSpeed >= 2.0f) {
				phaseOfSpawnEgg++;
				if (phaseOfSpawnEgg >= nextTurn + 1) {
					phaseOfSpawnEgg = 0;
				}
				
				SpawnEgg();
			}
		}
		
		base.UpdateBack();
	}
	
	/// <summary>
	/// Probes forward with CheckForward(3.0, 0.6). It returns the player's collider first, then the
	/// first collider with a rigidbody, or null when nothing qualifies.
	/// </summary>
	protected override Collider CheckMelee() {
		Collider[] colliders = CheckForward(3.0f, 0.6f, one.layerMasks[0]);
		
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].GetComponent<shooterRoot>() != null) {
				return colliders[i];
			}
		}
		
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].attachedRigidbody != null) {
				return colliders[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same selection as CheckMelee with a 12-unit reach. It also re-paths the agent to theTarget
	/// on every check, so theTarget must be set.
	/// </summary>
	protected Collider CheckJumpMelee() {
		Collider[] colliders = CheckForward(12.0f, 0.6f, one.layerMasks[0]);
		
		theDestination = theTarget.position;
		if(	myNavMeshAgent.enabled ){
			myNavMeshAgent.SetDestination(theDestination);
		}
		
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].GetComponent<shooterRoot>() != null) {
				return colliders[i];
			}
		}
		
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i].attachedRigidbody != null) {
				return colliders[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Hits are ignored during any solid action other than melee or dontMove, such as dead, and
	/// explosion damage is ignored entirely. HP is clamped at 0, and the HP bar updates only when
	/// it exists.
	/// </summary>
	public override void StartHit(float damage, AttackType attackType, Vector3 fromPosition) {
		if (currentSolidAction != SolidAction.none && currentSolidAction != SolidAction.melee && currentSolidAction != SolidAction.dontMove) {
			return;
		}
		
		if (attackType == AttackType.explosion) {
			return;
		}
		
		hitPoint -= damage;
		
		if ((float)hitPoint < 0.0f) {
			hitPoint = 0.0f;
		}
		
		if (myHPUIFill != null) {
			myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
			string hp2String = ((int)hitPoint).ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = hp2String;
		}
		//------------------------------------------------
		float fPer = ((float)hitPoint/(float)hitPointMax) * 10.0f;
		if( fPer < 4f ){
			fPer = 4f;
		}
		m_fJumpMeleeAgoTime = fPer;
		//------------------------------------------------
		
		Vector3 hittedPosition = transform.position - fromPosition;
		
		// Flattening to the horizontal plane keeps the ragdoll push from HitDie level.
		hittedPosition.y = 0.0f;
		hittedPosition.Normalize();
		
		timeOf_lastWarning = Time.time;
		isGazeing = false;
		
		// A surviving hit changes nothing further.
		if ((float)hitPoint > 0f) {
		} else {
			// meleeF and dash pass fixed ragdoll codes 5 and 4. Code 0 lets HitDie pick 0–3 at
			// random. Without a nav agent the mob is destroyed through HitDestruct instead.
			if (myNavMeshAgent != null) {
				switch (attackType) {
				case AttackType.bullet :
					StartCoroutine(HitDie(0, hittedPosition, audioClips[1]));
					break;
				case AttackType.explosion :
					StartCoroutine(HitDie(0, hittedPosition, audioClips[1]));
					break;
				case AttackType.melee :
					StartCoroutine(HitDie(0, hittedPosition, audioClips[1]));
					break;
				case AttackType.meleeF:
					StartCoroutine(HitDie(5, hittedPosition, audioClips[1]));
					break;
				case AttackType.dash :
					StartCoroutine(HitDie(4, hittedPosition, audioClips[1]));
					break;
				default :
					Debug.Log("error");
					break;
				}
			} else {
				HitDestruct();
			}
		}
	}
	
	/// <summary>
	/// The first strike waits up to 1 s, or until HitOn is set elsewhere, then lands. A second
	/// HitOn within the next window lands a second strike. Dying mid-swing ends the coroutine
	/// early.
	/// </summary>
	protected override IEnumerator Melee(Collider hittingCollider) {
		if (currentSolidAction != SolidAction.none)
			yield return false;
		
		currentSolidAction = SolidAction.melee;
		
		HitOn = false;
		
		if (myNavMeshAgent.enabled) {
			myNavMeshAgent.Stop();
		}
		
		int random = Random.Range(0, 2);
		
		if (myAnimation != null) {
			myAnimation.Stop();
		}
		
		if (myAnimation != null) {
			if (random == 0) {
				myAnimation.Play(melee1AnimationName);
			} else if (random == 1) {
				myAnimation.Play(melee2AnimationName);
			}
		} else if (myAnimator != null) {
			// With an Animator, a swing already at 120 or 121 flips to the other code, so repeated
			// swings alternate.
			if (myAnimator.GetInteger("codeNumber") == 120) {
				myAnimator.SetInteger("codeNumber", 121);
			} else if (myAnimator.GetInteger("codeNumber") == 121) {
				myAnimator.SetInteger("codeNumber", 120);
			} else if (random == 0) {
				myAnimator.SetInteger("codeNumber", 120);
			} else if (random == 1) {
				myAnimator.SetInteger("codeNumber", 121);
			}
		}
		
		if (audioClips[2] != null) {
			audio.PlayOneShot(audioClips[2]);
		}
		
		float delay = 1.0f;
		
		if(isCrawlZombie){
			delay = 0.1f;	// 좀비들 공격하는 딜레이
		}
		float timeuntil = Time.time + delay;
		
		while (Time.time < timeuntil && HitOn == false) {
			if (hitPoint == 0.0f) {
				yield break;
			}
			yield return null;
		}	
		
		HitOn = false;
		
		delay = 1.0f;
		
		if (hittingCollider != null) {
			
			if (hittingCollider.GetComponent<shooterRoot>() != null) {
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				if (distanceToPlayer < 4.0f) {
					// Damage is damageMin + Random.Range(-damageRandom, damageRandom + 1). With
					// damageMin 150 and damageRandom 10 this gives 140–161. The player must still
					// be within 4 units when the strike lands.
					one.oneShooterRoot.StartHit( 
						transform.position, 
						2, 
						0f,
						(float)damageMin + Random.Range((float)damageRandom * -1.0f, (float)damageRandom + 1.0f)
					);
				}
			} else if(hittingCollider.attachedRigidbody != null){
				
				// Barrels are pushed forward and up, with 2 units sideways whose sign comes from
				// the same coin flip as the animation. Any struck prop shortens the next window to
				// 0.6 s.
				MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if (thisBarrel != null) {
					Vector3 pushingVector = transform.forward*1.0f + Vector3.up*1f;
					if (random == 1) {
						pushingVector += transform.right*2;
					} else if (random == 0) {
						pushingVector -= transform.right*2;
					} else {
						pushingVector += transform.forward*1;
					}
					thisBarrel.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				
				MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if (thisFence != null) {
					Vector3 pushingVector = transform.forward * 1.0f + Vector3.up * 1.0f;
					thisFence.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				
				Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if (artifact != null) {
					artifact.MeleeHitMe();
					delay = 0.6f;
				}
			}
		}
		
		// Second window. It ends at timeout or at the next HitOn, and only a HitOn triggers the
		// second strike below.
		timeuntil = Time.time + delay;
		
		while (Time.time < timeuntil && HitOn == false) {
			if (hitPoint == 0.0f) {
				yield break;
			}
			yield return null;
		}
		
		if (HitOn == true) {
			HitOn = false;
			
			if (hittingCollider != null) {
				if (hittingCollider.GetComponent<shooterRoot>() != null) {
					distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
					if (distanceToPlayer < 4.0f) {
						one.oneShooterRoot.StartHit( 
							transform.position, 
							1, 
							0f,
							(float)damageMin + Random.Range((float)damageRandom * -1.0f, (float)damageRandom + 1.0f)
						);
					}
				} else if(hittingCollider.attachedRigidbody != null){
					
					MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
					if (thisBarrel != null) {
						Vector3 pushingVector = transform.forward*1 + Vector3.up;
						if (random == 1) {
							pushingVector += transform.right*2;
						} else if (random == 0) {
							pushingVector -= transform.right*2;
						} else {
							pushingVector += transform.forward*1;
						}
						thisBarrel.MeleeHitMe(pushingVector);
						delay = 0.6f;
					}
					
					MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
					if (thisFence != null) {
						Vector3 pushingVector = transform.forward*1 + Vector3.up;
						thisFence.MeleeHitMe(pushingVector);
						delay = 0.6f;
					}
					
					Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
					if (artifact != null) {
						artifact.MeleeHitMe();
						delay = 0.6f;
					}
				}
			}
		}
		
		// Code 201 ends the attack pose, and JumpMelee uses the same code. Re-entering the current
		// state reapplies its settings and zeroes the think timer.
		if (myAnimator != null) {
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		currentSolidAction = SolidAction.none;
		
		MobAITrans(currentMobAIState);
	}
	
	/// <summary>
	/// Moves only the model child vertically, at most once per frame. Landing is detected when the
	/// model's world y reaches 0, so ground is taken to be at y 0.
	/// </summary>
	void JumpGravity()
	{
		if( !m_bJump ) return;
		
		
		Vector3 vPos = myCharaModelTransform.transform.position;
		
		m_fDT +=	Time.deltaTime;
		
		if( !m_bJumpState ){
			// Falling speed grows at 155.8 units/s². Starting from a peak of about 5.3, the model
			// drops in roughly 0.26 s, depending on frame rate.
			float fHeight = (150f + 5.8f )* (m_fDT-m_fJumpDT);

			vPos.y -= fHeight * Time.deltaTime;

			

			if( vPos.y <= 0f ){
				vPos.y = 0f;
				m_bJump = false;
			}
		}else{
			// Rising speed starts at 50 and drops by 235.8 units/s². Upward motion stops after
			// about 0.21 s, giving a peak of about 5.3 units.
			float fHeight = 50f - ( 785.8f-550f ) * (m_fDT-m_fJumpDT);
			
			float fHeight2 = fHeight;
			if( fHeight2 < 0f ){
				fHeight2 = 0f;
			}
			
			vPos.y += fHeight2 * Time.deltaTime;

			// The rising phase lasts until the unclamped speed reaches -100, about 0.64 s after
			// the jump starts, so the model hangs at the peak for roughly 0.43 s before falling.
			if( fHeight <= -100f ){
				m_fJumpDT = m_fDT;
				m_bJumpState = false;

			}
		
		}
		
		myCharaModelTransform.transform.position = vPos;
	}
	
	/// <summary>
	/// Ignored while a jump is already running. A new jump begins in the rising phase, with its
	/// clock origin at the current m_fDT.
	/// </summary>
	public void SetJump()
	{
		if( m_bJump ) return;
		m_bJump = true;
		
		m_bJumpState = true;
		m_fJumpDT = m_fDT;
	}
	
	/// <summary>
	/// A leap onto the player's position. The boss is unlockable throughout and plays Animator code
	/// 122. Warnings appear at the landing spot, the body slides there while the model jumps, the
	/// player takes damage if close, then the boss nudges forward and disarms the jump.
	/// </summary>
	protected override IEnumerator JumpMelee(Collider hittingCollider) {
		currentSolidAction = SolidAction.melee;
		
		
		myShootableObject.LockOffMe();
		myShootableObject.isLockable = false;

		if (myNavMeshAgent.enabled) {
			myNavMeshAgent.Stop();
		}
		
		if (myAnimator != null) {
			myAnimator.SetInteger("codeNumber", 122);
		}
		
		//-------------------------------
		Vector3 direction = transform.forward;
		Vector3 directionUp = transform.up;
		
		// Captured once, so the leap lands where the player stood at the start, raised 1 unit, and
		// ignores their later movement.
		Vector3 WarningDirect = theTarget.transform.position;
		WarningDirect += Vector3.up;
		
		GameObject pWarning = (GameObject)Instantiate(m_pWarning, WarningDirect, m_pWarning.transform.rotation);
		GameObject pWarningRing = (GameObject)Instantiate(m_pWarningRing, WarningDirect, m_pWarningRing.transform.rotation);
		
		Effect_warningRange Ring_Src = pWarningRing.GetComponent<Effect_warningRange>() as Effect_warningRange;

		// The ring gets a range of 3 and a duration of 2 s.
		Ring_Src.warningRange = 3f;
		Ring_Src.allDuration = 2.0f;

		pWarningRing.SetActive(true);
		pWarning.SetActive(true);
		
		//-------------------------------
		SetJump();
		
		// Horizontal unit vector toward the target, reused for the short push after landing.
		direction = theTarget.position - transform.position;
		direction.y = 0.0f;
		direction.Normalize();

		// Rotation is switched off so the boss keeps its facing during the leap.
		currentSetRotationState = SetRotationState.none;
		
		if (myNavMeshAgent.enabled) {
			myNavMeshAgent.velocity = Vector3.zero;
		}
		
		Vector3 pPos = transform.position;
		
		// Each frame closes a t/10 fraction of the remaining x/z gap while t grows by deltaTime.
		// At t = 0.5 a frame covers 5%. The loop ends after 1 s, or early (t jumps to 100) once
		// both axes are within 0.15. The y position stays unchanged.
		for(float t = 0.0f; t < 1.0f; t+= Time.deltaTime ){
			pPos.x = Mathf.Lerp( pPos.x, WarningDirect.x, t/10.0f);
			pPos.z = Mathf.Lerp( pPos.z, WarningDirect.z, t/10.0f);
			
			transform.position = pPos;
			
			if(	Mathf.Abs( pPos.x- WarningDirect.x) < 0.15f && Mathf.Abs( pPos.z- WarningDirect.z)<0.15f ){
				t = 100f;
			}
			
			yield return null;
		}
		
		transform.position = pPos;
			

		// Landing damage needs the player within 2.5 units, which is tighter than the 4-unit melee
		// range.
		if (hittingCollider != null && hittingCollider.GetComponent<shooterRoot>() != null) {
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			if (distanceToPlayer < 2.5f) {
				one.oneShooterRoot.StartHit( 
					transform.position, 
					2, 
					0f,
					(float)damageMin + Random.Range((float)damageRandom * -1.0f, (float)damageRandom + 1.0f)
				);
			}
		}
		

		StartCoroutine( theOne.oneThis.oneShooterRoot.ShakeScreen( 0.8f, 0.8f) );
		

		
		// Landing effect taken from slot 1 of the global effect list, and spawned only when that
		// slot holds a prefab.
		GameObject go0 = JHMinaGlobalMng.I.m_pEffects[1];
		if( go0 != null ){
			GameObject go  = (GameObject)Instantiate(go0, transform.position, go0.transform.rotation);
			go.SetActive(true);
		}
		


		
		// For 0.2 s the agent's velocity is held at 1 unit/s along the leap direction.
		for(float t =0f;t<0.2f;t+= Time.deltaTime){
			if(	myNavMeshAgent.enabled ){
				myNavMeshAgent.velocity = direction * 1.0f;
			}
			
			yield return null;
		}

		if (myAnimator != null) {
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		MobAITrans(currentMobAIState);
				
		// Disarming restarts the cooldown count in Update. Lock-on and solid-action reset come
		// last, so checks resume only after the leap fully ends.
		m_bJumpMelee = false;

		myShootableObject.isLockable = true;
	
		currentSolidAction = SolidAction.none;
	}
	
	/// <summary>
	/// Chooses a landing point, launches an egg from the shot point with CalculateVelocity, and
	/// configures its Grenade to burst there after 1.2–2.9 s.
	/// </summary>
	void SpawnEgg() {
		Vector3 destination = Vector3.zero;
		
		// Up to 20 candidates. Each is a random unit vector with y zeroed, scaled by 8, so it lies
		// within 8 units of the world origin rather than of the boss. If no candidate is accepted,
		// the last one is used.
		for (int i = 0; i < 20; i++) {
			destination = Random.onUnitSphere;
			destination.y = 0.0f;
			destination *= 8.0f;
		
			// A point within 4 units of the player is taken at once.
			if (Vector3.Distance(destination, one.oneShooterRoot.myTransform.position) < 4.0f) {
				break;
			}
			
			// After 10 tries, or past the second egg of a burst, a point within 8 of the boss is
			// also accepted.
			if ((i > 9 || phaseOfSpawnEgg > 1) && Vector3.Distance(destination, transform.position) < 8.0f) {
				break;
			}
		}
		
		Vector3 pointOfImpact = destination;
		
		Vector3 shootingDirection = myShootableObject.MyShotPoint() + theOne.SetDirection(pointOfImpact - myShootableObject.MyShotPoint(), true);
		
		GameObject tmpGameObject = (GameObject)Instantiate(egg0, shootingDirection, Quaternion.identity);
		tmpGameObject.SetActive(true);
		
		Vector3 velocity = one.oneShooterRoot.CalculateVelocity(
			shootingDirection,
			destination,
			Random.Range(0.6f, 1.2f)
			);
		
		tmpGameObject.rigidbody.velocity = velocity;
		tmpGameObject.rigidbody.AddTorque(tmpGameObject.transform.forward * 10.0f, ForceMode.VelocityChange);
		
		tmpGameObject.GetComponent<Grenade>().damageOf2nd = eggDamage2nd;
		tmpGameObject.GetComponent<Grenade>().damageOf1st = eggDamage1st;
		tmpGameObject.GetComponent<Grenade>().wannaBangPosition = pointOfImpact;
		tmpGameObject.GetComponent<Grenade>().timeToBang = Time.time + Random.Range(1.2f, 2.9f);
	}
	
	/// <summary>
	/// Returns 0–180 degrees between the boss's forward and the direction from theOne.SetDirection
	/// toward theTarget. theTarget must be non-null.
	/// </summary>
	float AngleToTarget() {
		Vector3 temp = theOne.SetDirection(theTarget.position - transform.position, true);
		
		Quaternion targetQuaternion = Quaternion.LookRotation(temp);
		Quaternion myQuaternion = Quaternion.LookRotation(transform.forward);
		
		return Quaternion.Angle(targetQuaternion, myQuaternion);
	}
	
	protected override void MobAIUpdate() {
		base.MobAIUpdate();
		
		switch (currentMobAIState) {
			
			// The presence of a JHMobMng in the scene sends both a0Stay and a1MoveBack straight to
			// alert.
			case MobAIState.a0Stay :
			if (FindObjectOfType<JHMobMng>() != null) {
				MobAITrans(MobAIState.a1Alert);
			}
			
			else if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else {
				if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming) {
					MobAITrans(MobAIState.a0Move);
				}
			}
			
			break;
			
			case MobAIState.a0Move :
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (IsDestined()) {
				MobAITrans(MobAIState.a0Stay);
			} else {
				// Each think has a 1-in-4 chance to pause for 0.3 s. Entering a0Move uses waypoint
				// n and then advances to n+1, so this step back to n makes the resumed walk head
				// for the same waypoint, and -1 wraps to the last one.
				if (Random.Range(0, 4) == 0) {
					timeTo_stopRestLoaming = Time.time + 0.3f;
					waypointNumber--;
					if (waypointNumber == -1 && myMobWaypointSet != null) {
						waypointNumber = myMobWaypointSet.waypoints.Length - 1;
					}
					MobAITrans(MobAIState.a0Stay);
				}
			}
			
			break;
			
			case MobAIState.a1Stay :
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (Time.time > timeTo_timeOut) {
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;
			
			case MobAIState.a1Move :
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (IsDestined()) {
				MobAITrans(MobAIState.a1Stay);
			} else if (one.oneShooterRoot.isDead) {
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;
			
			case MobAIState.a1MoveBack :
			if (FindObjectOfType<JHMobMng>() != null) {
				MobAITrans(MobAIState.a1Alert);
			}
			
			else if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (IsDestined()) {
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;
			
			case MobAIState.a1Alert :
			if (theTarget != null) {
				CheckSight(theTarget, range_limit);
			} else {
				IsAlert();
			}
			
			// Once the alert time runs out, the target is always set to the player, so with a live
			// player transform the boss moves to a2OutToIn.
			if (Time.time > timeTo_timeOut) {
				if (distanceToPlayer < range_close) {
					theTarget = one.oneShooterRoot.myTransform;
				}
				if (FindObjectOfType<JHMobMng>() != null) {
					theTarget = one.oneShooterRoot.myTransform;
				}
				
				theTarget = one.oneShooterRoot.myTransform;
				
				if (theTarget != null) {
					MobAITrans(MobAIState.a2OutToIn);
				} else {
					MobAITrans(MobAIState.a1Move);
				}
			}
			
			break;
			
			// When the timeout passes, the boss re-enters the chase. It goes back to a0Stay when
			// CheckSight returns -2, holds position inside attack range, and chases again once it
			// faces within 12°.
			case MobAIState.a2InStay :
			if (Time.time > timeTo_timeOut) {
				rotateSpeed = 15.0f;
				MobAITrans(MobAIState.a2OutToIn);
				m_fTurnTime = 0.0f;
			}
			
			float distanceToTheTarget = CheckSight(theTarget, range_limit);
			if (distanceToTheTarget == -2.0f) {
				MobAITrans(MobAIState.a0Stay);
			} else {
				if (distanceToTheTarget > 0.0f && distanceToTheTarget < range_attack ) {
				} else if (AngleToTarget() < 12.0f) {
					MobAITrans(MobAIState.a2OutToIn);
				}
			}
			
			break;
			
			// While the jump melee is armed the attack range triples, 3 to 9, so the boss stops
			// sooner and the 12-unit probe can reach. If the player was seen within 10 s, the boss
			// turns in place when off by more than 30°, or refreshes the chase. Otherwise it rests
			// on arrival.
			case MobAIState.a2OutToIn :
			float distanceFromMyBoundaryToTheTarget = CheckSight(theTarget, range_limit);
			float tmpAttackRange = range_attack;
			
			if( m_bJumpMelee ){
				tmpAttackRange *= 3f;
			}
			
			if (distanceFromMyBoundaryToTheTarget == -2.0f) {
				MobAITrans(MobAIState.a0Stay);
			} else if (distanceFromMyBoundaryToTheTarget > 0.0f && distanceFromMyBoundaryToTheTarget < tmpAttackRange) {
				MobAITrans(MobAIState.a2InStay);
			} else {
				if (Time.time < lastSawTime + 10.0f ) {
					if (AngleToTarget() > 30.0f) {
						MobAITrans(MobAIState.a2InStay);
					} else {
						MobAITrans(MobAIState.a2OutToIn);
					}
				} else if (IsDestined()) {
					MobAITrans(MobAIState.a1Stay);
				}
			}
			
			break;
			
			default :
			Debug.Log("error");
			break;
		}
		
	}
	
	/// <summary>
	/// Applies the settings for entering a state. The new state is stored only at the end, so cases
	/// can read the previous one. Zeroing the think timer makes the next idle Update think again at
	/// once.
	/// </summary>
	protected override void MobAITrans(MobAIState stState) {
		switch (stState) {
			
			case MobAIState.a0Stay :
			theTarget = null;
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1.0f;
			
			break;

			case MobAIState.a0Move :
			// With a JHMobMng present only the target is set. Otherwise myMobWaypointSet must
			// exist.
			if (FindObjectOfType<JHMobMng>() != null) {
				theTarget = one.oneShooterRoot.myTransform;
			} else {
				timeTo_timeOut = Time.time + 100.0f;
				
				moveBackPosition = myMobWaypointSet.WaypointPosition(waypointNumber);
				
				waypointNumber++;
				if (waypointNumber == myMobWaypointSet.waypoints.Length) {
					waypointNumber = 0;
				}
			
				theDestination = moveBackPosition;
				
				if (myNavMeshAgent.enabled) {
					myNavMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;
					myNavMeshAgent.speed = 2.5f;
					myNavMeshAgent.SetDestination(theDestination);
				}
				
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				currentSetRotationState = SetRotationState.forward;
				rotateSpeed = 1.0f;
			}
			
			break;
			
			case MobAIState.a1Stay :
			timeTo_timeOut = Time.time + 4.0f;
			
			theTarget = null;
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 2.0f;
			
			break;
			
			case MobAIState.a1Move :
			timeTo_timeOut = Time.time + 20.0f;
			
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.speed = 6.0f;
				myNavMeshAgent.SetDestination(theDestination);
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 8.0f;
		
			
			break;
			
			case MobAIState.a1MoveBack :
			timeTo_timeOut = Time.time + 100.0f;
			
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.speed = 2.0f;
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 8.0f;
			
			break;
			
			case MobAIState.a1Alert :
			// The alert delay depends on the state being left, which is still currentMobAIState
			// here: 1 s from idle states and 0.4 s from alerted ones.
			switch (currentMobAIState) {
				case MobAIState.a0Stay :
				timeTo_timeOut = Time.time + 1.0f;
				break;
				
				case MobAIState.a0Move :
				timeTo_timeOut = Time.time + 1.0f;
				break;
				
				case MobAIState.a1Stay :
				timeTo_timeOut = Time.time + 0.4f;
				break;
				
				case MobAIState.a1Move :
				timeTo_timeOut = Time.time + 0.4f;
				break;
				
				case MobAIState.a1MoveBack :
				timeTo_timeOut = Time.time + 0.4f;
				break;
				
				default :
				Debug.Log("warning");
				break;
			}
			
			
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.MedQualityObstacleAvoidance;
				myNavMeshAgent.Stop();
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 8.0f;
			
			Warning();
			
			break;
			
			case MobAIState.a2InStay :
			
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.Stop();
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			// Turn speed scales with the angle: at 90° it is 1.8–5.4.
			rotateSpeed = AngleToTarget() * Random.Range(0.02f, 0.06f);
			timeTo_timeOut = Time.time + 1.0f;
			
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.speed = 2.5f;
			}
			
			break;
			
			case MobAIState.a2OutToIn :
			timeTo_timeOut = Time.time + 20.0f;
			
			// Reads theTarget.position, so callers must set theTarget before this transition.
			theDestination = theTarget.position;
			
			if (myNavMeshAgent.enabled) {
				myNavMeshAgent.speed = 6.0f;
				myNavMeshAgent.SetDestination(theDestination);
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 1.0f;	// 돌진할 때 옆으로 도는 속도..
			
			break;
			
			default :
			Debug.Log("error");
			break;
		}
		
		currentMobAIState = stState;
		
		timeTo_thinkMobAI = 0.0f;
	}
	
	/// <summary>
	/// Feeds the agent's speed into the Animator's "speed" parameter. It is skipped when there is
	/// no Animator or the Animator is disabled.
	/// </summary>
	protected override void MecanimMoveBT() {
		if(	myAnimator == null )
			return;
		
		if(	!myAnimator.enabled )
			return;
		
		float speed = myNavMeshAgent.velocity.magnitude;
		myAnimator.SetFloat("speed", speed);
	}
	
	
	/// <summary>
	/// Freezes the body and hides its UI and hit target. It removes the mob from the mobs manager
	/// when it has an index, makes a corpse if ragdoll control exists, and then awards a kill,
	/// experience and an abyss score of NowStageLevel × 2.
	/// </summary>
	protected override void Die() {
		currentSolidAction = SolidAction.dead;
		if (myAnimation != null) {
			myAnimation.enabled = false;
		}
		
		// The Animator is disabled only when ragdoll bones exist, so the bones can take over.
		if (myAnimator != null && pushableRagdollBones.Length > 0) {
			myAnimator.enabled = false;
		}
		
		if (myNavMeshAgent != null) {
			myNavMeshAgent.enabled = false;
		}
		
		if (myHeadLookController != null) {
			myHeadLookController.enabled = false;
		}
		
		currentSetRotationState = SetRotationState.none;
		
		myUIFollowTarget.gameObject.SetActive(false);
		myShootableObject.gameObject.SetActive(false);
		
		if (indexNumber != -1) {
			one.oneMobsManager.DeleteMob(indexNumber, 1);
		}
		
		StartOnOffSightRange();
		
		myShootableObject.LockOffMe();
		myShootableObject.gameObject.SetActive(false);
		
		if (myRagdollControl != null) {
			Debug.Log("I have RagdollControl");
			myRagdollControl.MakeCorpse();
		}
		
		one.oneShooterRoot.kills++;
		
		one.oneShooterRoot.GetExperiencePoint(experiencePoint);
		
		theOne.oneThis.oneShooterRoot.GetAbyssScore(theOne.oneThis.oneShooterRoot.NowStageLevel * 2);
	}
	
	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip) {
		if (myGun != null) {
			myGun.timeTo_stopBlindShooting = 0.0f;
		}
		
		if (myNavMeshAgent == null) {
			yield break;
		}
		
		if (myNavMeshAgent.enabled == true) {
			myNavMeshAgent.Stop();
		}
		
		Die();
		
		// Needs at least three ragdoll bones. Code 0 becomes a random 0–3, so codes 4 and 5 come
		// only from dash and meleeF hits.
		if (pushableRagdollBones.Length > 0) {
			if (ragdollCode == 0) {
				ragdollCode = Random.Range(0, 4);
			}
			
			switch (ragdollCode) {
				case 0 :
				pushableRagdollBones[0].AddForce(pushDirection * -20.0f + Vector3.up * 20.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection * 50.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection * 0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
				
				case 1 :
				pushableRagdollBones[0].AddForce(pushDirection * 0.0f + Vector3.up * 10.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection *   5.0f + Vector3.up *  0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection *  10.0f + Vector3.up * -5.0f, ForceMode.Impulse);
				break;
				
				case 2 :
				pushableRagdollBones[0].AddForce(pushDirection * 50.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection *  -5.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection *   0.0f + Vector3.up * -5.0f, ForceMode.Impulse);
				break;
				
				case 3 :
				pushableRagdollBones[0].AddForce(pushDirection * 20.0f + Vector3.up * 50.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection *  20.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection *   0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
				
				case 4 :
				pushableRagdollBones[0].AddForce(pushDirection * 40.0f + Vector3.up * 70.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection *  40.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection *   0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
				
				case 5:
				// Code 5 adds a sideways push using the cross product of the hit direction and up.
				Vector3 left = Vector3.Cross(pushDirection, Vector3.up).normalized;
				pushableRagdollBones[0].AddForce(pushDirection *  35.0f +  -left* 20.0f + Vector3.up * 20.0f, ForceMode.Impulse);
				pushableRagdollBones[1].AddForce(pushDirection *  35.0f +  -left* 20.0f + Vector3.up * 20.0f, ForceMode.Impulse);
				pushableRagdollBones[2].AddForce(pushDirection *   0.0f + Vector3.up * 0.0f, ForceMode.Impulse);
				break;
			}
		} else {
			// Without ragdoll bones an Animator must exist. It plays death code 104, and the boss
			// type switches to 1040 half the time.
			myAnimator.SetInteger("codeNumber", 104);
			
			if (myMobType == MobType.alien_Boss && Random.Range(0, 100) < 50) {
				myAnimator.SetInteger("codeNumber", 1040);
			}
		}
		
		yield return new WaitForSeconds(1.5f);
		
		if (audioClip != null) {
			audio.PlayOneShot(audioClip);
		}
		
		//------------------------
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit( myShootableObject.MyShotPoint() );
		//------------------------
		
		int Ra = Random.Range (3,6);
		// Drops 1–3 item cases, each 2 units above the body and 0.2 s apart.
		int items = Random.Range (1, 4);
		for (int i = 0; i < items; i++) {
			Vector3 myPosition = new Vector3 (transform.position.x, transform.position.y + 2, transform.position.z);
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(myPosition);
			
			yield return new WaitForSeconds(0.2f);
			
			
		}
		
		// Five passes 0.6 s apart, each refreshing the distortion only while isDistorted holds.
		for (int i = 0; i < 5; i++ ) {
			if (isDistorted) {
				timeTo_Distortion = Time.time + 40;
				StartDistortion(false, 0.3f);
			}
			
			yield return new WaitForSeconds(0.6f);
		}
		
		//-------------------------
		StartCoroutine(Decay());
		// After Decay starts, the model is hidden.
		myCharaModelTransform.gameObject.SetActive(false);
		//-------------------------
	}
	
}
