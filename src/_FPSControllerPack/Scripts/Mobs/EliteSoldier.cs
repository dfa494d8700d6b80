/*
 * Drives a boss enemy that chases the player by NavMesh while far away or out of sight, and
 * otherwise steers itself: closing in, strafing around the player, turning and staying near the
 * world origin. Start calls StartDB, which runs the RepeatDo coroutine. After a short delay
 * RepeatDo sets isRepeatDoing, and while phaseNumber is 1 it triggers a sideways Tumble dodge
 * whenever IsDanger fires and the cooldown has passed. Action coroutines claim control by setting
 * playingActionName, which Update checks so it stops choosing speeds, and they clear it when they
 * finish. Hits lower hitPoint; going below zero starts Die, which waits for any running action
 * before playing the death animation.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class EliteSoldier : Mob {
	shooterRoot shrt;
	/// <summary>
	/// Set to the latest started instance in Start and cleared in OnDestroy; Update reaches the
	/// player through oneThis.one rather than its own field.
	/// </summary>
	public static EliteSoldier oneThis;
	AudioSource myAudio;

	float moveSpeed;
	float angleToPlayer;

	/// <summary>
	/// Update sets this from the player's side when it starts strafing; every action coroutine
	/// resets it to 0, which switches movement back to forward motion.
	/// </summary>
	sbyte strafeFactor;//相手を中心としたストレイフ移動。なしを0、ド逆方向を-1、ドまっすぐ方向を+1とする。
	float strafeSpeed;

	float timeTo_throw = 0f;
	float timeTo_dodge = 0f;
	float timeTo_fly = 0f;

	bool isPhase4Barked;
	internal bool isScenarioWaiting;
	/// <summary>
	/// Update does nothing until RepeatDo sets this, and stops again once RepeatDo or Die clears
	/// it.
	/// </summary>
	bool isRepeatDoing;
	LayerMask groundLayerMask;
	float timeTo_shoot = 0f;
	int combos = 0;
	/// <summary>
	/// Empty means no action is running. Update, RepeatDo and Die all wait on or branch on this
	/// value.
	/// </summary>
	string playingActionName = string.Empty;
	DissolveEffect[] myDissolveEffects;
	internal bool isDead;
	/// <summary>
	/// RepeatDo loops only while this is 1, and Update keeps the gun aiming only in phase 1.
	/// </summary>
	byte phaseNumber = 1;

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		one = GameObject.Find("theOne").GetComponent<theOne>();

		if (myRotateTransform == null) {
			myRotateTransform = transform;
		}

		myNavMeshAgent = GetComponent<NavMeshAgent>();
		oneThis = this;
		myAnimator = transform.Find("genSWAT").GetComponent<Animator>();
		myGun = myAnimator.GetComponentInChildren<Gun>();
		myHeadLookController = GetComponentInChildren<HeadLookController>();
		myShootableObject = transform.Find("ShootableObject body").GetComponent<ShootableObject>();
		myAudio = audio;
		groundLayerMask = theOne.oneThis.layerMasks[9];//Groundのレイヤーマスクをとっておく
		// Must run after myGun is found, because it writes gun fields, and before hitPoint is
		// filled from hitPointMax.
		SetParameter();
		hitPoint = hitPointMax;
		myAnimator.SetInteger ("codeNumber", 0);
		myMobType = MobType.bigteemo;

		myAnimator.SetInteger ("codeNumber", 0);
		Debug.Log ("RepatStart");
		myGun.isAimingEx = true;
		myGun.timeTo_stopBlindShooting = 1f;

		myMobType = MobType.humanboss;
		// A hostile boss targets the player at once and enters the a2OutToIn AI state.
		if(isInitiallyHostile == true){
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			MobAITrans (MobAIState.a2OutToIn);
		}

		StartDB();
	}

	public void StartDB(){
		StartCoroutine("RepeatDo");
	}

	/// <summary>
	/// Scales stats linearly with stage level. For example, level 5 gives 400 max HP, accuracy
	/// 0.525, damageMin 50, 100 experience and evasion 0.45.
	/// </summary>
	void SetParameter () {
		int now = shrt.NowStageLevel;

		hitPointMax = (ObscuredFloat)(200f + 40*now);

		myGun.shootAccuracy = (ObscuredFloat)(.5f + .005f*now);
		myGun.damageMin = (ObscuredFloat)(40 + 2 * now);
		myGun.damageRandom = (ObscuredFloat)(0);

		experiencePoint = (ObscuredInt)(50 + now*10);
		evasionRate = (ObscuredFloat)(.4f + .01f*now);
	}

	void Update () {
		if(isRepeatDoing == false) {
			return;
		}

		// With no action running and the player more than 1 unit away, movement goes to the
		// NavMesh agent if CheckSight returns -1 or the player is over 5 units away.
		if(playingActionName == string.Empty && Vector3.Distance(transform.position, oneThis.one.oneShooterRoot.myTransform.position) > 1){
			if(CheckSight (oneThis.one.oneShooterRoot.myTransform, 15f) == -1 || Vector3.Distance(transform.position, oneThis.one.oneShooterRoot.myTransform.position) > 5){
				Debug.Log ("bbbb");
				myAnimator.SetFloat ("moveSpeed", moveSpeed);
				NavUpdate ();
				return;
			}
		}

		// From here on the boss moves by direct transform updates, so the agent is halted every
		// frame.
		myNavMeshAgent.Stop();

		Vector3 toTarget = shrt.myTransform.position - transform.position;
		toTarget.y = 0;
		distanceToPlayer = toTarget.magnitude;
		toTarget.Normalize();
		Quaternion toRotation = Quaternion.LookRotation(toTarget);
		angleToPlayer = Quaternion.Angle(transform.rotation, toRotation);

		// Both targets default to the current speeds. During an action the MoveTowards calls below
		// then leave moveSpeed as the coroutine set it.
		float destMoveSpeed = moveSpeed;
		float destStrafeSpeed = strafeSpeed;

		if(playingActionName == string.Empty) {
			// If the player is inside 0.6 units, the player is knocked back and the boss dodges
			// away.
			if(distanceToPlayer < 0.6f) {
				shrt.StartKnockBack(transform.position, 1.2f);
				StartTumble();
			}

			// Distance bands for forward speed: under 6 it stops advancing and starts strafing,
			// from 6 to 7 it goes 1.6, and beyond that 3.
			if(distanceToPlayer < 6) {
				destMoveSpeed = 0f;
				if(strafeFactor == 0){
					myAnimator.SetInteger ("codeNumber", 10);
					// The strafe direction, -1 or +1, comes from the sign of x in the point
					// returned by TransformPoint.
					if (transform.TransformPoint(shrt.myTransform.position).x < 0) {
						strafeFactor = -1;
					}else{
						strafeFactor = 1;
					}

					moveSpeed = 0;
				}
			} else if(distanceToPlayer < 7){
				destMoveSpeed = 1.6f;
			} else {
				destMoveSpeed = 3f;
			}
			// For example, with strafeFactor -1 at distance 3 the target is -1.6. Past 6 units
			// strafing ends and the animation code returns to 0.
			if (strafeFactor != 0) {
				if(distanceToPlayer < 4){
					destStrafeSpeed = 1.6f*strafeFactor;
				}else if(distanceToPlayer < 6){
					destStrafeSpeed = 1.2f*strafeFactor;
				}else{
					myAnimator.SetInteger("codeNumber", 0);
					strafeSpeed = 0;
					strafeFactor = 0;
				}
			}

			//Aim関係
			float destRotateSpeed = 30f;
			float t_RotateSpeed = 15f;
			// The turn rate eases toward 30 deg/s, or 40 deg/s when more than 30 degrees off
			// target. It accelerates at 15 or 20 deg/s per second.
			if (angleToPlayer > 30) {
				destRotateSpeed = 40f;
				t_RotateSpeed = 20f;
			}
			rotateSpeed = Mathf.MoveTowards (rotateSpeed, destRotateSpeed, t_RotateSpeed * Time.deltaTime);

			// Aiming is turned off every frame and, in phase 1 only, renewed to last one more
			// second.
			myGun.isAimingEx = false;
			myGun.timeTo_stopBlindShooting = 0;
			if (phaseNumber == 1) {
				myGun.isAimingEx = true;
				myGun.timeTo_stopBlindShooting = Time.time + 1f; 
			}
		}

		// Speeds approach their targets at 6 units/s per second, so going from 0 to 3 takes 0.5 s.
		float t_MoveSpeed = 6f;
		moveSpeed = Mathf.MoveTowards(moveSpeed, destMoveSpeed, t_MoveSpeed * Time.deltaTime);
		strafeSpeed = Mathf.MoveTowards(strafeSpeed, destStrafeSpeed, t_MoveSpeed * Time.deltaTime);

		Vector3 newForward = toTarget;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(newForward), rotateSpeed * Time.deltaTime);

		// The boss is snapped to the ground before this frame's move. t_Position keeps the
		// position from before the move.
		Vector3 t_Position = transform.position;
		t_Position.y = GroundHeight();
		this.transform.position = t_Position;

		// Only one of the two motions applies per frame, chosen by strafeFactor.
		if (strafeFactor == 0) {//straffeをしていないときはストレートにダッシュしているモデルを使用する
			transform.Translate (Vector3.forward * moveSpeed * Time.deltaTime);
			if (myAnimator != null) {
				myAnimator.SetFloat ("moveSpeed", moveSpeed);
			}
		} else {
			transform.Translate (Vector3.right * strafeSpeed * Time.deltaTime);
			if (myAnimator != null) {
				myAnimator.SetFloat ("strafeSpeed", strafeSpeed);
			}
		}

		// With y zeroed this is the horizontal offset from the origin before the move. Past 8
		// units the boss is pushed back toward the origin at its current speed.
		t_Position.y = 0;
		if (t_Position.magnitude > 8) {//原点から離れていたら戻らせる
			if (strafeFactor == 0) {//strafeをしていないときだけ有効化
				transform.Translate (-t_Position.normalized * moveSpeed * Time.deltaTime, Space.World);
			} else {//そうじゃないときはちょっとだけ逆走もしてほしい
				transform.Translate (-t_Position.normalized * Mathf.Abs (strafeSpeed) * Time.deltaTime, Space.World);
			}
		}
	}

	/// <summary>
	/// Chases the player at a fixed speed of 3 and resets the animation code only when it is not
	/// already 0.
	/// </summary>
	void NavUpdate () {
		if(isDead == true){
			return;
		}
		
		myNavMeshAgent.speed = 3;
		if (myAnimator.GetInteger ("codeNumber") != 0) {
			myAnimator.SetInteger ("codeNumber", 0);
		}
		myAnimator.SetFloat ("moveSpeed", 3);
		myNavMeshAgent.SetDestination(theOne.oneThis.oneShooterRoot.myTransform.position);
	}

	/// <summary>
	/// Turns toward where the player stood when the call began, over 1 second. The turn rate starts
	/// at 1400 deg/s and halves about every 0.1 s (700, 350, ...), so the turn snaps at first and
	/// then settles.
	/// </summary>
	internal IEnumerator rotateAim () {
		myAudio.PlayOneShot(shrt.audioClips[1]);
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0f;
		direction.Normalize();

		float thisRotateSpeed = 1400f;
		float thisRotateSpeedCount = 0f;
		float duration = 1f;
		float t = 0f;
		while (t < duration) {
			if(t > thisRotateSpeedCount) {
				thisRotateSpeedCount += 0.1f;
				thisRotateSpeed /= 2f;
			}
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), thisRotateSpeed * Time.deltaTime);
			yield return null;
			t += Time.deltaTime;
		}
	}

	IEnumerator RepeatDo(){
		myAnimator.SetInteger ("codeNumber", 0);
		Debug.Log ("RepeatStart");

		myShootableObject.isShootOnlyLocked = false;//一応の処理、起動順番

		yield return new WaitForSeconds(0.1f);//ないと起動しない場合がある、処理タイミングの問題
		isRepeatDoing = true;

		// The opening dodge also starts the 3-second dodge cooldown.
		timeTo_dodge = Time.time + 3f;
		StartTumble();

		timeTo_throw = Time.time + 10f;
		// Polls every 0.2 s and skips polls while an action runs. Die stops this coroutine by
		// name.
		while(phaseNumber == 1) {
			yield return new WaitForSeconds(0.2f);

			if(playingActionName != string.Empty){
				continue;
			}

			if(IsDanger() && Time.time > timeTo_dodge) {
				timeTo_dodge = Time.time + 3f;
				StartTumble();
				continue;
			}
		}

		// Leaving phase 1 clears the flag, which makes Update return early.
		isRepeatDoing = false;
	}

	float GroundHeight () {
		// Below -1 no raycast is made and the current height is kept.
		if(transform.position.y < -1){
			return transform.position.y;
		}
		
		RaycastHit hit;
		// The ray starts 1 unit above the boss and is y+2 long, so it ends 1 unit below the origin
		// plane. For example, at y=0.5 it starts at 1.5, runs 2.5 units and reaches -1. A miss
		// keeps the current height.
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, transform.position.y + 2f, groundLayerMask.value)) {
			return hit.point.y;
		} else {
			return transform.position.y;
		}
	}

	public void HitByGun (Gun thisGun) {
		//hpを減らす処理
		if(isDead == true){
			return;
		}
		// Each hit adds a combo, and each combo adds 1% to IsDanger's random chance. A null gun
		// still counts as a combo but does no damage.
		combos ++;

		float damage = 0f;
		if(thisGun != null) {
			damage = thisGun.DamageValue()*0.5f;
		}

		hitPoint -= damage;
		if (hitPoint < 0) {
			hitPoint = 0;
			StartDie();
		}

		if (thisGun != null) {
			Vector3 thisDirecshoot = transform.position - thisGun.transform.position;
			thisDirecshoot.y = 0;
			thisDirecshoot.Normalize();
			// Nudges the boss 0.04 units horizontally away from the shooter.
			transform.Translate(thisDirecshoot * 0.04f, Space.World);
		}
	}

	void HitByExplosion () {
		// A flat 400 damage no matter the source.
		float damage = 400;
		hitPoint -= damage;
		if (hitPoint < 0) {
			hitPoint = 0;
			StartDie();
		}
	}

	void HitByLaser(){
		// Passes the hit to the inherited StartHit as 50 bullet damage.
		StartHit(50f, AttackType.bullet, transform.position);
	}

	bool IsDanger (){
		// angleToPlayer is the value last computed in Update.
		if(angleToPlayer > 60){
			return true;
		}
		
		float percentage = 0.01f;
		// For example, 30 combos gives a 30% chance, and 100 or more always returns true.
		if(Random.value < combos*percentage){
			return true;
		}
		
		return false;
	}

	void StopTumble () {
		// Stopped by name to match StartTumble. Clearing playingActionName hands control back to
		// Update.
		StopCoroutine("Tumble");
		myAnimator.SetInteger ("codeNumber", 0);
		myNavMeshAgent.Stop();
		playingActionName = string.Empty;
	}

	void StartTumble() {
		myNavMeshAgent.Stop();
		StartCoroutine("Tumble");
	}

	IEnumerator Tumble () {
		playingActionName = "Tumble";

		// rotateSpeed set to 0 keeps Update's turn from fighting this coroutine's turn, and
		// strafeFactor 0 makes Update move the boss forward at moveSpeed.
		rotateSpeed = 0;
		myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0;
		strafeSpeed = 0;
		strafeFactor = 0;

		myShootableObject.LockOffMe();

		Vector3 direction = transform.position - shrt.myTransform.position;
		direction.y = 0;
		// Crossing the away-from-player vector with up gives a sideways direction, and its sign is
		// picked at random.
		direction = Vector3.Cross(direction, Vector3.up);
		if(Random.Range (0, 2) == 0) {
			direction *= -1f;
		}
		direction.Normalize();

		Vector3 destination = transform.position + direction*4f;
		destination.y = 0;
		// If a 4-unit dodge would land past 8 units from the origin, the boss dodges the other
		// way.
		if(destination.magnitude > 8f) {
			direction *= -1f;
		}
		myAnimator.SetInteger("codeNumber", 1);
		
		{
			float t = 0f;
			// Speed steps of 3, 7, 9, 11, 9, 6, 3 and 1 per 0.1 s carry the boss about 4.9 units
			// in 0.8 s. A second 0.4 s stage then turns it back toward the player.
			while(t < 0.8f) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
				
				if(t < 0.1f) {
					moveSpeed = 3f;
				} else if(t < 0.2f) {
					moveSpeed = 7f;
				} else if(t < 0.3f) {
					moveSpeed = 9f;
				} else if(t < 0.4f) {
					moveSpeed = 11f;
				} else if(t < 0.5f) {
					moveSpeed = 9.0f;
				} else if(t < 0.6f) {
					moveSpeed = 6f;
				} else if(t < 0.7f) {
					myAnimator.SetInteger("codeNumber", 0);
					moveSpeed = 3f;
				} else {
					moveSpeed = 1f;
				}
				
				yield return null;
				t += Time.deltaTime;
			}
		}
		{
			float t = 0f;
			while(t < 0.4f) {
				direction = shrt.myTransform.position - transform.position;
				direction.y = 0;
				direction.Normalize();
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
				
				yield return null;
				t += Time.deltaTime;
			}
		}

		// Finishing an action resets combos, so the random dodge chance starts again from zero.
		combos = 0;
		playingActionName = string.Empty;
	}

	void StopDashAttack () {
		StopCoroutine("DashAttack");
		
		myAnimator.SetInteger("codeNumber", 0);
		playingActionName = string.Empty;
	}

	void StartDashAttack () {
		StartCoroutine("DashAttack");
	}
	
	IEnumerator DashAttack () {
		playingActionName = "DashAttack";
		
		rotateSpeed = 0;
		myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0;
		strafeSpeed = 0;
		strafeFactor = 0;
		
		myShootableObject.LockOffMe();
		
		myAnimator.SetInteger("codeNumber", 2);
		
		bool isReached = false;
		bool isKicked = false;
		
		{
			float t = 0f;
			while(t < 0.6f) {
				// Once the boss gets within 0.6 units, every later speed step is cut to a third,
				// so it doesn't overrun the player.
				if(isReached == false && Vector3.Distance(transform.position, shrt.myTransform.position) < 0.6f) {
					isReached = true;
				}
				
				Vector3 direction = shrt.myTransform.position - transform.position;
				direction.y = 0;
				direction.Normalize();
				
				if(t < 0.1f) {
					moveSpeed = 2f;
				} else if(t < 0.2f) {
					moveSpeed = 10f;
					if(isReached == true) {
						moveSpeed /= 3f;
					}
				} else if(t < 0.3f) {
					moveSpeed = 7f;
					if(isReached == true) {
						moveSpeed /= 3f;
					}
				} else if(t < 0.4f) {
					moveSpeed = 4f;
					if(isReached == true) {
						moveSpeed /= 3f;
					}
				} else if(t < 0.5f) {
					moveSpeed = 2f;
					if(isReached == true) {
						moveSpeed /= 3f;
					}
					
					// There is one kick check, in the 0.4 to 0.5 s window. It lands only if the
					// player is within 1.6 units, and it is used up either way.
					if(isKicked == false) {
						if(Vector3.Distance(transform.position, shrt.myTransform.position) < 1.6f) {
							shrt.StartHit(transform.position - direction, 2, 0f, 1f);
						}
						
						isKicked = true;
					}
					
				} else if(t < 0.6f) {
					moveSpeed = 1f;
				}
				
				
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
				yield return null;
				t += Time.deltaTime;
			}
		}
		
		myAnimator.SetInteger("codeNumber", 0);
		
		combos = 0;
		playingActionName = string.Empty;
	}

	void StartBlink () {
		StartCoroutine("Blink");
	}
	
	IEnumerator Blink () {
		playingActionName = "Blink";

		moveSpeed = 0;
		myAnimator.SetInteger("codeNumber", 0);
		strafeSpeed = 0;
		strafeFactor = 0;

		myDissolveEffects[0].StartDo(0.7f, 0.4f, 0.8f);
		myDissolveEffects[1].StartDo(0.7f, 0.4f, 0.8f);
		yield return new WaitForSeconds(0.3f);

		ParticleSystem blinkEffect = transform.Find("BlinkEffect").particleSystem;
		blinkEffect.Play();
		yield return new WaitForSeconds(0.1f);

		myShootableObject.LockOffMe();
		Vector3 savedPosition = transform.position;
		// savedPosition starts at the current spot, so at least one random point is drawn. Points
		// are redrawn until they are 2 or more units from the old spot and 4 or more from the
		// player, inside a 7-unit disc around the origin.
		while(Vector3.Distance(transform.position, savedPosition) < 2.0f || Vector3.Distance(shrt.myTransform.position, savedPosition) < 4.0f) {
			savedPosition = Random.insideUnitSphere*7.0f;
			savedPosition.y = 0;
		}

		transform.position = savedPosition;

		yield return new WaitForSeconds(0.2f);
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		direction.Normalize();
		// After the teleport the boss faces the player at once, dissolves back in, then tracks the
		// player slowly at 40 deg/s.
		transform.rotation = Quaternion.LookRotation(direction);
		myDissolveEffects[0].StartDo(0.4f, 1f, 0.2f);
		myDissolveEffects[1].StartDo(0.4f, 1f, 0.2f);

		float duration = 0.8f;
		float t = 0f;
		while(t < duration) {
			direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 40f * Time.deltaTime);
			
			
			
			yield return null;
			t += Time.deltaTime;
		}

		combos = 0;
		playingActionName = string.Empty;
	}
	
	/// <summary>
	/// After the delay, spawns an ash effect 1 unit in front of the object, darkens its material to
	/// black over 2 s, switches to a transparent shader and fades to clear over 2 s, then destroys
	/// the effect and the object.
	/// </summary>
	IEnumerator DecaySlayMob (GameObject go, float delay) {
		yield return new WaitForSeconds(delay);

		Material thisMaterial = go.GetComponentInChildren<SkinnedMeshRenderer>().material;

		GameObject effect_ashDisappear0 = theOne.oneThis.gos[21];
		GameObject effect_ashDisappear = Instantiate(effect_ashDisappear0, go.transform.TransformPoint(Vector3.forward*1f), effect_ashDisappear0.transform.rotation) as GameObject;
		effect_ashDisappear.particleSystem.Play();

		Color savedColor = thisMaterial.color;
		float duration = 2f;
		float t	= 0f;
		while(t < duration) {
			thisMaterial.color = Color.Lerp(savedColor, Color.black, t/duration);
			
			yield return null;
			t += Time.deltaTime;
		}

		thisMaterial.shader = Shader.Find("Transparent/Diffuse");
		duration = 2f;
		t = 0f;
		while(t < duration) {
			thisMaterial.color = Color.Lerp(Color.black, Color.clear, t/duration);
			
			yield return null;
			t += Time.deltaTime;
		}

		thisMaterial.color = Color.clear;

		Destroy(effect_ashDisappear);
		Destroy(go);
	}

	void StartDie () {
		StartCoroutine("Die"); 
	}

	IEnumerator Die () {

		// Set first so NavUpdate and HitByGun ignore the boss from here on.
		isDead = true;		

		myNavMeshAgent.Stop();

		StopCoroutine("RepeatDo");
		isRepeatDoing = false;

		// Waits in 0.2 s steps until the running action clears playingActionName.
		while(playingActionName != string.Empty) {
			yield return new WaitForSeconds(0.2f);
		}

		myShootableObject.LockOffMe();
		// Removing the ShootableObject component ends further hits on the body.
		Destroy(myShootableObject);
		shrt.StartBGMFadeOut(1f);

		myAnimator.SetInteger("codeNumber", 15);
		myAudio.PlayOneShot(audioClips[0]);
	}

	void OnDestroy () {
		// Clears the static so nothing reaches this boss after it is destroyed.
		oneThis = null;
	}
}
