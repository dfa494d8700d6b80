/*
 * Runs a large scythe-wielding boss on top of the Mob base class. Update counts cooldowns and,
 * while the boss is idle, starts one of three actions: Clocking, a distortion teleport next to the
 * player followed by a melee if the player is in reach; BBangsoni, a burst of random dashes with
 * afterimage clones once health is low; or a plain Melee when the state machine has it standing in
 * range. MobAIUpdate picks the next AI state from sight checks and timers, and MobAITrans applies
 * that state's navigation, aim and rotation settings. The shared flags currentSolidAction,
 * m_bSkill and m_bDash keep these coroutines from overlapping. StartHit lowers health and shortens
 * both cooldowns as health drops; at zero it runs HitDie, which calls Die and later Decay.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Scythe_Big : Mob
{
	/// <summary>
	/// Cleared in SetParameter and set on the first Update, so the one-time turn toward the player
	/// happens once after each parameter set-up.
	/// </summary>
	private bool m_bFix;

	/// <summary>
	/// Idle seconds counted toward the next Clocking; Update resets it when Clocking starts, and
	/// BBangsoni resets it when it falls back to Clocking.
	/// </summary>
	private float m_fSkillCurrTime    = 0.0f;
	/// <summary>
	/// Clocking cooldown in seconds. StartHit rewrites it as health fraction times 8 with a floor
	/// of 4, so it falls from 8 at full health to 4 at half health or below.
	/// </summary>
	private float m_fSkillAgoTime     = 8.0f;

	/// <summary>
	/// True while Clocking runs; Update then stops the idle cooldowns, the melee check and the AI
	/// thinking.
	/// </summary>
	private bool  m_bSkill;

	/// <summary>
	/// Keeps growing whenever no Clocking, distortion or dash is active; the a2OutToIn state resets
	/// it to zero once it passes m_fDashAgoTime.
	/// </summary>
	private float m_fDashCurrTime     = 0.0f;
	/// <summary>
	/// Dash threshold in seconds, recomputed by StartHit with the same formula as m_fSkillAgoTime.
	/// </summary>
	private float m_fDashAgoTime      = 12.0f;

	/// <summary>
	/// True for the roughly one second that DashMelee spends pushing the agent; Update skips melee
	/// checks, AI thinking and UpdateBack while it is set.
	/// </summary>
	private bool  m_bDash;
	
	/// <summary>
	/// Set on scene Abyss001. It skips the boss intro, health bar and music in Start and blocks
	/// BBangsoni in Update.
	/// </summary>
	private bool  isWeak;

	/// <summary>
	/// Idle seconds since the last BBangsoni; the value must exceed 10 before another one can
	/// start.
	/// </summary>
	float m_fBBangTime = 0.0f;

	/// <summary>
	/// Switched on only for the length of the dash burst in BBangsoni.
	/// </summary>
	public JHAlienFlame m_pFrame;

	/// <summary>
	/// Trail emission is turned on when Melee begins and off when it ends.
	/// </summary>
	public MeleeWeaponTrail BladeTrail;

	/// <summary>
	/// Counts melee hits dealt to the player within 3 units. HitDie unlocks an achievement only if
	/// this is still zero when the boss dies.
	/// </summary>
	int AttackCounter;

	protected override void Start()
	{
		// The weak variant on this scene skips the boss presentation below and never uses
		// BBangsoni.
		if( Application.loadedLevelName == "Abyss001")
			isWeak = true;
		
		// Called first, so the assignments after it are not overwritten by the base set-up.
		base.Start();
		AttackCounter = 0;
		myMobType = MobType.scythe;
		
		// The agent does not turn the transform; facing is handled through currentSetRotationState
		// and myRotateTransform instead.
		myNavMeshAgent.updateRotation									= false;
		
		preciseTimeToTurnSight											= Random.Range ( 2.1f , 5.1f );
		
		if( !isWeak )
		{
			// Boss title strings are read by index from the shared text store: entries 14 and 15
			// feed the intro caption, and entry 15 also labels the health bar.
			string[] bossNames = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
			StartCoroutine(theOne.oneThis.oneShooterRoot.StageStartComment(bossNames[14],bossNames[15],true,0.4f,1.0f,1.0f));
			
			theOne.oneThis.oneShooterRoot.panel__Play.StartFadeNGUIPanel(1.0f,2.0f,false);
			
			GameObject BossNameSet =  theOne.oneThis.oneShooterRoot.SetUISet_Boss(
				theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[15]);
			
			// These references let StartHit refresh the bar. They stay null in the weak variant,
			// and StartHit checks the fill before using them.
			myHPUIFill			= BossNameSet.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
			myHPUILabel			= BossNameSet.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
			
			theOne.oneThis.oneShooterRoot.StartBGMFadeIn((int)1,1.0f,1.0f);
			
			// hit point		
			myHPUIFill.fillAmount								= (float)hitPoint / (float)hitPointMax;
			// The label shows current/max, with current health truncated to an integer.
			int tempHP											= (int)((float)hitPoint);
			string tempHPString									= tempHP.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text									= tempHPString;
		}
		
		// A hostile spawn locks onto the player at once and starts chasing; otherwise the boss
		// walks back toward moveBackPosition.
		if(isInitiallyHostile)
		{
			theTarget														= one.oneShooterRoot.myTransform;
			lastSawTime														= Time.time;
			MobAITrans														(MobAIState.a2OutToIn);
		}
		else
		{
			MobAITrans(MobAIState.a1MoveBack);
		}
	}
	
	protected override void SetParameter(int level) //오버라이드
	{
		// Stats scale linearly with level. At level 10 this gives 6800 health, 150 base damage,
		// evasion -0.4 and 1000 experience.
		hitPointMax														= 6000 + ( level * 80 ) ;
		damageMin														= 100 + ( level * 5 ) ;
		// Melee damage is damageMin plus a random float from -10 to 11, so 140 to 161 at level 10.
		damageRandom													= 10 ;
		
		evasionRate														= -0.5f + ( 0.01f * level );
		
		// In-stay holds while the player is closer than range_attack, and CheckMelee probes 0.8
		// beyond it.
		range_limit														= 7.0f;
		range_normal													= 6.0f;
		range_attack													= 2.0f;
		range_close														= 0.4f;
		
		helpRange														= 4.0f;
		
		experiencePoint													= 200 + ( 80 * level );
		
		m_bFix														= false;
		
		m_bBigMob														= true;
		
		m_bSkill														= false;
		m_fSkillCurrTime												= 0.0f;
		
		// Called last, after the overrides above are in place.
		base.SetParameter(level);
	}
	
	protected override Collider CheckMelee()
	{
		// 공격시 타겟을 탐색하는 기능
		Collider[] collider												= CheckForward(range_attack+0.8f,1.0f,one.layerMasks[0]);
		
		// Two passes give the player priority: a collider carrying shooterRoot wins even if a
		// rigidbody collider comes earlier in the array. Null means nothing hittable lies ahead.
		for(int i = 0; i < collider.Length; i++)
		{
			if(collider[i].GetComponent<shooterRoot>() != null)
			{
				return (collider[i]);
			}
		}
		
		for(int i = 0; i < collider.Length; i++)
		{
			if(collider[i].attachedRigidbody != null)
			{
				return (collider[i]);
			}
		}
		
		return (null);
	}

	public override IEnumerator FixedSky()
	{
		Vector3 pPos									= myCharaModelTransform.transform.position;
		Vector3 stScale									= myCharaModelTransform.transform.localScale;

		// Only clears m_bFixed and finishes after one frame; Update starts it once through the
		// m_bFix block.
		m_bFixed										= false;

		yield return null;
	}

	public IEnumerator BBangsoni()
	{
		// Refuses to start over another action. Setting melee below then blocks Melee, DashMelee
		// and Update's own triggers until the burst finishes.
		if (currentSolidAction != SolidAction.none) 
		{
			yield break;   
		}
		currentSolidAction 													= SolidAction.melee;
		
		if(myNavMeshAgent.enabled)	{ myNavMeshAgent.Stop(); }
		myAnimator.SetInteger("codeNumber",201);
		
		// 섀도우 방식 돌진기 장착
		Vector3 stMovePos		= Vector3.zero;
		float	fSide			= 0.0f;
		 
		// The boss cannot be locked onto while it dashes; lock-on is restored after the dash loop.
		myShootableObject.LockOffMe();
		myShootableObject.isLockable	= false;
		m_pFrame.enabled = true;
		
		// The loop bound is redrawn on every pass, so the burst always runs at least one dash and
		// at most four, with each later pass less likely to continue.
		for (int ti = 0; ti < Random.Range(1, 5); ++ti )
		{
			// Each dash spawns five afterimage clones that trail the boss for one second.
			StartCoroutine ( "Cor_Shadow" , 1.0f );

			// Rerolls one candidate point per frame until it lies inside a radius-9 circle around
			// the world origin and more than 4 units from the boss. The zero-health check lets a
			// dying boss leave this wait.
			while(true)
			{
				if(hitPoint == 0.0f) 
				{
					yield break;
				}

				stMovePos.x				= Random.Range(-9.0f , 9.0f);
				stMovePos.z				= Random.Range(-9.0f , 9.0f); 
				fSide					= Vector3.Distance(stMovePos , Vector3.zero);
	
				if(fSide < 9.0f && Vector3.Distance(stMovePos , transform.position) > 4.0f )
				{
					break;
				}

	            yield return null;
			}

			// 돌진한다
			Vector3 stForward		= transform.position - stMovePos; 
			stForward.Normalize(); 
			stForward.y 			= 0.0f;
			currentSetRotationState 	= SetRotationState.none; 
	
			Vector3 stCurrPos		= transform.position;
	
			// Eases toward the point by moving a fraction i/2 of the remaining gap each frame, for
			// example a quarter once half a second has passed. It stops after one second or when
			// within 1 unit.
			for(float i = 0.0f; i < 1.0f; i += Time.deltaTime )
			{
				stCurrPos.x			= Mathf.Lerp(stCurrPos.x , stMovePos.x , i / 2.0f );
				stCurrPos.z			= Mathf.Lerp(stCurrPos.z , stMovePos.z , i / 2.0f );
	
				transform.position	= stCurrPos;

				if( Vector3.Distance( stCurrPos , stMovePos ) < 1.0f )
				{
					break;
				}
				
	            yield return null;
			}
			yield return null;
		}
		m_pFrame.enabled = false;
		myShootableObject.isLockable	= true;
		
		// 종료
		if(myAnimator != null)
		{
			// Puts the animator back on code 201 and reapplies the current AI state, so navigation
			// and aiming settings return.
			myAnimator.SetInteger("codeNumber",201);
		}
		MobAITrans(currentMobAIState);
		 
		// Cleared before CheckMelee, so the Melee coroutine started below passes its own idle
		// check.
		currentSolidAction = SolidAction.none;

		yield return null;

		// Ends with a melee if the player is in front. Otherwise it goes straight into Clocking
		// and restarts the Clocking cooldown.
		Collider	hitableCollider		= CheckMelee();

		if(hitableCollider != null)
		{
			Debug.Log("Collider OK");

			if( hitableCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
			{
				Debug.Log("Do Melee");
				StartCoroutine("Melee",hitableCollider);
			}
			else
			{
				StartCoroutine("Clocking");
				m_fSkillCurrTime 	= 0.0f;
			}
		}
		else
		{
			StartCoroutine("Clocking");
			m_fSkillCurrTime 	= 0.0f;
		}

		yield return null;
	}

	IEnumerator Cor_Shadow(float fTime)
	{
		// Hides the blob shadow while the clones exist; it is shown again once they are destroyed.
		this.transform.FindChild("BlobShadow").gameObject.SetActive(false);

		GameObject[] pShadow		= new GameObject[5];

		for(int i = 0; i < 5; ++i)
		{
			// Each clone copies the character model at the boss's current position and rotation
			// and gets the shared material.
			pShadow[i]				= Instantiate(myCharaModelTransform.gameObject , this.transform.position , this.transform.rotation) as GameObject; 
			StartCoroutine( Cor_ShadowsAlpha( pShadow[i] , 5.0f ) );
		}

		yield return null;

		Vector3 pTempPos		= Vector3.zero;

		// Clone j is pulled toward the boss with SmoothStep factor i/j, so higher indices lag
		// further behind. For clone 0 the factor is infinite and clamps to 1, keeping it on the
		// boss, except at i = 0, where 0/0 is NaN and the update is skipped.
		for(float i = 0.0f; i < fTime; i += Time.deltaTime)
		{
			for(int j = 0; j < 5; ++j)
			{
				pTempPos		= pShadow[j].transform.position;

				pTempPos.x		= Mathf.SmoothStep( pTempPos.x , this.transform.position.x , i / j );
				pTempPos.y		= Mathf.SmoothStep( pTempPos.y , this.transform.position.y , i / j );
				pTempPos.z		= Mathf.SmoothStep( pTempPos.z , this.transform.position.z , i / j );

				if(float.IsNaN(pTempPos.x) || float.IsNaN(pTempPos.y) || float.IsNaN(pTempPos.z))
				{
					continue;
				}
				
				
				pShadow[j].transform.position	= pTempPos;
			}

            yield return null;
		}
		
		// Clones are destroyed after fTime seconds, which is 1 second when started from BBangsoni.
		for(int i = 0; i < 5; ++i)
		{
			Destroy(pShadow[i]);
		}

		this.transform.FindChild("BlobShadow").gameObject.SetActive(true);

		pShadow					= null;

		yield return null;
	}

	IEnumerator Cor_ShadowsAlpha(GameObject pObj , float fTime)
	{
		// Swaps the clone's skinned mesh material to one.materials[0], then ends.
		SkinnedMeshRenderer pSkin	= pObj.GetComponentInChildren<SkinnedMeshRenderer>();
		pSkin.material				= one.materials[0];

		yield return null;
	}
	
	public IEnumerator Clocking()
	{
		if(isDistorted)
			yield return false;

		// Stays set for the whole teleport, so Update stops counting cooldowns and does not start
		// other actions.
		m_bSkill 	= true;
		Debug.Log("ClockIng");
		
		// Stops navigation and targets the player, whatever the current AI target is.
		if(myNavMeshAgent.enabled)	{ myNavMeshAgent.Stop(); }
		theTarget	= one.oneShooterRoot.myTransform; 
		
        // Distortion stays on through the wind-up and is turned off one frame after the teleport
        // and swing check.
        StartDistortion(true,0.6f);
		
        yield return null;
		
		// Wind-up of about 0.6 plus 0.5 seconds, plus a few frames, before the jump.
		for(float i = 0.0f ; i < 0.6f ; i+=Time.deltaTime )
		{
            yield return null;
		}
		yield return null;
		
		for(int ti = 0;ti<1;ti++)
		{
			for(float f = 0.0f ; f < 0.5f ; f+=Time.deltaTime )
			{
	            yield return null;
			}
		}
		
		if(currentSolidAction == SolidAction.dead)
			yield return false;
		
		// 섀도우 방식 돌진기 장착

		Vector3 pPos			= this.transform.position; 

		// Jumps to 1.2 units from the player, on the line from the player toward the boss, keeping
		// the boss's own height. For example, a boss at (5,0,0) and a player at the origin gives
		// (1.2,0,0).
		Vector3 direction = (pPos - theTarget.transform.position).normalized;

		pPos					= theTarget.transform.position + (direction * 1.2f); 
		pPos.y					= this.transform.position.y;

		this.transform.position = pPos; 
		
		m_bSkill = false;
		// The follow-up swing only starts if the forward probe finds the player alive.
		Collider	hitableCollider		= CheckMelee();
		if(hitableCollider != null && hitableCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
		{
			StartCoroutine("Melee",hitableCollider);
		}
		yield return null;
			
        StartDistortion(false , 0.6f);
	}
	

	protected IEnumerator DashMelee()
	{
		// Uses the same one-action guard as Melee and BBangsoni.
		if(currentSolidAction != SolidAction.none)
		{	yield break;	}
		
		m_bDash													= true;
		Debug.Log("Dash");
		
		currentSolidAction										= SolidAction.melee;
		
		if(myNavMeshAgent.enabled)	{ myNavMeshAgent.Stop(); }
		
		if(myAnimator != null)
		{	myAnimator.SetInteger("codeNumber",122); }
		
		// Direction is fixed at the start. Velocity steps through 15, 14, 13, 12 and then 1 unit
		// per second over five 0.2-second phases, about one second in total.
		Vector3 direction										= this.transform.forward ;

		// Turning is disabled so the boss keeps its launch heading.
		currentSetRotationState = SetRotationState.none;

		for(float i = 0.0f; i < 0.2f; i+= Time.deltaTime){
			if(myNavMeshAgent.enabled)	{ myNavMeshAgent.velocity							= direction * (15.0f); }
			yield return null;}
		
		for(float i = 0.0f; i < 0.2f; i+= Time.deltaTime)	{
			if(myNavMeshAgent.enabled)	{ myNavMeshAgent.velocity							= direction * (14.0f); }
			yield return null;}
		
		for(float i = 0.0f; i < 0.2f; i+= Time.deltaTime)	{
			if(myNavMeshAgent.enabled)	{ myNavMeshAgent.velocity							= direction * (13.0f); }
			yield return null;}
		
		for(float i = 0.0f; i < 0.2f; i+= Time.deltaTime)	{
			if(myNavMeshAgent.enabled)	{ myNavMeshAgent.velocity							= direction * (12.0f); }
			yield return null;}
		
		for(float i = 0.0f; i < 0.2f; i+= Time.deltaTime)	{
			if(myNavMeshAgent.enabled)	{ myNavMeshAgent.velocity							= direction * (1.0f); }
			yield return null;}
		
		// Restores the idle animation code and reapplies the AI state before releasing the action
		// lock.
		m_bDash													= false;
		if(myAnimator != null)
		{	myAnimator.SetInteger("codeNumber",201); }
		MobAITrans												(currentMobAIState);
		currentSolidAction										= SolidAction.none; 
	}
	
	private void Update()
	{
		// UpdateFront runs every frame; UpdateBack at the end is skipped while dashing.
		UpdateFront();

		// Cooldowns only advance while the boss is idle, so time spent in any action does not
		// count.
		if( !m_bSkill && !isDistorted && currentSolidAction == SolidAction.none ) 
		{
			m_fBBangTime 				+= Time.deltaTime;
			m_fSkillCurrTime			+= Time.deltaTime;
			
			// Clocking takes priority; BBangsoni is only considered on frames when Clocking is not
			// due. At level 10, BBangsoni unlocks at 4080 health or less, when the Clocking
			// cooldown has already dropped to 4.8 seconds.
			if (m_fSkillCurrTime > m_fSkillAgoTime)
			{
				StartCoroutine("Clocking");
				m_fSkillCurrTime 		= 0.0f;
			}
			else
			{
				if((float)hitPoint <= (float)hitPointMax * 0.6f && m_fBBangTime > 10.0f && !isWeak)
				{
	 				StartCoroutine("BBangsoni");
					m_fBBangTime		= 0.0f;
				}	
			}
		}
		
		// Unlike the cooldowns above, the dash timer also runs during melee and BBangsoni.
		if( !m_bSkill && !isDistorted && !m_bDash ) 
		{
			m_fDashCurrTime		+= Time.deltaTime;
		}
		
		// One-time set-up on the first frame: target the player and snap the rotating part to face
		// them.
		if(!m_bFix)
		{
			m_bFix = true;
			theTarget	= one.oneShooterRoot.myTransform;
			currentSetRotationState = SetRotationState.toAim;
			StartCoroutine(FixedSky());

			Vector3 dir 		= theTarget.position - transform.position;
			Quaternion rot  	= Quaternion.LookRotation(dir, Vector3.up);

			myRotateTransform.localRotation						= rot;
		}
		
		// A melee is tried on every idle frame while in a2InStay. When distorted, this only pushes
		// timeTo_Distortion two seconds ahead.
		if (currentSolidAction == SolidAction.none && !m_bSkill && !m_bDash)
		{
			Debug.Log("CheckMelee");

			if (currentMobAIState == MobAIState.a2InStay)
			{
				Debug.Log("AttackCheck a2InStay");

				if (isDistorted)
				{
					Debug.Log("ButDistorted");

					timeTo_Distortion	= Time.time + 2.0f;
				}
				else
				{
					Debug.Log("CheckMelee");

					Collider	hitableCollider		= CheckMelee();

					if(hitableCollider != null)
					{
						Debug.Log("Collider OK");
						if (hitableCollider.GetComponent<shooterRoot>() != null && !one.oneShooterRoot.isDead)
						{
							Debug.Log("Do Melee");
							StartCoroutine("Melee",hitableCollider);
						}
					}
				}
			}
			timeTo_CheckMelee			= Time.time + 0.2f;
		}
		
		// AI thinking is throttled by DelayOfDistance, based on the distance to the player.
		// MobAITrans zeroes timeTo_thinkMobAI, so a state change is re-evaluated on the next idle
		// frame.
		if (currentSolidAction == SolidAction.none && !m_bSkill && !m_bDash && Time.time > timeTo_thinkMobAI) 
		{
			distanceToPlayer			= Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			timeTo_thinkMobAI			= Time.time + DelayOfDistance(distanceToPlayer);
			
			StartOnOffSightRange();
			MobAIUpdate					();
		}
		
		if(m_bDash)
			return;

		UpdateBack();
	}
	
	protected override void MobAIUpdate()
	{
		// The base update runs first; this switch then decides a transition for the current state.
		base.MobAIUpdate();
		Debug.Log("MobAI State = " + currentMobAIState);

		switch(currentMobAIState)
		{
		case MobAIState.a0Stay:
			Debug.Log("a0Move");

			// With a JHMobMng in the scene, the boss skips resting and goes straight to alert.
			if (FindObjectOfType<JHMobMng>() != null)
			{
				MobAITrans			(MobAIState.a1Alert);
			}
			
			else if (IsAlert())
			{
				MobAITrans			(MobAIState.a1Alert);
			}
			else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
			{
				MobAITrans			(MobAIState.a0Move);
			}
			break;
			
		case MobAIState.a0Move:
			Debug.Log("a0Move");

			if(IsAlert())
			{
				MobAITrans			(MobAIState.a1Alert);
			}
			else if(IsDestined())
			{
				if (Random.Range(0,100) < 50)
				{
					audio.PlayOneShot(audioClips[3]);
				}
				
				MobAITrans			(MobAIState.a0Stay);
			}
			else if (Random.Range(0,4) == 0)
			{
				// One roll in four steps back a waypoint and rests for 2 seconds; index -1 wraps
				// to the last waypoint.
				timeTo_stopRestLoaming	= Time.time + 2.0f;
				waypointNumber--;
				if (waypointNumber == -1)
				{
					waypointNumber	= myMobWaypointSet.waypoints.Length - 1;
				}
				MobAITrans			(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1Stay:
			Debug.Log("a1Stay");

			// a1Stay returns to rest once the 4-second timeout set in MobAITrans passes without an
			// alert.
			if (IsAlert())
			{
				MobAITrans			(MobAIState.a1Alert);
			}
			else if (Time.time > timeTo_timeOut)
			{
				MobAITrans			(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1Move:
			Debug.Log("a1Move");

			if (IsAlert())
			{
				MobAITrans			(MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				if (Random.Range(0,100) < 50)
				{
					audio.PlayOneShot(audioClips[3]);
				}
				
				MobAITrans			(MobAIState.a1Stay);
			}
			else if(one.oneShooterRoot.isDead)
			{
				MobAITrans			(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1MoveBack:
			Debug.Log("a1MoveBack");

			if (IsAlert())
			{
				MobAITrans			(MobAIState.a1Alert);
			}
			else if (IsDestined())
			{
				MobAITrans			(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1Alert:
			Debug.Log("a1Alert");
			
			if(theTarget != null)
			{
				CheckSight					(theTarget, range_limit);
			}
			else
			{
				IsAlert						();
			}
			// After the alert timeout, the boss chases if it has a target. The target is forced to
			// the player when within range_close or when a JHMobMng exists; otherwise the boss
			// moves toward theDestination.
			if (Time.time > timeTo_timeOut)
			{
				if(distanceToPlayer < range_close)
				{
					theTarget				= one.oneShooterRoot.myTransform;
				}
	
				if (FindObjectOfType<JHMobMng>() != null)
				{
					theTarget				= one.oneShooterRoot.myTransform;
				}
	
				if(theTarget != null)
				{
					MobAITrans				(MobAIState.a2OutToIn);
				}
				else
				{
					MobAITrans				(MobAIState.a1Move);
				}
			}
			break;
			
		case MobAIState.a2InStay:
			// A CheckSight result of -2 drops the boss back to rest. A positive distance under
			// range_attack keeps it in place for Update's melee check, and anything else resumes
			// the chase.
			float	sawDistance	 = CheckSight(theTarget, range_limit);
			
			if(sawDistance == -2.0f)
			{
				MobAITrans				(MobAIState.a0Stay);
			}
			else if(0.0f < sawDistance && sawDistance < range_attack)
			{
			}
			else
			{
				MobAITrans				(MobAIState.a2OutToIn);
			}

			break;
			
		case MobAIState.a2OutToIn:
			Debug.Log("a2OutToIn");

			// The dash timer only wraps back to zero here, once it has exceeded its threshold.
			if (m_fDashCurrTime > m_fDashAgoTime)
			{
				m_fDashCurrTime = 0.0f;
			}
			
			float	closeDistance = CheckSight(theTarget, range_limit);
			
			if (closeDistance == -2.0f)
			{
				MobAITrans				(MobAIState.a0Stay);
			}
			else if (0.0f < closeDistance && closeDistance < range_attack)
			{
				MobAITrans				(MobAIState.a2InStay);
			}
			
			else if (Time.time < lastSawTime + 10.0f)
			{
				// Within 10 seconds of the last sighting, the chase is re-entered, which refreshes
				// the destination to the target's current position.
				MobAITrans				(MobAIState.a2OutToIn);
			}
			else if (IsDestined())
			{
				MobAITrans				(MobAIState.a1Stay);
			}
			break;
		default:
			Debug.Log("error");
			break;
		}
	}
	
	protected override void MobAITrans(MobAIState stState)
	{
		// Each case sets navigation, aim and rotation for the new state. currentMobAIState is only
		// overwritten at the end, so the a1Alert case can still read the state being left.
		switch (stState)
		{
			// 배회
		case MobAIState.a0Stay:
			theTarget					= null;
			if(myNavMeshAgent.enabled) { myNavMeshAgent.Stop(); }
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.none;
			currentSetRotationState					= SetRotationState.none;
			rotateSpeed					= 1.0f;
			break;
			
		case MobAIState.a0Move:
			// With a JHMobMng present, patrol set-up is skipped, though currentMobAIState still
			// becomes a0Move below.
			if (FindObjectOfType<JHMobMng>() != null)
			{
				break;
			}
			timeTo_timeOut				= Time.time + 100.0f;

			// Heads for the current waypoint and advances the index, wrapping to 0 after the last
			// one.
			moveBackPosition			= myMobWaypointSet.WaypointPosition(waypointNumber);
			waypointNumber++;

			if(waypointNumber == myMobWaypointSet.waypoints.Length) { waypointNumber = 0; }

			theDestination				= moveBackPosition;
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.obstacleAvoidanceType	= ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed					= 2.0f;
				myNavMeshAgent.SetDestination			(theDestination);
			}
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.none;
			currentSetRotationState					= SetRotationState.forward;
			rotateSpeed					= 1.0f;
			break;
			
		case MobAIState.a1Stay:
			timeTo_timeOut				= Time.time + 4.0f;
			theTarget					= null;
			if(myNavMeshAgent.enabled) { myNavMeshAgent.Stop(); }
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.none;
			currentSetRotationState					= SetRotationState.none;
			rotateSpeed					= 1.0f;
			break;
			
		case MobAIState.a1Move:
			timeTo_timeOut				= Time.time + 20.0f;
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed					= 2.0f;
				myNavMeshAgent.SetDestination			(theDestination);
			}
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.none;
			currentSetRotationState					= SetRotationState.forward;
			rotateSpeed					= 4.0f;
			break;
			
		case MobAIState.a1MoveBack:
			timeTo_timeOut				= Time.time + 100.0f;
			theDestination				= moveBackPosition;
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed					= 2.0f;
				myNavMeshAgent.SetDestination			(theDestination);
			}
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.none;
			currentSetRotationState					= SetRotationState.forward;
			rotateSpeed					= 4.0f;
			break;
			
		case MobAIState.a1Alert:
			// Alert lasts 1 second when coming from rest or patrol, and 0.4 seconds from the other
			// calm states.
			switch (currentMobAIState)
			{
			case MobAIState.a0Stay:	timeTo_timeOut	= Time.time + 1.0f;	break;
			case MobAIState.a0Move:	timeTo_timeOut	= Time.time + 1.0f;	break;
			case MobAIState.a1Stay:	timeTo_timeOut	= Time.time + 0.4f;	break;
			case MobAIState.a1Move:	timeTo_timeOut	= Time.time + 0.4f;	break;
			case MobAIState.a1MoveBack:	timeTo_timeOut	= Time.time + 0.4f;	break;
			default:Debug.Log("warning");	break;
			}
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.obstacleAvoidanceType	= ObstacleAvoidanceType.MedQualityObstacleAvoidance;
				myNavMeshAgent.Stop();
			}
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.toDestination;
			currentSetRotationState					= SetRotationState.toAim;
			rotateSpeed					= 4.0f;
			Warning						();
			break;
			
		case MobAIState.a2InStay:
			if(myNavMeshAgent.enabled) { myNavMeshAgent.Stop(); }
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState					= SetRotationState.toAim;
			rotateSpeed					= 4.0f;
			break;
			
		case MobAIState.a2OutToIn:
			// Requires theTarget to be set, since its position becomes the destination.
			timeTo_timeOut				= Time.time + 20.0f;

			theDestination				= theTarget.position;
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed					= 2.0f;
				myNavMeshAgent.SetDestination			(theDestination);
			}
			myAimPointOfMob.currentAPState			= AimPointOfMob.APState.none;
			currentSetRotationState					= SetRotationState.forward;
			rotateSpeed					= 4.0f;
			break;
		default:
			Debug.Log("error");
			break;
		}
		currentMobAIState = stState;
		// Zeroing the think timer makes Update run MobAIUpdate again on its next idle frame.
		timeTo_thinkMobAI				= 0.0f;
	}
	
	protected override void MecanimMoveBT()
	{
		if(myAnimator == null)
			return;

		if(myAnimator.enabled == false)
			return;
		
		if(myNavMeshAgent.enabled)
		{
			// Feeds the agent's velocity magnitude to the animator's speed parameter; nothing is
			// set while the agent is disabled.
			float		curSpeed							= myNavMeshAgent.velocity.magnitude;
			myAnimator.SetFloat("speed",curSpeed);
			
		}
	}

	protected override void Die()
	{
		// Marking the action as dead makes StartHit ignore further hits and lets Clocking see the
		// death.
		currentSolidAction												= SolidAction.dead;

		if(myAnimation != null)
		{
			myAnimation.enabled 										= false;
		}
		if(myNavMeshAgent != null)
		{
			myNavMeshAgent.enabled									= false;
		}
		if(myHeadLookController != null)
		{
			myHeadLookController.enabled								= false;
		}

		currentSetRotationState = SetRotationState.none;

		myUIFollowTarget.gameObject.SetActive						(false);
		myShootableObject.gameObject.SetActive						(false);

		// Index -1 means the mob is not registered with the mob manager.
		if(indexNumber != -1) {one.oneMobsManager.DeleteMob							(indexNumber,1); }
		
		StartOnOffSightRange										();
		myShootableObject.LockOffMe									();
		
		one.oneShooterRoot.kills++;
		one.oneShooterRoot.GetExperiencePoint					((int)experiencePoint);
		// Abyss score is twice the current stage level, for example 10 at stage 5.
		theOne.oneThis.oneShooterRoot.GetAbyssScore( theOne.oneThis.oneShooterRoot.NowStageLevel * 2 );
	}

	protected override IEnumerator HitDie(int ragdollCode,Vector3 pushDirection, AudioClip audioClip)
	{
		if(myGun != null)
		{
			myGun.timeTo_stopBlindShooting							= 0.0f;
		}
		if(myNavMeshAgent == null) { yield break; }
		if(myNavMeshAgent.enabled)
		{	myNavMeshAgent.Stop(); }
		
		// The achievement needs the boss to die without ever having landed a close-range hit on
		// the player.
		if (AttackCounter == 0)
		{
			theOne.oneThis.oneShooterRoot.UnlockAchievementById(theOne.oneThis.oneShooterRoot.Achievement.StageHiddenCode[21]);
		}
		
		
		// Die runs before the death animation, so state and rewards are settled at once.
		Die();

		myAnimator.SetInteger("codeNumber",104);

		if(audioClip != null)
		{
			audio.PlayOneShot(audioClip);
		}
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit		(myShootableObject.MyShotPoint());

		// Drops one to three item cases, 2 units above the boss and 0.2 seconds apart.
		int		items						= Random.Range(1,4);

		for(int i = 0; i < items; ++i)
		{
			Vector3 myPosition					= new Vector3( transform.position.x , transform.position.y + 2.0f , transform.position.z );
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(myPosition);

			yield return new WaitForSeconds(0.2f);
		}

		// Waits five times 0.6 seconds (3 seconds) and turns off any active distortion, pushing
		// the next one 40 seconds out, before the body decays.
		for(int i = 0; i < 5; ++i)
		{
			if(isDistorted) 
			{
				timeTo_Distortion	= Time.time + 40.0f;
				StartDistortion(false , 0.3f);
			}

			yield return new WaitForSeconds(0.6f);
		}

		StartCoroutine(Decay());
		myCharaModelTransform.gameObject.SetActive					(false);
	}

	protected override IEnumerator Decay()
	{
		this.transform.FindChild("BlobShadow").gameObject.SetActive(false);

		Material thisMaterial										= GetComponentInChildren<SkinnedMeshRenderer>().material;
		// Switching to a transparent shader lets the colour's alpha fade below take effect.
		thisMaterial.shader											= Shader.Find("Transparent/Diffuse");
		
		Transform thisTransform;
		// The ash effect attaches to ragdoll bone 1 when ragdoll bones exist, otherwise to the
		// root transform.
		if(pushableRagdollBones.Length > 0)
		{
			thisTransform											= pushableRagdollBones[1].transform;
		}
		else
		{
			thisTransform											= transform;
		}
		Color firstColor											= thisMaterial.color;

		// This boss is a scythe type, so it first darkens to black over 2 seconds.
		if(myMobType == MobType.zombie || myMobType == MobType.scythe || myMobType == MobType.vampire)
		{
			for(float f = 0.0f; f < 2.0f; f+= Time.deltaTime)
			{
				thisMaterial.color									= Color.Lerp (firstColor, Color.black, f / 2.0f);
				yield return null;
			}
		}
		
		GameObject effect_ashDisappear								= Instantiate(one.gos[(int)resource.Effect.ashDissolve],thisTransform.position + Vector3.down * 0.5f,Quaternion.identity) as GameObject;
		effect_ashDisappear.transform.parent						= thisTransform;
		effect_ashDisappear.particleSystem.Play						();
		bool			isDone3										= false;

		// Each frame moves the colour a deltaTime fraction toward clear. This exponential fade
		// leaves under one percent of the original after 5 seconds. The ash particles stop after 3
		// seconds.
		for(float f = 0.0f; f < 5.0f; f+= Time.deltaTime)
		{
			thisMaterial.color										= Color.Lerp(thisMaterial.color, Color.clear, Time.deltaTime);

			yield return null;
			if(!isDone3 && f > 3.0f)
			{
				effect_ashDisappear.particleSystem.Stop					();
				isDone3													= true;
			}
		}

		
		// Removes the effect and then the whole boss object.
		Destroy														(effect_ashDisappear);
		Destroy														(gameObject);
	}
	
	public override void StartHit(float damage,AttackType attackType,Vector3 fromPosition)
	{
		Debug.Log("Scythe Boss StartHit");

		// Hits that arrive during any other action state, such as dead, are ignored.
		if(currentSolidAction != SolidAction.none && 
		   currentSolidAction != SolidAction.melee && 
		   currentSolidAction != SolidAction.dontMove)
		{
			return;
		}

		Debug.Log("BOSS GotDamage = " + damage);
		
		hitPoint									= (float)hitPoint - damage;
		
		Debug.Log("BOSS HitPoint = " + hitPoint);
		
		if(myHPUIFill != null)
		{
			
			// The bar and label clamp negative health to 0, so -50 health against 6800 max shows
			// 0/6800 and an empty bar.
			float mumbu							= (float)hitPoint;
			if(mumbu < 0)
				mumbu = 0f;
			myHPUIFill.fillAmount				= mumbu / (float)hitPointMax;
			int tempHP							= (int)(mumbu);
			string tempHPString					= tempHP.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text					= tempHPString;
		}
		
		// Both cooldowns shrink with health: fraction times 8, floored at 4. For example, 5100 of
		// 6800 gives 6 seconds, and half health or less gives 4.
		float fTemp = ((float)hitPoint / (float)hitPointMax) * 8.0f;

		if(fTemp < 4.0f)
		{
			fTemp = 4.0f;
		}

		m_fSkillAgoTime								= fTemp;
		
		fTemp = ((float)hitPoint / (float)hitPointMax) * 8.0f;

		if(fTemp < 4.0f)
		{
			fTemp = 4.0f;
		}

		m_fDashAgoTime								= fTemp;

		// Horizontal push direction from the attacker to the boss, passed to HitDie.
		Vector3 fDir								= (transform.position - fromPosition);
		fDir.y 										= 0.0f; 
		fDir.Normalize	();

		timeOf_lastWarning												= Time.time;
		isGazeing														= false;
		if(hitPoint > 0.0f)
		{
		}
		else
		{
			// A fatal hit during Clocking returns without starting the death sequence.
			if(m_bSkill)
			{
				return;
			}

			// These coroutines were started by name, so they can be stopped by name here.
			StopCoroutine("Clocking");
			StopCoroutine("DashMelee");
			StopCoroutine("BBangsoni");

			if(myNavMeshAgent != null)
			{
				// Every attack type passes the same death sound; only the ragdoll code differs: 5
				// for meleeF, 4 for dash and 0 otherwise.
				switch (attackType)
				{
				case AttackType.bullet:				
					StartCoroutine(HitDie(0,fDir,audioClips[1]));
					break;
				case AttackType.explosion:			
					StartCoroutine(HitDie(0,fDir,audioClips[1]));
					break;
				case AttackType.melee:				
					StartCoroutine(HitDie(0,fDir,audioClips[1]));
					break;
				case AttackType.meleeF:				
					StartCoroutine(HitDie(5,fDir,audioClips[1]));
					break;
				case AttackType.dash:		
					StartCoroutine(HitDie(4,fDir,audioClips[1]));
					break;
				default:				
					Debug.Log("error");
					break;
				}
			}
			else
			{
				// Without a navigation agent, the boss is removed through HitDestruct instead.
				HitDestruct				();
			}
		}
	}
	
	protected override IEnumerator Melee(Collider hittingCollider)
	{
		// Only starts from the idle action, so calls during BBangsoni, DashMelee, Clocking's
		// follow-up or another swing are dropped.
		if(currentSolidAction != SolidAction.none)
		{
			Debug.Log("Doing Other Action");
			yield break;
		}

		HitOn												= false;
		
		BladeTrail.Emit										= true;

		currentSolidAction									= SolidAction.melee;
		if(myMobType == MobType.golam)
		{	m_fGolamPlusSpeed 								= 1.0f;	}
		
		if(myNavMeshAgent.enabled)	{ myNavMeshAgent.Stop(); }
		
		// random is 0 or 1, since the integer Range excludes 2; a crawl zombie forces 3.
		int	random											= Random.Range(0,2);
		
		if(isCrawlZombie)
		{	random											= 3;	}
		else
		{
			if(myAnimation != null)
			{	myAnimation.Stop();	}
		}
		
		if(myAnimation != null)
		{
			if(random == 0)					{ myAnimation.Play(melee1AnimationName); }
			else if(random == 1)			{ myAnimation.Play(melee2AnimationName); }
		}
		else if(myAnimator != null)
		{
			// With an Animator, the swing alternates between codes 120 and 121 and uses random
			// only when neither code is active.
			if (myAnimator.GetInteger("codeNumber") == 120) {myAnimator.SetInteger("codeNumber",121);}
			else if(myAnimator.GetInteger("codeNumber") == 121) {myAnimator.SetInteger("codeNumber",120);}
			else if (random == 0) {myAnimator.SetInteger("codeNumber",120);}
			else if (random == 1) {myAnimator.SetInteger("codeNumber",121);}
		}
		
		if(audioClips[2] != null)
		{
			audio.PlayOneShot(audioClips[2]);
		}
		
		float			delay								= 0.3f;
		
		if(isCrawlZombie)
		{
			delay											= 0.1f;
		}
		
		// The scythe wind-up is 1 second, ended early if HitOn becomes true. The coroutine stops
		// if health reaches zero during the wait.
		if(myMobType == MobType.scythe || myMobType == MobType.alien_Boss)
		{
			delay = 1.0f;
		}
		
		float	timeuntil									= Time.time + delay;
		
		while(Time.time < timeuntil && !HitOn)
		{
			if( hitPoint <= 0.0f ) 
			{
				yield break;
			}
			
			yield return null;
		}
		
		HitOn												= false;
		
		// Recovery after the swing is 0.8 seconds for this boss, or 0.6 after hitting a barrel,
		// fence or artifact.
		delay												= 0.3f;
		
		if(myMobType == MobType.scythe || myMobType == MobType.alien_Boss)
		{
			delay = 0.8f;
		}
		
		if(Application.loadedLevelName == "Frame005" && theTarget.name == "Object_SF_core")
		{
				theTarget.GetComponent<Artifact>().MeleeHitMe();
		}
		
		
		 if(hittingCollider != null)
		{
			if (hittingCollider.GetComponent<shooterRoot>() != null)
			{

				if(myMobType == MobType.golam)
				{
					SendMessage("ActiveEffect");
				}
				
				distanceToPlayer		= Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				// The scythe type always passes this test, but damage still needs the player
				// within 3 units.
				if (distanceToPlayer < 1.2f || myMobType == MobType.vampire || myMobType == MobType.spider || myMobType == MobType.scythe)
				{
					if(myMobType == MobType.alien || myMobType == MobType.alien_Boss)
					{	
						one.oneShooterRoot.StartDebuffBleeding	(); }
					
					if (distanceToPlayer < 3)
					{   
						AttackCounter++;
						// The scythe passes 2 as the second argument, where other types pass 1.
						if(myMobType == MobType.scythe)
						{
							one.oneShooterRoot.StartHit(this.transform.position, 2, 0.0f, (float)damageMin + Random.Range((float)damageRandom * -1.0f , (float)damageRandom + 1.0f));
						}
						else
						{
							one.oneShooterRoot.StartHit(this.transform.position, 1, 0.0f, (float)damageMin + Random.Range((float)damageRandom * -1.0f , (float)damageRandom + 1.0f));
						}
					}
				}
			}
			else if(hittingCollider.attachedRigidbody != null)
			{
				MvO_Barrel		thisBarrel						= hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				
				if(thisBarrel != null)
				{
					// Barrels are pushed forward and up, plus 2 units to the right when random is
					// 1 or to the left when it is 0.
					Vector3		pushingVector					= (transform.forward * 1.0f) + (Vector3.up * 1.0f);
					if(random == 1)		
					{	pushingVector							+= (transform.right * 2.0f); 	}
					else if (random == 0)	
					{	pushingVector							-= (transform.right * 2.0f); 	}
					else				
					{	pushingVector							+= (transform.forward * 1.0f);	}
					
					thisBarrel.MeleeHitMe						(pushingVector);
					delay										= 0.6f;
				}
				
				MovableOb_fence  thisFence						= hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				
				if(thisFence != null)
				{
					Vector3		pushingVector					= (transform.forward * 1.0f) + (Vector3.up * 1.0f);
					thisFence.MeleeHitMe						(pushingVector);
					delay										= 0.6f;
				}

				Artifact thisArtifact							= hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if(thisArtifact != null)
				{
					thisArtifact.MeleeHitMe();
					delay										= 0.6f;
				}
				
				ShootableObject		thisShootableObject			= hittingCollider.attachedRigidbody.GetComponent<ShootableObject>();
				
				if(thisShootableObject != null && thisShootableObject.myShotMaster != null)
				{
					RescueBot		thisRescueBot				= thisShootableObject.myShotMaster.GetComponent<RescueBot>();
					VictimBot		thisVictimBot				= thisShootableObject.myShotMaster.GetComponent<VictimBot>();
					
					if(thisRescueBot != null)
					{
						thisRescueBot.HitByMelee					( ( (float)damageMin + Random.Range((float)damageRandom * -1.0f , (float)damageRandom + 1.0f) ) , this);
					}
					else if(thisVictimBot != null)
					{
						thisVictimBot.HitByMelee					((float)damageMin + Random.Range((float)damageRandom * -1.0f , (float)damageRandom + 1.0f), this);
					}
				}
			}
		}
		
		// After recovery, the animation code and AI state are restored and the action lock is
		// released, so Update can start the next action.
		yield return new WaitForSeconds(delay);
		
		if(myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber",201);
		}
		
		MobAITrans											(currentMobAIState);
		BladeTrail.Emit										= false;
		currentSolidAction									= SolidAction.none;
	}
}
