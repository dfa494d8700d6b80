/*
 * Holds the player shooter's state in one partial MonoBehaviour: obscured stats and progress
 * values, touch and joystick latches, UI and camera references, Steam callback slots, and the
 * flags that drive shooting, sneaking, debuffs and menus. Awake caches this transform and the
 * camera rig, which the other methods rely on. SetMySBPC swaps in a character model: it removes
 * any existing one, instantiates the chosen prefab under this transform, resets the three shoot
 * modes, points the camera root and head aim pivot at the model's chest bone, and then calls
 * SetParameters. RemoveMySBPC undoes that targeting before destroying the model.
 */
using UnityEngine; 
using System; 
using System.Collections; 
using System.Collections.Generic; 
using CodeStage.AntiCheat.ObscuredTypes;
using Steamworks;

public partial class shooterRoot: MonoBehaviour 
{ 
	private string titleSceneName;

	public string VersionNumber;
	
	/// <summary>
	/// Values of the Obscured types convert implicitly to and from plain bool, int, float and
	/// string, so they are assigned here like ordinary fields.
	/// </summary>
	internal ObscuredBool StartPatch = false;
	
	/// <summary>
	/// Starts true, while useGoogleDocsCheck below starts false.
	/// </summary>
	private ObscuredBool useAppLicense = true;

	private ObscuredBool useGoogleDocsCheck = false;

	public Achievements Achievement;
	
	public UISplashScreen SplashScreen;
	
	public GameObject OptionMenuObject;
	public GameObject ResetCheck;
	public GameObject CheckBoxObject;
	public GameObject ScreenShotObject;
	public GameObject AskAbyssStart;
	public GameObject LevelUpEffect;
	public GameObject CheatButton;
	
	internal int MenuDepth;
	internal bool DisplayOptionMenu;
	internal ENUMgameMode GameMode;
	internal bool CheatMenu;
	internal bool OptionMenu;
	internal int doSneakTutorial;
	internal int NowStageLevel;
	internal bool HardMode;
	
	/// <summary>
	/// Public, so its starting value comes from the Inspector rather than from this declaration.
	/// </summary>
	public ObscuredString RunCode;
	
	public theOne one;
	
	/// <summary>
	/// Keeps at most one model as a child, because any earlier mySBPC is removed first. An index
	/// outside theSBPCs throws IndexOutOfRangeException before anything is instantiated.
	/// </summary>
	private void SetMySBPC(int number)
	{
		// RemoveMySBPC does no null check of its own, so this guard is what makes the first call,
		// with no model yet, safe.
		if(mySBPC != null)
			RemoveMySBPC();
		
		// The model spawns at this object's position and rotation, so it appears aligned with the
		// controller. If the prefab is not a GameObject, the `as` cast gives null and the next
		// line throws.
		GameObject spbc = Instantiate(theSBPCs[number], myTransform.position, myTransform.rotation) as GameObject;
		// Parenting to myTransform makes the model follow the controller's movement from then on.
		spbc.transform.parent = myTransform;
		
		// The prefab must carry an SBPC component; otherwise mySBPC is null and the later calls
		// through it throw.
		mySBPC = spbc.GetComponent<SBPC>();
		
		SaveDefaultMaterials();
		
		mySBPC.myRagdollControl.MakeMonster();
		
		// Indices 0, 1 and 2 are each set with true and two zeros, so every shoot mode starts from
		// the same state whenever a model is swapped in.
		SetShootMode(0, true, 0, 0);
		SetShootMode(1, true, 0, 0);
		SetShootMode(2, true, 0, 0);
		
		// Both followers track the chest bone of the new model. RemoveMySBPC puts them back on
		// myTransform and transform_ShootPivot, so the two methods must stay symmetric.
		followingCameraRoot.theTarget = mySBPC.chestBoneTransform;
		// The head aim pivot's parent must have a SimpleFollow component, or GetComponent returns
		// null and this line throws.
		rapvH.transform.parent.GetComponent<SimpleFollow>().theTarget = mySBPC.chestBoneTransform;
		
		
		// Runs last, after the model, shoot modes and camera targets are in place.
		SetParameters();
	}
	
	/// <summary>
	/// Callers must make sure mySBPC is non-null; SetMySBPC checks this before calling.
	/// </summary>
	private void RemoveMySBPC()
	{
		// Retargeting comes before Destroy so neither follower keeps pointing at a bone of the
		// removed model.
		followingCameraRoot.theTarget = myTransform;
		rapvH.transform.parent.GetComponent<SimpleFollow>().theTarget = transform_ShootPivot;
		
		// Unity's Destroy takes effect at the end of the frame, so the model still exists for the
		// rest of this frame.
		Destroy((mySBPC.gameObject));
		System.GC.Collect();

		// Clearing the field makes the next SetMySBPC skip removal and go straight to
		// instantiating.
		mySBPC = null;
		// Runs after the field is cleared, so this component no longer holds a reference to the
		// model.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Must be started with StartCoroutine. It copies Valid into LicenseCheck only when Valid is
	/// true and never sets it back to false. The one-second wait is the coroutine's last step, so
	/// nothing runs after it.
	/// </summary>
	private IEnumerator QuitTimer()
	{
		if(Valid)
			LicenseCheck = true;
		
		yield return new WaitForSeconds(1.0f);
	}

	/// <summary>
	/// Set to 46 here.
	/// </summary>
	internal ObscuredInt MAX_STAGE = 46; 
	
	internal ObscuredBool Inv = false; 
	
	/// <summary>
	/// Language defaults to the name "Korean" with code 0; the two fields are set separately and
	/// are not tied together in this code.
	/// </summary>
	internal string LanguageName = "Korean"; 
	internal ObscuredInt LanguageCode = 0; 
	
	internal ObscuredInt GraphicOption = 0; 
	internal ObscuredInt TextureSize = 2; 
	internal ObscuredInt OnlineService = 1; 
	internal ObscuredBool UseOnlineSave = true;
	
	public ObscuredBool Valid = false; 
	public ObscuredBool LicenseCheck = false; 
	
	internal ObscuredInt SaveIndex = 1;
	internal ObscuredInt Damage = 0; 
	internal ObscuredInt Accuracy = 0; 
	internal ObscuredInt Armor = 0; 
	internal ObscuredInt Speed = 0; 
	internal ObscuredInt DemonHeart = 0; 
	internal ObscuredInt Continue = 1; 
	/// <summary>
	/// AbyssLevel starts one above AbyssStart, Best and Saved, which all start at 50: 51 against
	/// 50.
	/// </summary>
	internal ObscuredInt AbyssStart = 50; 
	internal ObscuredInt AbyssLevel = 51; 
	internal ObscuredInt BestAbyssLevel = 50; 
	internal ObscuredInt SavedAbyssLevel = 50; 
	internal ObscuredFloat RealDamage = 0; 
	internal ObscuredFloat RealAccuracy = 0; 
	internal ObscuredInt RealMaxHP = 0; 
	/// <summary>
	/// RealSpeed starts at 1 while RealDamage, RealAccuracy and RealMaxHP start at 0.
	/// </summary>
	internal ObscuredFloat RealSpeed = 1; 
	
	internal ObscuredInt ContinueCount = 0; 
	internal ObscuredInt AbyssScore = 0; 
	internal ObscuredInt AbyssBestScore = 0; 
	internal ObscuredFloat StartTime = 0; 
	
	internal Vector3 FragPosition = new Vector3(0,0,0);	

	internal ObscuredInt nowStageNumber = 0; 
	/// <summary>
	/// Starts at 6.
	/// </summary>
	internal ObscuredInt rescueCount = 6; 
	
	/// <summary>
	/// -1 is the starting value for each latch; Unity touch fingerId values begin at 0, so -1
	/// matches no touch.
	/// </summary>
	internal int latchingFingerL = -1;
	internal int latchingFingerR = -1;
	internal int latchingFingerGrenade = -1;
	
	internal ObscuredInt MeleeEvent = 0;
	
	internal int ImHit; 
	internal int GrenadeUsed; 
	
	private float wi;
	
	private float hei;

	private string nowStageName; 
	internal Transform myTransform; 
	private CharacterController charaCon;
	private LineRenderer myLineRenderer;
	
	internal bool GoogleLoggedIn = false; 
	
	Vector3 LastMoveDirection = Vector3.forward;
	internal Vector3 moveDirection = Vector3.forward;
	
	internal string playingActionName = string.Empty;
	Vector2 padingScreenPoint = Vector2.zero;

	public SBPC mySBPC;
  
	internal bool mustCloseCoroutine;
	
	/// <summary>
	/// Starts at 1; hitPointMax and the other f-prefixed values below have no initializer and so
	/// start at 0.
	/// </summary>
	internal ObscuredFloat hitPoint = 1;
	
	private float MissionPlayTime; 
	private bool SaveLoaded = false; 
	
	internal int DoLatching;
	
	bool MeleeShoot = false;
	
	Vector2 latchingScreenPointGrenade;

	// about AEP
	public LayerMask[] layerMasks; 
	/// <summary>
	/// Starts true, unlike most flags here, which default to false.
	/// </summary>
	private bool myAEPIsOn = true; 
	
	private bool OutOfStage = true; 
	private float buttonACool = 1;
	private float KickCool = 1;
	
	// about shoot direction 
	internal Transform transform_ShootPivot; 
	
	internal bool isShootMode = true; 
	
	private bool isShootModeHead = true; 
	private bool isShootModeLeft = true; 
	private bool isShootModeRight = true; 
	
	internal AimPoint apH; 
	internal AimPoint apL; 
	internal AimPoint apR; 
	
	internal RealAimPointPivot rapvH; 
	internal RealAimPointPivot rapvL; 
	internal RealAimPointPivot rapvR; 
	
	private bool nextLockOnIsLeft; // count for "lock on" rotation. 
	private bool nextLatchIsLeft; 
	private float timeOfLastLatch = 0; 
	
	// about fragtonade 
	Vector3 fragPoint = Vector3.zero; 
	float fragCool = 1.0f;
	
	// about anti-sneak 
	private float sneakCool = 1;

	// about others 
	private float[] timesOfLastNewTouches;
	private bool SneakTouched = false; 

	internal bool isMobilePlatform;
	
	// about virtual joy stick 
	internal float joyLSize=0.14f; 
	
	private int KeyEvent; 
	
	internal ObscuredFloat moveSpeed;
	private bool moveSpeedIsOutControlled = false;
	
	private bool moveDirectionIsOutControlled;
	internal bool lookingRotationIsOutControlled;
	
	internal Vector3 moveDirection_input; 
	internal float moveSpeed_input;
	private Vector3 moveOtherForce;
	internal Transform DashTarget;

	internal int MobSpawnQueue = 0;
	internal int MobDropQueue = 0;
	
	internal ObscuredInt KillCounter=0; 
	
	internal bool isRescueMode; 
	
	/// <summary>
	/// Starts at -10 instead of 0, so it lies before any Time.time value, since Time.time begins at
	/// 0.
	/// </summary>
	private float timeOf_lastCrime=-10; 
	
	internal Vector2 joyLposition;
	internal Vector2 joyRposition;
	internal bool isJoyStickPadding;
	private float joyRPushedTime;
	
	internal bool isRotateAfterAction;
	internal Quaternion RotateAfterAction;
	internal bool RotatingCamera;
	
	/// <summary>
	/// Starts at 1 while holdShootDuration and holdShootRate default to 0.
	/// </summary>
	internal float holdShootDistanceFactor = 1;
	internal ObscuredFloat hitPointMax;
	internal ObscuredFloat addHP;
	internal ObscuredFloat fHitPointMax;
	internal ObscuredFloat fShootAccuracyBase;
	internal ObscuredFloat fHealthRecovery;
	internal ObscuredFloat fMoveSpeedBase;
	internal ObscuredFloat fNoiseReduce;
	
	UISprite myHPUIFilledSprite;
	
	private StringLabel myHPStringLabel;
	
	internal UISprite hpUIFill;
	internal UILabel hpUILabel;
	
	UISprite myAEPUIFilledSprite;
	
	UISprite myAEPUIFilledSprite2;
	
	SpotSprite myAEPSpotSprite;
	
	StringLabel myBulletsStringLabel;

	public StringLabel myCrossLabel;

	public StringLabel myScoreLabel;
	
	public UISprite myCrossFill;	
	
	public GameObject DashTargetIcon;
	
	Transform ring_noiseRange;
	Transform ring_moveDirection;
	Transform ring_shootDirection;
	
	internal AudioSource myAudio_effect; 
	internal AudioSource myAudio_BGM; 
	
	public AudioClip[] audioClips; 
	
	public GUIStyle testGUIStyle; 
	public GUIStyle testBGUIStyle; 
	
	internal bool isDead = false; 
	
	private bool isQuickNext = false; 
	private bool isPlayAgain = false; 
	private bool ClearMenuEnd; 
	
	// about footstep sound 
	private float timeTo_footstep = 0; 

	float fallSpeed = 0; 
	float timeTo_stopExceptionalFalling = 0; 

	internal bool DisableContinue; 
	internal int codeNumberOfAnimator = 0; 
	internal bool isTumbleing; 
	
	internal bool isWallMode; 
	private float timeOf_startWallMode; 

	private bool isFalling; 
	
	internal bool isSneakMode; 
	internal bool isSneakDisabled; 
	private bool isSneakCheatMode; 
	
	internal bool isShootDisabled; 
	internal bool isShootDisabledB; 
	internal bool isShootDisabledC; 
	
	private bool isSetShootModeHeading; 
	private bool isSetShootModeLefting = false; 
	private bool isSetShootModeRighting = false; 

	internal bool isMoving; 
	
	internal ObscuredInt StageLimit;  
	internal ObscuredInt kills;
	
	public GUITexture flashScreen; 
	
	private float reverseHandTimer=0; 
	private float timeDelayToSwapHand=0; 
	
	internal ObscuredFloat noiseRange; 
	internal ObscuredFloat wannaNoiseRange; 

	// about grenade (or FragTornade) 
	public GameObject grenade_ob1; 
	
	public GameObject fragRing; 
	private bool isFragMode; 
	
	public GameObject droneBomb_ob0; 
	
	internal bool isDistorted; 
	private bool isDistortedPerfectly; 
	
	public Material material_distortion; 
	
	/// <summary>
	/// Two-dimensional and unassigned here, so it is null until filled.
	/// </summary>
	private Material[,] myDefaultMaterials; 
	
	private int modifyBumpAmt=0; 
	private float timeTo_resetModifyBumpAmt=0; 
	
	private float velocityToMecanim; 
	private float velocityToMecanim_ing; 
	
	private float movingAngleToAnimator=0; 
	private float movingAngleToAnimator_ing=0; 
	
	Quaternion goingRotationOfCharaCon; 
	
	private int chatCount; 
	
	internal ObscuredInt bulletsCount; 
	internal ObscuredInt maxBullet;
	
	internal ObscuredInt grenadesCount; 
	internal StringLabel grenadesCountStringLabel; 
	
	UISprite BulletUIFilledSprite;
	
	UISprite fragCoolUIFilledSprite;
	SpotSprite fragCoolSpotSprite;
	
	UISprite sneakCoolUIFilledSprite;
	SpotSprite sneakCoolSpotSprite;
	
	public GameObject spotSprite_spotA;
	public GameObject spotSprite_spotB;
	
	public GameObject spotSprite_fingerA;
	
	private UILabel FalseLabel; 
	
	private int previousBGM; 
	private float previousBGMTime; 
	
	private bool isUsePickPositionMove; 
	
	internal bool isInputable;
	internal bool isOnStage;
	internal bool GameCleared = false;
	
	internal float timeOf_lastWatched; 
	
	internal Mob meleeMob; 
	
	internal int HitExplosion =0; 
	
	internal bool isHoldShoot; 
	
	public GameObject[] theSBPCs; 
	
	internal int currentSBPCNumber; 
	
	public GameObject CenterRing; 
	
	internal ChatOnlyEvent thisChatOnlyEvent; 
	
	internal MonoBehaviour externalAutoPlay; 
	internal string externalAutoPlayName; 
	
	internal bool DontStopEnding = false; 
	
	internal bool usingController = false; 
	private GameObject PadIcons; 

	internal int LandMineCount = 0; 
	internal int SeenDrone = 0; 
	internal int LaserCount = 0; 
	internal int OpenDoorCount = 0; 

	private string[] stagePhaseSet; 
	private int stagePhaseNumber; 
	
	internal bool isImmortal = false; 

	/// <summary>
	/// The Steamworks.NET leaderboard handles, callbacks and call results below have no initializer
	/// and stay null until assigned elsewhere.
	/// </summary>
	private Steamworks.SteamLeaderboard_t m_SteamLeaderboard;
	private Steamworks.SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
	protected Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_GameOverlayActivated;

	protected Steamworks.Callback<Steamworks.UserStatsReceived_t> m_UserStatsReceived;
	protected Steamworks.Callback<Steamworks.UserStatsStored_t> m_UserStatsStored;
	protected Steamworks.Callback<Steamworks.UserAchievementStored_t> m_UserAchievementStored;
	
	private Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> LeaderboardFindResult;
	private Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t> LeaderboardScoresDownloaded;
	private Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;
	private Steamworks.CallResult<Steamworks.LeaderboardUGCSet_t> LeaderboardUGCSet;

	private Steamworks.CGameID m_GameID;

	internal string[] pvpNames;
	
	internal int[] pvpLevels;
	
	private bool isDungeon; 
	
	internal ObscuredInt stageLevelLimit;  
	internal ObscuredInt theLevel; 
	internal ObscuredInt experiencePoint; 
	
	private float meleeDamage; 
	private int karmaPoint; 
	
	private StringLabel LvStringLabel;
	private UISprite LvFilledSprite;
	
	private bool isGuilty; 
	private int karmaPenaltyPoint; 
	
	/// <summary>
	/// Keeps the handle of a started coroutine so it can be referred to later; null until assigned.
	/// </summary>
	private Coroutine GenerateHP; 

	private bool TriggeredL; 
	private bool TriggeredR; 
	
	// about camera (almost about camera root)
	internal Transform cameraPivot;
	internal bool cameraPivotisOutControlled = false; 
	internal float cameraPivotRotateSpeed = 0; 
	private bool cameraPivotMustRotateUp = false;
	private bool cameraPivotMustRotateDown = false;
	
	internal Transform cameraCenter;
	
	internal float cameraCenterDistance = 0; 
	
	private CameraTilt theCameraTilt;
	
	internal SimpleFollow followingCameraRoot;
	internal bool followingCameraRootIsOutControlled = false; 

	internal string debugMessage; 
	
	private float debug_heapOfDeltaTimes = 0; 
	private short debug_addCountOfDeltaTimes=0; 

	internal bool isHoldShootDamage;
	internal float holdShootDuration; 
	internal float holdShootRate; 
	
	/// <summary>
	/// Uses the same -1 starting value as the latchingFinger fields, so no touch id matches it at
	/// first.
	/// </summary>
	private int holdShootFingerId = -1; 
	
	Vector3 pickMoveDirection = Vector3.zero; 
	float pickMoveTime = 0; 
	
	private bool isDoOtherForceing = false; 
	private Vector3[] forces_DoOtherForce; 
	private float[] times_DoOtherForce; 

	// about fragtornado 
	private Vector3 fragVelocity = Vector3.zero; 
	private float fragReachTime; 

	// about debuff process 
	internal bool isDebuffed = false; 
	
	/// <summary>
	/// Red with alpha 0, so fully transparent if used as it is; lineStartColorInt next to it starts
	/// at 2.
	/// </summary>
	Color lineStartColor = new Color(1,0,0,0); 
	int lineStartColorInt = 2; 
	
	private float timeToStopDebuff; 
	private string effectName_Debuff; 
	
	internal float debuffFlameDamage=0; 
	internal float debuffFlameDestinyDamage=0; 
	internal float BleedingCounter = 0; 
	internal float debuffBleedingDamage=0; 
	internal float ParalyzeCounter = 0; 
	internal bool isParalized = false; 

	internal float debuffGolamFlameDamage=0; 
	
	// about screen point 
	private Vector3 screenPoint_FragReal; 
	private Vector3 fragPoint_FragReal; 
	
	// about posions 
	private Vector3 position_PlaceClaymore; 

	// about melee attack 
	private sbyte meleeBState; 
	/// <summary>
	/// Starts at 3 while meleeBState defaults to 0, so the two differ from the first frame.
	/// </summary>
	private sbyte lastMeleeBState = 3; 
	
	private Transform meleeBMob; 
	private Mob lastMeleeBMob; 
	
	// about gameover menu 
	private sbyte gameOverMenuState = -1; 
	
	// about pause menu 
	private sbyte pauseMenuState = -1; 
	
	// about cheat menu 
	private int cheatMenuNumber = -1; 
	
	// about option menu 
	private int optionMenuNumber = -1; 
	
	private float buttonMPressingTime;
	private bool buttonMIsPressed;
	
	private Transform target_DashAttack;
	
	// about spawn gate 
	internal MobSpawnGate closingSpawnGate; 
	
	private GameObject effect_closingSpawnGate; 

	// about hidable
	internal MvO_Barrel theHidable; 
	internal bool isWellHidden; 
	
	internal UIFollowTarget testHidableUIFollowTarget; 
	
	// about under tree 
	internal bool underTree; 
	
	private Vector3 centerOfPower_KnockBack; 
	private float power_KnockBack; 
	
	// about beast boom 
	private float biteDuration_BoomUpByBeast; 
	private Vector3 throwDirection_BoomUpByBeast; 
	
	// about vibration 
	private bool isVibrate; 
	
	private Vector3 attackerPosition_HitNormal; 
	private Vector3 centerOfPower_HitKnockBack; 
	private float power_HitKnockBack; 
	
	private Vector3 centerOfPower_KnockDown; 
	private float power_KnockDown; 
	
	private Vector3 pushDirection_HitByBeastRush; 
	
	// about Noheal;
	private bool isNoHeal; 
	private float timeToRegenerateHPAgain = 0; 

	internal bool inFaint; 
	
	private int myLifeCount = 0; 

	internal Gun killMeGun; 

	// about deep water
	private bool isDrown; 

	// about BGM fade in
	private byte count_BGMFadeIn = 0;
	
	// about leviathan
	internal GameObject goLeviathan; 
	internal GameObject goLeviathanWarningFish; 
	private bool isLeviathanShowTime=false; 
	
	// about Scouter
	internal Scouter myScouter; 
	
	// about swap camera root anchor
	private float timeTo_SwapCameraRootAnchor = 0; 
	
	// about screen cover
	internal UISprite screenCover;
	
	// about black screen
	private float toAlpha_BlackScreen=0;
	private float speed_BlackScreen=0;
	
	// about ui mods 
	internal StringLabel Quest; 
	
	// about get item comment
	private string getItemIconName;
	private string getItemQuantityText;
	private string getItemComment;
	private int getItemSoundNumber; 
	
	// about popup message label
	private UILabel popupMessage; 
	
	// about NGUIPanels
	internal NGUIPanel panel__Public;
	internal NGUIPanel panel__Play;  
	internal NGUIPanel panel_TitleMenuA;
	internal NGUIPanel panel_TitleMenuB;
	internal NGUIPanel panel_GameOverMenu;
	private NGUIPanel panel_PauseMenu;
	internal NGUIPanel jtjPanel;

	// about aim point 
	public UISprite AimRing; 

	// about shoot point
	public UISprite ShootRing; 

	// about LockOn
	public Click_Beat LockOnRing; 

	// about sub menus
	internal SpotSprite currentSubMenuButton;
	private SpotSprite currentSubMenuPreview=null;

	// about testing stage 
	private bool isTestButton;
	private string playSceneName;

	public GameObject[] testGOs; 
	
	// about jtj
	private int chatterNumber = 0; 

	public string[] texts;
	public bool isSkipTutorialMessage=false; 
	private TypewriterEffectB talkLabelEffect; 
	
	private int RecentChatterNumer; 
	
	private StringStore chatData; 
	
	public Color color_agentChatColor; 
	
	public Color color_operaterChatColor; 

	private bool isTumbleTesting; 
	internal bool isLockOnTesting; 
	private bool isFragTesting; 
	internal Transform fragTestTargetTransform; 
	private bool isHideInObjectTesting; 
	private bool isSneakTesting; 
	private bool isKickTesting; 
	
	// about tutorial
	private bool onTutorial;

	private string autoPlayCodeB = string.Empty; 
	public Coroutine checkKills; 
	public Coroutine checkKeys;
	public Coroutine checkSwitchs;
	public Coroutine checkGates;

	private ExternalAutoPlay autoPlayCodeD; 
	
	private bool key0MessageIsDone = false; 
	private bool key1MessageIsDone = false; 

	/// <summary>
	/// Public, so it can be set from the Inspector, unlike the internal auto-play flags below,
	/// which all start false.
	/// </summary>
	public bool isAllSkipping = false; 

	internal bool isAutoPlaying = false; 

	internal bool isAutoPlaySkipping = false; 

	internal bool isAutoPlayAuto = false; 

	internal bool isAutoPlayVerySkipping = false; 
	
	internal bool mustStopMobs; 
	
	internal Effect_glowSomethingB effect_glowSomething;
	
	public Vector3[] positionsForAutoPlay; 
	
	internal bool isFoundOneOfNiceBoat=false; 
	
	/// <summary>
	/// Byte counters, so each holds 0 to 255 and wraps around past 255 in unchecked arithmetic.
	/// </summary>
	internal byte haveKeysCount=0; 
	internal byte mustHaveKeysCount=0; 
	
	internal bool isKeepOutControl=false; 

	/// <summary>
	/// Runs before Start, so myTransform and the camera references exist for later methods. The
	/// scene needs an active object named "CameraRoot" with a child "CameraPivot"; otherwise
	/// GameObject.Find or Transform.Find returns null and the chained calls throw.
	/// </summary>
	private void Awake () 
	{ 
		// Cached once; SetMySBPC and RemoveMySBPC use it as the spawn point, parent and default
		// camera target.
		myTransform = transform; 
		
		// setup cameraPivot 
		cameraPivot = GameObject.Find("CameraRoot").transform.Find("CameraPivot"); 
		
		// Transform.Find with a slash-separated path walks nested children, so CameraCenter must
		// sit exactly under TiltX, then TiltY, below the pivot.
		cameraCenter = cameraPivot.transform.Find("TiltX/TiltY/CameraCenter"); 
		
		// The pivot's parent is the CameraRoot object found above, so its SimpleFollow is the
		// follower that SetMySBPC retargets to the chest bone.
		followingCameraRoot = cameraPivot.parent.GetComponent<SimpleFollow>(); 
		// GetComponentInChildren also checks cameraPivot itself and returns the first active
		// CameraTilt it finds, or null.
		theCameraTilt = cameraPivot.GetComponentInChildren<CameraTilt>(); 
	} 
} 
