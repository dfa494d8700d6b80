/*
 * Runs a multi-phase boss fight: a central body that turns toward the player, six arms steered by
 * look-at controllers, eye lasers, homing balls, force fields, stones linked by electric chains,
 * and spear rains. Start sets up shared state and Update stays idle until StartPlay starts the
 * Play coroutine. Play steps through phases as hit points cross 80%, 60%, 40% and 20% of the
 * maximum, and ends in Die at zero. Many coroutines run side by side and coordinate only through
 * the fields armStates, armTargets, superRotateSpeed, stonesMax and hitPoint. HitByGun is the only
 * path shown here that lowers hitPoint and so drives every phase change.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using UnityEngine;

public class BossAzazel : MonoBehaviour
{
	/// <summary>
	/// Player root object, cached in Start; used for distance, direction, camera, screen effects
	/// and player control.
	/// </summary>
	private shooterRoot shrt;

	/// <summary>
	/// Recomputed every Update once the fight has started; the fourth phase reads it to detect a
	/// player standing close.
	/// </summary>
	internal float distanceToPlayer;

	public static BossAzazel oneThis;

	private Animator myAnimator;

	public GameObject[] myEyes;

	public AudioClip[] AudioClips;

	private AudioSource myAudio;

	public HeadLookController centerHLC;

	private Transform centerHLC_targetTransform;

	public HeadLookController[] armHLCs;

	/// <summary>
	/// One entry per arm, indexes 0 to 5: 1 makes LateUpdate aim the arm at armTargets, while 0 and
	/// 2 both aim it sideways. Only state 2 counts as free, so stone claims, RepeatHandShoot and
	/// the idle arm animation pick only those arms.
	/// </summary>
	internal int[] armStates;

	/// <summary>
	/// Per-arm target, read by LateUpdate only while the arm's state is 1; StonePlay sets it to a
	/// stone and HandShoot sets it to the player.
	/// </summary>
	internal Transform[] armTargets;

	public GameObject forceField0;

	private float rotateSpeed;

	public GameObject laserTrailExplosion0;

	public ShootableObject[] myShootableObjects;

	public GameObject effect_waterSplash0;

	public GameObject effect_waterSplashB0;

	public GameObject effect_stoneBreak0;

	internal bool isThinLaserOn;

	public BossAzazelAltar[] altars;

	public GameObject effect_electric0;

	public GameObject spear0;

	public GameObject effect_explosionAzazelSpear0;

	internal bool isImmortal;

	internal bool isDead;

	public GameObject[] effect_handCharges;

	/// <summary>
	/// -1 means normal turning, where Update eases toward a speed chosen from the player's bearing.
	/// Any other value is used directly as the turning speed, so 0 holds the body still and 40 or
	/// 100 spins it.
	/// </summary>
	private float superRotateSpeed = -1f;

	/// <summary>
	/// True until StartPlay; while set, Update skips all turning and stone counting.
	/// </summary>
	private bool Opening = true;

	/// <summary>
	/// Target number of live stones that StonePlay refills up to, and the base of its
	/// electric-chain threshold; 0 stops new stones from spawning.
	/// </summary>
	private int stonesMax = 6;

	private int HomingShotMax;

	private float hitPoint;

	internal float hitPointMax;

	/// <summary>
	/// Scales the starting hit points and chooses the script. Above 1 runs PlayTest. Otherwise each
	/// phase loop whose threshold is not below this rate is skipped. For example, 0.5 starts at
	/// half health and skips the 80% and 60% phases.
	/// </summary>
	public float hitPointTestRate = 1f;

	internal UISprite myHPUIFill;

	internal UILabel myHPUILabel;

	internal float damage_thinLaser;

	internal float damage_bigLaser;

	internal float damage_forceField;

	internal float damage_handShoot;

	internal float damage_stone;

	internal float hitPointMax_stone;

	internal float damage_spear;

	public Transform Chest;

	public Transform Head;

	public GameObject MagicBall;

	public GameObject effect_Blood;

	/// <summary>
	/// Landing point of the previous spear in the current volley; Vector3.zero means none yet, and
	/// SpearDrops resets it to that.
	/// </summary>
	private Vector3 lastSpearPosition;

	public GameObject stone0;

	private Transform stoneParent;

	/// <summary>
	/// Guard so that only one StoneElectric chain runs at a time.
	/// </summary>
	private bool isStoneElectricing;

	/// <summary>
	/// Min and max seconds between RepeatHandShoot attempts, read again on every wait.
	/// </summary>
	private Vector2 timeMinMax_HandShoot;

	public Transform[] eyeOfHands;

	public GameObject projectile0;

	public GameObject effect_shootFromHand0;

	/// <summary>
	/// Sign of the last force-field side offset; it starts at -1, so the first shot goes to the
	/// positive side and later shots alternate.
	/// </summary>
	private float randomFactor_ShootForceField = -1f;

	public LayerMask layerMask;

	private void Start()
	{
		// Exposes this instance through a static field; OnDestroy clears it.
		oneThis = this;
		shrt = theOne.oneThis.oneShooterRoot;
		myAnimator = GetComponentInChildren<Animator>();
		myAudio = GetComponent<AudioSource>();
		// All six arms start free (state 2) with the player as their fallback target, so
		// LateUpdate has valid data from its first frame.
		armStates = new int[6];
		armTargets = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			armStates[i] = 2;
			armTargets[i] = shrt.myTransform;
		}
		Opening = true;
		// Runs before hitPoint is derived, because the next line reads hitPointMax.
		BossAllParameter.BossAzazelSet(shrt.NowStageLevel);
		hitPoint = hitPointMax * hitPointTestRate;
	}

	/// <summary>
	/// Drives the Animator's codeNumber parameter; does nothing when no Animator was found in the
	/// children.
	/// </summary>
	public void SetAnimation(int index)
	{
		if (myAnimator != null)
		{
			myAnimator.SetInteger("codeNumber", index);
		}
	}

	/// <summary>
	/// Plays the clip at the given AudioClips index as a one-shot, overlapping any sounds already
	/// playing.
	/// </summary>
	public void PlaySound(int index)
	{
		if (myAudio != null)
		{
			myAudio.PlayOneShot(AudioClips[index]);
		}
	}

	/// <summary>
	/// Ends the opening pause. Play and PlayTest are started by name, as the other phase coroutines
	/// are.
	/// </summary>
	public void StartPlay()
	{
		Opening = false;
		if (hitPointTestRate > 1f)
		{
			StartCoroutine("PlayTest");
		}
		else
		{
			StartCoroutine("Play");
		}
	}

	/// <summary>
	/// Fires `number` ShootHoming pairs 0.2 s apart, playing clip `sound` first only when it is
	/// above 0. For example, (6, 5) plays clip 5 and then sends 12 balls over about 1.2 s.
	/// </summary>
	private IEnumerator RepeatShootHoming(int number, int sound)
	{
		if (sound > 0)
		{
			myAudio.PlayOneShot(AudioClips[sound]);
		}
		int i = 0;
		while (i < number)
		{
			ShootHoming();
			yield return new WaitForSeconds(0.2f);
			i++;
		}
	}

	/// <summary>
	/// Spawns two homing balls at the chest, one facing forward and one backward, and both aim at
	/// the player's shoot pivot.
	/// </summary>
	private void ShootHoming()
	{
		Debug.Log("ShootHoming");
		Quaternion rotation = Quaternion.LookRotation(Chest.forward * -1f);
		GameObject ballBack = UnityEngine.Object.Instantiate(MagicBall, Chest.position, rotation) as GameObject;
		ballBack.GetComponent<ProjectileHomingZelevator>().target = shrt.transform_ShootPivot;
		ballBack.SetActive(value: true);
		rotation = Quaternion.LookRotation(Chest.forward);
		GameObject ballFront = UnityEngine.Object.Instantiate(MagicBall, Chest.position, rotation) as GameObject;
		ballFront.GetComponent<ProjectileHomingZelevator>().target = shrt.transform_ShootPivot;
		ballFront.SetActive(value: true);
	}

	/// <summary>
	/// Turns the body around the vertical axis each frame and publishes how many stones are moving
	/// fast.
	/// </summary>
	private void Update()
	{
		if (Opening)
		{
			return;
		}
		distanceToPlayer = shrt.DistanceToPlayer(base.transform.position);
		float targetSpeed = 0f;
		// Distance between the direction to the player and the body's forward vector; 0 when
		// facing the player. For unit vectors it grows to 2 when the player is directly behind.
		float forwardness = HowForwardToPlayer();
		if (superRotateSpeed == -1f)
		{
			// Within a distance of 1 of facing the player, the target speed stays 0, so the body
			// slows to a stop.
			if (forwardness > 1f)
			{
				if (forwardness > 1.6f)
				{
					// When the player is far behind, the current turning direction is kept rather
					// than re-chosen, so the body does not flip back and forth. For example, 1.8
					// with positive rotateSpeed gives 28.8 degrees per second.
					if (rotateSpeed > 0f)
					{
						targetSpeed = forwardness * 16f;
					}
					else
					{
						targetSpeed = forwardness * -16f;
					}
				}
				else if (IsRightToPlayer(base.transform))
				{
					// Example: forwardness 1.2 with the player on the right gives 12 degrees per
					// second; within 4 units it becomes 36.
					targetSpeed = forwardness * 10f;
				}
				else
				{
					targetSpeed = forwardness * -10f;
				}
				if (distanceToPlayer < 4f)
				{
					targetSpeed *= 3f;
				}
			}
			// Eases toward the target speed by at most 20 degrees per second each second, so
			// reversing direction takes time.
			rotateSpeed = Mathf.MoveTowards(rotateSpeed, targetSpeed, 20f * Time.deltaTime);
		}
		else
		{
			if (IsRightToPlayer(base.transform))
			{
				// Scripted spin: the speed scales with forwardness, is signed toward the player's
				// side, and is applied at once without easing.
				targetSpeed = forwardness * superRotateSpeed;
			}
			else
			{
				targetSpeed = forwardness * -superRotateSpeed;
			}
			rotateSpeed = targetSpeed;
		}
		base.transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
		// Counts stones whose moveSpeedChange exceeds 0.1 into a static value that StonePlay reads
		// to decide whether to start an electric chain.
		if (BossAzazelStone.allThiss != null)
		{
			int fastCount = 0;
			foreach (BossAzazelStone bossAzazelStone in BossAzazelStone.allThiss)
			{
				if (bossAzazelStone.moveSpeedChange > 0.1f)
				{
					fastCount++;
				}
			}
			BossAzazelStone.fastStoneCount = fastCount;
		}
	}

	/// <summary>
	/// Runs after animation so the look-at targets set here apply this frame; it also runs during
	/// the opening.
	/// </summary>
	private void LateUpdate()
	{
		for (int i = 0; i < 6; i++)
		{
			if (armStates[i] == 0)
			{
				Transform parent = armHLCs[i].transform.parent;
				// States 0 and 2 aim the arm 10 units along its parent's negative right axis, a
				// fixed resting pose.
				armHLCs[i].target = parent.position + parent.right * -10f;
			}
			else if (armStates[i] == 1)
			{
				armHLCs[i].target = armTargets[i].position;
			}
			else if (armStates[i] == 2)
			{
				Transform parent2 = armHLCs[i].transform.parent;
				armHLCs[i].target = parent2.position + parent2.right * -10f;
			}
		}
		// StoneElectric points the head at a stone for a moment and then sets this back; a null
		// value falls back to the player.
		if (centerHLC_targetTransform == null)
		{
			centerHLC_targetTransform = shrt.myTransform;
		}
		Vector3 position = centerHLC_targetTransform.position;
		// Only the player's horizontal position is used; the head target height is fixed at 4.
		position.y = 4f;
		centerHLC.target = position;
	}

	/// <summary>
	/// Main fight script. Each phase loop waits in 1.1 s ticks and checks hitPoint against its
	/// threshold. The transition after each loop runs its full cutscene only if that phase was
	/// actually played. In the cutscenes the boss is made invulnerable and unlockable, and the
	/// camera zooms.
	/// </summary>
	private IEnumerator Play()
	{
		yield return new WaitForSeconds(1.1f);
		BetweenPosition thisBP = GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>();
		// Eyes 1 to 4 fire thin lasers every 4.1 to 6.1 s; the extra wait happens only when the
		// first phase will actually run.
		if (hitPointTestRate > 0.8f)
		{
			for (int N6 = 1; N6 < 5; N6++)
			{
				myEyes[N6].GetComponent<BossAzazelEye>().timeMinMax_ThinLaser = new Vector2(4.1f, 6.1f);
			}
			SetThinLaserOnOff(onOff: true);
			yield return new WaitForSeconds(1.1f);
		}
		else
		{
			for (int N7 = 1; N7 < 5; N7++)
			{
				myEyes[N7].GetComponent<BossAzazelEye>().timeMinMax_ThinLaser = new Vector2(4.1f, 6.1f);
			}
			SetThinLaserOnOff(onOff: true);
		}
		// Phase 1 (above 80%): a big laser every cycle. hitPoint is checked only in the last six
		// ticks, so a drop below 80% is noticed up to about 8.8 s late.
		while (hitPointTestRate > 0.8f)
		{
			bool isBreak = false;
			myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
			int N2 = 0;
			while (N2 < 8)
			{
				yield return new WaitForSeconds(1.1f);
				N2++;
			}
			for (int N3 = 0; N3 < 6; N3++)
			{
				if (hitPoint < hitPointMax * 0.8f)
				{
					isBreak = true;
					break;
				}
				yield return new WaitForSeconds(1.1f);
			}
			if (isBreak)
			{
				break;
			}
		}
		// Phase 2 (above 60%): a five-shot force-field volley for 11 ticks, then a big laser for
		// 10 ticks. The volley was started by name, so StopCoroutine by name can cancel it on an
		// early break.
		while (hitPointTestRate > 0.6f)
		{
			bool isBreak = false;
			StartCoroutine("RepeatShootForceField", 5);
			int i2 = 0;
			while (i2 < 11)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint < hitPointMax * 0.6f)
				{
					StopCoroutine("RepeatShootForceField");
					isBreak = true;
					break;
				}
				i2++;
			}
			if (isBreak)
			{
				break;
			}
			myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
			int i3 = 0;
			while (i3 < 10)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint < hitPointMax * 0.6f)
				{
					isBreak = true;
				}
				i3++;
			}
			if (hitPoint < hitPointMax * 0.6f)
			{
				isBreak = true;
			}
			if (isBreak)
			{
				break;
			}
		}
		// Transition to 60%: turns off the thin lasers, drops and blocks lock-on, raises the arms,
		// and fires a homing burst, then makes the boss vulnerable again.
		if (hitPointTestRate > 0.6f)
		{
			SetThinLaserOnOff(onOff: false);
			StartCoroutine(shrt.FlashScreen());
			isImmortal = true;
			foreach (ShootableObject shootableObject in myShootableObjects)
			{
				shootableObject.LockOffMe();
				shootableObject.isLockable = false;
				shootableObject.isShootOnlyLocked = true;
			}
			thisBP.factor = 0.5f;
			StartCoroutine(shrt.ZoomCameraSimple(26f, 5.4f, 1f));
			StartCoroutine(shrt.ShakeScreen(2f, 4f));
			yield return new WaitForSeconds(2.1f);
			myAudio.PlayOneShot(AudioClips[5]);
			thisBP.factor = 0.8f;
			StartCoroutine("ArmsUpDown");
			yield return new WaitForSeconds(1.6f);
			myAudio.PlayOneShot(AudioClips[4]);
			StartCoroutine(RepeatShootHoming(6, 0));
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(shrt.ZoomCameraSimple(shrt.cameraCenterDistance, 1.8f, 3f));
			thisBP.factor = 0.3f;
			isImmortal = false;
			foreach (ShootableObject shootableObject2 in myShootableObjects)
			{
				shootableObject2.isLockable = true;
				shootableObject2.isShootOnlyLocked = false;
			}
		}
		else
		{
			StartCoroutine("ArmsUpDown");
		}
		// From here, thin lasers slow to every 8.1 to 12.1 s and hand shots start every 1.1 to 2.1
		// s.
		for (int i = 1; i < 5; i++)
		{
			myEyes[i].GetComponent<BossAzazelEye>().timeMinMax_ThinLaser = new Vector2(8.1f, 12.1f);
		}
		SetThinLaserOnOff(onOff: true);
		timeMinMax_HandShoot = new Vector2(1.1f, 2.1f);
		StartCoroutine("RepeatHandShoot");
		// Phase 3 (above 40%): three sub-attacks per cycle (homing plus big laser, the same again,
		// then homing plus a four-shot force-field volley), with the 40% check on every tick.
		while (hitPointTestRate > 0.4f)
		{
			bool isBreak = false;
			StartCoroutine(RepeatShootHoming(6, 5));
			myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
			int i4 = 0;
			while (i4 < 14)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint < hitPointMax * 0.4f)
				{
					isBreak = true;
				}
				i4++;
			}
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
			int i5 = 0;
			while (i5 < 10)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint < hitPointMax * 0.4f)
				{
					isBreak = true;
				}
				i5++;
			}
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			StartCoroutine("RepeatShootForceField", 4);
			int i6 = 0;
			while (i6 < 9)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint < hitPointMax * 0.4f)
				{
					StopCoroutine("RepeatShootForceField");
					isBreak = true;
				}
				i6++;
			}
			if (isBreak)
			{
				break;
			}
		}
		// Transition to 40%: stops lasers and hand shots, enables the altars, and starts StonePlay
		// with six stones. The camera factor is set to 0.8 and then at once to 0.3.
		if (hitPointTestRate > 0.4f)
		{
			SetThinLaserOnOff(onOff: false);
			StopCoroutine("RepeatHandShoot");
			StartCoroutine(shrt.FlashScreen());
			isImmortal = true;
			foreach (ShootableObject shootableObject3 in myShootableObjects)
			{
				shootableObject3.LockOffMe();
				shootableObject3.isLockable = false;
				shootableObject3.isShootOnlyLocked = true;
			}
			thisBP.factor = 0.5f;
			StartCoroutine(shrt.ZoomCameraSimple(26f, 5.4f, 1f));
			myAudio.PlayOneShot(AudioClips[5]);
			foreach (BossAzazelAltar bossAzazelAltar in altars)
			{
				bossAzazelAltar.enabled = true;
			}
			thisBP.factor = 0.8f;
			thisBP.factor = 0.3f;
			StartCoroutine(shrt.ZoomCameraSimple(shrt.cameraCenterDistance, 1.8f, 3f));
			stonesMax = 6;
			myAudio.PlayOneShot(AudioClips[7]);
			StartCoroutine("StonePlay");
			isImmortal = false;
			foreach (ShootableObject shootableObject4 in myShootableObjects)
			{
				shootableObject4.isLockable = true;
				shootableObject4.isShootOnlyLocked = false;
			}
		}
		else
		{
			SetThinLaserOnOff(onOff: false);
			StopCoroutine("RepeatHandShoot");
			foreach (BossAzazelAltar bossAzazelAltar2 in altars)
			{
				bossAzazelAltar2.enabled = true;
			}
			stonesMax = 6;
			StartCoroutine("StonePlay");
		}
		// Counts consecutive close-range checks; the first check within 4 units only counts up,
		// and from the second one each tick fires an 8-tick big laser. Moving away resets the
		// count.
		byte cheatCount = 0;
		while (hitPointTestRate > 0.2f)
		{
			bool isBreak = false;
			if (distanceToPlayer < 4f)
			{
				if (cheatCount > 0)
				{
					myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
					int i7 = 0;
					while (i7 < 8)
					{
						yield return new WaitForSeconds(1.1f);
						if (hitPoint < hitPointMax * 0.2f)
						{
							isBreak = true;
						}
						i7++;
					}
				}
				else
				{
					cheatCount++;
				}
			}
			else
			{
				cheatCount = 0;
			}
			if (isBreak)
			{
				break;
			}
			int i8 = 0;
			// One 1.1 s tick between close-range checks.
			while (i8 < 1)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint < hitPointMax * 0.2f)
				{
					isBreak = true;
				}
				i8++;
			}
			if (isBreak)
			{
				break;
			}
		}
		// Transition to 20%: stops new stones (stonesMax 0), drops the player's locks on the boss
		// and on every live stone, and keeps the boss invulnerable for 2.1 s.
		if (hitPointTestRate > 0.2f)
		{
			for (int N8 = 1; N8 < 5; N8++)
			{
				myEyes[N8].GetComponent<BossAzazelEye>().timeMinMax_ThinLaser = new Vector2(6.1f, 9.1f);
			}
			timeMinMax_HandShoot = new Vector2(1.1f, 2.1f);
			stonesMax = 0;
			StartCoroutine(shrt.FlashScreen());
			isImmortal = true;
			foreach (ShootableObject shootableObject5 in myShootableObjects)
			{
				shootableObject5.LockOffMe();
				shootableObject5.isLockable = false;
				shootableObject5.isShootOnlyLocked = true;
			}
			foreach (BossAzazelStone bossAzazelStone in BossAzazelStone.allThiss)
			{
				if (bossAzazelStone != null)
				{
					bossAzazelStone.GetComponentInChildren<ShootableObject>().LockOffMe();
				}
			}
			thisBP.factor = 0.5f;
			StartCoroutine(shrt.ZoomCameraSimple(26f, 5.4f, 1f));
			yield return new WaitForSeconds(2.1f);
			isImmortal = false;
			foreach (ShootableObject shootableObject6 in myShootableObjects)
			{
				shootableObject6.isLockable = true;
				shootableObject6.isShootOnlyLocked = false;
			}
		}
		else
		{
			for (int N9 = 1; N9 < 5; N9++)
			{
				myEyes[N9].GetComponent<BossAzazelEye>().timeMinMax_ThinLaser = new Vector2(6.1f, 9.1f);
			}
			timeMinMax_HandShoot = new Vector2(1.1f, 2.1f);
			stonesMax = 0;
		}
		// Final phase until zero: alternates spear throws, homing with big lasers, spins with all
		// six hands shooting, and force fields. Thin lasers and stones pause during each spear
		// throw.
		while (true)
		{
			bool isBreak = false;
			SetThinLaserOnOff(onOff: false);
			stonesMax = 0;
			// Waits for the whole spear sequence, because it is yielded as a nested coroutine.
			yield return StartCoroutine(ThrowSpear());
			SetThinLaserOnOff(onOff: true);
			stonesMax = 4;
			if (hitPoint <= hitPointMax * 0f)
			{
				isBreak = true;
			}
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			myEyes[0].GetComponent<BossAzazelEye>().StartBigLaser();
			int i9 = 0;
			while (i9 < 10)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint <= hitPointMax * 0f)
				{
					isBreak = true;
					break;
				}
				i9++;
			}
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			// Spin while all six arms aim at the player and fire; superRotateSpeed 0 afterwards
			// stops the body instead of going back to normal turning.
			superRotateSpeed = 40f;
			for (int N10 = 0; N10 < 6; N10++)
			{
				StartCoroutine(HandShoot(N10));
			}
			for (int N11 = 0; N11 < 3; N11++)
			{
				yield return new WaitForSeconds(1f);
				if (hitPoint <= hitPointMax * 0f)
				{
					isBreak = true;
					break;
				}
			}
			superRotateSpeed = 0f;
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			SetThinLaserOnOff(onOff: false);
			stonesMax = 0;
			yield return StartCoroutine(ThrowSpear());
			SetThinLaserOnOff(onOff: true);
			stonesMax = 4;
			if (hitPoint <= hitPointMax * 0f)
			{
				isBreak = true;
			}
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			StartCoroutine("RepeatShootForceField", 3);
			int i10 = 0;
			while (i10 < 7)
			{
				yield return new WaitForSeconds(1.1f);
				if (hitPoint <= hitPointMax * 0f)
				{
					StopCoroutine("RepeatShootForceField");
					isBreak = true;
					break;
				}
				i10++;
			}
			if (isBreak)
			{
				break;
			}
			StartCoroutine(RepeatShootHoming(6, 5));
			superRotateSpeed = 40f;
			for (int N12 = 0; N12 < 6; N12++)
			{
				StartCoroutine(HandShoot(N12));
			}
			for (int N13 = 0; N13 < 3; N13++)
			{
				yield return new WaitForSeconds(1f);
				if (hitPoint <= hitPointMax * 0f)
				{
					isBreak = true;
					break;
				}
			}
			superRotateSpeed = 0f;
			if (isBreak)
			{
				break;
			}
		}
		// Hit points reached zero: stops the coroutines started by name and runs the death
		// sequence.
		SetThinLaserOnOff(onOff: false);
		StopCoroutine("RepeatHandShoot");
		stonesMax = 0;
		StopCoroutine("ArmsUpDown");
		StartCoroutine(Die());
	}

	/// <summary>
	/// Test script used when hitPointTestRate is above 1: raises the arms and repeats spear throws
	/// forever.
	/// </summary>
	private IEnumerator PlayTest()
	{
		yield return new WaitForSeconds(1.1f);
		StartCoroutine("ArmsUpDown");
		while (true)
		{
			yield return new WaitForSeconds(2.1f);
			yield return StartCoroutine(ThrowSpear());
		}
	}

	/// <summary>
	/// Plays codeNumber 6 for 3.8 s, raises all six arms, and blends the arm look-at weight from 0
	/// to 1 over 0.9 s. After that, every 4.1 s each free arm gets a random pose of 1 or 2, since
	/// Random.Range with ints excludes the upper bound. RepeatHandShoot only fires from arms in
	/// pose 2.
	/// </summary>
	private IEnumerator ArmsUpDown()
	{
		myAnimator.SetInteger("codeNumber", 6);
		yield return new WaitForSeconds(3.8f);
		myAnimator.SetInteger("codeNumber", 2);
		myAnimator.SetInteger("armLF", 1);
		myAnimator.SetInteger("armRM", 1);
		myAnimator.SetInteger("armLB", 1);
		myAnimator.SetInteger("armRF", 1);
		myAnimator.SetInteger("armLM", 1);
		myAnimator.SetInteger("armRB", 1);
		float duration = 0.9f;
		float f = 0f;
		while (f < duration)
		{
			foreach (HeadLookController headLookController in armHLCs)
			{
				headLookController.effect = f / duration;
			}
			yield return null;
			f += Time.deltaTime;
		}
		foreach (HeadLookController headLookController2 in armHLCs)
		{
			headLookController2.effect = 1f;
		}
		yield return new WaitForSeconds(2.1f);
		while (true)
		{
			for (int i = 0; i < 6; i++)
			{
				if (armStates[i] == 2)
				{
					myAnimator.SetInteger(ArmCode(i), UnityEngine.Random.Range(1, 3));
				}
			}
			yield return new WaitForSeconds(4.1f);
		}
	}

	/// <summary>
	/// Spawns one blood effect at the head using the prefab's own rotation.
	/// </summary>
	private void SetBlood()
	{
		GameObject blood = UnityEngine.Object.Instantiate(effect_Blood, Head.transform.position, effect_Blood.transform.rotation) as GameObject;
		blood.SetActive(value: true);
	}

	/// <summary>
	/// Drops 4 to 7 item cases, 0.2 s apart, around a point 5 units above the boss.
	/// </summary>
	private IEnumerator SpawnItems()
	{
		int items = UnityEngine.Random.Range(4, 8);
		for (int i = 0; i < items; i++)
		{
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(base.transform.position + Vector3.up * 5f + UnityEngine.Random.onUnitSphere);
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Takes control from the player, disables damage and lock-on, lowers the arms, fades the music
	/// and look-at weights, then plays a timed series of blood, sound and camera effects. Sink and
	/// HeartStop keep running after this coroutine ends; control returns to the player before the
	/// clear event fires.
	/// </summary>
	private IEnumerator Die()
	{
		SetPlayerStop(onOff: true);
		isDead = true;
		isImmortal = true;
		foreach (ShootableObject shootableObject in myShootableObjects)
		{
			shootableObject.LockOffMe();
			shootableObject.isLockable = false;
			shootableObject.isShootOnlyLocked = true;
		}
		for (int N0 = 0; N0 < 6; N0++)
		{
			armStates[N0] = 0;
			myAnimator.SetInteger(ArmCode(N0), 0);
			myAnimator.SetInteger(HandCode(N0), 0);
		}
		shrt.StartBGMFadeOut(2f);
		yield return new WaitForSeconds(1.1f);
		BetweenPosition thisBP = GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>();
		thisBP.factor = 0.8f;
		StartCoroutine(shrt.ZoomCameraSimple(28f, 5.4f, 1f));
		float duration = 1f;
		float f = 0f;
		while (f < duration)
		{
			centerHLC.effect = 1f - f / duration;
			for (int i2 = 0; i2 < 6; i2++)
			{
				armHLCs[i2].effect = centerHLC.effect;
			}
			yield return null;
			f += Time.deltaTime;
		}
		centerHLC.effect = 0f;
		for (int N2 = 0; N2 < 6; N2++)
		{
			armHLCs[N2].effect = 0f;
		}
		superRotateSpeed = 0f;
		myAnimator.SetInteger("codeNumber", 5);
		StartCoroutine(shrt.ShakeScreen(2f, 8f));
		StartCoroutine(shrt.FlashScreen());
		myAudio.PlayOneShot(AudioClips[7]);
		yield return new WaitForSeconds(0.5f);
		SetBlood();
		myAudio.PlayOneShot(AudioClips[5]);
		StartCoroutine(SpawnItems());
		yield return new WaitForSeconds(0.7f);
		StartCoroutine(shrt.ZoomCameraSimple(shrt.cameraCenterDistance, 1.8f, 3f));
		yield return new WaitForSeconds(1.2f);
		SetBlood();
		yield return new WaitForSeconds(1.2f);
		myAudio.PlayOneShot(AudioClips[4]);
		StartCoroutine(shrt.FlashScreen());
		SetBlood();
		// Sinks 0.1 units per second for 24 s, so about 2.4 units in total.
		StartCoroutine(Sink(24f, 0.1f));
		myAudio.PlayOneShot(AudioClips[1]);
		yield return new WaitForSeconds(1.1f);
		thisBP.factor = 0.5f;
		yield return new WaitForSeconds(1f);
		SetBlood();
		myAudio.PlayOneShot(AudioClips[3]);
		yield return new WaitForSeconds(1.4f);
		SetBlood();
		myAudio.PlayOneShot(AudioClips[0]);
		thisBP.factor = 0f;
		StartCoroutine(HeartStop(10f, 0.1f));
		SetPlayerStop(onOff: false);
		GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Abyss1>()
			.Do();
	}

	/// <summary>
	/// Moves the body down by Speed per second for Duration seconds of frame time.
	/// </summary>
	private IEnumerator Sink(float Duration, float Speed)
	{
		float f = 0f;
		while (f < Duration)
		{
			Vector3 DeltaPos = new Vector3(0f, -Time.deltaTime * Speed, 0f);
			base.transform.position += DeltaPos;
			yield return null;
			f += Time.deltaTime;
		}
	}

	/// <summary>
	/// Shrinks the object named Heart uniformly by Speed per second. It stops early once its x
	/// scale is smaller than one frame's step, so the scale never goes negative, and it then hides
	/// the object.
	/// </summary>
	private IEnumerator HeartStop(float Duration, float Speed)
	{
		GameObject Heart = GameObject.Find("Heart");
		float f = 0f;
		while (f < Duration)
		{
			float delta = Time.deltaTime * Speed;
			if (Heart.transform.localScale.x < delta)
			{
				break;
			}
			Vector3 deltaScale = new Vector3(delta, delta, delta);
			Heart.transform.localScale -= deltaScale;
			yield return null;
			f += Time.deltaTime;
		}
		Heart.SetActive(value: false);
	}

	/// <summary>
	/// Lowers all arms and spins fast while fading out the head and arm look-at. It then shows the
	/// spear set, spins, and fades the head back in, calling SpearDrops one second into that fade.
	/// Finally it returns to normal turning and frees the arms. At each stage it skips the rest
	/// once hitPoint is zero.
	/// </summary>
	private IEnumerator ThrowSpear()
	{
		for (int i = 0; i < 6; i++)
		{
			armStates[i] = 0;
			myAnimator.SetInteger(ArmCode(i), 0);
			myAnimator.SetInteger(HandCode(i), 0);
		}
		yield return new WaitForSeconds(1.1f);
		if (!(hitPoint <= hitPointMax * 0f))
		{
			myAudio.PlayOneShot(AudioClips[5]);
			BetweenPosition thisBP = GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>();
			superRotateSpeed = 100f;
			StartCoroutine(shrt.ZoomCameraSimple(28f, 5.4f, 1f));
			float duration2 = 1f;
			float f2 = 0f;
			while (f2 < duration2)
			{
				centerHLC.effect = 1f - f2 / duration2;
				for (int N3 = 0; N3 < 6; N3++)
				{
					armHLCs[N3].effect = centerHLC.effect;
				}
				yield return null;
				f2 += Time.deltaTime;
			}
			centerHLC.effect = 0f;
			for (int N6 = 0; N6 < 6; N6++)
			{
				armHLCs[N6].effect = 0f;
			}
			superRotateSpeed = 0f;
			if (!(hitPoint <= hitPointMax * 0f))
			{
				myAnimator.SetInteger("codeNumber", 4);
				base.transform.Find("AzazelSpears").gameObject.SetActive(value: true);
				yield return new WaitForSeconds(0.6f);
				superRotateSpeed = 40f;
				base.transform.Find("AzazelSpears").GetComponent<AudioSource>().Play();
				yield return new WaitForSeconds(1.1f);
				StartCoroutine(shrt.ShakeScreen(0.4f, 0.6f));
				myAudio.PlayOneShot(AudioClips[6]);
				yield return new WaitForSeconds(0.7f);
				if (!(hitPoint <= hitPointMax * 0f))
				{
					yield return new WaitForSeconds(0.4f);
					base.transform.Find("AzazelSpears").gameObject.SetActive(value: false);
					StartCoroutine(shrt.ZoomCameraSimple(shrt.cameraCenterDistance, 1.8f, 3f));
					thisBP.factor = 0.3f;
					superRotateSpeed = 100f;
					bool isDid = false;
					duration2 = 2f;
					float f3 = 0f;
					while (f3 < duration2)
					{
						centerHLC.effect = f3 / duration2;
						if (!isDid && f3 > 1f)
						{
							StartCoroutine(SpearDrops());
							isDid = true;
						}
						yield return null;
						f3 += Time.deltaTime;
					}
					myAudio.PlayOneShot(AudioClips[8]);
					centerHLC.effect = 1f;
					superRotateSpeed = 0f;
					thisBP.factor = 0f;
					yield return new WaitForSeconds(0.6f);
					// Back to -1, so Update eases the turning speed again instead of forcing it.
					superRotateSpeed = -1f;
					duration2 = 0.6f;
					float f4 = 0f;
					while (f4 < duration2)
					{
						for (int N7 = 0; N7 < 6; N7++)
						{
							armHLCs[N7].effect = f4 / duration2;
						}
						yield return null;
						f4 += Time.deltaTime;
					}
					// Frees every arm (state 2) with pose 1, which RepeatHandShoot ignores until
					// ArmsUpDown next rolls pose 2.
					for (int j = 0; j < 6; j++)
					{
						armStates[j] = 2;
						myAnimator.SetInteger(ArmCode(j), 1);
						armHLCs[j].effect = 1f;
					}
					myAnimator.SetInteger("codeNumber", 2);
					yield return new WaitForSeconds(1.1f);
					thisBP.factor = 0.3f;
				}
				else
				{
					base.transform.Find("AzazelSpears").gameObject.SetActive(value: false);
				}
			}
		}
	}

	/// <summary>
	/// Launches ten SpearDrop coroutines 0.2 s apart, after clearing the previous landing point so
	/// the first spear is not pulled toward an old volley.
	/// </summary>
	private IEnumerator SpearDrops()
	{
		lastSpearPosition = Vector3.zero;
		int i = 0;
		while (i < 10)
		{
			StartCoroutine(SpearDrop());
			yield return new WaitForSeconds(0.2f);
			i++;
		}
	}

	private IEnumerator SpearDrop()
	{
		yield return new WaitForSeconds(0.5f);
		// Aims 0.1 to 1.1 units from the player in a random flat direction.
		Vector3 position = shrt.myTransform.position + RandomDirection() * UnityEngine.Random.Range(0.1f, 1.1f);
		// Keeps each landing point within 1.1 units of the previous one, so the volley forms a
		// trail. For example, previous (0,0,0) and new (3,0,0) becomes (1.1,0,0).
		if (lastSpearPosition != Vector3.zero)
		{
			Vector3 direction = position - lastSpearPosition;
			if (direction.magnitude > 1.1f)
			{
				direction.Normalize();
				position = lastSpearPosition + direction * 1.1f;
			}
		}
		lastSpearPosition = position;
		// The spear starts 20 units up and 4.1 to 20.1 units away sideways, and flies in over 0.2
		// s.
		Vector3 positionFrom = position + RandomDirection() * UnityEngine.Random.Range(4.1f, 20.1f) + Vector3.up * 20f;
		GameObject effect_explosionAzazelSpear = UnityEngine.Object.Instantiate(effect_explosionAzazelSpear0) as GameObject;
		effect_explosionAzazelSpear.transform.position = position;
		effect_explosionAzazelSpear.SetActive(value: true);
		effect_explosionAzazelSpear.GetComponent<SimpleFollow>().enabled = false;
		// A warning explosion is placed first; its damage arguments come from damage_spear, and it
		// fires before the spear arrives 0.6 s later.
		effect_explosionAzazelSpear.GetComponent<Explosion>().Set(0.4f, 10f, damage_spear / 2f, damage_spear, 1.2f, 1f, 1f, 0.6f, isAttackWeek: false, 4f);
		effect_explosionAzazelSpear.GetComponent<Explosion>().StartWarnAndDoIt();
		yield return new WaitForSeconds(0.6f);
		GameObject spear = UnityEngine.Object.Instantiate(spear0) as GameObject;
		spear.transform.position = positionFrom;
		spear.transform.LookAt(position);
		spear.SetActive(value: true);
		float duration = 0.2f;
		float f = 0f;
		while (f < duration)
		{
			spear.transform.position = Vector3.Lerp(positionFrom, position, f / duration);
			yield return null;
			f += Time.deltaTime;
		}
		spear.transform.position = position;
		spear.GetComponent<AudioSource>().Play();
		StartCoroutine(shrt.ShakeScreen(1f, 0.2f));
		GameObject effect_waterSplashB = UnityEngine.Object.Instantiate(effect_waterSplashB0, position, Quaternion.identity) as GameObject;
		effect_waterSplashB.SetActive(value: true);
		yield return new WaitForSeconds(1.1f);
		// After 1.1 s the spear fades its _TintColor alpha from 1 to 0 over 2 s and is then
		// destroyed.
		duration = 2f;
		Color color = spear.GetComponentInChildren<Renderer>().material.GetColor("_TintColor");
		float f2 = 0f;
		while (f2 < duration)
		{
			color.a = 1f - f2 / duration;
			spear.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", color);
			yield return null;
			f2 += Time.deltaTime;
		}
		UnityEngine.Object.Destroy(spear);
	}

	/// <summary>
	/// Spawns six stones in fixed directions, 0.4 s apart, and each one claims a free arm. It then
	/// loops every 2.1 s, topping stones up to stonesMax, refreshing the stone list, and starting
	/// an electric chain when few stones are moving fast.
	/// </summary>
	private IEnumerator StonePlay()
	{
		// Cleared first, so Update's counting does not use a stale array while the first stones
		// spawn.
		BossAzazelStone.allThiss = new BossAzazelStone[0];
		stoneParent = GameObject.Find("AzazelStones").transform;
		for (int j = 0; j < 6; j++)
		{
			Vector3 direction = Vector3.zero;
			switch (j)
			{
			case 0:
				direction = theOne.SetDirection(base.transform.forward * 0f + base.transform.right * -1f, isXZ: true);
				break;
			case 1:
				direction = theOne.SetDirection(base.transform.forward * 2f + base.transform.right * 1f, isXZ: true);
				break;
			case 2:
				direction = theOne.SetDirection(base.transform.forward * -2f + base.transform.right * -1f, isXZ: true);
				break;
			case 3:
				direction = theOne.SetDirection(base.transform.forward * 0f + base.transform.right * 1f, isXZ: true);
				break;
			case 4:
				direction = theOne.SetDirection(base.transform.forward * 1f + base.transform.right * -1f, isXZ: true);
				break;
			case 5:
				direction = theOne.SetDirection(base.transform.forward * -1f + base.transform.right * 1f, isXZ: true);
				break;
			default:
				Debug.Log("error");
				break;
			}
			GameObject stone = UnityEngine.Object.Instantiate(stone0, Vector3.down * 10f + base.transform.forward * 3f + direction * 6f, Quaternion.LookRotation(direction + Vector3.up * UnityEngine.Random.Range(-1.1f, 1.1f))) as GameObject;
			stone.transform.parent = stoneParent;
			stone.SetActive(value: true);
			// Searches the arms from a random start and wraps past 5. For example, start 4 checks
			// 4, 5, 0, 1, 2, 3, and the first free arm is set to aim at the stone.
			int iRandom = UnityEngine.Random.Range(0, 6);
			for (int i = 0; i < 6; i++)
			{
				int armIndex = i + iRandom;
				if (armIndex > 5)
				{
					armIndex -= 6;
				}
				if (armStates[armIndex] == 2)
				{
					armStates[armIndex] = 1;
					armTargets[armIndex] = stone.transform;
					myAnimator.SetInteger(HandCode(armIndex), 2);
					SetArmHLCResponsiveness(armIndex, 2f);
					break;
				}
			}
			yield return new WaitForSeconds(0.4f);
		}
		BossAzazelStone.allThiss = stoneParent.GetComponentsInChildren<BossAzazelStone>();
		while (true)
		{
			if (BossAzazelStone.allThiss.Length < stonesMax)
			{
				Vector3 direction = theOne.SetDirection(UnityEngine.Random.onUnitSphere, isXZ: true);
				GameObject stone = UnityEngine.Object.Instantiate(stone0, Vector3.down * 10f + base.transform.forward * 3f + direction * 6f, Quaternion.LookRotation(direction + Vector3.up * UnityEngine.Random.Range(-1.1f, 1.1f))) as GameObject;
				stone.transform.parent = stoneParent;
				stone.SetActive(value: true);
				// Below 20% health, new stones no longer claim arms.
				if (hitPoint > hitPointMax * 0.2f)
				{
					int iRandom2 = UnityEngine.Random.Range(0, 6);
					for (int i2 = 0; i2 < 6; i2++)
					{
						int armIndex2 = i2 + iRandom2;
						if (armIndex2 > 5)
						{
							armIndex2 -= 6;
						}
						if (armStates[armIndex2] == 2)
						{
							armStates[armIndex2] = 1;
							armTargets[armIndex2] = stone.transform;
							myAnimator.SetInteger(HandCode(armIndex2), 2);
							SetArmHLCResponsiveness(armIndex2, 2f);
							break;
						}
					}
				}
			}
			BossAzazelStone.allThiss = stoneParent.GetComponentsInChildren<BossAzazelStone>();
			// Example: with stonesMax 6, a chain starts when fewer than 3 stones are fast. With
			// stonesMax 0 the check never passes.
			if (BossAzazelStone.fastStoneCount < stonesMax * 0.5f)
			{
				StartCoroutine(StoneElectric());
			}
			yield return new WaitForSeconds(2.1f);
		}
	}

	/// <summary>
	/// Builds a lightning chain starting at eye 0: the first hop goes to the stone best lined up
	/// with the eye's left side, and each later hop goes to the nearest unused stone. The chain
	/// stops after at most six stones, or when no new stone is found. The first and last stones in
	/// the chain are set to attack.
	/// </summary>
	private IEnumerator StoneElectric()
	{
		if (!isStoneElectricing)
		{
			isStoneElectricing = true;
			// Stones already in this chain, so NearStone never picks one twice.
			Transform[] olds = new Transform[6];
			Transform bTransform = myEyes[0].transform;
			for (int i = 0; i < 6; i++)
			{
				if (bTransform == null)
				{
					break;
				}
				Transform aTransform = bTransform;
				if (i == 0)
				{
					bTransform = NearForStone();
					// Turns the head toward the chosen stone for 0.8 s with its second segment
					// five times as responsive, then multiplies by 0.2 to restore it. The stone
					// may be destroyed during the wait, so it is checked again.
					if (aTransform != bTransform)
					{
						centerHLC_targetTransform = bTransform;
						centerHLC.segments[1].responsiveness *= 5f;
						yield return new WaitForSeconds(0.8f);
						centerHLC_targetTransform = shrt.myTransform;
						centerHLC.segments[1].responsiveness *= 0.2f;
						if (bTransform == null)
						{
							break;
						}
					}
				}
				else
				{
					bTransform = NearStone(aTransform, olds);
				}
				// NearStone returns its input when nothing qualifies; that ends the chain. The
				// last linked stone is set to attack, but only when at least one hop was made.
				if (aTransform == bTransform)
				{
					if (i > 0)
					{
						myAudio.PlayOneShot(AudioClips[9]);
						bTransform.GetComponent<BossAzazelStone>().SetAttack(onOff: true);
					}
					break;
				}
				olds[i] = bTransform;
				StoneElectricB(aTransform, bTransform);
				if (i == 0)
				{
					myAudio.PlayOneShot(AudioClips[9]);
					bTransform.GetComponent<BossAzazelStone>().SetAttack(onOff: true);
				}
				if (i == 5)
				{
					myAudio.PlayOneShot(AudioClips[9]);
					bTransform.GetComponent<BossAzazelStone>().SetAttack(onOff: true);
					break;
				}
				yield return new WaitForSeconds(0.4f);
			}
			isStoneElectricing = false;
		}
	}

	/// <summary>
	/// Spawns an electric effect midway between the two transforms and pins its ends to both. It
	/// also shows the target stone's child effect_electricCenter, so the target must have that
	/// child.
	/// </summary>
	private void StoneElectricB(Transform aTransform, Transform bTransform)
	{
		GameObject electric = UnityEngine.Object.Instantiate(effect_electric0, Vector3.Lerp(aTransform.position, bTransform.position, 0.5f), Quaternion.LookRotation(aTransform.position - bTransform.position)) as GameObject;
		electric.GetComponent<BetweenPosition>().pivotATransform = aTransform;
		electric.GetComponent<BetweenPosition>().pivotBTransform = bTransform;
		electric.GetComponent<BetweenPosition>().factor = 0.5f;
		electric.SetActive(value: true);
		bTransform.Find("effect_electricCenter").gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Returns the closest stone within 16 units that is updating, not attacking, and not in olds;
	/// it returns aTransform itself when none qualifies. It also refreshes the shared stone list.
	/// </summary>
	private Transform NearStone(Transform aTransform, Transform[] olds)
	{
		Transform result = aTransform;
		float minDistance = 16f;
		BossAzazelStone.allThiss = stoneParent.GetComponentsInChildren<BossAzazelStone>();
		foreach (BossAzazelStone bossAzazelStone in BossAzazelStone.allThiss)
		{
			if (!bossAzazelStone.isUpdate || bossAzazelStone.isAttack)
			{
				continue;
			}
			bool isOld = false;
			foreach (Transform old in olds)
			{
				if (old != null && bossAzazelStone.transform == old)
				{
					isOld = true;
					break;
				}
			}
			if (!isOld)
			{
				float distance = Vector3.Distance(aTransform.position, bossAzazelStone.transform.position);
				if (distance < minDistance)
				{
					minDistance = distance;
					result = bossAzazelStone.transform;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the stone whose flattened direction from eye 0 is closest to the eye's flattened
	/// negative right axis. Only a distance between those directions below 1.9 counts; otherwise
	/// eye 0's own transform is returned.
	/// </summary>
	private Transform NearForStone()
	{
		Transform eyeTransform = myEyes[0].transform;
		Transform result = eyeTransform;
		float minDistance = 1.9f;
		BossAzazelStone.allThiss = stoneParent.GetComponentsInChildren<BossAzazelStone>();
		foreach (BossAzazelStone bossAzazelStone in BossAzazelStone.allThiss)
		{
			if (bossAzazelStone.isUpdate && !bossAzazelStone.isAttack)
			{
				Vector3 eyeDirection = theOne.SetDirection(eyeTransform.right * -1f, isXZ: true);
				Vector3 stoneDirection = theOne.SetDirection(bossAzazelStone.transform.position - eyeTransform.position, isXZ: true);
				float distance = Vector3.Distance(eyeDirection, stoneDirection);
				if (distance < minDistance)
				{
					minDistance = distance;
					result = bossAzazelStone.transform;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Every 1.1 to 2.1 s, picks a free arm in pose 2, searching from a random start with
	/// wraparound, and fires it. If no arm qualifies, the turn is skipped.
	/// </summary>
	private IEnumerator RepeatHandShoot()
	{
		while (true)
		{
			int number = -1;
			int iRandom = UnityEngine.Random.Range(0, 6);
			for (int i = 0; i < 6; i++)
			{
				int armIndex = i + iRandom;
				if (armIndex > 5)
				{
					armIndex -= 6;
				}
				if (armStates[armIndex] == 2 && myAnimator.GetInteger(ArmCode(armIndex)) == 2)
				{
					number = armIndex;
					break;
				}
			}
			if (number != -1)
			{
				StartCoroutine(HandShoot(number));
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(timeMinMax_HandShoot.x, timeMinMax_HandShoot.y));
		}
	}

	/// <summary>
	/// Switching on gives eyes 1 to 4 a random first fire time 0.1 to 2.1 s from now, so they do
	/// not fire together. Switching off only clears the flag.
	/// </summary>
	private void SetThinLaserOnOff(bool onOff)
	{
		if (onOff)
		{
			isThinLaserOn = true;
			for (int i = 1; i < 5; i++)
			{
				myEyes[i].GetComponent<BossAzazelEye>().timeTo_ThinLaser = Time.time + UnityEngine.Random.Range(0.1f, 2.1f);
			}
		}
		else
		{
			isThinLaserOn = false;
		}
	}

	/// <summary>
	/// The arm aims at the player for 1 s, then charges and animates, and fires 2 s later. Above
	/// 20% health the arm goes to state 0 for 0.4 s and then is freed. Below 20% it stays aimed at
	/// the player until ThrowSpear or Die resets it.
	/// </summary>
	private IEnumerator HandShoot(int number)
	{
		armStates[number] = 1;
		armTargets[number] = shrt.myTransform;
		SetArmHLCResponsiveness(number, 1.9f);
		yield return new WaitForSeconds(1f);
		if (hitPoint <= hitPointMax * 0f)
		{
			yield break;
		}
		StartCoroutine(HandShootMotion(number, 2.9f));
		HandShootCharge(number);
		yield return new WaitForSeconds(2f);
		if (hitPoint <= hitPointMax * 0f)
		{
			yield break;
		}
		HandShootProjectile(number);
		if (!(hitPoint < hitPointMax * 0.2f))
		{
			yield return new WaitForSeconds(1.4f);
			armStates[number] = 0;
			SetArmHLCResponsiveness(number, 0.8f);
			yield return new WaitForSeconds(0.4f);
			armStates[number] = 2;
			SetArmHLCResponsiveness(number, 0.4f);
		}
	}

	/// <summary>
	/// Spawns a muzzle effect turned +90 degrees and a projectile turned -90 degrees, both placed
	/// along the hand's right axis and rotated about the vertical.
	/// </summary>
	private void HandShootProjectile(int number)
	{
		Vector3 position = eyeOfHands[number].position;
		Quaternion rotation = eyeOfHands[number].rotation;
		myAudio.PlayOneShot(AudioClips[2]);
		GameObject shootEffect = UnityEngine.Object.Instantiate(effect_shootFromHand0, position + eyeOfHands[number].right * 0.1f, rotation) as GameObject;
		shootEffect.transform.Rotate(Vector3.up * 90f);
		shootEffect.SetActive(value: true);
		GameObject projectile = UnityEngine.Object.Instantiate(projectile0, position + eyeOfHands[number].right * -0.4f, rotation) as GameObject;
		projectile.transform.Rotate(Vector3.up * -90f);
		projectile.SetActive(value: true);
	}

	/// <summary>
	/// Moves this hand's reusable charge effect to the hand and activates it.
	/// </summary>
	private void HandShootCharge(int number)
	{
		effect_handCharges[number].transform.position = eyeOfHands[number].position;
		effect_handCharges[number].SetActive(value: true);
	}

	/// <summary>
	/// Plays the hand pose for `duration` seconds, but only if the hand is idle (0), so overlapping
	/// calls do not cut each other short.
	/// </summary>
	private IEnumerator HandShootMotion(int number, float duration)
	{
		string handCode = HandCode(number);
		if (myAnimator.GetInteger(handCode) == 0)
		{
			myAnimator.SetInteger(handCode, 1);
			yield return new WaitForSeconds(duration);
			myAnimator.SetInteger(handCode, 0);
		}
	}

	private int HandNumber(string handCode)
	{
		int result = -1;
		switch (handCode)
		{
		case "handLF":
			result = 0;
			break;
		case "handLM":
			result = 1;
			break;
		case "handLB":
			result = 2;
			break;
		case "handRF":
			result = 3;
			break;
		case "handRM":
			result = 4;
			break;
		case "handRB":
			result = 5;
			break;
		default:
			Debug.Log("error");
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps arm indexes 0 to 5 to the Animator hand parameter names; any other index logs an error
	/// and returns an empty string.
	/// </summary>
	private string HandCode(int handNumber)
	{
		string result = string.Empty;
		switch (handNumber)
		{
		case 0:
			result = "handLF";
			break;
		case 1:
			result = "handLM";
			break;
		case 2:
			result = "handLB";
			break;
		case 3:
			result = "handRF";
			break;
		case 4:
			result = "handRM";
			break;
		case 5:
			result = "handRB";
			break;
		default:
			Debug.Log("error");
			break;
		}
		return result;
	}

	/// <summary>
	/// Same mapping for the arm parameter names; the order here must match HandCode so an index
	/// names the same limb.
	/// </summary>
	private string ArmCode(int armNumber)
	{
		string result = string.Empty;
		switch (armNumber)
		{
		case 0:
			result = "armLF";
			break;
		case 1:
			result = "armLM";
			break;
		case 2:
			result = "armLB";
			break;
		case 3:
			result = "armRF";
			break;
		case 4:
			result = "armRM";
			break;
		case 5:
			result = "armRB";
			break;
		default:
			Debug.Log("error");
			break;
		}
		return result;
	}

	/// <summary>
	/// Sets every bending segment of one arm's look-at controller to the same responsiveness;
	/// higher values make it track faster.
	/// </summary>
	private void SetArmHLCResponsiveness(int number, float value)
	{
		foreach (BendingSegment bendingSegment in armHLCs[number].segments)
		{
			bendingSegment.responsiveness = value;
		}
	}

	private IEnumerator ShakeHand(int number)
	{
		StartCoroutine(HandShootMotion(number, 1f));
		yield return new WaitForSeconds(0.4f);
		shrt.StartHit(eyeOfHands[number].position, 2, 0f, 1f);
	}

	/// <summary>
	/// Fires `quantity` force fields 2.1 s apart; it is started by name so Play can cancel it.
	/// </summary>
	private IEnumerator RepeatShootForceField(int quantity)
	{
		for (int i = 0; i < quantity; i++)
		{
			StartCoroutine(ShootForceField());
			yield return new WaitForSeconds(2.1f);
		}
	}

	/// <summary>
	/// Grows a force field from scale 0 to 0.8 over 1.1 s just in front of the mouth, which is the
	/// third shootable part. It then launches the field toward a point beside the player, with the
	/// side switching on each shot.
	/// </summary>
	private IEnumerator ShootForceField()
	{
		Transform mouth = myShootableObjects[2].transform;
		myAudio.PlayOneShot(AudioClips[4]);
		GameObject forceField = UnityEngine.Object.Instantiate(forceField0) as GameObject;
		forceField.SetActive(value: true);
		myAnimator.SetInteger("codeNumber", 3);
		float duration = 1.1f;
		float f = 0f;
		while (f < duration)
		{
			forceField.transform.position = mouth.position + mouth.right * 0.8f + mouth.up * -0.2f;
			forceField.transform.localScale = Vector3.one * 0.8f * f / duration;
			yield return null;
			f += Time.deltaTime;
		}
		myAudio.PlayOneShot(AudioClips[2]);
		Vector3 origin = mouth.position + mouth.right * 0.8f + mouth.up * -0.2f;
		Vector3 position = shrt.myTransform.position;
		Vector3 direction = position - origin;
		// Largest side offset: 60% of the distance to the player, using at least 4. For example,
		// 10 units gives up to 6, and 2 units gives up to 2.4.
		float distance = Mathf.Max(direction.magnitude, 4f) * 0.6f;
		direction = theOne.SetDirection(direction, isXZ: false);
		if (randomFactor_ShootForceField > 0f)
		{
			randomFactor_ShootForceField = UnityEngine.Random.Range(distance * -1f, -0.1f);
		}
		else
		{
			randomFactor_ShootForceField = UnityEngine.Random.Range(0.1f, distance);
		}
		// Cross with Vector3.up gives a horizontal direction perpendicular to the line of fire, so
		// the offset moves the aim point sideways.
		position += Vector3.Cross(direction, Vector3.up) * randomFactor_ShootForceField;
		direction = theOne.SetDirection(position - origin, isXZ: false);
		forceField.transform.position = origin;
		forceField.transform.rotation = Quaternion.LookRotation(direction);
		forceField.GetComponent<BossAzazelForceField>().StartDo();
		yield return new WaitForSeconds(0.6f);
		myAnimator.SetInteger("codeNumber", 1);
	}

	/// <summary>
	/// Random direction in the horizontal plane, taken from a point on the unit sphere with y
	/// removed and then renormalized.
	/// </summary>
	public static Vector3 RandomDirection()
	{
		Vector3 result = UnityEngine.Random.onUnitSphere;
		result.y = 0f;
		result.Normalize();
		return result;
	}

	private float HowForwardToPlayer()
	{
		return Vector3.Distance(shrt.DirectionToPlayer(base.transform.position), base.transform.forward);
	}

	/// <summary>
	/// True when the direction to the player is nearer to the transform's right axis than to its
	/// left. A tie counts as left.
	/// </summary>
	private bool IsRightToPlayer(Transform thisTransform)
	{
		Vector3 toPlayer = shrt.DirectionToPlayer(base.transform.position);
		Vector3 right = thisTransform.right;
		Vector3 left = right * -1f;
		float distanceRight = Vector3.Distance(toPlayer, right);
		float distanceLeft = Vector3.Distance(toPlayer, left);
		if (distanceRight < distanceLeft)
		{
			return true;
		}
		return false;
	}

	private bool IsToFloor(Vector3 position, Vector3 direction, float distanceMin, float distanceMax)
	{
		if (UnityEngine.Physics.Raycast(position, direction, out var hitInfo, distanceMax, layerMask.value) && hitInfo.distance > distanceMin)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// On: stops the player's actions and movement. In both cases, control lock, invulnerability
	/// and auto-play are set to onOff.
	/// </summary>
	private void SetPlayerStop(bool onOff)
	{
		if (onOff)
		{
			shrt.StopAllAction();
			shrt.moveSpeed = 0f;
		}
		shrt.OutControl(onOff);
		shrt.isImmortal = onOff;
		shrt.isAutoPlaying = onOff;
	}

	/// <summary>
	/// Ignored while invulnerable. Each hit removes at least 0.1% of the maximum, even with a null
	/// gun: for example, a maximum of 50000 gives a floor of 50. hitPoint is clamped at 0, which is
	/// the value the final phase's checks wait for.
	/// </summary>
	public void HitByGun(Gun thisGun)
	{
		if (isImmortal)
		{
			return;
		}
		float damage = 0f;
		if (thisGun != null)
		{
			damage = thisGun.DamageValue();
		}
		if (damage < hitPointMax * 0.001f)
		{
			damage = hitPointMax * 0.001f;
		}
		hitPoint -= damage;
		if (hitPoint < 0f)
		{
			hitPoint = 0f;
		}
		if (myHPUIFill != null)
		{
			// The bar and label are updated only when the fill sprite is set; the label shows
			// whole current points over the maximum.
			myHPUIFill.fillAmount = hitPoint / hitPointMax;
			int currentHitPoint = (int)hitPoint;
			string text = currentHitPoint.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = text;
		}
	}

	private void HitByExplosion()
	{
		if (!isImmortal)
		{
			float damage = 1000f;
			hitPoint -= damage;
			if (hitPoint < 0f)
			{
				hitPoint = 0f;
			}
			myHPUIFill.fillAmount = hitPoint / hitPointMax;
			int currentHitPoint = (int)hitPoint;
			string text = currentHitPoint.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = text;
		}
	}

	/// <summary>
	/// Clears the static references so they do not outlive this fight.
	/// </summary>
	private void OnDestroy()
	{
		oneThis = null;
		BossAzazelBigLaser.oneThis = null;
		BossAzazelStone.allThiss = null;
	}
}
