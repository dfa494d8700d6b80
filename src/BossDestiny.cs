/*
 * Runs a multi-phase boss fight in which the instance whose copys array is non-empty becomes the
 * static oneCenter, and the other instances read its audio clips and prefabs. Play picks a pattern
 * every 0.4 s, and hit-point thresholds move it from phase to phase. Each attack is a coroutine
 * guarded by the actionName string, and Update reads that string to decide whether to ease speed,
 * turn, move and snap to the ground. At 30 % health LynchFlow makes the center and its copies take
 * turns rushing. Below 1000 health PlayOfFinal runs a slowing stance that ends in a final slash,
 * and Die hands off to the clear events.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossDestiny : MonoBehaviour
{
	/// <summary>
	/// Shared reference set in Start by the instance that has copys; other instances play
	/// oneCenter.audioClips through their own AudioSource. Many branches test oneCenter == this so
	/// that damage, homing projectiles, death and some sounds happen once. OnDestroy clears it, and
	/// Play stops when it becomes null.
	/// </summary>
	public static BossDestiny oneCenter;
	/// <summary>
	/// Static switch shared by every instance. While it is false, PlayOfLynch idles. LynchFlow sets
	/// it true once the copies are placed, and that switches StartThreeSlash to QuickSlash, the
	/// rush cooldown to lynchDelay, and HitByGun on non-center instances to a laugh instead of
	/// damage.
	/// </summary>
	public static bool isLynch = false;
	shooterRoot shrt;
	internal AudioSource myAudio;
	Vector3 moveDirection = Vector3.forward;
	Renderer[] myRenderers;
	Animator myAnimator;
	public ShootableObject myShootableObject;
	public MeleeWeaponTrail mySwordTrail;
	ParticleSystem[] effect_auras;
	public GameObject[] myWings;
	public JHMimicAnimator[] myMimics;
	/// <summary>
	/// Current wing spread in degrees. Update eases it toward 20 + moveSpeed*1.6 each frame.
	/// </summary>
	float wingAngle = 20.0f;
	public AudioClip[] audioClips;
	public BossDestiny[] copys;
	/// <summary>
	/// Tested by OnEnable, StartBlurMe and the end of Rush to give copies their own start-up, no
	/// blur dodge, and self-deactivation after a rush.
	/// </summary>
	bool meIsCopy = false;
	/// <summary>
	/// Set when phase 3 hands over to LynchFlow. During the lynch it lets this instance take gun
	/// damage, keeps it walking straight at the player, and lets PlayOfLynch move on to PlayOfFinal
	/// once health drops below 1000.
	/// </summary>
	bool meIsCenter = false;
	public GameObject scroll0;
	public GameObject effect_slash0;
	public GameObject effect_slasherA0;
	public GameObject effect_slasherB0;
	public GameObject slowZone0;
	public GameObject fallBlock;
	public GameObject AngelHeart;
	bool isDead = false;
	bool onFinalSlash = false;
	/// <summary>
	/// State string for the action in progress. "" means idle, so Update eases speed and the Play
	/// loops may choose a new pattern. "wait" makes Update return before any movement. "ready" is
	/// the final stance. Any other value names a running coroutine, and every Start* method except
	/// StartFinalSlash refuses to begin unless the value is "".
	/// </summary>
	internal string actionName = "";
	/// <summary>
	/// Static phase counter. Play sets 1 and steps it to 2, 3 and 4 at 80 %, 60 % and 30 % health.
	/// PlayOfFinal raises it to 5, where Update drives the camera distance, and SetFinalZoneOff
	/// raises it to 6. While it is below 5, the hit handlers hold health at 300 or more.
	/// </summary>
	public static int phaseNumber = 0;
	public GameObject myPowerUp;
	public GameObject Shunpo;
	/// <summary>
	/// Number of blocks dropped so far. repeatFallBlock stops at 40 and stretches its random wait
	/// by 0.3 s per block.
	/// </summary>
	int FallBlockCount = 0;
	
	public GameObject finalBackground;
	public GameObject RealWorld;
	public MeshRenderer[] bossRoomRenderers;
	public Light[] lights;
	
	//Adjustments
	ObscuredFloat hitPoint;
	internal ObscuredFloat hitPointMax;
	internal ObscuredInt BossExperiencePoint;
	internal ObscuredFloat evasionRate;
	internal ObscuredFloat[] threeSlashDamages;
	internal ObscuredFloat chargeSlashDamage;
	internal ObscuredFloat[] rushDamages;
	internal ObscuredFloat finalSlashDamage;
	internal ObscuredFloat paperDamage;
	/// <summary>
	/// Speed Update applies along moveDirection. In the "" and "ready" states it moves toward
	/// moveSpeedTo at moveSpeedAccel per second; action coroutines overwrite it directly, such as
	/// 40 for a rush dash.
	/// </summary>
	float moveSpeed;
	/// <summary>
	/// Besides being a target speed, the exact value 4.1 is used as a marker by the pattern loops:
	/// the first close-range decision sets 4.1, and if the player is still within 2 units on the
	/// next decision, a three-slash starts. The float comparison holds because the same literal is
	/// both assigned and compared.
	/// </summary>
	internal float moveSpeedTo;
	float moveSpeedAccel;
	float rotateSpeed;
	LayerMask groundLayerMask;
	GameObject phaseBall0;
	/// <summary>
	/// Next times at which Update may add a homing projectile (every 0.2 s) and launch one (every 2
	/// s).
	/// </summary>
	float timeToShootHomingProjectile;
	float timeToSetHomingProjectile;
	/// <summary>
	/// Pattern loops pick a new behaviour only after this time. The slash coroutines reset it to 0
	/// so that a choice follows at once.
	/// </summary>
	float timeToSetPattern;
	float timeToChargeAndSlash;
	float timeToRush;
	/// <summary>
	/// Chance that the next decision chains another rush. A value of 2 guarantees the test
	/// Random.value &lt; reRushRate passes, and each chained rush steps it down
	/// 2→1→0.6→0.3→0.15→0.1. Rush reads the stepped value to choose its damage tier and wind-up
	/// delay: 1 gives rushDamages[0] with a 0.6 s wind-up, and 0.1 gives rushDamages[3] with 0.1 s.
	/// </summary>
	float reRushRate;
	GameObject homingProjectile0;
	/// <summary>
	/// Ring buffer of 20 slots for spawned homing projectiles. homingProjectilesIndex is the next
	/// slot to write and wraps to 0 at the end.
	/// </summary>
	ProjectileHoming[] homingProjectiles;
	int homingProjectilesIndex = 0;
	bool isBeganShootHomingProjectile = false;
	bool wingIsOn = false;
	/// <summary>
	/// Cooldown after a non-lynch rush before the next burst. The pattern loops apply
	/// Mathf.Max(termOfRush - 1, 3), so the first burst turns 2.1 into 3, and it stays at 3 from
	/// then on.
	/// </summary>
	float termOfRush = 2.1f;
	/// <summary>
	/// Interval between rush turns in LynchFlow. It drops by 0.1 every 9 s, down to a floor of 0.5,
	/// so going from 1.5 to 0.5 takes ten steps, about 90 s.
	/// </summary>
	public static float lynchDelay = 1.5f;
	bool isBlurMeing = false;
	bool blurWarpIsRight = true;
	int blurNumber = 4;
	/// <summary>
	/// Charge-and-slash chain level from 0 to 2. Level 0 has a 1.1 s wind-up with a voice line,
	/// level 1 a 0.4 s wind-up at double animator speed, and level 2 a 0.2 s wind-up at four times
	/// the speed. After each slash there is a 40 % chance of moving up one level, and level 2
	/// always returns to 0.
	/// </summary>
	byte code_ChargeAndSlash = 0;
	/// <summary>
	/// Requests the final slash while in the "ready" stance. It is set by the player coming within
	/// 2 units, by gun hits, misses and explosions, and by MomentOfFinal.
	/// </summary>
	bool isAngry = false;
	public GameObject effect_finalSlash0;
	TrailRenderer rushTrailRenderer;
	/// <summary>
	/// Turn flag in the lynch phase. LynchFlow raises it on one instance at a time, and that
	/// instance's PlayOfLynch clears it and attacks.
	/// </summary>
	internal bool gogoRush = false;
	LayerMask rushLayerMask;
	/// <summary>
	/// Player position recorded at the end of every rush. Lower-tier chained rushes aim here
	/// instead of at the player's current position, so a player who keeps still gets hit while one
	/// who moves away is missed.
	/// </summary>
	Vector3 pastPosition;
	float timeToDoActivateCopy;
	internal UISprite myHPUIFill;
	internal UILabel myHPUILabel;
	float timeToMessageMiss;
	float timeToHitVoice;
	/// <summary>
	/// Static, so the 4 s throttle on the laugh voice is shared by every copy during the lynch.
	/// </summary>
	public static float timeToLaugh = 0;

	/// <summary>
	/// Plays the clip at SoundIndex from oneCenter's list and spawns this instance's power-up
	/// effect, or oneCenter's when this one has none assigned. oneCenter must already be set when
	/// this runs.
	/// </summary>
	public void PowerUp(int SoundIndex)
	{
		if(myAudio != null){myAudio.PlayOneShot(oneCenter.audioClips[SoundIndex]);}
		if(myPowerUp != null)
		{
			GameObject myPowerUpClon = Instantiate(myPowerUp, transform.position, transform.rotation) as GameObject;myPowerUpClon.SetActive(true);
		}else{GameObject myPowerUpClon = Instantiate(oneCenter.myPowerUp, transform.position, transform.rotation) as GameObject;myPowerUpClon.SetActive(true);}
	}
	
	void makeHeart()
	{
		// Spawns the heart 2 units up and 0.3 units forward, then gives it an instant velocity: a
		// random horizontal direction scaled to 2, plus 4 upward. For example, a direction of
		// (0.6, 0, 0.8) becomes a velocity of (1.2, 4, 1.6).
		GameObject myPowerUpClon = Instantiate(AngelHeart, transform.position + Vector3.up*2 + Vector3.forward*0.3f, AngelHeart.transform.rotation) as GameObject;myPowerUpClon.SetActive(true);
		Vector3 kickDirection = Random.onUnitSphere;
		kickDirection.y = 0;
		kickDirection.Normalize();
		kickDirection *= 2;
		kickDirection.y = 4;
		myPowerUpClon.GetComponent<Rigidbody>().AddForce(kickDirection, ForceMode.VelocityChange);
	}
	
	IEnumerator repeatFallBlock()
	{
		// Drops up to 40 blocks, stopping early if the boss dies. The wait before the next block
		// is random between 1 s and 2 + 0.3×count s, so after the tenth block it can reach 5 s.
		while(FallBlockCount < 40)
		{
			if(isDead){break;}
			doFallBlock();
			yield return new WaitForSeconds(Random.Range(1.0f, 2.0f + FallBlockCount*0.3f));
		}
	}
	
	void doFallBlock()
	{
		if(fallBlock == null){return;}
		FallBlockCount++;
		Vector3 targetPosition;
		// One drop in five lands near the player, at an integer offset from -2 to 1 on each axis,
		// because the int overload of Random.Range excludes its upper bound. The rest land
		// anywhere on the integer grid from -12 to 11 around the world origin.
		if(Random.Range (0.0f, 1.0f) < 0.2f)
		{
			targetPosition = shrt.transform.position + new Vector3(Random.Range(-2, 2), 0, Random.Range(-2, 2));
		}else
		{targetPosition = new Vector3(Random.Range(-12, 12), 0, Random.Range(-12, 12));}
		Vector3 startPosition = targetPosition + Vector3.up*15.0f;
		GameObject fallBlockClon = Instantiate(fallBlock, startPosition, fallBlock.transform.rotation) as GameObject;
		fallBlockClon.GetComponent<DestinyFallBlock>().targetPosition = targetPosition;
		fallBlockClon.SetActive(true);
		// The block starts 15 units above its target. Its launch velocity comes from
		// shrt.CalculateVelocity with the same 1.6 that the warning below uses as allDuration, so
		// the marker and the fall share that timing.
		Vector3 aVelocity = shrt.CalculateVelocity (startPosition, targetPosition, 1.6f);
		fallBlockClon.rigidbody.velocity = aVelocity;
		
		// Warning column and range ring are instantiated from theOne.oneThis.gos prefabs at the
		// landing point. The column's SimpleFollow is disabled so that it stays at the landing
		// point.
		GameObject warningColumn = Instantiate(theOne.oneThis.gos[11], targetPosition + Vector3.up*0.4f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		warningColumn.GetComponent<SimpleFollow>().enabled = false;
		warningColumn.SetActive(true);
		GameObject warning = Instantiate(theOne.oneThis.gos[12], targetPosition + Vector3.up*0.4f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		warning.GetComponent<Effect_warningRange>().warningRange = 4;
		warning.GetComponent<Effect_warningRange>().allDuration = 1.6f;
		warning.SetActive(true);
	}
	
	/// <summary>
	/// Public entry to the same animator integer that the action coroutines set directly.
	/// </summary>
	public void SetAnimation(int index)
	{
		myAnimator.SetInteger("codeNumber", index);
	}
	
	///\\ Set Procedures /\\\
	void Start () 
	{
		// Order matters: BossAllParameter.BossDestinySet fills the Adjustments fields
		// (hitPointMax, damages and so on) before hitPoint is copied from hitPointMax. An instance
		// with copys claims oneCenter and resets isLynch, while an instance without copys starts
		// PlayOfLynch, which lands it on the ground and then waits for isLynch.
		groundLayerMask = theOne.oneThis.layerMasks[9];
		rushLayerMask = theOne.oneThis.layerMasks[10];
		isDead = false;
		shrt = theOne.oneThis.oneShooterRoot;
		myAudio = transform.Find("audio").audio;
		myRenderers = gameObject.GetComponentsInChildren<Renderer>();
		myAnimator = gameObject.GetComponentInChildren<Animator>();
		// The projectile templates are siblings found by name under the parent transform, so this
		// object needs a parent that holds both.
		phaseBall0 = transform.parent.Find("ExplosiveProjectile0").gameObject;
		homingProjectile0 = transform.parent.Find("HomingProjectile0").gameObject;
		homingProjectiles = new ProjectileHoming[20];
		
		BossAllParameter.BossDestinySet(this, 40);
		hitPoint = hitPointMax*1.0f;
		
		actionName = "wait";
		if(copys.Length > 0)
		{
			oneCenter = this;
			isLynch = false;
		}else
		{StartCoroutine("PlayOfLynch");}
	}
	void OnEnable()
	{
		// Each time a copy is re-enabled, it gets full health and restarts PlayOfCopy. The "wait"
		// state keeps Update from moving it until PlayOfCopy clears the state after 1 s.
		if(meIsCopy)
		{
			hitPoint = hitPointMax;
			actionName = "wait";
			StartCoroutine("PlayOfCopy");
		}
	}
	
	/// <summary>
	/// Main pattern loop for phases 1 to 3, ticking every 0.4 s. moveDirection is refreshed on
	/// every idle tick, but a new pattern is chosen only after timeToSetPattern. The first
	/// charge-and-slash is held back for 10 s.
	/// </summary>
	public IEnumerator Play()
	{
		phaseNumber = 1;
		yield return new WaitForSeconds(1.0f);
		actionName = "";
		timeToChargeAndSlash = Time.time + 10.0f;
		while(true)
		{
			if(oneCenter == null){yield break;}
			if(actionName == "")
			{
				moveDirection = DirectionToPlayer();
				
				if(Time.time > timeToSetPattern)
				{
					// While the player is dead, the boss slows to a stop and re-checks every 0.4 s
					// instead of choosing an attack.
					while(shrt.isDead)
					{
						moveSpeedTo = 0.0f;
						moveSpeedAccel = 4;
						rotateSpeed = 200.0f;
						yield return new WaitForSeconds(0.4f);
					}
					switch(phaseNumber)
					{
					case 1:
						// Phase 1→2 transition: the boss and the player stop, the player is put on
						// auto play, and the camera mix is pulled toward the boss. A back tumble
						// happens only if the boss is within 10 units of the arena center. The
						// boss then casts a slow zone, arms the copy cooldown for 10 s and turns
						// on its aura, whose particle systems Set_effect_auras needs from here on.
						if(hitPoint < hitPointMax*0.8f){//From 80 percent on ahead, go to the next phase.
							//First dance
							moveSpeedTo = 0.0f;
							moveSpeed = 0.0f;
							shrt.moveSpeed = 0.0f;
							shrt.isAutoPlaying = true;
							shrt.isAutoPlaySkipping = false;
							GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.7f;
							yield return new WaitForSeconds(0.4f);
							if(IsInStage(10.0f)){StartBackTumble();yield return new WaitForSeconds(0.4f);}
							
							yield return new WaitForSeconds(0.4f);
							shrt.isAutoPlaying = false;
							shrt.myAudio_effect.PlayOneShot(audioClips[21]);
							StartMakeSlowZone();
							timeToDoActivateCopy = Time.time + 10.0f;
							
							yield return new WaitForSeconds(0.4f);
							GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
							phaseNumber ++;
							transform.Find("effect_aura").gameObject.SetActive(true);
							effect_auras = transform.Find("effect_aura").GetComponentsInChildren<ParticleSystem>();
							
						}else if(shrt.DistanceToPlayer(transform.position) < 2)
						{
							// Two-step close attack: the first time the player is within 2 units,
							// the boss only speeds up to the 4.1 marker with fast turning for 1 s.
							// If the player is still close at the next decision, ThreeSlash
							// starts.
							if(moveSpeedTo == 4.1f)
							{
								StartThreeSlash();
							}else{
								moveSpeedTo = 4.1f;
								moveSpeedAccel = 4;
								rotateSpeed = 2000.0f;
								timeToSetPattern = Time.time + 1.0f;
							}
						}else if(Time.time > timeToChargeAndSlash && shrt.DistanceToPlayer(transform.position) > 4)
						{
							StartChargeAndSlash();
						}else
						{
							// Otherwise the boss roams: a 40 % chance of a fast approach at speed
							// 4 with 400°/s turning, or a slow walk at speed 1 with 200°/s
							// turning. Either choice holds for 2 s.
							float randomValue = Random.value;
							if(randomValue < 0.4f)
							{
								moveSpeedTo = 4.0f;
								moveSpeedAccel = 4;
								rotateSpeed = 400.0f;
								timeToSetPattern = Time.time + 2.0f;
							}else
							{
								moveSpeedTo = 1.0f;
								moveSpeedAccel = 4;
								rotateSpeed = 200.0f;
								timeToSetPattern = Time.time + 2.0f;
							}
						}
						break;
					case 2:
						// Phase 2→3 transition at 60 % health casts another slow zone and restarts
						// the 10 s copy cooldown.
						if(hitPoint < hitPointMax*0.6f){//From 60 percent on ahead, go to the next phase.
							
							phaseNumber ++;
							  StartMakeSlowZone();
							  timeToDoActivateCopy = Time.time + 10.0f;
							
						}else if(Random.value < reRushRate)
						{
							// Chained rush: this ladder lowers reRushRate one step before
							// StartRush reads it. Trace from a cooldown expiry: 2.0 becomes 1.0
							// (strongest tier, voice line); at the next tick 1.0 becomes 0.6; if
							// the 60 % roll passes, 0.6 becomes 0.3; then 0.15, then 0.1, where it
							// stays. A failed roll leads to the else branch, which either re-arms
							// 2.0 or resets the rate to 0.
							if(reRushRate > 1.0f)
							{reRushRate = 1.0f;
							}else if(reRushRate > 0.6f)
							{reRushRate = 0.6f;
							}else if(reRushRate > 0.3f)
							{reRushRate = 0.3f;
							}else if(reRushRate > 0.15f)
							{reRushRate = 0.15f;
							}else
							{reRushRate = 0.1f;}
							StartRush();
						}else
						{
							// When the rush cooldown has passed, 2.0 makes the next decision a
							// certain rush. Before that, 0 blocks chaining and folds the wings if
							// a rush left them open.
							if(Time.time > timeToRush)
							{
								reRushRate = 2.0f;
								termOfRush = Mathf.Max(termOfRush - 1.0f, 3);
							}else
							{
								reRushRate = 0.0f;
								if(wingIsOn){Set_effect_auras(false);StartCoroutine("WingOff");wingIsOn = false;}
							}
							
							//2nd Raging Bull
							if(shrt.DistanceToPlayer(transform.position) < 2)
							{
								if(moveSpeedTo == 4.1f)
								{
									StartThreeSlash();
								}else{
									moveSpeedTo = 4.1f;
									moveSpeedAccel = 4;
									rotateSpeed = 2000.0f;
									timeToSetPattern = Time.time + 1.0f;
								}
							}else if(Time.time > timeToDoActivateCopy && shrt.DistanceToPlayer(transform.position) > 6)
							{
								if(!copys[0].gameObject.activeSelf){
									StartMakeSlowZone();
									timeToDoActivateCopy = Time.time + 10.0f;
								}
							}else if(Time.time > timeToChargeAndSlash && shrt.DistanceToPlayer(transform.position) > 4)
							{
								StartChargeAndSlash();
							}else
							{
								float randomValue = Random.value;
								if(randomValue < 0.4f)
								{
									moveSpeedTo = 4.0f;
									moveSpeedAccel = 4;
									rotateSpeed = 400.0f;
									timeToSetPattern = Time.time + 2.0f;
								}else
								{
									moveSpeedTo = 1.0f;
									moveSpeedAccel = 4;
									rotateSpeed = 200.0f;
									timeToSetPattern = Time.time + 2.0f;
								}
							}
						}
						break;
					case 3:
						// Phase 3→4 hands control to LynchFlow and ends this loop. meIsCenter
						// makes this instance the one that takes damage during the lynch.
						if(hitPoint < hitPointMax*0.3f){//From 30 percent on ahead, go to the lynch phase.
							moveSpeedTo = 0.0f;
							moveSpeedAccel = 4;
							phaseNumber ++;
							meIsCenter = true;
							StartCoroutine("LynchFlow");
							yield break;
						}else if(Random.value < reRushRate)
						{
							if(reRushRate > 1.0f)
							{reRushRate = 1.0f;
							}else if(reRushRate > 0.6f)
							{reRushRate = 0.6f;
							}else if(reRushRate > 0.3f)
							{reRushRate = 0.3f;
							}else if(reRushRate > 0.15f)
							{reRushRate = 0.15f;
							}else
							{reRushRate = 0.1f;}
							StartRush();
						}else
						{
							if(Time.time > timeToRush)
							{
								reRushRate = 2.0f;
								termOfRush = Mathf.Max(termOfRush - 1.0f, 3);
							}else
							{
								reRushRate = 0.0f;
								if(wingIsOn){Set_effect_auras(false);StartCoroutine("WingOff");wingIsOn = false;}
							}
							
							//3th Raging Bull
							if(shrt.DistanceToPlayer(transform.position) < 2)
							{
								if(moveSpeedTo == 4.1f)
								{
									StartThreeSlash();
								}else{
									moveSpeedTo = 4.1f;
									moveSpeedAccel = 4;
									rotateSpeed = 2000.0f;
									timeToSetPattern = Time.time + 1.0f;
								}
							}else if(Time.time > timeToDoActivateCopy && shrt.DistanceToPlayer(transform.position) > 6)
							{
								if(!copys[0].gameObject.activeSelf){
									StartMakeSlowZone();
									timeToDoActivateCopy = Time.time + 10.0f;
								}
							}else if(Time.time > timeToChargeAndSlash && shrt.DistanceToPlayer(transform.position) > 4)
							{
								StartChargeAndSlash();
							}else
							{
								float randomValue = Random.value;
								if(randomValue < 0.4f)
								{
									moveSpeedTo = 4.0f;
									moveSpeedAccel = 4;
									rotateSpeed = 400.0f;
									timeToSetPattern = Time.time + 2.0f;
								}else
								{
									moveSpeedTo = 1.0f;
									moveSpeedAccel = 4;
									rotateSpeed = 200.0f;
									timeToSetPattern = Time.time + 2.0f;
								}
							}
							
						}
						break;
					default:
						// phaseNumber leaves the 1 to 3 range only through case 3, which exits the
						// loop, so this branch is reached only if the static is changed elsewhere
						// while Play runs.
						Debug.Log("error");
						break;
					}
				}
			}
			yield return new WaitForSeconds(0.4f);
		}
	}
	
	IEnumerator PlayOfCopy()
	{
		yield return new WaitForSeconds(1.0f);
		// The original boss is found by its object name, and its state steers this copy: when the
		// original is idle and moving faster than 3, the copy slows to a walk instead of crowding
		// the player.
		BossDestiny originalMe = GameObject.Find("BossDestiny").GetComponent<BossDestiny>();
		actionName = "";
		Set_effect_auras(true);
		// 50 ticks of 0.4 s, about 20 s, of roaming and close slashes, followed by up to 10
		// one-second ticks of rushes. A rush by a copy stops this coroutine and schedules
		// DeactivateCopy, so the rush stage ends at the copy's first rush.
		for(int i = 0; i < 50; i++)
		{
			if(actionName == "")
			{
				moveDirection = DirectionToPlayer();
				
				if(Time.time > timeToSetPattern)
				{
					// The else-if chain continues across the blank lines: the copy backs off for
					// the original first, then slashes at close range, then roams at random.
					if(originalMe.actionName == "" && originalMe.moveSpeedTo > 3)
					{
						moveSpeedTo = 1.0f;
						moveSpeedAccel = 4;
						rotateSpeed = 200.0f;
						timeToSetPattern = Time.time + 1.0f;
					}else
					
					if(shrt.DistanceToPlayer(transform.position) < 2)
					{
						if(moveSpeedTo == 4.1f)
						{
							StartThreeSlash();
						}else{
							moveSpeedTo = 4.1f;
							moveSpeedAccel = 4;
							rotateSpeed = 2000.0f;
							timeToSetPattern = Time.time + 1.0f;
						}
					}else
					
					if(Random.value < 0.4f)
					{
						moveSpeedTo = 4.0f;
						moveSpeedAccel = 4;
						rotateSpeed = 400.0f;
						timeToSetPattern = Time.time + 2.0f;
					}else
					{
						moveSpeedTo = 1.0f;
						moveSpeedAccel = 4;
						rotateSpeed = 200.0f;
						timeToSetPattern = Time.time + 2.0f;
					}
					
				}
			}
			yield return new WaitForSeconds(0.4f);
		}
		
		for(int i = 0; i < 10; i++)
		{
			if(actionName == "")
			{
				moveDirection = DirectionToPlayer();
				
				if(Time.time > timeToSetPattern)
				{
					StartRush();
					timeToSetPattern = Time.time + 2.0f;
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	
	IEnumerator PlayOfLynch()
	{
		// Lerps down to the ground over 1 s and shows the power-up effect before entering the 0.1
		// s loop. The loop does nothing until isLynch is set.
		yield return StartCoroutine(DropMe(1.0f));
		PowerUp(12);
		actionName = "";
		while(true)
		{
			if(!isLynch){}
			else if(actionName == "")
			{
				// Only the center checks for the end of the lynch. Health is held at 300 or more
				// before phase 5, so this 1000 threshold is reached before death is possible, and
				// PlayOfFinal takes over.
				if(meIsCenter && hitPoint < 1000)
				{
					moveSpeedTo = 0.0f;
					moveSpeedAccel = 4;
					isLynch = false;
					StopCoroutine("LynchFlow");
					StartCoroutine("PlayOfFinal");
					yield break;
				}else if(gogoRush)
				{
					// Consumes the turn that LynchFlow handed out: a 40 % chance of a full
					// charge-and-slash (level reset to 0 for the long wind-up), otherwise a rush.
					gogoRush = false;
					float chargeOrRush = 0.4f;
					if(Random.value < chargeOrRush)
					{
						code_ChargeAndSlash = 0;
						StartChargeAndSlash();
					}else
					{
						StartRush();
					}
				}else if(Time.time > timeToSetPattern)
				{
					if(meIsCenter)
					{
						moveDirection = DirectionToPlayer();
						moveSpeedTo = 1.0f;
						moveSpeedAccel = 4;
						rotateSpeed = 400.0f;
					}else
					{
						// Copies further than 8 units away walk at the player. Closer ones circle
						// sideways for 0.7 s at a time, while the center always walks straight in.
						if(shrt.DistanceToPlayer(transform.position) > 8)
						{
							moveDirection = DirectionToPlayer();
							moveSpeedTo = 1.0f;
							moveSpeedAccel = 4;
							rotateSpeed = 400.0f;
						}else
						{
							moveDirection = DirectionToSide();
							moveSpeedTo = 1.0f;
							moveSpeedAccel = 4;
							rotateSpeed = 400.0f;
							timeToSetPattern = Time.time + 0.7f;
						}
					}
					
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	IEnumerator LynchFlow()
	{
		// Lynch setup: the BGM fades and the boss is lifted 100 units up out of the fight while
		// the three copies are activated 5, 7 and 6 units from the player, raised 20 units, 0.4 s
		// apart. Then the center is placed 4 units from the player, also 20 units up, and starts
		// its own PlayOfLynch, whose DropMe lerps it down to the ground. copys needs at least
		// three entries.
		moveSpeedTo = 0.0f;
		shrt.StartBGMFadeOut(3);
		
		yield return new WaitForSeconds(0.4f);//For start of the flow
		actionName = "wait";
		GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.0f;
		myShootableObject.LockOffMe();
		PowerUp(12);
		transform.Translate(Vector3.up*100, Space.World);
		
		yield return new WaitForSeconds(2.0f);
		shrt.isAutoPlaying = true;
		shrt.isAutoPlaySkipping = false;
		shrt.isAutoPlaying = false;
		yield return new WaitForSeconds(0.4f);
		copys[0].transform.position = SomewhereFromPlayer(5.0f);
		copys[0].transform.Translate(Vector3.up*20, Space.World);
		copys[0].gameObject.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		copys[1].transform.position = SomewhereFromPlayer(7.0f);
		copys[1].transform.Translate(Vector3.up*20, Space.World);
		copys[1].gameObject.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		copys[2].transform.position = SomewhereFromPlayer(6.0f);
		copys[2].transform.Translate(Vector3.up*20, Space.World);
		copys[2].gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.4f);//For end of the flow
		ClearHomings();
		transform.position = SomewhereFromPlayer(4.0f);
		transform.Translate(Vector3.up*20, Space.World);
		StartCoroutine("PlayOfLynch");
		shrt.StartBGMFadeIn(2, 1.0f, 1.0f);
		
		// Turns on the lynch for every instance at once, because the flag is static.
		isLynch = true;
		
		GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.6f;
		shrt.SetCameraPivotForBoss("BetweenPositionB");
		Camera.main.transform.localPosition = new Vector3(0, -1.2f, 0);
		shrt.MeetExplosion();
		// Round-robin turn dealer: index -1 is this instance and 0 to copys.Length-1 are the
		// copies. With three copies the order is self, c0, c1, c2, self, and so on, one turn every
		// lynchDelay seconds.
		int index = -1;
		lynchDelay = 1.5f;
		float timeToUp = Time.time + 9;
		while(true)
		{
			if(index == -1)
			{
				gogoRush = true;
			}else
			{
				copys[index].gogoRush = true;
			}
			index ++;
			if(index == copys.Length)
			{
				index = -1;
			}
			// Every 9 s the turn interval shrinks by 0.1 s, down to a floor of 0.5 s.
			if(Time.time > timeToUp)
			{
				timeToUp = Time.time + 9;
				lynchDelay -= 0.1f;
				if(lynchDelay < 0.5f){lynchDelay = 0.5f;}
			}
			yield return new WaitForSeconds(lynchDelay);
		}
		
	}
	
	IEnumerator PlayOfFinal()
	{
		// Final phase: the copies are dismissed one by one with a power-up flash, then a scripted
		// intro runs with the player locked out of control. The intro hides the Rim object, shows
		// a line of text and, outside Abyss mode, raises RealWorld. After that phase 5 starts and
		// falling blocks begin.
		shrt.StartBGMFadeOut(3);
		yield return new WaitForSeconds(0.2f);
		copys[0].PowerUp(12);
		yield return null;
		copys[0].gameObject.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		copys[1].PowerUp(12);
		yield return null;
		copys[1].gameObject.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		copys[2].PowerUp(12);
		yield return null;
		copys[2].gameObject.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		
		actionName = "wait";
		GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.0f;
		Set_effect_auras(false);
		
		myShootableObject.LockOffMe();
		shrt.OutControl(true);
		shrt.moveSpeed = 0.0f;
		shrt.isAutoPlaying = true;
		shrt.isAutoPlaySkipping = false;
		transform.LookAt(LookAtPosition(shrt.myTransform.position));
		moveDirection = DirectionToPlayer();
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(SetFinalZone());
		GameObject.Find ("Rim").SetActive(false);
		
		string[] texts = GameObject.Find("TextDatas/Abyss1").GetComponent<StringStore_Google>().strings();
		StartCoroutine(shrt.Chat(texts[64], 3.0f));
		yield return new WaitForSeconds(0.4f);
		shrt.myAudio_BGM.PlayOneShot(audioClips[15]);
		if(shrt.GameMode != shooterRoot.ENUMgameMode.Abyss)
		{
			StartCoroutine(SetRealWorld());
			GameObject.Find("Debrees").GetComponent<ParticleSystem>().Play();
			GameObject.Find("Fire_sparks2").GetComponent<ParticleSystem>().Stop();
		}
		shrt.myAudio_effect.PlayOneShot(audioClips[14]);
		yield return new WaitForSeconds(2.0f);
		
		shrt.StartBGMFadeIn(3, 4.0f, 1.0f);
		actionName = "";
		phaseNumber ++;
		GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.5f;
		shrt.SetCameraPivotForBoss("BossDestiny");
		Camera.main.transform.localPosition = new Vector3(0, -1.2f, 0);
		yield return new WaitForSeconds(2.0f);
		
		GameObject.Find ("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.5f;
		StartCoroutine("repeatFallBlock");
		
		shrt.OutControl(false);
		shrt.isAutoPlaying = false;
		yield return new WaitForSeconds(1.0f);//for out control...
		// Per-frame loop of the final stance: when idle, the boss re-enters ReadyCharge; when
		// "ready", it either slashes on anger or, every 1.9 s, sidesteps and loses a random 0.1 to
		// 0.4 of move and animation speed.
		while(true)
		{
			if(isDead){break;}
			if(actionName == "")
			{
				StartReadyCharge();
			}else if(actionName  == "ready")
			{
				if(isAngry)
				{
					StartFinalSlash();
				}else if(Time.time > timeToSetPattern)
				{
					moveDirection = DirectionToSide();
					float minus = Random.Range(0.1f, 0.4f);
					moveSpeedTo -= minus;
					myAnimator.speed -= minus;
					for(int i = 0; i < myMimics.Length; i++)
					{
						myMimics[i].myAnimator.speed -= minus;
					}
					// From the stance speed of 1.6, the 0.4 threshold is reached after 3 steps at
					// the fastest (3×0.4) and 12 at the slowest (12×0.1), that is 5.7 to 22.8 s.
					// The boss then freezes and MomentOfFinal counts down to the slash.
					if(moveSpeedTo <= 0.4f)
					{
						moveSpeedTo = 0.0f;
						myAnimator.speed = 0.0f;
						for(int i = 0; i < myMimics.Length; i++)
						{
							myMimics[i].myAnimator.speed = 0.0f;
						}
						StartCoroutine("MomentOfFinal");
					}
					moveSpeedAccel = 4;
					// Turning also slows by 4°/s each step, from the 40°/s that ReadyCharge sets.
					rotateSpeed -= 4;
					timeToSetPattern = Time.time + 1.9f;
				}
			}
			yield return null;
		}
	}
	
	IEnumerator DropMe(float duration)
	{
		Vector3 positionA = transform.position;
		Vector3 positionB = transform.position;
		// The target is the ground under the current position; the fall is a linear lerp, and the
		// landing animation starts for the last 0.8 s of the drop.
		positionB.y = GroundHeight();
		float f = 0;
		while(f < duration)
		{
			if(duration - f < 0.8f)
			{
				myAnimator.SetInteger("codeNumber", 32);
			}
			
			transform.position = Vector3.Lerp(positionA, positionB, f / duration);
			yield return null;
			f += Time.deltaTime;
		}
		transform.position = positionB;
		// Snaps exactly to the ground, because the loop ends with f just below or past duration.
		myAudio.PlayOneShot(oneCenter.audioClips[12]);
		myAnimator.SetInteger("codeNumber", 10);
	}
	
	IEnumerator SetRealWorld()
	{
		// Using .material gives this renderer its own material instance, so the alpha fade below
		// changes only this object.
		Material Blood = GameObject.Find("BloodOcean").GetComponent<MeshRenderer>().material;
		RealWorld.SetActive(true);
		float f = 0;
		// Raises RealWorld 1 unit per second for 10 s, then 0.04 units per second for 100 s (4
		// more units), while the blood alpha drops by 0.01 per second, a full 1.0 over those 100
		// s.
		while(f < 10)
		{
			RealWorld.transform.position += Vector3.up*Time.deltaTime*1;
			yield return null;
			f += Time.deltaTime;
		}
		f = 0;
		while(f < 100)
		{
			Color BloodColor = Blood.color;
			Blood.color = new Color(BloodColor.r, BloodColor.g, BloodColor.b, BloodColor.a - Time.deltaTime*0.01f);
			RealWorld.transform.position += Vector3.up*Time.deltaTime*0.04f;
			yield return null;
			f += Time.deltaTime;
		}
	}
	
	IEnumerator SetFinalZone()
	{
		StartCoroutine("SetFinalZoneB");
		yield return new WaitForSeconds (1.3f);
	}
	
	IEnumerator SetFinalZoneB()
	{
		if(bossRoomRenderers.Length == 0)
		{
			GameObject Ruin = GameObject.Find("Ruin");
			if(Ruin != null)
			{//It means the case we get to destiny after abandon in proseccion 4th.
				Ruin.GetComponent<SimpleMoveToPosition>().enabled = false;
				StartCoroutine(GameObject.Find("Ruin").GetComponent<ReleaseRuin>().Do());
				RealWorld.SetActive(true);
				yield return new WaitForSeconds (3.0f);
				Destroy(Ruin);
			}
		}else
		{
		    //the case we get to destiny by usual route.
			GameObject dropStage = Instantiate(bossRoomRenderers[0].gameObject) as GameObject;
			dropStage.collider.enabled = false;
			for(int i = 0; i < bossRoomRenderers.Length; i++){bossRoomRenderers[i].enabled = false;}
			bossRoomRenderers[0].name = bossRoomRenderers[0].name + "noWall";
			bossRoomRenderers[0].gameObject.layer = 21;
			bossRoomRenderers[1].transform.Find("airwall").gameObject.layer = 21;
			float duration = 8.0f;
			float f = 0.0f;
			while(f < duration)
			{
				dropStage.transform.Translate(Vector3.down*f*2.0f*Time.deltaTime, Space.World);
				yield return null;
				f += Time.deltaTime;
			}
			Destroy(dropStage);
		}
	}
	
	IEnumerator SetFinalZoneOff()
	{
		// Called from Die: this undoes the final-zone look by hiding FinalZone and the background
		// and re-enabling the room renderers. It resets the lights only when there are at least
		// three.
		shrt.MeetExplosion();
		GameObject finalZone = GameObject.Find("FinalZone");
		if(finalZone != null){finalZone.SetActive(false);}
		
		if(finalBackground != null){finalBackground.SetActive(false);}
		if(bossRoomRenderers.Length > 0)
		{
			for(int i = 0; i < bossRoomRenderers.Length; i++){bossRoomRenderers[i].enabled = true;}
		}
		if(lights.Length > 2){
			lights[1].gameObject.SetActive(false);
			lights[2].gameObject.SetActive(false);
			lights[0].intensity = 0.7f;
			lights[0].gameObject.SetActive(true);
		}
		
		// Moves the phase from 5 to 6, so Update stops steering the camera before this coroutine
		// lerps the camera center back to its default distance over 2 s.
		phaseNumber ++;
		Vector3 fromPosition = shrt.cameraCenter.localPosition;
		float f = 0;
		while(f < 2.0f)
		{
			shrt.cameraCenter.localPosition = Vector3.Lerp(fromPosition, Vector3.forward*shrt.cameraCenterDistance, f/2.0f);
			yield return null;
			f += Time.deltaTime;
		}
		shrt.cameraCenter.localPosition = Vector3.forward*shrt.cameraCenterDistance;
	}
	
	////Actions
	void Update()
	{
		// While "wait" is set, nothing moves, turns, snaps to ground or animates the wings.
		if(actionName == "wait")
		{
			return;
		}
		if(actionName == "")
		{
			// Automatic slash when the player steps within 0.6 units of the point ahead of the
			// boss. It also folds the wings if a rush left them open.
			if(IsInSlash(0.6f))
			{
				StartThreeSlash();

				if(wingIsOn)
				{Set_effect_auras(false);
				StartCoroutine("WingOff");
				wingIsOn = false;}
			}
			
			moveSpeed = Mathf.MoveTowards (moveSpeed, moveSpeedTo, moveSpeedAccel*Time.deltaTime);
		}else if(actionName == "ready")
		{
			if(shrt.DistanceToPlayer(transform.position) < 2)
			{
				isAngry = true;
			}
			moveSpeed = Mathf.MoveTowards (moveSpeed, moveSpeedTo, moveSpeedAccel*Time.deltaTime);
		}
		// For any action other than "wait", the boss still turns toward moveDirection and moves by
		// the moveSpeed its coroutine set, then is placed on the ground height below it.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation (moveDirection), rotateSpeed*Time.deltaTime);
		transform.Translate(moveDirection*moveSpeed*Time.deltaTime, Space.World);
		Vector3 correntMyPosition = transform.position;
		correntMyPosition.y = GroundHeight();
		transform.position = correntMyPosition;
		myAnimator.SetFloat("moveSpeed", moveSpeed);
		if(phaseNumber == 5)
		{
			// In phase 5 the camera distance follows min(10 + player distance, default), moving at
			// 10 units per second. For example, with the player 3 units away and a default of 20,
			// it settles at 13.
			float cameraCenterDistance = Mathf.Min(10 + shrt.DistanceToPlayer(myAnimator.transform.position)*1.0f, shrt.cameraCenterDistance);
			shrt.cameraCenter.localPosition = Vector3.MoveTowards(shrt.cameraCenter.localPosition, Vector3.forward*cameraCenterDistance, 10.0f*Time.deltaTime);
		}
		
		if(this == oneCenter)//Only original handles homing projectiles.
		{
			if(Time.time > timeToSetHomingProjectile)
			{
				SetHomingProjectile();
				timeToSetHomingProjectile = Time.time + 0.2f;
			}
			if(Time.time > timeToShootHomingProjectile)
			{
				ShootHomingProjectile();
				timeToShootHomingProjectile = Time.time + 2.0f;
			}
		}
		// Wings open fast (600°/s) and close slowly (60°/s). A 40 u/s rush dash targets 84°. The
		// four wings are mirrored pairs and need at least four entries.
		float wingTargetAngle = 20.0f + moveSpeed*1.6f;
		float speedOfWingMove = 600;
		if(wingTargetAngle < wingAngle){speedOfWingMove = 60;}
		wingAngle = Mathf.MoveTowards(wingAngle, wingTargetAngle, speedOfWingMove*Time.deltaTime);
		myWings[0].transform.localEulerAngles = new Vector3(0, 360-wingAngle, 350);
		myWings[1].transform.localEulerAngles = new Vector3(0, 180+wingAngle, 350);
		myWings[2].transform.localEulerAngles = new Vector3(0, 360-wingAngle, 30);
		myWings[3].transform.localEulerAngles = new Vector3(0, 180+wingAngle, 30);
	}
	Vector3 DirectionToPlayer()
	{
		// Horizontal unit vector toward the player. It becomes the zero vector when the two stand
		// at the same spot, because Vector3.Normalize returns zero for very short vectors.
		Vector3 position = shrt.myTransform.position - transform.position;
		position.y = 0;
		position.Normalize();
		return position;
	}
	Vector3 DirectionToPast()
	{
		Vector3 position = pastPosition - transform.position;
		position.y = 0;
		position.Normalize();
		return position;
	}
	Vector3 DirectionToSide()
	{
		Vector3 position;
		Vector3 playerDirection = DirectionToPlayer();
		// The cross product with up turns the direction to the player a quarter turn: toward the
		// player along +Z gives (-1, 0, 0). More than 10 units from the world origin, the
		// direction is blended 40 % toward the player to pull the boss back in. The blend is not
		// renormalized, so (-1, 0, 0) with (0, 0, 1) gives (-0.6, 0, 0.4), about 0.72 long, which
		// also slows the sidestep.
		position = Vector3.Cross(playerDirection, Vector3.up).normalized;
		if(transform.position.magnitude > 10)
		{
			position = Vector3.Lerp(position, playerDirection, 0.4f);
		}
		return position;
	}
	Vector3 LookAtPosition(Vector3 position)
	{
		// Keeps the height level so that LookAt only turns the boss around the vertical axis.
		position.y = transform.position.y;
		return position;
	}
	float GroundHeight()
	{
		// Below -1 the raycast is skipped and the current height is kept. The ray starts 1 unit up
		// and is y + 2 long, so it reaches down to world height -1.
		if(transform.position.y < -1){return transform.position.y;}
		RaycastHit hit;
		if(Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, transform.position.y + 2, groundLayerMask.value))
		{
			return hit.point.y;
		}else
		{return transform.position.y;}
	}
	bool IsInStage(float range)//X-Z, not Y-concerning..
	{
		// Distance from the world origin on the ground plane, used as an arena-center check.
		Vector3 position = transform.position;position.y = 0;
		if(position.magnitude < range){return true;}else{return false;}
	}
	bool IsInSlash(float range)
	{
		if(shrt.isDead){return false;}
		// Measured from 0.4 units in front of the animated body, not from the root, because root
		// motion moves the body during attacks. A dead player is never in range.
		if(shrt.DistanceToPlayer(myAnimator.transform.position + myAnimator.transform.forward*0.4f) < range){return true;}else{return false;}
	}
	
	void SlashEffect(float firstScale, float length, AudioClip audioClip)
	{
		// Spawns the slash effect at the player, 1 unit up, not at the boss, and plays the given
		// clip on the effect's own AudioSource.
		GameObject slahA = Instantiate(effect_slash0, shrt.myTransform.position + Vector3.up, effect_slash0.transform.rotation) as GameObject;
		slahA.GetComponent<Effect_slash>().firstScale = firstScale;
		slahA.GetComponent<Effect_slash>().length = length;
		slahA.audio.clip = audioClip;
		slahA.audio.Play();
	}
	void ShootPhaseBall()
	{
		// Fires from 1 unit ahead and 1 unit up toward the player's shoot pivot. The explosive's
		// first hit does chargeSlashDamage + 1 and its second hit chargeSlashDamage.
		Vector3 position = myAnimator.transform.position + transform.forward*1 + Vector3.up*1;
		Quaternion rotation = Quaternion.LookRotation(shrt.transform_ShootPivot.position - position);
		GameObject phaseBallClon = Instantiate(phaseBall0, position, rotation) as GameObject;
		phaseBallClon.name += " noAffect";
		ExplosiveProjectile explosiveProjectile = phaseBallClon.GetComponent<ExplosiveProjectile>();
		explosiveProjectile.damageOf1st = chargeSlashDamage + 1.0f;
		explosiveProjectile.damageOf2nd = chargeSlashDamage;
		phaseBallClon.SetActive(true);
	}
	
	void SetHomingProjectile()
	{
		// Spawns only in phase 3 while MakeSlowZone is running. That window lasts 1.3 s (0.7 s
		// cast plus 0.6 s scroll rise), so at 0.2 s intervals a cast adds about six projectiles.
		if(phaseNumber != 3){return;}
		if(actionName != "MakeSlowZone"){return;}
		int num = 0;
		// Stops when 8 stored references are non-null. Destroyed objects compare equal to null
		// through Unity's overloaded ==, so projectiles already gone do not count.
		for(int i = 0; i < homingProjectiles.Length; i++)
		{
			if(homingProjectiles[i] != null)
			{
				num ++;
				if(num >= 8)
				{
					return;
				}
			}
		}
		
		Vector3 position = transform.position + Vector3.up*2;
		// Points away from the player, so a new projectile first heads outward. It gets a random
		// aim offset within 0.4 units and 60 % to 110 % of its prefab speed.
		Quaternion rotation = Quaternion.LookRotation(position - shrt.transform_ShootPivot.position);
		GameObject homingProjectile = Instantiate(homingProjectile0, position, rotation) as GameObject;
		ProjectileHoming projetileHoming = homingProjectile.GetComponent<ProjectileHoming>();
		projetileHoming.targetOffset = Random.insideUnitSphere*0.4f;
		projetileHoming.moveSpeed *= Random.Range(0.6f, 1.1f);
		ExplosiveProjectile explosiveProjectile = homingProjectile.GetComponent<ExplosiveProjectile>();
		explosiveProjectile.damageOf1st = paperDamage + 1.0f;
		explosiveProjectile.damageOf2nd = paperDamage;
		
		// Writes into the ring slot and may overwrite a reference that is still live, which then
		// drops out of the buffer.
		homingProjectiles[homingProjectilesIndex] = projetileHoming;
		homingProjectilesIndex ++;
		if(homingProjectilesIndex == homingProjectiles.Length)
		{
			homingProjectilesIndex = 0;
		}
		homingProjectile.SetActive(true);
	}
	void ShootHomingProjectile()
	{
		// Launching starts only once the write index has passed 3, that is after four spawns. The
		// call that first sees this only sets the flag, and the next 2 s tick launches.
		if(!isBeganShootHomingProjectile){
			if(homingProjectilesIndex > 3)
			{
				isBeganShootHomingProjectile = true;
			}
			return;
		}
		
		ProjectileHoming findProjectile = null;
		int number = homingProjectilesIndex;
		
		// Scans from the slot after homingProjectilesIndex and wraps, with that slot itself
		// checked last. For example, with the index at 5 the order is 6 to 19, then 0 to 5. It
		// takes the first projectile more than 4 units from the player and removes it from the
		// buffer so that it is not launched twice.
		for(int i = 0; i < homingProjectiles.Length; i++)
		{
			number ++;
			if(number == homingProjectiles.Length)
			{
				number = 0;
			}
			if(homingProjectiles[number] != null && shrt.DistanceToPlayer(homingProjectiles[number].transform.position) > 4)
			{
				findProjectile = homingProjectiles[number];
				homingProjectiles[number] = null;
				break;
			}
		}
		if(findProjectile == null){return;}
		// A launched projectile grows 1.4 times, homes directly on the shoot pivot at speed 3 with
		// half its turn rate, and only now enables its explosive component and its shootable and
		// activation children.
		findProjectile.transform.localScale *= 1.4f;
		findProjectile.target = shrt.transform_ShootPivot;
		findProjectile.targetOffset = Vector3.zero;
		findProjectile.moveSpeed = 3;
		findProjectile.rotateSpeed *= 0.5f;
		findProjectile.rotateFactor = 1;
		findProjectile.GetComponent<ExplosiveProjectile>().enabled = true;
		findProjectile.transform.Find("ShootableObject air").gameObject.SetActive(true);
		findProjectile.transform.Find("Activate").gameObject.SetActive(true);
		
		StartCoroutine(StopHomingProjectile(findProjectile));
	}
	IEnumerator StopHomingProjectile(ProjectileHoming thisProjectileHoming)
	{
		// After 4, 5 or 6 whole seconds (int range), the aim drops 2 units below the target so
		// that the projectile dives into the ground.
		yield return new WaitForSeconds(Random.Range(4, 7));
		if(thisProjectileHoming != null){thisProjectileHoming.targetOffset = Vector3.down*2;}
	}
	void ClearHomings()
	{
		// Destroys the stored projectiles but leaves their slots. Destroyed entries then test as
		// null, so later scans skip them.
		for(int i = 0; i < homingProjectiles.Length; i++)
		{
			if(homingProjectiles[i] != null)
			{
				Destroy(homingProjectiles[i].gameObject);
			}
		}
	}
	
	void Set_effect_auras(bool onOff)
	{
		// Does nothing until the phase 1 transition fills effect_auras. Copies reach the same code
		// through their own field.
		if(effect_auras == null){return;}
		if(onOff)
		{
			for(int i = 0; i < effect_auras.Length; i++)
			{
				effect_auras[i].enableEmission = true;
			}
		}else
		{
			for(int i = 0; i < effect_auras.Length; i++)
			{
				effect_auras[i].enableEmission = false;
			}
		}
	}
	
	IEnumerator WingOn(float duration)//concerning stage flow
	{
		// Starts from the current wing tint and fades to gray at 0.5 alpha on the center or 0.3 on
		// copies, while the wings grow to 3.9. The wings then settle to 3 over 0.1 s.
		Color colorB = myWings[0].transform.GetChild(0).renderer.material.GetColor("_TintColor");
		Color colorA = Color.gray;
		if(oneCenter == this)
		{
			colorA.a = 0.5f;
		}else
		{
			colorA.a = 0.3f;
		}
		
		Vector3 scale = myWings[0].transform.localScale;
		float f = 0.0f;
		while(f < duration)
		{
			Color color = Color.Lerp(colorB, colorA, f/duration);
			for(int i = 0; i < myWings.Length; i++)
			{
				myWings[i].transform.localScale = Vector3.Lerp(scale, Vector3.one*3.9f, f/duration);
				myWings[i].transform.GetChild(0).renderer.material.SetColor("_TintColor", color);
			}
			yield return null;
			f += Time.deltaTime;
		}
		for(int i = 0; i < myWings.Length; i++)
		{
			myWings[i].transform.localScale = Vector3.one*3.9f;
			myWings[i].transform.GetChild(0).renderer.material.SetColor("_TintColor", colorA);
		}
		
		scale = Vector3.one*3.9f;
		duration = 0.1f;
		f = 0.0f;
		while(f < duration)
		{
			for(int i = 0; i < myWings.Length; i++)
			{
				myWings[i].transform.localScale = Vector3.Lerp(scale, Vector3.one*3, f/duration);
			}
			yield return null;
			f += Time.deltaTime;
		}
		for(int i = 0; i < myWings.Length; i++)
		{
			myWings[i].transform.localScale = Vector3.one*3;
		}
	}
	IEnumerator WingOnB(float duration)//concerning charge flow
	{
		// Started by Rush for its wind-up (delay + 0.1 s): the wings grow from 1.5, the size
		// WingOff leaves them at, up to 3 while the tint fades in.
		Color colorB = myWings[0].transform.GetChild(0).renderer.material.GetColor("_TintColor");
		Color colorA = Color.gray;
		if(oneCenter == this)
		{
			colorA.a = 0.5f;
		}else
		{
			colorA.a = 0.3f;
		}
		
		Vector3 scale = Vector3.one*1.5f;
		float f = 0.0f;
		while(f < duration)
		{
			Color color = Color.Lerp(colorB, colorA, f/duration);
			for(int i = 0; i < myWings.Length; i++)
			{
				myWings[i].transform.localScale = Vector3.Lerp(scale, Vector3.one*3, f/duration);
				myWings[i].transform.GetChild(0).renderer.material.SetColor("_TintColor", color);
			}
			yield return null;
			f += Time.deltaTime;
		}
		for(int i = 0; i < myWings.Length; i++)
		{
			myWings[i].transform.localScale = Vector3.one*3;
			myWings[i].transform.GetChild(0).renderer.material.SetColor("_TintColor", colorA);
		}
	}
	IEnumerator WingOff()//concerning end of charge flow + stage flow
	{
		Color colorA = Color.gray;
		if(oneCenter == this)
		{
			colorA.a = 0.5f;
		}else
		{
			colorA.a = 0.3f;
		}
		Color color = colorA;
		Vector3 scale = Vector3.one*3;
		scale.y = 0;
		float duration = 0.6f;
		float f = 0.0f;
		while(f < duration)
		{
			if(f/duration > 0.5f)
			{
				// With duration 0.6 this evaluates as ((f - 0.3)/0.6)*0.5, so during the second
				// half the tint moves only up to 25 % toward clear. The lines after the loop then
				// set it to clear, with the wings at 1.5 and their height squashed to zero.
				color = Color.Lerp(colorA, Color.clear, (f - duration*0.5f)/duration*0.5f);
			}
			for(int i = 0; i < myWings.Length; i++)
			{
				myWings[i].transform.localScale = Vector3.Lerp(Vector3.one*3, scale, f/duration);
				myWings[i].transform.GetChild(0).renderer.material.SetColor("_TintColor", color);
			}
			yield return null;
			f += Time.deltaTime;
		}
		for(int i = 0; i < myWings.Length; i++)
		{
			myWings[i].transform.localScale = Vector3.one*1.5f;
			myWings[i].transform.GetChild(0).renderer.material.SetColor("_TintColor", Color.clear);
		}
	}
	
	void StopBlurMe()
	{
		isBlurMeing = false;
		StopCoroutine("BlurMeA");
	}
	void StartBlurMe()
	{
		// The afterimage dodge is only for the original outside the lynch, only when it is idle or
		// dying, and never while one is already running or after death.
		if(meIsCopy){return;}
		if(isLynch){return;}
		if(actionName != "" && actionName != "Die"){return;}
		if(isBlurMeing){return;}
		if(isDead){return;}
		blurNumber ++;
		// Steps blurNumber, the index that BlurMeB reads.
		if(blurNumber == 4){blurNumber = 0;}
		StartCoroutine("BlurMeA");
	}
	
	IEnumerator BlurMeB()//Duplicate the dupplicate. Not me, one of the me.
	{
		int thisBlurNumber = blurNumber;

		myMimics[thisBlurNumber].Initialize(false, 0.0f);
		myMimics[thisBlurNumber].myAnimatorGO.SetActive(true);
		
		float randomRange = Random.Range(0.4f, 0.8f);
		Vector3 randomPosition = transform.right*Random.Range(-randomRange, randomRange);
		myMimics[thisBlurNumber].positionOffset = randomPosition;
		float duration = 0.4f;
		float f = 0.0f;
		while(f < duration)
		{
			myMimics[thisBlurNumber].positionOffset = Vector3.Lerp(randomPosition, Vector3.zero, f/duration);
			if(isDead){break;}
			yield return null;
			f += Time.deltaTime;
		}
		myMimics[thisBlurNumber].positionOffset = Vector3.zero;
		myMimics[thisBlurNumber].myAnimatorGO.SetActive(false);
	}
	IEnumerator BlurMeA()//Blur Flow - beginning to end.
	{
		// Afterimage dodge: the mimics appear, the boss's own non-particle renderers hide, the
		// mimics converge from random side offsets, the boss warps and faces the player, and
		// everything is shown again. The first offset loop indexes a 4-entry array by mimic, so
		// myMimics needs at most four entries.
		isBlurMeing = true;
		
		for(int i = 0; i < myMimics.Length; i++)
		{
			myMimics[i].Initialize(false, 0.2f);
			myMimics[i].myAnimatorGO.SetActive(true);
			if(isDead){break;}
		}
		yield return new WaitForSeconds(0.2f);
		for(int i = 0; i < myRenderers.Length; i++)
		{
			if(myRenderers[i].GetComponent<ParticleSystemRenderer>() == null)//for rolling, they have magic orbs.
				myRenderers[i].enabled = false;
		}
		Vector3[] randomPositions = new Vector3[4];
		float randomRange = Random.Range(0.4f, 0.8f);
		for(int i = 0; i < 4; i++)
		{
			Vector3 randomPosition = transform.right*Random.Range(-randomRange, randomRange)*1.6f;
			randomPositions[i] = randomPosition;
		}
		
		if(oneCenter == this)
		{
			myAudio.PlayOneShot(oneCenter.audioClips[22]);
		}
		float duration = Random.Range(0.1f, 0.2f);//[0.1f-0.2f sec]
		float f = 0.0f;
		while(f < duration)
		{
			if(myMimics != null && myMimics.Length > 0)
			{
				for(int i = 0; i < myMimics.Length; i++)
				{
					if(myMimics[i] != null)
					{myMimics[i].positionOffset = Vector3.Lerp(randomPositions[i], Vector3.zero, f/duration);}
				}
			}
			
			if(isDead){break;}
			yield return null;
			f += Time.deltaTime;
		}
		
		float distanceToPlayer = shrt.DistanceToPlayer(transform.position);
		if(isDead){}else
		{
			if(oneCenter == this)
			{
				GameObject eff = Instantiate(Shunpo, transform.position, Shunpo.transform.rotation) as GameObject;
				eff.SetActive(true);
			}
			Vector3 warpPosition = Vector3.zero;
			// The warp goes along the boss's facing: 20 % of the player distance, at least 1. When
			// the boss is moving fast it is cut to 40 %, and a close player sets it to just 0.2
			// short of them. For example, at 10 units: 2 when slow, 0.8 when fast; at 1.5 units:
			// 1.3. From 3 units away the warp also steps sideways, alternating right and left.
			float distance = Mathf.Max(distanceToPlayer*0.2f, 1);
			if(moveSpeedTo > 2)
			{
				distance *= 0.4f;
				if(distanceToPlayer < 2)
				{
					distance = distanceToPlayer - 0.2f;
				}
			}else if(distanceToPlayer < 3)
			{distance = distanceToPlayer - 0.2f;}//near behind.
			warpPosition = Vector3.forward*distance;
			if(distanceToPlayer>= 3)
			{
				if(blurWarpIsRight)
				{
					blurWarpIsRight = false;
					warpPosition += Vector3.right*randomRange;
				}else
				{
					blurWarpIsRight = true;
					warpPosition += Vector3.left*randomRange;
				}
			}
			transform.Translate(warpPosition);
			transform.LookAt(LookAtPosition(shrt.myTransform.position));
		}
		if(oneCenter == this && !isDead)
		{
			myAudio.PlayOneShot(oneCenter.audioClips[12]);
			GameObject eff = Instantiate(Shunpo, transform.position, Shunpo.transform.rotation) as GameObject;
			eff.SetActive(true);
		}
		
		f = 0.0f;//[warping randomized duration]
		while(f < duration)
		{
			for(int i = 0; i < 4; i++)
			{
				if(myMimics.Length > i){
					myMimics[i].positionOffset = Vector3.Lerp(randomPositions[i], Vector3.zero, f/duration);}
			}
			
			if(isDead){break;}
			yield return null;
			f += Time.deltaTime;
		}
		
		for(int i = 0; i < myMimics.Length; i++)
		{
			myMimics[i].positionOffset = Vector3.zero;myMimics[i].myAnimatorGO.SetActive(false);
		}
		for(int i = 0; i < myRenderers.Length; i++)
		{
			myRenderers[i].enabled = true;
		}
		// Holds isBlurMeing for one more duration after the renderers return, which spaces out
		// consecutive dodges.
		yield return new WaitForSeconds(duration);
		isBlurMeing = false;
	}
	
	
	
	void StartThreeSlash()
	{
		if(actionName != ""){return;}
		actionName = "ThreeSlash";
		// During the lynch the faster, quieter QuickSlash replaces the three-slash.
		if(!isLynch)
		{
			StartCoroutine("ThreeSlash");
		}else
		{
			StartCoroutine("QuickSlash");
		}
	}
	IEnumerator ThreeSlash()
	{
		// Up to three strikes with root motion. The first always swings, and the second and third
		// happen only while the player stays within 1.2 and then 1.8 units. A hit is tested at a
		// point 2 units toward the player from 1 unit in front of the body, and the third strike
		// tests just in front of the player instead.
		moveSpeed = 0.0f;
		myAnimator.applyRootMotion = true;
		bool isSlash = true;
		float endDelay = 0.0f;
		
		myAnimator.transform.LookAt(LookAtPosition( shrt.transform.position));
		if(isSlash)
		{
			myAnimator.SetInteger("codeNumber", 21);
			myAudio.PlayOneShot(oneCenter.audioClips[5]);
			
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			mySwordTrail.Emit = true;
			yield return new WaitForSeconds(0.1f);
			mySwordTrail.Emit = false;
			bool isMiss = true;
			if(IsInSlash(1.2f))
			{
				Vector3 slashPosition = myAnimator.transform.position + myAnimator.transform.forward;
				Vector3 direction = (shrt.transform.position - slashPosition).normalized;
				slashPosition += direction*2;
				if(shrt.StartHit(slashPosition, 1, 0.0f, threeSlashDamages[0]))
				{
					SlashEffect(1,1,oneCenter.audioClips[0]);isMiss = false;
				}
			}
			if(isMiss)
			{
				// A miss plays clip 3 or 4, because the int overload of Random.Range excludes 5.
				myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3, 5)]);//Pishuun
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			endDelay = 0.2f;
		}
		
		myAnimator.transform.LookAt(LookAtPosition( shrt.transform.position));
		if(!IsInSlash(1.2f)){isSlash = false;}
		
		if(isSlash)
		{
			myAnimator.SetInteger("codeNumber", 22);
			myAudio.PlayOneShot(oneCenter.audioClips[6]);
			
			yield return new WaitForSeconds(0.1f);
			mySwordTrail.Emit = true;
			yield return new WaitForSeconds(0.1f);
			mySwordTrail.Emit = false;
			bool isMiss = true;
			if(IsInSlash(1.6f))
			{
				Vector3 slashPosition = myAnimator.transform.position + myAnimator.transform.forward;
				Vector3 direction = (shrt.transform.position - slashPosition).normalized;//same up.
				slashPosition += direction*2;
				if(shrt.StartHit(slashPosition, 1, 0.0f, threeSlashDamages[1]))
				{
					SlashEffect(1,1,oneCenter.audioClips[1]);isMiss = false;
				}
			}
			if(isMiss)
			{
				myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3, 5)]);//Pishuun
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			endDelay = 0.2f;
		}
		
		myAnimator.transform.LookAt(LookAtPosition( shrt.transform.position));
		if(!IsInSlash(1.8f)){isSlash = false;}
		
		if(isSlash)
		{
			myAnimator.SetInteger("codeNumber", 23);
			myAudio.PlayOneShot(oneCenter.audioClips[7]);
			
			yield return new WaitForSeconds(0.1f);
			mySwordTrail.Emit = true;
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			mySwordTrail.Emit = false;
			bool isMiss = true;
			if(IsInSlash(2.4f) && shrt.StartHit(shrt.transform.position - myAnimator.transform.forward, 2, 0.0f, threeSlashDamages[2]))
			{
				SlashEffect(1,2,oneCenter.audioClips[2]);isMiss = false;
			}
			if(isMiss)
			{
				myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3, 5)]);//Pishuun
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);yield return new WaitForSeconds(0.1f);
			endDelay = 0.0f;
		}
		
		// Copies the root-motion pose to the root and zeroes the body's local offset, so the
		// ground covered by the animation is kept and later movement starts from there.
		myAnimator.applyRootMotion = false;
		transform.position = myAnimator.transform.position;
		transform.eulerAngles = myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition = Vector3.zero;
		myAnimator.transform.localEulerAngles = Vector3.zero;
		moveDirection = transform.forward;
		myAnimator.SetInteger("codeNumber", 10);
		
		// The combo ends with 0.2 s of recovery if it stopped after the first or second strike,
		// and none after the third, which already waited 0.7 s.
		if(endDelay > 0.0f)
		{
			yield return new WaitForSeconds(endDelay);
		}
		
		timeToSetPattern = 0.0f;//Reset Behavior schedule
		actionName = "";
	}
	
	
	IEnumerator QuickSlash()
	{
		// Same three-strike structure as ThreeSlash, but at double animator speed, with shorter
		// waits, no swing voice or sword trail, smaller slash effects and 0.1 s of recovery.
		moveSpeed = 0.0f;
		myAnimator.speed = 2;
		myAnimator.applyRootMotion = true;
		bool isSlash = true;
		float endDelay = 0.0f;
		
		myAnimator.transform.LookAt(LookAtPosition( shrt.transform.position));
		if(isSlash)
		{
			myAnimator.SetInteger("codeNumber", 21);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			bool isMiss = true;
			if(IsInSlash(1.2f))
			{
				Vector3 slashPosition = myAnimator.transform.position + myAnimator.transform.forward;
				Vector3 direction = (shrt.transform.position - slashPosition).normalized;
				slashPosition += direction*2;
				if(shrt.StartHit(slashPosition, 1, 0.0f, threeSlashDamages[0]))
				{
					SlashEffect(0.8f,0.4f,oneCenter.audioClips[0]);isMiss = false;
				}
			}
			if(isMiss)
			{
				myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3, 5)]);//Pishuun
			}
			yield return new WaitForSeconds(0.1f);
			endDelay = 0.1f;
		}
		
		myAnimator.transform.LookAt(LookAtPosition( shrt.transform.position));
		if(!IsInSlash(1.2f)){isSlash = false;}
		
		if(isSlash)
		{
			myAnimator.SetInteger("codeNumber", 22);
			
			yield return new WaitForSeconds(0.1f);
			bool isMiss = true;
			if(IsInSlash(1.6f))
			{
				Vector3 slashPosition = myAnimator.transform.position + myAnimator.transform.forward;
				Vector3 direction = (shrt.transform.position - slashPosition).normalized;//same up.
				slashPosition += direction*2;
				if(shrt.StartHit(slashPosition, 1, 0.0f, threeSlashDamages[1]))
				{
					SlashEffect(0.8f,0.4f,oneCenter.audioClips[1]);isMiss = false;
				}
			}
			if(isMiss)
			{
				myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3, 5)]);//Pishuun
			}
			yield return new WaitForSeconds(0.1f);
			endDelay = 0.1f;
		}
		
		myAnimator.transform.LookAt(LookAtPosition( shrt.transform.position));
		if(!IsInSlash(1.8f)){isSlash = false;}
		
		if(isSlash)
		{
			myAnimator.SetInteger("codeNumber", 23);
			
			yield return new WaitForSeconds(0.1f);
			bool isMiss = true;
			if(IsInSlash(2.4f) && shrt.StartHit(shrt.transform.position - myAnimator.transform.forward, 2, 0.0f, threeSlashDamages[2]))
			{
				SlashEffect(0.8f,1,oneCenter.audioClips[2]);isMiss = false;
			}
			if(isMiss)
			{
				myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3, 5)]);//Pishuun
			}
			yield return new WaitForSeconds(0.1f);yield return new WaitForSeconds(0.1f);yield return new WaitForSeconds(0.1f);
			endDelay = 0.0f;
		}
		
		myAnimator.speed = 1;
		
		myAnimator.applyRootMotion = false;
		transform.position = myAnimator.transform.position;
		transform.eulerAngles = myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition = Vector3.zero;
		myAnimator.transform.localEulerAngles = Vector3.zero;
		moveDirection = transform.forward;
		myAnimator.SetInteger("codeNumber", 10);
		
		if(endDelay > 0.0f)
		{
			yield return new WaitForSeconds(endDelay);
		}
		
		timeToSetPattern = 0.0f;//Reset Behavior schedule
		actionName = "";
	}
	
	
	void StartChargeAndSlash()
	{
		if(actionName != ""){return;}
		// Refuses while the first renderer is hidden, as it is during BlurMeA, and stops any dodge
		// so the charge is not cut off by one.
		if(!myRenderers[0].enabled){return;}
		actionName = "ChargeAndSlash";
		StopBlurMe();
		
		StartCoroutine("ChargeAndSlash");
	}
	IEnumerator ChargeAndSlash()
	{
		moveSpeedTo = 0.0f;
		moveSpeed = 0.0f;rotateSpeed = 600.0f;
		myAnimator.applyRootMotion = true;
		for(int i = 0; i < myMimics.Length; i++)
		{myMimics[i].Initialize(true, 0.0f);
		 myMimics[i].myAnimatorGO.SetActive(true);}
		
		// Wind-up by chain level. For example, level 0 totals 1.1+0.1+0.1+0.1+0.2+0.2 = 1.8 s,
		// while level 2 totals 0.2+0.1+0.1+0.2 = 0.6 s, because its animator speed is capped to 2
		// after the wind-up and the extra waits run only at speed 1.
		if(code_ChargeAndSlash == 0)
		{
			myAudio.PlayOneShot(oneCenter.audioClips[10]);
		}else if(code_ChargeAndSlash == 1)
		{
			myAnimator.speed = 2;
		}else
		{
			myAnimator.speed = 4;
			
		}
		
		myAnimator.SetInteger("codeNumber", 11);
		if(code_ChargeAndSlash == 0)
		{
			yield return new WaitForSeconds(1.1f);
		}else if(code_ChargeAndSlash == 1)
		{
			yield return new WaitForSeconds(0.4f);
		}else
		{
			yield return new WaitForSeconds(0.2f);
		}
		rotateSpeed = 600.0f;moveDirection = DirectionToPlayer();
		yield return new WaitForSeconds(0.1f);
		if(myAnimator.speed > 2){myAnimator.speed = 2;}
		myAnimator.SetInteger("codeNumber", 26);
		ShootPhaseBall();
		myAudio.PlayOneShot(oneCenter.audioClips[11]);
		mySwordTrail.Emit = true;
		yield return new WaitForSeconds(0.1f);
		if(myAnimator.speed == 1)
		{yield return new WaitForSeconds(0.1f);}
		mySwordTrail.Emit = false;
		yield return new WaitForSeconds(0.1f);yield return new WaitForSeconds(0.1f);
		if(myAnimator.speed == 1)
		{yield return new WaitForSeconds(0.1f);yield return new WaitForSeconds(0.1f);}
		myAnimator.applyRootMotion = false;
		transform.position = myAnimator.transform.position;
		transform.eulerAngles = myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition = Vector3.zero;
		myAnimator.transform.localEulerAngles = Vector3.zero;
		for(int i = 0; i < myMimics.Length; i++){myMimics[i].myAnimatorGO.SetActive(false);}
		myAnimator.speed = 1;
		myAnimator.SetInteger("codeNumber", 10);
		
		actionName = "";
		
		// Only a return to level 0 restarts the 5 s cooldown. While chaining, the old time stays
		// in the past, so Play can fire the next level at its next decision if the player is more
		// than 4 units away.
		if(code_ChargeAndSlash == 2)
		{
			code_ChargeAndSlash = 0;
		}else if(Random.value < 0.4f)
		{
			code_ChargeAndSlash ++;
		}else
		{code_ChargeAndSlash = 0;}
		
		if(code_ChargeAndSlash == 0)
		{
			timeToChargeAndSlash = Time.time + 5.0f;
		}
		
		if(isLynch)
		{
			timeToRush = Time.time + lynchDelay*1.0f;
		}
	}
	
	void StartFinalSlash()
	{
		if(actionName != "ready"){return;}
		actionName = "FinalSlash";
		StartCoroutine("FinalSlash");
	}
	IEnumerator FinalSlash()
	{
		isAngry = false;
		// Re-entrancy guard: a second start while a final slash is already running leaves at once.
		if(onFinalSlash){yield break;}//Correspond to refrective ability.
		onFinalSlash = true;
		if(isDead){yield break;}
		moveSpeed = 0.0f;
		myAnimator.speed = 1;
		myAnimator.applyRootMotion = true;
		for(int i = 0; i < myMimics.Length; i++){myMimics[i].myAnimatorGO.SetActive(false);}
		rotateSpeed = 600.0f;
		moveDirection = DirectionToPlayer();
		// The hit and its effects run in FinalSlashHit alongside the swing animation.
		StartCoroutine(FinalSlashHit());
		myAnimator.SetInteger("codeNumber", 27);
		
		myAudio.PlayOneShot(audioClips[11]);
		mySwordTrail.Emit = true;
		yield return new WaitForSeconds(0.1f);
		mySwordTrail.Emit = false;
		yield return new WaitForSeconds(0.1f);yield return new WaitForSeconds(0.1f);
		myAnimator.applyRootMotion = false;
		transform.position = myAnimator.transform.position;
		transform.eulerAngles = myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition = Vector3.zero;
		myAnimator.transform.localEulerAngles = Vector3.zero;
		
		myAnimator.SetInteger("codeNumber", 10);
		
		// The evasion bonus added by ReadyCharge is removed only in MomentOfFinal, so below 10
		// means the stance ran its course. In that case the boss staggers at 0.2 animator speed
		// for 2 s before going idle, which lets PlayOfFinal start a new stance, and it tumbles
		// back if it is still locked on with health left.
		if(evasionRate < 10.0f)
		{
			myAnimator.speed = 0.2f;
			yield return new WaitForSeconds(2);
			myAnimator.speed = 1;
		}
		actionName = "";
		
		if(evasionRate < 10.0f && myShootableObject.effect_lockOn != null && hitPoint > 0)
		{StartBackTumble();}
		
		onFinalSlash = false;
	}
	
	IEnumerator FinalSlashHit()
	{
		bool isSlowMotion = false;
		if(hitPoint < 1){yield break;}
		Debug.Log("Final Slash!");
		Vector3 direction = DirectionToPlayer();
		
		GameObject effect_finalSlash = Instantiate(effect_finalSlash0, transform.position + Vector3.up*1.0f - direction*4.0f, Quaternion.identity) as GameObject;
		yield return new WaitForSeconds(0.1f);
		Effect_slash.randomAngle = (int)(450 - Quaternion.LookRotation(direction).eulerAngles.y);
		SlashEffect(1.5f, 3, audioClips[Random.Range(0, 3)]);//Final- Slash
		StartCoroutine(shrt.ShakeScreen(2.0f, 1.0f));
		// These timeScale steps run only when isSlowMotion is true, and it is false here, so of
		// these lines only the reset to 1 at the end takes effect.
		if(isSlowMotion){Time.timeScale = 0.2f;}
		yield return new WaitForSeconds(0.1f);
		
		if(isSlowMotion){Time.timeScale = 0.4f;}
		Effect_slash.randomAngle = (int)(450 - Quaternion.LookRotation(direction).eulerAngles.y);
		SlashEffect(1,2,null);
		// Damage grows as the stance slows: (0.2 + 0.5×(1.6 − moveSpeedTo))×finalSlashDamage. An
		// early slash at 1.6 gives 0.2×, and one after the freeze at 0 gives 1.0×.
		float damage = 0.2f + 0.5f*(1.6f - moveSpeedTo);damage *= finalSlashDamage;
		shrt.StartHit(direction, 4, 1.0f, damage);
		float f = 0.0f;
		while(f < 0.1f)
		{
			// The effect starts 4 units behind the boss and moves 50 units per second for about
			// 0.4 s in four steps, about 20 units in all.
			effect_finalSlash.transform.Translate(direction*50*Time.deltaTime, Space.Self);
			yield return null;
			f += Time.deltaTime;
		}
		if(isSlowMotion){Time.timeScale = 0.5f;}
		f = 0.0f;
		while(f < 0.1f)
		{
			effect_finalSlash.transform.Translate(direction*50*Time.deltaTime, Space.Self);
			yield return null;
			f += Time.deltaTime;
		}
		if(isSlowMotion){Time.timeScale = 0.6f;}
		f = 0.0f;
		while(f < 0.1f)
		{
			effect_finalSlash.transform.Translate(direction*50*Time.deltaTime, Space.Self);
			yield return null;
			f += Time.deltaTime;
		}
		if(isSlowMotion){Time.timeScale = 0.7f;}
		f = 0.0f;
		while(f < 0.1f)
		{
			effect_finalSlash.transform.Translate(direction*50*Time.deltaTime, Space.Self);
			yield return null;
			f += Time.deltaTime;
		}
		Time.timeScale = 1;
	}
	
	
	void StartReadyCharge()
	{
		if(actionName != ""){return;}
		actionName = "ReadyCharge";
		StartCoroutine("ReadyCharge");
	}
	IEnumerator ReadyCharge()//In-Stance
	{
		// The boss sidesteps for 0.1 s, then stops, gains 10 evasion (only if below 10, so it is
		// not stacked), and charges for 1.1 s with its mimics. It then enters "ready" at speed
		// 1.6, with the body and mimic animators also at 1.6 and 40°/s turning, and the first
		// slowdown step 1.9 s later.
		moveDirection = DirectionToSide();
		rotateSpeed = 400.0f;
		yield return new WaitForSeconds(0.1f);//For transition.
		moveSpeed = 0.0f;
		myAnimator.applyRootMotion = true;
		if(evasionRate < 10.0f){evasionRate += 10.0f;}
		for(int i = 0; i < myMimics.Length; i++)
		{
			myMimics[i].Initialize(true, 0.0f);
			myMimics[i].myAnimatorGO.SetActive(true);
		}
		myAnimator.SetInteger("codeNumber", 11);
		myAudio.PlayOneShot(audioClips[10]);
		yield return new WaitForSeconds(1.1f);
		
		myAudio.PlayOneShot(audioClips[13]);
		myAnimator.applyRootMotion = false;
		transform.position = myAnimator.transform.position;
		transform.eulerAngles = myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition = Vector3.zero;
		myAnimator.transform.localEulerAngles = Vector3.zero;
		myAnimator.SetInteger("codeNumber", 13);
		
		actionName = "ready";
		myAnimator.speed = 1.6f;
		for(int i = 0; i < myMimics.Length; i++)
		{ 
			myMimics[i].myAnimator.speed = 1.6f;
		}
		moveSpeedTo = 1.6f;
		rotateSpeed = 40.0f;
		timeToSetPattern = Time.time + 1.9f;
	}
	
	IEnumerator MomentOfFinal()
	{
		// Hides the mimics from last to first, 0.1 s apart, so myMimics needs at least four
		// entries. It waits one more second if the player is mid-tumble and not immortal, then
		// removes the stance bonus and triggers the slash.
		myMimics[3].myAnimatorGO.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		myMimics[2].myAnimatorGO.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		myMimics[1].myAnimatorGO.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		myMimics[0].myAnimatorGO.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(0.2f);
		if(shrt.playingActionName == "Tumble" && !shrt.isImmortal)
		{
			yield return new WaitForSeconds(1);
		}
		if(evasionRate > 10.0f)
		{
			evasionRate -= 10.0f;
		}
		
		isAngry = true;
	}
	
	void StartBackTumble()
	{
		if(isDead){return;}
		if(actionName != ""){return;}
		actionName = "BackTumble";
		StartCoroutine("BackTumble");
	}
	IEnumerator BackTumble()
	{
		// The tumble travels by root motion for 0.8 s and drops the lock-on first, and the hit
		// handlers ignore damage while it runs.
		myAnimator.applyRootMotion = true;
		myAnimator.SetInteger("codeNumber", 31);
		myAudio.PlayOneShot(oneCenter.audioClips[18]);//YoiSho
		myShootableObject.LockOffMe();
		
		yield return new WaitForSeconds(0.8f);
		myAnimator.applyRootMotion = false;
		transform.position = myAnimator.transform.position;
		transform.eulerAngles = myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition = Vector3.zero;
		myAnimator.transform.localEulerAngles = Vector3.zero;
		myAnimator.SetInteger("codeNumber", 10);
		
		actionName = "";
	}
	
	
	void StartRush()
	{
		if(actionName != ""){return;}
		actionName = "Rush";
		StartCoroutine("Rush");
	}
	
	IEnumerator Rush()
	{
		// Three-step rush: stop and play the charge animation; aim for 0.1 s, at the player for
		// tiers 0.6 and up, otherwise at pastPosition; then wait for the tier's wind-up. Every
		// rush in the lynch counts as the top tier.
		moveSpeedTo = 0.0f;
		moveSpeed = 0.0f;
		rotateSpeed = 600.0f;
		
		myAnimator.SetInteger("codeNumber", 12);//This is charging animation.
		
		if(reRushRate == 1.0f || isLynch)
		{
			reRushRate = 1;
			myAudio.PlayOneShot(oneCenter.audioClips[8]);
		}
		float damage = 0.0f;
		float delay = 0.0f;
		if(reRushRate >= 1.0f)
		{
			damage = rushDamages[0];
			delay = 0.6f;
		}else if(reRushRate >= 0.6f)
		{
			damage = rushDamages[1];
			delay = 0.3f;
		}else if(reRushRate >= 0.3f)
		{
			damage = rushDamages[2];
			delay = 0.2f;
		}else
		{
			damage = rushDamages[3];
			delay = 0.1f;
		}
		
		Set_effect_auras(true);
		StopCoroutine("WingOff");
		StopCoroutine("WingOnB");
		StartCoroutine("WingOnB", delay+0.1f);
		wingIsOn = true;
		//Aim-Charging
		float f = 0;
		while(f < 0.1f)
		{
			if(reRushRate >= 0.6f)
			{
				moveDirection = DirectionToPlayer();
			}else
			{
				moveDirection = DirectionToPast();
			}
			yield return null;
			f += Time.deltaTime;
		}
		
		Vector3 firstDirection = moveDirection;//made by the past position.
		
		//Charge!
		yield return new WaitForSeconds(delay);
		Set_effect_auras(false);
		StopCoroutine("WingOff");
		StopCoroutine("WingOnB");
		StartCoroutine("WingOff");
		wingIsOn = false;
		myAnimator.SetInteger("codeNumber", 31);
		moveSpeed = 40.0f;
		rotateSpeed = 600.0f;
		GameObject effect_slasherA = Instantiate(effect_slasherA0) as GameObject;
		GameObject effect_slasherB = Instantiate(effect_slasherB0) as GameObject;
		effect_slasherA.GetComponent<SimpleFollow>().theTarget = transform;
		effect_slasherA.transform.position = transform.position + Vector3.up;
		effect_slasherA.transform.rotation = transform.rotation;
		effect_slasherB.GetComponent<SimpleFollow>().theTarget = transform;
		effect_slasherB.transform.position = transform.position + Vector3.up;
		effect_slasherB.transform.rotation = transform.rotation;
		effect_slasherA.SetActive(true);
		// The dash aims 2 units past the player, at least 4 units, and is cut 1 unit short of
		// anything on the rush layers. At 40 units per second the duration distance×0.025 covers
		// exactly that length. For example, a player 8 units away gives 10 units in 0.25 s, and a
		// wall 6 units ahead gives 5 units in 0.125 s.
		float distance = shrt.DistanceToPlayer(transform.position) + 2.0f;
			if(distance < 4.0f){ distance = 4.0f;}
		RaycastHit hit;
		if(Physics.Raycast(transform.position + Vector3.up*1.3f, moveDirection, out hit, distance, rushLayerMask.value))
		{
			distance = hit.distance - 1.0f;
		}
		myAudio.PlayOneShot(oneCenter.audioClips[9]);
		
		bool isHit = false;
		bool didSlashEffect = false;
		float duration = distance*0.025f;
		f = 0.0f;
		while(f < duration)
		{
			// At most one hit per dash. The second slasher effect appears during the last 0.14 s
			// of the dash.
			if(!isHit && IsInSlash(1.0f))//near is not only in casting range - the actual close.
			{
				if(shrt.StartHit(myAnimator.transform.position, 1, 0.0f, damage)){
					myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(0, 3)]);
					}//Whop... medium
				Effect_slash.randomAngle = (int)(450 - transform.eulerAngles.y);//It is same to shrt.myPosition-this.myPosition
				SlashEffect(1,2,null);//normal slash effect.
				isHit = true;
			}
			if(!didSlashEffect && f > duration - 0.14f)//The second slash is so swift, it must done easily.
			{
				effect_slasherB.SetActive(true);
				didSlashEffect = true;
			}
			yield return null;
			f += Time.deltaTime;
		}
		
		pastPosition = shrt.myTransform.position;
		
		Vector3 position = transform.position;position.y = 0;
		// Pulls the boss back onto the circle of radius 12 around the origin if the dash carried
		// it further out.
		if(position.magnitude > 12)
		{
			position = position.normalized*12;
			position.y = transform.position.y;
			transform.position = position;
		}
		
		moveSpeed = 0.0f;
		mySwordTrail.Emit = false;
		StartCoroutine(effect_slasherA.GetComponent<SimpleFollowHelp>().Do());
		StartCoroutine(effect_slasherB.GetComponent<SimpleFollowHelp>().Do());
		myAnimator.SetInteger("codeNumber", 10);
		actionName = "";
		
		// A copy vanishes 2 s after its rush: its pattern loop stops and "wait" freezes it until
		// DeactivateCopy disables it.
		if(meIsCopy)
		{
			Set_effect_auras(false);
			StopCoroutine("PlayOfCopy");
			actionName = "wait";
			myAnimator.SetFloat("moveSpeed", moveSpeed);
			Invoke("DeactivateCopy", 2.0f);
		}
		
		// Outside the lynch the next rush burst waits termOfRush seconds, and during the lynch it
		// waits lynchDelay.
		if(!isLynch)
		{
			timeToRush = Time.time + termOfRush;
		}else
		{
			timeToRush = Time.time + lynchDelay*1.0f;
		}
	}
	
	IEnumerator RushTrailEffect(float delay)
	{
		rushTrailRenderer.enabled = true;
		yield return new WaitForSeconds(delay);
		rushTrailRenderer.transform.parent = null;
		yield return new WaitForSeconds(0.4f);
		rushTrailRenderer.enabled = false;
		rushTrailRenderer.transform.parent = transform;
		rushTrailRenderer.transform.localPosition = new Vector3(0, 1.2f, 1);
		rushTrailRenderer.transform.localRotation = Quaternion.identity;
	}
	
	void StartDoActivateCopy()
	{
		if(actionName != ""){return;}
		actionName = "DoActivateCopy";
		StartCoroutine("DoActivateCopy");
	}
	IEnumerator DoActivateCopy()
	{
		moveSpeed = 0.0f;
		rotateSpeed = 400.0f;
		moveDirection = DirectionToPlayer();
		myAnimator.SetInteger("codeNumber", 30);
		yield return new WaitForSeconds(0.4f);
		GameObject scroll = Instantiate(scroll0, transform.position + Vector3.up + transform.forward, Quaternion.identity) as GameObject;scroll.SetActive(true);
		Vector3 position = transform.position + transform.forward*2;
		// Up to 100 tries at a point 2 to 4 units from the player that is within 12 units of the
		// origin and more than 2 units from the boss. The scroll then flies there over 0.6 s and
		// the first copy appears at that point.
		for(int i = 0; i < 100; i++)
		{
			position = Random.insideUnitCircle*4;position.z = position.y;position.y = 0;
			if(position.magnitude < 2)
			{continue;}
			position = shrt.myTransform.position + position;
			if(position.magnitude < 12 && Vector3.Distance(position, transform.position) > 2)
			{break;}
			if(i == 99)
			{
				Debug.Log("error");
			}
		}
		Vector3 firstPosition = scroll.transform.position;
		float duration = 0.6f;
		float f = 0.0f;
		while(f < duration)
		{
			scroll.transform.position = Vector3.Lerp(firstPosition, position, f/duration);
			yield return null;
			f += Time.deltaTime;
		}
		ActivateCopy(scroll.transform.position);
		Destroy(scroll);
		myAnimator.SetInteger("codeNumber", 10);
		
		actionName = "";
	}
	
	void ActivateCopy(Vector3 position)
	{
		copys[0].transform.position = position;
		copys[0].gameObject.SetActive(true);
	}
	void DeactivateCopy()
	{
		// Runs 2 s after a copy's rush. It stops the copy's motion before disabling it, so
		// OnEnable starts it again from rest.
		moveDirection = transform.forward;
		moveSpeed = 0.0f;rotateSpeed = 0.0f;
		gameObject.SetActive(false);
	}
	
	void StartMakeSlowZone()
	{//Let me make a dodge.
		if(actionName != ""){return;}
		actionName = "MakeSlowZone";
		StartCoroutine("MakeSlowZone");
	}
	IEnumerator MakeSlowZone()
	{
		moveSpeed = 0.0f;
		rotateSpeed = 400.0f;
		moveDirection = DirectionToPlayer();
		myAnimator.SetInteger("codeNumber", 30);
		// Casting voice only after phase 1. The scroll rises 10 units in 0.6 s, and the action
		// ends before the effects are placed, so the boss is free to act while they land.
		if(phaseNumber > 1)
		{
			myAudio.PlayOneShot(audioClips[16]);
		}
		yield return new WaitForSeconds(0.7f);
		GameObject scroll = Instantiate(scroll0, transform.position + Vector3.up, Quaternion.identity) as GameObject;scroll.SetActive(true);
		Vector3 firstPosition = scroll.transform.position;
		Vector3 position = transform.position + Vector3.up*10;
		float duration = 0.6f;
		float f = 0.0f;
		while(f < duration)
		{
			scroll.transform.position = Vector3.Lerp(firstPosition, position, f/duration);
			yield return null;
			f += Time.deltaTime;
		}
		scroll.transform.position = position;
		myAnimator.SetInteger("codeNumber", 10);
		actionName = "";
		
		// Both the explosion and, 2 s later, the slow zone go where the player stood when the
		// scroll finished rising, not where the player is at the time of the blast.
		position = shrt.myTransform.position;
		SetExplosion(position);
		yield return new WaitForSeconds(2.0f);
		GameObject slowZone = Instantiate(slowZone0, position + Vector3.up*0.4f, Quaternion.identity) as GameObject;
		slowZone.SetActive(true);
		Destroy(scroll);
		
	}
	
	void Warning(Vector3 position)
	{
		// Same warning pair as doFallBlock, but 1 unit up with a 3-unit range for 2 s, and the
		// column keeps its SimpleFollow.
		GameObject warningColumn = Instantiate(theOne.oneThis.gos[11], position + Vector3.up*1.0f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		warningColumn.SetActive(true);
		GameObject warning = Instantiate(theOne.oneThis.gos[12], position + Vector3.up*1.0f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		warning.GetComponent<Effect_warningRange>().warningRange = 3;
		warning.GetComponent<Effect_warningRange>().allDuration = 2.0f;
		warning.SetActive(true);
	}
	void SetExplosion(Vector3 position)
	{
		// Explosion from theOne.oneThis.gos at the point given. Its follow component is turned off
		// so that it stays there, and StartWarnAndDoIt is called on it.
		GameObject explosion = Instantiate(theOne.oneThis.gos[13], position + Vector3.up*1.0f, theOne.oneThis.gos[13].transform.rotation) as GameObject;
		explosion.GetComponent<SimpleFollow>().enabled = false;
		explosion.GetComponent<Explosion>().Set(1.4f, 10.0f, 100.0f, 200.0f, 2.0f, 1.0f, 1.0f, 1.0f, false, 4);
		explosion.SetActive(true);
		explosion.GetComponent<Explosion>().StartWarnAndDoIt();
	}
	
	Vector3 SomewhereFromPlayer(float distance)
	{
		
		Vector3 position = Vector3.zero;
		// Distances above 7 are clamped. Up to 100 random horizontal directions are tried at that
		// distance from the player until the point is within 12 units of the origin. The height
		// comes from GroundHeight, which casts under this object's own position, not under the
		// chosen point.
		if(distance > 7)
		{
			distance = 7;
			Debug.Log("error");
		}
		for(int i = 0; i < 100; i++)
		{
			position = Random.onUnitSphere;
			position.y = 0;
			position.Normalize();
			position *= distance;
			position = shrt.myTransform.position + position;
			if(position.magnitude < 12){break;}
			if(i == 99)
			{Debug.Log("error");}
		}
		position.y = GroundHeight();
		return position;
	}
	
	
	///
	
	void Miss()
	{
		// A dodged shot triggers the afterimage dodge and, in the final stance, the slash.
		if(isDead){return;}
		StartBlurMe();
		
		if(Time.time > timeToMessageMiss)
		{
			timeToMessageMiss = Time.time + 0.2f;
		}
		
		if(actionName == "ready")
		{isAngry = true;}
	}
	
	public void HitByGun(Gun thisGun = null)
	{
		// Tumbling makes the boss immune. During the lynch, copies take no damage and only laugh,
		// at most once every 4 s across all instances.
		if(actionName == "BackTumble"){return;}
		if(isLynch && !meIsCenter)
		{
			if(Time.time > timeToLaugh)
			{
				timeToLaugh = Time.time + 4.0f;
				myAudio.PlayOneShot(oneCenter.audioClips[20]);
			}
			return;
		}
		
		float damageValue = 0;
		if(thisGun != null)
		{damageValue = thisGun.DamageValue();}
		// Only the center loses health. Before phase 5 health cannot fall below 300, so the
		// thresholds move the fight on instead of killing the boss. For example, 350 − 100 gives
		// 250, which is raised to 300.
		if(oneCenter == this)
		{hitPoint -= damageValue;}
		if(phaseNumber < 5 && hitPoint < 300)
		{hitPoint = 300;}
		if(hitPoint < 0)
		{hitPoint = 0;
			if(oneCenter == this){StartDie();}
			Set_effect_auras(false);
		}
		if(oneCenter == this && myHPUIFill != null)
		{
			// The fill is the health fraction. The label shows the health truncated to an integer
			// over the maximum.
			myHPUIFill.fillAmount = hitPoint/hitPointMax;
			int hitPointInt = (int)(float)hitPoint;
			string HPstring = hitPointInt.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = HPstring;
		}
		// In the stance a hit triggers the slash; otherwise a hurt voice plays at most every 4 s
		// and only for real gun hits.
		if(actionName == "ready")
		{
			isAngry = true;
		}else if(Time.time > timeToHitVoice && thisGun != null)
		{
			timeToHitVoice = Time.time + 4.0f;
			myAudio.PlayOneShot(oneCenter.audioClips[19]);
		}
		
	}
	void HitByExplosion(Explosion thisExplosion)//explode!
	{
		if(actionName == "BackTumble"){return;}
		// In the final phases an explosion only triggers the slash and skips the rest of the
		// stance.
		if(phaseNumber >= 5)
		{
			isAngry = true;//skip the narra.
			return;
		}
		// A fixed 500 on any instance, held at 300 or more like gun damage.
		hitPoint -= 500;
		if(phaseNumber < 5 && hitPoint < 300)
		{hitPoint = 300;}
		if(hitPoint < 0)
		{hitPoint = 0;
			if(oneCenter == this){StartDie();}
			Set_effect_auras(false);
		}
		if(oneCenter == this && myHPUIFill != null)
		{
			myHPUIFill.fillAmount = hitPoint/hitPointMax;
			int hitPointInt = (int)(float)hitPoint;
			string HPstring = hitPointInt.ToString() + "/" + hitPointMax.ToString();
			myHPUILabel.text = HPstring;
		}
	}
	
	IEnumerator SpawnItems()
	{
		yield return new WaitForSeconds(0.2f);
		// The int overload gives 4 to 7 item cases, spawned 0.2 s apart around a point 5 units
		// above the boss.
		int items = Random.Range(4, 8);
		for(int i = 0; i < items; i++)
		{
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position + Vector3.up*5 + Random.onUnitSphere);
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	void StartDie()
	{
		// Guarded twice: here by name and state, and in Die by oneCenter and isDead, so only the
		// center plays the death once.
		if(isDead){return;}
		if(actionName == "Die"){return;}
		actionName = "Die";
		StartCoroutine("Die");
	}
	IEnumerator Die()
	{
		if(oneCenter != this){yield break;}
		if(isDead){yield break;}
		isDead = true;

		makeHeart();
		StartCoroutine(SpawnItems());
		myAnimator.SetInteger("codeNumber", 99);
		shrt.myAudio_effect.PlayOneShot(audioClips[17]);
		float f = 0;
		while(f < 0.4f)
		{
			// Knocked back 10 units per second for 0.4 s, about 4 units.
			transform.Translate(Vector3.back*Time.deltaTime*10);
			yield return null;
			f += Time.deltaTime;
		}
		StartCoroutine(SetFinalZoneOff());
		shrt.StartBGMFadeOut(2);
		moveSpeedTo = 0.0f;
		moveSpeed = 0.0f;
		shrt.OutControl(true);
		shrt.moveSpeed = 0.0f;
		shrt.isAutoPlaying = true;
		
		shrt.isAutoPlaySkipping = false;
		shrt.isAutoPlaying = false;
		myShootableObject.isShootOnlyLocked = true;
		
		yield return new WaitForSeconds(0.1f);
		shrt.isShootDisabled = false;
		// Both apL and apR of shrt are latched onto a point 1.2 units above the body for 0.1 s and
		// then released.
		shrt.apL.isLatching = true;
		shrt.apR.isLatching = true;
		shrt.apL.latchingPosition = transform.position + Vector3.up*1.2f;
		shrt.apR.latchingPosition = shrt.apL.latchingPosition;
		yield return new WaitForSeconds(0.1f);
		shrt.apL.isLatching = false;
		shrt.apR.isLatching = false;
		yield return new WaitForSeconds(2.0f);
		myAnimator.SetInteger("codeNumber", 200);
		
		yield return new WaitForSeconds(2.0f);
		if(theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			// Abyss score is (stageLevel − 20)×5000. For example, level 25 adds 25000 before the
			// boss-clear event runs.
			ObscuredInt AddScore = (RandomStage.stageLevel - 20)*5000;
			shrt.GetAbyssScore(AddScore);
			((EAP_Random)GameObject.Find("Events").transform.Find("BossClear").GetComponent<EAP_Random>()).Do();
		}else
		{
			((EAP_Abyss1)GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Abyss1>()).Do();
		}
	}
	
	void OnDestroy()
	{
		// Tears down the HP bar through the label's grandparent and releases oneCenter if this
		// instance held it.
		StopAllCoroutines();
		if(myHPUILabel != null){Destroy(myHPUILabel.transform.parent.parent.gameObject);}
		if(oneCenter == this){oneCenter = null;}
		Destroy(finalBackground);
	}
}
