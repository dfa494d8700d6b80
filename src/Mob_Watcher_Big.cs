/*
 * A boss enemy that fights the player in three attack patterns on top of a shared mob state
 * machine. Start builds the boss HP bar and intro text. Each frame, Update runs timers and picks a
 * dash, a laser-gaze pattern or a normal AI "think". MobAIUpdate decides state changes, and
 * MobAITrans applies each new state's setup. The attack coroutines (Dash, PettonGaze,
 * Cor_ShotBullet) take currentSolidAction by setting it to melee and give it back as none, so only
 * one of them runs at a time. StartHit applies damage and starts the HitDie death sequence at zero
 * HP.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Watcher_Big : Mob
{
	/// <summary>
	/// One-shot flag cleared in SetParameter; the first Update sets it to lock onto the player and
	/// start FixedSky.
	/// </summary>
	bool				m_bFix;
	public GameObject	m_pBulllet;
	public GameObject	m_pEffectPar;
	/// <summary>
	/// Seconds since the last shot, added to in Update; a2InStay may shoot only once this passes
	/// m_fAttackAgoTime (1.5 s).
	/// </summary>
	float				m_fAttackCurrTime;
	float				m_fAttackAgoTime = 1.5f;

	/// <summary>
	/// Set while a dash runs, so Update neither starts a new dash nor runs MobAIUpdate.
	/// </summary>
	bool				m_bDash;
	float				m_fDashCurrTime;
	/// <summary>
	/// Dash interval in seconds, re-rolled to 5–12 in SetParameter and at the end of each dash.
	/// </summary>
	float				m_fDashAgoTime = 12f;

	/// <summary>
	/// Set on the dash's first contact with the player, so one dash deals at most one hit.
	/// </summary>
	bool				m_bSholderPang;

	/// <summary>
	/// Seconds since the laser last ran; Gaze resets it to 0 every frame, so the 15 s wait in
	/// Update starts when the beam stops.
	/// </summary>
	float				m_fGazeTime;
	/// <summary>
	/// Layers the laser ray in Gaze can hit.
	/// </summary>
	public LayerMask	m_pLayer;

	protected override void Start()
	{
		base.Start();
		
		myMobType                      = MobType.watcher;
		myNavMeshAgent.updateRotation  = false;
		preciseTimeToTurnSight         = Random.Range(2.1f, 5.1f);

		Debug.Log("Start BossName");
		// Entries 18 and 19 of this string list feed the stage intro text, so the list must hold
		// at least 20 entries.
		string[] useableString = GameObject.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();

        StartCoroutine( one.oneShooterRoot.StageStartComment(useableString[18], useableString[19], true, 0.4f, 1f, 1f));

		Debug.Log("BossName = " + useableString[19]);

		one.oneShooterRoot.followingCameraRoot.offset = Vector3.up * 0.3f;

		// Builds the boss HP widget and labels it with the text of public widget 8; the fill
		// sprite and HP label below are looked up inside it.
		GameObject wig = one.oneShooterRoot.SetUISet_Boss( one.oneShooterRoot.panel__Public.wigets[8].GetComponent<UILabel>().text );

		myHPUIFill       = wig.transform.Find("Top/SpriteFill"   ).GetComponent<UISprite>();
		myHPUILabel      = wig.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();

		// Fill is the HP fraction, e.g. 4600 of 4600 gives 1. The casts cut off any fraction in
		// the label, so 3999.7 shows as 3999.
		myHPUIFill.fillAmount       = (float)hitPoint / (float)hitPointMax;
		string myHPString           = (int)(float)hitPoint + "/" + hitPointMax;
		myHPUILabel.text            = myHPString;

		// The boss starts out walking back to moveBackPosition, not standing still.
		MobAITrans(MobAIState.a1MoveBack);


	}

	protected override void SetParameter(int level)
	{   
		// Stats grow with level, e.g. level 3 gives 4600 HP, damageMin 91, evasion -0.47 and 440
		// experience.
		hitPointMax     = 4000 + level * 200;
		damageMin       = 70 + level * 7;
		damageRandom    = 10;
		evasionRate     = -0.5f+0.01f * level;

		range_limit     = 7f;
		range_normal    = 7f;
		range_attack    = 15f;
		// With range_close at 0, the "at < range_close" test in a2InStay never holds, since a
		// distance is never negative.
		range_close     = 0f;
		helpRange       = 4f;

		experiencePoint = 200 + 80 * level;


        m_bBigMob       = true;
		m_bFix          = false;


		m_bDash = false;
		m_fDashAgoTime = Random.Range(5f, 12f);

		m_bSholderPang  =false;
   	

		base.SetParameter(level);
	}

	void Update(){

		UpdateFront ();

		m_fAttackCurrTime += Time.deltaTime;
		m_fGazeTime       += Time.deltaTime;


		// Runs once. It targets the player, starts the intro motion and snaps the rotation to face
		// the player straight away.
		if( !m_bFix )
		{

			m_bFix = true;
			theTarget = one.oneShooterRoot.myTransform;

			currentSetRotationState = SetRotationState.forward;

			// FixedSky runs alongside Update and controls the model's height and scale during the
			// intro.
			StartCoroutine(FixedSky());

			Vector3  targetVector = theTarget.position -  transform.position; 
			Quaternion  targetRotate = Quaternion.LookRotation( targetVector, Vector3.up );

			myRotateTransform.localRotation = targetRotate;

		}

		// 공격 패턴
		if( currentSolidAction == SolidAction.none)
		{
			// 보통상태 네비게이션에 적용받음 대쉬를 할수 있는 상태
			if( !m_bDash && currentSolidAction != SolidAction.dead )
			{
				// The dash timer only counts while no solid action runs and no dash is flagged.
				// With m_fDashAgoTime 8, a dash starts after about 8 s of idle frames.
				m_fDashCurrTime +=Time.deltaTime;
				if( m_fDashCurrTime > m_fDashAgoTime )
				{
					m_bSholderPang = false;

					m_bDash = true;
					// Started by name so HitDie can stop it with StopCoroutine("Dash").
					StartCoroutine("Dash");
					m_fDashCurrTime = 0;
					return;
				}
				else if(  hitPoint <= hitPointMax * 0.6f && m_fGazeTime >= 15 )
				{
					// The gaze pattern needs HP at or below 60% (e.g. 2760 of 4600) and 15 s since
					// the last laser. PettonGaze sets currentSolidAction before its first yield,
					// so it is not started again next frame.
					StartCoroutine("PettonGaze");
					return;
				}
			}
			else if(  hitPoint <= hitPointMax * 0.6f && m_fGazeTime >= 15 )
			{
				// The same gaze test also applies when the dash flag is set.
				StartCoroutine("PettonGaze");
				return;
			}

			if( Time.time > timeTo_thinkMobAI)
			{
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				// Thinking is throttled; how long until the next think depends on the distance to
				// the player, through DelayOfDistance.
				timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);

				StartOnOffSightRange();
				// While a dash is flagged only sight is refreshed, so state changes do not fight
				// the dash's own movement.
				if( !m_bDash )
					MobAIUpdate();
			}
		}
		
		UpdateBack ();
	}

	/// <summary>
	/// Intro motion. The model is pinned at x = z = 0 and grows to scale 4 over 0.5 s, then sinks
	/// for 2 s, ending at y = -2.
	/// </summary>
	public override IEnumerator FixedSky()
	{
		Vector3 pPos   = myCharaModelTransform.transform.position;
		Vector3 stScale= myCharaModelTransform.transform.localScale;
		
		float fDownSpeed  = 1f;
		
		pPos.x = 0f;
		pPos.z = 0f;
		
		for( float i = 0; i < 0.5f; i+= Time.deltaTime )
		{
			pPos.y = 0;
			// y is reset to 0 each frame, so this always gives SmoothStep(0, 0.5, 0.1) = 0.014.
			pPos.y = Mathf.SmoothStep(pPos.y , 0.5f, 0.1f );
			
			// Scale eases toward 6 but is capped at 4, and after the loop it is set to exactly 4
			// in case the loop ended early.
			stScale.x = Mathf.SmoothStep(stScale.x , 6f, 0.18f);
			if ( stScale.x > 4f )
			{
				stScale.x = 4f;
			}
			
			stScale.y = stScale.x;
			stScale.z = stScale.x;
			
			myCharaModelTransform.transform.localScale    = stScale;
			myCharaModelTransform.transform.position      = pPos;

			yield return null;
		}

		stScale.x = 4f;
		
		stScale.y = stScale.x;
		stScale.z = stScale.x;

		myCharaModelTransform.transform.localScale    = stScale;

		yield return null;

		for( float i = 0; i < 2; i+= Time.deltaTime )
		{
			if( pPos.y >= -2 )
			{
				Debug.Log( myCharaModelTransform.transform.position.y );
				// Eases toward -5.5 with t = i/2. Once y drops below -2 it stops moving, and the
				// snap after the loop puts it at -2.
				pPos.y = Mathf.SmoothStep(pPos.y, -5.5f , i / 2 );				
				myCharaModelTransform.transform.position      = pPos;
			}
			
			yield return null;
		}
		
		pPos.x = 0f;
		pPos.z = 0f;
		pPos.y = -2f;
		myCharaModelTransform.transform.position    = pPos;

		m_bFixed = false;
	}

	void ShotBullet()
	{
		if( theTarget == null )
			return;
		// Started by name so HitDie can stop it.
		StartCoroutine("Cor_ShotBullet");
	}

	IEnumerator Cor_ShotBullet()
	{
		// If another attack holds currentSolidAction, this shot is dropped.
		if (currentSolidAction != SolidAction.none)
		{
			yield break;
		}
		currentSolidAction    = SolidAction.melee;

		theTarget = theOne.oneThis.oneShooterRoot.transform;
		myAimPointOfMob.transform.position = theTarget.position;
		
		theDestination  = theTarget.position;
		
		currentSetRotationState = SetRotationState.toAim;
		rotateSpeed           = 15f;

		myAnimator.SetInteger("codeNumber", 2001); // 처음 제 2001 총쏨

		// 0.7 s wind-up with animation 2001 before the bullet spawns.
		yield return new WaitForSeconds(0.7f);

		// Spawns the bullet 1.5 units above the boss, homing on the current target through
		// PrefabSettings.
		GameObject temp            = Instantiate(m_pBulllet, transform.position + (Vector3.up * 1.5f), m_pBulllet.transform.rotation) as GameObject;
		PrefabSettings prefabSettings = temp.GetComponent<PrefabSettings>();
		prefabSettings.Target          = theTarget.transform.gameObject;
		
		// The bullet's Core child gets a reference to this boss object.
		temp.transform.FindChild("Core").GetComponent<JHEyeShotCollisionBehaviour>().m_pWather =gameObject;


		yield return new WaitForSeconds(0.3f);

		if( myAnimator != null )
		{
			myAnimator.SetInteger("codeNumber", 201); // 후에 총쏘고 돌아가기
		}
		
		// Re-entering the current state redoes its setup and zeroes timeTo_thinkMobAI, so AI
		// thinking resumes on the next frame; then the solid action is released.
		MobAITrans(currentMobAIState);

		currentSolidAction = SolidAction.none;

		yield return null;
	}

	public IEnumerator Debuffing()
	{
		// Hits the player from this position with value 100 and applies debuff 2.
		one.oneShooterRoot.StartHit(transform.position, 1, 0.0f, 100.0f);
		one.oneShooterRoot.StartDebuff2();
		
		yield return false;
	}

	public IEnumerator Dash()
	{
		// If busy, it clears the flag so Update's timer, already reset to 0, retries after another
		// full interval.
		if (currentSolidAction != SolidAction.none)
		{
			m_bDash = false;
			yield break;
		}
		currentSolidAction    = SolidAction.melee;
		m_bSholderPang = false;
		if (audioClips[0] != null) 
		{
			audio.PlayOneShot (audioClips [2]);
		}
		
		theTarget = theOne.oneThis.oneShooterRoot.transform;
		theDestination = theTarget.position;
		// The nav destination is the player's position when the dash starts; it is not updated
		// during the charge.
		myNavMeshAgent.SetDestination(theDestination);
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

		currentSetRotationState = SetRotationState.forward;
		currentSetRotationState = SetRotationState.toAim;

		m_bDash = true;
		
		yield return null;

		// A 1.5 s charge at speed 8. Contact within 2 units hits once for 100 + 10 × level, e.g.
		// 130 at level 3.
		for( float i = 0;i < 1.5f ;i+= Time.deltaTime)
		{
			if( !m_bSholderPang )
			{
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);

				if( distanceToPlayer < 2 )
				{
					m_bSholderPang = true;
					one.oneShooterRoot.StartHit(transform.position, 2, 0.0f, 100+10*m_nLevel );

				}
			}
			myNavMeshAgent.speed = 8;
			yield return null;
		}

		// Stops, pauses 0.3 s, then turns toward the player for 0.3 s, closing 10 × deltaTime of
		// the gap each frame.
		myNavMeshAgent.speed = 0f;

		yield return new WaitForSeconds(0.3f);

		Quaternion  toRotation = Quaternion.LookRotation( one.oneShooterRoot.myTransform.position - myRotateTransform.position);
		for( float i = 0;i < 0.3f ;i+= Time.deltaTime)
		{
			myRotateTransform.rotation = Quaternion.Lerp( myRotateTransform.rotation , toRotation , Time.deltaTime * 10);
			yield return null;
		}
		
		// Setting this well above 1.5 makes the next shot ready as soon as the boss faces the
		// player.
		m_fAttackCurrTime = 100f;
		m_fDashAgoTime = Random.Range(5f, 12f);
		m_bDash = false;
		
		if( myAnimator != null)
		{
			myAnimator.SetInteger ( "codeNumber", 201 );
		}
		
		// Hands control back to the state machine the same way Cor_ShotBullet does.
		MobAITrans(currentMobAIState);
		
		currentSolidAction = SolidAction.none;
		
		yield return false;

	}

	/// <summary>
	/// The laser loop runs until isGazeing goes false; PettonGaze clears it after 5 s and HitDie
	/// clears it on death.
	/// </summary>
	protected override IEnumerator Gaze()
	{
		isGazeing             = true;
		LineRenderer thisLineRenderer = transform.FindChild("Microwave").GetComponent<LineRenderer>()	;
		thisLineRenderer.enabled    = true;					
		thisLineRenderer.particleSystem.Play();

		audio.clip = audioClips [2];
		audio.Play ();
		
		Vector3 pForward = transform.forward;
		// Distance from the world origin, used to lengthen the beam when the ray hits nothing.
		float fMidDis = Vector3.Distance (transform.position, Vector3.zero); 
		float fGazeTime = 0;

		// The hit effect is spawned 100 units below the boss and only moves to the beam's end once
		// a ray hits.
		GameObject Par            = Instantiate(m_pEffectPar, transform.position+Vector3.down* 100, m_pEffectPar.transform.rotation) as GameObject;

		Par.SetActive(true);

		while ( isGazeing )
		{
			m_fGazeTime = 0;
			fGazeTime   += Time.deltaTime;
			fMidDis     = Vector3.Distance (transform.position, Vector3.zero); 
			pForward    = transform.forward;
			
			pForward.Normalize();
			// y is zeroed after normalizing, so a tilted forward gives a flat vector shorter than
			// 1.
			pForward.y = 0;

			
			Ray ray = new Ray (thisLineRenderer.transform.position, thisLineRenderer.transform.forward);
			
			RaycastHit hitData;
			// The ray goes up to 40 units along the laser's own forward axis, against m_pLayer
			// only.
			if (Physics.Raycast (ray, out hitData, 40, m_pLayer)) {
				Vector3 sfPos = hitData.point;
				// The hit point is drawn at height 1 in the renderer's local space, while the
				// effect sits at -0.5 under it.
				sfPos.y =  1;
				thisLineRenderer.SetPosition( 1, thisLineRenderer.transform.InverseTransformPoint (sfPos));

				sfPos.y   = -0.5f;
				Par.transform.position  = sfPos;
				Par.transform.rotation  = transform.rotation;

			} else {
				// On a miss, the beam reaches 10 units past the boss's distance from the origin,
				// e.g. 16 units at 6 units out.
				thisLineRenderer.SetPosition( 1, thisLineRenderer.transform.InverseTransformPoint (transform.position + pForward * (10f+fMidDis)));
			}

			// Every 0.15 s, if the boss faces within 8° of the target, the player takes 40 and
			// debuff 2; otherwise the tick is lost.
			if( fGazeTime >= 0.15f )
			{
				Vector3 directionA = theTarget.position - transform.position;
				Quaternion rotationA = Quaternion.LookRotation(directionA, Vector3.up);

				Vector3 stforwardA = transform.forward;
				Quaternion forRotationA = Quaternion.LookRotation(stforwardA, Vector3.up);

				float angleA = Quaternion.Angle(rotationA, forRotationA);

				if( angleA < 8 )
				{
					theOne.oneThis.oneShooterRoot.StartHit(transform.position, 1, 0.0f, 40.0f);
					theOne.oneThis.oneShooterRoot.StartDebuff2();
				}

				fGazeTime = 0f;
			}

            yield return null;

		}

		// Stops the effect's particles and enables its timed self-destruct, then hides the beam
		// and stops the sound.
		Par.SendMessage("StopAllParticle");
		Par.GetComponent<SelfDestroyInTime>().enabled = true;	
        thisLineRenderer.enabled = false;
		thisLineRenderer.particleSystem.Stop();
		audio.Stop();
	}

	/// <summary>
	/// The laser pattern. It turns toward the target for up to 1 s (ending early within 10°),
	/// stops, charges 1.5 s, fires the laser for 5 s, then recovers for 1 s.
	/// </summary>
	IEnumerator PettonGaze()
	{
		if (currentSolidAction != SolidAction.none)
		{
			yield break;
		}
		currentSolidAction    = SolidAction.melee;

		theTarget = theOne.oneThis.oneShooterRoot.transform;
		myAimPointOfMob.transform.position = theTarget.position;
		
		theDestination  = theTarget.position;
		
		currentSetRotationState = SetRotationState.toAim;
		rotateSpeed           = 15f;

		bool bOpen = false;

		myAnimator.SetInteger("codeNumber", 2003);

		for (float i = 0; i < 1; i += Time.deltaTime)
		{
			myAimPointOfMob.transform.position = theTarget.position;
	
			theDestination = theTarget.position;
	
			currentSetRotationState = SetRotationState.toAim;

			Vector3  directionA = theTarget.position -  transform.position; 
			Quaternion  rotationA = Quaternion.LookRotation( directionA, Vector3.up );
			
			Vector3  stforwardA = transform.forward;
			Quaternion  forRotationA = Quaternion.LookRotation( stforwardA, Vector3.up );
			
			float  angleA = Quaternion.Angle(rotationA, forRotationA  );

			if( angleA < 10 )
			{
				bOpen = true;
				break;
			}

			yield return null;

		}

		Debug.Log ("First");

		myNavMeshAgent.Stop();

		currentSetRotationState = SetRotationState.none;
		// Slow rotation during the charge, so the aim drifts only a little before firing.
		rotateSpeed           = 1.15f;

		yield return new WaitForSeconds(1.5f);

		myAnimator.SetInteger("codeNumber", 2002);
		
		Debug.Log ("Gaze");
		// isGazeing must be true before Gaze starts, or its while loop would end at once.
		isGazeing = true;
		
		myAimPointOfMob.transform.position = theTarget.position;
	
		currentSetRotationState = SetRotationState.toAim;

// 레이저 쏘기
		StartCoroutine( "Gaze");
		
		yield return new WaitForSeconds(5f);
		
		myAnimator.SetInteger ( "codeNumber", 201 );
		
		Debug.Log ("GazeEnd");
		// Gaze sees the flag on its next frame, then cleans up its beam and effect.
		isGazeing = false;
		currentSetRotationState = SetRotationState.none;
		
		yield return new WaitForSeconds(1f);
		
		Debug.Log ("End");
		if( myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		MobAITrans(currentMobAIState);
		
		
		currentSolidAction  = SolidAction.none;
		
		yield return null;
	}

	protected override void MobAIUpdate()
	{
		// The base update runs first; the switch below then picks this boss's next state.
		base.MobAIUpdate();

		switch(currentMobAIState)
		{
			case MobAIState.a0Stay:
				// If any JHMobMng exists in the scene, the boss goes straight to alert and calls
				// for help within helpRange.
				if( (JHMobMng)FindObjectOfType(typeof(JHMobMng))!= null )
				{
					MobAITrans( MobAIState.a1Alert);	
					StartCoroutine("SendHelpTimer", helpRange);
				}
				 
				else if( IsAlert() )
				{
					MobAITrans(MobAIState.a1Alert);
				}
				else if( waypointNumber != -1 && Time.time > timeTo_stopRestLoaming)
				{
					MobAITrans(MobAIState.a0Move);
				}
				break;
				
			case MobAIState.a0Move:
				if( IsAlert() )
				{
					MobAITrans(MobAIState.a1Alert);
				}
				else if( IsDestined() )
				{
					MobAITrans(MobAIState.a0Stay);
				}
				break;
				
			case MobAIState.a1Stay:
				if( IsAlert() )
				{
					MobAITrans(MobAIState.a1Alert);
				}
				else if( Time.time > timeTo_timeOut)
				{
					MobAITrans(MobAIState.a1MoveBack);
				}
				break;
				
			case MobAIState.a1Move:
				if( IsAlert() )
				{
					MobAITrans(MobAIState.a1Alert);
				}
				else if( IsDestined() )
				{
					MobAITrans(MobAIState.a1Stay);
				}
				else if( one.oneShooterRoot.isDead )
				{
					MobAITrans(MobAIState.a1MoveBack);
				}
				break;

			case MobAIState.a1MoveBack:
				if( (JHMobMng)FindObjectOfType(typeof(JHMobMng))!= null )
				{
					MobAITrans( MobAIState.a1Alert);	
					StartCoroutine("SendHelpTimer", helpRange);
				}
				else if( IsAlert() )
				{
					Debug.Log("IsAlert");
					MobAITrans(MobAIState.a1Alert);
				}
				else if( IsDestined() )
				{
					Debug.Log("IsDestined");
					MobAITrans(MobAIState.a0Stay);
				}
				break;
				
			case MobAIState.a1Alert:
				
				if( theTarget != null )
				{
					CheckSight(theTarget, range_limit);
				}
				else
				{
					IsAlert();
				}
				
				
				// The alert delay (1 s or 0.4 s, set in MobAITrans) must pass before the boss
				// engages. It engages only when a target is set; otherwise it moves.
				if(Time.time > timeTo_timeOut)
				{
					if( distanceToPlayer < range_close )
					{
						theTarget = one.oneShooterRoot.myTransform;
					}
					if( (JHMobMng)FindObjectOfType(typeof(JHMobMng))!= null )
					{
						theTarget = one.oneShooterRoot.myTransform;
					}
					
					
					if( theTarget != null )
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
				
			case MobAIState.a2InStay:

				// Reads theTarget without a null check. States reach a2InStay only from branches
				// where the target is in use.
				float	at = Vector3.Distance (transform.position, theTarget.position);
				if( at < range_close )
				{
					moveDirection = SetMoveDirection(0);
					MobAITrans( MobAIState.a2InMove );
				}
				else
				{
					float distance = CheckSight(theTarget, range_limit);
					// A CheckSight result of -2 sends the boss back home.
					if( distance == -2 )  
					{
						MobAITrans(MobAIState.a1MoveBack);
					}
					else if( distance > 0 && distance < range_attack )
					{
						Vector3  directionA = theTarget.position -  transform.position; 
						Quaternion  rotationA = Quaternion.LookRotation( directionA, Vector3.up );

						Vector3  stforwardA = transform.forward;
						Quaternion  forRotationA = Quaternion.LookRotation( stforwardA, Vector3.up );

						float  angleA = Quaternion.Angle(rotationA, forRotationA  );

						// Shoots only when facing within 35° of the target and the 1.5 s cooldown
						// has passed; the timer restarts at each shot.
						if( angleA < 35 )
						{
							if( m_fAttackCurrTime > m_fAttackAgoTime)
							{
								ShotBullet();

								m_fAttackCurrTime = 0f;
							}
						}

					}	
					else
					{
						// The target is in sight but beyond range_attack (15), so the boss closes
						// in again.
						StartCoroutine("SendHelpTimer", helpRange);
						MobAITrans( MobAIState.a2OutToIn );
					}
				}
				break;
				
			case MobAIState.a2InMove:
				if( Time.time > timeTo_timeOut)
				{
					MobAITrans( MobAIState.a2InStay );
				}
				break;
				
			case MobAIState.a2OutToIn:

				float distance1 = CheckSight(theTarget, range_limit);
				distance1 = 2;
				if( distance1 == -2)
				{
					MobAITrans(MobAIState.a1MoveBack);
				}
				else if( distance1 > 0 && distance1 < range_attack)
				{
					MobAITrans(MobAIState.a2InStay);
				}
				else if( Time.time < lastSawTime + 10 )
				{
					MobAITrans(MobAIState.a2OutToIn);
				}
				else if( IsDestined() )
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
	/// Applies the setup for the new state, then records it. Each case can read currentMobAIState
	/// as the previous state, because the assignment comes last.
	/// </summary>
	protected override void MobAITrans(MobAIState stState)
	{
		
		switch(stState)
		{
			case MobAIState.a0Stay:
				theTarget = null;
				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 0.5f;
				break;
				
			case MobAIState.a0Move:
			
				// With a JHMobMng present, no patrol setup runs, but the state is still recorded
				// as a0Move below.
				if( (JHMobMng)FindObjectOfType(typeof(JHMobMng))!= null )
				{
					break;
				}
				
				timeTo_timeOut = Time.time + 100;
				// Heads for the current waypoint, then advances with wrap-around, e.g. with 3
				// waypoints index 2 is used and the index becomes 0.
				moveBackPosition = myMobWaypointSet.WaypointPosition( waypointNumber);
				
				waypointNumber ++;
				
				if( waypointNumber == myMobWaypointSet.waypoints.Length)
				{
					waypointNumber = 0;
				}
				theDestination  = moveBackPosition;
				myNavMeshAgent.speed = 0;
				myNavMeshAgent.SetDestination( theDestination );
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

				currentSetRotationState = SetRotationState.forward;
				rotateSpeed           = 0.5f;
				
				break;
				
			case MobAIState.a1Stay:
				timeTo_timeOut = Time.time + 10;
				theTarget = null;
				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 2f;
				break;
				
			case MobAIState.a1Move:
				timeTo_timeOut = Time.time + 20;
				myNavMeshAgent.speed = 0;
				myNavMeshAgent.SetDestination( theDestination );
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;

				currentSetRotationState = SetRotationState.forward;
				rotateSpeed           = 2;
				break;
	
			case MobAIState.a1MoveBack:
				timeTo_timeOut    = Time.time + 100;
				theDestination    = moveBackPosition;
				myNavMeshAgent.speed         = 0;
				myNavMeshAgent.SetDestination( theDestination );
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
				
				currentSetRotationState = SetRotationState.forward;
				rotateSpeed           = 2f;
				break;
				
			case MobAIState.a1Alert:
				// How long the alert lasts depends on where it came from: 1 s from the a0 states,
				// 0.4 s from the a1 states.
				switch( currentMobAIState )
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

				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
		
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 2f;
		
				Warning();
		
				break;
				
			case MobAIState.a2InStay:
				moveDirection = Vector3.zero;
				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;

				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 2f;
				break;
				
			case MobAIState.a2InMove:
				timeTo_timeOut = Time.time + 2;
				myNavMeshAgent.speed = 0;
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;

				
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 2f;
				break;
				
			case MobAIState.a2InToOut:
				timeTo_timeOut = Time.time + 6;
				myNavMeshAgent.speed = 0;
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;

				
				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 2f;
				break;
				
			case MobAIState.a2OutStay:
				moveDirection = Vector3.zero;
				myNavMeshAgent.Stop();
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
				

				currentSetRotationState = SetRotationState.toAim;
				rotateSpeed           = 2f;
				break;
				
			case MobAIState.a2OutToIn:
				timeTo_timeOut = Time.time + 20;
				// Requires theTarget to be non-null.
				theDestination = theTarget.position;
				myNavMeshAgent.speed = 0;
				myNavMeshAgent.SetDestination( theDestination );
				myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;

				currentSetRotationState = SetRotationState.forward;
				rotateSpeed           = 2f;
				break;
				
			default:
				Debug.Log("error");
				break;
		}
		
		currentMobAIState    = stState;
		// A zero think time makes Update run MobAIUpdate on the very next frame.
		timeTo_thinkMobAI    = 0;
		
	}

	protected override void MecanimMoveBT()
	{
		if( myAnimator == null)	return;
		if( myAnimator.enabled == false ) return;
		
		// The animator's speed parameter follows the nav agent's actual velocity.
		float speed = myNavMeshAgent.velocity.magnitude;
		
		myAnimator.SetFloat( "speed", speed );  	
	}

	/// <summary>
	/// Death sequence. It stops all attacks, raises the model, drops items, runs distortion for 3
	/// s, then decays and hides the model.
	/// </summary>
	protected override IEnumerator HitDie(int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		if ( myGun != null ) 
		{
			myGun.timeTo_stopBlindShooting = 0;
		}
		
		if( myNavMeshAgent == null )
		{	
			yield break;
		}
		
		myNavMeshAgent.Stop();

		// These names match the string-started coroutines, which is why those were started by
		// name.
		StopCoroutine ("Dash");
		StopCoroutine ("PettonGaze");
		StopCoroutine ("Cor_ShotBullet");
		isGazeing = false;

		Die();

		myAnimator.SetInteger("codeNumber", 104);

		Vector3 pPos   = myCharaModelTransform.transform.position;

		// For 1 s the model rises while below 0, moving 10.4% of the way to 1 each frame, e.g.
		// from -2 to -1.688.
		for( float i = 0; i < 1; i+= Time.deltaTime)
		{
			if( pPos.y < 0)
			{
				pPos.y = Mathf.SmoothStep(pPos.y, 1f , 0.2f );
			}
			myCharaModelTransform.transform.position      = pPos;
			yield return null;
		}
		
		if (audioClip != null) 
		{
			audio.PlayOneShot(audioClip);
		}

		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit ( myShootableObject.MyShotPoint ( ) );
		// Drops 3 to 5 items (upper bound exclusive), each kind 0 or 1 with equal odds, 0.2 s
		// apart.
		int Ra = Random.Range ( 3, 6 );
		for (int i = 0; i < Ra; i ++)
		{
			if(Random.Range(0,2)==0)
			{
				JHMinaGlobalMng.I.m_pItem_Src.Create (gameObject, 0 );
			}
			else
			{
				JHMinaGlobalMng.I.m_pItem_Src.Create (gameObject, 1 );
			}
			yield return new WaitForSeconds ( 0.2f );
		}

		switch (myItemCode)
		{
		case theOne.GOCode.itemCaseC:
			// A case item drops with a 1-in-5 chance; a key always spawns one and hides its sign
			// effect.
			if( UnityEngine.Random.Range(0,5) == 0)
			{
				SpawnItemCase ( transform.position, transform.rotation);
			}
			break;
		case theOne.GOCode.randomKeyA:
			transform.FindChild("effect_keySign(Clone)").gameObject.SetActive(false);
			SpawnItemCase ( transform.position, transform.rotation);
			break;
		}

		// Five ticks of 0.6 s (3 s), restarting distortion each tick while isDistorted is set.
		for (int i = 0; i < 5; i ++)
		{
			if (isDistorted)
			{
				timeTo_Distortion = Time.time + 40;
				StartDistortion (false, 0.3f);
			}
			yield return new WaitForSeconds (0.6f);
		}

		StartCoroutine(Decay());

		GameObject go0 = JHMinaGlobalMng.I.m_pEffects[1];
		GameObject go = Instantiate (go0, transform.position, go0.transform.rotation) as GameObject;
		go.SetActive (true);
		audio.PlayOneShot (JHMinaGlobalMng.I.audioClips[0]);

		myCharaModelTransform.gameObject.SetActive (false);
	}


	public override void StartHit(float damage, AttackType attackType,  Vector3 fromPosition)
	{
		// Damage counts only while the boss is idle, attacking (melee) or dontMove; in other
		// actions, hits are ignored.
		if ( currentSolidAction != SolidAction.none 
		    && currentSolidAction != SolidAction.melee
		    && currentSolidAction != SolidAction.dontMove )
		    return;
		
		hitPoint = hitPoint - damage;
		
		// HP is clamped at 0, so the bar and label never show a negative value.
		if( hitPoint < 0)	hitPoint = 0;
		
		myHPUIFill.fillAmount     = (float)hitPoint / (float)hitPointMax;
		string myHPString           = (int)(float)hitPoint + "/" + hitPointMax;
		myHPUILabel.text            = myHPString;
		
		// A flat direction from the attacker, passed to HitDie as the push direction.
		Vector3 hitDirection     = this.transform.position - fromPosition;
		hitDirection.y = 0;
		hitDirection.Normalize();
		
		timeOf_lastWarning = Time.time;
		
		if( hitPoint > 0 )
		{
			return;
		}
		else if( myNavMeshAgent != null )
		{
			// Each attack type uses sound 1; the ragdoll code is 0 for bullet, explosion and
			// melee, 5 for meleeF and 4 for dash.
			switch( attackType )
			{
				case AttackType.bullet:
					StartCoroutine( HitDie(0, hitDirection, audioClips[1]) );
					break;
				case AttackType.explosion:
					StartCoroutine( HitDie(0, hitDirection, audioClips[1]) );
					break;
				case AttackType.melee:
					StartCoroutine( HitDie(0, hitDirection, audioClips[1]) );
					break;
			    case AttackType.meleeF:
					StartCoroutine( HitDie(5, hitDirection, audioClips[1]) );
					break;
				case AttackType.dash:
					StartCoroutine( HitDie(4, hitDirection, audioClips[1]) );
					break;
				default:
					Debug.Log("error");
					break;
			}
		}
		else
		{
			// Without a nav agent, the boss is destroyed through HitDestruct instead of the death
			// sequence.
			HitDestruct();
		}
		

	}
}
