/*
 * Base behaviour for enemy characters in a Unity shooter. Start gathers components, scales stats
 * to the stage or abyss level through SetParameter, and spawns a HUD label; subclasses drive
 * movement through the virtual UpdateFront, MobAIUpdate, UpdateBack and MobAITrans hooks. Damage
 * arrives through the private HitBy handlers or StartHit, which lower hitPoint and then start
 * either the Hit stagger coroutine or HitDie, which calls Die, pushes the ragdoll, rolls item
 * drops and may start Decay. currentSolidAction works as a lock: Melee, JumpMelee and DontMove
 * start only when it is none, and these coroutines, like Hit and the wake coroutines, call
 * MobAITrans and reset it to none when they finish. Coroutines started by name (Decay, Melee,
 * DontMove, Distortion, OnOffSightRange) are the ones StopDecay, StopMelee and StartDistortion can
 * stop by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob : MonoBehaviour
{
	/// <summary>
	/// Cached in Start by looking up the object named "theOne"; most calls go through it, while
	/// some reach the same game state through theOne.oneThis instead.
	/// </summary>
	protected theOne one;

	public static Mob oneThis;
	/// <summary>
	/// Values run from zombie = 1 up to KillerBall = 25 with no gaps, so the explicit 25 on the
	/// last member matches the implicit count; inserting a member before it would give two names
	/// the same value.
	/// </summary>
	public enum MobType {zombie = 1, soldier, vampire, watcher, turret, alien, golam, psoldier, firebat, fire, vampirebat, minipang, sniper, elite, 
		bigzombie, bigagari, bignecro, bigteemo, bigfirebat, humanboss, spider, scythe, alien_Boss, GangFat, KillerBall = 25};
	internal MobType myMobType;

	/// <summary>
	/// Read by SetRotation every UpdateBack to choose the direction the rotate transform turns
	/// toward; the value 2 is unused because forward is pinned to 3.
	/// </summary>
	internal enum SetRotationState {none, toAim, 
		forward = 3, backward = 4, left = 5, right = 6};
	internal SetRotationState currentSetRotationState;
	
	internal NavMeshAgent myNavMeshAgent;
	
	public ShootableObject myShootableObject;
	public Transform myRotateTransform;
	public Transform myCharaModelTransform;
	/// <summary>
	/// The first SkinnedMeshRenderer found among the children in Start; Distortion uses it when
	/// mySkinnedMeshRendererMultiple is empty, and Decay re-reads it by the same lookup.
	/// </summary>
	protected SkinnedMeshRenderer mySkinnedMeshRenderer;
	/// <summary>
	/// When non-empty, Decay and Distortion fade every non-null entry instead of the single
	/// renderer, and entry 0 supplies the starting colour, so entry 0 must not be null in that
	/// case.
	/// </summary>
	public SkinnedMeshRenderer[] mySkinnedMeshRendererMultiple;
	public Texture2D[] textures;
	/// <summary>
	/// Index into textures used by Start; it must be below textures.Length whenever textures is
	/// non-empty.
	/// </summary>
	public int textureNumber = 0;
	public int wakeNumber;

	public AudioClip shockSceneAudioClip;

	/// <summary>
	/// isDropper makes Start disable the NavMeshAgent and run CheckBottom; dropping is true only
	/// while Drop runs, and Hit and HitDie wait in 0.1 second steps until it clears.
	/// </summary>
	internal bool isDropper = false;
	internal bool dropping = false;

	/// <summary>
	/// bullet and explosion are 1 and 2 while the melee kinds start at 11; StartHit picks knockback
	/// strength and the help-call path per value, and bInvalidPhysicxAttack ignores every value
	/// except bullet.
	/// </summary>
	public enum AttackType {bullet = 1, explosion, melee = 11, meleeF, dash};

	internal Animation myAnimation;
	/// <summary>
	/// These names are played only through the legacy Animation component in myAnimation;
	/// Animator-driven mobs use the integer parameter codeNumber instead.
	/// </summary>
	protected string idleAnimationName = "idle";
	protected string runAnimationName = "shamble";
	protected string crawlAnimationName = "crawl";
	protected string startcrawlAnimationName = "beginToCrawl";
	protected string hit1AnimationName = "hit1";
	protected string hit2AnimationName = "hit2";
	protected string melee1AnimationName = "attack1";
	protected string melee2AnimationName = "attack2";
	protected string fakeDeadAnimationName = "fallToFace";
	protected string wakeDeadAnimationName = "standUp";
	
	/// <summary>
	/// Flipped on every stagger so consecutive hits alternate between Animator codes 110 and 111.
	/// </summary>
	protected bool isHit1 = false;

	/// <summary>
	/// Melee clears it before its windup and waits until it becomes true or waitTime1 runs out, so
	/// setting it from elsewhere ends the windup early.
	/// </summary>
	internal bool HitOn = false;

	internal bool WalkSound = false;

	internal Animator myAnimator;

	internal RagdollControl myRagdollControl;
	
	/// <summary>
	/// HitDie pushes indices 0, 1 and 2 and Decay and ThrowCorpse use 0 and 1, so a non-empty array
	/// needs at least three bones; its length also decides whether Die and ReDie switch the
	/// Animator.
	/// </summary>
	public Rigidbody[] pushableRagdollBones;

	internal HeadLookController myHeadLookController;
	
	internal AimPointOfMob myAimPointOfMob;

	public Gun myGun;
	
	internal UIFollowTarget myUIFollowTarget;
	protected UILabel myUILabel;

	/// <summary>
	/// When positive and equal to shooterRoot.MobDropQueue, MobAIUpdate starts Drop; Drop sets it
	/// back to 0 on landing.
	/// </summary>
	internal int myDropQueue;
	
	internal Transform theTarget;
	internal Vector3 theDestination;
	/// <summary>
	/// Read by IsAlert, Presence, Warning, ReceiveHelp and StartOnOffSightRange; Melee and
	/// JumpMelee recompute it just before dealing damage.
	/// </summary>
	internal float distanceToPlayer;
	
	internal bool m_bDontWarning = false;
	
	internal float m_fGolamNormalTime;
	internal float m_fGolamPlusSpeed = 1f;

	/// <summary>
	/// Set to Time.time when CheckSight's ray reaches the target or when the mob is made hostile,
	/// and reset to 0 when the player is distorted or hidden and still.
	/// </summary>
	protected float lastSawTime = 0;

	protected float timeTo_CheckMelee;
	/// <summary>
	/// Sphere radius passed to CheckForward by both CheckMelee and CheckMelee2.
	/// </summary>
	protected float fCheckMeleeRange = 1f;

	internal bool isInitiallyHostile;
	internal bool mustFakeDead;

	internal bool isCrawlZombie;
	internal bool isSlowZombie;

	public bool isTurningFace;

	/// <summary>
	/// When non-zero and the mob is not in melee, UpdateBack overwrites the agent velocity with
	/// this direction times the agent speed; Hit clears it so knockback is not overridden.
	/// </summary>
	protected Vector3 moveDirection = Vector3.zero;
	internal Vector3 moveBackPosition;

	internal int waypointNumber = -1;
	internal MobWaypointSet myMobWaypointSet;

	protected float rotateSpeed;

	internal float preciseTimeToTurnSight;

	protected float timeTo_stopRestLoaming;

	public AudioClip[] audioClips;

	internal bool isDead;
	
	/// <summary>
	/// In the numbers, the last digit matches the a0, a1 or a2 prefix and the a2Out states sit in
	/// the 200s, so values must stay distinct when members are added.
	/// </summary>
	public enum MobAIState {a0Stay = 100, a0Move = 110, a1Stay = 101, a1Move = 111, a1MoveBack = 121, a1Alert = 191, 
		a2InStay = 102, a2InMove = 112, a2InToOut = 122, a2OutStay = 202, a2OutToIn = 212};
	/// <summary>
	/// Handed back to MobAITrans after each stagger, melee, pause or revive so a subclass re-enters
	/// the state it was in.
	/// </summary>
	internal MobAIState currentMobAIState;
	protected float timeTo_thinkMobAI;
	protected float timeTo_timeOut;
	
	/// <summary>
	/// none, stand and normal all equal 0, so testing any of them is the same test; StartHit
	/// accepts damage only in none, hit, dontMove or melee, so dead, fakeDead and wakeDead mobs
	/// ignore hits.
	/// </summary>
	internal enum SolidAction {none, stand = none, normal = none, hit = 10, dead, fakeDead, wakeDead, dontMove = 20, melee = 21};
	internal SolidAction currentSolidAction;
	
	/// <summary>
	/// UpdateFront starts DontMove every frame this is true while currentSolidAction is none.
	/// </summary>
	internal bool mustDontMove;
	/// <summary>
	/// Set by UpdateFront when the mob is far above or below the player; it records whether the
	/// renderers are hidden so they are toggled only when the band is crossed.
	/// </summary>
	internal bool freeze;
	
	/// <summary>
	/// Guard for OnOffSelf so the Animator, head look and avoidance switches happen only on a
	/// change of state.
	/// </summary>
	protected bool isOnMyself;
	protected float timeOf_lastPresence;
	
	protected float timeOf_lastHelp;
	
	/// <summary>
	/// Vector3.zero means no help request is pending; ReceiveHelp sets and later clears it, and
	/// IsAlert walks toward it, so a request aimed at exactly the origin counts as none.
	/// </summary>
	protected Vector3 helpingPosition;
	/// <summary>
	/// Raised for 2 seconds by ReceiveHalt; IsDestined treats a halted mob within 4 units as
	/// arrived.
	/// </summary>
	protected bool isHalt;
	
	protected float m_fStayRotateTime;
	
	protected float m_fAlienStayTime;
	
	internal bool m_bBigMob;

	/// <summary>
	/// SendHelpTimer counts m_fCurrHelpTimer up to m_fAgoHelpTimer and publishes progress as a
	/// percentage in m_fHelpCallPersent; ResetSendHelp sets the current timer to -1 to cancel the
	/// pending call.
	/// </summary>
	protected float m_fAgoHelpTimer;
	protected float m_fCurrHelpTimer;
	internal float m_fHelpCallPersent;
	
	/// <summary>
	/// Health and the combat stats below are held in CodeStage.AntiCheat obscured types and cast to
	/// float or int wherever arithmetic is done.
	/// </summary>
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat hitPoint;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat hitPointMax;
	/// <summary>
	/// SetParameter raises range_limit and range_normal by 0.02 per level, and range_attack only
	/// when it already exceeds 2.
	/// </summary>
	protected float range_limit;
	protected float range_normal;
	protected float range_attack;
	protected float range_close;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat damageMin;
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat damageRandom;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat accuracyMin;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat accuracyMax;
	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat evasionRate;
	/// <summary>
	/// Warning shows at most once per 6 seconds from this stamp; StartHit also stamps it, so being
	/// hit suppresses the next warning for 6 seconds.
	/// </summary>
	protected float timeOf_lastWarning;
	/// <summary>
	/// Radius passed to SendHelp and SendHelpTimer; SetParameter adds 0.04 per level.
	/// </summary>
	protected float helpRange;
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt experiencePoint;
	
	/// <summary>
	/// With super armor a hit neither stops melee coroutines nor staggers, and a killing hit during
	/// Animator codes 120 or 121 is absorbed with hitPoint left at 0.
	/// </summary>
	protected bool bSpuerArmor;
	protected bool bInvalidPhysicxAttack;
	/// <summary>
	/// When true, bullet and explosion kills also call Killed.
	/// </summary>
	protected bool bUseKarma;
	protected bool bUseSendHelp = true;
	/// <summary>
	/// Chooses Decay's path: true darkens the body to black and then burns it away with the ash
	/// effect, false fades it to clear and destroys it after 2 seconds.
	/// </summary>
	protected bool bDemon = true;
	
	internal bool isDistorted;
	protected float timeTo_Distortion;
	protected float duration_Distortion;
	/// <summary>
	/// The renderer's material captured in Start; Distortion puts it back after fading the
	/// transparent material in.
	/// </summary>
	internal Material myMaterial;
	public Material myTransparentMaterial;
	
	/// <summary>
	/// Decides what HitDie and HitDestruct spawn; its enum value, through GetHashCode, indexes
	/// one.gos in SpawnItemCase.
	/// </summary>
	internal theOne.GOCode myItemCode;

	/// <summary>
	/// -1 means the mob is not registered with the mobs manager, so Decay skips DeleteMob.
	/// </summary>
	internal int indexNumber = -1;

	protected float timeTo_Microwave;
	/// <summary>
	/// Keeps the Gaze loop alive; StartHit clears it, which ends the beam on the next frame.
	/// </summary>
	protected bool isGazeing;
	protected bool myHeadLookControllerIsAlwaysOn = true;

	/// <summary>
	/// Handshake between overlapping Hit coroutines: a Hit in its push loop sets it false, and a
	/// newer Hit sets it true so the older loop breaks.
	/// </summary>
	protected bool isInterruptHit = true;

	/// <summary>
	/// The level last passed to SetParameter; SendHelpTimer and the drop-rate roll in HitDie read
	/// it.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_nLevel;

	internal bool m_bDieing;
	internal bool m_bOpening;
	internal UIFollowTarget myUIFollowTargetB;
	internal UIFollowTarget myUIFollowTargetHelp;
	/// <summary>
	/// 0 until DontMove with a sidestep picks -1 or 1 at random; once picked, later sidesteps go
	/// the same way.
	/// </summary>
	protected sbyte moveLittleLeftOrRight;
	protected Transform myTransform { get { return transform; } }

	/// <summary>
	/// Resolves the head-look controller on the model before Start; later code only null-checks it.
	/// </summary>
	protected virtual void Awake()
	{
		if (myCharaModelTransform != null)
		{
			myHeadLookController = myCharaModelTransform.GetComponent<HeadLookController>();
		}
	}
	
	protected virtual void Start ()
	{
		// Throws if no object named "theOne" exists when the mob starts.
		one = GameObject.Find ("theOne").GetComponent<theOne>();
		
		myNavMeshAgent = GetComponent<NavMeshAgent>();
		
		// Droppers start with the agent off; CheckBottom lowers them to y = 0 and re-enables it.
		if (isDropper)
		{
			myNavMeshAgent.enabled = false;
			StartCoroutine("CheckBottom");
		}
		
		isDead = false;
		HitOn = false;
		m_bDieing = false;
		
		myAnimation = myCharaModelTransform.animation;
		
		myAnimator = myCharaModelTransform.GetComponent<Animator>();
		if (myAnimator != null)
		{
			myAnimator.enabled = true;
			// codeNumber 201 is the value Start, ReDie, Hit, Melee and JumpMelee write back when
			// the mob returns to normal behaviour.
			myAnimator.cullingMode = AnimatorCullingMode.BasedOnRenderers;
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		myRagdollControl = myCharaModelTransform.GetComponent<RagdollControl>();
		
		myShootableObject = GetComponentInChildren<ShootableObject>();
		
		if (myRotateTransform == null) myRotateTransform = transform;
		
		// Requires a child named AimPointOfMob; SetRotation turns toward it in the toAim state.
		myAimPointOfMob = transform.FindChild ("AimPointOfMob").GetComponent<AimPointOfMob>();
		
		// Clones the HUD root's label template for this mob; the clone lives under the HUD root,
		// so OnDestroy must destroy it explicitly.
		myUIFollowTarget = NGUITools.AddChild (HUDRoot.go, HUDRoot.go.transform.Find ("TheFollowingLabel").gameObject).GetComponent<UIFollowTarget>();
		myUIFollowTarget.target = myShootableObject.transform;
		myUILabel = myUIFollowTarget.transform.Find ("Center/Label").GetComponent <UILabel>();
		
		mySkinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

		// Scythes take their material from the first entry of the multiple-renderer array, every
		// other type from the single renderer; reading .material gives this renderer its own
		// instance, so tinting it affects only this mob.
		if (myMobType == MobType.scythe)
		{
			if (mySkinnedMeshRendererMultiple.Length > 0 && mySkinnedMeshRendererMultiple[0] != null)
			{
				myMaterial = mySkinnedMeshRendererMultiple [0].material;
			}
		}
		else
		{
			if (mySkinnedMeshRenderer != null)
			{
				myMaterial = mySkinnedMeshRenderer.material;

				if (textures.Length > 0)
				{
					// textures[textureNumber] throws if textureNumber is outside the array.
					myMaterial.mainTexture = textures[textureNumber];
				}
			}
		}

		if (myRagdollControl != null)
		{
			myRagdollControl.MakeMonster();
		}
		
		// The key sign becomes a child 2.4 units above the mob; HitDie and HitDestruct later find
		// it by its clone name "effect_keySign(Clone)", so the prefab's name must match.
		if (myItemCode == theOne.GOCode.randomKeyA)
		{
			GameObject newCase = Instantiate (one.gos[theOne.GOCode.keySign.GetHashCode()], transform.position + Vector3.up * 2.4f, Quaternion.identity) as GameObject;
			newCase.transform.parent = transform;
			newCase.SetActive (true);
		}

		// A SpawnLevel of 0 means no level was preset, so the abyss level or the stage level is
		// used instead.
		if (SpawnLevel == 0)
		{
			// initial spawn
			shooterRoot sr = theOne.oneThis.oneShooterRoot;
			if (sr.GameMode == shooterRoot.ENUMgameMode.Abyss) SpawnLevel = theOne.oneThis.oneShooterRoot.AbyssLevel;
			else SpawnLevel = theOne.oneThis.oneShooterRoot.NowStageLevel;
		}

		// Stats are scaled before hitPoint is filled so the mob starts at its scaled maximum.
		SetParameter (SpawnLevel);

		hitPoint = hitPointMax;

	}

	/// <summary>
	/// Works only because Decay is started by name in HitDie.
	/// </summary>
	public void StopDecay()
	{
		StopCoroutine ("Decay");
	}

	/// <summary>
	/// Brings a dead mob back: re-scales stats, restores animation, navigation, head look, HUD and
	/// shootable, undoes the Decay tint, and hands control back to MobAITrans.
	/// </summary>
	public void ReDie()
	{
		m_bDieing = false;

		if (myRagdollControl != null)
		{
			myRagdollControl.MakeMonster();
		}

		// Uses the stage level even in abyss mode, and SetParameter scales from the stats held on
		// entry, so each revive raises them again on top of the last.
		SetParameter (theOne.oneThis.oneShooterRoot.NowStageLevel);

		hitPoint = hitPointMax;

		// The ragdoll moved the model away from the root, so the root is snapped to where the body
		// lies before navigation resumes there.
		transform.position = myCharaModelTransform.transform.position;
		
		if (myAnimation != null)
		{
			myAnimation.enabled = true;
		}
		
		if (myAnimator != null)
		{
			// The Animator is re-enabled only when ragdoll bones exist, mirroring Die, which
			// disables it only in that case.
			if (pushableRagdollBones.Length > 0)
			{
				myAnimator.enabled = true;
			}
			
			myAnimator.SetInteger("codeNumber", 201);
		}
		
		if (myNavMeshAgent != null)
		{
			myNavMeshAgent.enabled = true;
		}
		
		if (myHeadLookController != null)
		{
			myHeadLookController.enabled = true;
		}

		currentSetRotationState = SetRotationState.none;
		myUIFollowTarget.gameObject.SetActive (true);
		myShootableObject.gameObject.SetActive (true);

		if (myRagdollControl != null)
		{
			myRagdollControl.MakeMonster();
		}

		Material thisMaterial = GetComponentInChildren<SkinnedMeshRenderer>().material;
		// Decay switched the shader and faded the colour, so both are reset here; the tint goes
		// back to white.
		thisMaterial.shader = Shader.Find ("Transparent/Diffuse");
		Color firstColor = thisMaterial.color;

		thisMaterial.color = Color.white;

		StopCoroutine("Decay");

		// MobAITrans runs before currentSolidAction is cleared, matching the order the other
		// recovery paths use.
		MobAITrans(currentMobAIState);

		currentSolidAction = SolidAction.none;
	}

	internal CodeStage.AntiCheat.ObscuredTypes.ObscuredInt SpawnLevel;
	internal UILabel myHPUILabel;
	internal UISprite myHPUIFill;
	
	/// <summary>
	/// Scales stats from the values held on entry: up to level 40 health gains 4% and damage 2% per
	/// level, and in abyss mode levels 41 to 80 add half those rates and levels above 80 a quarter.
	/// Example with hitPointMax 100 at abyss level 90: 100 + 160 + 80 + 10 = 350. Each increment is
	/// truncated to an int, so damageMin 10 at level 90 gains 8 + 4 + 0 and ends at 22.
	/// </summary>
	protected virtual void SetParameter (int level)
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat oldHitPointMax = hitPointMax;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat oldDamageMin = damageMin;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat oldDamageRandom = damageRandom;

		int addLevel = Mathf.Min (level, 40);
		hitPointMax += (int) ((float)oldHitPointMax * 0.04f * addLevel);
		damageMin += (int) ((float)oldDamageMin * 0.02f * addLevel);
		damageRandom += (int) ((float)oldDamageRandom * 0.02f * addLevel);

		shooterRoot sr = theOne.oneThis.oneShooterRoot;

		if (sr.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			if (level > 40)
			{
				addLevel = Mathf.Min (level - 40, 40);
				hitPointMax += (int) ((float)oldHitPointMax * 0.02f * addLevel);
				damageMin += (int) ((float)oldDamageMin * 0.01f * addLevel);
				damageRandom += (int) ((float)oldDamageRandom * 0.01f * addLevel);
			}

			if (level > 80)
			{
				addLevel = level - 80;
				hitPointMax += (int) ((float)oldHitPointMax * 0.01f * addLevel);
				damageMin += (int) ((float)oldDamageMin * 0.005f * addLevel);
				damageRandom += (int) ((float)oldDamageRandom * 0.005f * addLevel);
			}
		}
		
		// The gun keeps its own copy of the damage figures, so they are pushed after scaling.
		if (myGun != null)
		{
			myGun.damageMin = damageMin;
			myGun.damageRandom = damageRandom;
		}
		
		// Caps evasion at 1 so it cannot go past certainty.
		evasionRate = Mathf.Min (evasionRate, 1f);
		
		// Ranges scale by the full level with no cap; level 50 adds 1.0 to each.
		range_limit += 0.02f * level;
		range_normal += 0.02f * level;
		if (range_attack > 2f) range_attack += 0.02f * level;
		
		helpRange += 0.04f * level;

		m_nLevel = level;
	}
	
	internal bool m_bFixed;

	/// <summary>
	/// Sets m_bFixed to the argument; FixedSky clears it when it finishes.
	/// </summary>
	public void Fixed (bool bTB)
	{
		if (bTB == true)
			m_bFixed = true;
		else
			m_bFixed = false;
	}

	/// <summary>
	/// Runs ahead of the subclass logic each frame: hides or shows every renderer when the mob is
	/// more than 15 units below or 7.1 units above the player, and starts a DontMove pause when
	/// asked to stand still. Hidden mobs keep running their logic; only drawing stops.
	/// </summary>
	protected virtual void UpdateFront ()
	{
		//////////////////////////////////
		//// can not work distantly //////
		//////////////////////////////////
		
		if (one.oneShooterRoot.myTransform.position.y - transform.position.y > 15f ||
			one.oneShooterRoot.myTransform.position.y - transform.position.y < -7.1f )
		{
			if (freeze == false)
			{
				var getMesh = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
				for (int i = 0; i < getMesh.Length; i++)
				{
					getMesh[i].renderer.enabled = false;
				}
				
				var getMesh_2 = transform.GetComponentsInChildren<MeshRenderer>();
				for (int i = 0; i < getMesh_2.Length; i++)
				{
					getMesh_2[i].renderer.enabled = false;
				}
				
				freeze = true;
			}
		}
		else
		{
			if (freeze == true)
			{
				var getMesh = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
				for (int i = 0; i < getMesh.Length; i++)
				{
					getMesh[i].renderer.enabled = true;
				}
				
				var getMesh_2 = transform.GetComponentsInChildren<MeshRenderer>();
				for (int i = 0; i < getMesh_2.Length; i++)
				{
					getMesh_2[i].renderer.enabled = true;
				}
				
				freeze = false;
			}
		}		
		/////////////////////////////////////////////////
		
		/////////////////////////////////////////////////
		// act normally
		
		if (currentSolidAction == SolidAction.none)
		{
			// Two starts in one frame cannot both run: DontMove sets dontMove before its first
			// yield, so the second start exits at its guard.
			if (mustDontMove == true) StartCoroutine ("DontMove", false);
			if (one.oneShooterRoot.mustStopMobs == true) StartCoroutine ("DontMove", false);
		}
		/////////////////////////////////////////////////
	}
	
	/// <summary>
	/// Runs after the subclass logic: applies any forced moveDirection, turns the mob, then feeds
	/// the Animator through MecanimMoveBT.
	/// </summary>
	protected virtual void UpdateBack ()
	{	
		if (currentSolidAction != SolidAction.melee && moveDirection != Vector3.zero && myNavMeshAgent.enabled == true)
		{
			myNavMeshAgent.velocity = moveDirection * myNavMeshAgent.speed;
		}
		
		SetRotation();

		MecanimMoveBT ();
	}

	/// <summary>
	/// Starts Drop when the shooter root's drop queue number reaches this mob's number.
	/// </summary>
	protected virtual void MobAIUpdate ()
	{
		if (myDropQueue > 0 && theOne.oneThis.oneShooterRoot.MobDropQueue == myDropQueue)
		{
			StartCoroutine (Drop());
		}
	}

	/// <summary>
	/// Empty hook; subclasses switch AI state here, and every recovery path in this class calls it.
	/// </summary>
	protected virtual void MobAITrans (Mob.MobAIState stState)
	{
	}
	
	protected virtual void MecanimMoveBT ()
	{
	}
	
	/// <summary>
	/// Feeds the Animator the agent's flat velocity in the mob's local frame, scaled by 0.6 times
	/// the speed, so the values grow with the square of speed: moving straight ahead at 2 gives
	/// vectorZ 2 × 1.2 = 2.4.
	/// </summary>
	protected virtual void MecanimMoveBT_XY ()
	{
		if (myAnimator == null) return;
		if (myAnimator.enabled == false) return;

		Vector3 velocity = myNavMeshAgent.velocity;
		velocity.y = 0f;
		Vector3 localVelocity = transform.InverseTransformDirection (velocity);
		
		float weaponger = velocity.magnitude * 0.6f;

		myAnimator.SetFloat ("vectorX", localVelocity.x * weaponger);
		myAnimator.SetFloat ("vectorZ", localVelocity.z * weaponger);
	}

	/// <summary>
	/// Passes the agent's full velocity magnitude, vertical part included, as the Animator speed.
	/// </summary>
	protected virtual void MecanimMoveBT_Speed ()
	{
		if (myAnimator == null) return;
		if (myAnimator.enabled == false) return;

		float speed = myNavMeshAgent.velocity.magnitude;
		myAnimator.SetFloat ("speed", speed);
	}

	/// <summary>
	/// Refreshes the HUD label every 0.1 seconds for as long as the mob lives, and only while the
	/// label is active; mobs without a gun get no updates.
	/// </summary>
	protected virtual IEnumerator RepeatSetUILabel (string pString = null)
	{
		if (myGun == null)
		{
			yield break;
		}

		string weaponString;

		if (pString == null)
		{	
			weaponString = "[777777]A.T.M.G.[-]\n[acr:";
		}
		else
		{
			weaponString = pString;
		}
		
		while (true)
		{
			if (true == myUIFollowTarget.gameObject.activeSelf)
			{
				// Shows accuracy with one decimal, truncated: 0.8765 becomes 876.5, then 876, then
				// 87.6, printed as "87.6%]".
				float currentShootAccuracy = myGun.realShootAccuracy * 1000f;
				currentShootAccuracy = Mathf.Floor (currentShootAccuracy);
				currentShootAccuracy /= 10f;
				myUILabel.text = weaponString + currentShootAccuracy + "%]";

				myUILabel.color = myGun.myLineRenderer_startColor;
			}
			
			yield return new WaitForSeconds (0.1f);
		}
	}
	
	/// <summary>
	/// Laser damage is 200 for firebat, spider and golam and 50 for every other type; the source is
	/// the mob's own position, so the push direction is zero and there is no knockback.
	/// </summary>
	private void HitByLaser ()
	{
		if (myMobType == MobType.firebat || myMobType == MobType.spider || myMobType == MobType.golam)
		{	
			StartHit (200, AttackType.bullet, transform.position);
		}
		else
		{
			StartHit (50, AttackType.bullet, transform.position);
		}

		// 해금 - 화염방사기
		if (Application.loadedLevelName == "Base_001") theOne.oneThis.oneShooterRoot.UnlockAchievementById(theOne.oneThis.oneShooterRoot.Achievement.StageHiddenCode[36]);
	}


   /// <summary>
   /// Works on any Mob passed in, not only this one; these three types take half damage from
   /// full-hold gunfire in HitByGun.
   /// </summary>
   public bool isBulletProof(Mob myMob)
    {
        return ( myMob.myMobType == Mob.MobType.soldier || myMob.myMobType == Mob.MobType.sniper || myMob.myMobType == Mob.MobType.elite);
    }
	/// <summary>
	/// Full-hold shots land after a delay of 0.02 seconds per unit of distance, so 25 units gives
	/// 0.5 seconds, with half damage for the types isBulletProof lists; other shots hit at once.
	/// </summary>
	private void HitByGun (Gun thisGun)
	{
		bool isFullHoldShoot = thisGun.IsFullHoldShoot();
		float damage;
	
		if (isBulletProof(this))
		{
			damage = thisGun.DamageValue() * 0.5f;
		}
		else
		{
			damage = thisGun.DamageValue() * 1f;
		}

		if (isFullHoldShoot)
		{
			float distance = Vector3.Distance(myShootableObject.MyShotPoint(), thisGun.transform.position);
			StartCoroutine(StartHitDelayed(damage, AttackType.bullet, thisGun.transform.position, (distance * 0.02f)));
		}
		else
		{
			//	일정 각도 내에서 명중할 시 대미지 증가
			if (Quaternion.Angle(theOne.oneThis.oneShooterRoot.myTransform.rotation, transform.rotation) < 60f)
			{
				StartHit (thisGun.DamageValue()*1.5f, AttackType.bullet, thisGun.transform.position);
			}
			else
			{
				StartHit (thisGun.DamageValue(), AttackType.bullet, thisGun.transform.position);
			}
		}
	}
	
	/// <summary>
	/// KillerBall ignores explosions. Damage is the outer-ring value plus 10% of max health, or
	/// inside radiusOf1st the inner value plus 40%, halved for firebat, bigfirebat and golam, then
	/// capped at 1000. Example: hitPointMax 500 and inner damage 100 give 100 + 200 = 300, or 150
	/// for a firebat.
	/// </summary>
	private void HitByExplosion (Explosion thisExplosion)
	{
		if (myMobType == MobType.KillerBall)
		{
			return;
		}

		Vector3 explodedPosition = thisExplosion.effect_warning.transform.position;
		
		float damage = thisExplosion.damageOf2nd + (float)hitPointMax * 0.1f;
		
		if (Vector3.Distance (transform.position, explodedPosition) < thisExplosion.radiusOf1st) damage = thisExplosion.damageOf1st + (float)hitPointMax * 0.4f;
		
		if (myMobType == MobType.firebat || myMobType == MobType.bigfirebat || myMobType == MobType.golam) damage *= 0.5f;
		
		if (damage > 1000f) damage = 1000f;
		
		StartHit (damage, AttackType.explosion, explodedPosition);
	}

	/// <summary>
	/// 2000 plus the full maximum exceeds any remaining health, so a hit that passes StartHit's
	/// state check takes hitPoint to 0.
	/// </summary>
	private void HitByLeviathan ()
	{	
		StartHit (2000 + (float)hitPointMax, AttackType.bullet, transform.position);
	}
	
	/// <summary>
	/// Plays the hit effect at the shot point when the delayed bullet arrives, then applies the
	/// damage; it is started without a name, so StopMelee does not cancel it.
	/// </summary>
	protected IEnumerator StartHitDelayed (float damage, AttackType attackType, Vector3 fromPosition, float delay)
	{
		yield return new WaitForSeconds (delay);
		
		Instantiate (theOne.oneThis.gos [17], myShootableObject.MyShotPoint(), Quaternion.identity);
		StartHit (damage, attackType, fromPosition);
	}
	
	public void StartFireBatExplosionHit (Vector3 pos)
	{
		StartHit (100f, AttackType.explosion, pos);
	}
	
	/// <summary>
	/// Applies damage and chooses the reaction. Hits are dropped for non-bullet attacks under
	/// bInvalidPhysicxAttack and in dead, fakeDead or wakeDead states; the human boss only updates
	/// its HP bar; otherwise the mob staggers through Hit while alive or starts dying at 0.
	/// </summary>
	public virtual void StartHit (float damage, AttackType attackType, Vector3 fromPosition)
	{
		Debug.Log ("StartHit");

		if (bInvalidPhysicxAttack && attackType != AttackType.bullet)
		{
			return;
		}
		
		if (currentSolidAction != SolidAction.none &&
			currentSolidAction != SolidAction.melee &&
				currentSolidAction != SolidAction.hit &&
				 currentSolidAction != SolidAction.dontMove)
		{
			return;
		}
		
		hitPoint -= damage;
		// Health is clamped at 0, so the death branch below also runs for overkill.
		if (hitPoint < 0) hitPoint = 0;
		
		if (myMobType == MobType.humanboss)
		{
			if (myHPUIFill != null && myHPUILabel != null)
			{
				// Example: 250 of 1000 left sets the fill to 0.25 and the label to "250/1000".
				myHPUIFill.fillAmount = (float)hitPoint / (float)hitPointMax;

				int tHP = (int)hitPoint;

				string str = tHP.ToString() + "/" + hitPointMax.ToString();
				myHPUILabel.text = str;
			}
			return;
		}

		// Flat unit vector from the attack source to the mob; zero when the source is the mob's
		// own position.
		Vector3 pushDirection = transform.position - fromPosition;
		pushDirection.y = 0;
		pushDirection.Normalize ();

		timeOf_lastWarning = Time.time;
		isGazeing = false;
		
		// Without super armor, any running Melee, JumpMelee or DontMove started by name is stopped
		// so the stagger can take over; Hit then overwrites the state they left behind.
		if (bSpuerArmor == false) StopMelee ();
		
		if (hitPoint > 0)
		{
			if (bSpuerArmor == false)
			{
				int animatorCode = 110;
				isHit1 = !isHit1;
				if (isHit1) animatorCode = 111;
				
				switch (attackType)
				{
				case AttackType.bullet:
					// Bullet and explosion hits call for help at once; the melee kinds go through
					// SendHelpTimer, whose delay ResetSendHelp can cancel.
					if (bUseSendHelp == true)
					{	
						theTarget = one.oneShooterRoot.myTransform;
						SendHelp (helpRange);
					}

					// Hit arguments are push speed and push duration: bullet 1 over 0.2 seconds,
					// explosion and melee 3 over 0.6, meleeF 4 over 1, dash 6 over 1.2.
					StartCoroutine (Hit (animatorCode, pushDirection, 1f, 0.2f, 0f));
					break;
				case AttackType.explosion:
					if (bUseSendHelp == true)
					{	
						theTarget = one.oneShooterRoot.myTransform;
						SendHelp (helpRange);
					}

					StartCoroutine (Hit (animatorCode, pushDirection, 3f, 0.6f, 0f));
					break;
				case AttackType.melee:
					if (bUseSendHelp == true)
					{	
						theTarget = one.oneShooterRoot.myTransform;
						StartCoroutine (SendHelpTimer (helpRange));
					}

					if (myMobType == MobType.humanboss)
					{
						StartCoroutine (Hit (animatorCode, pushDirection, 0, 0.1f, 0f));
					}
					else
					{
						StartCoroutine (Hit (animatorCode, pushDirection, 3f, 0.6f, 0f));
					}

					break;
				case AttackType.meleeF:
					if (bUseSendHelp == true)
					{	
						theTarget = one.oneShooterRoot.myTransform;
						StartCoroutine (SendHelpTimer (helpRange));
					}

					if (myMobType == MobType.humanboss)
					{
						StartCoroutine (Hit (animatorCode, pushDirection, 0, 0.1f, 0f));
					}
					else
					{
						StartCoroutine (Hit (animatorCode, pushDirection, 4f, 1f, 0f));
					}

					break;
				case AttackType.dash:
					if (bUseSendHelp == true)
					{	
						theTarget = one.oneShooterRoot.myTransform;
						StartCoroutine (SendHelpTimer (helpRange));
					}

					StartCoroutine (Hit (animatorCode, pushDirection, 6f, 1.2f, 0f));
					break;
				default:
					break;
				}
			}
		}
		else
		{
			// An empty branch: a super-armored mob in Animator codes 120 or 121, or the human
			// boss, stays at 0 health without starting death here.
			if (
				(bSpuerArmor == true && myAnimator != null && (myAnimator.GetInteger ("codeNumber") == 120 || myAnimator.GetInteger ("codeNumber") == 121))  // soldier melee
				||
				myMobType == MobType.humanboss
				)
			{
				
			}
			else
			{
				// Turrets explode through HitDestruct instead of falling as a ragdoll.
				if (myMobType != MobType.turret)
				{
					switch (attackType)
					{
					case AttackType.bullet:
						// Ragdoll code 0 makes HitDie pick a random pose from 0 to 3; meleeF
						// passes 5 for a sideways throw and dash passes 4 for a high one.
						StartCoroutine (HitDie (0, pushDirection, audioClips [1]));
						
						if (bUseKarma == true) Killed ();
						
						break;
					case AttackType.explosion:
						StartCoroutine (HitDie (0, pushDirection, audioClips [1]));
						
						//	해금 - 벽돌 쌓는 사람 죽이기
						theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.ExplosionCode[0], 1);
						
						if (bUseKarma == true) Killed ();
						
						break;
					// Melee kinds call GetAbyssScore here and Die calls it again, so these kills
					// add two calls where bullet and explosion kills add one.
					case AttackType.melee:
						StartCoroutine (HitDie (0, pushDirection, audioClips [1]));
						
						//	해금 - 몬스터 넉 아웃 또는 피해주기
						if (theOne.oneThis.oneShooterRoot.isMobilePlatform)
						{
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[0], 2);
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[1], 0.2f);
						}
						else
						{
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[0], 0.2f);
						}
						
						theOne.oneThis.oneShooterRoot.GetAbyssScore (1);
						
						break;
					case AttackType.meleeF:
						StartCoroutine (HitDie (5, pushDirection, audioClips [1]));
						
						//	해금 - 몬스터 넉 아웃 또는 피해주기
						if (theOne.oneThis.oneShooterRoot.isMobilePlatform)
						{
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[0], 2);
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[1], 0.2f);
						}
						else
						{
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[0], 0.2f);
						}
						
						theOne.oneThis.oneShooterRoot.GetAbyssScore (1);
						
						break;
					case AttackType.dash:
						StartCoroutine (HitDie (4, pushDirection, audioClips [1]));
						
						//	해금 - 몬스터 넉 아웃 또는 피해주기
						if (theOne.oneThis.oneShooterRoot.isMobilePlatform)
						{
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[0], 2);
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[1], 0.2f);
						}
						else
						{
							theOne.oneThis.oneShooterRoot.IncrementAchievementById (one.oneShooterRoot.Achievement.KnockOutCode[0], 0.2f);
						}
						
						theOne.oneThis.oneShooterRoot.GetAbyssScore (1);
						
						break;
					default:
						break;
					}
				}
				else
				{
					HitDestruct();
				}
			}
		}
	}

	/// <summary>
	/// Fades and removes a corpse. With the multiple-renderer array every non-null entry is faded;
	/// otherwise the first child SkinnedMeshRenderer is. bDemon darkens to black over 2 seconds and
	/// then burns away with the ash effect, and the other path fades to clear over 2 seconds and
	/// destroys the object at once.
	/// </summary>
	protected virtual IEnumerator Decay ()
	{
		// Marks the corpse as decaying; Start and ReDie clear the flag.
		m_bDieing = true;

		if (mySkinnedMeshRendererMultiple.Length > 0)
		{
			for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
			{
				if (mySkinnedMeshRendererMultiple [i] != null)
				{
					mySkinnedMeshRendererMultiple [i].material.shader = Shader.Find ("Transparent/Diffuse");
				}
			}
			
			Transform thisTransform;
			// With ragdoll bones the ash effect follows bone 1, since the root no longer moves
			// with the body.
			if (pushableRagdollBones.Length > 0) thisTransform = pushableRagdollBones [1].transform;
			else thisTransform = transform;
			
			Color firstColor = mySkinnedMeshRendererMultiple [0].material.color;
			
			if (bDemon)
			{
				for (float f=0; f<2f; f+=Time.deltaTime)
				{
					for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
					{
						if (mySkinnedMeshRendererMultiple[i] != null)
						{
							mySkinnedMeshRendererMultiple [i].material.color = Color.Lerp (firstColor, Color.black, f/2f);
						}
					}
					
					yield return null;
				}
			}
			else
			{
				for (float f=0; f<2f; f+=Time.deltaTime)
				{
					for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
					{
						if (mySkinnedMeshRendererMultiple[i] != null)
						{
							mySkinnedMeshRendererMultiple [i].material.color = Color.Lerp (firstColor, Color.clear, f/2f);
						}
					}
					
					yield return null;
				}

				if (indexNumber != -1) one.oneMobsManager.DeleteMob (indexNumber, 1);

				Destroy (gameObject);

				yield break;
			}
			
			GameObject effect_ashDisappear = Instantiate (one.gos [21], thisTransform.position + Vector3.down * 0.5f, Quaternion.identity) as GameObject;
			effect_ashDisappear.transform.parent = thisTransform;
			effect_ashDisappear.particleSystem.Play ();
			
			bool isDone3 = false;
			
			// Each frame moves the colour a deltaTime fraction of the remaining way to clear, so
			// over 5 seconds roughly e to the power -5, under 1%, of the colour is left.
			for (float f=0; f<5f; f+=Time.deltaTime)
			{
				for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
				{
					if (mySkinnedMeshRendererMultiple[i] != null)
					{
						mySkinnedMeshRendererMultiple [i].material.color = Color.Lerp (mySkinnedMeshRendererMultiple [i].material.color, Color.clear, Time.deltaTime);
					}
				}
				
				yield return null;
				
				// Emission stops after 3 seconds so the existing particles die out during the last
				// 2 seconds.
				if (!isDone3 && f > 3f)
				{
					effect_ashDisappear.particleSystem.Stop ();
					isDone3 = true;
				}
			}
			
			if (indexNumber != -1) one.oneMobsManager.DeleteMob (indexNumber, 1);

			Destroy (effect_ashDisappear);
		}
		else
		{
			Material thisMaterial = GetComponentInChildren<SkinnedMeshRenderer>().material;
			thisMaterial.shader = Shader.Find ("Transparent/Diffuse");
			
			Transform thisTransform;
			if (pushableRagdollBones.Length > 0) thisTransform = pushableRagdollBones [1].transform;
			else thisTransform = transform;
			
			Color firstColor = thisMaterial.color;
			
			if (bDemon)
			{
				for (float f=0; f<2f; f+=Time.deltaTime)
				{
					thisMaterial.color = Color.Lerp (firstColor, Color.black, f/2f);
					
					yield return null;
				}
			}
			else
			{
				for (float f=0; f<2f; f+=Time.deltaTime)
				{
					thisMaterial.color = Color.Lerp (firstColor, Color.clear, f/2f);
					
					yield return null;
				}

				if (indexNumber != -1) one.oneMobsManager.DeleteMob (indexNumber, 1);

				Destroy (gameObject);
				
				yield break;
			}
			
			GameObject effect_ashDisappear = Instantiate (one.gos [21], thisTransform.position + Vector3.down * 0.5f, Quaternion.identity) as GameObject;
			effect_ashDisappear.transform.parent = thisTransform;
			effect_ashDisappear.particleSystem.Play ();
			
			bool isDone3 = false;
			
			for (float f=0; f<5f; f+=Time.deltaTime)
			{
				thisMaterial.color = Color.Lerp (thisMaterial.color, Color.clear, Time.deltaTime);
				
				yield return null;

				if (!isDone3 && f > 3f)
				{
					effect_ashDisappear.particleSystem.Stop ();
					isDone3 = true;
				}
			}
			
			if (indexNumber != -1) one.oneMobsManager.DeleteMob (indexNumber, 1);
			
			Destroy (effect_ashDisappear);
		}
		
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Checks, in order, a visible target, the player's noise range and a pending help position,
	/// and stores where to go in theDestination. Alert mobs search range_limit while a0 states use
	/// range_normal, and crawl zombies always take the player as target.
	/// </summary>
	protected virtual bool IsAlert ()
	{
		float range = range_limit;
		
		if (currentMobAIState == MobAIState.a0Stay || currentMobAIState == MobAIState.a0Move) range = range_normal;
		
		theTarget = FindTarget (range);
		
		if (isCrawlZombie == true) theTarget = one.oneShooterRoot.myTransform;

		if (theTarget != null)
		{
			// With a hidable set on the player, turrets and spiders skip the sighted target and
			// fall through to the noise and help checks.
			if (one.oneShooterRoot.theHidable == null || (myMobType != MobType.turret && myMobType != MobType.spider))
			{
				theDestination = theTarget.position;
				Debug.Log ("1");

				return true;
			}
		}
		
		if (distanceToPlayer < one.oneShooterRoot.noiseRange)
		{
			theDestination = one.oneShooterRoot.myTransform.position;
			Debug.Log ("2");
			
			return true;
		}

		if (helpingPosition != Vector3.zero)
		{
			theDestination = helpingPosition;
			Debug.Log ("3");
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the closest transform in the mobs manager's mobOs list whose CheckSight distance is
	/// under range; on equal distances the earlier entry wins because the comparison is strict.
	/// </summary>
	protected virtual Transform FindTarget (float range)
	{
		Transform returningTransform = null;
		float minSight = range;

        Transform[] MobList = one.oneMobsManager.mobOs;
        
        for (int i = 0; i < one.oneMobsManager.mobOsCount; i++)
        {	
            if (MobList[i] == null) 
                continue;

            float sight = CheckSight(MobList[i], range);

            if (sight < 0)
                continue;
                    
            if (sight < minSight)
            {
                returningTransform = MobList[i];
                minSight = sight;
            }
        }
        return returningTransform;
    }
	
	/// <summary>
	/// In rescue mode, picks the nearest NPC child that is alive and already met, then targets the
	/// player instead if the player is closer; minSight starts at 1000, so with no valid NPC the
	/// player is chosen whenever nearer than that.
	/// </summary>
	protected virtual void CheckVictim ()
	{
		if (one.oneShooterRoot.isRescueMode == true)
		{
			Transform checkingRescueBots = GameObject.Find ("NPC").transform;
			
			if (checkingRescueBots != null)
			{
				float minSight = 1000;
				Transform mTransform = null;
				
				for (int j = 0; j < checkingRescueBots.childCount; j++)
				{	
					float sight = Vector3.Distance(checkingRescueBots.GetChild(j).position, transform.position);
					
					if (sight < minSight && checkingRescueBots.GetChild(j).GetComponent<RescueBot>().isDead == false && checkingRescueBots.GetChild(j).GetComponent<RescueBot>().isMet == true)
					{
						minSight = sight;
						mTransform = checkingRescueBots.GetChild(j);
					}
				}
				
				if (one.oneShooterRoot.DistanceToPlayer (transform.position) < minSight)
				{
					theTarget = one.oneShooterRoot.myTransform;
				}
				else
				{
					theTarget = mTransform;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns the ray distance when the target is seen, -1 when out of range, outside the cone,
	/// hidden or blocked, and -2 when the target is null or a dead player.
	/// </summary>
	protected virtual float CheckSight (Transform target, float range)
	{
		if (target == null) return -2f;


		// While a JHMobMng exists in the scene, each call also sets the target to the player,
		// widens the range to 20 and marks the player as watched, whatever transform is being
		// tested.
		if (GameObject.FindObjectOfType (typeof(JHMobMng)) != null)
		{
			theTarget = one.oneShooterRoot.myTransform;
			range = 20f;

			one.oneShooterRoot.timeOf_lastWatched = Time.time;				
			one.oneShooterRoot.isWellHidden = false;
		}

		if (target == one.oneShooterRoot.myTransform)
		{
			if (one.oneShooterRoot.isDead) return -2f;
			
			// A distorted player, or one well hidden and standing still, cannot be seen and resets
			// lastSawTime.
			if (one.oneShooterRoot.isDistorted)
			{
				lastSawTime = 0f;
				return -1f;
			}
			
			if (one.oneShooterRoot.isWellHidden && one.oneShooterRoot.isMoving == false)
			{
				lastSawTime = 0f;
				return -1f;
			}
		}
		
		Vector3 searchVector = target.position - myRotateTransform.position;
		if (searchVector.magnitude > range) return -1f;
		
		Quaternion sightQuaternion = Quaternion.LookRotation (searchVector);
		// Quaternion.Angle includes pitch, so a target steeply above or below can fall outside the
		// 60 degree cone even when straight ahead in plan.
		if (Quaternion.Angle (myRotateTransform.rotation, sightQuaternion) > 60) return -1f;
		
		// The ray starts 1 unit above the rotate transform so ground clutter at the feet does not
		// block it.
		Ray mobRay = new Ray (myRotateTransform.position + Vector3.up, searchVector);
		RaycastHit hit;

		LayerMask layerMask = one.layerMasks [1];
		// These types test sight against a different layer mask from the rest.
		if (myMobType == MobType.watcher || myMobType == MobType.alien || myMobType == MobType.alien_Boss || myMobType == MobType.spider || myMobType == MobType.bignecro || myMobType == MobType.turret)
		{
			layerMask = one.layerMasks [7];
		}

		// Only counts when the first thing hit is the target itself; seeing the player also
		// refreshes the player's watched time and clears isWellHidden.
		if (Physics.Raycast (mobRay, out hit, range, layerMask.value) && hit.transform == target)
		{
			lastSawTime = Time.time;
			if (target == one.oneShooterRoot.myTransform)
			{
				one.oneShooterRoot.timeOf_lastWatched = Time.time;				
				one.oneShooterRoot.isWellHidden = false;
			}
			
			return hit.distance;
		}
		
		return -1f;
	}

	/// <summary>
	/// True unless a ray from 1 unit above the mob toward the player's pivot first hits the player.
	/// </summary>
	protected virtual bool IsBlocked ()
	{
		Vector3 vectorOfMob = one.oneShooterRoot.myTransform.position - transform.position;
		Ray ray = new Ray (transform.position + Vector3.up, vectorOfMob);
		RaycastHit hit;
		LayerMask layerMask = one.layerMasks [1];

		if (Physics.Raycast (ray, out hit, vectorOfMob.magnitude, layerMask.value) && hit.transform == one.oneShooterRoot.myTransform)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Forces the mob to treat the player as freshly seen and switch to the a2OutToIn state.
	/// </summary>
	public void JustHostile ()
	{
		theTarget = one.oneShooterRoot.myTransform;
		lastSawTime = Time.time;
		
		MobAITrans (MobAIState.a2OutToIn);
	}

	/// <summary>
	/// Maps distance to a response delay and, as a side effect, turns the mob's costly parts on
	/// between 6 and 16 units and off from 16; under 6 units OnOffSelf is left alone. Example: 12
	/// units returns 1.6 and turns them on.
	/// </summary>
	protected virtual float DelayOfDistance (float distance)
	{
		if (distance < 2f)
		{
			return 0.2f;
		}
		else if(distance < 6f)
		{
			return 0.6f;
		}
		else if (distance < 10f)
		{
			OnOffSelf (true);
			return 1f;
		}
		else if (distance < 16f)
		{
			OnOffSelf (true);
			return 1.6f;
		}
		else
		{
			OnOffSelf (false);
			return 2f;
		}
	}
	
	/// <summary>
	/// Arrived when under 2 units; between 2 and 4 units only when halted or the agent has no path;
	/// from 4 units only once timeTo_timeOut has passed.
	/// </summary>
	protected virtual bool IsDestined ()
	{
		float distance = Vector3.Distance (transform.position, theDestination);
		
		if (distance < 2f) return true;
		
		if (distance < 4f)
		{
			if (isHalt == true) return true;
			if (!myNavMeshAgent.hasPath) return true;
		}
		else
		{
			if (Time.time > timeTo_timeOut)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Builds a flat direction from the target to the mob: code 1 and -1 turn it 90 degrees to
	/// either side, anything else keeps it pointing away. Example with the target at the origin and
	/// the mob at (0, 0, 5): code 1 gives (-1, 0, 0) and code -1 gives (1, 0, 0). theTarget must be
	/// set.
	/// </summary>
	protected virtual Vector3 SetMoveDirection (sbyte codeNumber)
	{
		Vector3 rVector = transform.position - theTarget.position;
		rVector.y = 0;
		
		switch (codeNumber)
		{
		case -1:
			rVector = -Vector3.Cross (rVector, Vector3.up);
			
			currentSetRotationState = SetRotationState.left;
			
			break;
		case 1:
			rVector = Vector3.Cross (rVector, Vector3.up);
			
			currentSetRotationState = SetRotationState.right;
			
			break;
		default:
			currentSetRotationState = SetRotationState.backward;
			
			break;
		}
		
		return rVector.normalized;
	}

	/// <summary>
	/// Turns the rotate transform toward the direction chosen by currentSetRotationState, using the
	/// agent's desired velocity for the move states; none leaves the facing alone.
	/// </summary>
	protected virtual void SetRotation ()
	{
		if (isDead)
		{
			return;
		}

		Vector3 vector = Vector3.zero;
		
		switch (currentSetRotationState)
		{
		case SetRotationState.none:
			break;
		case SetRotationState.toAim:
			vector = myAimPointOfMob.transform.position - myRotateTransform.position;
			break;
		case SetRotationState.forward:
			vector = myNavMeshAgent.desiredVelocity;
			break;
		case SetRotationState.backward:
			vector = -myNavMeshAgent.desiredVelocity;
			break;
		case SetRotationState.left:
			vector = Vector3.Cross (myNavMeshAgent.desiredVelocity, Vector3.up);
			break;
		case SetRotationState.right:
			vector = -Vector3.Cross (myNavMeshAgent.desiredVelocity, Vector3.up);
			break;
		default:
			break;
		}
		
		vector.y = 0;
		if (vector != Vector3.zero)
		{
			vector.Normalize ();
			
			Quaternion rotation = Quaternion.LookRotation (vector);
			
			float angle = Quaternion.Angle (myRotateTransform.rotation, rotation);
			
			if (myGun != null)
			{
				float weight = 0f;
				
				// Turning also costs the gun aim: turns over 40 degrees subtract 0.2 times the
				// angle per second from aimLockingTime and turns over 20 subtract 0.1 times it, so
				// a 50 degree turn removes 10 per second.
				if (angle > 40)
				{
					weight = 0.2f;
				}
				else if (angle > 20)
				{
					weight = 0.1f;
				}
				
				myGun.aimLockingTime -= angle * weight * Time.deltaTime;
			}
			
			if (myNavMeshAgent != null)
			{	
				myRotateTransform.rotation = Quaternion.Lerp (myRotateTransform.rotation, rotation, Time.deltaTime * rotateSpeed);
			}
			else
			{
				// Without an agent, large turns ease in with Lerp and small ones move at a fixed
				// rate; with rotateSpeed 3, turns above 30 degrees ease in and smaller ones turn
				// at 60 degrees per second.
				if (angle > rotateSpeed * 10)
				{
					myRotateTransform.rotation = Quaternion.Lerp (myRotateTransform.rotation, rotation, Time.deltaTime * rotateSpeed);
				}
				else
				{
					myRotateTransform.rotation = Quaternion.RotateTowards (myRotateTransform.rotation, rotation, Time.deltaTime * 20 * rotateSpeed);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Switches the Animator, head look and obstacle avoidance on or off together; distant mobs use
	/// no avoidance to save work.
	/// </summary>
	protected virtual void OnOffSelf (bool isOn)
	{
		if (isOn)
		{
			if (isOnMyself) return;
			
			isOnMyself = true;
			
			if (myAnimator != null) myAnimator.enabled = true;
			
			if (myHeadLookController != null && myHeadLookControllerIsAlwaysOn) myHeadLookController.enabled = true;
			
			if (myNavMeshAgent != null)
			{
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			}
		}
		else
		{
			if (!isOnMyself) return;
			
			isOnMyself = false;
			
			if (myAnimator != null) myAnimator.enabled = false;
			
			if (myHeadLookController != null && myHeadLookControllerIsAlwaysOn) myHeadLookController.enabled = false;
			
			if (myNavMeshAgent != null)
			{
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			}
		}
	}
	
	/// <summary>
	/// Any running OnOffSightRange is stopped by name first, so only one runs.
	/// </summary>
	protected virtual void StartOnOffSightRange ()
	{
		StopCoroutine ("OnOffSightRange");

		if (!myShootableObject.gameObject.activeSelf || isDistorted)
		{
			StartCoroutine ("OnOffSightRange", false);
		}
		else
		{
			if (distanceToPlayer < range_normal * 1.2f)
			{
				StartCoroutine ("OnOffSightRange", true);
			}
			else
			{
				StartCoroutine ("OnOffSightRange", false);
			}
		}
	}

	/// <summary>
	/// Deactivates the SightRange child of the rotate transform when it exists.
	/// </summary>
	protected virtual IEnumerator OnOffSightRange (bool onOff)
	{
		Transform thisTransform = myRotateTransform.FindChild ("SightRange");

		if (thisTransform == null) yield break;

		GameObject go = thisTransform.gameObject;

		go.SetActive (false);

		yield return null;
	}

	/// <summary>
	/// Shows an on-screen presence marker for a mob 4 to 10 units away with a clear line to the
	/// player, at most once a second. The marker sits in camera space at depth 1, pushed to the
	/// edge in the direction of the mob's screen position, and grows as the mob nears: 5.5 units
	/// gives a scale of 0.1.
	/// </summary>
	protected virtual void Presence ()
	{	
		if (distanceToPlayer > 10f || distanceToPlayer < 4f) return;
		
		if (IsBlocked()) return;
		
		if (Time.time < timeOf_lastPresence + 1f) return;
		
		timeOf_lastPresence = Time.time;
		
		Vector3 presencePosition = Camera.main.WorldToScreenPoint (myShootableObject.MyShotPoint());
		presencePosition.z = 0;
		
		Vector3 screenCenter = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0f);
		Vector3 diffVectorReal = presencePosition - screenCenter;
		
		float maxDiff = diffVectorReal.magnitude;
		
		float diffToCenterX = diffVectorReal.x;
		float diffToCenterAbsX = Mathf.Abs (diffToCenterX);
		
		float diffToCenterY = diffVectorReal.y;
		float diffToCenterAbsY = Mathf.Abs (diffToCenterY);
		
		float maxXY = 0.17f;
		
		// When the vertical offset dominates, y goes to ±0.17 and x keeps its proportion: a screen
		// offset of (100, 300) gives x = 100 / 300 × 0.17 ≈ 0.057 and y = 0.17.
		if (diffToCenterAbsY > diffToCenterAbsX)
		{
			diffToCenterX /= diffToCenterAbsY;
			
			if (diffToCenterY > 0)
			{
				diffToCenterY = 1f;
			}
			else
			{
				diffToCenterY = -1f;
			}
			
			diffToCenterX *= maxXY;
			diffToCenterY *= maxXY;
		}
		else
		{
			diffToCenterY /= diffToCenterAbsX;
			
			if (diffToCenterX > 0)
			{
				diffToCenterX = 1;
			}
			else
			{
				diffToCenterX = -1;
			}
			
			// In the horizontal case both parts are scaled by the aspect ratio, then shrunk
			// together so y stays within ±0.17.
			diffToCenterX *= maxXY * Screen.width / Screen.height;
			diffToCenterY *= maxXY * Screen.width / Screen.height;
			
			diffToCenterAbsY = Mathf.Abs (diffToCenterY);
			
			if (diffToCenterAbsY > maxXY)
			{
				float adjust = maxXY / diffToCenterAbsY;
				
				diffToCenterY *= adjust;
				diffToCenterX *= adjust;
			}
		}

		GameObject presenceObject = Instantiate (one.effects [5]) as GameObject;
		presenceObject.transform.parent = Camera.main.transform;
		presenceObject.transform.localScale = Vector3.one * 0.2f * (1f - distanceToPlayer / 11f);
		presenceObject.transform.localEulerAngles = Vector3.zero;
		presenceObject.transform.localPosition = new Vector3 (diffToCenterX, diffToCenterY, 1f);
		
		Vector3 presenceObjectPosition = Camera.main.WorldToScreenPoint (presenceObject.transform.position);
		presenceObjectPosition.z = 0;
		float newDiff = Vector3.Distance (presenceObjectPosition, screenCenter);
		
		// If the marker would sit farther from the centre than the mob itself, the mob is already
		// near the middle of the screen and the marker is dropped.
		if (newDiff > maxDiff)
		{
			Destroy (presenceObject);
		}
		else
		{
			presenceObject.SetActive (true);
		}
	}

	/// <summary>
	/// Delays a help call by 2 minus 0.04 per level, never below 0.5 seconds: level 20 waits 1.2
	/// seconds, level 38 and above 0.5. It runs at most once a second, and ResetSendHelp setting
	/// the timer to -1 cancels it before SendHelp.
	/// </summary>
	protected virtual IEnumerator SendHelpTimer (float fRange)
	{
		if (Time.time < timeOf_lastHelp + 1f) yield break;

		timeOf_lastHelp = Time.time;

		m_fAgoHelpTimer = 2f - ((int)m_nLevel * 0.04f);
		if (m_fAgoHelpTimer < 0.5f) m_fAgoHelpTimer = 0.5f;
		m_fCurrHelpTimer = 0.0f;

		m_fCurrHelpTimer = 0;

		while (m_fCurrHelpTimer < m_fAgoHelpTimer && m_fCurrHelpTimer >= 0)
		{
			m_fHelpCallPersent = (m_fCurrHelpTimer/m_fAgoHelpTimer) * 100;
			if (m_fCurrHelpTimer < 0)
				break;

			yield return null;
			m_fCurrHelpTimer += Time.deltaTime;
		}

		if (m_fCurrHelpTimer >= 0f)
		{
			SendHelp (fRange);	
		}
	}

	protected virtual void ResetSendHelp ()
	{
		m_fCurrHelpTimer = -1.0f;
	}

	/// <summary>
	/// Types that show the skull effect when calling for help.
	/// </summary>
	bool isHumanoid ()
	{
		bool bTF = myMobType == MobType.soldier || myMobType == MobType.sniper ||
					myMobType == MobType.elite || myMobType == MobType.zombie ||
						myMobType == Mob.MobType.GangFat;
		
		return bTF;	
	}

	/// <summary>
	/// Dead mobs stay silent. Others tell the mobs manager where they are and where their target
	/// is, or their own position when there is none, and play audioClips[0], so that array needs at
	/// least one entry.
	/// </summary>
	protected virtual void SendHelp (float range)
	{	
		if (isDead)
			return;

		if (!isDistorted && isHumanoid())
		{
			GameObject skullHelp = Instantiate (one.effects [10]) as GameObject;
			skullHelp.GetComponent<SimpleFollow> ().theTarget = transform;
			skullHelp.GetComponent<SimpleFollow> ().offset = Vector3.up * 2.4f;
			skullHelp.SetActive (true);
		}
		
		// Stamping the time here also makes a SendHelpTimer started within the next second exit
		// early.
		timeOf_lastHelp = Time.time;

		m_fCurrHelpTimer = 0f;
		
		if (theTarget != null)
		{
			one.oneMobsManager.SendHelp (transform.position, theTarget.position, range);
		}
		else
		{
			one.oneMobsManager.SendHelp (transform.position, transform.position, range);
		}
		
		if (audioClips [0] != null)
		{	audio.PlayOneShot(audioClips [0]);
		}
	}
	
	/// <summary>
	/// Ignored while another request is pending and by fire mobs; the position is held for
	/// DelayOfDistance of the player distance, which may also toggle OnOffSelf.
	/// </summary>
	public virtual IEnumerator ReceiveHelp (Vector3 position)
	{			
		if (helpingPosition != Vector3.zero)
			yield break;
		
		if (myMobType == MobType.fire)
			yield break;

		helpingPosition = position;

		yield return new WaitForSeconds (DelayOfDistance (distanceToPlayer));

		helpingPosition = Vector3.zero;
	}

	protected virtual void SendHalt ()
	{
		one.oneMobsManager.SendHalt (transform.position);
	}

	/// <summary>
	/// Only mobs in a2OutToIn or a1Move halt, for 2 seconds, and a second call while halted is
	/// ignored.
	/// </summary>
	public IEnumerator ReceiveHalt ()
	{
		if (isHalt) yield break;
		
		if (currentMobAIState != MobAIState.a2OutToIn && currentMobAIState != MobAIState.a1Move) yield break;
		
		isHalt = true;
		
		yield return new WaitForSeconds (2f);
		
		isHalt = false;
	}
	
	/// <summary>
	/// Shows the warning effect and sound when the player is 1 to 10 units away, at most once per 6
	/// seconds, unless warnings are off or the mob is distorted.
	/// </summary>
	protected virtual void Warning ()
	{
		if (m_bDontWarning) return;
		
		if (isDistorted) return;
		
		if (distanceToPlayer > 10f || distanceToPlayer < 1f) return;

		if (Time.time < timeOf_lastWarning + 6f) return;
		timeOf_lastWarning = Time.time;
		
		GameObject warningObject = Instantiate (one.effects [4]) as GameObject;
		warningObject.GetComponent<SimpleFollow>().theTarget = transform;
		warningObject.GetComponent<SimpleFollow>().offset = Vector3.up * 2.4f;
		warningObject.SetActive (true);
		
		if (myUIFollowTargetB != null) myUIFollowTargetB.gameObject.SetActive (false);
		
		one.oneShooterRoot.myAudio_effect.PlayOneShot (one.audioClips [4]);
	}
	
	/// <summary>
	/// Same effect as Warning but without the distance and distortion checks.
	/// </summary>
	protected virtual void WarningMiniPang ()
	{
		if (m_bDontWarning) return;

		if (Time.time < timeOf_lastWarning + 6f) return;
		timeOf_lastWarning = Time.time;
		
		GameObject warningObject = Instantiate (one.effects [4]) as GameObject;
		warningObject.GetComponent<SimpleFollow>().theTarget = transform;
		warningObject.GetComponent<SimpleFollow>().offset = Vector3.up * 2.4f;
		warningObject.SetActive (true);
		
		if (myUIFollowTargetB != null) myUIFollowTargetB.gameObject.SetActive (false);
		
		one.oneShooterRoot.myAudio_effect.PlayOneShot (one.audioClips [4]);
	}

 	protected virtual void Killed ()
	{
		one.oneShooterRoot.KillCounter++;
	}

	/// <summary>
	/// Staggers the mob: waits out any drop, stops the agent, plays the hit animation, then slides
	/// it along pushDirection while turning it to face the source. Speed falls linearly to zero, so
	/// power 3 over 0.6 seconds starts at 3, is 1.5 halfway, and covers about 0.9 units.
	/// </summary>
	protected virtual IEnumerator Hit (int animatorCode, Vector3 pushDirection, float pushPower, float pushDuration, float waitDuration)
	{
		while (dropping)
		{
			yield return new WaitForSeconds (0.1f);
		}

		if (myNavMeshAgent == null) yield break;

		myNavMeshAgent.Stop ();
		moveDirection = Vector3.zero;
		// A newer hit interrupts an older Hit still in its push loop, then waits one frame so the
		// older loop sees the flag and breaks before this one takes over.
		if (!isInterruptHit)
		{
			isInterruptHit = true;
			yield return null;
		}
		currentSolidAction = SolidAction.hit;

		if (myHeadLookController != null) myHeadLookController.enabled = false;
		if (myGun != null) myGun.timeTo_stopBlindShooting = 0;

		if (myAnimator != null)
		{
			myAnimator.SetInteger ("codeNumber", animatorCode);
		}
		else
		{
			switch (animatorCode)
			{
			case 110:
				myAnimation.CrossFade (hit1AnimationName);
				break;
			case 111:
				myAnimation.CrossFade (hit2AnimationName);
				break;
			}
		}

		// Soldiers and GangFat pick one of audioClips 1, 3 or 4, so their array needs at least
		// five entries.
		if (myMobType == MobType.soldier || myMobType == MobType.GangFat)
		{
			AudioClip audioClip = null;
			int random = Random.Range (0, 3);
			switch (random)
			{
			case 0:	audioClip = audioClips [1];		break;
			case 1:	audioClip = audioClips [3];		break;
			case 2:	audioClip = audioClips [4];		break;
			}
			audio.PlayOneShot (audioClip);
		}
		
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit (myShootableObject.MyShotPoint());
		
		isInterruptHit = false;
		for (float f = 0; f < pushDuration; f += Time.deltaTime)
		{
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (-pushDirection), 10f * Time.deltaTime);
			transform.Translate (pushDirection * (pushPower - pushPower * f / pushDuration) * Time.deltaTime, Space.World);

			if (isInterruptHit) break;

			// Leaves the push early if anything else, such as Die, has changed the state.
			if (currentSolidAction != SolidAction.hit) break;
			
			yield return null;
		}

		isInterruptHit = true;
		// Recovers only when still staggered; if another action took over, that action owns the
		// return to normal.
		if (currentSolidAction == SolidAction.hit)
		{
			if (myAnimator != null)
			{
				myAnimator.SetInteger ("codeNumber", 201);
			}
			if (myHeadLookController != null && myHeadLookControllerIsAlwaysOn) myHeadLookController.enabled = true;

			MobAITrans (currentMobAIState);
			currentSolidAction = SolidAction.none;
		}
	}
	
	/// <summary>
	/// Runs the death: marks the mob dead so SetRotation stops, stops any Melee started by name,
	/// waits out a drop, then calls Die, throws the ragdoll or plays death code 104, rolls the item
	/// drop and may start Decay after about 3 seconds.
	/// </summary>
	protected virtual IEnumerator HitDie (int ragdollCode, Vector3 pushDirection, AudioClip audioClip)
	{
		isDead = true;
		StopCoroutine ("Melee");
		Debug.Log ("HitDie = " + ragdollCode);
		
		while (dropping)
		{
			yield return new WaitForSeconds (0.1f);
		}
		
		if (myGun != null) myGun.timeTo_stopBlindShooting = 0;
		
		if (myNavMeshAgent != null && myNavMeshAgent.enabled == true)
		{
			myNavMeshAgent.Stop ();
		}
		
		ResetSendHelp ();

		Die ();
		
		if (pushableRagdollBones.Length > 0)
		{
			if (ragdollCode == 0)
			{
				// Random.Range with int bounds excludes the maximum, so the random pose is 0 to 3;
				// poses 4 and 5 come only from dash and meleeF.
				ragdollCode = Random.Range (0, 4);
			}
			
			switch (ragdollCode)
			{
			case 0:
				pushableRagdollBones [0].AddForce (pushDirection * -20 + Vector3.up * 20, ForceMode.Impulse);
				pushableRagdollBones [1].AddForce (pushDirection * 50 + Vector3.up * 0, ForceMode.Impulse);
				pushableRagdollBones [2].AddForce (pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
				break;
			case 1:
				pushableRagdollBones [0].AddForce (pushDirection * 0 + Vector3.up * 10, ForceMode.Impulse);
				pushableRagdollBones [1].AddForce (pushDirection * 5 + Vector3.up * 0, ForceMode.Impulse);
				pushableRagdollBones [2].AddForce (pushDirection * 10 + Vector3.up * -5, ForceMode.Impulse);
				break;
			case 2:
				pushableRagdollBones [0].AddForce (pushDirection * 50 + Vector3.up * 0, ForceMode.Impulse);
				pushableRagdollBones [1].AddForce (pushDirection * -5 + Vector3.up * 0, ForceMode.Impulse);
				pushableRagdollBones [2].AddForce (pushDirection * 0 + Vector3.up * -5, ForceMode.Impulse);
				break;
			case 3:
				pushableRagdollBones [0].AddForce (pushDirection * 20 + Vector3.up * 50, ForceMode.Impulse);
				pushableRagdollBones [1].AddForce (pushDirection * 20 + Vector3.up * 0, ForceMode.Impulse);
				pushableRagdollBones [2].AddForce (pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
				break;
			case 4:
				pushableRagdollBones [0].AddForce (pushDirection * 40 + Vector3.up * 70, ForceMode.Impulse);
				pushableRagdollBones [1].AddForce (pushDirection * 40 + Vector3.up * 0, ForceMode.Impulse);
				pushableRagdollBones [2].AddForce (pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
				break;
			case 5:
				Vector3 left = Vector3.Cross (pushDirection, Vector3.up).normalized;
				pushableRagdollBones [0].AddForce (pushDirection * 35 + -left * 20 + Vector3.up * 20, ForceMode.Impulse);
				pushableRagdollBones [1].AddForce (pushDirection * 35 + -left * 20 + Vector3.up * 20, ForceMode.Impulse);
				pushableRagdollBones [2].AddForce (pushDirection * 0 + Vector3.up * 0, ForceMode.Impulse);
				break;
			}
		}
		else
		{
			if (myAnimator != null)
			{
				myAnimator.SetInteger("codeNumber", 104);
			}
		}
		
		if (audioClip != null)
		{
			audio.PlayOneShot (audioClip);
		}
		
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit (myShootableObject.MyShotPoint());

		switch (myItemCode)
		{
		case theOne.GOCode.itemCaseC:
			if (Random.Range (0, 5) == 0) SpawnItemCase (transform.position, transform.rotation);
			break;
		case theOne.GOCode.itemCaseD:
			if (Random.Range (0, 5) == 0) SpawnItemCase (transform.position, transform.rotation);
			break;
		case theOne.GOCode.randomKeyA:
			transform.FindChild ("effect_keySign(Clone)").gameObject.SetActive (false);
			SpawnItemCase (transform.position, transform.rotation);
			break;
		case theOne.GOCode.HealthKit:
			SpawnItemCase (transform.position, transform.rotation);
			break;
		default:
			// Random drop chance is 5% plus 0.4% per level, capped at 25% and divided by ten for
			// zombies. Example at level 20: 13%, or 1.3 for a zombie, which the integer roll meets
			// on 0 and 1, so 2%.
			float DropRate = 5 + (int)m_nLevel * 0.4f;
			if (DropRate > 25) DropRate = 25;
			if (myMobType == MobType.zombie) DropRate /= 10;

			if (Random.Range (0, 100) < DropRate)
			{
				// A drop is a health kit 3% of the time, or 50% for zombies; otherwise armed types
				// favour itemCaseD and the rest itemCaseC, each 7 times in 10.
				float HealthRate = 3f;
				
				if (myMobType == MobType.zombie)
					HealthRate = 50f;
				
				if (Random.Range (0, 100) < HealthRate)
				{
					myItemCode = theOne.GOCode.HealthKit;
					SpawnItemCase (transform.position, transform.rotation);
				}
				else
				{
					if (myMobType == MobType.soldier || myMobType == MobType.sniper || myMobType == MobType.elite 
						|| myMobType == MobType.bigfirebat || myMobType == MobType.turret || myMobType == MobType.GangFat)
					{
						if (Random.Range (0, 10) < 7)
						{
							myItemCode = theOne.GOCode.itemCaseD;
						}
						else
						{
							myItemCode = theOne.GOCode.itemCaseC;
						}
						
						SpawnItemCase (transform.position, transform.rotation);
					}
					else
					{
						if (Random.Range (0, 10) < 7)
						{
							myItemCode = theOne.GOCode.itemCaseC;
						}
						else
						{
							myItemCode = theOne.GOCode.itemCaseD;
						}
						
						SpawnItemCase (transform.position, transform.rotation);
					}
				}
			}
			break;
		}

		if (myMobType == MobType.golam)
		{
			SetMyExplosion ();
			
			transform.Find ("effect_sparks").gameObject.SetActive (true);
		}
		
		// Five 0.6 second steps, about 3 seconds; a distorted corpse fades back in and its next
		// distortion toggle is pushed 40 seconds ahead.
		for (int i = 0; i < 5; i++)
		{
			if (isDistorted)
			{
				timeTo_Distortion = Time.time + 40f;
				StartDistortion (false, 0.6f);
			}
			
			yield return new WaitForSeconds (0.6f);
		}
		
		if (myMobType == MobType.elite)
		{
			myGun.DrawLine = false;
		}
		
		// && binds tighter than ||, so soldier, sniper, GangFat and elite bodies stay unless the
		// level is RandomElimination, where every body decays.
		if (myMobType != MobType.soldier && myMobType != MobType.sniper && myMobType != MobType.GangFat && myMobType != MobType.sniper && myMobType != MobType.elite 
			|| Application.loadedLevelName == "RandomElimination")
		{
			StartCoroutine ("Decay");
		}
		
		yield return new WaitForSeconds (0.6f);
	}
	
	/// <summary>
	/// Death for turrets: runs Die, spawns only a preset item with no random roll, plays
	/// audioClips[1], explodes and shows the effect_sparks child, which must exist.
	/// </summary>
	protected virtual void HitDestruct ()
	{
		Die ();
		
		switch (myItemCode)
		{
		case theOne.GOCode.itemCaseC:
			SpawnItemCase (transform.position, transform.rotation);
			break;
		case theOne.GOCode.randomKeyA:
			transform.FindChild ("effect_keySign(Clone)").gameObject.SetActive (false);
			SpawnItemCase (transform.position, transform.rotation);
			break;
		case theOne.GOCode.HealthKit:
			SpawnItemCase (transform.position, transform.rotation);
			break;
		default:
			break;
		}

		if (audioClips [1] != null)
		{
			audio.PlayOneShot (audioClips [1]);
		}

		SetMyExplosion ();
		
		transform.Find ("effect_sparks").gameObject.SetActive (true);
	}
	
	/// <summary>
	/// The explosion follows the mob 0.5 units above its pivot, is configured with fixed values,
	/// and starts its warning before going off.
	/// </summary>
	protected virtual void SetMyExplosion ()
	{
		GameObject explosion = Instantiate (one.effects [3],
		                                    transform.position + Vector3.up * 0.5f, one.effects [3].transform.rotation) as GameObject;
		explosion.GetComponent<SimpleFollow>().theTarget = transform;
		explosion.GetComponent<SimpleFollow>().offset = Vector3.up * 0.5f;
		Explosion thisExplosion = explosion.GetComponent<Explosion>();
		thisExplosion.Set (1f, 10f, 100f, 200f, 3f, 2f, 6f, 0.6f, true, 4f);
		explosion.SetActive (true);
		thisExplosion.StartWarnAndDoIt ();
	}
	
	/// <summary>
	/// Destroys the rotate transform's object and this component, not necessarily the whole mob.
	/// </summary>
	protected virtual void ExplodedNow ()
	{
		Destroy (myRotateTransform.gameObject);
		Destroy (this);
	}

	/// <summary>
	/// Sets dead first so StartHit ignores later hits, shuts down animation, navigation, head look
	/// and HUD, turns the body into a corpse, and credits the kill, abyss score and experience.
	/// </summary>
	protected virtual void Die ()
	{
		currentSolidAction = SolidAction.dead;
		if (myAnimation != null) myAnimation.enabled = false;
		if (myAnimator != null && pushableRagdollBones.Length > 0) myAnimator.enabled = false;
		if (myNavMeshAgent != null) myNavMeshAgent.enabled = false;
		if (myHeadLookController != null) myHeadLookController.enabled = false;
		
		currentSetRotationState = SetRotationState.none;
		
		if (myUIFollowTarget != null) myUIFollowTarget.gameObject.SetActive (false);
		
		myShootableObject.gameObject.SetActive (false);
		
		if (myRagdollControl != null) myRagdollControl.MakeCorpse ();
		
		StartOnOffSightRange ();
		
		myShootableObject.LockOffMe ();
		
		one.oneShooterRoot.kills++;

		theOne.oneThis.oneShooterRoot.GetAbyssScore (1);

		one.oneShooterRoot.GetExperiencePoint (experiencePoint);
	}

	/// <summary>
	/// GetHashCode on an enum gives its underlying value, so the item code indexes one.gos
	/// directly; a null entry spawns nothing, and the clone's scale is reset to 1.
	/// </summary>
	protected virtual void SpawnItemCase (Vector3 position, Quaternion rotation)
	{
		GameObject itemCase = one.gos[myItemCode.GetHashCode()];

		if (itemCase == null)
		{
			return;
		}

		GameObject clonedItemCase = Instantiate (itemCase, position, itemCase.transform.rotation) as GameObject;
		clonedItemCase.transform.localScale = new Vector3 (1, 1, 1);
		clonedItemCase.SetActive (true);
	}
	
	/// <summary>
	/// HUD labels live under the HUD root rather than the mob, so they are destroyed explicitly;
	/// the boss HP label is removed through its grandparent.
	/// </summary>
	protected virtual void OnDestroy ()
	{
		if (myUIFollowTarget != null) Destroy (myUIFollowTarget.gameObject);
		if (myUIFollowTargetB != null) Destroy (myUIFollowTargetB.gameObject);

		// boss hp뿐
		if (myHPUILabel != null) Destroy (myHPUILabel.transform.parent.parent.gameObject);
	}
	
	/// <summary>
	/// Toggles invisibility on a schedule: after fading out it stays distorted for 5 seconds, then
	/// fades in and stays visible for 2.
	/// </summary>
	protected virtual void SetDistortion ()
	{
		if (Time.time < timeTo_Distortion) return;
		
		if (!isDistorted)
		{
			timeTo_Distortion = Time.time + 5f;
			StartDistortion (true, 1f);
		}
		else
		{
			timeTo_Distortion = Time.time + 2f;
			StartDistortion (false, 1f);
		}
	}
	
	/// <summary>
	/// Slow mode stays invisible 2 seconds and visible 4 with 1 second fades; fast mode stays
	/// invisible 1 and visible 2 with 0.6 second fades.
	/// </summary>
	protected virtual void ThinkDistortion (bool isFast)
	{
		if (Time.time < timeTo_Distortion) return;
		
		if (!isFast)
		{
			if (!isDistorted)
			{
				timeTo_Distortion = Time.time + 2f;
				
				StartDistortion (true, 1f);
			}
			else
			{
				timeTo_Distortion = Time.time + 4f;
				
				StartDistortion (false, 1f);
			}
		}
		else
		{
			if (!isDistorted)
			{
				timeTo_Distortion = Time.time + 1f;
				
				StartDistortion (true, 0.6f);
			}
			else
			{
				timeTo_Distortion = Time.time + 2f;
				
				StartDistortion (false, 0.6f);
			}
		}
	}

	/// <summary>
	/// The duration goes through a field because a coroutine started by name takes one argument;
	/// stopping first keeps only one fade running.
	/// </summary>
	protected virtual void StartDistortion (bool isOn, float duration)
	{
		StopCoroutine ("Distortion");
		duration_Distortion = duration;
		StartCoroutine ("Distortion", isOn);
	}
	
	/// <summary>
	/// Fading out swaps in the transparent material, lowers alpha from 1 to 0 over the duration,
	/// then makes the mob unlockable and sets agent speed to 4. Fading in restores lockability and
	/// speed 2 at once, raises alpha, then puts back myMaterial. A call that matches the current
	/// state does nothing.
	/// </summary>
	protected virtual IEnumerator Distortion (bool isOn)
	{
		if (isOn && !isDistorted)
		{
			if (mySkinnedMeshRendererMultiple.Length > 0)
			{
				for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
				{
					if (mySkinnedMeshRendererMultiple [i] != null)
					{
						mySkinnedMeshRendererMultiple [i].material = myTransparentMaterial;
					}
				}
				
				Color color = mySkinnedMeshRendererMultiple [0].material.color;
				
				for (float f = 0; f < duration_Distortion; f += Time.deltaTime)
				{
					color.a = Mathf.Lerp (1f, 0f, f / duration_Distortion);
					
					for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
					{
						if (mySkinnedMeshRendererMultiple[i] != null)
						{
							mySkinnedMeshRendererMultiple [i].material.color = color;
						}
					}
					
					yield return null;
				}
			}
			else
			{
				mySkinnedMeshRenderer.material = myTransparentMaterial;
				
				Color color = mySkinnedMeshRenderer.material.color;
				
				for (float f = 0; f < duration_Distortion; f += Time.deltaTime)
				{
					color.a = Mathf.Lerp (1f, 0f, f / duration_Distortion);
					
					mySkinnedMeshRenderer.material.color = color;
					
					yield return null;
				}
			}
			
			myShootableObject.LockOffMe ();
			myShootableObject.isLockable = false;
			myNavMeshAgent.speed = 4f;
			
			isDistorted = true;
		}
		else if (!isOn && isDistorted)
		{
			myShootableObject.isLockable = true;
			myNavMeshAgent.speed = 2f;
			
			isDistorted = false;
			
			if (mySkinnedMeshRendererMultiple.Length > 0)
			{	
				Color color = mySkinnedMeshRendererMultiple [0].material.color;
				
				for (float f = 0; f < duration_Distortion; f += Time.deltaTime)
				{
					color.a = Mathf.Lerp (0, 1f, f / duration_Distortion);
					
					for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
					{
						if (mySkinnedMeshRendererMultiple[i] != null)
						{
							mySkinnedMeshRendererMultiple [i].material.color = color;
						}
					}
					
					yield return null;
				}
				
				for (int i = 0; i < mySkinnedMeshRendererMultiple.Length; i++)
				{
					mySkinnedMeshRendererMultiple [i].material = myMaterial;
				}
			}
			else
			{
				Color color = mySkinnedMeshRenderer.material.color;
				
				for (float f = 0; f < duration_Distortion; f += Time.deltaTime)
				{
					color.a = Mathf.Lerp (0, 1f, f / duration_Distortion);
					
					mySkinnedMeshRenderer.material.color = color;
					
					yield return null;
				}
				
				mySkinnedMeshRenderer.material = myMaterial;
			}
		}
	}
    /// <summary>
    /// Pauses the mob for 0.4 seconds, optionally sidestepping backward. Backward twice plus one
    /// unit sideways, normalised, gives about (0.45, 0, -0.89) at speed 1 when facing +z with side
    /// 1.
    /// </summary>
    protected virtual IEnumerator DontMove(bool moveLittle)
    {
    	if (currentSolidAction != SolidAction.none)
		{
			yield break;
		}
	    
		currentSolidAction = SolidAction.dontMove;
        if (myNavMeshAgent != null && myNavMeshAgent.enabled == true)
		{	
			myNavMeshAgent.Stop();
		}
		if (myAnimation != null && isCrawlZombie == false)
		{ 	myAnimation.CrossFade(idleAnimationName);
		}
		if (moveLittle == true)
		{
			Vector3 forwardDirection = transform.forward * -2;
			if (0 == moveLittleLeftOrRight)	
			{
				if (Random.value < 0.5f)
				{
					moveLittleLeftOrRight = -1;
				}
				else
				{
					moveLittleLeftOrRight = 1;
				}
			}
			forwardDirection += transform.right * moveLittleLeftOrRight;
			forwardDirection.Normalize();
			if (myNavMeshAgent.enabled == true)
			{	myNavMeshAgent.velocity = forwardDirection * 1f;
			}
        }
        yield return new WaitForSeconds(0.4f);
        
		MobAITrans(currentMobAIState);
		
		currentSolidAction = SolidAction.none;
	}
    /// <summary>
    /// Lowers a dropper above y = 0.05 to the ground. The per-frame step is the elapsed fall time
    /// times 4 units, so half a second into the fall each frame drops 2 units; it then snaps to y =
    /// 0 and re-enables the agent.
    /// </summary>
    protected virtual IEnumerator CheckBottom ()
	{
		Vector3 CheckPosition = new Vector3 (transform.position.x, transform.position.y + 0.2f, transform.position.z);
		
		float drop = 0;
		
		bool Dropped = transform.position.y > 0.05f;
		
		if (Dropped)
		{
			audio.PlayOneShot (audioClips [0]);
		}
		
		while (transform.position.y > 0.05f)
		{
			drop += Time.deltaTime;
			
			Vector3 nPosition = new Vector3 (transform.position.x, transform.position.y - drop * 4f, transform.position.z);
			transform.position = nPosition;
			Dropped = true;
			yield return null;
		}
		
		if (Dropped)
		{
			audio.PlayOneShot (one.oneShooterRoot.audioClips [5]);
		}
		
		Vector3 NewPosition = new Vector3 (transform.position.x, 0, transform.position.z);
		transform.position = NewPosition;
		myNavMeshAgent.enabled = true;
	}
	
	/// <summary>
	/// Against the target named Object_SF_core the cone widens by 0.5; the player's collider is
	/// preferred over any collider with a rigidbody.
	/// </summary>
	protected virtual Collider CheckMelee ()
	{
		float mYdis = 0f;
		if (theTarget != null && theTarget.name == "Object_SF_core")
			mYdis = 0.5f;
		
		Collider[] hitColliders = CheckForward (fCheckMeleeRange, mYdis + 0.6f, one.layerMasks [0]);
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders [i].GetComponent<shooterRoot>() != null)
			{
				return hitColliders [i];
			}
		}
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders [i].attachedRigidbody != null)
			{
				return hitColliders [i];
			}
		}
		
		return null;
	}
	
	// 시각화 못했지만, CheckMelee 가 에러 나는 경우가 있어서 추가해 봄...
	protected virtual Collider CheckMelee2 (float CheckRange)
	{
		// Same as CheckMelee, but the cone widening comes from the caller instead of the target's
		// name.
		Collider[] hitColliders = CheckForward (fCheckMeleeRange, CheckRange + 0.6f, one.layerMasks [0]);
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders [i].GetComponent<shooterRoot>() != null)
			{
				return hitColliders [i];
			}
		}
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders [i].attachedRigidbody != null)
			{
				return hitColliders [i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Keeps colliders in a sphere around the shot point whose flat direction lies within a cone
	/// ahead. The test is the distance between unit vectors, 2·sin(θ/2), so 0.6 allows about 35
	/// degrees off the forward axis and 1.1 about 67. Misses are nulled, then survivors are copied
	/// into a new array of exact size.
	/// </summary>
	protected virtual Collider[] CheckForward (float distanceRange, float angleRange, LayerMask layerMask)
	{
		Collider[] hitColliders = (Physics.OverlapSphere (myShootableObject.MyShotPoint(), distanceRange, layerMask.value));
		int countOfHits = 0;
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			Vector3 dir = hitColliders [i].transform.position - transform.position;
			dir.y = 0;
			dir.Normalize ();
			
			float anglez = Vector3.Distance (dir, transform.forward);
			
			if (anglez < angleRange)
			{
				countOfHits ++;
			}
			else
			{
				hitColliders [i] = null;
			}
		}
		
		Collider[] rColliders = new Collider[countOfHits];
		
		countOfHits = 0;
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders [i] != null)
			{
				rColliders [countOfHits] = hitColliders [i];
				countOfHits ++;
			}
		}
		
		return rColliders;
	}

	
	/// <summary>
	/// Runs one melee swing: a windup until HitOn or waitTime1, damage or a push to whatever
	/// hittingCollider belongs to, then a recovery of waitTime2 before handing control back to
	/// MobAITrans.
	/// </summary>
	protected virtual IEnumerator Melee (Collider hittingCollider)
	{
		if (currentSolidAction != SolidAction.none)
		{
			yield break;
		}

		HitOn = false;
		currentSolidAction = SolidAction.melee;
		if (myMobType == MobType.golam) m_fGolamPlusSpeed = 1f;
		
		if (myNavMeshAgent.enabled == true)
		{
			myNavMeshAgent.Stop ();
		}

		// 0 or 1 chooses the swing animation and the barrel push side; crawl zombies use 3, which
		// plays no swing animation and pushes barrels straight ahead.
		int random = Random.Range(0, 2);
		if (isCrawlZombie == true)
		{
			random = 3;
		}
		else if (myAnimation != null)
		{
			myAnimation.Stop ();
		}

		if (myAnimation != null)
		{
			if (random == 0)
			{
				myAnimation.Play (melee1AnimationName);
			}
			else if (random == 1)
			{
				myAnimation.Play (melee2AnimationName);
			}
		}
		else if (myAnimator != null)
		{
			// While already in swing code 120 or 121 the Animator alternates to the other, so
			// back-to-back swings differ.
			if (myAnimator.GetInteger ("codeNumber") == 120)
			{
				myAnimator.SetInteger ("codeNumber", 121);
			}
			else if (myAnimator.GetInteger ("codeNumber") == 121)
			{
				myAnimator.SetInteger ("codeNumber", 120);
			}
			else if (random == 0)
			{
				myAnimator.SetInteger ("codeNumber", 120);
			}
			else if (random == 1)
			{
				myAnimator.SetInteger ("codeNumber", 121);
			}
		}

		if (audioClips [2] != null)
		{
			audio.PlayOneShot (audioClips [2]);
		}
		
		float waitTime1 = 0.3f;
		if (isCrawlZombie == true) waitTime1 = 0.1f;
		// Windup is 0.3 seconds, 0.1 for crawlers, and 5 seconds for scythe, alien_Boss and
		// GangFat, which rely on HitOn to end it.
		if (myMobType == MobType.scythe || myMobType == MobType.alien_Boss || myMobType == MobType.GangFat) waitTime1 = 5f;
		float timeuntil = Time.time + waitTime1;

		while (Time.time < timeuntil && HitOn == false)
		{
			yield return null;
		}
		
		HitOn = false;

		float waitTime2 = 0.3f;
		if (myMobType == MobType.vampire || myMobType == MobType.golam) waitTime2 = 0.8f;
		if (myMobType == MobType.scythe || myMobType == MobType.alien_Boss) waitTime2 = 0.8f;
		if (myMobType == MobType.GangFat) waitTime2 = 1.4f;

		if (Application.loadedLevelName == "Frame005" && theTarget.name == "Object_SF_core")
		{
			theTarget.GetComponent<Artifact>().MeleeHitMe();
		}

		if (hittingCollider != null)
		{
			if (hittingCollider.GetComponent<shooterRoot>() != null)
			{
				if (myMobType == MobType.golam)
				{
					SendMessage ("ActiveEffect");
				}

				distanceToPlayer = Vector3.Distance (transform.position, one.oneShooterRoot.myTransform.position);
				// Most types must be within 1.2 units; vampire, spider, scythe and GangFat skip
				// that check and use their own bands below.
				if (distanceToPlayer < 1.2f || myMobType == MobType.vampire || myMobType == MobType.spider || myMobType == MobType.scythe || myMobType == MobType.GangFat)
				{
					if (isDead == false)
					{
						if (myMobType == MobType.alien || myMobType == MobType.alien_Boss)
						{
							if (distanceToPlayer < 1.5f)
							{
								one.oneShooterRoot.StartDebuffBleeding ();
								// Float Random.Range includes both ends, so damageMin 10 with
								// damageRandom 3 deals between 7 and 14.
								one.oneShooterRoot.StartHit (transform.position, 1, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
						}
						else if (myMobType == MobType.alien_Boss)
						{
							if (distanceToPlayer < 3f)
							{
								one.oneShooterRoot.StartDebuffBleeding ();
								one.oneShooterRoot.StartHit (transform.position, 1, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
						}
						else if (myMobType == MobType.scythe)
						{
							if (distanceToPlayer < 1.5f)
							{
								// Scythes hit with strength 2 under 1.5 units and 1 up to 2.7;
								// GangFat hits with strength 2 under 2 units and at half base
								// damage out to 2.7.
								one.oneShooterRoot.StartHit (transform.position, 2, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
							else if (distanceToPlayer < 2.7f)
							{
								one.oneShooterRoot.StartHit (transform.position, 1, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
						}
						else if (myMobType == MobType.spider)
						{
							if (distanceToPlayer < 2.7f)
							{
								one.oneShooterRoot.StartHit (transform.position, 2, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
						}
						else if(myMobType == MobType.GangFat)
						{
							if (distanceToPlayer < 2f)
							{
								one.oneShooterRoot.StartHit (transform.position, 2, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
							else if (distanceToPlayer < 2.7f)
							{
								one.oneShooterRoot.StartHit (transform.position, 1, 0f, ((float)(damageMin) / 2f) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
							}
						}
						else
						{
							one.oneShooterRoot.StartHit (transform.position, 1, 0f, (float)(damageMin) + Random.Range (-(float)(damageRandom), (float)(damageRandom) + 1));
						}
					}
				}
			}
			else if (hittingCollider.attachedRigidbody != null)
			{
				MvO_Barrel thisBarrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if (thisBarrel != null)
				{
					// Barrels are pushed forward and up, plus 2 to the right on swing 1, 2 to the
					// left on swing 0, or extra forward for crawlers.
					Vector3 pushingVector = transform.forward * 1 + Vector3.up * 1;

					if (random == 1)
					{
						pushingVector += transform.right * 2;
					}
					else if (random == 0)
					{
						pushingVector -= transform.right * 2;
					}
					else
					{
						pushingVector += transform.forward * 1;
					}
					thisBarrel.MeleeHitMe (pushingVector);
					waitTime2 = 0.6f;
				}

				MovableOb_fence thisFence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if (thisFence != null)
				{
					Vector3 pushingVector = transform.forward * 1 + Vector3.up * 1;
					thisFence.MeleeHitMe(pushingVector);
					waitTime2 = 0.6f;
				}

				Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if (artifact != null)
				{
					artifact.MeleeHitMe();
					waitTime2 = 0.6f;
				}
				
				ShootableObject thisShootableObject = hittingCollider.attachedRigidbody.GetComponent<ShootableObject>();
				if (thisShootableObject != null && thisShootableObject.myShotMaster != null)
				{
					RescueBot thisRescueBot = thisShootableObject.myShotMaster.GetComponent<RescueBot>();
					VictimBot thisVictimBot = thisShootableObject.myShotMaster.GetComponent<VictimBot>();
					
					if (thisRescueBot != null)
					{
						thisRescueBot.HitByMelee ((float)(damageMin) + Random.Range(-(float)(damageRandom),(float)(damageRandom) + 1), this);
					}
					else if (thisVictimBot != null)
					{
						thisVictimBot.HitByMelee ((float)(damageMin) + Random.Range(-(float)(damageRandom),(float)(damageRandom) + 1), this);
					}
				}
			}
		}
		
		// Obstacles hit shorten the recovery to 0.6 seconds.
		yield return new WaitForSeconds (waitTime2);
		
		if (myAnimator != null)
		{
			myAnimator.SetInteger ("codeNumber", 201);
		}
		
		MobAITrans(currentMobAIState);
		
		currentSolidAction = SolidAction.none;
	}
	
	/// <summary>
	/// Stops the melee-type coroutines by name; ones started by reference keep running.
	/// </summary>
	protected virtual void StopMelee ()
	{
		StopCoroutine ("Melee");
		StopCoroutine ("JumpMelee");
		StopCoroutine ("DontMove");
		StopCoroutine ("JumpDown");
	}

	/// <summary>
	/// A lunge attack: the agent is driven straight ahead at 6, 5, 4 and 3 for 0.2 seconds each,
	/// about 3.6 units, then the player takes damage if within 1.6 units, and a final 0.2 seconds
	/// at speed 1 ends the move.
	/// </summary>
	protected virtual IEnumerator JumpMelee (Collider hittingCollider)
	{
		if (currentSolidAction != SolidAction.none)
		{
			yield break;
		}
		
		currentSolidAction = SolidAction.melee;
		
		myNavMeshAgent.Stop();

		if (myAnimator != null)
		{
			myAnimator.SetInteger ("codeNumber", 122);
		}
		
		Vector3 direction = transform.forward;
		// Turning is switched off so the lunge keeps the direction captured above.
		currentSetRotationState = SetRotationState.none;
		
		for (float f = 0; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 6f;
			yield return null;
		}
		
		for (float f = 0; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 5f;
			yield return null;
		}
		
		for (float f = 0; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 4f;
			yield return null;
		}
		
		for (float f = 0; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 3f;
			yield return null;
		}
		
		if (hittingCollider != null && hittingCollider.GetComponent<shooterRoot>() != null)
		{		
			distanceToPlayer = Vector3.Distance (transform.position, one.oneShooterRoot.myTransform.position);
			
			if (distanceToPlayer < 1.6f)
			{	
				one.oneShooterRoot.StartHit (transform.position, 1, 0f, (float)(damageMin) + Random.Range(-(float)(damageRandom),(float)(damageRandom) + 1));
			}
		}

		for (float f = 0; f < 0.2f; f += Time.deltaTime)
		{
			myNavMeshAgent.velocity = direction * 1f;
			yield return null;
		}
		
		if (myAnimator != null)
		{
			myAnimator.SetInteger ("codeNumber", 201);
		}
		
		MobAITrans(currentMobAIState);
		
		currentSolidAction = SolidAction.none;
	}
	
	/// <summary>
	/// Draws the beam from the Microwave child to 1 unit above the target each frame and keeps the
	/// player paralysed while it lasts, refreshing a 2 second debuff every frame; it stops when
	/// isGazeing is cleared.
	/// </summary>
	protected virtual IEnumerator Gaze ()
	{
		isGazeing = true;
		
		LineRenderer thisLineRenderer = transform.FindChild ("Microwave").GetComponent<LineRenderer>();
		thisLineRenderer.renderer.enabled = true;
		thisLineRenderer.particleSystem.Play();
		
		audio.clip = audioClips [2];
		audio.Play ();
		
		while (isGazeing)
		{
			thisLineRenderer.SetPosition (1, thisLineRenderer.transform.InverseTransformPoint (theTarget.position + Vector3.up));
			
			if (theTarget == one.oneShooterRoot.myTransform)
			{
				one.oneShooterRoot.StartDebuff ("effect_paralyze", 2f);
			}
			
			yield return null;
		}
		
		thisLineRenderer.renderer.enabled = false;
		thisLineRenderer.particleSystem.Stop();
		audio.Stop();
	}
	
	/// <summary>
	/// Plays the fall animation and hides the shootable so the mob cannot be targeted; the agent is
	/// switched off a frame later.
	/// </summary>
	protected virtual IEnumerator FakeDead ()
	{
		currentSolidAction = SolidAction.fakeDead;
		myAnimation.CrossFade (fakeDeadAnimationName);
		myShootableObject.gameObject.SetActive (false);
		yield return null;
		myNavMeshAgent.enabled = false;
	}
	
	/// <summary>
	/// A hit that only looks fatal: the mob stumbles back then lunges forward through timed agent
	/// velocities, gets a faster run animation and speed 2.5, then wakes up hostile after 1 second.
	/// </summary>
	protected virtual IEnumerator FakeDeadReally ()
	{
		currentSolidAction = SolidAction.fakeDead;
		myAnimation.CrossFade (fakeDeadAnimationName);
		myShootableObject.gameObject.SetActive (false);
		myShootableObject.LockOffMe ();
		
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit (myShootableObject.MyShotPoint());
		
		myAnimation [fakeDeadAnimationName].speed = 0.5f;
		myNavMeshAgent.velocity = transform.forward * -1;
		yield return new WaitForSeconds (0.2f);
		myNavMeshAgent.velocity = transform.forward * 1;
		yield return new WaitForSeconds (0.2f);
		
		myAnimation [fakeDeadAnimationName].speed = 1;
		myNavMeshAgent.velocity = transform.forward * 3;
		yield return new WaitForSeconds (0.2f);
		myNavMeshAgent.velocity = transform.forward * 2;
		yield return new WaitForSeconds (0.2f);
		
		myNavMeshAgent.Stop ();
		myAnimation [runAnimationName].speed = 3.5f;
		myNavMeshAgent.speed = 2.5f;
		yield return new WaitForSeconds (1f);
		
		StartWakeDead (1f, true);
	}
	
	/// <summary>
	/// The same stumble as FakeDeadReally, but it wakes into a crawl.
	/// </summary>
	protected virtual IEnumerator FakeDeadForCrawl ()
	{
		currentSolidAction = SolidAction.fakeDead;
		myAnimation.CrossFade (fakeDeadAnimationName);
		myShootableObject.gameObject.SetActive (false);
		myShootableObject.LockOffMe ();
		
		theOne.oneThis.oneShooterRoot.Set_effect_simpleHit (myShootableObject.MyShotPoint());
		
		myAnimation [fakeDeadAnimationName].speed = 0.5f;
		myNavMeshAgent.velocity = transform.forward * -1;
		yield return new WaitForSeconds (0.2f);
		myNavMeshAgent.velocity = transform.forward * 1;
		yield return new WaitForSeconds (0.2f);
		
		myAnimation [fakeDeadAnimationName].speed = 1;
		myNavMeshAgent.velocity = transform.forward * 3;
		yield return new WaitForSeconds (0.2f);
		myNavMeshAgent.velocity = transform.forward * 2;
		yield return new WaitForSeconds (0.2f);
		
		myNavMeshAgent.Stop ();
		myAnimation [runAnimationName].speed = 3.5f;
		myNavMeshAgent.speed = 2.5f;
		yield return new WaitForSeconds (1f);
		
		StartWakeCrawl (1f, true);
	}
	
	/// <summary>
	/// Lowers the shot point for a crawler and picks its pace: a 1 in 3 roll, then a 1 in 2 roll,
	/// gives speed 1.5 one time in six; otherwise the first roll failing gives 0.5 two times in
	/// three, and the remaining sixth keeps the current speed.
	/// </summary>
	protected virtual void MakeCrawlZombie ()
	{
		isCrawlZombie = true;
		
		Vector3 position = myShootableObject.transform.localPosition;
		position.z = 1f;
		myShootableObject.transform.localPosition = position;
		
		if (Random.Range (0, 3) == 0)
		{
			if (Random.Range (0, 2) == 0)
			{
				myAnimation [crawlAnimationName].speed = 1.5f;
				myNavMeshAgent.speed = 1.5f;
			}
		}
		else
		{
			myAnimation [crawlAnimationName].speed = 0.5f;
			myNavMeshAgent.speed = 0.5f;
		}
		
		myShootableObject.offset_myShotPoint = Vector3.up * 0.5f;
	}
	
	/// <summary>
	/// Halves neither value but sets both the run animation and the agent to a fixed 0.5.
	/// </summary>
	public void MakeSlowZombie ()
	{
		myAnimation [runAnimationName].speed = 0.5f;
		myNavMeshAgent.speed = 0.5f;
	}
	
	public void StartWakeCrawl (float maxDelay, bool _isInitiallyHostile)
	{
		isInitiallyHostile = _isInitiallyHostile;
		
		StartCoroutine (WakeCrawl (maxDelay));
	}
	
	/// <summary>
	/// Waits a random 0.1 to maxDelay seconds, plays the crawl start at 4 times speed, and 0.1
	/// seconds later makes the mob targetable and moving again, hostile or idle as
	/// isInitiallyHostile says.
	/// </summary>
	protected virtual IEnumerator WakeCrawl (float maxDelay)
	{		
		currentSolidAction = SolidAction.wakeDead;
		
		yield return new WaitForSeconds (Random.Range (0.1f, maxDelay));

		if (shockSceneAudioClip != null)		//	소리 치면 강시
		{
			one.oneShooterRoot.myAudio_effect.PlayOneShot (shockSceneAudioClip, 1f);
		}

		myAnimation [startcrawlAnimationName].speed = 4;
		myAnimation.CrossFade (startcrawlAnimationName);
		
		myAnimation [crawlAnimationName].speed = 4;
		
		yield return new WaitForSeconds (0.1f);
		
		myShootableObject.gameObject.SetActive (true);
		myNavMeshAgent.enabled = true;
		
		if (isInitiallyHostile)
		{
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			
			MobAITrans (MobAIState.a2OutToIn);
		}
		else
		{
			MobAITrans (MobAIState.a0Stay);
		}
		
		currentSolidAction = SolidAction.none;
	}
	
	public void StartWakeDead (float maxDelay, bool _isInitiallyHostile)
	{
		isInitiallyHostile = _isInitiallyHostile;
		
		StartCoroutine (WakeDead (maxDelay));
	}
	
	/// <summary>
	/// Like WakeCrawl, but plays the stand-up animation and waits 1 second before the mob becomes
	/// targetable again.
	/// </summary>
	protected virtual IEnumerator WakeDead (float maxDelay)
	{
		currentSolidAction = SolidAction.wakeDead;
		yield return new WaitForSeconds (Random.Range (0.1f, maxDelay));

		if (shockSceneAudioClip != null)		//	소리 치면 강시
		{
			one.oneShooterRoot.myAudio_effect.PlayOneShot (shockSceneAudioClip, 1f);
		}
		
		myAnimation.CrossFade (wakeDeadAnimationName);
		myAnimation [crawlAnimationName].speed = 4;
		yield return new WaitForSeconds (1f);
		
		myShootableObject.gameObject.SetActive (true);
		myNavMeshAgent.enabled = true;
		
		if (isInitiallyHostile)
		{
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;

			MobAITrans (MobAIState.a2OutToIn);
		}
		else
		{
			MobAITrans (MobAIState.a0Stay);
		}
		
		currentSolidAction = SolidAction.none;
	}
	
	/// <summary>
	/// Throws a corpse upward with a random horizontal push while a black magic effect follows it.
	/// While the chest bone is above y = 1 it is nudged to stay 2 to 4 units from where it started;
	/// then it is held still, and it either falls out of the world and is destroyed, stays a corpse
	/// if the Leviathan's health is below 1, or stands up hostile.
	/// </summary>
	public IEnumerator ThrowCorpse ()
	{
		yield return new WaitForEndOfFrame ();
		
		StartCoroutine (FakeDead ());
		
		myAnimation.enabled = false;
		
		myShootableObject.gameObject.SetActive (false);
		
		if (myRagdollControl != null) myRagdollControl.MakeCorpse ();
		
		myShootableObject.LockOffMe ();
		
		Vector3 origin = transform.position;
		origin.y = 0;
		
		Vector3 randomDirection = Random.onUnitSphere;
		randomDirection.y = 0;
		randomDirection.Normalize ();
		randomDirection.y = 1;
		// With y set to 1 after normalising, the 25 velocity change launches the body 25 up and 25
		// sideways.
		pushableRagdollBones [0].AddForce (randomDirection * 25f, ForceMode.VelocityChange);
		
		GameObject effect_blackMagic = Instantiate (one.gos [24]) as GameObject;
		effect_blackMagic.GetComponent<SimpleFollow>().theTarget = pushableRagdollBones [0].transform;
		effect_blackMagic.SetActive (true);
		
		yield return new WaitForSeconds (0.5f);
		
		while (pushableRagdollBones [0].position.y > 1)
		{
			Vector3 current = pushableRagdollBones [0].position;
			current.y = 0;
			
			Vector3 direction = current - origin;	
			direction.y = 0;
			direction.Normalize ();
			
			if (Vector3.Distance (origin, current) < 2f)
			{
				pushableRagdollBones [0].AddForce (direction * 2, ForceMode.Acceleration);
			}
			
			if (Vector3.Distance (origin, current) > 4f)
			{
				pushableRagdollBones [0].AddForce (-direction * 2, ForceMode.Acceleration);
			}
			
			yield return new WaitForEndOfFrame ();
		}
		
		for (float f = 0; f < 0.5f; f += Time.deltaTime)
		{
			for (int i = 0; i < pushableRagdollBones.Length; i++)
			{
				pushableRagdollBones [i].velocity = Vector3.zero;
			}
			
			yield return new WaitForEndOfFrame ();
		}
		
		yield return new WaitForSeconds (1f);
		
		// A bone below ground still moving faster than 1 is taken as lost, so the mob is killed
		// and destroyed.
		if (pushableRagdollBones [0].position.y < 0)
		{
			if (pushableRagdollBones [0].velocity.magnitude > 1f)
			{
				effect_blackMagic.particleSystem.Stop ();
				
				yield return new WaitForSeconds (2f);
				
				Die ();
				
				Destroy (effect_blackMagic);
				Destroy (gameObject);
				
				yield break;
			}
		}
		
		if ((float)one.oneShooterRoot.goLeviathan.GetComponent <Leviathan>().hitPoint < 1f)
		{
			effect_blackMagic.particleSystem.Stop ();
			
			yield return new WaitForSeconds (1f);
			
			Destroy (effect_blackMagic);
		}
		else
		{
			////////////////////////////////////////////////////////////////////////////////
			
			transform.position = pushableRagdollBones [0].position;
			
			Vector3 chestPosition = pushableRagdollBones [0].position;
			chestPosition.y = 0;
			Vector3 headPosition = pushableRagdollBones [1].position;
			headPosition.y = 0;
			
			Quaternion toRotation = Quaternion.LookRotation (headPosition - chestPosition);
			transform.rotation = toRotation;
			
			if (myNavMeshAgent != null)
			{
				myNavMeshAgent.enabled = true;
			}
			
			myAnimation.enabled = true;
			
			if (myRagdollControl != null) myRagdollControl.MakeMonster ();
			
			currentSolidAction = SolidAction.fakeDead;
			
			StartWakeDead (0.1f, true);
			
			yield return new WaitForSeconds (1f);
			
			effect_blackMagic.particleSystem.Stop ();
			
			yield return new WaitForSeconds (1f);
			
			Destroy (effect_blackMagic);
			
			
			////////////////////////////////////////////////////////////////////////////////
		}
	}

	/// <summary>
	/// For half a second, holds the model on the ground and grows its scale toward 35 through
	/// SmoothStep with t = 0.18 each frame, clamped to 30; from scale 1 the first frame gives about
	/// 3.9. It then fixes the scale at 30 and clears m_bFixed.
	/// </summary>
	public virtual IEnumerator FixedSky ()
	{
		Vector3 pPos = myCharaModelTransform.transform.position;
		Vector3 stScale = myCharaModelTransform.transform.localScale;
		float fDownSpeed = 1.0f;
		
		for (float f = 0; f < 0.5f; f += Time.deltaTime)
		{
			pPos.y = 0.0f;
			stScale.x = Mathf.SmoothStep (stScale.x, 35.0f, 0.18f);
			if (stScale.x > 30.0f)
			{
				stScale.x = 30.0f;
			}
			stScale.y = stScale.x;
			stScale.z = stScale.x;

			myCharaModelTransform.transform.localScale = stScale;
			myCharaModelTransform.transform.position = pPos;
			
			yield return null;
		}
		
		stScale.x = 30.0f;
		stScale.y = stScale.x;
		stScale.z = stScale.x;
		myCharaModelTransform.transform.localScale = stScale;
		
		pPos.y = 0.0f;
		myCharaModelTransform.transform.position = pPos;
		
		m_bFixed = false;
	}

	/// <summary>
	/// Lowers the mob to the ground with the agent off and dropping set, so hits and deaths wait
	/// until it lands. The per-frame step grows by a tenth of deltaTime each frame, about 0.1 units
	/// per frame after one second; on landing it snaps to y = 0, shakes the screen, re-enables the
	/// agent and clears the queue number.
	/// </summary>
	internal IEnumerator Drop ()
	{
		Debug.Log ("Drop!");

		dropping = true;

		myNavMeshAgent.enabled = false;

		Vector3 CheckPosition = new Vector3 (transform.position.x, transform.position.y + 0.2f, transform.position.z);
		
		float droptime = 0;
		
		while (transform.position.y > 0.2f)
		{
			droptime += Time.deltaTime/10f;
			
			Vector3 nPosition = new Vector3 (transform.position.x, transform.position.y - droptime, transform.position.z);
			transform.position = nPosition;
			yield return null;
		}

		audio.PlayOneShot (one.oneShooterRoot.audioClips [5]);
		StartCoroutine (theOne.oneThis.oneShooterRoot.ShakeScreen (0.4f , 0.2f));

		Vector3 NewPosition = new Vector3 (transform.position.x, 0, transform.position.z);
		transform.position = NewPosition;
		myNavMeshAgent.enabled = true;

		dropping = false;
		myDropQueue = 0;

		yield break;
	}
}
