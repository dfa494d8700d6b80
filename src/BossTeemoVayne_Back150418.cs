/*
 * Drives a multi-phase boss enemy. Update steers, strafes and snaps the boss to ground height
 * every frame. The RepeatDo coroutine waits for the scenario to release the boss, then picks
 * actions on a 0.2-second tick until hit points fall below each phase threshold (70%, 45%, 15%).
 * Each action runs as its own coroutine and claims the shared playingActionName field while it
 * runs; Update and RepeatDo hold back while that field is non-empty. Actions steer by writing
 * moveSpeed, rotateSpeed, strafe state and flyHeight, which Update then applies, while HitByGun
 * and HitByExplosion lower hit points, refresh the HP bar and start Die once hit points drop below
 * zero.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossTeemoVayne_Back150418 : MonoBehaviour
{
	/// <summary>
	/// The player's shooter root, cached in Start; its transform is the target for all aiming,
	/// distance and dodge math here.
	/// </summary>
	shooterRoot shrt;

	
	/// <summary>
	/// Static handle to the most recently started instance, set in Start and cleared in OnDestroy.
	/// </summary>
	public static BossTeemoVayne_Back150418 oneThis;
	
	/// <summary>
	/// Animator of the model currently shown. ChangeMe swaps it from the first model to the second
	/// and leaves it null for 2.8 seconds in between, which is why Update null-checks it before
	/// setting floats.
	/// </summary>
	private Animator myAnimator;
	
	internal HeadLookController myHeadLookController;
	public Gun myGun;
	internal AimPointOfMob myAimPointOfMob;
	private ShootableObject myShootableObject;
	private AudioSource myAudio;
	public AudioClip[] audioClips;
	
	/// <summary>
	/// Name of the running action coroutine, or empty when none runs. It acts as a lock: Update
	/// skips its steering block, RepeatDo skips its decisions and Die waits while it is set.
	/// </summary>
	private string playingActionName = string.Empty;
	
	/// <summary>
	/// Phase changes compare hitPoint / hitPointMax against fixed fractions, so both must stay in
	/// the same units.
	/// </summary>
	private ObscuredFloat hitPoint;
	internal ObscuredFloat hitPointMax;
	internal ObscuredInt BossExperiencePoint;
	
	/// <summary>
	/// Runs 1 to 4; RepeatDo advances it, and setting 0 ends the phase-4 loop. Phase 1 also gates
	/// explosion damage and gun aiming in Update.
	/// </summary>
	private byte phaseNumber = 1;
	
	/// <summary>
	/// Degrees per second Update may turn toward the player. Actions zero it so that Update's turn
	/// does nothing while they rotate the boss themselves.
	/// </summary>
	private float rotateSpeed = 0f;
	private float moveSpeed = 0f;
	
	public GameObject phaseBall0;
	public GameObject phaseBallSlow0;
	
	/// <summary>
	/// Height above ground that Update adds every frame; only Fly writes it.
	/// </summary>
	private float flyHeight;
	
	internal UILabel myHPUILabel;
	internal UISprite myHPUIFill;
	
	private GameObject myDeflecterShield;

	internal ObscuredFloat damagePhaseBall;
	internal ObscuredFloat damageMushroomMine;
	internal ObscuredFloat evasionRate;
	
	private float distanceToPlayer;
	private float angleToPlayer;
	
	/// <summary>
	/// Zero means walk forward on moveSpeed; -1 or 1 means strafe sideways on strafeSpeed in that
	/// direction.
	/// </summary>
	private sbyte strafeFactor = 0;
	private float strafeSpeed = 0f;

	/// <summary>
	/// These three hold Time.time deadlines; an action is allowed only once Time.time passes its
	/// deadline.
	/// </summary>
	private float timeTo_throw;
	private float timeTo_dodge;
	private float timeTo_fly;
	private bool isPhase4Barked = false;
	
	/// <summary>
	/// While true, RepeatDo holds before the fight; code outside this class has to clear it.
	/// </summary>
	internal bool isScenarioWaiting = false;
	/// <summary>
	/// True only between RepeatDo's opening delay and the end of phase 4 or death; Update returns
	/// at once while it is false.
	/// </summary>
	private bool isRepeatDoing = false;
	private LayerMask groundLayerMask;
	
	private float timeTo_shoot;
	private GameObject mushroomMine0;
	private GameObject summonMineEffect0;
	
	/// <summary>
	/// Hits taken since the last evasive or scripted action. IsDanger turns it into a 1% dodge
	/// chance per hit, and Tumble, DashAttack, Blink, ChangeMe and Fly reset it.
	/// </summary>
	private int combos;
	
	/// <summary>
	/// Filled only by ChangeMe, with the body and gun dissolve effects of the second model; Blink
	/// and Die call StartDo on both entries.
	/// </summary>
	private DissolveEffect[] myDissolveEffects;
	/// <summary>
	/// Sine bob from WaveFlyOffset, between -1 and 1, added to height in Update.
	/// </summary>
	private float flyOffset;
	/// <summary>
	/// Zero keeps WaveFlyOffset bobbing; a positive value makes it ease flyOffset to zero over that
	/// many seconds and stop.
	/// </summary>
	private float flyOffsetResetDuration;
	
	internal bool isDead;
	

	void Start()
	{
		shrt = theOne.oneThis.oneShooterRoot;
		oneThis = this;

		// Children are looked up by exact name; if a name does not match, Find returns null and
		// the GetComponent call after it throws.
		myAnimator = transform.Find ("genSWAT").GetComponent<Animator>();
		myGun = myAnimator.GetComponentInChildren<Gun>();
		
		myHeadLookController = GetComponentInChildren<HeadLookController>();
		myShootableObject = transform.Find ("ShootableObject metal").GetComponent<ShootableObject>();
		
		mushroomMine0 = transform.Find ("MushroomMine").gameObject;
		
		myAudio = audio;
		
		groundLayerMask = theOne.oneThis.layerMasks[9];
		
		// Kept before the copy below, since hitPoint takes whatever hitPointMax holds at that
		// moment.
		BossAllParameter.BossTeemoVayneSet(RandomStage.stageLevel);
		hitPoint = hitPointMax;
		
		myDeflecterShield = transform.Find ("DeflecterShield").gameObject;
		// The shield's own shootable part is made non-lockable and the shield starts hidden;
		// ChangeMe and Fly switch it on.
		myDeflecterShield.GetComponentInChildren<ShootableObject>().isLockable = false;
		myDeflecterShield.SetActive (false);
		
		// Started by name so that Die can stop it with StopCoroutine("RepeatDo"); every action is
		// started by name for the same reason.
		StartCoroutine("RepeatDo");
	}
	
	void Update()
	{
		if (!isRepeatDoing) return;
		
		// Flat vector to the player; y is zeroed so distance and facing ignore height, for example
		// while flying.
		Vector3 attractor = shrt.myTransform.position - transform.position;
		attractor.y = 0;
		
		distanceToPlayer = attractor.magnitude;
		attractor.Normalize();
		
		Quaternion qtAttractor = Quaternion.LookRotation(attractor);
		
		angleToPlayer = Quaternion.Angle(transform.rotation, qtAttractor);
		
		float targetMoveSpeed  = moveSpeed;
		float targetStrafeSpeed = strafeSpeed;
		
		// Targets are recomputed only when no action runs. Otherwise they equal the current
		// speeds, so the ramps below leave the values an action wrote untouched.
		if (playingActionName == string.Empty)
		{
			// Within 0.6 units the player is knocked back every frame.
			if (distanceToPlayer < 0.6f)
			{
				shrt.StartKnockBack(transform.position, 1.2f);
			}
			
			// Distance bands: under 6 the boss stands still (and from phase 2 starts strafing),
			// from 6 to 7 it walks at 1.6, and beyond 7 it walks at 3.
			if (distanceToPlayer < 6)
			{
				targetMoveSpeed = 0f;
				
				if (phaseNumber > 1 && strafeFactor == 0)
				{
					myAnimator.SetInteger ("codeNumber", 10);
					
					// The side is taken from the sign of the x value of TransformPoint applied to
					// the player's position, then fixed in strafeFactor until strafing ends.
					if (transform.TransformPoint(shrt.myTransform.position).x < 0f)
					{
						strafeFactor = -1;
					}
					else
					{
						strafeFactor = 1;
					}
					moveSpeed = 0f;
				}
			}
			else if (distanceToPlayer < 7)
			{
				targetMoveSpeed = 1.6f;
			}
			else
			{
				targetMoveSpeed = 3f;
			}
			
			// Strafing continues at 1.6 under 6 units and 1.2 from 6 to 8 units. It stops,
			// resetting the animator, once the player is 8 or more units away.
			if (strafeFactor != 0)
			{
				if (distanceToPlayer < 6)
				{
					targetStrafeSpeed = 1.6f * strafeFactor;
				}
				else if (distanceToPlayer < 8)
				{
					targetStrafeSpeed = 1.2f * strafeFactor;
				}
				else
				{
					myAnimator.SetInteger ("codeNumber", 0);
					
					strafeSpeed = 0;
					strafeFactor = 0;
				}
			}
			
			float targetRotateSpeed = 30f;
			float sign = 15f;
			
			// Beyond 30 degrees off target, the boss aims for 40°/s and ramps by 20°/s each
			// second; otherwise it aims for 30°/s at 15. From rest, reaching 30°/s takes 2
			// seconds.
			if (angleToPlayer > 30)
			{
				targetRotateSpeed = 40f;
				sign = 20f;
			}
			
			rotateSpeed = Mathf.MoveTowards(rotateSpeed, targetRotateSpeed, sign * Time.deltaTime);
			
			myGun.isAimingEx = false;
			myGun.timeTo_stopBlindShooting = 0f;
			
			// In phase 1 the gun is set to aim and its blind-shooting stop time is kept one second
			// ahead of now every frame; in later phases both are cleared.
			if (phaseNumber == 1)
			{
				myGun.isAimingEx = true;
				myGun.timeTo_stopBlindShooting = Time.time + 1.0f;
			}
		}
		
		float speedSign = 6f;
		
		// Both speeds ramp by 6 units per second each second; for example, going from 0 to 3 takes
		// 0.5 seconds.
		moveSpeed = Mathf.MoveTowards(moveSpeed, targetMoveSpeed, speedSign * Time.deltaTime);
		strafeSpeed = Mathf.MoveTowards(strafeSpeed, targetStrafeSpeed, speedSign * Time.deltaTime);
		
		Vector3 direction = attractor;
		
		// Runs even during actions; those that zero rotateSpeed turn this into a no-op.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), rotateSpeed * Time.deltaTime);
		
		Vector3 posMe = transform.position;
		
		// Height is rebuilt every frame from ground, fly height and bob, so no vertical position
		// carries over between frames.
		posMe.y = GroundHeight() + flyHeight + flyOffset;
		
		transform.position = posMe;
		
		// Walking and strafing never mix; the animator gets only the parameter for the mode in
		// use.
		if (strafeFactor == 0)
		{
			transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
			
			if (myAnimator != null) myAnimator.SetFloat("moveSpeed", moveSpeed);
		}
		else
		{
			transform.Translate(Vector3.right * strafeSpeed * Time.deltaTime);
			
			if (myAnimator != null) myAnimator.SetFloat("strafeSpeed", strafeSpeed);
		}
		
		// posMe still holds the position from before the move. With y dropped, it is the
		// horizontal offset from world origin; beyond 8 units the boss is pushed back toward the
		// origin at its current speed, which keeps it near a radius-8 arena.
		posMe.y = 0f;
		
		if (posMe.magnitude > 8f)
		{
			if (strafeFactor == 0)
			{
				transform.Translate(-posMe.normalized * moveSpeed * Time.deltaTime, Space.World);
			}
			else
			{
				transform.Translate(-posMe.normalized * Mathf.Abs(strafeSpeed) * Time.deltaTime, Space.World);
			}
		}
	}
	
	IEnumerator RepeatDo()
	{
		// The second model stays hidden until ChangeMe reveals it.
		transform.Find ("UniversalTrooperHD_Ruby").gameObject.SetActive (false);
		
		
		isScenarioWaiting = true;
		
		while (isScenarioWaiting)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds (0.4f);

		shrt.myAudio_effect.PlayOneShot(audioClips[4]);

		yield return new WaitForSeconds (1f);
		
		// Lifts the shoot-only-locked restriction on the shootable part just before the fight
		// starts.
		myShootableObject.isShootOnlyLocked = false;
		
		yield return new WaitForSeconds (0.1f);
		
		isRepeatDoing = true;
		
		// The fight opens with a tumble; the first throw is held off for 10 seconds.
		timeTo_dodge = Time.time + 3f;
		
		StartTumble();
		
		timeTo_throw = Time.time + 10f;
		
		// Phase 1 tick, every 0.2 seconds. An action in progress skips the tick; otherwise the
		// priority is phase change, tumble on danger (at most every 3 seconds), then a thrown mine
		// (next one 3.1 to 6.1 seconds later). For example, with 1000 max HP, phase 2 begins on
		// the first tick that sees below 700.
		while (phaseNumber == 1)
		{
			yield return new WaitForSeconds (0.2f);
			
			if (playingActionName != string.Empty)
			{
				continue;
			}
			else if ((float)hitPoint / (float)hitPointMax < 0.7f)
			{
				phaseNumber = 2;
			}
			else if (IsDanger())
			{
				if (Time.time > timeTo_dodge)
				{
					timeTo_dodge = Time.time + 3f;
					
					StartTumble();
				}
			}
			else if (Time.time > timeTo_throw)
			{
				StartThrow();
				
				timeTo_throw = Time.time + Random.Range(3.1f, 6.1f);
			}
		}
		
		// ChangeMe runs once between phases 1 and 2; its playingActionName holds off the phase 2
		// tick until it ends.
		StartChangeMe();
		
		timeTo_throw = Time.time + 10f;
		
		// Phase 2 moves to phase 3 below 45%. Danger triggers Blink instead of Tumble; otherwise
		// the boss summons a mine (next one 2.1 to 5.1 seconds later) or fires a phase ball at
		// most every 0.9 seconds.
		while (phaseNumber == 2)
		{
			yield return new WaitForSeconds (0.2f);
			
			if (playingActionName != string.Empty)
			{
				continue;
			}
			else if ((float)hitPoint / (float)hitPointMax < 0.45f)
			{
				phaseNumber = 3;
			}
			else if (IsDanger())
			{
				if (Time.time > timeTo_dodge)
				{
					timeTo_dodge = Time.time + 3f;
					
					StartBlink();
				}
			}
			else if (Time.time > timeTo_throw)
			{
				// The unit-sphere point times 7, with y forced to 2, lands at most 7 units from
				// world origin horizontally and 2 units up.
				Vector3 minePosition = Random.onUnitSphere * 7;
				minePosition.y = 2f;
				
				SummonMushroomMine(minePosition);
				
				timeTo_throw = Time.time + Random.Range(2.1f, 5.1f);
			}
			else if (Time.time > timeTo_shoot)
			{
				ShootPhaseBall(false, 15f, 15f, 1.0f);
				
				timeTo_shoot = Time.time + 0.9f;
			}
		}
		
		// Phase 3 puts a flight ahead of mines and shots, repeating every 11.1 to 16.1 seconds.
		// timeTo_fly starts at zero, so the first tick without danger flies at once. Below 15% the
		// boss moves to phase 4.
		while (phaseNumber == 3)
		{
			yield return new WaitForSeconds (0.2f);
			
			if (playingActionName != string.Empty)
			{
				continue;
			}
			else if ((float)hitPoint / (float)hitPointMax < 0.15f)
			{
				phaseNumber = 4;
			}
			else if (IsDanger())
			{
				if (Time.time > timeTo_dodge)
				{
					timeTo_dodge = Time.time + 3f;
					
					StartBlink();
				}
			}
			else if (Time.time > timeTo_fly)
			{
				StartFly();
				
				timeTo_fly = Time.time + Random.Range(11.1f, 16.1f);
			}
			else if (Time.time > timeTo_throw)
			{
				Vector3 minePosition = Random.onUnitSphere * 7;
				minePosition.y = 2f;
				
				SummonMushroomMine(minePosition);
				
				timeTo_throw = Time.time + Random.Range(2.1f, 5.1f);
			}
			else if (Time.time > timeTo_shoot)
			{
				ShootPhaseBall(false, 15f, 15f, 1.0f);
				
				timeTo_shoot = Time.time + 0.9f;
			}
		}
		
		// Phase 4 runs a fixed script instead of a tick. It uses waits long enough to cover each
		// action rather than polling playingActionName: a phase-4 Fly lasts about 5.4 seconds
		// against the 6-second wait, Blink about 0.6 against 0.7, and BerserkTurn 1.3 against 1.4.
		while (phaseNumber == 4)
		{
			// A phase-4 Fly leaves the shield up with low hit points; it is switched off here
			// before the next flight.
			myDeflecterShield.SetActive (false);
			
			StartFly();
			
			yield return new WaitForSeconds (6f);
			
			for (int i = 0; i < 3; i++)
			{
				Vector3 minePosition = Random.onUnitSphere * 7;
				minePosition.y = 2f;
				
				SummonMushroomMine(minePosition);
				
				StartBlink();
				
				yield return new WaitForSeconds (0.7f);
				
				// The bark sound plays only on the first round of phase 4.
				if (!isPhase4Barked)
				{
					isPhase4Barked = true;
					
					shrt.myAudio_effect.PlayOneShot(audioClips[3]);
				}
				
				if (Random.Range(0,10) == -1)
				{
					ShootPhaseBall(false, 15f, 15f, 1.0f);
					
					yield return new WaitForSeconds (0.2f);
				}
				
				StartBerserkTurn();
				
				yield return new WaitForSeconds (1.4f);
			}
			
			// Ends the loop when hit points are at or below zero; if they went below zero, Die has
			// already stopped this coroutine.
			if (hitPoint <= 0)
			{
				phaseNumber = 0;
			}
		}
		
		isRepeatDoing = false;
	}
	
	private float GroundHeight()
	{
		// Below -1 the boss is treated as off the ground and keeps its own height.
		if (transform.position.y < -1f)
		{
			return transform.position.y;
		}
		
		RaycastHit hit;
		
		// The ray starts 1 unit above the boss and is y+2 long, so it always reaches down to world
		// y = -1; at y = 3 it starts at 4 and is 5 long. If nothing on the ground mask is hit, the
		// current height is kept.
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, transform.position.y + 2f, groundLayerMask.value))
		{
			return hit.point.y;
		}
		
		return transform.position.y;
	}
	
	public void HitByGun(Gun thisGun)
	{
		// Hits after death are ignored.
		if (isDead) return;
	
		// Every hit, even one for zero damage, raises the dodge chance in IsDanger.
		combos++;
		
		float damage = 0f;
		
		if (thisGun != null)
		{
			damage = thisGun.DamageValue();
		}
		
		hitPoint = (float)hitPoint - damage;
		
		// Hit points are clamped to zero, and Die starts, only when they drop below zero.
		if ((float)hitPoint < 0)
		{
			hitPoint = 0f;
			
			StartDie();
		}
		
		// With 1000 max and 969.6 left, the fill is 0.9696 and the label reads "969/1000", because
		// the int cast truncates.
		myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
		int tempInt = (int)(float)hitPoint;
		string tempString = tempInt.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = tempString;
		
		if (thisGun != null)
		{
			// Each gun hit nudges the boss 0.04 units horizontally away from the shooter.
			Vector3 direction = transform.position - thisGun.transform.position;
			direction.y = 0f;
			direction.Normalize();
			
			transform.Translate(direction * 0.04f, Space.World);
		}
	}
	
	private void HitByExplosion()
	{
		// Explosions deal a fixed 400 damage, and only in phase 1.
		if (phaseNumber > 1) return;
		
		float damage = 400f;
		
		hitPoint = (float)hitPoint - damage;
		
		if ((float)hitPoint < 0)
		{
			hitPoint = 0f;
			
			StartDie();
		}
		
		myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;
		int tempInt = (int)(float)hitPoint;
		string tempString = tempInt.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = tempString;
	}
	
	private bool IsDanger()
	{
		// Facing more than 60 degrees away from the player always counts as danger. Otherwise the
		// chance is combos times 1%: after 30 hits, 30% per tick, and from 100 hits on, every
		// tick.
		if (angleToPlayer > 60) return true;
		
		float factor = 0.01f;
		
		if (Random.value < combos * factor)
		{
			return true;
		}
		
		return false;
	}
	
	private void StartBerserkTurn()
	{
		StartCoroutine("BerserkTurn");
	}
	
	IEnumerator BerserkTurn()
	{
		// Like every action, it claims the lock first and zeroes speeds so Update neither walks
		// nor turns the boss meanwhile.
		playingActionName = "BerserkTurn";
		
		moveSpeed = 0f;
		rotateSpeed = 0f;
		strafeSpeed = 0f;
		strafeFactor = 0;
		
		myAnimator.SetInteger ("codeNumber", 6);
		
		float berserkRotateSpeed = 300f;
		
		// Spins at 300°/s either way at random, about 390 degrees over 1.3 seconds.
		if (Random.Range (0, 2) == 0)
		{
			berserkRotateSpeed *= -1f;
		}
		
		float duration = 1.3f;
		
		float shoots = 0f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			transform.Rotate(Vector3.up, berserkRotateSpeed * Time.deltaTime);
			
			// One slow ball for each 0.1 seconds of elapsed spin, about 13 in total, fired along
			// the current facing.
			if (shoots < i)
			{
				shoots += 0.1f;
				
				ShootPhaseBall(true, 10f, 2f, 0.4f);
			}
			
			yield return null;
		}
		
		myAnimator.SetInteger ("codeNumber", 0);
		
		playingActionName = string.Empty;
	}

	private void ShootPhaseBall(bool isSlow, float firstSpeed, float secondSpeed, float duration)
	{
		// The ball aims along the boss's facing, scaled by distance and tipped down by 0.6 of the
		// height gap. For example, at 5 units away with the gun 1.5 above the player, it aims at
		// forward*5 - up*0.9.
		float distanceHeight = myGun.transform.position.y - shrt.myTransform.position.y;
		
		Quaternion qtGlancing = Quaternion.LookRotation(transform.forward * distanceToPlayer - Vector3.up * distanceHeight * 0.6f);

		GameObject bullet;
		
		if (!isSlow)
		{
			bullet = Instantiate(phaseBall0, myGun.transform.position, qtGlancing) as GameObject;
		}
		else
		{
			bullet = Instantiate(phaseBallSlow0, myGun.transform.position, transform.rotation) as GameObject;
		}
		
		bullet.name = bullet.name + " noAffect";
		
		ProjectileBall pb = bullet.GetComponent<ProjectileBall>();
		pb.speed = firstSpeed;
		pb.speedB = secondSpeed;
		pb.changeDuration = duration;
		
		PhaseBall phaseBall = bullet.GetComponent<PhaseBall>();
		phaseBall.damage = damagePhaseBall;
		
		// The clone is activated only after its speed and damage fields are set.
		bullet.SetActive(true);
	}
	
	private void ShootPhaseBallB()
	{
		// The target is a random ground point within 8 units of world origin on each of x and z.
		Vector3 attack = new Vector3
		(
			Random.Range(-8f, 8f),
			0f,
			Random.Range(-8f, 8f)
		);
		
		// Two warning effects mark the target 1 unit up: a range marker of radius 3 lasting 1
		// second.
		GameObject effect_warning = Instantiate(theOne.oneThis.gos[11], attack + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		effect_warning.SetActive(true);
		
		GameObject effect_warningRange = Instantiate(theOne.oneThis.gos[12], attack + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		effect_warningRange.GetComponent<Effect_warningRange>().warningRange = 3f;
		effect_warningRange.GetComponent<Effect_warningRange>().allDuration = 1f;
		effect_warningRange.SetActive(true);
		
		Vector3 direction = attack - myGun.transform.position;
		direction.Normalize();
		
		Quaternion qtGlancing = Quaternion.LookRotation(direction);
		
		GameObject bullet;
		
		bullet = Instantiate(phaseBall0, myGun.transform.position, qtGlancing) as GameObject;

		bullet.name = bullet.name + " noAffect";
		
		ProjectileBall pb = bullet.GetComponent<ProjectileBall>();
		// The ball is spawned at the gun, facing the target, with zero speed.
		pb.speed = 0f;
		
		PhaseBall phaseBall = bullet.GetComponent<PhaseBall>();
		phaseBall.damage = damagePhaseBall;
		
		bullet.SetActive(true);
	}
	
	private void FragMushroomMine(Vector3 position)
	{
		Vector3 direction = position - transform.position;
		direction.y = 0f;
		direction.Normalize();
			
		Quaternion qtGlancing = Quaternion.LookRotation(direction);
		
		// The mine spawns 1 unit up and 0.6 units out toward the target, and is launched with the
		// velocity the shooter root computes from spawn point to target.
		Vector3 born = transform.position + Vector3.up + direction * 0.6f;
		
		GameObject mine = Instantiate(mushroomMine0, born, qtGlancing) as GameObject;
		
		mine.name = mushroomMine0.name + " noAffect";
		
		mine.SetActive(true);
		
		Vector3 startVelocity = shrt.CalculateVelocity(born, position, 1);
		
		mine.rigidbody.velocity = startVelocity;
		mine.rigidbody.AddTorque(mine.transform.forward * 10f, ForceMode.VelocityChange);
	}
	
	private void SummonMushroomMine(Vector3 position)
	{
		// Scans the whole scene on each call; no mine is added while more than 100 exist.
		MushroomMine[] mushroomMines = FindObjectsOfType<MushroomMine>();
		
		if (mushroomMines.Length > 100) return;
		
		// The summon effect template is looked up once and then reused.
		if (summonMineEffect0 == null)
		{
			summonMineEffect0 = transform.Find("SummonMineEffect").gameObject;
		}
		
		GameObject effect = Instantiate(summonMineEffect0, position, Quaternion.identity) as GameObject;
		
		effect.SetActive(true);
		
		GameObject mine = Instantiate(mushroomMine0, position, Quaternion.identity) as GameObject;
		
		mine.name = mushroomMine0.name + " noAffect";
		
		mine.SetActive (true);
	}
	
	private void StartThrow()
	{
		StartCoroutine("Throw");
	}
	
	IEnumerator Throw()
	{
		playingActionName = "Throw";
		
		moveSpeed = 0f;
		rotateSpeed = 0f;
		myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0f;
		strafeSpeed = 0f;
		strafeFactor = 0;
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0f;
		direction.Normalize();
				
		myAnimator.SetInteger ("codeNumber", 3);
		
		float duration = 0.4f;
		
		// Turns toward the player's position from the start for 0.4 seconds at 400°/s before
		// throwing.
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
			
			yield return null;
		}
		
		int fragCount = 1;
		
		// From phase 2, throws 1 or 2 mines, since the integer Random.Range excludes its upper
		// bound.
		if (phaseNumber > 1)
		{
			fragCount = Random.Range (1, 3);
		}
		
		for (int i = 0; i < fragCount; i++)
		{
			Vector3 position = transform.position;
			
			// Picks a flat point within 4 units of the player and retries until it is at least 4
			// units from the boss. position starts at the boss, so the loop always runs at least
			// once.
			while (Vector3.Distance(transform.position, position) < 4f)
			{
				position = shrt.myTransform.position + Random.onUnitSphere * 4;
				position.y = 0f;
			}
			
			FragMushroomMine(position);
			
			yield return new WaitForSeconds (0.2f);
		}
		
		yield return new WaitForSeconds (0.2f);
		
		myAnimator.SetInteger ("codeNumber", 0);
		
		playingActionName = string.Empty;
	}
	
	/// <summary>
	/// Stopping by name works because Tumble was started by name; clearing the lock here hands
	/// control back to Update and RepeatDo.
	/// </summary>
	private void StopTumble()
	{
		StopCoroutine("Tumble");
		
		myAnimator.SetInteger ("codeNumber", 0);
		
		playingActionName = string.Empty;
	}
	
	private void StartTumble()
	{
		StartCoroutine("Tumble");
	}
	
	IEnumerator Tumble()
	{
		playingActionName = "Tumble";
		
		rotateSpeed = 0f;
		myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0f;
		strafeSpeed = 0f;
		strafeFactor = 0;
		
		myShootableObject.LockOffMe ();
		
		Vector3 direction = transform.position - shrt.myTransform.position;
		direction.y = 0f;
		// Crossing the flat line to the player with up gives a sideways direction, flipped at
		// random.
		direction = Vector3.Cross(direction, Vector3.up);
		
		if (Random.Range (0, 2) == 0)
		{
			direction *= -1;
		}
		
		direction.Normalize();
		
		Vector3 destination = transform.position + direction * 4;
		destination.y = 0f;
		
		// If a 4-unit roll would end more than 8 units from world origin, the boss rolls the other
		// way instead.
		if (destination.magnitude > 8f)
		{
			direction *= -1;
		}
		
		myAnimator.SetInteger ("codeNumber", 1);
		
		// Speed steps through 3, 7, 9, 11, 9, 6, 3 and 1 in 0.1-second slices while Update moves
		// the boss forward, about 4.9 units over 0.8 seconds.
		for (float i = 0f; i < 0.8f; i += Time.deltaTime)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
			
			if (i < 0.1f)
			{
				moveSpeed = 3f;
			}
			else if (i < 0.2f)
			{
				moveSpeed = 7f;
			}
			else if (i < 0.3f)
			{
				moveSpeed = 9f;
			}
			else if (i < 0.4f)
			{
				moveSpeed = 11f;
			}
			else if (i < 0.5f)
			{
				moveSpeed = 9f;
			}
			else if (i < 0.6f)
			{
				moveSpeed = 6f;
			}
			else if (i < 0.7f)
			{
				myAnimator.SetInteger ("codeNumber", 0);
				
				moveSpeed = 3f;
			}
			else
			{
				moveSpeed = 1f;
			}
			
			yield return null;
		}
		
		// The boss then spends 0.4 seconds turning back to face the player.
		for (float i = 0f; i < 0.4f; i += Time.deltaTime)
		{
			direction = shrt.myTransform.position - transform.position;
			direction.y = 0f;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
			
			yield return null;
		}
		
		combos = 0;
		
		playingActionName = string.Empty;
	}
	
	/// <summary>
	/// Stopping by name works because DashAttack was started by name.
	/// </summary>
	private void StopDashAttack()
	{
		StopCoroutine("DashAttack");
		
		myAnimator.SetInteger ("codeNumber", 0);
		
		playingActionName = string.Empty;
	}
	
	private void StartDashAttack()
	{
		StartCoroutine("DashAttack");
	}
	
	IEnumerator DashAttack()
	{
		playingActionName = "DashAttack";
		
		rotateSpeed = 0f;
		myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0f;
		strafeSpeed = 0f;
		strafeFactor = 0;
		
		myShootableObject.LockOffMe ();
		
		myAnimator.SetInteger ("codeNumber", 2);
		
		bool isReached = false;
		
		bool isKicked = false;
		
		// Speed steps through 2, 10, 7, 4, 2 and 1 in 0.1-second slices. After the boss first
		// comes within 0.6 units of the player, speeds from the second slice through the fifth are
		// cut to a third.
		for (float i = 0f; i < 0.6f; i += Time.deltaTime)
		{
			if (!isReached)
			{
				if (Vector3.Distance(transform.position, shrt.myTransform.position) < 0.6f)
				{
					isReached = true;
				}
			}
			
			
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0f;
			direction.Normalize();
			
			if (i < 0.1f)
			{
				moveSpeed = 2f;
			}
			else if (i < 0.2f)
			{
				moveSpeed = 10f;
				
				if (isReached) moveSpeed /= 3f;
			}
			else if (i < 0.3f)
			{
				moveSpeed = 7f;
				
				if (isReached) moveSpeed /= 3f;
			}
			else if (i < 0.4f)
			{
				moveSpeed = 4f;
				
				if (isReached) moveSpeed /= 3f;
			}
			else if (i < 0.5f)
			{
				moveSpeed = 2f;
				
				if (isReached) moveSpeed /= 3f;
				
				// A single kick check in the 0.4 to 0.5 slice: a player within 1.6 units is hit
				// from a point one unit back from the boss, away from the player. isKicked is set
				// whether or not the check hits.
				if (!isKicked)
				{
					if (Vector3.Distance (transform.position, shrt.myTransform.position) < 1.6f)
					{
						shrt.StartHit(transform.position - direction, 2, 0f, 1.0f);
					}
					
					isKicked = true;
				}
			}
			else if (i < 0.6f)
			{
				moveSpeed = 1f;
			}
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
			
			yield return null;
		}
		
		myAnimator.SetInteger ("codeNumber", 0);
		
		combos = 0;
		
		playingActionName = string.Empty;
	}

	private void StartBlink()
	{
		StartCoroutine("Blink");
	}
	
	IEnumerator Blink()
	{
		playingActionName = "Blink";
		
		moveSpeed = 0f;
		myAnimator.SetInteger ("codeNumber", 0);
		strafeSpeed = 0f;
		strafeFactor = 0;
		
		// Dissolves out over the first 0.3 seconds, then plays the blink effect.
		myDissolveEffects[0].StartDo(0.7f, 0.4f, 0.8f);
		myDissolveEffects[1].StartDo(0.7f, 0.4f, 0.8f);
		
		yield return new WaitForSeconds (0.3f);
		
		ParticleSystem blinkEffect = transform.Find("BlinkEffect").particleSystem;
		blinkEffect.Play();
		
		yield return new WaitForSeconds (0.1f);
		
		myShootableObject.LockOffMe ();
		
		Vector3 position = transform.position;
		
		// Picks a random ground point within 7 units of world origin that is at least 2 units from
		// where the boss stands and 4 units from the player.
		while (Vector3.Distance(transform.position, position) < 2f || Vector3.Distance(shrt.myTransform.position, position) < 4f)
		{
			position = Random.insideUnitSphere * 7;
			position.y = 0f;
		}
				
		transform.position = position;
		
		yield return new WaitForSeconds (0.2f);
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0f;
		direction.Normalize();
		
		transform.rotation = Quaternion.LookRotation(direction);
		
		// After teleporting and snapping to face the player, the boss dissolves back in.
		myDissolveEffects[0].StartDo(0.4f, 1f, 0.2f);
		myDissolveEffects[1].StartDo(0.4f, 1f, 0.2f);
		
		float duration;
		
		// The follow-up slow turn lasts 0.8 seconds in phase 2, 0.4 in phase 3 and none in phase
		// 4.
		if (phaseNumber == 2) duration = 0.8f;
		else if (phaseNumber == 3) duration = 0.4f;
		else duration = 0f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			direction = shrt.myTransform.position - transform.position;
			direction.y = 0f;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 40f * Time.deltaTime);
			
			yield return null;
		}
		
		combos = 0;
		
		playingActionName = string.Empty;
	}

	private void StartChangeMe()
	{
		StartCoroutine("ChangeMe");
	}
	
	IEnumerator ChangeMe()
	{
		playingActionName = "ChangeMe";
		
		moveSpeed = 0f;
		rotateSpeed = 0f;
		myGun.isAimingEx = false;
		myGun.timeTo_stopBlindShooting = 0f;
		
		myShootableObject.LockOffMe ();
		// The shield gets infinite hit points, so it cannot fall during the transformation.
		myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = float.PositiveInfinity;
		myDeflecterShield.SetActive(true);
		
		shrt.SetCameraPivotForBossFinale(transform);
		shrt.StartBGMFadeOut(1f);
		
		shrt.myAudio_effect.PlayOneShot(audioClips[5]);
		
		yield return new WaitForSeconds (1f);
		
		// The music restarts from the 16-second mark before fading back in.
		shrt.myAudio_BGM.time = 16f;
		
		shrt.StartBGMFadeIn(1, 1f, 1f);
		
		yield return new WaitForSeconds (1f);
		
		transform.Find ("LightningCircle").gameObject.SetActive(true);
		
		yield return new WaitForSeconds (1f);

		myAudio.PlayOneShot(audioClips[6]);
		
		yield return new WaitForSeconds (1f);
		
		transform.Find ("ChangeMeEffect").gameObject.SetActive(true);
		
		yield return new WaitForSeconds (0.2f);
		
		// The animator stays null for the next 2.8 seconds; the lock keeps Update's strafing code
		// away from it, and its move-speed calls check for null.
		myAnimator.enabled = false;
		myAnimator.gameObject.SetActive (false);
		myAnimator = null;
		
		yield return new WaitForSeconds (2.8f);
		
		myAnimator = transform.Find ("UniversalTrooperHD_Ruby").GetComponent<Animator>();
		myAnimator.gameObject.SetActive (true);
		// The gun reference is moved to the new model, so later shots spawn from its position.
		myGun = myAnimator.GetComponentInChildren<Gun>();
		
		GameObject effectD = Instantiate(theOne.oneThis.gos[10], transform.position, Quaternion.identity) as GameObject;
		effectD.SetActive(true);
		
		shrt.SetCameraPivotForBoss("BossTeemoVayne");
		
		for (float i = 0f; i < 1f; i += Time.deltaTime)
		{
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0f;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 200f * Time.deltaTime);
			
			yield return null;
		}
		
		myDeflecterShield.SetActive(false);
		
		myAnimator.enabled = true;
		
		// Builds the dissolve effects that Blink and Die rely on; only the gun part dissolves in
		// here.
		myDissolveEffects = new DissolveEffect[2];
		
		myDissolveEffects[0] = myAnimator.transform.Find("Bip01/uni_trooper").GetComponent<DissolveEffect>();
		myDissolveEffects[1] = myAnimator.transform.Find("dummy_gun").GetComponent<DissolveEffect>();
		
		myDissolveEffects[1].StartDo(0.4f, 1f, 0.2f);
		
		yield return new WaitForSeconds (1f);
		
		combos = 0;
		
		playingActionName = string.Empty;
	}
	
	private void StartFly()
	{
		StartCoroutine("Fly");
	}

	IEnumerator Fly()
	{
		playingActionName = "Fly";
		
		float maxHeight = 10f;
		
		moveSpeed = 0f;
		rotateSpeed = 0f;
		strafeSpeed = 0f;
		strafeFactor = 0;
		
		myShootableObject.LockOffMe ();
		myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = float.PositiveInfinity;
		myDeflecterShield.SetActive(true);
		
		myAnimator.SetInteger ("codeNumber", 4);
		
		transform.Find ("FlyEffect").particleSystem.Play(true);
		
		myAudio.PlayOneShot(audioClips[1]);
		
		// Starts the bob; WaveFlyOffset zeroes flyOffsetResetDuration first, so it keeps bobbing
		// until landing sets that field again.
		StartCoroutine(WaveFlyOffset ());
		
		float duration = 0.4f;
		
		// A short hop first: 0 to 2 units in 0.4 seconds, back down in 0.6 seconds, then a climb
		// to 10 units in 0.6 seconds, turning toward the player throughout.
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			flyHeight = 2 * i / duration;
			
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
			
			yield return null;
		}
		
		flyHeight = 2f;
		
		myAudio.PlayOneShot(audioClips[1]);
		
		duration = 0.6f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			flyHeight = 2 - 2 * i / duration;
			
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);

			yield return null;
		}
		
		flyHeight = 0f;
		
		myAudio.PlayOneShot(audioClips[1]);
		
		shrt.myAudio_effect.PlayOneShot(audioClips[2]);
		
		duration = 0.6f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			flyHeight = maxHeight * i / duration;
			
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
			yield return null;
		}
		
		flyHeight = maxHeight;
		
		if (theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			shrt.SetCameraPivotForBoss("BossRoom");
		}
		else
		{
			shrt.SetCameraPivotForBoss("Platform");
		}
		
		// The airborne volley is 10 shots 0.4 seconds apart (4 seconds); in phase 4 it is 15 shots
		// 0.2 seconds apart (3 seconds).
		int shootMax = 10;
		
		float shootDelay = 0.4f;
		
		if (phaseNumber == 4)
		{
			shootMax = 15;
			
			shootDelay = 0.2f;
		}
		
		for (int i = 0; i < shootMax; i++)
		{
			ShootPhaseBallB ();
			
			yield return new WaitForSeconds (shootDelay);
		}
		
		// Tells WaveFlyOffset to ease the bob to zero over 0.4 seconds.
		flyOffsetResetDuration = 0.4f;
		
		shrt.SetCameraPivotForBoss("BossTeemoVayne");
		
		// The landing spot directly below is marked with a range-6 warning lasting 1 second.
		Vector3 landPosition = transform.position;
		landPosition.y = 0f;
		
		GameObject effect_warningB = Instantiate(theOne.oneThis.gos[11], landPosition + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		effect_warningB.SetActive(true);
		
		GameObject effect_warningRangeB = Instantiate(theOne.oneThis.gos[12], landPosition + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 6f;
		effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
		effect_warningRangeB.SetActive(true);
		
		transform.Find ("FlyEffect").particleSystem.Play(true);
		
		duration = 0.2f;
		
		// Descends from 10 to 6 units in 0.2 seconds, then from 6 to 0 in another 0.2 seconds.
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			flyHeight = maxHeight - maxHeight * 0.4f * i / duration;
			
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 200f * Time.deltaTime);
			yield return null;
		}
		
		flyHeight = maxHeight * 0.6f;
		
		myAnimator.SetInteger ("codeNumber", 0);
		
		duration = 0.2f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			flyHeight = maxHeight * 0.6f - maxHeight * 0.6f * i / duration;
			
			Vector3 direction = shrt.myTransform.position - transform.position;
			direction.y = 0;
			direction.Normalize();
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 100f * Time.deltaTime);
			yield return null;
		}
		
		flyHeight = 0f;
		
		StartCoroutine(shrt.ShakeScreen(1f, 0.6f));
		
		// On landing the screen shakes and the shooter root checks a shock area of size 2 around
		// the boss.
		shrt.IfInShockArea(transform.position, 2f);
		
		myAudio.PlayOneShot(audioClips[7]);
		
		yield return new WaitForSeconds (0.4f);
		
		// In phase 4 the shield stays up with 2% of max HP, for example 200 of 10000, until
		// RepeatDo switches it off before the next flight; in other phases it drops now.
		if (phaseNumber == 4)
		{
			myDeflecterShield.GetComponent<Effect_deflecterShield>().hitPoint = hitPointMax* 0.02f;
		}
		else
		{
			myDeflecterShield.SetActive(false);
		}
		
		combos = 0;
		
		playingActionName = string.Empty;
	}
	
	IEnumerator WaveFlyOffset()
	{
		flyOffsetResetDuration = 0f;
		
		float degree = 0f;
		
		while (flyOffsetResetDuration == 0f)
		{
			// Advances 120 degrees per second, so one full bob takes 3 seconds.
			degree += 120f * Time.deltaTime;
			
			if (degree > 360f)
			{
				degree -= 360f;
			}
			
			float radian = degree * Mathf.Deg2Rad;
			
			flyOffset = (float)Mathf.Sin(radian);
			
			yield return null;
		}
		
		// Eases linearly from wherever the bob stopped down to zero.
		float fromOffset = flyOffset;
		
		for (float i = 0f; i < flyOffsetResetDuration; i += Time.deltaTime)
		{
			flyOffset = Mathf.Lerp(fromOffset, 0f, (float)i / flyOffsetResetDuration);
			
			yield return null;
		}
		
		flyOffset = 0f;
	}
	
	IEnumerator DecaySlayMob(GameObject go, float delay)
	{
		yield return new WaitForSeconds (delay);
		
		// Renderer.material returns a per-renderer material instance, so the fade affects only
		// this object.
		Material thisMaterial = go.GetComponentInChildren<SkinnedMeshRenderer>().material;
		
		GameObject effect_ashDisappear0 = theOne.oneThis.gos[21];
		
		GameObject effect_ashDisappear = Instantiate
		(
			effect_ashDisappear0,
			go.transform.TransformPoint(Vector3.forward * 1f),
			effect_ashDisappear0.transform.rotation
		) as GameObject;
		
		effect_ashDisappear.particleSystem.Play();
		
		Color fromColor = thisMaterial.color;
		
		float duration = 2f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			thisMaterial.color = Color.Lerp(fromColor, Color.black, (float)i / duration);
			
			yield return null;
		}
		
		// The shader is switched so the alpha fade to clear can show; the first fade only darkens
		// toward black.
		thisMaterial.shader = Shader.Find("Transparent/Diffuse");
		
		duration = 2f;
		
		for (float i = 0f; i < duration; i += Time.deltaTime)
		{
			thisMaterial.color = Color.Lerp(Color.black, Color.clear, (float)i / duration);

			yield return null;
		}
		
		thisMaterial.color = Color.clear;
		
		Destroy (effect_ashDisappear);
		
		Destroy (go);
	}

	private void StartDie()
	{
		StartCoroutine("Die");
	}

	IEnumerator Die()
	{
		// Set first so HitByGun ignores further hits while the death sequence runs.
		isDead = true;
		
		// Stops the phase script by name and freezes Update; an action already running is allowed
		// to finish first.
		StopCoroutine("RepeatDo");
		isRepeatDoing = false;
		
		while (playingActionName != string.Empty)
		{
			yield return new WaitForSeconds (0.2f);
		}

		myShootableObject.LockOffMe ();
		// Removes the shootable component so the boss can no longer be targeted or hit.
		Destroy (myShootableObject);
		
		shrt.SetCameraPivotForBossFinale(transform);
		shrt.StartBGMFadeOut(1f);
		
		myAnimator.SetInteger ("codeNumber", 5);
		
		myAudio.PlayOneShot(audioClips[0]);
		
		ParticleSystem deathSparkEffect = transform.Find("DeathSparkEffect").particleSystem;
		
		deathSparkEffect.Play(true);
		
		// A dissolve flicker: fade out and back once over 2 seconds, then four quicker pulses 0.4
		// seconds apart, then a final fade.
		for (int i = 0; i < 1; i++)
		{
			myDissolveEffects[0].StartDo(0.7f, 0.3f, 0.4f);
			myDissolveEffects[1].StartDo(0.7f, 0.3f, 0.4f);
			
			yield return new WaitForSeconds (1f);
			
			deathSparkEffect.Play(true);
			
			myDissolveEffects[0].StartDo(0.3f, 0.7f, 0.4f);
			myDissolveEffects[1].StartDo(0.3f, 0.7f, 0.4f);
			
			yield return new WaitForSeconds (1f);
			
			deathSparkEffect.Play(true);
		}

		for (int i = 0; i < 4; i++)
		{
			myDissolveEffects[0].StartDo(0.3f, 0.7f, 0.8f);
			myDissolveEffects[1].StartDo(0.3f, 0.7f, 0.8f);
			
			yield return new WaitForSeconds (0.4f);
			
			deathSparkEffect.Play(true);
		}
		
		myDissolveEffects[0].StartDo(0.7f, 1f, 0.4f);
		myDissolveEffects[1].StartDo(0.7f, 1f, 0.4f);
		
		// Drops 3 to 5 item cases, 0.2 seconds apart, since the upper bound is excluded.
		int items = Random.Range (3, 6);
		
		for (int i = 0; i < items; i++)
		{
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position);
			
			yield return new WaitForSeconds (0.2f);
		}

		deathSparkEffect.Play(true);
		
		shrt.GetExperiencePoint((int)BossExperiencePoint);
		
		shrt.SetCameraPivotForBoss("BossTeemoVayne");
		
		// The clear event depends on game mode; both objects are looked up by name under "Events".
		if (theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			GameObject.Find ("Events").transform.Find("BossClear").GetComponent<EAP_Random>().Do ();
		}
		else
		{
			GameObject.Find ("Events").transform.Find("Clear").GetComponent<EAP_Up1>().Do ();
		}
	}
	
	void OnDestroy()
	{
		// Destroys the HP label's grandparent object, taking the whole HP bar display with it.
		if (myHPUILabel != null)
		{
			Destroy (myHPUILabel.transform.parent.parent.gameObject);
		}
		
		oneThis = null;
	}

}
