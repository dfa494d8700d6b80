/*
 * A four-legged boss enemy for Unity that walks, turns its turret toward the player and attacks in
 * one of three styles chosen by myTurretType. Update does nothing until isStarted is set. After
 * that it runs UpdateCommon for movement, footsteps and leg animation, then the per-frame routine
 * for the current turret type, which aims and fires on timers. A Play_ coroutine picks attack
 * patterns in a loop and talks to the per-frame code only through shared fields: actionName, the
 * moveSpeed values, turretRotateSpeed and the timeTo_/timeOfNever_ timestamps. Damage arrives
 * through HitByGun and HitByExplosion, and the patterns check for hitPoint reaching zero to start
 * Die, which stops the loop, drops items and runs the stage's clear event.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossDynamo : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it always refers to the most recently started
	/// instance.
	/// </summary>
	public static BossDynamo oneThis;
	shooterRoot shrt;

	public TurretType myTurretType;
	public Animator legsAnimator;
	public Transform[] legTransforms;
	/// <summary>
	/// Holds one flag per leg and is allocated with four entries in Start, so legTransforms needs
	/// at least four elements. UpdateCommon uses these flags as hysteresis to detect each foot
	/// landing once.
	/// </summary>
	bool[] legTransformsIsUp;

	public Transform turretPart;
	public Animator dualCannonAnimator;
	public Animator clusterAnimator;
	public Animator plasmaAnimator;

	public Gun dualCannonGunLeft;
	public Gun dualCannonGunRight;

	AudioSource myAudio;
	public AudioClip[] audioClips;
	public ShootableObject[] myShootableObjects;
	public Rigidbody[] boxs;

	public GameObject effect_railGunTrail0;
	public enum TurretType
	{
		DualCannon,
		Cluster,
		Plasma
	};
	public GameObject effect_footstepDust0;
	public GameObject effect_spark0;
	public GameObject effect_dustSplash0;
	public GameObject effect_shockWave0;
	public GameObject effect_spark_final;
	public ParticleSystem[] effect_steamPushs;
	public ParticleSystem effect_steamPushGunLeft;
	public ParticleSystem effect_steamPushGunRight;
	public ParticleSystem[] effect_steamPushsGunSide;
	/// <summary>
	/// Earliest time the left or right gun's steam puff may replay, which limits each puff to once
	/// per 0.2 s.
	/// </summary>
	float timeToPlay_steamPushGunLeft = 0.0f;
	float timeToPlay_steamPushGunRight = 0.0f;
	public GameObject effect_myFinalExplosion;

	/// <summary>
	/// Movement state. moveSpeed eases toward moveSpeedTo at moveSpeedAccel units per second
	/// squared, and UpdateCommon applies it along the flattened moveDirection.
	/// </summary>
	internal Vector3 moveDirection;
	float walkSpeedMax = 2.0f;
	float moveSpeedTo = 0.0f;
	float moveSpeedAccel = 0.0f;
	float moveSpeed = 0.0f;


	/// <summary>
	/// turretRotateSpeed is a turn rate in degrees per second. turretRotateSpeedInertia is a 0..1
	/// multiplier that ramps back up after the player crosses from one side of the turret to the
	/// other.
	/// </summary>
	float turretRotateSpeed = 0.0f;
	float turretRotateSpeedInertia = 0.0f;

	bool turretRotateIsToRight = false;
	float timeToChange_turretRotateIsToRight = 0.0f;

	Vector3 turretToRotation;

	/// <summary>
	/// String state shared by coroutines and per-frame code. Values include "", "RotateMe", "Rush",
	/// "Jump", "SiegeOn", "siege", "SiegeOff", "CoolBarrel", "OpenCluster" and "Die". Every check
	/// compares exact strings, so a misspelled value silently matches nothing. It is null until a
	/// coroutine first assigns it.
	/// </summary>
	string actionName;


	/// <summary>
	/// timeTo_DualCannonShoot is the next scheduled cannon shot. No cannon shot fires before
	/// timeOfNever_DualCannonShoot, which should be changed through Set_timeOfNever_DualCannonShoot
	/// except in SpecialHitByExplosion.
	/// </summary>
	float timeTo_DualCannonShoot = 0.0f;
	float timeOfNever_DualCannonShoot = 0.0f;

	/// <summary>
	/// Blocks the timed plasma shots in Update_Plasma until this time. Set_timeOfNever_Shoot only
	/// ever pushes it later.
	/// </summary>
	float timeOfNever_Shoot = 0.0f;
	/// <summary>
	/// The cannon turret stops turning until this time, which gives a short pause after each shot.
	/// </summary>
	float timeToContinueRotateDualCannon = 0.0f;

	bool isRight_DualCannonShoot = false;

	/// <summary>
	/// Siege aiming shake: while isShaking, dualCannonShakeFactor advances and swings the aim
	/// sideways. timerTo_isShaking builds up while the turret stays lined up and is the trigger for
	/// the shake.
	/// </summary>
	bool isShaking = false;
	float timerTo_isShaking = 0.0f;
	float dualCannonShakeFactor = 0.0f;
	float timeTo_ShakeScreen = 0.0f;
	bool footstepSoundIsRight = false;



	public GameObject projectile_cluster0;
	public Transform[] clusterPortTransforms;
	/// <summary>
	/// Index of the next cluster port, cycled round-robin by ClusterShoot.
	/// </summary>
	int clusterPortIndex = 0;

	public GameObject projectile_plasma0;
	public GameObject projectile_plasmaBig0;
	public GameObject projectile_plasmaMad0;

	public GameObject effect_electric0;
	float timeTo_PlasmaShoot = 0.0f;
	/// <summary>
	/// Tracks up to 40 live small plasma projectiles for StaticField. PlasmaShoot fills the first
	/// null slot. Unity's null check treats a destroyed object as null, so a slot frees up when its
	/// projectile is destroyed. When all 40 slots are full, new shots go untracked.
	/// </summary>
	Transform[] plasmaFloats;

	bool isDieing = false;

	/// <summary>
	/// hitPointMax is read in Start right after the stage-level parameter call. hitPoint is clamped
	/// at zero by both damage handlers, so the exact comparisons with 0f elsewhere detect death.
	/// </summary>
	internal ObscuredFloat hitPointMax;
	ObscuredFloat hitPoint;
	internal ObscuredInt BossExperiencePoint;

	internal UISprite myHPUIFill;
	internal UILabel myHPUILabel;

	internal ObscuredFloat damage_DualCannonShoot;
	internal ObscuredFloat damage_ClusterShoot;
	internal ObscuredFloat damage_PlasmaShootSlow;
	internal ObscuredFloat damage_PlasmaShootBig;
	internal ObscuredFloat damage_rush;
	internal ObscuredFloat damage_jump;

	/// <summary>
	/// Smoothed copy of turretRotateSpeed that only Update_Plasma uses, so plasma turret spin
	/// changes gradually.
	/// </summary>
	float turretRotateSpeedPlasma = 0.0f;

	/// <summary>
	/// Gates Update entirely. The opening coroutines toggle it, and StartPlay sets it for the
	/// fight.
	/// </summary>
	bool isStarted = false;





	/// <summary>
	/// Registers the instance and resets the leg flags and death guard. It then fills hitPoint from
	/// the stage-level parameters, which must run before any damage arrives.
	/// </summary>
	void Start()
	{
		oneThis = this;

		isDieing = false;

		shrt = theOne.oneThis.oneShooterRoot;
		myAudio = GetComponent<AudioSource>();

		legTransformsIsUp = new bool[4];
		for (int i = 0; i < 4; i++) {
			legTransformsIsUp[i] = false;
		}

		BossAllParameter.BossDynamoSet(shrt.NowStageLevel);
		// Starts at full health. The fill bar and label are only updated when damage arrives.
		hitPoint = hitPointMax * 1f;
	}

	/// <summary>
	/// Written by IsForwardToPlayerB as a count of quarter turns (0, 1, -1 or 2) and read by
	/// Pattern_Rush to turn the body onto the matched axis.
	/// </summary>
	int rotateFactor_IsForwardToPlayerB;





	/// <summary>
	/// Per-frame dispatch. Common movement runs first, so the turret routine always sees this
	/// frame's position.
	/// </summary>
	void Update()
	{
		if (!isStarted)
			return;

		// Once health is zero the final spark effect is switched on every frame until the object
		// goes away.
		if (hitPoint == 0f)
			effect_spark_final.SetActive(true);

		UpdateCommon();
		switch (myTurretType) {
		case TurretType.DualCannon:
			Update_DualCannon();
			break;
		case TurretType.Cluster:
			Update_Cluster();
			break;
		case TurretType.Plasma:
			Update_Plasma();
			break;

		default:
			Debug.Log("error");
			break;
		}

	}

	/// <summary>
	/// turretTargetPosition is the world point the turret turns toward. The cannon and cluster
	/// turrets use the player; plasma uses a point to the turret's own right, so it keeps spinning.
	/// The RotateMe fields hand arguments to the RotateMe coroutine, because starting a coroutine
	/// by name passes at most one value.
	/// </summary>
	Vector3 turretTargetPosition;
	bool isRight_RotateMe = false;
	float speed_RotateMe = 0.0f;
	float min_ControlDualCannonAngle = 0.0f;
	float max_ControlDualCannonAngle = 0.0f;

	/// <summary>
	/// While true, cannon shots animate but spawn no trail and deal no hit, and Update_DualCannon
	/// does not push the next shot time forward.
	/// </summary>
	bool isEmptyShoot = false;

	float timeTo_ClusterShoot = 0.0f;
	public GameObject effect_ClusterShoot0;

	/// <summary>
	/// timeTo_collide and timeTo_HitByExplosion are cooldown timestamps for contact and explosion
	/// damage. isSpecialHiting turns off footstep detection while SpecialHitByExplosion tilts the
	/// body.
	/// </summary>
	float timeTo_collide = 0.0f;
	float timeTo_HitByExplosion = 0.0f;
	bool isSpecialHiting = false;

	bool isDead = false;

	/// <summary>
	/// Runs every started frame whatever the turret type. It covers movement, footstep effects,
	/// screen shake, leg animation parameters and the siege height clamp.
	/// </summary>
	void UpdateCommon()
	{
		// Example: Pattern_Move sets the target to 2 and the acceleration to 4, so moveSpeed goes
		// from 0 to 2 in 0.5 s.
		moveSpeed = Mathf.MoveTowards(moveSpeed, moveSpeedTo, moveSpeedAccel * Time.deltaTime);
		// The boss is translated here only while actionName is not empty, for example during Rush
		// or Jump. With actionName "" the speed only drives the legs animator through SetMoveBT.
		if (moveSpeed > 0f && actionName != string.Empty) {
			transform.Translate(moveDirection * moveSpeed * Time.deltaTime, Space.World);
		}

		// Picks the foot-height threshold for landing detection: 0.20 for walking and Rush, 0.22
		// for RotateMe. Any other action leaves it at 0, which turns the detection off.
		float value = 0f;
		switch (actionName) {
		case "":
			value = 0.20f;
			break;
		case "Rush":
			value = 0.20f;
			break;
		case "RotateMe":
			value = 0.22f;
			break;
		}
		if (isSpecialHiting) {
			value = 0f;
		}

		bool onetime = false;
		if (value != 0f) {
			for (int i = 0; i < 4; i++) {
				// Height of the foot above the body origin.
				float downY = legTransforms[i].position.y - transform.position.y;
				// Hysteresis: a foot counts as up once its height exceeds the threshold, and as
				// landed when it falls back below it. Example with 0.20: it rises to 0.25 and is
				// marked up, then drops to 0.18, which spawns one dust effect and clears the flag.
				if (legTransformsIsUp[i]) {
					if (downY < value) {
						legTransformsIsUp[i] = false;

						SetEffect(effect_footstepDust0, legTransforms[i].position);
						// Landings while turning in place (threshold 0.22) spawn dust but never
						// shake the screen or play a footstep sound.
						if (value != 0.22f) {
							onetime = true;
						}

						if (actionName == "Rush") {
							FootstepSpark(legTransforms[i], 1, 0.1f);
						}
					}
				} else {
					if (downY > value) {
						legTransformsIsUp[i] = true;
					}
				}
			}
		}

		// Screen shake and sound are throttled to once per 0.3 s, or once per 0.1 s during Rush,
		// however many feet land together. The sound alternates between two clips.
		if (onetime && Time.time > timeTo_ShakeScreen) {
			if (actionName == "Rush") {
				timeTo_ShakeScreen = Time.time + 0.1f;
			} else {
				timeTo_ShakeScreen = Time.time + 0.3f;
			}
			StartCoroutine(shrt.ShakeScreen(0.1f, 0.1f));

			footstepSoundIsRight = !footstepSoundIsRight;
			if (footstepSoundIsRight) {
				myAudio.PlayOneShot(audioClips[7]);
			} else {
				myAudio.PlayOneShot(audioClips[6]);
			}
		}

		SetMoveBT();


		// During siege the body is pushed down to y = 0 whenever it rises above it.
		if (actionName == "siege") {
			if (transform.position.y > 0f) {
				Vector3 posNow = transform.position;
				posNow.y = 0f;
				transform.position = posNow;
			}
		}
	}

	/// <summary>
	/// Per-frame aiming and firing for the cannon turret. This is the only place cannon shots are
	/// scheduled. The patterns steer it only through the timestamp fields and turretRotateSpeed.
	/// </summary>
	void Update_DualCannon()
	{
		if (isDead)
			return;




		// The shake phase grows at 4 per second in siege and 2 otherwise, and wraps at 60. The
		// shake ends once the turret drifts off the player (distance above 0.4) or siege ends.
		if (isShaking) {
			if (actionName == "siege") {
				dualCannonShakeFactor += Time.deltaTime * 4f;
			} else {
				dualCannonShakeFactor += Time.deltaTime * 2f;
			}
			if (dualCannonShakeFactor > 60f) {
				dualCannonShakeFactor = 0f;
			}


			Vector3 forwardTurret = turretPart.forward;
			forwardTurret.y = 0f;
			forwardTurret.Normalize();
			// HowForwardToPlayer compares two directions, so smaller means better aimed. If both
			// are unit vectors, 0.4 corresponds to about 23 degrees.
			if (HowForwardToPlayer(forwardTurret) > 0.4f || actionName != "siege") {
				isShaking = false;
			}
		} else {
			dualCannonShakeFactor = 0f;
			turretTargetPosition = shrt.myTransform.position;

			Vector3 forwardTurret = turretPart.forward;
			forwardTurret.y = 0f;
			forwardTurret.Normalize();
			float howForwardTurret = HowForwardToPlayer(forwardTurret);
			// Roughly on target: if the next shot is more than 0.6 s away, fire now, starting on
			// the side the turret is turning toward.
			if (howForwardTurret < 0.5f) {
				if (Time.time + 0.6f < timeTo_DualCannonShoot) {
					timeTo_DualCannonShoot = Time.time;
					isRight_DualCannonShoot = turretRotateIsToRight;
				}

				// In siege with very close aim, the timer gains 2 per second and the decay below
				// takes 1 per second, a net gain of 1 per second. So about one second of steady
				// aim starts the shake.
				if (howForwardTurret < 0.1f && actionName == "siege") {
					timerTo_isShaking += 2f * Time.deltaTime;
					if (timerTo_isShaking > 1f) {
						timerTo_isShaking = 0f;
						isShaking = true;
					}
				}
			}
			timerTo_isShaking -= 1f * Time.deltaTime;
			if (timerTo_isShaking < 0f) {
				timerTo_isShaking = 0f;
			}
		}

		// The shake shifts the aim origin up to 1.2 units along the turret's right axis, which
		// swings the aim from side to side.
		float dualCannonShakeZ = Mathf.Sin(dualCannonShakeFactor) * 1.2f;

		bool isRightToPlayer = IsRightToPlayer(turretPart);
		// The inertia resets only if it had reached 1, and then climbs at 0.6 per second, taking
		// about 1.7 s to get back to full turn speed.
		if (isRightToPlayer != turretRotateIsToRight) {
			if (turretRotateSpeedInertia == 1f) {
				turretRotateSpeedInertia = 0f;
			}
			turretRotateIsToRight = isRightToPlayer;
		}
		turretRotateSpeedInertia += 0.6f * Time.deltaTime;
		if (turretRotateSpeedInertia > 1f) {
			turretRotateSpeedInertia = 1f;
		}


		if (Time.time < timeToContinueRotateDualCannon) {

		} else {
			if (turretRotateSpeed > 0f) {
				// The target direction is turned into body-local space because the turret is set
				// through localRotation. Example: turn rate 50 with inertia 0.5 gives at most 25
				// degrees per second.
				Vector3 pos = transform.InverseTransformDirection(DirectionToTarget(transform.position + turretPart.right * dualCannonShakeZ));
				Quaternion quatePos = Quaternion.LookRotation(pos);
				turretPart.localRotation = Quaternion.RotateTowards(turretPart.localRotation, quatePos, turretRotateSpeed * turretRotateSpeedInertia * Time.deltaTime);
			}
		}



		ControlDualCannonAngle();




		// Guns alternate left and right. Siege halves both the gap between shots (0.2 s instead of
		// 0.4 s) and the turn pause.
		if (Time.time > timeTo_DualCannonShoot && Time.time > timeOfNever_DualCannonShoot) {

			StartDualCannonShoot(isRight_DualCannonShoot);
			isRight_DualCannonShoot = !isRight_DualCannonShoot;

			if (!isEmptyShoot) {
				if (actionName == "siege") {
					timeTo_DualCannonShoot = Time.time + 0.2f;
					timeToContinueRotateDualCannon = Time.time + 0.1f;
				} else {
					timeTo_DualCannonShoot = Time.time + 0.4f;
					timeToContinueRotateDualCannon = Time.time + 0.2f;
				}
			}
		} else if (Time.time > timeTo_DualCannonShoot - 0.1f && Time.time > timeOfNever_DualCannonShoot) {
			if (isRight_DualCannonShoot) {
				if (Time.time > timeToPlay_steamPushGunRight) {
					timeToPlay_steamPushGunRight = Time.time + 0.2f;
					effect_steamPushGunRight.Play();
				}
			} else {
				if (Time.time > timeToPlay_steamPushGunLeft) {
					timeToPlay_steamPushGunLeft = Time.time + 0.2f;
					effect_steamPushGunLeft.Play();
				}
			}
		}
	}

	/// <summary>
	/// Aims the cluster turret at the player using the same inertia scheme as the cannon. Cluster
	/// shots come from the OpenCluster coroutine, not from this method.
	/// </summary>
	void Update_Cluster()
	{
		if (isDead)
			return;


		bool isRightToPlayer = IsRightToPlayer(turretPart);
		if (isRightToPlayer != turretRotateIsToRight) {
			if (turretRotateSpeedInertia == 1f) {
				turretRotateSpeedInertia = 0f;
			}
			turretRotateIsToRight = isRightToPlayer;
		}
		turretRotateSpeedInertia += 0.6f * Time.deltaTime;
		if (turretRotateSpeedInertia > 1f) {
			turretRotateSpeedInertia = 1f;
		}



		turretTargetPosition = shrt.myTransform.position;
		if (turretRotateSpeed > 0f) {
			Vector3 pos = transform.InverseTransformDirection(DirectionToTarget(transform.position));
			Quaternion quatePos = Quaternion.LookRotation(pos);
			turretPart.localRotation = Quaternion.RotateTowards(turretPart.localRotation, quatePos, turretRotateSpeed * turretRotateSpeedInertia * Time.deltaTime);
		}
	}

	/// <summary>
	/// Spins the plasma turret and fires timed random shots. Aiming at the turret's own right keeps
	/// it rotating for as long as turretRotateSpeedPlasma is above zero.
	/// </summary>
	void Update_Plasma()
	{
		if (isDead)
			return;


		turretTargetPosition = turretPart.position + turretPart.right;


		// Example: when a pattern sets the rate to 400, the smoothed rate reaches it after 2 s,
		// and the turret then turns at up to 800 degrees per second because of the factor of 2
		// below.
		turretRotateSpeedPlasma = Mathf.MoveTowards(turretRotateSpeedPlasma, turretRotateSpeed, 200f * Time.deltaTime);
		if (turretRotateSpeedPlasma > 0f) {
			Vector3 pos = transform.InverseTransformDirection(DirectionToTarget(transform.position));
			Quaternion quatePos = Quaternion.LookRotation(pos);
			turretPart.localRotation = Quaternion.RotateTowards(turretPart.localRotation, quatePos, turretRotateSpeedPlasma * 2f * Time.deltaTime);
		}


		// A shot every 0.7 s unless a pattern has pushed timeTo_PlasmaShoot out or
		// timeOfNever_Shoot blocks it. Half aim at the player (code 0), half in a random flat
		// direction (code 2).
		if (Time.time > timeTo_PlasmaShoot && Time.time > timeOfNever_Shoot) {
			timeTo_PlasmaShoot = Time.time + 0.7f;

			byte code = 0;
			if (Random.value < 0.5f) {
				code = 2;
			}
			StartCoroutine(PlasmaShoot(code));
		}
	}

	/// <summary>
	/// Intro for the cannon boss. Update runs only during the jump, so that UpdateCommon moves the
	/// body toward the world origin where the show jump lands. Afterwards the turret spins one full
	/// turn (120 degrees per second for 3 s) and the music fades in.
	/// </summary>
	public IEnumerator Opening()
	{
		dualCannonAnimator.gameObject.SetActive(true);
		isStarted = true;

		// Keeps the cannon quiet through the intro jump.
		Set_timeOfNever_DualCannonShoot(Time.time + 4f);
		yield return StartCoroutine("Jump", true);
		isStarted = false;

		myAudio.PlayOneShot(audioClips[8]);

		float f = 0f;
		while (f < 3f) {
			turretPart.Rotate(Vector3.up, 120f * Time.deltaTime);
			yield return null;
			f += Time.deltaTime;
		}


		shrt.StartBGMFadeIn(0, 3f, 1f);


		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
	}

	/// <summary>
	/// Intro for the cluster boss. isStarted is set and cleared in the same frame, so Update never
	/// runs here. Only the 3 s turret spin and the music remain.
	/// </summary>
	public IEnumerator Opening2()
	{
		clusterAnimator.gameObject.SetActive(true);
		isStarted = true;

		isStarted = false;
		myAudio.PlayOneShot(audioClips[8]);

		float f = 0f;
		while (f < 3f) {
			turretPart.Rotate(Vector3.up, 120f * Time.deltaTime);
			yield return null;
			f += Time.deltaTime;
		}

		shrt.StartBGMFadeIn(1, 3f, 1f);
	}

	/// <summary>
	/// Intro for the plasma boss. Jump is started without waiting and isStarted is cleared in the
	/// same frame. After 2 s the scene's hinge object turns at 90 degrees per second for about one
	/// second.
	/// </summary>
	public IEnumerator Opening3()
	{
		plasmaAnimator.gameObject.SetActive(true);
		isStarted = true;

		StartCoroutine("Jump", true);
		isStarted = false;
		myAudio.PlayOneShot(audioClips[8]);

		timeTo_PlasmaShoot = Time.time + 1f;

		shrt.StartBGMFadeIn(1, 3f, 1f);
		yield return new WaitForSeconds(2f);
		float f = 0f;
		while (f < 1f) {
			float Opener = 90f * Time.deltaTime;
			GameObject.Find("door_big_hinge").transform.Rotate(new Vector3(0f, 0f, Opener));
			yield return null;
			f += Time.deltaTime;
		}
	}

	/// <summary>
	/// Short intro variant: type 0 shows the cannon turret, 1 the cluster turret and any other
	/// value the plasma turret. The turret then spins 240 degrees over 2 s.
	/// </summary>
	public IEnumerator SetOn(int type)
	{
		if (type == 0) {
			dualCannonAnimator.gameObject.SetActive(true);
		} else if (type == 1) {
			clusterAnimator.gameObject.SetActive(true);
		} else {
			plasmaAnimator.gameObject.SetActive(true);
		}

		isStarted = false;
		myAudio.PlayOneShot(audioClips[8]);

		float f = 0f;
		while (f < 2f) {
			turretPart.Rotate(Vector3.up, 120f * Time.deltaTime);
			yield return null;
			f += Time.deltaTime;
		}

		shrt.StartBGMFadeIn(1, 3f, 1f);
	}

	/// <summary>
	/// Starts the fight. The loop is started by name so that Pattern_Stop and the final patterns
	/// can end it with StopCoroutine by the same name.
	/// </summary>
	public void StartPlay()
	{
		isStarted = true;

		switch (myTurretType) {
		case TurretType.DualCannon:
			StartCoroutine("Play_DualCannon");
			myAudio.PlayOneShot(audioClips[11]);
			break;
		case TurretType.Cluster:
			StartCoroutine("Play_Cluster");
			break;
		case TurretType.Plasma:
			StartCoroutine("Play_Plasma");
			break;

		default:
			Debug.Log("error");
			break;
		}
	}

	/// <summary>
	/// Cannon fight loop: close in or walk, pause, turn, one random attack, pause, turn. The attack
	/// itself happens through Update_DualCannon firing whenever its timers allow.
	/// </summary>
	IEnumerator Play_DualCannon()
	{
		dualCannonAnimator.gameObject.SetActive(true);
		dualCannonAnimator.speed = 2f;


		Set_timeOfNever_DualCannonShoot(Time.time + 2f);
		yield return new WaitForSeconds(1f);

		actionName = "";

		while (true) {
			if (shrt.DistanceToPlayer(transform.position) < 4f) {
				yield return StartCoroutine(Pattern_RushB());
			} else {
				yield return StartCoroutine(Pattern_Move());
			}

			yield return StartCoroutine(Pattern_Stop(0.6f, 1.1f));

			yield return StartCoroutine(Pattern_RotateMe(-2, 3, 3));

			// Values 0 to 5. Cases 3 to 5 add no attack. Example: with hitPointMax 1000 and
			// hitPoint 150, in BossRoom or hard mode, 150 is below 200, so the final siege is
			// forced and the loop ends.
			int random = Random.Range(0, 6);
			if (Application.loadedLevelName == "BossRoom" || theOne.oneThis.oneShooterRoot.HardMode) {
				if (hitPoint < hitPointMax * 0.2f) {
					random = 6;
				}
			}


			switch (random) {
			case 0:
				yield return StartCoroutine(Pattern_Jump());
				break;
			case 1:
				// Rush is only used in Abyss mode or hard mode. Otherwise case 1 adds nothing.
				if (theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss || theOne.oneThis.oneShooterRoot.HardMode) {
					yield return StartCoroutine(Pattern_Rush());
				}
				break;
			case 2:
				if (hitPoint < hitPointMax * 0.6f) {
					yield return StartCoroutine(Pattern_Siege());
				}
				break;


			case 6:
				yield return StartCoroutine(Pattern_FinalSiegeDualCannon());
				yield break;
			}

			yield return StartCoroutine(Pattern_Stop(1.1f, 3.1f));
			yield return StartCoroutine(Pattern_RotateMe(-1, 4, 0));
		}
	}

	/// <summary>
	/// Cluster fight loop. Values 0 to 7 are drawn, so cases 3 to 7 (five of eight) open the
	/// cluster launcher. Below 20 percent health the final siege is forced in any level.
	/// </summary>
	IEnumerator Play_Cluster()
	{
		clusterAnimator.gameObject.SetActive(true);
		timeTo_ClusterShoot = Time.time + 1f;
		actionName = "";

		while (true) {
			if (shrt.DistanceToPlayer(transform.position) < 4f) {
				yield return StartCoroutine(Pattern_RushB());
			} else {
				yield return StartCoroutine(Pattern_Move());
			}

			yield return StartCoroutine(Pattern_Stop(0.6f, 1.1f));

			yield return StartCoroutine(Pattern_RotateMe(-2, 3, 3));

			int random = Random.Range(0, 8);
			if (hitPoint < hitPointMax * 0.2f) {
				random = 10;
			}
			switch (random) {
			case 0:
				yield return StartCoroutine(Pattern_Jump());
				break;
			case 1:
				yield return StartCoroutine(Pattern_Rush());
				break;
			case 2:
				if (hitPoint < hitPointMax * 0.6f) {
					yield return StartCoroutine(Pattern_Siege());
				}
				break;

			case 10:
				yield return StartCoroutine(Pattern_FinalSiegeCluster());
				yield break;

			default:
				yield return StartCoroutine(Pattern_OpenCluster());
				break;
			}

			yield return StartCoroutine(Pattern_Stop(0.6f, 1.1f));
			yield return StartCoroutine(Pattern_RotateMe(-1, 4, 0));
		}
	}

	/// <summary>
	/// Plasma fight loop. The tracking array is created 2 s in, before StaticField starts, and
	/// PlasmaShoot exits early until it exists. Siege unlocks below 70 percent health, and cases 4
	/// and 5 add no attack.
	/// </summary>
	IEnumerator Play_Plasma()
	{
		plasmaAnimator.gameObject.SetActive(true);
		timeTo_PlasmaShoot = Time.time + 6f;
		yield return new WaitForSeconds(2f);


		plasmaFloats = new Transform[40];


		StartCoroutine(StaticField());


		actionName = "";

		while (true) {
			if (shrt.DistanceToPlayer(transform.position) < 4f) {
				yield return StartCoroutine(Pattern_RushB());
			} else {
				yield return StartCoroutine(Pattern_Move());
			}

			yield return StartCoroutine(Pattern_Stop(0.6f, 1.1f));

			yield return StartCoroutine(Pattern_RotateMe(-2, 3, 3));

			int random = Random.Range(0, 6);
			if (hitPoint < hitPointMax * 0.2f) {
				random = 6;
			}
			Debug.Log("Random = " + random);
			switch (random) {
			case 0:
				yield return StartCoroutine(Pattern_Jump());
				break;
			case 1:
				yield return StartCoroutine(Pattern_Rush());
				break;
			case 2:
				if (hitPoint < hitPointMax * 0.7f) {
					yield return StartCoroutine(Pattern_Siege());
				}
				break;
			case 3:
				yield return StartCoroutine(Pattern_QuickPlasmaShoot());
				break;

			case 6:
				yield return StartCoroutine(Pattern_FinalSiegePlasma());
				yield break;
			}

			yield return StartCoroutine(Pattern_Stop(0.6f, 1.1f));
			yield return StartCoroutine(Pattern_RotateMe(-1, 4, 0));
		}
	}

	/// <summary>
	/// Every 0.2 s, links at most one tracked plasma projectile to a neighbour. The scan resumes
	/// after the last seed, finds a tracked projectile and looks for another within 3 units whose
	/// second child is still inactive.
	/// </summary>
	IEnumerator StaticField()
	{
		int seed = -1;
		while (true) {
			int count = 0;
			for (int j0 = 0; j0 < plasmaFloats.Length; j0++) {
				if (count > 0)
					break;
				seed++;
				if (seed == plasmaFloats.Length)
					seed = 0;
				if (plasmaFloats[seed] == null)
					continue;

				bool isMatched = false;
				for (int j = 0; j < plasmaFloats.Length; j++) {
					if (count > 0)
						break;
					if (seed == j)
						continue;
					if (plasmaFloats[j] == null)
						continue;

					// The second child marks a projectile as already linked, so it cannot be
					// chosen as the partner again. GetChild(1) needs at least two children on the
					// projectile.
					if (plasmaFloats[j].transform.GetChild(1).gameObject.activeSelf)
						continue;


					float distance = Vector3.Distance(plasmaFloats[seed].position, plasmaFloats[j].position);
					if (distance < 3f) {
						// The effect sits at the midpoint and is tied to both projectiles through
						// BetweenPosition, with factor 0.5 keeping it centred.
						GameObject effect = Instantiate(effect_electric0, Vector3.Lerp(plasmaFloats[seed].position, plasmaFloats[j].position, 0.5f), Quaternion.LookRotation(plasmaFloats[seed].position - plasmaFloats[j].position)) as GameObject;
						effect.GetComponent<BetweenPosition>().pivotATransform = plasmaFloats[seed];
						effect.GetComponent<BetweenPosition>().pivotBTransform = plasmaFloats[j];
						effect.GetComponent<BetweenPosition>().factor = 0.5f;
						effect.SetActive(true);

						plasmaFloats[seed].transform.GetChild(1).gameObject.SetActive(true);
						count++;
						// The outer loop adds one before the next use, so the next tick starts its
						// scan at the partner j.
						seed = j - 1;

						isMatched = true;
					}
				}

				// A projectile with no neighbour in range is marked anyway, so the next tick moves
				// on to another one.
				if (!isMatched) {
					plasmaFloats[seed].transform.GetChild(1).gameObject.SetActive(true);
					count++;
				}
			}

			yield return new WaitForSeconds(0.2f);
		}
	}





	/// <summary>
	/// One walking leg, always along one of the body's four axes. Outside limitDist from the world
	/// origin (4, or 2 in "Up005") it heads back toward the origin. Otherwise it picks a random
	/// axis.
	/// </summary>
	IEnumerator Pattern_Move()
	{
		Vector3 direction = Vector3.zero;
		bool mayBreak = false;

		float limitDist = 4f;
		if (Application.loadedLevelName == "Up005")
			limitDist = 2f;

		if (transform.position.magnitude > limitDist) {
			direction = ClosestDirection(transform.position.normalized * -1f);
		} else {
			Vector3 noDirection = Vector3.zero;
			// When the player is more than 8 units away, the axis pointing away from the player is
			// excluded from the random choice.
			if (shrt.DistanceToPlayer(transform.position) > 8f) {
				noDirection = ClosestDirection(shrt.DirectionToPlayer(transform.position) * -1f);
			}

			for (int i = 0; i < 100; i++) {
				int random = Random.Range(0, 4);
				switch (random) {
				case 0:
					direction = transform.forward;
					break;
				case 1:
					direction = -transform.forward;
					break;
				case 2:
					direction = -transform.right;
					break;
				case 3:
					direction = transform.right;
					break;
				}


				if (direction != noDirection)
					break;
				if (i == 99) {
					Debug.Log("error");
				}
			}

			// Random walks end early once the boss gets more than 5 units from the origin. Walks
			// back toward the origin always run their full duration.
			mayBreak = true;
		}


		SetMoveDirection(direction);
		moveSpeedTo = walkSpeedMax;
		// Reaches the walking speed of 2 in 0.5 s.
		moveSpeedAccel = walkSpeedMax * 2f;
		turretRotateSpeed = 50f;

		float duration = Random.Range(1.1f, 2.1f);
		if (myTurretType == TurretType.Cluster) {
			duration = Random.Range(0.6f, 1.2f);
		}
		float f = 0.0f;
		while (f < duration) {
			if (mayBreak) {
				if (transform.position.magnitude > 5f)
					break;
			}
			yield return null;
			f += Time.deltaTime;
		}
	}

	/// <summary>
	/// Decelerates at 2 per second, so a full walking speed stops in 1 s. Then it waits a random
	/// time in [min, max]. Random.Range with ints excludes the upper bound, so the clip index is 1
	/// to 5.
	/// </summary>
	IEnumerator Pattern_Stop(float min, float max)
	{
		moveSpeedTo = 0f;
		moveSpeedAccel = walkSpeedMax;
		turretRotateSpeed = 50f;
		myAudio.PlayOneShot(audioClips[Random.Range(1, 6)]);

		// Death check between patterns: it stops every fight loop by name so that no new pattern
		// starts after Die begins.
		if (hitPoint == 0f) {
			StartCoroutine("Die");
			StopCoroutine("Play_DualCannon");
			StopCoroutine("Play_Cluster");
			StopCoroutine("Play_Plasma");
			yield break;
		}

		yield return new WaitForSeconds(Random.Range(min, max));
	}

	/// <summary>
	/// When the 40 percent roll passes, the rate is 1.1, above any Random.value, so every pair of
	/// shots in the burst homes.
	/// </summary>
	IEnumerator Pattern_OpenCluster()
	{
		float homingRate = 0.0f;
		if (Random.value < 0.4f) {
			homingRate = 1.1f;
		}
		yield return StartCoroutine(OpenCluster(homingRate, false));
	}
	/// <summary>
	/// A rate of 400 stops PlasmaShoot from overriding the turn speed, since it only acts below
	/// 400. Timed shots are pushed 99 s out and restored to 2 s after eight aimed shots 0.2 s
	/// apart.
	/// </summary>
	IEnumerator Pattern_QuickPlasmaShoot()
	{
		turretRotateSpeed = 400f;
		timeTo_PlasmaShoot = Time.time + 99f;
		yield return new WaitForSeconds(0.4f);

		for (int i = 0; i < 8; i++) {
			StartCoroutine(PlasmaShoot(1));
			yield return new WaitForSeconds(0.2f);
		}

		turretRotateSpeed = 0f;
		timeTo_PlasmaShoot = Time.time + 2f;
	}
	IEnumerator Pattern_PlasmaShootBig()
	{
		turretRotateSpeed = 400f;
		timeTo_PlasmaShoot = Time.time + 99f;
		yield return new WaitForSeconds(0.4f);

		yield return StartCoroutine(PlasmaShootBig());

		turretRotateSpeed = 0f;
		timeTo_PlasmaShoot = Time.time + 2f;
	}

	/// <summary>
	/// Turns in place a random number of times. Example: (-2, 3) draws -2 to 2, which clamps to 0
	/// in three of five cases. With speed 0 or below, each turn picks a speed from 1 to 3.
	/// </summary>
	IEnumerator Pattern_RotateMe(int min, int max, int speed)
	{
		bool isRight = false;
		if (Random.value < 0.5f) {
			isRight = true;
		}


		int random = Mathf.Max(0, Random.Range(min, max));
		for (int i = 0; i < random; i++) {
			int speedB = speed;
			if (speedB <= 0)
				speedB = Random.Range(1, 4);

			if (i == 0 || speedB < 2)
				myAudio.PlayOneShot(audioClips[Random.Range(1, 6)]);

			StartRotateMe(isRight, speedB);
			// RotateMe clears actionName when the turn finishes, which ends this wait.
			while (actionName == "RotateMe") {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Blocks both shot kinds for the 2.4 s jump, then allows the cannon after 0.5 s and the plasma
	/// after 1 s.
	/// </summary>
	IEnumerator Pattern_Jump()
	{
		turretRotateSpeed = 50f;
		Set_timeOfNever_DualCannonShoot(Time.time + 2.4f);
		Set_timeOfNever_Shoot(Time.time + 2.4f);
		timeTo_PlasmaShoot = Time.time + 99f;
		StartJump();
		yield return new WaitForSeconds(2.4f);
		timeTo_DualCannonShoot = Time.time + 0.5f;
		timeTo_PlasmaShoot = Time.time + 1f;
	}

	/// <summary>
	/// Turns in quarter steps until one body axis is within 0.2 of the player direction, then
	/// charges.
	/// </summary>
	IEnumerator Pattern_Rush()
	{
		turretRotateSpeed = 50f;
		bool isRight = false;
		if (Random.value < 0.5f) {
			isRight = true;
		}

		while (true) {
			if (IsForwardToPlayerB()) {
				break;
			}
			StartRotateMe(isRight, 3f);
			while (actionName == "RotateMe") {
				yield return null;
			}
		}

		// Turns the body so that the matched axis becomes forward, and turns the turret back by
		// the same amount so it keeps facing the same way. Example: player along the body's right
		// gives a factor of 1, so the body turns +90 degrees and the turret -90.
		transform.Rotate(Vector3.up, 90 * rotateFactor_IsForwardToPlayerB, Space.World);
		turretPart.Rotate(Vector3.up, -90 * rotateFactor_IsForwardToPlayerB, Space.World);



		Set_timeOfNever_DualCannonShoot(Time.time + 4f);
		timeTo_PlasmaShoot = Time.time + 99f;
		actionName = "Rush";
		// Started by name directly rather than through StartRush, because actionName is already
		// set. The awaited coroutine ends when Rush clears the action.
		yield return StartCoroutine("Rush");

		timeTo_DualCannonShoot = Time.time + 0.5f;
		// Lifts the cannon block early, which Set_timeOfNever_DualCannonShoot accepts unless a
		// longer turn pause is still running.
		Set_timeOfNever_DualCannonShoot(Time.time);
		timeTo_PlasmaShoot = Time.time + 1f;
	}

	/// <summary>
	/// Charge without turning first. It goes along the body axis closest to the world origin when
	/// outside limitDist, and toward the player otherwise. Axes compare exactly because both sides
	/// come from the same transform vectors.
	/// </summary>
	IEnumerator Pattern_RushB()
	{
		turretRotateSpeed = 50f;
		Vector3 direction = Vector3.zero;
		float limitDist = 4f;
		if (Application.loadedLevelName == "Up005")
			limitDist = 2f;

		if (transform.position.magnitude > limitDist) {
			direction = ClosestDirection(transform.position.normalized * -1f);
		} else {
			direction = ClosestDirection(shrt.DirectionToPlayer(transform.position));
		}

		int rotateFactor = 0;
		if (direction == -transform.forward) {
			rotateFactor = 2;
		} else if (direction == -transform.right) {
			rotateFactor = -1;
		} else if (direction == transform.right) {
			rotateFactor = 1;
		}
		transform.Rotate(Vector3.up, 90 * rotateFactor, Space.World);
		turretPart.Rotate(Vector3.up, -90 * rotateFactor, Space.World);



		Set_timeOfNever_DualCannonShoot(Time.time + 4f);
		timeTo_PlasmaShoot = Time.time + 99f;
		actionName = "Rush";
		yield return StartCoroutine("Rush");

		timeTo_DualCannonShoot = Time.time + 0.5f;
		Set_timeOfNever_DualCannonShoot(Time.time);
		timeTo_PlasmaShoot = Time.time + 1f;
	}

	/// <summary>
	/// Deploys, attacks in a way that depends on the turret type, then packs up. The 5.1 s wait at
	/// the end covers the pack-up coroutines, which take 5 s for both the cannon (1+2+1+1) and the
	/// cluster (1+2+2).
	/// </summary>
	IEnumerator Pattern_Siege()
	{
		StartSiegeOn();
		yield return new WaitForSeconds(1f);

		if (myTurretType == TurretType.Plasma) {
			turretRotateSpeed = 400f;
			// Plasma siege: eight volleys of one shot near the player plus one random shot, 0.1 s
			// apart, then three big shots one after another.
			for (int i = 0; i < 8; i++) {
				StartCoroutine(PlasmaShoot(1));
				StartCoroutine(PlasmaShoot(2));

				yield return new WaitForSeconds(0.1f);
			}

			yield return StartCoroutine(PlasmaShootBig());
			yield return StartCoroutine(PlasmaShootBig());
			yield return StartCoroutine(PlasmaShootBig());

			turretRotateSpeed = 0f;

		} else if (myTurretType == TurretType.Cluster) {
			if (Random.value < 0.5f) {
				yield return StartCoroutine(OpenCluster(1.1f, true));
				yield return StartCoroutine(OpenCluster(0f, true));
			} else {
				yield return StartCoroutine(OpenCluster(0f, true));
				yield return StartCoroutine(OpenCluster(1.1f, true));
			}

		} else {
			turretRotateSpeed = 50f;
			// Cannon siege lasts 6 s, during which Update_DualCannon fires fast. It checks for
			// death each second and stops only the cannon loop.
			for (int i = 0; i < 6; i++) {
				yield return new WaitForSeconds(1f);
				if (hitPoint == 0f) {
					StartCoroutine("Die");
					StopCoroutine("Play_DualCannon");
					yield break;
				}
			}
		}

		StartSiegeOff();
		yield return new WaitForSeconds(5.1f);
	}

	/// <summary>
	/// The cannon's final stand never leaves siege. The turn rate rises by 5 each second from 50,
	/// reaching its cap of 100 after 10 s. It ends only on death.
	/// </summary>
	IEnumerator Pattern_FinalSiegeDualCannon()
	{
		StartSiegeOn();
		yield return new WaitForSeconds(1f);

		turretRotateSpeed = 50f;
		while (true) {
			yield return new WaitForSeconds(1f);

			turretRotateSpeed += 5f;
			if (turretRotateSpeed > 100f) {
				turretRotateSpeed = 100f;
			}

			if (hitPoint == 0f) {
				StartCoroutine("Die");
				StopCoroutine("Play_DualCannon");
				yield break;
			}
		}
	}

	/// <summary>
	/// Repeated pairs of cluster bursts where each pair of shots homes with 40 percent chance. The
	/// pause between rounds shrinks by 0.6 s each time (6, 5.4, 4.8 …) down to a floor of 0.1 s. On
	/// death it waits 1 s before Die.
	/// </summary>
	IEnumerator Pattern_FinalSiegeCluster()
	{
		StartSiegeOn();
		yield return new WaitForSeconds(1f);

		turretRotateSpeed = 20f;
		float delay = 6f;
		while (true) {
			yield return StartCoroutine(OpenCluster(0.4f, true));

			if (hitPoint == 0f) {
				yield return new WaitForSeconds(1f);
				StartCoroutine("Die");
				StopCoroutine("Play_Cluster");
				yield break;
			}

			yield return StartCoroutine(OpenCluster(0.4f, true));

			if (hitPoint == 0f) {
				yield return new WaitForSeconds(1f);
				StartCoroutine("Die");
				StopCoroutine("Play_Cluster");
				yield break;
			}

			yield return new WaitForSeconds(delay);

			delay -= 0.6f;
			if (delay < 0.1f) {
				delay = 0.1f;
			}
		}
	}

	/// <summary>
	/// Repeats the plasma siege volley, big shots and a 2 s rest until death. It checks hitPoint
	/// between shots so it leaves within a second of dying.
	/// </summary>
	IEnumerator Pattern_FinalSiegePlasma()
	{
		StartSiegeOn();
		yield return new WaitForSeconds(1f);


		while (true) {
			turretRotateSpeed = 400f;
			for (int i = 0; i < 8; i++) {
				if (hitPoint == 0f)
					break;
				StartCoroutine(PlasmaShoot(1));
				StartCoroutine(PlasmaShoot(2));

				yield return new WaitForSeconds(0.1f);
			}

			yield return StartCoroutine(PlasmaShootBig());
			yield return StartCoroutine(PlasmaShootBig());
			yield return StartCoroutine(PlasmaShootBig());

			turretRotateSpeed = 0f;

			for (int i = 0; i < 2; i++) {
				yield return new WaitForSeconds(1f);
				if (hitPoint == 0f)
					break;
			}
			if (hitPoint == 0f) {
				StartCoroutine("Die");
				StopCoroutine("Play_Plasma");
				yield break;
			}
		}
	}

	/// <summary>
	/// Waits 6 s, which covers CoolBarrel's own 5.9 s (1.9+1+2+1).
	/// </summary>
	IEnumerator Pattern_CoolBarrel()
	{
		StartCoolBarrel();
		yield return new WaitForSeconds(6f);
	}

	/// <summary>
	/// Flattens to the ground plane. A vertical or zero input becomes a zero direction, because
	/// Unity's Normalize returns zero for very short vectors.
	/// </summary>
	void SetMoveDirection(Vector3 direction)
	{
		direction.y = 0f;
		direction.Normalize();
		moveDirection = direction;
	}

	/// <summary>
	/// Feeds movement into the legs animator. The speed is only rewritten while it is 1 or below,
	/// so RotateMe speeds of 2 or 3 are left alone until RotateMe resets them.
	/// </summary>
	void SetMoveBT()
	{
		if (legsAnimator.speed <= 1f) {
			if (moveSpeed < 1f && actionName == "") {
				legsAnimator.speed = moveSpeed;
			} else {
				legsAnimator.speed = 1f;
			}
		}

		if (isDead)
			return;

		if (moveSpeed >= 1f || actionName != "") {
			// Direction in body space scaled by moveSpeed/walkSpeedMax. Example: walking forward
			// at 2 gives (0, 1), and a rush at 8 gives z = 4.
			Vector3 local = transform.InverseTransformDirection(moveDirection) * moveSpeed / walkSpeedMax;
			legsAnimator.SetFloat("moveDirectionX", local.x);
			legsAnimator.SetFloat("moveDirectionZ", local.z);
		}
	}

	/// <summary>
	/// True when the direction from the boss to the player is nearer the given transform's right
	/// axis than its left.
	/// </summary>
	bool IsRightToPlayer(Transform thisTransform)
	{
		Vector3 toPlayerDirection = shrt.DirectionToPlayer(transform.position);
		Vector3 right = thisTransform.right;
		Vector3 left = right * -1f;

		float dist_Right = Vector3.Distance(toPlayerDirection, right);
		float dist_Left = Vector3.Distance(toPlayerDirection, left);

		if (dist_Right < dist_Left) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Distance between myForward and the flattened, normalized direction from the boss to
	/// targetPosition. Smaller means better aligned.
	/// </summary>
	float HowForward(Vector3 myForward, Vector3 targetPosition)
	{
		Vector3 forwardResult = targetPosition - transform.position;
		forwardResult.y = 0f;
		forwardResult.Normalize();

		return Vector3.Distance(forwardResult, myForward);
	}

	float HowForwardToPlayer(Vector3 myForward)
	{
		return Vector3.Distance(shrt.DirectionToPlayer(transform.position), myForward);
	}

	/// <summary>
	/// Returns whichever of the body's four axes is nearest toDirection. Ties go to the earlier
	/// axis because the comparison is strict. The reversed input is kept only if no axis is nearer
	/// than 2.
	/// </summary>
	Vector3 ClosestDirection(Vector3 toDirection)
	{
		Vector3 result = toDirection * -1f;
		float distMax = 2f;

		for (int j = 0; j < 4; j++) {
			Vector3 now = Vector3.zero;
			switch (j) {
			case 0:
				now = transform.forward;
				break;
			case 1:
				now = -transform.forward;
				break;
			case 2:
				now = transform.right;
				break;
			case 3:
				now = -transform.right;
				break;
			}

			float dist = Vector3.Distance(toDirection, now);
			if (dist < distMax) {
				distMax = dist;
				result = now;
			}
		}

		return result;
	}

	/// <summary>
	/// Accepts the player direction within 0.2 of an axis, about 11.5 degrees for unit vectors, and
	/// records how many quarter turns bring that axis to forward.
	/// </summary>
	bool IsForwardToPlayerB()
	{
		Vector3 toDirection = shrt.DirectionToPlayer(transform.position);
		if (Vector3.Distance(toDirection, transform.forward) < 0.2f) {
			rotateFactor_IsForwardToPlayerB = 0;
			return true;
		}
		if (Vector3.Distance(toDirection, -transform.forward) < 0.2f) {
			rotateFactor_IsForwardToPlayerB = 2;
			return true;
		}
		if (Vector3.Distance(toDirection, transform.right) < 0.2f) {
			rotateFactor_IsForwardToPlayerB = 1;
			return true;
		}
		if (Vector3.Distance(toDirection, -transform.right) < 0.2f) {
			rotateFactor_IsForwardToPlayerB = -1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Flattened, normalized direction from position to turretTargetPosition. The turret routines
	/// feed it to LookRotation.
	/// </summary>
	Vector3 DirectionToTarget(Vector3 position)
	{
		Vector3 result = turretTargetPosition - position;
		result.y = 0f;
		result.Normalize();
		return result;
	}




	/// <summary>
	/// Clones a template at the given position with the template's own rotation and activates the
	/// clone, so templates can stay inactive.
	/// </summary>
	void SetEffect(GameObject effect0, Vector3 position)
	{
		GameObject effect = Instantiate(effect0, position, effect0.transform.rotation) as GameObject;
		effect.SetActive(true);
	}

	/// <summary>
	/// Started by name so it can be stopped the same way.
	/// </summary>
	void StartSteamPushAwhile(float duration)
	{
		StartCoroutine("SteamPushAwhile", duration);
	}

	IEnumerator SteamPushAwhile(float duration)
	{
		SteamPushPlay();
		yield return new WaitForSeconds(duration);
		SteamPushStop();
	}

	void SteamPushPlay()
	{
		for (int i = 0; i < effect_steamPushs.Length; i++) {
			effect_steamPushs[i].Play();
		}
	}

	void SteamPushStop()
	{
		for (int i = 0; i < effect_steamPushs.Length; i++) {
			effect_steamPushs[i].Stop();
		}
	}

	/// <summary>
	/// Plays one randomly chosen steam effect from indices 0 to 7 that is not already playing,
	/// which needs at least eight entries. It gives up after eight draws that all hit a playing
	/// effect.
	/// </summary>
	IEnumerator SteamPushAwhileRandom(float duration)
	{
		int random = 0;
		for (int i = 0; i < 20; i++) {
			random = Random.Range(0, 8);
			if (!effect_steamPushs[random].isPlaying) {
				break;
			}

			if (i == 7)
				yield break;
		}

		effect_steamPushs[random].Play();
		yield return new WaitForSeconds(duration);
		effect_steamPushs[random].Stop();
	}

	/// <summary>
	/// Each spark lands at a random horizontal offset of at most randomRadius from the foot.
	/// </summary>
	void FootstepSpark(Transform legTransform, int count, float randomRadius)
	{
		for (int i = 0; i < count; i++) {
			Vector3 addPosition = Random.onUnitSphere;
			addPosition.y = 0f;
			addPosition *= randomRadius;

			SetEffect(effect_spark0, legTransform.position + addPosition);
		}
	}


	/// <summary>
	/// A later block time is always accepted. An earlier one is accepted only if it is not before
	/// timeToContinueRotateDualCannon. Example: block 10, turn pause 5. A call with 7 lowers the
	/// block to 7, while a call with 3 is ignored.
	/// </summary>
	void Set_timeOfNever_DualCannonShoot(float time)
	{
		if (time < timeOfNever_DualCannonShoot) {
			if (time < timeToContinueRotateDualCannon) {


				return;
			}
		}

		timeOfNever_DualCannonShoot = time;
	}

	/// <summary>
	/// Only ever pushes the plasma block later.
	/// </summary>
	void Set_timeOfNever_Shoot(float time)
	{
		if (time < timeOfNever_Shoot) {
			return;
		}

		timeOfNever_Shoot = time;
	}





	/// <summary>
	/// Sets actionName before starting, so waiting loops see the turn as running in the same frame.
	/// </summary>
	void StartRotateMe(bool isRight, float speed)
	{
		actionName = "RotateMe";

		isRight_RotateMe = isRight;
		speed_RotateMe = speed;

		StartCoroutine("RotateMe");
	}

	/// <summary>
	/// The legs animator plays a turn at speed_RotateMe, and the wait shrinks to match. Example:
	/// speed 3 waits 0.2 s and speed 1 waits 0.6 s. Clearing actionName at the end releases the
	/// pattern waiting on it.
	/// </summary>
	IEnumerator RotateMe()
	{
		legsAnimator.speed = speed_RotateMe;
		if (isRight_RotateMe) {
			legsAnimator.SetInteger("codeNumber", 12);
		} else {
			legsAnimator.SetInteger("codeNumber", 11);
		}

		float delay = 0.6f / speed_RotateMe;
		yield return new WaitForSeconds(delay);

		footstepSoundIsRight = !footstepSoundIsRight;
		if (footstepSoundIsRight) {
			myAudio.PlayOneShot(audioClips[7]);
		} else {
			myAudio.PlayOneShot(audioClips[6]);
		}


		legsAnimator.SetInteger("codeNumber", 10);
		legsAnimator.speed = 1f;
		actionName = "";
	}

	void StartSiegeOn()
	{
		actionName = "SiegeOn";
		StartCoroutine("SiegeOn");
	}

	/// <summary>
	/// Deploy sequence. The cannon stays blocked for 1 s and timed plasma shots are pushed out.
	/// After 1 s the state becomes "siege" and the first cannon shot is due 2 s later. A cannon
	/// animator speed other than 1 keeps the barrels raised in ControlDualCannonAngle.
	/// </summary>
	IEnumerator SiegeOn()
	{
		Set_timeOfNever_DualCannonShoot(Time.time + 1f);
		timeTo_PlasmaShoot = Time.time + 99f;
		legsAnimator.SetInteger("codeNumber", 14);
		myAudio.PlayOneShot(audioClips[0]);
		StartSteamPushAwhile(0.8f);
		yield return new WaitForSeconds(1f);
		timeTo_DualCannonShoot = Time.time + 2f;
		legsAnimator.SetInteger("codeNumber", 15);
		dualCannonAnimator.speed = 4f;
		actionName = "siege";
	}

	/// <summary>
	/// The plasma turret reuses the cluster pack-up sequence.
	/// </summary>
	void StartSiegeOff()
	{
		actionName = "SiegeOff";
		if (myTurretType == TurretType.DualCannon) {
			StartCoroutine("SiegeOff_DualCannon");
		} else if (myTurretType == TurretType.Cluster || myTurretType == TurretType.Plasma) {
			StartCoroutine("SiegeOff_Cluster");
		}
	}

	/// <summary>
	/// Blocks the cannon for the 5 s this sequence takes. Setting the cannon animator speed to 1
	/// makes ControlDualCannonAngle lower the barrels.
	/// </summary>
	IEnumerator SiegeOff_DualCannon()
	{
		Set_timeOfNever_DualCannonShoot(Time.time + 5f);
		turretRotateSpeed = 0f;
		dualCannonAnimator.speed = 1f;
		yield return new WaitForSeconds(1f);
		dualCannonAnimator.SetInteger("codeNumber", 3);
		myAudio.PlayOneShot(audioClips[9]);
		for (int i = 0; i < effect_steamPushsGunSide.Length; i++) {
			effect_steamPushsGunSide[i].Play();
		}


		yield return new WaitForSeconds(2f);
		dualCannonAnimator.SetInteger("codeNumber", 4);
		for (int i = 0; i < effect_steamPushsGunSide.Length; i++) {
			effect_steamPushsGunSide[i].Stop();
		}


		legsAnimator.SetInteger("codeNumber", 16);
		myAudio.PlayOneShot(audioClips[8]);
		StartSteamPushAwhile(0.8f);
		yield return new WaitForSeconds(1f);
		dualCannonAnimator.SetInteger("codeNumber", 0);
		dualCannonAnimator.speed = 2f;


		yield return new WaitForSeconds(1f);
		timeTo_DualCannonShoot = Time.time + 0.5f;

		legsAnimator.SetInteger("codeNumber", 10);
		actionName = "";
	}

	/// <summary>
	/// Stops the turret and packs up. Timed plasma shots come back 0.5 s after the legs finish.
	/// </summary>
	IEnumerator SiegeOff_Cluster()
	{
		turretRotateSpeed = 0f;
		yield return new WaitForSeconds(1f);
		myAudio.PlayOneShot(audioClips[9]);


		yield return new WaitForSeconds(2f);
		legsAnimator.SetInteger("codeNumber", 16);
		myAudio.PlayOneShot(audioClips[8]);
		StartSteamPushAwhile(0.8f);
		yield return new WaitForSeconds(2f);
		timeTo_PlasmaShoot = Time.time + 0.5f;

		legsAnimator.SetInteger("codeNumber", 10);
		actionName = "";
	}

	void StartCoolBarrel()
	{
		actionName = "CoolBarrel";
		StartCoroutine("CoolBarrel");
	}

	/// <summary>
	/// Sweeps the turret slowly for 1.9 s with empty shots, then blocks the cannon for 4 s while
	/// the barrel animation runs. Real shots come back when isEmptyShoot clears.
	/// </summary>
	IEnumerator CoolBarrel()
	{
		isEmptyShoot = true;
		turretRotateSpeed = 40f;
		yield return new WaitForSeconds(1.9f);
		Set_timeOfNever_DualCannonShoot(Time.time + 4f);
		turretRotateSpeed = 0f;
		dualCannonAnimator.speed = 1f;

		yield return new WaitForSeconds(1f);
		dualCannonAnimator.SetInteger("codeNumber", 3);
		yield return new WaitForSeconds(2f);
		dualCannonAnimator.SetInteger("codeNumber", 4);

		yield return new WaitForSeconds(1f);
		dualCannonAnimator.SetInteger("codeNumber", 0);
		isEmptyShoot = false;
		dualCannonAnimator.speed = 2f;

		actionName = "";
	}

	void StartRush()
	{
		actionName = "Rush";
		StartCoroutine("Rush");
	}

	/// <summary>
	/// Charge. It starts at 4 and accelerates to 8 in 0.5 s. After 0.6 s it waits until the boss is
	/// at least 7 units from the world origin, then reverses and slows from 4 to 0 over 0.5 s. The
	/// action clears after 0.4 s, at a speed of 0.8, which stops further translation.
	/// </summary>
	IEnumerator Rush()
	{
		legsAnimator.SetInteger("codeNumber", 18);
		SetMoveDirection(transform.forward);
		moveSpeed = 4f;
		moveSpeedTo = 8f;
		moveSpeedAccel = 8f;
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(0.4f);

		while (transform.position.magnitude < 7f) {
			yield return null;
		}
		legsAnimator.SetInteger("codeNumber", 10);

		SetMoveDirection(-transform.forward);
		moveSpeed = 4f;
		moveSpeedTo = 0f;
		moveSpeedAccel = 8f;
		yield return new WaitForSeconds(0.4f);


		actionName = "";
	}

	void StartJump(bool isShow = false)
	{
		actionName = "Jump";
		StartCoroutine("Jump", isShow);
	}

	/// <summary>
	/// Leap. It lands on the player's ground position, or the world origin when isShow is true.
	/// Only a real jump spawns the landing warning markers.
	/// </summary>
	IEnumerator Jump(bool isShow)
	{
		legsAnimator.SetInteger("codeNumber", 19);

		myAudio.PlayOneShot(audioClips[11]);
		yield return new WaitForSeconds(0.5f);
		myAudio.PlayOneShot(audioClips[10]);


		Vector3 landPosition = shrt.myTransform.position;

		if (isShow) {
			landPosition = Vector3.zero;
		} else {
			landPosition.y = 0f;


			GameObject effect_warningB = Instantiate(theOne.oneThis.gos[11], landPosition + Vector3.up, theOne.oneThis.gos[11].transform.rotation) as GameObject;
			effect_warningB.GetComponent<SimpleFollow>().enabled = false;
			effect_warningB.transform.localScale *= 1.4f;
			effect_warningB.SetActive(true);
			GameObject effect_warningRangeB = Instantiate(theOne.oneThis.gos[12], landPosition + Vector3.up, theOne.oneThis.gos[12].transform.rotation) as GameObject;
			effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 4.8f;
			effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
			effect_warningRangeB.SetActive(true);
		}


		// Contact damage is suppressed for 2 s so the flight itself does not hit.
		timeTo_collide = Time.time + 2f;
		SetMoveDirection(theOne.SetDirection(landPosition - transform.position, true));
		// moveSpeedTo equals the start speed, so the acceleration does not matter. Example: 10
		// units away gives 10.5 units per second, which covers 9.45 units in the 0.9 s flight.
		moveSpeed = Vector3.Distance(transform.position, landPosition) * 1.05f;
		moveSpeedTo = moveSpeed;


		float deltaDistance = 100f;
		float duration = 0.9f;
		float f = 0f;
		Vector3 posNow;
		while (f < duration) {
			posNow = transform.position;
			posNow.y = 0f;
			float distance = Vector3.Distance(landPosition, posNow);
			// Stops as soon as the distance to the landing point starts growing, so the boss does
			// not overshoot.
			if (distance > deltaDistance) {
				moveSpeed = 0f;
				moveSpeedTo = 0f;
			}

			deltaDistance = distance;

			yield return null;
			f += Time.deltaTime;
		}
		moveSpeed = 0f;
		moveSpeedTo = 0f;
		myAudio.PlayOneShot(audioClips[12]);

		StartCoroutine(shrt.ShakeScreen(1f, 0.6f));
		shrt.lookingRotationIsOutControlled = true;

		if (isShow) {
		} else {
			float distanceHit = shrt.DistanceToPlayer(landPosition);
			// Direct damage within 2.4 of the landing point. Otherwise the player is only knocked
			// up.
			if (distanceHit < 2.4f) {
				shrt.StartHit(landPosition, 2, 0f, (float)damage_jump);
			} else {
				shrt.KnockUp(0.4f);
			}
		}


		SetEffect(effect_shockWave0, landPosition + Vector3.up);
		SetEffect(effect_dustSplash0, landPosition + Vector3.up);
		for (int i = 0; i < legTransforms.Length; i++) {
			FootstepSpark(legTransforms[i], 3, 1f);
		}


		// Landing bounce in 0.1 s segments: up to 0.4 and back, a pause, down to -0.2 and back, up
		// to 0.1 and back. It then snaps the height to 0.
		float height = 0.4f;
		duration = 0.1f;
		for (f = 0f; f < duration; f += Time.deltaTime) {
			posNow = transform.position;
			posNow.y = height * f / duration;
			transform.position = posNow;
			yield return null;
		}
		duration = 0.1f;
		for (f = 0f; f < duration; f += Time.deltaTime) {
			posNow = transform.position;
			posNow.y = height - height * f / duration;
			transform.position = posNow;
			yield return null;
		}

		yield return new WaitForSeconds(0.2f);

		height = -0.2f;
		duration = 0.1f;
		for (f = 0f; f < duration; f += Time.deltaTime) {
			posNow = transform.position;
			posNow.y = height * f / duration;
			transform.position = posNow;
			yield return null;
		}
		duration = 0.1f;
		for (f = 0f; f < duration; f += Time.deltaTime) {
			posNow = transform.position;
			posNow.y = height - height * f / duration;
			transform.position = posNow;
			yield return null;
		}

		height = 0.1f;
		duration = 0.1f;
		for (f = 0f; f < duration; f += Time.deltaTime) {
			posNow = transform.position;
			posNow.y = height * f / duration;
			transform.position = posNow;
			yield return null;
		}
		duration = 0.1f;
		for (f = 0f; f < duration; f += Time.deltaTime) {
			posNow = transform.position;
			posNow.y = height - height * f / duration;
			transform.position = posNow;
			yield return null;
		}
		posNow = transform.position;
		posNow.y = 0f;
		transform.position = posNow;


		yield return new WaitForSeconds(0.1f);

		legsAnimator.SetInteger("codeNumber", 10);
		actionName = "";
	}

	/// <summary>
	/// Sets the cannon pitch to 18 minus the player distance, clamped between limits that slide at
	/// 10 degrees per second. Example: player 10 away, aimed and not in siege gives 8 degrees
	/// inside [5.1, 15.1]. Player 2 away gives 16, clamped to 15.1.
	/// </summary>
	void ControlDualCannonAngle()
	{
		// Animator speed 1 is the packed-up or cooling state, so both limits move toward -15.
		if (dualCannonAnimator.speed == 1f) {
			min_ControlDualCannonAngle = Mathf.MoveTowards(min_ControlDualCannonAngle, -15.1f, 10f * Time.deltaTime);
			max_ControlDualCannonAngle = Mathf.MoveTowards(max_ControlDualCannonAngle, -15.0f, 10f * Time.deltaTime);
		} else {
			min_ControlDualCannonAngle = Mathf.MoveTowards(min_ControlDualCannonAngle, 5.1f, 10f * Time.deltaTime);
			if (actionName == "siege" || HowForwardToPlayer(turretPart.forward) > 0.4f) {
				max_ControlDualCannonAngle = Mathf.MoveTowards(max_ControlDualCannonAngle, 5.2f, 10f * Time.deltaTime);
			} else {
				max_ControlDualCannonAngle = Mathf.MoveTowards(max_ControlDualCannonAngle, 15.1f, 10f * Time.deltaTime);
			}
		}



		float distance_ToPlayer = shrt.DistanceToPlayer(transform.position);

		float xAngle = Mathf.Clamp(18f - distance_ToPlayer, min_ControlDualCannonAngle, max_ControlDualCannonAngle);
		dualCannonAnimator.transform.localEulerAngles = new Vector3(xAngle, 0f, 0f);
	}

	void StartDualCannonShoot(bool isRight)
	{
		StartCoroutine("DualCannonShoot", isRight);
	}

	/// <summary>
	/// Fires one barrel. Besides the trail, it hits the player directly within 4.5 units when the
	/// turret is aimed within 0.4. Rigidbodies in boxs within 6 units and inside the same cone get
	/// an upward velocity change of 1.
	/// </summary>
	IEnumerator DualCannonShoot(bool isRight)
	{
		Gun thisGun = null;

		if (isRight) {
			dualCannonAnimator.SetInteger("codeNumber", 2);
			thisGun = dualCannonGunRight;
		} else {
			dualCannonAnimator.SetInteger("codeNumber", 1);
			thisGun = dualCannonGunLeft;
		}

		if (!isEmptyShoot) {
			GameObject effect_railGunTrail = Instantiate(effect_railGunTrail0, thisGun.transform.position, thisGun.transform.rotation) as GameObject;
			effect_railGunTrail.SetActive(true);


			float distance = shrt.DistanceToPlayer(transform.position);
			if (distance < 4.5f) {
				float forwardPlayerDistance = HowForwardToPlayer(turretPart.forward);
				if (forwardPlayerDistance < 0.4f) {
					shrt.StartHit(transform.position, 2, 1f, 0f);
				}
			}



			for (int i = 0; i < boxs.Length; i++) {
				distance = Vector3.Distance(boxs[i].position, transform.position);
				if (distance < 6f) {
					float forwardPlayerDistance = HowForward(turretPart.forward, boxs[i].position);
					if (forwardPlayerDistance < 0.4f) {
						boxs[i].AddForce(Vector3.up, ForceMode.VelocityChange);
					}
				}
			}
		}


		yield return new WaitForSeconds(0.1f);
		dualCannonAnimator.SetInteger("codeNumber", 0);
	}

	/// <summary>
	/// Stops the body, slows the turret to 20 degrees per second and fires 14 rounds of two shots.
	/// Rounds are 0.15 s apart in siege or 0.3 s otherwise, so a burst takes 2.1 s or 4.2 s,
	/// followed by a 1 s or 2 s close.
	/// </summary>
	IEnumerator OpenCluster(float homingRate, bool isSiege)
	{
		actionName = "OpenCluster";
		if (clusterAnimator == null) {
			yield break;
		}

		moveSpeed = 0f;
		moveSpeedTo = 0f;
		turretRotateSpeed = 20f;

		if (isSiege) {
			clusterAnimator.speed = 2f;
		}
		clusterAnimator.SetInteger("codeNumber", 1);

		float delay = 0.15f;
		if (!isSiege)
			delay *= 2;

		for (int i = 0; i < 14; i++) {
			if (hitPoint == 0f)
				break;


			bool isHoming = false;
			// homingRate is a probability per round, and values of 1 or more make every round
			// home.
			if (Random.value < homingRate) {
				isHoming = true;
			}
			StartCoroutine(ClusterShoot(isHoming));
			StartCoroutine(ClusterShoot(isHoming));

			yield return new WaitForSeconds(delay);
		}

		delay = 1f;
		if (!isSiege)
			delay *= 2;
		yield return new WaitForSeconds(delay);

		clusterAnimator.SetInteger("codeNumber", 0);
		yield return new WaitForSeconds(0.1f);


		clusterAnimator.speed = 1f;
		actionName = "";
	}

	/// <summary>
	/// Uses the next port in turn. The muzzle effect is parented to the port and the projectile
	/// spawns 0.2 s later, facing opposite the port parent's right axis.
	/// </summary>
	IEnumerator ClusterShoot(bool isToPlayer)
	{
		Transform port = clusterPortTransforms[clusterPortIndex];
		Quaternion rotation = Quaternion.identity;
		clusterPortIndex++;
		if (clusterPortIndex == clusterPortTransforms.Length)
			clusterPortIndex = 0;

		rotation = Quaternion.LookRotation(port.parent.right * -1);
		GameObject effect = Instantiate(effect_ClusterShoot0, port.position, rotation) as GameObject;
		effect.transform.parent = port;
		effect.SetActive(true);
		myAudio.PlayOneShot(audioClips[13]);




		yield return new WaitForSeconds(0.2f);


		rotation = Quaternion.LookRotation(port.parent.right * -1);
		GameObject projectile = Instantiate(projectile_cluster0, port.position, rotation) as GameObject;
		if (isToPlayer) {
			// Only homing shots get a target. Others fly straight.
			projectile.GetComponent<ProjectileHomingCircus>().target = shrt.transform_ShootPivot;
		}
		projectile.SetActive(true);
	}

	/// <summary>
	/// Exits until Play_Plasma has created the tracking array. Below a rate of 400 it forces a fast
	/// wind-up turn for 0.2 s and stops the turret 0.2 s after the shot. At 400 or above the
	/// pattern's rate is left alone.
	/// </summary>
	IEnumerator PlasmaShoot(byte code)
	{
		if (plasmaFloats == null)
			yield break;

		if (turretRotateSpeed < 400f) {
			turretRotateSpeed = 300f;
			turretRotateSpeedPlasma = 100f;
		}
		yield return new WaitForSeconds(0.2f);



		GameObject projectile_plasma = Instantiate(projectile_plasma0, transform.position + Vector3.up * 2f, Quaternion.identity) as GameObject;
		// Parented to the boss while it is set up, then released before it moves.
		projectile_plasma.transform.parent = this.transform;
		projectile_plasma.SetActive(true);



		Vector3 direction = Vector3.zero;
		switch (code) {
		case 0: //toPlayer
			direction = shrt.DirectionToPlayer(transform.position);
			break;
		case 1: //toPlayerAround
			// Code 1 aims at a random point within 4 units of the player, flattened.
			direction = shrt.myTransform.position + Random.insideUnitSphere * 4f - transform.position;
			direction.y = 0f;
			direction.Normalize();
			break;
		case 2: //toRandom
			direction = Random.insideUnitSphere;
			direction.y = 0f;
			direction.Normalize();
			break;

		default:
			Debug.Log("error");
			break;
		}
		projectile_plasma.transform.rotation = Quaternion.LookRotation(direction);


		projectile_plasma.GetComponent<ProjectileBall>().enabled = true;
		projectile_plasma.GetComponent<ProjectileHitBounce>().enabled = true;
		projectile_plasma.transform.parent = null;


		// Registers the shot for StaticField. It stays untracked if all 40 slots are in use.
		for (int i = 0; i < plasmaFloats.Length; i++) {
			if (plasmaFloats[i] == null) {
				plasmaFloats[i] = projectile_plasma.transform;
				break;
			}
		}

		yield return new WaitForSeconds(0.2f);
		if (turretRotateSpeed < 400f) {
			turretRotateSpeed = 0f;
		}
	}

	/// <summary>
	/// The big shot rises 0.5 units over about 1 s above the boss and is destroyed if the boss dies
	/// meanwhile. It then launches at the player's shoot pivot, and its collision turns on 0.2 s
	/// after launch.
	/// </summary>
	IEnumerator PlasmaShootBig()
	{
		GameObject projectile_plasma = Instantiate(projectile_plasmaBig0, transform.position + Vector3.up * 2.4f, Quaternion.identity) as GameObject;
		projectile_plasma.transform.parent = this.transform;
		projectile_plasma.SetActive(true);

		yield return new WaitForSeconds(0.1f);


		float f = 0f;
		while (f < 1f) {
			if (hitPoint == 0f) {
				Destroy(projectile_plasma);
				yield break;
			}

			projectile_plasma.transform.Translate(Vector3.up * 0.5f * Time.deltaTime);
			yield return null;
			f += Time.deltaTime;
		}
		yield return new WaitForSeconds(0.1f);


		projectile_plasma.transform.rotation = Quaternion.LookRotation(shrt.transform_ShootPivot.position - projectile_plasma.transform.position);

		projectile_plasma.GetComponent<ProjectileBall>().enabled = true;
		projectile_plasma.transform.parent = null;

		projectile_plasma.transform.Find("effect_railGunSonic").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		projectile_plasma.GetComponent<ProjectileCollision>().enabled = true;
	}

	/// <summary>
	/// Moves the shot to random points around a spot 15 units above the boss in local space. Eight
	/// legs use radii 10.8 down to 2.4, each 0.3 s at speed twice the radius. Six quicker legs
	/// follow at radius 2.4 and speed 9.6. It then fires in a random flat direction.
	/// </summary>
	IEnumerator PlasmaShootMad()
	{
		GameObject projectile = Instantiate(projectile_plasmaMad0, transform.position + Vector3.up * 1.9f, Quaternion.identity) as GameObject;
		projectile.transform.parent = this.transform;
		projectile.SetActive(true);

		float radius = 12f;
		for (int i = 0; i < 8; i++) {
			radius -= 1.2f;
			float speed = radius * 2f;
			Vector3 position = Vector3.up * 15f + Random.onUnitSphere * radius;

			float f = 0f;
			while (f < 0.3f) {
				projectile.transform.localPosition = Vector3.MoveTowards(projectile.transform.localPosition, position, speed * Time.deltaTime);
				yield return null;
				f += Time.deltaTime;
			}
		}
		for (int i = 0; i < 6; i++) {
			float speed = radius * 4f;
			Vector3 position = Vector3.up * 15f + Random.onUnitSphere * radius;

			float f = 0f;
			while (f < 0.2f) {
				projectile.transform.localPosition = Vector3.MoveTowards(projectile.transform.localPosition, position, speed * Time.deltaTime);
				yield return null;
				f += Time.deltaTime;
			}
		}


		yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));


		Vector3 direction = Random.insideUnitSphere;
		direction.y = 0f;
		direction.Normalize();
		projectile.transform.rotation = Quaternion.LookRotation(direction);


		projectile.GetComponent<ProjectileBall>().enabled = true;
		projectile.GetComponent<ProjectileHitBounce>().enabled = true;
		projectile.transform.parent = null;
	}

	/// <summary>
	/// Fades the effect light from 0 to an intensity of 4 over about one second before playing the
	/// particles, or stops them and fades the light back out.
	/// </summary>
	IEnumerator SetPlasmaMadEffect(bool onOff)
	{
		ParticleSystem effect = plasmaAnimator.transform.Find("effect_LuxR").particleSystem;
		Light thisLight = effect.GetComponentInChildren<Light>();
		if (onOff) {
			thisLight.enabled = true;
			float f = 0f;
			while (f < 1f) {
				thisLight.intensity = (f * 4f);
				yield return null;
				f += Time.deltaTime;
			}
			thisLight.intensity = 4f;

			effect.Play();
		} else {
			effect.Stop();


			float f = 1f;
			while (f > 0f) {
				thisLight.intensity = (f * 4f);
				yield return null;
				f -= Time.deltaTime;
			}
			thisLight.enabled = false;
		}
	}

	/// <summary>
	/// Contact with the player, at most once per second. Above speed 5 it deals rush damage. Above
	/// 1 while moving roughly toward the player (distance below 1.6) it calls a hit with zero
	/// damage. Otherwise it only knocks back from the contact point.
	/// </summary>
	public void OnCollideToPlayer(ControllerColliderHit thisHit)
	{
		if (Time.time < timeTo_collide)
			return;


		timeTo_collide = Time.time + 1f;
		if (moveSpeed > 5f) {
			shrt.StartHit(transform.position, 2, 0f, (float)damage_rush);
		} else {
			if (moveSpeed > 1f && HowForwardToPlayer(moveDirection) < 1.6f) {
				shrt.StartHit(transform.position, 2, 1f, 0f);
			} else {
				shrt.StartKnockBack(thisHit.point, 0.2f);
			}
		}
	}

	/// <summary>
	/// A null gun deals no damage but still refreshes the UI. Health is clamped at zero, which the
	/// death checks rely on.
	/// </summary>
	public void HitByGun(Gun thisGun = null)
	{
		float damage = 0f;

		if (thisGun != null) {
			damage = thisGun.DamageValue();
		}

		hitPoint -= damage;

		if (hitPoint < 0f) {
			hitPoint = 0f;
		}


		if (myHPUIFill != null) {
			myHPUIFill.fillAmount = hitPoint / hitPointMax;
			myHPUILabel.text = ((int)hitPoint).ToString() + "/" + hitPointMax.ToString();
		}
	}

	/// <summary>
	/// Explosion damage at most once per second. It deals second-ring damage, first-ring damage
	/// inside radiusOf1st, and a flat 5000 within 2 units for any explosion whose name lacks
	/// "Dynamo". Distance is measured to the explosion's warning object.
	/// </summary>
	void HitByExplosion(Explosion thisExplosion)
	{
		if (Time.time < timeTo_HitByExplosion)
			return;
		timeTo_HitByExplosion = Time.time + 1f;

		float damage = thisExplosion.damageOf2nd;

		float distance = Vector3.Distance(transform.position, thisExplosion.effect_warning.transform.position);
		if (distance < thisExplosion.radiusOf1st) {
			damage = thisExplosion.damageOf1st;
		}


		bool isFron2m = false;
		if (distance < 2f) {
			if (!thisExplosion.name.Contains("Dynamo")) {
				damage = 5000f;
				isFron2m = true;

				if (Application.loadedLevelName == "Factory3") {
					shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[8]);
				}
			}
		}


		hitPoint -= damage;
		if (hitPoint < 0f) {
			hitPoint = 0f;
		} else {
			// Only a close blast that leaves the boss alive triggers the stagger.
			if (isFron2m) {
				StartCoroutine(SpecialHitByExplosion());
			}
		}

		myHPUIFill.fillAmount = hitPoint / hitPointMax;
		myHPUILabel.text = ((int)hitPoint).ToString() + "/" + hitPointMax.ToString();
	}

	/// <summary>
	/// Stagger over 18 physics steps. Even steps pick a random flat axis and tilt +1 degree, and
	/// odd steps tilt back -1, so each pair cancels out. Steps 0 to 9 tilt 2 degrees and first
	/// raise the body by 0.3, then lower it by 0.3. All attacks and cannon turning pause for 6 s.
	/// </summary>
	IEnumerator SpecialHitByExplosion()
	{
		isSpecialHiting = true;

		// Assigned directly rather than through the setters, so these blocks replace any later
		// block times.
		timeOfNever_DualCannonShoot = Time.time + 6f;
		timeOfNever_Shoot = Time.time + 6f;
		timeToContinueRotateDualCannon = Time.time + 6f;
		Vector3 randomDirection = Vector3.zero;
		for (int i = 0; i < 18; i++) {
			float power = 0f;

			int ii = i % 2;
			switch (ii) {
			case 0:
				randomDirection = Random.onUnitSphere;
				randomDirection.y = 0f;
				randomDirection.Normalize();

				power = 1f;
				break;
			case 1:
				power = -1f;
				break;
			default:
				Debug.Log("error");
				break;
			}

			if (i < 5) {
				transform.Translate(Vector3.up * 0.06f, Space.World);
				power *= 2;
			} else if (i < 10) {
				transform.Translate(Vector3.up * -0.06f, Space.World);
				power *= 2;
			}

			transform.RotateAround(transform.position + Vector3.up, randomDirection, power);
			yield return new WaitForFixedUpdate();
		}

		isSpecialHiting = false;
	}

	/// <summary>
	/// Death sequence. The isDieing guard makes repeated starts from several patterns harmless. It
	/// locks out targeting, runs smoke and explosions, destroys the turret, drops items, hides the
	/// body and then grants experience and score.
	/// </summary>
	IEnumerator Die()
	{
		if (isDieing) {
			yield break;
		}
		isDieing = true;


		actionName = "Die";
		isDead = true;
		moveSpeed = 0f;
		moveSpeedTo = 0f;
		turretRotateSpeed = 0f;
		// A block of 9999 s keeps the cannon silent for the rest of the object's life.
		Set_timeOfNever_DualCannonShoot(Time.time + 9999f);

		for (int i = 0; i < myShootableObjects.Length; i++) {
			myShootableObjects[i].LockOffMe();

			myShootableObjects[i].isShootOnlyLocked = true;
			myShootableObjects[i].isLockable = false;
		}




		myAudio.PlayOneShot(audioClips[16]);
		legsAnimator.speed = 1f;
		legsAnimator.SetInteger("codeNumber", 20);
		yield return new WaitForSeconds(0.4f);




		StartCoroutine(DieB());
		effect_steamPushsGunSide[0].Play();
		yield return new WaitForSeconds(0.2f);



		shrt.StartBGMFadeOut(3f);
		myAudio.PlayOneShot(audioClips[9]);
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(SteamPushAwhileRandom(Random.Range(0.2f, 0.9f)));
		yield return new WaitForSeconds(0.2f);
		effect_steamPushsGunSide[1].Play();
		StartCoroutine(SteamPushAwhileRandom(Random.Range(0.2f, 0.9f)));
		yield return new WaitForSeconds(0.2f);
		effect_steamPushsGunSide[0].Stop();
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(SteamPushAwhileRandom(Random.Range(0.2f, 0.9f)));
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(SteamPushAwhileRandom(Random.Range(0.2f, 0.9f)));
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(SteamPushAwhileRandom(Random.Range(0.2f, 0.9f)));
		yield return new WaitForSeconds(0.2f);
		effect_steamPushsGunSide[1].Stop();
		StartCoroutine(SteamPushAwhileRandom(Random.Range(0.2f, 0.9f)));



		yield return new WaitForSeconds(0.4f);




		GameObject effect = Instantiate(effect_myFinalExplosion, turretPart.position, Quaternion.identity) as GameObject;
		effect.SetActive(true);
		myAudio.PlayOneShot(audioClips[14]);
		yield return new WaitForSeconds(0.2f);
		Destroy(turretPart.gameObject);




		yield return new WaitForSeconds(0.2f);




		// Int Range excludes the upper bound, so 3 or 4 item cases drop, 0.2 s apart.
		int items = Random.Range(3, 5);
		for (int i = 0; i < items; i++) {
			Vector3 myPosition = new Vector3(transform.position.x, transform.position.y + 2f, transform.position.z);
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(myPosition);

			yield return new WaitForSeconds(0.2f);
		}




		StartCoroutine(SteamPushAwhileRandom(1.9f));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(SteamPushAwhileRandom(0.9f));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(SteamPushAwhileRandom(0.9f));
		yield return new WaitForSeconds(0.5f);


		effect = Instantiate(effect_myFinalExplosion, transform.position, Quaternion.identity) as GameObject;
		effect.SetActive(true);
		myAudio.PlayOneShot(audioClips[15]);
		yield return new WaitForSeconds(0.2f);




		Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < allRenderers.Length; i++) {
			allRenderers[i].enabled = false;
		}




		for (int i = 0; i < myShootableObjects.Length; i++) {
			myShootableObjects[i].gameObject.SetActive(false);
		}

		yield return new WaitForSeconds(1f);




		shrt.GetExperiencePoint(BossExperiencePoint);

		// Score grows with the stage: for example, level 4 gives 20.
		theOne.oneThis.oneShooterRoot.GetAbyssScore(shrt.NowStageLevel * 5);

		// Each named level fires its own clear event, and every other level uses the generic
		// boss-clear event.
		if (Application.loadedLevelName == "Factory3") {
			GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Factory>().Do();
		} else if (Application.loadedLevelName == "Frame003") {
			GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_MainFrame1>().Do();
		} else if (Application.loadedLevelName == "Up005") {
			GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Up1>().Do();
		} else {
			GameObject.Find("Events").transform.Find("BossClear").GetComponent<EAP_Random>().Do();
		}
	}

	/// <summary>
	/// For 2 s the turret jitters within 0.4 units of its local origin while its skinned materials
	/// blend from white toward a pale orange made from red, yellow and white.
	/// </summary>
	IEnumerator DieB()
	{
		SkinnedMeshRenderer[] thisRenderers = new SkinnedMeshRenderer[0];
		Debug.Log("Started DieB");
		switch (myTurretType) {
		case TurretType.DualCannon:
			thisRenderers = dualCannonAnimator.GetComponentsInChildren<SkinnedMeshRenderer>();
			break;
		case TurretType.Cluster:
			thisRenderers = clusterAnimator.GetComponentsInChildren<SkinnedMeshRenderer>();
			break;
		case TurretType.Plasma:
			thisRenderers = plasmaAnimator.GetComponentsInChildren<SkinnedMeshRenderer>();
			break;

		default:
			Debug.Log("error");
			break;
		}


		Color toColor = Color.red;
		toColor = Color.Lerp(toColor, Color.yellow, 0.5f);
		toColor = Color.Lerp(toColor, Color.white, 0.5f);

		float duration = 2f;
		float f = 0f;
		while (f < duration) {
			turretPart.localPosition = Random.insideUnitSphere * 0.4f;
			for (int i = 0; i < thisRenderers.Length; i++) {
				for (int j = 0; j < thisRenderers[i].materials.Length; j++) {
					thisRenderers[i].materials[j].color = Color.Lerp(Color.white, toColor, f / duration);
				}
			}

			yield return null;
			f += Time.deltaTime;
		}
	}


	/// <summary>
	/// Removes the HP bar through the label's grandparent and clears the static reference.
	/// </summary>
	void OnDestroy()
	{
		if (myHPUILabel != null) {
			Destroy(myHPUILabel.transform.parent.parent.gameObject);
		}

		oneThis = null;
	}
}
