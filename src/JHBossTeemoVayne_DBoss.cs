/*
 * Drives a four-phase boss enemy. The RepeatDo coroutine wakes every 0.2 s and picks at most one
 * action: dodge, throw, mine summon, shot, fly, blink or spin. Update steers, strafes, turns and
 * sets the height of the body each frame. Each action coroutine writes its name into
 * playingActionName when it starts and restores the empty string when it ends. Update and RepeatDo
 * both treat a non-empty name as busy and make no choices of their own. Actions steer through the
 * shared moveSpeed, strafeSpeed, strafeFactor, rotateSpeed, flyHeight and flyOffset, which Update
 * applies. Hits come in through HitByGun, HitByExplosion and HitByLaser, and falling hit points
 * move the boss into later phases.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

// =====================================================================
public class JHBossTeemoVayne_DBoss : Mob
{
	/// <summary>
	/// Cached in Start from theOne.oneThis.oneShooterRoot. Its myTransform is the target that every
	/// chase, aim, throw, dash and blink measures against.
	/// </summary>
	shooterRoot shrt;

	/// <summary>
	/// Set to this in Start and cleared in OnDestroy. Update reaches the target through this static
	/// rather than through shrt.
	/// </summary>
	public static JHBossTeemoVayne_DBoss oneThis;

	AudioSource myAudio;
	/// <summary>
	/// Forward speed that Update eases toward a goal and then applies. Actions overwrite it
	/// directly to script their own motion.
	/// </summary>
	float moveSpeed;
	public GameObject phaseBall0;
	public GameObject phaseBallSlow0;
	/// <summary>
	/// Height above the ground that Update adds to the ray-cast ground height each frame. Fly
	/// animates it through 0 → 2 → 0 → 10 → 6 → 0.
	/// </summary>
	float flyHeight;
	GameObject myDeflecterShield;
	/// <summary>
	/// Set from the stage level in SetParameter. ShootPhaseBall and ShootPhaseBallB copy it into
	/// every ball they spawn.
	/// </summary>
	internal ObscuredFloat damagePhaseBall;
	internal ObscuredFloat damageMushroomMine;

	/// <summary>
	/// Angle in degrees between the current facing and the flat direction to the target, refreshed
	/// by Update. IsDanger treats any value over 60 as danger.
	/// </summary>
	float angleToPlayer;
	/// <summary>
	/// 0 means walk forward, and -1 or 1 means strafe along local right with that sign. Every
	/// action coroutine resets it to 0.
	/// </summary>
	sbyte strafeFactor = 0;
	float strafeSpeed;
	/// <summary>
	/// The three timers below hold Time.time deadlines that RepeatDo compares against. timeTo_fly
	/// and timeTo_shoot start at 0, so they are already due the first time they are checked.
	/// </summary>
	float timeTo_throw;
	float timeTo_dodge;
	float timeTo_fly;
	/// <summary>
	/// RepeatDo runs one while loop for each value from 1 to 4, in order, and leaves the phase-4
	/// loop once this is set to 0.
	/// </summary>
	byte phaseNumber = 1;
	/// <summary>
	/// Makes the phase-4 voice clip play only on the first pass of that loop.
	/// </summary>
	bool isPhase4Barked;
	internal bool isScenarioWaiting;
	/// <summary>
	/// True from 0.1 s after RepeatDo starts until RepeatDo finishes or Die runs. Update does
	/// nothing while it is false.
	/// </summary>
	bool isRepeatDoing;
	LayerMask groundLayerMask;
	float timeTo_shoot;
	/// <summary>
	/// The empty string means idle. Every action must restore it on exit, or RepeatDo and Update
	/// stay blocked.
	/// </summary>
	string playingActionName = string.Empty;
	GameObject mushroomMine0;
	GameObject summonMineEffect0;

	/// <summary>
	/// Counts gun hits, and IsDanger uses it to raise the dodge chance by 1% per hit. Tumble,
	/// DashAttack, Blink, ChangeMe and Fly reset it to 0 when they finish.
	/// </summary>
	int combos;
	/// <summary>
	/// Filled in ChangeMe with the dissolve components of the swapped-in model's body and gun.
	/// Blink drives both entries.
	/// </summary>
	DissolveEffect[] myDissolveEffects;
	/// <summary>
	/// Vertical bob written by WaveFlyOffset. While flyOffsetResetDuration stays 0 the bob keeps
	/// running; a positive value makes it ease back to 0 over that many seconds.
	/// </summary>
	float flyOffset;
	float flyOffsetResetDuration;

	// =========================================================
	void Start ()
	{
		{
			// Requires the theOne singleton to exist before this component starts.
			shrt = theOne.oneThis.oneShooterRoot;

			one = GameObject.Find ("theOne").GetComponent<theOne> ();
		}

		if(myRotateTransform == null)
			myRotateTransform = transform; // 없으면 그냥 자신의 트랜스폼
		
		myNavMeshAgent = GetComponent<NavMeshAgent>();
		oneThis = this;
		// Children are found by exact name. If one is renamed, Find returns null and the chained
		// GetComponent throws.
		myAnimator = transform.Find("DK_human_2015_0402").GetComponent<Animator>();
		// The gun is looked up under the animator's object, so ChangeMe must look it up again
		// after it swaps the model.
		myGun = myAnimator.GetComponentInChildren<Gun>();
		myHeadLookController = GetComponentInChildren<HeadLookController>();
		myShootableObject = transform.Find("ShootableObject metal").GetComponent<ShootableObject>();
		// Kept as a template. FragMushroomMine and SummonMushroomMine clone it and activate each
		// clone.
		mushroomMine0 = transform.Find("MushroomMine").gameObject;

		myAudio = audio;
		// GroundHeight raycasts against this mask.
		groundLayerMask = theOne.oneThis.layerMasks[9];
		
		// Must come after shrt and myGun are assigned because it reads both. hitPoint is set
		// afterwards because hitPointMax comes from here.
		SetParameter();
		
		hitPoint = hitPointMax;
		
		// The shield starts hidden. Its inner ShootableObject is marked not lockable, and Fly and
		// ChangeMe turn the shield on when needed.
		myDeflecterShield = transform.Find ("DeflecterShield").gameObject;
		myDeflecterShield.GetComponentInChildren<ShootableObject> ().isLockable = false;
		myDeflecterShield.SetActive (false);

		myAnimator.SetInteger ("codeNumber", 0);
		myMobType = Mob.MobType.bigteemo;
		myAnimator.SetInteger ("codeNumber", 0);
		Debug.Log ("RepatStart");
		// These aiming values only last until Update's idle branch rewrites them every frame.
		myGun.isAimingEx = true;
		myGun.timeTo_stopBlindShooting = 1f;
		myMobType = MobType.humanboss;
	}
	
	/// <summary>
	/// Starts the loop by name so that Die can stop it with StopCoroutine("RepeatDo").
	/// </summary>
	public void StartDB ()
	{
		StartCoroutine("RepeatDo");
	}
	
	void SetParameter ()
	{
		// Every stat grows linearly with stage level. At level 2: hitPointMax 2000, accuracy 0.51,
		// gun damage 44, phase ball 86, mine 320, experience 360, evasion 0.02.
		int aStageLevel = shrt.NowStageLevel;
		
		hitPointMax = 1000 + 500 * aStageLevel;
		
		myGun.shootAccuracy = 0.5f + 0.005f * aStageLevel;
		
		myGun.damageMin = 40 + 2 * aStageLevel;
		myGun.damageRandom = 0;

		damagePhaseBall = 70 + 8 * aStageLevel;
		damageMushroomMine = 300 + 10 * aStageLevel;
		
		experiencePoint = 200+ 80 * aStageLevel;

		evasionRate = 0f + 0.01f * aStageLevel;
	}
	
	// =========================================================
	void Update ()
	{
		// Nothing moves until RepeatDo has waited 0.1 s and raised isRepeatDoing.
		if(!isRepeatDoing)
			return;

		// When idle and more than 1 unit from the target, the boss chases on the nav mesh and
		// skips manual steering. This happens if CheckSight with range 15 returns -1 or if the
		// distance exceeds 5.
		if(playingActionName == string.Empty && Vector3.Distance(transform.position, JHBossTeemoVayne_DBoss.oneThis.one.oneShooterRoot.myTransform.position) > 1) {
			if(CheckSight(JHBossTeemoVayne_DBoss.oneThis.one.oneShooterRoot.myTransform, 15f) == -1f || Vector3.Distance(transform.position, JHBossTeemoVayne_DBoss.oneThis.one.oneShooterRoot.myTransform.position) > 5f) {
				Debug.Log ("bbbb");
				myAnimator.SetFloat("moveSpeed", moveSpeed);
				NavUpdate();
				return;
			}
		}

		// From here on the boss moves by editing its transform, so the agent is stopped and no
		// longer competes with those edits.
		myNavMeshAgent.Stop();
		
		// The height difference is dropped, so the distance and angle to the target are measured
		// on the floor plane even while the boss flies.
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		distanceToPlayer = direction.magnitude;
		direction.Normalize();
		
		Quaternion directionQuaternion = Quaternion.LookRotation(direction);
		angleToPlayer = Quaternion.Angle (transform.rotation, directionQuaternion);
		
		float destinationMoveSpeed = moveSpeed;
		float destinationStrafeSpeed = strafeSpeed;
		
		if (playingActionName == string.Empty) 
		{
			// Closer than 0.6 units: the target is knocked back from the boss position with 1.2,
			// and the boss tumbles away.
			if(distanceToPlayer < 0.6f)
			{
				shrt.StartKnockBack(transform.position, 1.2f);
				StartTumble();
			}
			
			// Walking goal by distance: 0 below 6 units, 1.6 between 6 and 7 units, and 3 at 7
			// units or more.
			if(distanceToPlayer < 6f)
			{
				destinationMoveSpeed = 0;
				// After phase 1, being close starts a strafe once. The side, -1 or 1, comes from
				// the sign of x in transform.TransformPoint of the target position.
				if(phaseNumber > 1 && strafeFactor == 0)
				{
					myAnimator.SetInteger("codeNumber", 10);
					if(transform.TransformPoint(shrt.myTransform.position).x < 0f)
						strafeFactor = -1;
					else
						strafeFactor = 1;
					moveSpeed = 0;
				}
			}
			else if(distanceToPlayer < 7f)
			{
				destinationMoveSpeed = 1.6f;
			}
			else
			{
				destinationMoveSpeed = 3f;
			}
			
			// Strafing goal: 1.6 below 4 units and 1.2 below 6 units, in the chosen direction. At
			// 6 units or more the strafe ends and the walk animation code is restored.
			if(strafeFactor != 0)
			{
				if(distanceToPlayer < 4f)
				{
					destinationStrafeSpeed = 1.6f * strafeFactor;
				}
				else if(distanceToPlayer < 6f)
				{
					destinationStrafeSpeed = 1.2f * strafeFactor;
				}
				else
				{
					myAnimator.SetInteger("codeNumber", 0);
					strafeSpeed = 0;
					strafeFactor = 0;
				}
			}
			
			// The turn rate eases toward 30°/s at 15°/s², or toward 40°/s at 20°/s² when the boss
			// faces more than 30° away from the target.
			float destinationRotateSpeed = 30;
			float rotationChangeSpeed = 15;
			if(angleToPlayer > 30)
			{
				destinationRotateSpeed = 40;
				rotationChangeSpeed = 20;
			}
			
			rotateSpeed = Mathf.MoveTowards (rotateSpeed, destinationRotateSpeed, rotationChangeSpeed * Time.deltaTime);
			
			// Only phase 1 keeps the gun aiming, pushing the blind-shooting deadline 1 s ahead
			// every idle frame. Later phases switch both off.
			myGun.isAimingEx = false;
			myGun.timeTo_stopBlindShooting = 0f;
			
			if(phaseNumber == 1)
			{
				myGun.isAimingEx = true;
				myGun.timeTo_stopBlindShooting = Time.time + 1f;
			}
		}
		
		// Both speeds change by at most 6 per second; going from 0 to 3 takes 0.5 s. During an
		// action the goals equal the current values, so whatever speeds the action writes pass
		// through unchanged.
		float destinationSpeedChangeAmount = 6f;
		moveSpeed = Mathf.MoveTowards (moveSpeed, destinationMoveSpeed, destinationSpeedChangeAmount * Time.deltaTime);
		strafeSpeed = Mathf.MoveTowards (strafeSpeed, destinationStrafeSpeed, destinationSpeedChangeAmount * Time.deltaTime);

		Vector3 thisDir = direction;
		// Turning is capped at rotateSpeed degrees per second. Actions set it to 0 so that only
		// their own rotation code turns the body.
		transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(thisDir), rotateSpeed * Time.deltaTime);
		
		Vector3 thisPosition = transform.position;
		// The vertical position is rebuilt from scratch each frame. Ground height, flyHeight and
		// flyOffset are the only source of vertical motion.
		thisPosition.y = GroundHeight() + flyHeight + flyOffset;
		transform.position = thisPosition;
		
		// The boss translates along local forward when not strafing and along local right when
		// strafing. The animator blend parameter it sets follows the same choice.
		if (strafeFactor == 0)
		{
			transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
			
			if(myAnimator != null)
			{
				myAnimator.SetFloat("moveSpeed", moveSpeed); // 애니메이션 블렌드 처리
			}
		}
		else
		{
			transform.Translate(Vector3.right * strafeSpeed * Time.deltaTime);
			
			if(myAnimator != null)
			{
				myAnimator.SetFloat("strafeSpeed", strafeSpeed);
			}
		}
		
		// -------------------------------------------- 스테이지 밖을 벗어나면 되돌아오기
		thisPosition.y = 0;
		
		// The arena is a radius-8 disc around the world origin, measured from the position before
		// this frame's move. Outside it, the boss is pushed toward the centre at its current
		// speed. For example, at (9, y, 0) with moveSpeed 3 it is pushed 3·dt along -x, cancelling
		// outward motion.
		if(thisPosition.magnitude > 8)
		{
			if(strafeFactor == 0)
			{
				transform.Translate (-thisPosition.normalized * moveSpeed * Time.deltaTime, Space.World);
			}
			else
			{
				transform.Translate (-thisPosition.normalized * Mathf.Abs (strafeSpeed) * Time.deltaTime, Space.World);
			}
		}
	}

	/// <summary>
	/// Nav-mesh chase at a fixed speed of 3. It resets any action animation code to 0 and
	/// re-targets the agent at the current target position every call.
	/// </summary>
	void NavUpdate () {
		if (isDead) {
			return;
		}
		myNavMeshAgent.speed = 3f;
		if(myAnimator.GetInteger("codeNumber") != 0) {
			myAnimator.SetInteger("codeNumber", 0);
		}
		myAnimator.SetFloat("moveSpeed", 3f);
		myNavMeshAgent.SetDestination(theOne.oneThis.oneShooterRoot.myTransform.position);
	}
	
	// =========================================================
	internal IEnumerator rotateAim()
	{
		// Turns toward the target direction as it was when the call started, for 1 s. The step
		// size begins at 1400°/s and halves after each 0.1 s: 1400, 700, 350, and so on, so most
		// of the turn happens early.
		myAudio.PlayOneShot (shrt.audioClips[1]);
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		direction.Normalize();
		
		float thisRotateSpeed = 1400;
		float thisRotateSpeedCount = 0;
		
		float duration = 1f;
		float durationCount = 0;
		
		while(durationCount < duration)
		{
			if(durationCount > thisRotateSpeedCount)
			{
				thisRotateSpeedCount += .1f;
				thisRotateSpeed /= 2;
			}
			
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), thisRotateSpeed * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
	}
	
	// =========================================================
	IEnumerator RepeatDo()
	{
		myAnimator.SetInteger("codeNumber", 0);
		Debug.Log ("RepeatStart");

		// The short wait delays isRepeatDoing, so Update starts steering only after this setup.
		myShootableObject.isShootOnlyLocked = false;
		yield return new WaitForSeconds(.1f);
		
		isRepeatDoing = true;
		
		// -------------------------------------------- phase1
		timeTo_dodge = Time.time + 3f;
		// Phase 1 opens with a tumble. The next dodge is allowed after 3 s and the first throw
		// comes after 10 s.
		StartTumble ();
		timeTo_throw = Time.time + 10f;
		
		// Phase 1 tick: skip while busy; on danger, tumble if the 3 s cooldown has passed;
		// otherwise throw every 3.1–6.1 s. Danger on a tick during the cooldown blocks the throw
		// for that tick.
		while(phaseNumber == 1)
		{
			yield return new WaitForSeconds(0.2f);

			if(playingActionName != string.Empty)
				continue;
			
			if(IsDanger())
			{
				if(Time.time > timeTo_dodge)
				{
					timeTo_dodge = Time.time + 3f;
					StartTumble();
				}
			} else if (Time.time > timeTo_throw)
			{
				StartThrow();
				timeTo_throw = Time.time + Random.Range(3.1f, 6.1f);
			}
		}
		
		// -------------------------------------------- phase2
		timeTo_throw = Time.time + 10f;

		// Phase 2 checks in priority order: the hit-point ratio, then danger (blink), then a mine
		// summon every 2.1–5.1 s, then a phase ball every 0.9 s.
		while(phaseNumber == 2)
		{
			yield return new WaitForSeconds(0.2f);
			
			if(playingActionName != string.Empty)
				continue;
			
			// The float casts keep the ratio fractional. With max 2000, a hit-point value of 899
			// gives 0.4495 and moves the boss to phase 3.
			if((float)hitPoint / (float)hitPointMax < 0.45f)
			{
				phaseNumber = 3;
			}
			else if(IsDanger())
			{
				if(Time.time > timeTo_dodge)
				{
					timeTo_dodge = Time.time + 3f;
					StartBlink();
				}
			}
			else if (Time.time > timeTo_throw)
			{
				// A random point on a radius-7 sphere with its y replaced by 2, so the horizontal
				// distance varies. For example, (0.6, 0.8, 0)·7 becomes (4.2, 2, 0).
				Vector3 aPosition = Random.onUnitSphere * 7f;
				aPosition.y = 2f;
				SummonMushroomMine(aPosition);
				timeTo_throw = Time.time + Random.Range(2.1f, 5.1f);
			}
			else if (Time.time > timeTo_shoot)
			{
				ShootPhaseBall(false, 15f, 15f, 1f);
				timeTo_shoot = Time.time + 0.9f;
			}
		}
		
		// -------------------------------------------- phase3
		while(phaseNumber == 3)
		{
			yield return new WaitForSeconds(0.2f);
			
			if(playingActionName != string.Empty)
				continue;
			
			// Below 15% of max hit points the boss moves to the scripted phase 4.
			if((float)hitPoint / (float)hitPointMax < 0.15f)
			{
				phaseNumber = 4;
			}
			else if(IsDanger())
			{
				if(Time.time > timeTo_dodge)
				{
					timeTo_dodge = Time.time + 3f;
					StartBlink();
				}
			}
			else if(Time.time > timeTo_fly)
			{
				StartFly();
				timeTo_fly = Time.time + Random.Range(11.1f, 16.1f);
			}
			else if (Time.time > timeTo_throw)
			{
				Vector3 aPosition = Random.onUnitSphere * 7f;
				aPosition.y = 2f;
				SummonMushroomMine(aPosition);
				timeTo_throw = Time.time + Random.Range(2.1f, 5.1f);
			}
			else if (Time.time > timeTo_shoot)
			{
				ShootPhaseBall(false, 15f, 15f, 1f);
				timeTo_shoot = Time.time + 0.9f;
			}
		}
		
		// -------------------------------------------- phase4
		while(phaseNumber == 4)
		{
			// The shield is switched off at the start of each pass. Fly switches it back on and,
			// in this phase, leaves it up with reduced hit points.
			myDeflecterShield.SetActive(false);
			
			StartFly();
			yield return new WaitForSeconds(6f);
			
			int i = 0;
			while(i < 3)
			{
				Vector3 aPosition = Random.onUnitSphere * 7f;
				aPosition.y = 2f;
				SummonMushroomMine(aPosition);
				
				StartBlink();
				yield return new WaitForSeconds(.7f);
				
				if(!isPhase4Barked)
				{
					isPhase4Barked = true;
					shrt.myAudio_effect.PlayOneShot (audioClips[3]);
				}
				
				if(Random.Range(0, 10) == -1)
				{
					ShootPhaseBall(false, 15f, 15f, 1f);
					yield return new WaitForSeconds(0.2f);
				}
				
				StartBerserkTurn();
				yield return new WaitForSeconds(1.4f);
				
				i++;
			}

			// Checked only after all three rounds, so death by hit points ends the loop after a
			// full pass at most.
			if((float)hitPoint <= 0f)
				phaseNumber = 0;
		}
		
		// Stops Update's steering once no phase loop remains.
		isRepeatDoing = false;
	}
	
	// =========================================================
	float GroundHeight ()
	{
		// Below -1 the current height is kept without casting a ray.
		if(transform.position.y < -1)
			return transform.position.y;
		
		RaycastHit hit;
		// The ray starts 1 above the body and is y + 2 long, so it reaches 1 unit below world y =
		// 0. At y = 10 it runs from 11 down to -1. With no hit, the current height is kept.
		bool isRayHit = Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, transform.position.y + 2, groundLayerMask.value);
		
		if(isRayHit)
		{
			return hit.point.y;
		}
		
		return transform.position.y;
	}
	
	// =========================================================
	public void HitByGun(Gun thisGun)
	{
		// Hits on a dead boss are ignored. Each hit adds to combos, and a null gun deals 0 damage
		// but still counts.
		if(isDead)
			return;
		
		combos ++;

		float damage = 0;
		
		if(thisGun != null)
		{
			damage = thisGun.DamageValue();
		}
		
		hitPoint -= damage;
		
		// Death starts when the value drops below zero, and the hit-point value is clamped to 0
		// for display.
		if(hitPoint < 0)
		{
			hitPoint = 0;
			
			StartDie();
		}
		
		// Updates the bar and a "current/max" label. The cast truncates, so 1234.7 of 2000 shows
		// "1234/2000".
		myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;

		int aHP = (int)hitPoint;
		string hitPointString = aHP.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = hitPointString;

		// Each gun hit nudges the boss 0.04 units horizontally away from the gun.
		if(thisGun != null)
		{
			Vector3 direction = transform.position - thisGun.transform.position;
			direction.y = 0;
			direction.Normalize();
			transform.Translate (direction * .04f, Space.World);
		}
	}
	
	void HitByExplosion()
	{
		// An explosion takes a fixed 400 hit points. A killing explosion also unlocks the
		// achievement stored at StageHiddenCode[11].
		float damage = 400;
		hitPoint -= damage;
		
		if(hitPoint < 0)
		{
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[11]);
			
			hitPoint = 0;
			StartDie();
		}
		
		myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
		
		int aHP = (int)hitPoint;
		string hitPointString = aHP.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = hitPointString;
	}
	
	void HitByLaser()
	{
		// A laser hit is passed to the inherited StartHit with 50 and the bullet attack type.
		StartHit (50, AttackType.bullet, transform.position);
	}

	// =========================================================
	bool IsDanger() {
		// Danger when the boss faces more than 60° away from the target, or on a random roll of
		// combos × 1%. At 20 combos the chance is 20%, and from 100 combos the roll always
		// succeeds.
		if(angleToPlayer > 60)
		{
			return true;
		}
		
		if(Random.value < combos * 0.01f) // combos 상승에 따른 회피 돌입
		{
			return true;
		}
		
		return false;
	}

	// =========================================================
	void StartBerserkTurn()
	{
		// Actions are started by name, which lets StopCoroutine with the same string halt them.
		StartCoroutine("BerserkTurn");
	}
	
	IEnumerator BerserkTurn()
	{
		// Spins in place for 1.3 s in a random direction, about 390° in total. It fires a slow
		// ball each time elapsed time passes the next 0.1 s mark, at most one per frame, roughly
		// 13 in all.
		playingActionName = "BerserkTurn";
		moveSpeed = rotateSpeed = strafeSpeed = 0f;
		strafeFactor = 0;
		myAnimator.SetInteger("codeNumber", 6);
		
		float berserkRotateSpeed = 300;
		if(Random.Range(0, 2) == 0)
			berserkRotateSpeed *= -1;
		
		float duration = 1.3f;
		float shoots = 0;
		
		float durationCount = 0;
		
		while(durationCount < duration)
		{
			transform.Rotate(Vector3.up, berserkRotateSpeed * Time.deltaTime);
			
			if(shoots < durationCount)
			{
				shoots += 0.1f;
				// Slow balls leave along the current body rotation with speed 10, speedB 2 and a
				// change duration of 0.4.
				ShootPhaseBall(true, 10f, 2f, 0.4f);
			}
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		myAnimator.SetInteger("codeNumber", 0);
		playingActionName = string.Empty;
	}
	
	// =========================================================
	void ShootPhaseBall(bool isSlow, float firstSpeed, float secondSpeed, float duration) {
		// Aims along the boss's forward axis at the stored target distance and tilts down by 0.6
		// of the height gap. With a distance of 5 and the gun 1.5 above the target, the direction
		// is forward·5 − up·0.9.
		float heightDiff = myGun.transform.position.y - shrt.myTransform.position.y;
		Quaternion directionQuaternion = Quaternion.LookRotation(transform.forward * distanceToPlayer - Vector3.up * heightDiff * 0.6f);

		GameObject aPhaseBall;
		
		if(!isSlow)
		{
			aPhaseBall = Instantiate (phaseBall0, myGun.transform.position, (directionQuaternion)) as GameObject; // 위치, 방향
		}
		else
		{
			aPhaseBall = Instantiate (phaseBallSlow0, myGun.transform.position, (transform.rotation)) as GameObject; // 위치, 방향
		}
		
		// Every spawned ball and mine gets the " noAffect" suffix appended to its name.
		aPhaseBall.name += " noAffect";
		
		ProjectileBall aProjectileBall = aPhaseBall.GetComponent<ProjectileBall>();
		aProjectileBall.speed = firstSpeed;
		aProjectileBall.speedB = secondSpeed;
		aProjectileBall.changeDuration = duration;
		
		PhaseBall aPhaseBallComponent = aPhaseBall.GetComponent<PhaseBall>();
		aPhaseBallComponent.damage = damagePhaseBall;
		
		aPhaseBall.SetActive (true);
	}
	
	void ShootPhaseBallB()
	{
		// Picks a floor point within 7 units of the origin. It marks the point with two effects 1
		// unit up, a range-3 warning over 1 s, then spawns a ball at the gun aimed at that point
		// with speed 0.
		Vector3 aPosition = Random.insideUnitSphere * 7f;
		aPosition.y = 0;
		
		GameObject effect_ashDirtSpark = Instantiate (theOne.oneThis.gos[11], aPosition + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		effect_ashDirtSpark.SetActive(true);
		
		GameObject effect_warningRange = Instantiate (theOne.oneThis.gos[12], (aPosition) + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		effect_warningRange.GetComponent<Effect_warningRange>().warningRange = 3;
		effect_warningRange.GetComponent<Effect_warningRange>().allDuration = 1;
		effect_warningRange.SetActive(true);
		
		Vector3 direction = aPosition - myGun.transform.position;
		direction.Normalize();
		
		Quaternion directionQuaternion = Quaternion.LookRotation(direction);
		
		GameObject aPhaseBall;
		
		aPhaseBall = Instantiate (phaseBall0, myGun.transform.position, (directionQuaternion)) as GameObject; // 위치, 방향
		
		aPhaseBall.name += " noAffect";
		
		ProjectileBall aProjectileBall = aPhaseBall.GetComponent<ProjectileBall>();
		aProjectileBall.speed = 0;
		
		PhaseBall aPhaseBallComponent = aPhaseBall.GetComponent<PhaseBall>();
		aPhaseBallComponent.damage = damagePhaseBall;
		
		aPhaseBall.SetActive (true);
	}
	
	// =========================================================
	void FragMushroomMine(Vector3 position) {
		// Spawns the mine 1 up and 0.6 toward the target point. CalculateVelocity gets the start,
		// the target and 1f, and a spin of 10 along the mine's forward axis is added.
		Vector3 direction = position - transform.position;
		direction.y = 0;
		direction.Normalize();

		Quaternion directionQuaternion = Quaternion.LookRotation(direction);
	
		Vector3 aPosition = transform.position + Vector3.up + direction * 0.6f;
		GameObject aMushroomMine = Instantiate (mushroomMine0, aPosition, directionQuaternion) as GameObject;
	
		aMushroomMine.name = mushroomMine0.name + " noAffect";
	
		aMushroomMine.SetActive (true);

		Vector3 aVelocity = shrt.CalculateVelocity(aPosition, position, 1f);
		aMushroomMine.rigidbody.velocity = aVelocity;
		aMushroomMine.rigidbody.AddTorque (aMushroomMine.transform.forward * 10, ForceMode.VelocityChange);
	}

	void SummonMushroomMine(Vector3 position) {
		// Summoning is refused while more than 100 MushroomMine objects exist. FindObjectsOfType
		// searches the whole scene on every call.
		if(FindObjectsOfType<MushroomMine>().Length > 100)
			return;

		// The summon effect template is looked up once and then reused.
		if(summonMineEffect0 == null)
			summonMineEffect0 = transform.Find("SummonMineEffect").gameObject;

		GameObject aSummonMineEffect = Instantiate (summonMineEffect0, position, Quaternion.identity) as GameObject;
		aSummonMineEffect.SetActive(true);
		
		GameObject aMushroomMine = Instantiate (mushroomMine0, position, Quaternion.identity) as GameObject;
		
		aMushroomMine.name = mushroomMine0.name + " noAffect";
		
		aMushroomMine.SetActive (true);

	}
	
	// =========================================================
	void StartThrow()
	{
		StartCoroutine("Throw");
	}
	
	IEnumerator Throw()
	{
		// Stops all motion and aiming, then turns toward the target's position at the start for
		// 0.4 s at 400°/s.
		playingActionName = "Throw"; moveSpeed = rotateSpeed = 0f; myGun.isAimingEx = false;		myGun.timeTo_stopBlindShooting = 0f;

		strafeSpeed = 0f; strafeFactor = 0;
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		direction.Normalize();
		
		myAnimator.SetInteger("codeNumber", 3);
		
		float duration = 0.4f;
		float durationCount = 0f;
		
		while(durationCount < duration)
		{
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 400 * Time.deltaTime);
			
			yield return null;
			durationCount += Time.deltaTime;
		}
		
		// One mine in phase 1, otherwise 1 or 2, because the integer Random.Range excludes its
		// upper bound.
		int fragCount = 1;
		if(phaseNumber > 1)
			fragCount = Random.Range(1, 3);
		
		int i = 0;
		while(i < fragCount)
		{
			// Each target is drawn on a radius-4 sphere around the target, flattened to y = 0, and
			// redrawn until it lies at least 4 units from the boss. The starting value is the
			// boss's own position, so at least one draw happens.
			Vector3 aPosition = transform.position;
			while(Vector3.Distance(transform.position, aPosition) < 4)
			{
				aPosition = shrt.myTransform.position + Random.onUnitSphere * 4f;
				aPosition.y = 0;
			}

			FragMushroomMine (aPosition);
			yield return new WaitForSeconds(0.2f);
			i++;
		}

		yield return new WaitForSeconds(0.2f);

		myAnimator.SetInteger("codeNumber", 0);
		playingActionName = string.Empty;
	}
	
	// =========================================================
	void StopTumble()
	{
		StopCoroutine("Tumble");
		myAnimator.SetInteger("codeNumber", 0);
		myNavMeshAgent.Stop();
		playingActionName = string.Empty;
	}
	
	void StartTumble()
	{
		// Stops the agent first, so the tumble's transform motion is not overridden.
		myNavMeshAgent.Stop();
		StartCoroutine("Tumble");
	}
	
	IEnumerator Tumble()
	{
		// LockOffMe on the shootable object is called at the start of Tumble, DashAttack, Blink,
		// ChangeMe and Fly.
		playingActionName = "Tumble"; rotateSpeed = 0f; myGun.isAimingEx = false; myGun.timeTo_stopBlindShooting = 0f; strafeSpeed = 0f; strafeFactor = 0;
		myShootableObject.LockOffMe();
		
		Vector3 direction = transform.position - shrt.myTransform.position;
		direction.y = 0;
		// The cross product with up gives a horizontal vector at right angles to the target line,
		// and a coin flip picks the side.
		direction = Vector3.Cross(direction, Vector3.up);
		if(Random.Range(0, 2) == 0)
			direction *= -1;
		direction.Normalize();
		
		Vector3 destination = transform.position + direction * 4; destination.y = 0;
		// If 4 units that way would land beyond the radius-8 arena, the side is flipped once,
		// without re-testing.
		if(destination.magnitude > 8)
			direction *= -1;
		
		myAnimator.SetInteger("codeNumber", 1);
		
		float duration = 0.8f;
		float durationCount = 0f;

		while(durationCount < duration)
		{
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 400 * Time.deltaTime);
			
			// Update moves the boss forward at these speeds for 0.1 s each: 3, 7, 9, 11, 9, 6, 3,
			// then 1. That is about 4.9 units while the body swings toward the dodge direction at
			// 400°/s.
			if(durationCount < 0.1f)
				moveSpeed = 3f;
			else if(durationCount < 0.2f)
				moveSpeed = 7f;
			else if(durationCount < 0.3f)
				moveSpeed = 9f;
			else if(durationCount < 0.4f)
				moveSpeed = 11f;
			else if(durationCount < 0.5f)
				moveSpeed = 9f;
			else if(durationCount < 0.6f)
				moveSpeed = 6f;
			else if(durationCount < 0.7f)
			{
				myAnimator.SetInteger("codeNumber", 0);
				moveSpeed = 3f;
			}
			else
				moveSpeed = 1f;
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		
		
		// For another 0.4 s the boss turns back toward the target's current position. Only then do
		// combos reset and the action end.
		duration = 0.4f;
		durationCount = 0f;
		
		while(durationCount < duration)
		{
			direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 400 * Time.deltaTime);
			
			yield return null;
			durationCount += Time.deltaTime;
		}
		
		combos = 0;
		playingActionName = string.Empty;
	}
	
	// =========================================================
	void StopDashAttack() {
		StopCoroutine("DashAttack");
		myAnimator.SetInteger("codeNumber", 0);
		playingActionName = string.Empty;
	}
	
	void StartDashAttack() {
		StartCoroutine("DashAttack");
	}
	
	IEnumerator DashAttack()
	{
		// Charges the target for 0.6 s with speeds of 2, 10, 7, 4, 2 and 1 per 0.1 s. Once the
		// boss comes within 0.6 units, the speeds from 0.1 s to 0.5 s are divided by 3.
		playingActionName = "DashAttack"; rotateSpeed = 0f; myGun.isAimingEx = false; myGun.timeTo_stopBlindShooting = 0f; strafeSpeed = 0f; strafeFactor = 0;
		myShootableObject.LockOffMe();
		
		myAnimator.SetInteger("codeNumber", 2);
		
		bool isReached = false;
		bool isKicked = false;
		
		float duration = 0.6f;
		float durationCount = 0f;
		
		while(durationCount < duration)
		{
			if(!isReached && Vector3.Distance(transform.position, shrt.myTransform.position) < 0.6f)
				isReached = true;

			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0; direction.Normalize();
			
			if(durationCount < 0.1f)
				moveSpeed = 2f;
			else if(durationCount < 0.2f)
			{
				moveSpeed = 10f;
				if(isReached)
					moveSpeed /= 3;
			}
			else if(durationCount < 0.3f)
			{
				moveSpeed = 7f;
				if(isReached)
					moveSpeed /= 3;
			}
			else if(durationCount < 0.4f)
			{
				moveSpeed = 4f;
				if(isReached)
					moveSpeed /= 3;
			}
			else if(durationCount < 0.5f)
			{
				moveSpeed = 2f;
				if(isReached)
					moveSpeed /= 3;
				
				// The kick is checked once, in the 0.4–0.5 s window. isKicked is set even when the
				// target is farther than 1.6 units, so a dash never hits twice.
				if(!isKicked)
				{
					if(Vector3.Distance(transform.position, shrt.myTransform.position) < 1.6f)
						shrt.StartHit(transform.position - direction, 2, 0f, 1f);

					isKicked = true;
				}
			}
			else if(durationCount < 0.6f)
				moveSpeed = 1f;
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 400 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		myAnimator.SetInteger("codeNumber", 0);
		combos = 0;
		playingActionName = string.Empty;
	}
	
	// =========================================================
	void StartBlink() {
		StartCoroutine("Blink");
	}
	
	IEnumerator Blink()
	{
		// Blink dissolves out, plays the blink particles, teleports, faces the target, dissolves
		// back in, then keeps tracking the target for a time that depends on the phase.
		playingActionName = "Blink"; moveSpeed = 0f; myAnimator.SetInteger("codeNumber", 0); strafeSpeed = 0f; strafeFactor = 0;

		myDissolveEffects[0].StartDo (0.7f, 0.4f, 0.8f);
		myDissolveEffects[1].StartDo (0.7f, 0.4f, 0.8f);

		yield return new WaitForSeconds(0.3f);
		
		ParticleSystem blinkEffect = transform.Find("BlinkEffect").particleSystem;
		blinkEffect.Play();
		
		yield return new WaitForSeconds(0.1f);
		
		myShootableObject.LockOffMe();
		Vector3 aPosition = transform.position;
		// Redraws a floor point within radius 7 until it is at least 2 units from the boss and at
		// least 4 from the target. The starting value fails the first test, so at least one draw
		// happens.
		while(Vector3.Distance(transform.position, aPosition) < 2 || Vector3.Distance(shrt.myTransform.position, aPosition) < 4)
		{
			aPosition = Random.insideUnitSphere * 7f;
			aPosition.y = 0;
		}
		
		transform.position = aPosition;

		yield return new WaitForSeconds(0.2f);
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		direction.Normalize();
		
		transform.rotation = Quaternion.LookRotation(direction);

		myDissolveEffects[0].StartDo (0.4f, 1f, 0.2f);
		myDissolveEffects[1].StartDo (0.4f, 1f, 0.2f);

		// Tracking lasts 0.8 s in phase 2, 0.4 s in phase 3 and none in phase 4, so phase-4 blinks
		// end about 0.6 s after they start.
		float duration;
		if(phaseNumber == 2)
			duration = 0.8f;
		else if(phaseNumber == 3)
			duration = 0.4f;
		else
			duration = 0;
		float durationCount = 0;
		
		while(durationCount < duration)
		{
			direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 40 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		combos = 0;
		playingActionName = string.Empty;
	}
	
	// =========================================================
	void StartChangeMe() {
		StartCoroutine("ChangeMe");
	}
	
	IEnumerator ChangeMe() {
		// A scripted model swap: an infinite-hit-point shield, the finale camera, a music
		// fade-out, a restart of the music at 16 s, lightning, an effect, then a new model and
		// gun.
		playingActionName = "ChangeMe"; moveSpeed = rotateSpeed = 0f; myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0f; myShootableObject.LockOffMe();
		
		myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = Mathf.Infinity;
		myDeflecterShield.SetActive(true);

		shrt.SetCameraPivotForBossFinale(transform);
		shrt.StartBGMFadeOut(1); // BGM 페이드 아웃
		
		shrt.myAudio_effect.PlayOneShot (audioClips[5]);
		yield return new WaitForSeconds(1f);
		
		shrt.myAudio_BGM.time = 16;
		shrt.StartBGMFadeIn (0, 1f, 1);
	
		yield return new WaitForSeconds(1f);
		
		(transform.Find ("LightningCircle")).gameObject.SetActive (true);
		
		yield return new WaitForSeconds(1);
		
		myAudio.PlayOneShot (audioClips[6]);
		
		yield return new WaitForSeconds(1f);
		
		((transform.Find("ChangeMeEffect"))).gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		
		myAnimator.enabled = false;
		myAnimator.gameObject.SetActive(false);
		// The animator stays null for 2.8 s. While playingActionName is set, Update skips the
		// NavUpdate branch, and its other animator calls check for null.
		myAnimator = null;
		
		yield return new WaitForSeconds(2.8f);
		
		myAnimator = transform.Find ("UniversalTrooperHD_Ruby").GetComponent<Animator>();
		myAnimator.gameObject.SetActive(true);
		// From here on Update, ShootPhaseBall and the other actions use the new model's gun.
		myGun = myAnimator.GetComponentInChildren<Gun>();
		
		GameObject effectD = Instantiate(theOne.oneThis.gos[10], transform.position, Quaternion.identity) as GameObject;
		effectD.SetActive(true);
		
		shrt.SetCameraPivotForBoss("BossTeemoVayne");
		
		float duration = 1f;
		float durationCount = 0;
		
		while(durationCount < duration)
		{
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 200 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		myDeflecterShield.SetActive(false);
		
		myAnimator.enabled = true;
		// Builds the dissolve pair from the new model's body and gun. Blink needs both entries.
		myDissolveEffects = new DissolveEffect[2];
		myDissolveEffects[0]= myAnimator.transform.Find ("Bip01/uni_trooper").GetComponent<DissolveEffect> ();
		myDissolveEffects[1] = myAnimator.transform.Find ("dummy_gun").GetComponent<DissolveEffect> ();
		myDissolveEffects[1].StartDo (0.4f, 1f, 0.2f);
		
		yield return new WaitForSeconds(1f);
		
		combos = 0;
		playingActionName = string.Empty;
	}
	
	// =========================================================
	void StartFly() {
		StartCoroutine("Fly");
	}
	
	IEnumerator Fly()
	{
		// The full Fly runs about 6.4 s, or 5.4 s in phase 4. It hops to 2 and back, rises to 10,
		// fires ground-targeted balls, drops to 0 with a ground shock, then keeps or drops the
		// shield.
		playingActionName = "Fly";
		float maxHeight = 10;
		moveSpeed = rotateSpeed = strafeSpeed = 0f;
		strafeFactor = 0;
		
		myShootableObject.LockOffMe();
		
		myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = Mathf.Infinity;
		myDeflecterShield.SetActive(true);
		
		myAnimator.SetInteger("codeNumber", 4);
		(transform.Find ("FlyEffect")).particleSystem.Play(true);
		myAudio.PlayOneShot (audioClips[1]);
		
		// The bob runs alongside the climb and fire stages until flyOffsetResetDuration is set
		// further down.
		StartCoroutine(WaveFlyOffset());
		
		float duration = 0.4f;
		float durationCount = 0f;
		
		while(durationCount < duration)
		{
			flyHeight = 2 * durationCount / duration;
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 100 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		flyHeight = 2;
		myAudio.PlayOneShot (audioClips[1]);
		duration = 0.6f;
		durationCount = 0f;
		
		while(durationCount < duration)
		{
			flyHeight = 2 - 2 * durationCount / duration;
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 100 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		flyHeight = 0;
		myAudio.PlayOneShot (audioClips[1]);
		shrt.myAudio_effect.PlayOneShot (audioClips[2]);
		
		duration = 0.6f;
		durationCount = 0f;
		
		while(durationCount < duration)
		{
			flyHeight = maxHeight * durationCount / duration;
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 100 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		flyHeight = maxHeight;
		shrt.SetCameraPivotForBoss("BossRoom");
		
		// 10 ground-targeted balls 0.4 s apart, or 15 balls 0.2 s apart in phase 4: 4 s or 3 s of
		// firing.
		int shootMax = 10;
		float shootDelay = .4f;
		if(phaseNumber == 4)
		{
			shootMax = 15;
			shootDelay = .2f;
		}
		int i = 0;
		while(i < shootMax)
		{
			ShootPhaseBallB();
			yield return new WaitForSeconds(shootDelay);
			i++;
		}
		
		// A non-zero value ends the bob loop in WaveFlyOffset and becomes its ease-back time.
		flyOffsetResetDuration = 0.4f;
		shrt.SetCameraPivotForBoss("BossTeemoVayne");
		
		// The landing spot is marked with a range-6 warning lasting 1 s, placed 1 unit above the
		// floor point under the boss.
		Vector3 landPosition = transform.position; landPosition.y = 0;
		
		GameObject effect_warningB = Instantiate (theOne.oneThis.gos[11], landPosition + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		effect_warningB.SetActive(true);
		
		GameObject effect_warningRangeB = Instantiate (theOne.oneThis.gos[12], landPosition + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 6f;
		effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1;
		effect_warningRangeB.SetActive(true);
		
		(transform.Find ("FlyEffect")).particleSystem.Play(true);
		
		duration = 0.2f;
		durationCount = 0f;
		
		while(durationCount < duration)
		{
			// The descent goes from 10 to 6 in 0.2 s, then from 6 to 0 in another 0.2 s, with
			// faster turning in the first step.
			flyHeight = maxHeight - maxHeight * 0.4f * durationCount / duration;
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 200 * Time.deltaTime);
			
			yield return null;
			durationCount += Time.deltaTime;
		}
		
		flyHeight = maxHeight * .6f;
		
		myAnimator.SetInteger("codeNumber", 0);
		
		duration = 0.2f;
		durationCount = 0f;
		while(durationCount < duration)
		{
			flyHeight = maxHeight * 0.6f - maxHeight * 0.6f * durationCount / duration;
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.LookRotation(direction), 100 * Time.deltaTime);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		flyHeight = 0;
		StartCoroutine(shrt.ShakeScreen(1f, 0.6f));
		// On landing, the screen shakes and IfInShockArea is called with the boss position and 2.
		shrt.IfInShockArea(transform.position, 2f);
		myAudio.PlayOneShot (audioClips[7]);
		
		yield return new WaitForSeconds(0.4f);
		
		// In phase 4 the shield stays up with 2% of max hit points, 40 for a max of 2000.
		// Otherwise it is hidden.
		if(phaseNumber == 4)
			myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = hitPointMax * 0.02f;
		else
			myDeflecterShield.SetActive(false);
		
		combos = 0;
		playingActionName = string.Empty;
	}
	
	IEnumerator WaveFlyOffset()
	{
		// The offset follows a sine wave whose angle advances 120°/s, giving a 3 s period and an
		// amplitude of 1 unit, until a reset time is set.
		flyOffsetResetDuration = 0;
		
		float floatDegree = 0;
		while(flyOffsetResetDuration == 0)
		{
			floatDegree += 120 * Time.deltaTime;
			
			if(floatDegree > 360)
				floatDegree -= 360;
			
			float floatRadian = floatDegree * (Mathf.PI/180f);
			flyOffset = Mathf.Sin(floatRadian);
			
			yield return null;
		}
		
		// Then it blends linearly from its last value to 0 over flyOffsetResetDuration seconds and
		// ends at exactly 0.
		float fromOffset = flyOffset;
		
		float durationCount = 0f;
		
		while(durationCount < flyOffsetResetDuration)
		{
			flyOffset = Mathf.Lerp(fromOffset, 0, durationCount / flyOffsetResetDuration);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		flyOffset = 0;
	}
	
	// =========================================================
	IEnumerator DecaySlayMob(GameObject go, float delay) {
		// After the delay, an ash effect plays 1 unit in front of the object. The material fades
		// to black over 2 s, switches to the Transparent/Diffuse shader, fades to clear over 2 s,
		// and then the effect and the object are destroyed.
		yield return new WaitForSeconds(delay);
		
		// Renderer.material gives this renderer its own material instance, so the fade does not
		// change other objects.
		Material thisMat = go.GetComponentInChildren<SkinnedMeshRenderer>().material;
		
		GameObject effect_ashDisappear0 = theOne.oneThis.gos[21];
		GameObject effect_ashDisappear = Instantiate (effect_ashDisappear0, (go.transform.TransformPoint(Vector3.forward * 1)), effect_ashDisappear0.transform.rotation) as GameObject;
		effect_ashDisappear.particleSystem.Play();
		
		Color beforeColor = thisMat.color;
		float duration = 2f;
		float durationCount = 0;
		
		while(durationCount < duration)
		{
			thisMat.color = Color.Lerp (beforeColor, Color.black, durationCount / duration);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		thisMat.shader = Shader.Find("Transparent/Diffuse");
		
		duration = 2f;
		durationCount = 0;
		
		while(durationCount < duration)
		{
			thisMat.color = Color.Lerp (Color.black, Color.clear, durationCount / duration);
			
			yield return null;
			
			durationCount += Time.deltaTime;
		}
		
		thisMat.color = Color.clear;
		
		Destroy(effect_ashDisappear);
		Destroy (go);
	}
	
	// ==========
	void StartDie()
	{
		StartCoroutine("Die");
	}
	
	IEnumerator Die()
	{
		// Stops the behaviour loop and Update steering at once, but lets any running action
		// coroutine finish.
		isDead = true;
		myNavMeshAgent.Stop();
		
		StopCoroutine("RepeatDo");
		isRepeatDoing = false;
		
		// Action coroutines clear the name when they end, which releases this wait. It polls every
		// 0.2 s.
		while(playingActionName != string.Empty)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		myShootableObject.LockOffMe();
		Destroy(myShootableObject);
		
		shrt.SetCameraPivotForBossFinale(transform);
		shrt.StartBGMFadeOut(1); // BGM 페이드 아웃
		// Animation code 5 and clip 0 play once the shootable object is gone. The stage then hands
		// over to the external autoplay named "Lab003Clear".
		myAnimator.SetInteger("codeNumber", 5);
		
		myAudio.PlayOneShot(audioClips[0]);
		
		shrt.externalAutoPlayName = "Lab003Clear";
		shrt.StartAutoPlay("external");
	}
	
	// =========================================================
	void OnDestroy ()
	{
		// Removes the HP UI root, two levels above the label, together with the boss.
		if(myHPUILabel != null)
			Destroy(myHPUILabel.transform.parent.parent.gameObject);

		// Clearing the static stops other code from reaching a destroyed boss through oneThis.
		oneThis = null;
	}
}
