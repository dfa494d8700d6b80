/*
 * Drives a stage boss in two stages. First it swims along waypoints taken from the waypoint
 * manager, with each waypoint changing its speed, depth, turning and ground-breaking attack. After
 * the last waypoint it runs a scripted emergence and then a looping fight. Update follows the path
 * and turns hit points into a fight phase. The BossPlay coroutine picks an attack pattern whenever
 * the shared state field is none, and LateUpdate advances that pattern each frame from two timers
 * and the animator's state tag, handing the state back as none when done. Damage only counts once
 * BossPlay has built the health bar, and a phase of zero ends the loop and runs the death
 * sequence.
 */
using UnityEngine;
using System.Collections;

public class Leviathan : MonoBehaviour {
	theOne one;
	shooterRoot shRt;
	
	public Transform charaModelTransform;
	Animator myAnimator;
	public SkinnedMeshRenderer myRenderer;
	
	/// <summary>
	/// Forward speed in units per second along the path; each reached waypoint replaces it with its
	/// wannaSpeed.
	/// </summary>
	float moveSpeed = 6f;
	internal bool isStopMove;
	/// <summary>
	/// Target height: Update climbs at 5 units per second when more than 1 unit below it, sinks at
	/// 2 when more than 1 above it, and holds inside that band.
	/// </summary>
	float wannaPositionY = -6f;
	simpleRotate mySimpleRotate;
	/// <summary>
	/// Scales the per-frame turn toward the next waypoint; at 0, as Initialize sets it, the Lerp
	/// factor is zero and the heading stays fixed until a reached waypoint supplies a value.
	/// </summary>
	float rotatingMultiplier;
	
	public GameObject effect_waterSplash;
	public GameObject effect_waterSplashB0;
	
	bool isAttacking;
	/// <summary>
	/// Copied from each reached waypoint; while above 0, Update sends ForceToUp pulses ahead of the
	/// body, and above 20 the pulses come faster, the spin is faster and each pulse adds a splash.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat attackPower;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat timeTo_StopAttack;
	/// <summary>
	/// Time.time after which the next pulse may fire: now plus 0.5 s when attackPower is above 20,
	/// plus 1 s otherwise.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat timeTo_ForceToUp;
	
	public GameObject effect_sparks0;
	
	public GameObject effect_warning0;
	internal Leviathan_waypoint[] myWPs;
	/// <summary>
	/// Index of the next waypoint to reach; when it equals the array length the path is finished
	/// and the fight starts.
	/// </summary>
	int count_waypoints;
	AudioSource myAudio;
	public AudioClip audio_splash;
	public AudioClip audio_crashA, audio_crashB, audio_crashC;
	public AudioClip audio_howl;
	public AudioClip audio_howlB;

	/// <summary>
	/// Set by BossPlay before its first yield, so Update starts that coroutine once; it also gates
	/// the phase evaluation.
	/// </summary>
	internal bool isStarted_BossPlay;
	AirWallsControl myAirWallsControl;
	
	/// <summary>
	/// Each value equals the integer written to the animator's patternNumber for that pattern (a 1,
	/// ar 11, b 2, c 3, d 4); none means BossPlay may choose the next attack.
	/// </summary>
	enum AttackPatternState {
		none = 0, a = 1, ar = 11, b = 2, c = 3, d = 4
	}
	AttackPatternState currentAttackPatternState = AttackPatternState.none;
	/// <summary>
	/// 0 dying, 1 at or above four fifths of max HP, 2 at or above two fifths, 3 below; written
	/// each frame by Update during the fight and read by BossPlay when choosing.
	/// </summary>
	int phaseNumberOfBossPlay = 1;
	
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat hitPoint;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat maxHitPoint;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BossExperiencePoint;
	/// <summary>
	/// Both UI references stay null until BossPlay builds the boss health bar, and DamageMe ignores
	/// hits until then.
	/// </summary>
	UISprite myHPUIFilledSprite;
	StringLabel myHPStringLabel;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat damageA, damageB, damageC;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat evasionRate;
	
	/// <summary>
	/// Animator state tag from the previous LateUpdate; patterns treat a change to a nonzero tag as
	/// the end of an animation cycle. Zeroed whenever a pattern starts.
	/// </summary>
	int tagHash;
	/// <summary>
	/// countAttack counts cycles or spawns within the running pattern; countAttackMax is the limit
	/// chosen when that pattern starts.
	/// </summary>
	int countAttack, countAttackMax;
	/// <summary>
	/// Advanced together every LateUpdate; patterns reset them separately to schedule warnings and
	/// shots.
	/// </summary>
	float elapsedTimeOfAttackA, elapsedTimeOfAttackB;
	public Transform[] clawTransforms;
	public Collider[] armColliders;
	public Collider myCollider;
	Collider upperCollider;
	
	public GameObject projectile0;
	/// <summary>
	/// Twelve fixed slots filled through AddFinalSteelBlock; PatternCStomp calls every slot and Die
	/// picks slots at random, so both expect all twelve filled.
	/// </summary>
	SteelBlock[] finalSteelBlocks;
	
	public GameObject effect_patternAHit0;
	/// <summary>
	/// Let each half of the claw warnings fire once per attack cycle; cleared when the cycle's
	/// animation ends.
	/// </summary>
	bool patternA_isWarnedA, patternA_isWarnedB;
	
	public GameObject[] mob0s;
	
	/// <summary>
	/// True while FragInMeB's flash runs; FragInMe ignores every hit in that time, including the
	/// smaller 1000 damage.
	/// </summary>
	bool isFragInMeing;
	/// <summary>
	/// Set by EarlyDie; stops Update from starting it again and makes patterns a and ar stop at
	/// their next cycle end.
	/// </summary>
	bool isDieing;
	
	// the level's Leviathan: the player holds it, and it waits hidden at the start of its way until the stage's event shows it
	void Awake () {
		one = theOne.oneThis;
		// Initialize reads the waypoint manager, so that manager must already exist; the object is
		// then deactivated, so Update does not run until it is enabled again.
		one.oneShooterRoot.goLeviathan = gameObject;
		Initialize();
		gameObject.SetActive(false);
	} //Awake
	
	void Start () {
		myAnimator = charaModelTransform.GetComponent<Animator>();
		upperCollider = myCollider.transform.Find("collider_upper_body").collider;
		myAudio = transform.FindChild("audio").audio;
		mySimpleRotate = GetComponentInChildren<simpleRotate>();
		
		myAirWallsControl = GameObject.Find("AirWalls").GetComponent<AirWallsControl>();
		
		one = theOne.oneThis;
		shRt = one.oneShooterRoot;
		
		// Loads the boss values for the current stage level; BossPlay later resets hitPoint to
		// maxHitPoint when the fight begins.
		BossAllParameter.LeviathanSet(this, theOne.oneThis.oneShooterRoot.NowStageLevel);
		
		// Started by name because BossPlay stops it with StopCoroutine("RepeatSoundSplash"), which
		// only stops coroutines started by string.
		StartCoroutine("RepeatSoundSplash");
	} //Start
	
	/// <summary>
	/// Puts the boss on the first waypoint facing world forward and restores the starting speed,
	/// depth and zero turning, with waypoint 0 as the first target.
	/// </summary>
	public void Initialize () {
		myWPs = Leviathan_waypoint_manager.oneThis.theWPs;
		
		transform.position = myWPs[0].transform.position;
		transform.rotation = Quaternion.LookRotation(Vector3.forward);
		
		count_waypoints = 0;
		
		moveSpeed = 6f;
		rotatingMultiplier = 0f;
		wannaPositionY = -6f;
	} //Initialize
	
	void Update () {
		// Flattened copy used for aiming and for the arrival check, so the body's depth does not
		// tilt the heading; the waypoint's own position is used unflattened.
		Vector3 thisPositionHorizontal = transform.position;
		thisPositionHorizontal.y = 0f;
		
		if(count_waypoints >= myWPs.Length) {
			if(!isStarted_BossPlay) {
				StartCoroutine(BossPlay());
			}
		} else {
			if(!isStopMove) {
				// Lerp factor = moveSpeed * rotatingMultiplier * deltaTime; e.g. speed 6 and
				// multiplier 0.5 at 60 fps turns 0.05 of the remaining angle per frame.
				Quaternion wannaRotation = Quaternion.LookRotation(myWPs[count_waypoints].transform.position - thisPositionHorizontal);
				transform.rotation = Quaternion.Lerp(transform.rotation, wannaRotation, moveSpeed * rotatingMultiplier * Time.deltaTime);
				
				transform.Translate(Vector3.forward *moveSpeed * Time.deltaTime);
			}
			
			// Within 1 unit of the target height nothing happens, which stops the body from
			// oscillating around it.
			if(Mathf.Abs(transform.position.y - wannaPositionY) < 1f) {
			} else if(transform.position.y < wannaPositionY) {
				transform.Translate(Vector3.up * 5f * Time.deltaTime);
			} else {
				transform.Translate(-Vector3.up * 2f * Time.deltaTime);
			}
			
			// Arrival within 1 unit copies the waypoint's movement values, then advances the
			// index, so at most one waypoint is consumed per frame.
			if(Vector3.Distance(thisPositionHorizontal, myWPs[count_waypoints].transform.position) < 1f) {
				moveSpeed = myWPs[count_waypoints].wannaSpeed;
				wannaPositionY = myWPs[count_waypoints].wannaPositionY;
				rotatingMultiplier = myWPs[count_waypoints].rotatingMultiplier;
				if(myWPs[count_waypoints].mustHowl) myAudio.PlayOneShot(audio_howlB);
				
				// Spin speed changes only on a transition: starting to attack picks 500 for power
				// above 20 or 200 otherwise, stopping sets 0, and a change between two positive
				// powers keeps the old spin.
				if(myWPs[count_waypoints].attackPower > 0f) {
					if((float)attackPower <= 0f) {
						if(myWPs[count_waypoints].attackPower > 20f) {
							mySimpleRotate.rotateSpeedY = 500f;
						} else {
							mySimpleRotate.rotateSpeedY = 200f;
						}
					}
				} else if((float)attackPower > 0f) {
					mySimpleRotate.rotateSpeedY = 0f;
				}
					
				attackPower = myWPs[count_waypoints].attackPower;
				
				// Starts each break and sound trigger listed on this waypoint as coroutines on
				// this object.
				for(int i=0; i<myWPs[count_waypoints].theBPs.Length; i++) {
					StartCoroutine(myWPs[count_waypoints].theBPs[i].BreakIt());
				}
				
				for(int i=0; i<myWPs[count_waypoints].theSPs.Length; i++) {
					StartCoroutine(myWPs[count_waypoints].theSPs[i].SoundIt(false));
				}
				
				count_waypoints++;
			} //if(Vector3.Distance <
		} //if count_waypoints
		
		// Pulse 5 units ahead of the body at height -1.5; e.g. power 30 fires every 0.5 s, power
		// 10 every 1 s.
		if((float)attackPower > 0f) {
			if(Time.time > timeTo_ForceToUp) {
				Vector3 position = transform.position + transform.forward * 5f;
				position.y = -1.5f;
				StartCoroutine(ForceToUp(position));
				if((float)attackPower > 20f) {
					timeTo_ForceToUp = Time.time + 0.5f;
				} else {
					timeTo_ForceToUp = Time.time + 1f;
				}
			}
		} else {
			
		} //if attackpower
		
		// With maxHitPoint 1000: HP 850 is phase 1, 600 is phase 2, 300 is phase 3, and 0 starts
		// EarlyDie, whose isDieing flag keeps this block from running again.
		if(!isDieing && (isStarted_BossPlay)) {
			if((float)hitPoint <= 0f) {
				phaseNumberOfBossPlay = 0; // early die
				StartCoroutine(EarlyDie());
			} else if((float)hitPoint < (float)maxHitPoint * 2f / 5f) {
				phaseNumberOfBossPlay = 3; // mad
			} else if((float)hitPoint < (float)maxHitPoint * 4f / 5f) {
				phaseNumberOfBossPlay = 2; // angry
			} else {
				phaseNumberOfBossPlay = 1; // normal
			} //if(hitPoint
		}
		
	} //Update
	
	/// <summary>
	/// Runs after animation has updated, so the layer 0 state tag read here reflects this frame;
	/// the tag is stored at the end for the next frame's comparison.
	/// </summary>
	void LateUpdate () {
		AnimatorStateInfo mAnimatorStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
		int currentTagHash = mAnimatorStateInfo.tagHash;
		elapsedTimeOfAttackA = elapsedTimeOfAttackA + Time.deltaTime;
		elapsedTimeOfAttackB = elapsedTimeOfAttackB + Time.deltaTime;
		
		switch(currentAttackPatternState) {
		case AttackPatternState.none:
			
			break;
			
		case AttackPatternState.a:
			
			// After a cycle end resets patternNumber to 0 and the timers, the next frame with a
			// positive timer starts the animation again with arm colliders off.
			if(elapsedTimeOfAttackA > 0f && myAnimator.GetInteger("patternNumber") != 1) { // start anim
				ArmCollidersOnOff(false);
				myAnimator.SetInteger("patternNumber", 1);
			}
			if(elapsedTimeOfAttackA > 0.6f && !patternA_isWarnedA) { // warn different 1
				PatternAWarn(clawTransforms[0].position, 0);
				PatternAWarn(clawTransforms[0].GetChild(0).position, 0);
				PatternAWarn(clawTransforms[0].GetChild(1).position, 0);
				
				PatternAWarn(clawTransforms[2].position, 0);
				PatternAWarn(clawTransforms[2].GetChild(0).position, 0);
				PatternAWarn(clawTransforms[2].GetChild(1).position, 0);
				patternA_isWarnedA = true;
			}
			// Wraps at 1.3 s; the warned flag keeps the 0.6 s warning from repeating within the
			// same cycle.
			if(elapsedTimeOfAttackA > 1.3f) elapsedTimeOfAttackA = 0f;
			
			// Both timers are zeroed together and grow by the same deltaTime, so they stay exactly
			// equal until B resets past 0.7 s; this block therefore fires the second claw pair's
			// warning on the first frame of a cycle and then goes quiet.
			if(elapsedTimeOfAttackA == elapsedTimeOfAttackB) {  // same as
				if(elapsedTimeOfAttackA > 0f && !patternA_isWarnedB) { // warn different 0
					PatternAWarn(clawTransforms[1].position, 0);
					PatternAWarn(clawTransforms[1].GetChild(0).position, 0);
					PatternAWarn(clawTransforms[1].GetChild(1).position, 0);
					
					PatternAWarn(clawTransforms[3].position, 0);
					PatternAWarn(clawTransforms[3].GetChild(0).position, 0);
					PatternAWarn(clawTransforms[3].GetChild(1).position, 0);
					patternA_isWarnedB = true;
				}
				if(elapsedTimeOfAttackB > 0.7f) elapsedTimeOfAttackB = 0f;
			}
			
			// The first tag change only counts; each later one also tilts the body 60 degrees
			// about its forward axis, clears timers and warnings and restores the arm colliders
			// for the next cycle.
			if(currentTagHash != tagHash && currentTagHash != 0) { // if anim end
				if(countAttack > 0) {
					transform.Rotate(Vector3.forward * 60f);
					elapsedTimeOfAttackA = 0f;
					elapsedTimeOfAttackB = 0f;
					
					patternA_isWarnedA = false;
					patternA_isWarnedB = false;
					
					ArmCollidersOnOff(true);
					myAnimator.SetInteger("patternNumber", 0);
				}
				
				countAttack++;
				// E.g. countAttackMax 2: tag changes arrive at counts 0, 1 and 2, and the third
				// raises countAttack to 3, ending the pattern; isDieing ends it at the next change
				// instead.
				if(countAttack > countAttackMax || isDieing) {
					ArmCollidersOnOff(true);
					myAnimator.SetInteger("patternNumber", 0);
					currentAttackPatternState = AttackPatternState.none;
				}
			} //if(currentTagHash != tagHash
			break;
			
		case AttackPatternState.ar:
			
			if(elapsedTimeOfAttackA > 0f && myAnimator.GetInteger("patternNumber") != 1) { // start anim
				ArmCollidersOnOff(false);
				myAnimator.SetInteger("patternNumber", 11);
			}
			
			// Same flow as pattern a, but each warning is placed where the claws would be with
			// their pivot turned; the pivot is turned, sampled and turned back within this frame,
			// so the model never shows the turn.
			Transform clawPivotAC = transform.FindChild("clawPivotAC");
			Transform clawPivotBD = transform.FindChild("clawPivotBD");
			// Degrees of the sampled turn for the pivot of claws 0 and 2 and the pivot of claws 1
			// and 3.
			int clawRotateA = 40;
			int clawRotateB = 25;
			
			if(elapsedTimeOfAttackA > 0.6f && !patternA_isWarnedA) { // 비늘 예고 작은범위
				clawPivotAC.Rotate(Vector3.forward, 0 - clawRotateA);
				PatternAWarn(clawTransforms[0].position, 0);
				PatternAWarn(clawTransforms[0].GetChild(0).position, 0);
				PatternAWarn(clawTransforms[0].GetChild(1).position, 0);
				
				PatternAWarn(clawTransforms[2].position, 0);
				PatternAWarn(clawTransforms[2].GetChild(0).position, 0);
				PatternAWarn(clawTransforms[2].GetChild(1).position, 0);
				clawPivotAC.Rotate(Vector3.forward, clawRotateA);
				patternA_isWarnedA = true;
			}
			if(elapsedTimeOfAttackA > 1.3f) elapsedTimeOfAttackA = 0f;
			
			if(elapsedTimeOfAttackA == elapsedTimeOfAttackB) {  // same as
				if(elapsedTimeOfAttackA > 0f && !patternA_isWarnedB) { // 비늘 예고 작은범위
					clawPivotBD.Rotate(Vector3.forward, 0 - clawRotateB);
					PatternAWarn(clawTransforms[1].position, 0);
					PatternAWarn(clawTransforms[1].GetChild(0).position, 0);
					PatternAWarn(clawTransforms[1].GetChild(1).position, 0);
					
					PatternAWarn(clawTransforms[3].position, 0);
					PatternAWarn(clawTransforms[3].GetChild(0).position, 0);
					PatternAWarn(clawTransforms[3].GetChild(1).position, 0);
					clawPivotBD.Rotate(Vector3.forward, clawRotateB);
					patternA_isWarnedB = true;
				}
				if(elapsedTimeOfAttackB > 0.7f) elapsedTimeOfAttackB = 0f;
			}
			
			if(currentTagHash != tagHash && currentTagHash != 0) { // if anim end
				if(countAttack > 0) {
					// Tilts the opposite way from pattern a.
					transform.Rotate(Vector3.forward * -60f);
					elapsedTimeOfAttackA = 0f;
					elapsedTimeOfAttackB = 0f;
					
					patternA_isWarnedA = false;
					patternA_isWarnedB = false;
					
					ArmCollidersOnOff(true);
					myAnimator.SetInteger("patternNumber", 0);
				}
				
				countAttack++;
				if(countAttack > countAttackMax || isDieing) {
					ArmCollidersOnOff(true);
					myAnimator.SetInteger("patternNumber", 0);
					currentAttackPatternState = AttackPatternState.none;
				}
			} //if(currentTagHash != tagHash
			break;
			
		case AttackPatternState.b:
			
			// The timers start equal, so one shot fires 0.8 s in; resetting A makes them differ,
			// so this pattern fires no second shot.
			if(elapsedTimeOfAttackA == elapsedTimeOfAttackB) {
				if(elapsedTimeOfAttackA > 0.8f) {
					PatternBShoot();
					elapsedTimeOfAttackA = 0f;
				}
			} //if(elapsedTimeOfAttackA
			
			// Ends on the second tag change and restores the upper-body collider that was turned
			// off when the pattern began.
			if(currentTagHash != tagHash && currentTagHash != 0) {
				countAttack++;
				if(countAttack > 1) {
					upperCollider.gameObject.SetActive(true);
					myAnimator.SetInteger("patternNumber", 0);
					currentAttackPatternState = AttackPatternState.none;
				}
			} //if(currentTagHash != tagHash
			break;
			
		// Driven by PatternCStomp, which sets the state back to none itself.
		case AttackPatternState.c:
			
			break;
			
		case AttackPatternState.d:
			
			// One mob every 0.2 s while countAttack is at most countAttackMax; with the limit of 8
			// that is 9 spawns (counts 0 to 8), the first also playing the throw-up effect.
			if(elapsedTimeOfAttackA > 0.2f && countAttack <= countAttackMax) {
				if(countAttack == 0) {
					ParticleSystem effect_throwUp = transform.FindChild("effect_throwUp").particleSystem;
					effect_throwUp.Play();
				}
				PatternDSpawn();
				elapsedTimeOfAttackA = 0f;
				countAttack++;
			} //if(elapsedTimeOfAttackA
			
			// B is never reset in this pattern, so it lasts at least 5 s from its start and ends
			// only after every spawn.
			if(elapsedTimeOfAttackB > 5f && countAttack > countAttackMax) {
				upperCollider.gameObject.SetActive(true);
				myAnimator.SetInteger("patternNumber", 0);
				currentAttackPatternState = AttackPatternState.none;
			} //if(elapsedTimeOfAttackB
			break;
			
		default:
			Debug.Log("error");
			break;
		} //switch(currentAttackPatternState)
		
		tagHash = currentTagHash;
	} //LateUpdate
	
	/// <summary>
	/// Plays the splash clip every 1.1 to 2.1 s until BossPlay stops it.
	/// </summary>
	IEnumerator RepeatSoundSplash() {
		while(true) {
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(Random.Range(1.1f, 2.1f));
		}
	} //RepeatSoundSplash
	
	void HitByGun(Gun thisGun) {
		// Goes through DamageMe, so gun hits before the health bar exists change nothing.
		DamageMe(thisGun.DamageValue());
	} //HitByGun
	
	void HitByExplosion() {
		
	} //HitByExplosion
	
	/// <summary>
	/// Lowers HP, clamps it at 0 and updates the bar and label; e.g. HP 1234.7 of 5000 shows fill
	/// 0.24694 and the text "1234/5000", since the label uses the truncated integer.
	/// </summary>
	void DamageMe(float damage) {
		if(myHPStringLabel == null) return;
		
		hitPoint -= damage;
		if(hitPoint < 0f) hitPoint = 0;
		myHPUIFilledSprite.fillAmount = hitPoint/maxHitPoint;
		int i = (int)hitPoint;
		string tempText = i.ToString() + "/" + maxHitPoint.ToString();
		myHPStringLabel.SetText(tempText, 0);
	} //DamageMe
	
	/// <summary>
	/// Frees every rigidbody inside the sphere from kinematic control, then connects and pushes
	/// only the SteelBlocks with an impulse of exPower falling off over the radius.
	/// </summary>
	void ForceSimple(Vector3 position, float radius, float exPower) {
		Collider[] colliders = Physics.OverlapSphere(position, radius);
		for(int i=0; i<colliders.Length; i++) {
			if(colliders[i].attachedRigidbody != null) {
				colliders[i].attachedRigidbody.isKinematic = false;
				if(colliders[i].GetComponent<SteelBlock>() != null) {
					colliders[i].GetComponent<SteelBlock>().Connect();
					
					colliders[i].rigidbody.AddExplosionForce(exPower, position, radius, 0f, ForceMode.Impulse);
				}
			}
		}
	} //ForceSimple
	
	/// <summary>
	/// Breaks the floor ahead of the swimming body: breakable SteelBlocks within 2.5 units are
	/// freed, connected and pushed once with attackPower, and the player is flagged if inside the
	/// sphere.
	/// </summary>
	IEnumerator ForceToUp(Vector3 position) {
		if(attackPower > 20f) {
			GameObject clone = Instantiate(effect_waterSplash, position - Vector3.up * 0f, Quaternion.identity) as GameObject;
			clone.SetActive(true);
		}
		
		bool isAnySteelHere = false;
		bool mustHitPlayer = false;
		
		Collider[] colliders = Physics.OverlapSphere(position, 2.5f);
		for(int i=0; i<colliders.Length; i++) {
			if(colliders[i].GetComponent<SteelBlock>() != null && !colliders[i].GetComponent<SteelBlock>().isUnbreakable) {
				isAnySteelHere = true;
				colliders[i].rigidbody.isKinematic = false;
				colliders[i].GetComponent<SteelBlock>().Connect();
				colliders[i].rigidbody.AddExplosionForce(attackPower, position, 2.5f, 0f, ForceMode.Impulse);
			}
			if(colliders[i].GetComponent<shooterRoot>() != null) {
				mustHitPlayer = true;
			}
		} //for i
		
		// With no breakable steel in range there is no knock-up, no sound and no second push.
		if(!isAnySteelHere) yield break;
		
		if(mustHitPlayer) shRt.KnockUp(1f);
		
		StartCoroutine(SoundCrashRandomly(position));
		yield return new WaitForSeconds(Random.Range(0.8f, 1.2f));
		
		// Entries may have been destroyed during the wait, and Unity's null comparison skips them;
		// the second push uses the current attackPower doubled, radius 5 and an upward modifier of
		// 1.
		for(int i=0; i<colliders.Length; i++) {
			if(colliders[i] != null && colliders[i].GetComponent<SteelBlock>() != null && !colliders[i].GetComponent<SteelBlock>().isUnbreakable) {
				colliders[i].rigidbody.AddExplosionForce(attackPower * 2f, position, 5f, 1f, ForceMode.Impulse);
			}
		}
		StartCoroutine(SoundCrashRandomly(position));
	} //ForceToUp
	
	/// <summary>
	/// Scripted emergence followed by the endless pattern loop; the loop only leaves through phase
	/// 0, which then runs Die.
	/// </summary>
	IEnumerator BossPlay() {
		// If the player is already dead the boss just disappears and no fight starts.
		if(shRt.isDead) {
			gameObject.SetActive(false);
			yield break;
		}
		
		isStarted_BossPlay = true;
		
		// Fixed emergence point under the arena, pointed upward with the spin stopped.
		Vector3 wannaPosition = new Vector3(-3.3f, -30f, -12.3f);
		transform.position = wannaPosition;
		
		transform.eulerAngles = new Vector3(270f, 50f, 0f);
		mySimpleRotate.rotateSpeedY = 0f;
		charaModelTransform.localEulerAngles = new Vector3(90f, 0f, 0f);
		transform.FindChild("effect_waterSplashSmallB").gameObject.SetActive(false);
		
		hitPoint = maxHitPoint;
		
		StopCoroutine("RepeatSoundSplash");
		
		// The howl plays from the player's position, and after 4 s the audio child returns to the
		// boss.
		myAudio.transform.position = shRt.myTransform.position;
		myAudio.PlayOneShot(audio_howlB);
		yield return new WaitForSeconds(4f);
		myAudio.transform.localPosition = Vector3.zero;
		// Height segments join end to end: -30 to -22, -22 to -10, -10 to 5, 5 to 9, 9 to 10, 10
		// to 6, 6 to -2, then -2 to 0, so the rise, overshoot and settle have no jumps.
		for(float f=0f; f<0.4f; f+=Time.deltaTime) {
			wannaPosition.y = -30f + f * 20f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		
		myAnimator.SetBool("mustGoToUp", true);
		for(float f=0f; f<0.3f; f+=Time.deltaTime) {
			wannaPosition.y = -22f + f * 40f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(SpecialSplash(new Vector3(-3.3f, 0f, -12.3f)));
		Vector3 position0 = transform.position; position0.y = 0f;
		// Shock area of radius 4 where the body breaks the surface, measured at height 0.
		shRt.IfInShockArea(position0, 4f);
		for(float f=0f; f<0.3f; f+=Time.deltaTime) {
			wannaPosition.y = -10f + f * 50f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		
		myAudio.PlayOneShot(audio_crashB);
		StartCoroutine(shRt.ShakeScreen(1f, 0.5f));
		StartCoroutine(SpecialFirework(new Vector3(-3.3f, 2f, -12.3f)));
		for(float f=0f; f<0.2f; f+=Time.deltaTime) {
			wannaPosition.y = 5f + f * 20f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		for(float f=0f; f<0.2f; f+=Time.deltaTime) {
			wannaPosition.y = 9f + f * 5f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		// Body and arm colliders become hittable only at the top of the leap.
		myCollider.gameObject.SetActive(true);
		for(int i=0; i<armColliders.Length; i++) armColliders[i].gameObject.SetActive(true);
		for(float f=0f; f<0.2f; f+=Time.deltaTime) {
			wannaPosition.y = 10f - f * 20f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		// Shock areas of radius 2 under the first four arm colliders, so at least four must be
		// assigned.
		for(int i=0; i<4; i++) {
			position0 = armColliders[i].transform.position; position0.y = 0f;
			shRt.IfInShockArea(position0, 2f);
		}
		for(float f=0f; f<0.2f; f+=Time.deltaTime) {
			wannaPosition.y = 6f - f * 40f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		
		myAudio.PlayOneShot(audio_crashC);
		StartCoroutine(shRt.ShakeScreen(1f, 1f));
		StartCoroutine(SpecialFirework(new Vector3(-3.3f, 2f, -12.3f)));
		for(float f=0f; f<0.2f; f+=Time.deltaTime) {
			wannaPosition.y = -2f + f * 10f;
			transform.position = wannaPosition;
			yield return new WaitForEndOfFrame();
		}
		wannaPosition.y = 0f;
		transform.position = wannaPosition;
		StartCoroutine(shRt.RotateCameraPivot_Leviathan(300f, 5f));
		
		yield return new WaitForSeconds(2f);
		
		myAnimator.SetBool("mustGoToUp", false);
		
		yield return new WaitForSeconds(1f);
		
		myAudio.PlayOneShot(audio_howlB);
		
		yield return new WaitForSeconds(1.5f);
		
		myAnimator.SetBool("mustGoToUp", true);
		
		yield return new WaitForSeconds(2f);
		
		// Builds the boss health bar titled with the second boss name string; from here on
		// DamageMe counts hits.
		GameObject uiSet_Boss = shRt.SetUISet_Boss(one.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[1]);
		myHPUIFilledSprite = uiSet_Boss.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		myHPStringLabel = uiSet_Boss.transform.Find("Top/Label_hitPoint").GetComponent<StringLabel>();
		myHPUIFilledSprite.fillAmount = hitPoint/maxHitPoint;
		myHPStringLabel.SetText(hitPoint.ToString() + "/" + maxHitPoint.ToString(), 0);
		
		yield return new WaitForSeconds(1f);

		// Step counter shared by phases 1 and 2, incremented before use so case 0 is never
		// reached. Phase 1 repeats 2,1,2,3,1; phase 2 repeats 2,3,4,2,1,3,1. The count carries
		// over when the phase changes.
		int pattern1 = 0;
		while(true) {
			if(currentAttackPatternState == AttackPatternState.none) {
				// One second before each choice; while a pattern runs the loop polls once a
				// second, so gaps between patterns are 1 to 2 s.
				yield return new WaitForSeconds(1f);
				int patternNumber = 0;
				switch(phaseNumberOfBossPlay) {
				case 1:
					pattern1++;
					switch(pattern1) {
					case 0:
						patternNumber = 1;
						break;
					case 1:
						patternNumber = 2;
						break;
					case 2:
						patternNumber = 1;
						break;
					case 3:
						patternNumber = 2;
						break;
					case 4:
						patternNumber = 3;
						break;
					default:
						pattern1 = 0;
						patternNumber = 1;
						break;
					} //switch(pattern1)
					break;
					
				case 2:
					pattern1++;
					switch(pattern1) {
					case 0:
						patternNumber = 1;
						break;
					case 1:
						patternNumber = 2;
						break;
					case 2:
						patternNumber = 3;
						break;
					case 3:
						patternNumber = 4;
						break;
					case 4:
						patternNumber = 2;
						break;
					case 5:
						patternNumber = 1;
						break;
					case 6:
						patternNumber = 3;
						break;
					default:
						pattern1 = 0;
						patternNumber = 1;
						break;
					} //switch(pattern1)
					break;
					
				case 3:
					// Uniform over patterns 1 to 5. When the mob count is high, a roll of 4 (mob
					// spawning) is rerolled over 1 to 4 and a second 4 becomes 5, so pattern 4 is
					// never chosen then.
					int random = UnityEngine.Random.Range(1,6);
					if(one.oneMobsManager.CountLiveMobs() > 10 || one.oneMobsManager.mobAsCount > 40) {
						if(random == 4) {
							random = UnityEngine.Random.Range(1, 5);
							if(random==4) {
								random = 5;
							}
						}
						one.oneMobsManager.NewArray();
					} //if(oneMobsManager.CountLiveMobs() > 10
					
					patternNumber = random;
					break;
					
				} //switch(phaseNumberOfBossPlay)
				
				// Phase 0 leaves patternNumber at 0, which breaks out of the while loop.
				if(patternNumber == 0) break;
				
				// Sets up the pattern state that LateUpdate or PatternCStomp then runs; a and ar
				// leave the animator to LateUpdate, while b and d set it here and hide the
				// upper-body collider.
				switch(patternNumber) {
				case 1:
					currentAttackPatternState = AttackPatternState.a;
					countAttack = 0;
					// Integer Range with exclusive upper bound: 1 to 3 cycles.
					countAttackMax = UnityEngine.Random.Range(1, 4);
					tagHash = 0;
					elapsedTimeOfAttackA = 0f;
					elapsedTimeOfAttackB = 0f;
					break;
				case 5:
					currentAttackPatternState = AttackPatternState.ar;
					countAttack = 0;
					countAttackMax = UnityEngine.Random.Range(1, 4);
					tagHash = 0;
					elapsedTimeOfAttackA = 0f;
					elapsedTimeOfAttackB = 0f;
					break;
				case 2:
					myAnimator.SetInteger("patternNumber", patternNumber);
					
					currentAttackPatternState = AttackPatternState.b;
					countAttack = 0;
					tagHash = 0;
					elapsedTimeOfAttackA = 0f;
					elapsedTimeOfAttackB = 0f;
					upperCollider.gameObject.SetActive(false);
					break;
				case 3:
					currentAttackPatternState = AttackPatternState.c;
					StartCoroutine(PatternCStomp());
					break;
				case 4:
					myAnimator.SetInteger("patternNumber", patternNumber);
					
					currentAttackPatternState = AttackPatternState.d;
					countAttack = 0;
					countAttackMax = 8;
					tagHash = 0;
					elapsedTimeOfAttackA = 0f;
					elapsedTimeOfAttackB = 0f;
					upperCollider.gameObject.SetActive(false);
					break;
					
				default:
					Debug.Log("error");
					break;
				} //switch(patternNumber)
				
			} else {
				yield return new WaitForSeconds(1f);
			} //if(currentAttackPatternState == AttackPatternState.none)
			
		} //while true
		
		StartCoroutine(Die());
	} //BossPlay
	
	/// <summary>
	/// Stores the block in the first empty of twelve slots, creating the array on the first call; a
	/// thirteenth block is dropped, and the same block passed twice takes two slots.
	/// </summary>
	public void AddFinalSteelBlock(SteelBlock aSteelBlock) {
		if(finalSteelBlocks == null) {
			finalSteelBlocks =  new SteelBlock[12];
		}
		
		for(int i=0; i<finalSteelBlocks.Length; i++) {
			if(finalSteelBlocks[i]==null) {
				finalSteelBlocks[i] = aSteelBlock;
				break;
			}
		}
	} //AddFinalSteelBlock
	
	/// <summary>
	/// Spawns a hit effect at the position with the prefab's rotation and SimpleFollow disabled,
	/// then arms its Explosion; code 0 uses damageA, code 1 uses damageC with longer and wider
	/// settings, and other codes keep the prefab's settings.
	/// </summary>
	void PatternAWarn(Vector3 position, int codeNumber) {
		GameObject clone = Instantiate(effect_patternAHit0, position, effect_patternAHit0.transform.rotation) as GameObject;
		clone.GetComponent<SimpleFollow>().enabled = false;
		
		switch(codeNumber) {
		case 0:
			clone.GetComponent<Explosion>().Set(0.4f, 10f, damageA * 0.5f, damageA, 1.2f, 1f, 1f, 1f, false, 1f);
			break;
		case 1:
			clone.GetComponent<Explosion>().Set(1.1f, 10f, damageC * 0.5f, damageC, 1.6f, 1f, 1f, 1f, false, 1f);
			break;
		default:	
			break;
		} //switch(codeNumber)
		
		clone.SetActive(true);
		clone.GetComponent<Explosion>().StartWarnAndDoIt();
	} //PatternAWarn
	
	void ArmCollidersOnOff(bool onOff) {
		for(int i=0; i<armColliders.Length; i++) {
			armColliders[i].gameObject.SetActive(onOff);
		}
	} //ArmColliderOnOff
	
	/// <summary>
	/// One projectile 5 units above the body, carrying damageB, with a howl.
	/// </summary>
	void PatternBShoot() {	
		Vector3 position = transform.position + Vector3.up * 5f;
		GameObject clone = Instantiate(projectile0, position, projectile0.transform.rotation) as GameObject;
		clone.SetActive(true);
		
		clone.GetComponent<Projectile_Leviathan>().StartShootMe(damageB);
		
		myAudio.PlayOneShot(audio_howlB);
	} //PatternBShoot
	
	/// <summary>
	/// Warns twelve claw points, stomps and turns the body by a random step, then shakes every
	/// final steel block, knocks the player up and shakes the screen.
	/// </summary>
	IEnumerator PatternCStomp() {
		yield return new WaitForSeconds(0.5f);
		
		Vector3 position = transform.position;
		
		// random is -1, 0 or 1; the pivot turns are 20+25r and 35+25r, so -5 and 10, 20 and 35, or
		// 45 and 60 degrees.
		int random = Random.Range(-1,2);
		Vector3[] hitPositions = new Vector3[12];
		Transform clawPivotAC = transform.FindChild("clawPivotAC");
		Transform clawPivotBD = transform.FindChild("clawPivotBD");
		
		clawPivotAC.Rotate(Vector3.forward, 20 + 25 * random);
		clawPivotBD.Rotate(Vector3.forward, 35 + 25 * random);
		hitPositions[0] = clawTransforms[0].position;
		hitPositions[1] = clawTransforms[1].position;
		hitPositions[2] = clawTransforms[2].position;
		hitPositions[3] = clawTransforms[3].position;
		hitPositions[4] = clawTransforms[0].GetChild(0).position;
		hitPositions[5] = clawTransforms[1].GetChild(0).position;
		hitPositions[6] = clawTransforms[2].GetChild(0).position;
		hitPositions[7] = clawTransforms[3].GetChild(0).position;
		hitPositions[8] = clawTransforms[0].GetChild(1).position;
		hitPositions[9] = clawTransforms[1].GetChild(1).position;
		hitPositions[10] = clawTransforms[2].GetChild(1).position;
		hitPositions[11] = clawTransforms[3].GetChild(1).position;
		
		// Turns the pivots back, so only the sampled positions keep the offset.
		clawPivotAC.Rotate(Vector3.forward, -20 - 25 * random);
		clawPivotBD.Rotate(Vector3.forward, -35 - 25 * random);
		
		for(int i=0; i<12; i++) PatternAWarn(hitPositions[i], 1);
		
		yield return new WaitForSeconds(0.5f);
		myAnimator.SetInteger("patternNumber", 3);
		
		yield return new WaitForSeconds(0.5f);
		for(float f=0f; f<0.5f; f+=Time.deltaTime) {
			// 50 degrees per second times random for 0.5 s, roughly 25 degrees; random 0 gives no
			// turn.
			transform.Rotate(Vector3.forward * 50f * (float)random * Time.deltaTime);
			yield return null;
		}
		
		for(int i=0; i<4; i++) {
			// Splash halfway between each arm and the body, 7 units down.
			Vector3 wannaPosition = armColliders[i].transform.position + (transform.position - armColliders[i].transform.position) * 0.5f - Vector3.up * 7f;
			Splash(wannaPosition);
		} // for i
		
		yield return new WaitForSeconds(0.1f);
		for(int i=0; i<finalSteelBlocks.Length; i++) {
			finalSteelBlocks[i].StartSimpleVibrate(600f, 12f, 0.05f, false);
		} //for i
		
		// Knock-up and shake apply regardless of where the player stands.
		shRt.KnockUp(1f);
		StartCoroutine(shRt.ShakeScreen(1f, 0.5f));
		
		myAnimator.SetInteger("patternNumber", 0);
		// The state goes back to none before the final 0.6 s of shaking, so BossPlay may pick the
		// next pattern meanwhile.
		currentAttackPatternState = AttackPatternState.none;
		
		yield return new WaitForSeconds(0.6f);
		
		for(int i=0; i<finalSteelBlocks.Length; i++) {
			finalSteelBlocks[i].StartSimpleVibrate(50f, 1f, 0.06f, false);
		} //for i
	} //PatternCStomp
	
	/// <summary>
	/// Adds one hostile mob only while mobAsCount is under 50. Its index is the count before
	/// AddMob, the navigation agent is off before activation, and its ThrowCorpse coroutine runs on
	/// this object.
	/// </summary>
	void PatternDSpawn() {
		if(one.oneMobsManager.mobAsCount < 50) {
			GameObject myClone = Instantiate(mob0s[Random.Range(0, mob0s.Length)], transform.position + Vector3.up * 5f, Quaternion.identity) as GameObject;
			Mob tempMob = myClone.GetComponent<Mob>();
			tempMob.indexNumber = one.oneMobsManager.mobAsCount;
			one.oneMobsManager.AddMob(myClone.transform, 1);
			
			tempMob.textureNumber = UnityEngine.Random.Range(0, 3);
			tempMob.isInitiallyHostile = true;
			
			myClone.GetComponent<NavMeshAgent>().enabled = false;
			
			myClone.SetActive(true);
			StartCoroutine(tempMob.ThrowCorpse());
		}
	} //PatternDSpawn
	
	/// <summary>
	/// Scores an explosion by horizontal distance and height: under 4 units gives 1, under 2 adds
	/// 1, and a height between 3 and 5 adds 1. E.g. 1.5 units at height 4 scores 3 for 10000 damage
	/// and the flash; 3 units scores 1 for 1000.
	/// </summary>
	public void FragInMe(Vector3 position) {
		if(isFragInMeing) return;
		
		float positionY = position.y;
		position.y = 0f;
		Vector3 position0 = transform.position; position0.y = 0f;
		float f = Vector3.Distance(position, position0);
		
		int number = 0;
		if(f < 4f) {
			number++;
			if(f < 2f) {
				number++;
				if(positionY > 3f && positionY < 5f) {
					number++;
				} //fy
			} //f
		} //f
		
		if(number > 2) {
			DamageMe(10000f);
			StartCoroutine(FragInMeB());
		} else if(number > 0) {
			DamageMe(1000f);
		}
	} //FragInMe
	
	/// <summary>
	/// Unlocks the third hidden stage achievement, then tints toward red over 1 s while jittering
	/// 0.1, eases back over 0.5 s, fades the color back over 0.5 s, and restores the exact color
	/// and position.
	/// </summary>
	IEnumerator FragInMeB() {
		isFragInMeing = true;
		
		theOne.oneThis.oneShooterRoot.UnlockAchievementById(theOne.oneThis.oneShooterRoot.Achievement.StageHiddenCode[2]);
		
		ParticleSystem effect_LeviathanJiMotMi = transform.FindChild("effect_LeviathanJiMotMi").particleSystem;
		effect_LeviathanJiMotMi.Play();
		
		Color firstColor = myRenderer.material.GetColor("_Color");
		Color temp = firstColor;
		Vector3 firstPosition = transform.position;
		
		for(float f=0f; f<1f; f+=Time.deltaTime) {
			temp = Color.Lerp(firstColor, Color.red, f);
			myRenderer.material.SetColor("_Color", temp);
			transform.position = firstPosition + Random.insideUnitSphere * 0.1f;
			yield return new WaitForEndOfFrame();
		}
		
		Vector3 secondPosition = transform.position;
		for(float f=0f; f<0.5f; f+=Time.deltaTime) {
			transform.position = Vector3.Lerp(secondPosition, firstPosition, f*2f);
			yield return new WaitForEndOfFrame();
		}
		
		Color secondColor = temp;
		for(float f=0f; f<0.5f; f+=Time.deltaTime) {
			temp = Color.Lerp(secondColor, firstColor, f*2f);
			myRenderer.material.SetColor("_Color", temp);
			yield return new WaitForEndOfFrame();
		}		
		myRenderer.material.SetColor("_Color", firstColor);
		transform.position = firstPosition;
		
		isFragInMeing = false;
	} //FragInMeB
	
	/// <summary>
	/// Turns off every collider so the boss takes no more hits and clears the mobs; BossPlay sees
	/// phase 0 once the running pattern ends and calls Die.
	/// </summary>
	IEnumerator EarlyDie() { 
		isDieing = true;
		myCollider.gameObject.SetActive(false);
		for(int i=0; i<armColliders.Length; i++) {
			armColliders[i].gameObject.SetActive(false);
		}
		
		StartCoroutine(shRt.FlashScreenB(1f));
		one.oneMobsManager.KillAll();
		
		yield return null;
	} //EarlyDie
	
	/// <summary>
	/// Death sequence: restore the camera, remove the health bar, three rounds of effect, mob
	/// clearing and block shaking with falling jitter, then item drops, heavy shakes, a sink with
	/// fade-out, experience and the stage clear.
	/// </summary>
	IEnumerator Die() {
		StartCoroutine(shRt.ComeBackCameraPivot());
		yield return new WaitForSeconds(1f);
		
		// The label's grandparent is the health bar root; once destroyed, OnDestroy's null check
		// skips it.
		Destroy(myHPStringLabel.transform.parent.parent.gameObject);
		
		ParticleSystem effect_LeviathanJiMotMi = transform.FindChild("effect_LeviathanJiMotMi").particleSystem;
		effect_LeviathanJiMotMi.Play();
		one.oneMobsManager.KillAll();
		
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
		
		Color firstColor = myRenderer.material.GetColor("_Color");
		Color temp = firstColor;
		Vector3 firstPosition = transform.position;
		
		for(float f=0f; f<1f; f+=Time.deltaTime) {
			temp = Color.Lerp(firstColor, Color.red, f);
			myRenderer.material.SetColor("_Color", temp);
			transform.position = firstPosition + Random.insideUnitSphere * 0.1f;
			yield return new WaitForEndOfFrame();
		}
		
		myAnimator.SetInteger("patternNumber", 6);
		effect_LeviathanJiMotMi.Play();
		one.oneMobsManager.KillAll();
		
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
		
		for(float f=0f; f<1f; f+=Time.deltaTime) {
			transform.position = firstPosition + Random.insideUnitSphere * 0.05f;
			yield return new WaitForEndOfFrame();
		}
			
		effect_LeviathanJiMotMi.Play();
		one.oneMobsManager.KillAll();
		
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
		
		for(float f=0f; f<1f; f+=Time.deltaTime) {
			transform.position = firstPosition + Random.insideUnitSphere * 0.02f;
			yield return new WaitForEndOfFrame();
		}
			
		myAudio.PlayOneShot(audio_howlB);
		ParticleSystem effect_throwUp = transform.FindChild("effect_throwUp").particleSystem;
		effect_throwUp.startColor = Color.red;
		effect_throwUp.Play();
		
		// Integer range 3 to 5 item cases, 0.2 s apart.
		int items = Random.Range(3, 6);
		for(int i=0; i<items; i++) {
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position);
			yield return new WaitForSeconds(0.2f);
		}
		StartCoroutine(shRt.ShakeScreen(1f, 0.8f));
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(shRt.ShakeScreen(1f, 0.8f));
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(shRt.ShakeScreen(2f, 1.5f));
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		
		StartCoroutine(SpecialSplash(transform.position - Vector3.up * 5f));
		
		shRt.StartBGMFadeOut(5f);
		
		yield return new WaitForSeconds(0.5f);
		
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 20f, 0.1f, true);
		
		for(float f=0f; f<2f; f+=Time.deltaTime) {
			transform.Translate(-Vector3.up * 2f * Time.deltaTime, Space.World);
			finalSteelBlocks[Random.Range(0, finalSteelBlocks.Length)].StartSimpleVibrate(500f, 10f, 0.05f, true);
			yield return null;
		}
			
		// Switches to a transparent shader so the alpha fade below is visible.
		myRenderer.material.shader = Shader.Find("Calnoza/Rim_Light/Transparent_Culled");
		temp = myRenderer.material.GetColor("_Color");
		// Alpha falls 0.2 per second over both loops, 5 s in total, so a starting alpha of 1
		// reaches 0 as the body sinks at 3 and then 4 units per second.
		for(float f=0f; f<3f; f+=Time.deltaTime) {
			temp.a = temp.a - Time.deltaTime * 0.2f;
			if(temp.a < 0f) temp.a = 0f;
			myRenderer.material.SetColor("_Color", temp);
			transform.Translate(-Vector3.up * 3f * Time.deltaTime, Space.World);
			yield return null;
		}
		
		for(float f=0f; f<2f; f+=Time.deltaTime) {
			temp.a = temp.a - Time.deltaTime * 0.2f;
			if(temp.a < 0f) temp.a = 0f;
			myRenderer.material.SetColor("_Color", temp);
			transform.Translate(-Vector3.up * 4f * Time.deltaTime, Space.World);
			yield return null;
		}
		
		shRt.GetExperiencePoint(BossExperiencePoint);

		GameObject.Find("Clear").GetComponent<EAP_Axis21>().Do();
	} //Die
	
	void Splash(Vector3 position) {
		GameObject defaultSplasher = Instantiate(effect_waterSplashB0, position, Quaternion.identity) as GameObject;
		defaultSplasher.SetActive(true);
	} //Splash
	
	/// <summary>
	/// Walks a chain of 23 water splashes 0.1 s apart, about 2.3 s in all, with a splash sound on
	/// six of them. Each step moves the point by 3 units, and two steps drop it by 1.
	/// </summary>
	IEnumerator SpecialSplash(Vector3 position) {
		int random = 3;
		
		GameObject clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(0.1f);
			
		position -= Vector3.right * 4f;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			
		position+=  Vector3.right*2f - Vector3.forward *2f;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position-= Vector3.forward * (float)random + Vector3.up * 1f;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+= Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right *(float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  -Vector3.right * (float)random+ Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  -Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position-=  Vector3.right * (float)random+ Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(0.1f);
			

		position-=  Vector3.right *(float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right * (float)random- Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			
		position-=  Vector3.forward * (float)random + Vector3.up * 1f;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right *(float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right * (float)random+ Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  -Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  -Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(0.1f);

		position+=  -Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position-=  Vector3.right * (float)random+ Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position-=  Vector3.right * (float)random+ Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position-=  Vector3.right * (float)random + Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			myAudio.PlayOneShot(audio_splash);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right * (float)random - Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
		position+=  Vector3.right * (float)random- Vector3.forward * (float)random;
		clone = Instantiate(effect_waterSplash, position, Quaternion.identity) as GameObject;
			clone.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		
	} //SpecialSplash
		
	IEnumerator SpecialFirework(Vector3 position) {
		// Twenty spark effects, one per physics step, on a radius-5 sphere around the point with
		// height zeroed, so the given y of 2 is dropped.
		for(int i=0; i<20; i++) {
			Vector3 randomPosition = position + Random.onUnitSphere * 5f;
			randomPosition.y *= 0f;
			GameObject effect_sparks = Instantiate(effect_sparks0, randomPosition, Quaternion.identity) as GameObject;
			effect_sparks.SetActive(true);
			yield return new WaitForFixedUpdate();
		}
	} //SpecialFirework
	
	/// <summary>
	/// Two crash sounds, each after a random delay of up to 0.3 s and at a volume between 0.5 and
	/// 1.
	/// </summary>
	IEnumerator SoundCrashRandomly(Vector3 position) {
		yield return new WaitForSeconds(Random.Range(0f, 0.3f));
		myAudio.PlayOneShot(audio_crashA, Random.Range(0.5f, 1f));
		yield return new WaitForSeconds(Random.Range(0f, 0.3f));
		myAudio.PlayOneShot(audio_crashB, Random.Range(0.5f, 1f));
	} //SoundCrashRandomly
	
	/// <summary>
	/// Passes the number straight to the arena's AirWallsControl found in Start.
	/// </summary>
	public void ControlAirWalls(int number) {
		myAirWallsControl.DoIt(number);
	} //ControlAirWalls
	
	/// <summary>
	/// Removes the health bar if it still exists and clears the boss reference it set in Awake.
	/// </summary>
	void OnDestroy() {
		if(myHPStringLabel!=null) {
			Destroy(myHPStringLabel.transform.parent.parent.gameObject);
		} //if // 연결된 UI가 있다면, 같이 터트리자
		
		one.oneShooterRoot.goLeviathan = null;
	} //OnDestroy
} //Leviathan
