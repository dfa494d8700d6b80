/*
 * Runs a tower boss fight in Unity: the boss climbs a spiral stair tower that is built piece by
 * piece ahead of the player, and the player climbs after it. Start picks the stair and
 * falling-block tables, starts Construct to add stairs and wall rings in passes as the player
 * rises, and starts a repeating rescan of wall meshes for laser decals. Run starts PlayOpen, the
 * intro, which hands off to Play, the climb-and-attack loop that drives the Animator through its
 * "codeNumber" integer and ends in Die. Each frame Update passes the player's best height to the
 * scripted falling blocks and keeps the camera pivot on the player unless a sequence has set
 * isOut_elevatorCameraPivot. The shared directionTool transform is given its rotation right before
 * each read, with no yield in between.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Relies on scene objects found by name (directionTool, TextDatas, BetweenPosition, Events,
/// Directional light, ZelevatorDecalControlB); each lookup fails with a null reference if its
/// object is absent.
/// </summary>
public class BossZelevator : MonoBehaviour {

	shooterRoot shrt;
	
	/// <summary>
	/// Static handle set in Start and cleared in OnDestroy, so other code sees null before Start
	/// runs and after the boss is destroyed.
	/// </summary>
	public static BossZelevator oneThis;
	
// implementation ---------------------------------
	public Animator	myAnimator;
	internal HeadLookController myHLC;
	public ShootableObject[] myShootableObjects;
	public Transform[] myHands;
	public AudioSource myAudio;
	public AudioClip[] audioClips;
	/// <summary>
	/// Current health, clamped at 0 by HitByGun; Play polls it to decide when the boss goes down.
	/// </summary>
	internal float hitPoint;
	internal float hitPointMax;
	internal UISprite myHPUIFill;
	internal UILabel myHPUILabel;
	bool isStopMoveUp;
	/// <summary>
	/// Guard shared by RotateMe and RotateJump: set before their first yield and cleared at their
	/// end, so only one turn runs at a time, and Play will not switch on the big laser while it is
	/// set.
	/// </summary>
	bool isRotateMeing;
	DecalControl decalControl;
	DecalControl decalControlB;
	public GameObject tallCollider;
	public BossZelevatorBottom bottomSet;
	public GameObject[] stair0s;
	public GameObject[] wall0s;
	public Transform stairsParent;
	public Transform wallsParent;
	
	/// <summary>
	/// Snapshot of the MeshFilters under wallsParent, rescanned every 4 seconds because Construct
	/// keeps adding walls; an entry can read as null if its wall is destroyed between rescans, and
	/// BigLaserDecal skips those.
	/// </summary>
	MeshFilter[] wallMeshs;
	
	/// <summary>
	/// Top cap that Construct builds once stairs and walls both reach the top; LidBreak exits while
	/// it is null.
	/// </summary>
	GameObject lid;
	/// <summary>
	/// Hits left before LidBreak opens the lid; each call removes one, so the eighth call opens it.
	/// </summary>
	int lidHitPoint = 8;
	
// construct
	internal Vector3[] stairSequence;
	/// <summary>
	/// Wall prefab indices into wall0s, cycled by Construct; only 0 to 4 have a rise in WallHeight,
	/// and any other logs an error and adds 0.
	/// </summary>
	public int[] wallSequence;
	/// <summary>
	/// Top of the tower: stairs stop at heightMax-5, walls at heightMax, the lid goes heightMax+6
	/// along the back axis, and Play stops climbing once the boss is at heightMax-20 or higher.
	/// </summary>
	float heightMax = 100f;
	public Transform elevatorCameraPivot;
	/// <summary>
	/// While true, Update leaves elevatorCameraPivot alone so a sequence can place it; the intro,
	/// LidBreak, FallKill and Die set it, and only the intro and LidBreak clear it again.
	/// </summary>
	bool isOut_elevatorCameraPivot;
	public LayerMask checkStairLayerMask;
	/// <summary>
	/// One scripted block: once the player's best height reaches triggerHeight, FallBlock waits
	/// delay seconds, then drops a block onto the stair found below targetHeight at targetAngle
	/// degrees around the tower.
	/// </summary>
	public struct FallBlockInfo
	{
		public float triggerHeight;
		public float delay;
		public float targetAngle;
		public float targetHeight;
		public FallBlockInfo(float _triggerHeight, float _delay, float _targetAngle, float _targetHeight)
		{
			triggerHeight = _triggerHeight;
			delay = _delay;
			targetAngle = _targetAngle;
			targetHeight = _targetHeight;
		}
	}
	/// <summary>
	/// Must stay sorted by triggerHeight, because Update_fallBlockInfos stops at the first entry
	/// still out of reach.
	/// </summary>
	public FallBlockInfo[] fallBlockInfos;
	/// <summary>
	/// Next entry to fire; Die sets it to the array length, which stops any further scripted
	/// blocks.
	/// </summary>
	int fallBlockInfosIndex;
	/// <summary>
	/// True while FallBlockApocalypse is counting or raining blocks; it is cleared only when the
	/// count is cut short, so the rain starts at most once.
	/// </summary>
	bool didFallBlockApocalypse;
	/// <summary>
	/// Highest player y seen so far; it never drops, so falling back down does not re-arm triggers.
	/// </summary>
	float shrtHeightMax;
	
	public GameObject fallBlock0;
	public GameObject effect_spark0;
	public GameObject effect_dustSplash0;
	public GameObject effect_dustSplashBig0;


	public GameObject sound_steelFriction0;


	public GameObject effect_throwUp;

	/// <summary>
	/// Wires up shared references and builds the level data; Play is not started here but later
	/// through Run and PlayOpen.
	/// </summary>
	void Start()
	{
		shrt = theOne.oneThis.oneShooterRoot;
		
		oneThis = this;
		myHLC = GetComponentInChildren<HeadLookController>();
		directionTool = GameObject.Find("directionTool").transform;
		
		// The set is fixed at 2, so both tables below use their case 2 layout whatever the stage
		// level is.
		var setNumber = (byte)2;
		BossAllParameter.BossZelevatorSet((int)shrt.NowStageLevel);
		
		// Health starts equal to hitPointMax as it stands after the call above.
		hitPoint = hitPointMax * 1.0f;
		Set_stairSequence(setNumber);
		Set_fallBlockInfos(setNumber);
		// The first rescan comes 1 second in and then every 4 seconds, so wallMeshs is only filled
		// after that first rescan.
		InvokeRepeating ("RepeatSet_wallMeshs", 1f, 4f);
		StartCoroutine(Construct());
		// Volleys per homing burst; Play raises it by one after each burst, up to 20.
		HomingShotMax = 2;
	}
	
	/// <summary>
	/// Public entry that begins the fight; PlayOpen later starts Play itself.
	/// </summary>
	public void Run()
	{
		StartCoroutine(PlayOpen());
	}
	
	
	/// <summary>
	/// Each case first fills every entry with stair 1 and no offsets, then overwrites entries in
	/// groups of five, resetting t at each group start so a change in one group cannot shift the
	/// next. An unknown set logs an error and leaves the array as it was.
	/// </summary>
	void Set_stairSequence(byte setNumber)
	{
		switch(setNumber)
		{
			case 0:
				// Only two pieces, so Construct alternates stair 1 and stair 0 up the whole tower.
				stairSequence = new Vector3[2];
				for(int i=0; i<stairSequence.Length; i++){
					stairSequence[i] = new Vector3(1f, 0f, 0f);
				}
				int t = 0;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				break;
			case 1:
				stairSequence = new Vector3[40];
				for(int i=0; i<stairSequence.Length; i++){
					stairSequence[i] = new Vector3(1f, 0f, 0f);
				}
				t = 0;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				
				t = 5;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; stairSequence[t].y = 1f; t++;
				
				t = 10;
				stairSequence[t].x = 2f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; stairSequence[t].y = 1f; t++;
				stairSequence[t].x = 2f; stairSequence[t].y = 1f; t++;
				stairSequence[t].x = 0f; t++;
				
				t = 15;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; stairSequence[t].y = -1f; t++;
				
				t = 20;
				stairSequence[t].x = 1f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 2f; stairSequence[t].y = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				
				t = 25;
				stairSequence[t].x = 1f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 4f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 3f; t++;
				stairSequence[t].x = 1f; t++;
				
				t = 30;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				
				t = 35;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				break;
			case 2:
				// Trace of the first two pieces: entry 0 places stair 1 at height 0 and angle 0,
				// then adds 5 height and 277.5 degrees; entry 1 places stair 0 at height 5 and
				// angle 277.5, then adds 270 degrees for 547.5, which Construct wraps to 187.5.
				stairSequence = new Vector3[40];
				for(int i=0; i<stairSequence.Length; i++){
					stairSequence[i] = new Vector3(1f, 0f, 0f);
				}
				t = 0;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				stairSequence[t].x = 1f; t++;
				
				t = 5;
				stairSequence[t].x = 0f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				
				t = 10;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; stairSequence[t].y = 1f; t++;
				
				t = 15;
				stairSequence[t].x = 2f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; stairSequence[t].y = 1f; t++;
				
				t = 20;
				stairSequence[t].x = 2f; stairSequence[t].y = 1f; t++;
				// y of -3 sets every later piece 3 units lower, on top of stair 0's own zero rise.
				stairSequence[t].x = 0f; stairSequence[t].y = -3f; t++;
				stairSequence[t].x = 1f; stairSequence[t].y = 1f; t++;	
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				
				t = 25;
				stairSequence[t].x = 1f; stairSequence[t].y = 1f; t++;
				stairSequence[t].x = 2f; stairSequence[t].y = 1f; t++;
				// z of -30 trims this piece's turn: stair 2 turns 335 degrees, so the next piece
				// sits 305 degrees further round and 2 units lower.
				stairSequence[t].x = 2f; stairSequence[t].y = -2f; stairSequence[t].z = -30;t++;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; t++;
				
				t = 30;
				stairSequence[t].x = 0f; t++;	
				stairSequence[t].x = 1f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 4f; stairSequence[t].y = -1f; t++;
				stairSequence[t].x = 1f; stairSequence[t].y = 1f; t++;
				stairSequence[t].x = 2f; stairSequence[t].y = 1f; t++;
				
				t = 35;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				stairSequence[t].x = 1f; t++;
				stairSequence[t].x = 0f; t++;
				break;
			default:
				Debug.Log("error");
				break;
		}
	}
	
	/// <summary>
	/// Sets 0 and 1 get an empty array, so Update_fallBlockInfos returns at once for them.
	/// </summary>
	void Set_fallBlockInfos(byte setNumber)
	{
		switch(setNumber)
		{
			case 0:
				fallBlockInfos = new FallBlockInfo[0];
				break;
			case 1:
				fallBlockInfos = new FallBlockInfo[0];
				break;
			case 2:
				// All 100 slots start with trigger 999, far above heightMax, so once the 30 real
				// entries have fired the index rests on padding that fires only if the player gets
				// that high.
				fallBlockInfos = new FallBlockInfo[100];
				for(int i=0; i<fallBlockInfos.Length; i++){
					fallBlockInfos[i] = new FallBlockInfo(999f, 0f, 0f, 0f);
				}
				int j=0;
				// Worked entry: once the player has reached y 17, a ray is cast down from y 26 at
				// 6.6 units along +z (angle 0), and a block falls with no delay onto what it hits.
				fallBlockInfos[j] = new FallBlockInfo(17f, 0f, 0f, 26f); j++;

				fallBlockInfos[j] = new FallBlockInfo(23f, 2f, 135f, 31f); j++;
				fallBlockInfos[j] = new FallBlockInfo(27f, 0f, 45f, 36f); j++;
				fallBlockInfos[j] = new FallBlockInfo(29f, 3f, 300f, 36f); j++;
				fallBlockInfos[j] = new FallBlockInfo(29f, 4f, 270f, 36f); j++;
				
				// Entries sharing a trigger fire in the same frame and are staggered by their
				// delays; the four at 42 drop at 0, 2, 4 and 6 seconds.
				j = 5;
				fallBlockInfos[j] = new FallBlockInfo(42f, 0f, 315f, 51f); j++;
				fallBlockInfos[j] = new FallBlockInfo(42f, 2f, 270f, 51f); j++;
				fallBlockInfos[j] = new FallBlockInfo(42f, 4f, 300f, 51f); j++;
				fallBlockInfos[j] = new FallBlockInfo(42f, 6f, 180f, 51f); j++;
				fallBlockInfos[j] = new FallBlockInfo(49f, 0f, 60f, 56f); j++;
				
				j = 10;
				fallBlockInfos[j] = new FallBlockInfo(55.5f, 4f, 345f, 61f); j++;
				fallBlockInfos[j] = new FallBlockInfo(59f, 1f, 200f, 66f); j++;
				fallBlockInfos[j] = new FallBlockInfo(59f, 2f, 170f, 66f); j++;
				fallBlockInfos[j] = new FallBlockInfo(64f, 2f, 45f, 71f); j++;
				fallBlockInfos[j] = new FallBlockInfo(64f, 5f, 315f, 71f); j++;
				
				j = 15;
				fallBlockInfos[j] = new FallBlockInfo(74f, 1f, 45f, 81f); j++;
				fallBlockInfos[j] = new FallBlockInfo(79f, 2f, 260f, 86f); j++;
				fallBlockInfos[j] = new FallBlockInfo(79f, 3f, 240f, 86f); j++;
				fallBlockInfos[j] = new FallBlockInfo(79f, 4f, 220f, 86f); j++;
				fallBlockInfos[j] = new FallBlockInfo(83.5f, 2f, 80f, 91f); j++;
				
				j = 20;
				fallBlockInfos[j] = new FallBlockInfo(87f, 0f, 0f, 96f); j++;
				fallBlockInfos[j] = new FallBlockInfo(87f, 1f, 340f, 96f); j++;
				fallBlockInfos[j] = new FallBlockInfo(87f, 2f, 320f, 96f); j++;
				fallBlockInfos[j] = new FallBlockInfo(87f, 3f, 300f, 96f); j++;
				fallBlockInfos[j] = new FallBlockInfo(92f, 0f, 270f, 101f); j++;
				
				j = 25;
				fallBlockInfos[j] = new FallBlockInfo(92f, 1f, 240f, 101f); j++;
				fallBlockInfos[j] = new FallBlockInfo(92f, 2f, 200f, 101f); j++;
				fallBlockInfos[j] = new FallBlockInfo(92f, 3f, 220f, 101f); j++;
				fallBlockInfos[j] = new FallBlockInfo(97f, 0f, 120f, 106f); j++;
				fallBlockInfos[j] = new FallBlockInfo(97f, 1f, 60f, 106f); j++;
				break;
			default:
				Debug.Log("error");
				break;
		}
	}
	
	
// frame relation
	void Update()
	{
		// The best height is updated before the falling-block check reads it in the same frame.
		float heightPlayer = shrt.myTransform.position.y;
		if(heightPlayer > shrtHeightMax) {
			shrtHeightMax = heightPlayer;
		}
		
		Update_fallBlockInfos();
		
		// Outside sequences the camera pivot sits on the tower axis at the player's height.
		if(!isOut_elevatorCameraPivot) {
			elevatorCameraPivot.position = new Vector3(0f, shrt.myTransform.position.y, 0f);
		}
	}
	
	/// <summary>
	/// Starts every entry whose trigger the player has reached, several in one frame when they
	/// share a trigger; the length checks before and inside the loop keep it from reading past the
	/// end.
	/// </summary>
	void Update_fallBlockInfos()
	{
		if(fallBlockInfosIndex >= fallBlockInfos.Length) return;
		while(fallBlockInfos[fallBlockInfosIndex].triggerHeight <= shrtHeightMax) {
			Debug.Log("FallBlock No = " + fallBlockInfosIndex);
			StartCoroutine( FallBlock(fallBlockInfos[fallBlockInfosIndex].delay, fallBlockInfos[fallBlockInfosIndex].targetHeight, fallBlockInfos[fallBlockInfosIndex].targetAngle ) );
			fallBlockInfosIndex ++;
			if(fallBlockInfosIndex >= fallBlockInfos.Length) return;
		}
	}
		
	/// <summary>
	/// Each frame the head-look target is copied from the big laser's targetPosition.
	/// </summary>
	void LateUpdate(){
		
// set parameter ------------------------------
		myHLC.target = BossZelevatorBigLaser.oneThis.targetPosition;
		
	}
	
	/// <summary>
	/// Rescanned on a timer because Construct adds walls over time.
	/// </summary>
	void RepeatSet_wallMeshs()
	{
		wallMeshs = wallsParent.GetComponentsInChildren<MeshFilter>();
	}
	
	
	
	/// <summary>
	/// Intro: shakes and sinks the floor piece, calls OutControl(true) with moveSpeed 0, starts
	/// Play, then pans the camera down the boss, builds the HP bar and calls OutControl(false).
	/// </summary>
	IEnumerator PlayOpen(){
		
		shrt.SetCameraPivotForBoss("ElevatorCameraPivot");
		
		string[] texts = GameObject.Find("TextDatas/Base2").GetComponent<StringStore_Google>().strings();
		
		bool isBottomDown = true;
		if(isBottomDown)
		{
			tallCollider.SetActive(true);
			
			yield return new WaitForSeconds(0.2f);
			StartCoroutine( shrt.ShakeScreen(0.2f, 0.3f) );
			shrt.myAudio_effect.PlayOneShot(audioClips[6]);
			
			// Go Down >>
			directionTool.eulerAngles = Vector3.zero;
			Vector3 position; GameObject effect;
			// Six dust effects go on a circle of radius 3 at y -1, one every 60 degrees; forward
			// is read before each turn, so the first lies along +z.
			for(int t = 0; t < 6; t ++) {
				position = new Vector3(0f, -1f, 0f) + directionTool.forward * 3;
				directionTool.Rotate(Vector3.up, 60);
				effect = Instantiate(oneThis.effect_dustSplash0, position, Quaternion.identity) as GameObject;
				effect.SetActive(true);
			}
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(bottomSet.DoDown());
			yield return new WaitForSeconds(1f);
			// << Go Down
			
			bool did = false;
			// Fourteen half-second shakes take about 7 seconds; the player is stopped as soon as
			// they rise above y 1, or after the loop if they never do, and 'did' keeps it from
			// happening twice.
			for(int i=0; i<14; i++){
				StartCoroutine( shrt.ShakeScreen(0.2f, 0.3f) );
				shrt.myAudio_effect.PlayOneShot(audioClips[5], 0.2f);
				
				if(!did)
				{
					if(shrt.myTransform.position.y > 1f) {
						shrt.OutControl(true);
						shrt.moveSpeed = 0;
						did = true;
					}
				}
				
				yield return new WaitForSeconds(0.5f);
			}
			
			if(!did){
				shrt.OutControl(true);
				shrt.moveSpeed = 0;
				did = true;
			}
			yield return new WaitForSeconds(1f);
			
			StartCoroutine( shrt.ShakeScreen(0.8f, 0.8f) );
			myAudio.PlayOneShot(audioClips[4]);
			yield return new WaitForSeconds(1f);
		}
		else
		{
			yield return new WaitForSeconds(1f);
			shrt.SetMyTransform(new Vector3(-2f, 0.4f, -6f), Quaternion.identity);
			tallCollider.SetActive(true);
			transform.Translate(Vector3.up * 20);
		}
		
		Destroy(bottomSet.gameObject);
		
		StartCoroutine( FadeHLCEffect(0f, 0.1f) );
		// Started by name, so it can be stopped with StopCoroutine("Play"); it runs alongside the
		// camera pan below.
		StartCoroutine("Play");
		
		if(isBottomDown)
		{
			// Keeps Update from pulling the pivot back to the player while the pan moves it.
			isOut_elevatorCameraPivot = true;
			StartCoroutine( shrt.RotateCameraPivot2(36f, 10f, true) );
			BetweenPosition thisObject = GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>();
			// Over 5 seconds the pivot slides from 7 to 2 units above the shot point of the third
			// shootable object while the BetweenPosition factor rises from 0.3 to 1; at t 2.5 the
			// pivot is 4.5 above and the factor 0.65.
			for(float t = 0f; t < 5f; t += Time.deltaTime)
			{
				elevatorCameraPivot.position = new Vector3(0f, myShootableObjects[2].MyShotPoint().y+7f-t, 0f);
				thisObject.factor = Mathf.Lerp(0.3f, 1.0f, t/5f);
				yield return null;
			}
			thisObject.factor = 1.0f;
			
			for(float t = 0f; t < 2f; t += Time.deltaTime)
			{
				elevatorCameraPivot.position = new Vector3(0f, myShootableObjects[2].MyShotPoint().y+2f-t, 0f);
				yield return null;
			}
			
			string[] thisTexts = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
			StartCoroutine(shrt.StageStartComment(thisTexts[28], thisTexts[29], true, 0.4f, 2f, 0.4f));
			
			shrt.StartBGMFadeIn(1, 1f, 1f);
			GameObject uiSet_BossObject = shrt.SetUISet_Boss("the Prometheus");
			// These HP UI fields must be set before HitByGun runs, since it writes to them.
			myHPUIFill = uiSet_BossObject.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
			myHPUILabel = uiSet_BossObject.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
			
			// A null gun deals the 0.3% floor, so this first call fills the bar and label and also
			// leaves the boss at 99.7% of hitPointMax.
			HitByGun(null);
			
			for(float t = 0f; t < 2f; t += Time.deltaTime)
			{
				elevatorCameraPivot.position = new Vector3(0f, myShootableObjects[2].MyShotPoint().y-t, 0f);
				yield return null;
			}
			
			StartCoroutine( shrt.Chat(texts[67], 2f) );
			
			// During the last second the factor drops back to 0.3, the field of view widens from
			// 20 to 40, and the camera pivot moves toward local (0, -10, 10).
			for(float t = 0f; t < 1f; t += Time.deltaTime)
			{
				elevatorCameraPivot.position = new Vector3(0f, myShootableObjects[2].MyShotPoint().y-2f, 0f);
				thisObject.factor = Mathf.Lerp(1.0f, 0.3f, t/1f);
				Camera.main.camera.fieldOfView = 20f + t*20f;
				shrt.cameraPivot.transform.localPosition = new Vector3(0f, -t*10, t*10);
				yield return null;
			}
			thisObject.factor = 0.3f;
			// From here Update again keeps the pivot at the player's height.
			isOut_elevatorCameraPivot = false;
			shrt.OutControl(false);
			
			yield return new WaitForSeconds(2f);
			StartCoroutine( shrt.Chat(texts[68], 3f) );
			shrt.SetQuest(texts[70]);
		}
	}

	public Transform Head;
	public GameObject MagicBall;
	int HomingShotMax;
	/// <summary>
	/// One volley: two homing projectiles from the head, one along its back and one along its
	/// front, both given the player's shoot pivot as target.
	/// </summary>
	void ShootHoming()
	{
		Quaternion rotation = Quaternion.LookRotation( Head.forward * -1);
		GameObject magicHand = Instantiate(MagicBall, Head.position, rotation) as GameObject;
		magicHand.GetComponent<ProjectileHomingZelevator>().target = shrt.transform_ShootPivot;
		magicHand.SetActive(true);
		
		rotation = Quaternion.LookRotation( Head.forward *+1);
		GameObject magicHand2 = Instantiate(MagicBall, Head.position, rotation) as GameObject;
		magicHand2.GetComponent<ProjectileHomingZelevator>().target = shrt.transform_ShootPivot;
		magicHand2.SetActive(true);
	}
	
	/// <summary>
	/// Main loop. Each pass is one slam: from state 10 the boss first moves 10 up, turns 30 degrees
	/// and goes to 21, otherwise it goes to 11; after 1.2 s that side's hands strike, and after 0.8
	/// s state 11 settles at 10 and any other at 20. So passes alternate 11→10 and 21→20, rising 10
	/// units every second pass, and each pass then waits while attacking.
	/// </summary>
	IEnumerator Play(){
		float timeToBigLaser = 0f;
		// The first homing volley is due at once.
		float timeToHoming = Time.time;
		int HomingCount = 0;
		
		myAnimator.SetInteger("LowerSpine", 1);
		while(true){
			if(myAnimator.GetInteger("codeNumber") == 10) {
				// At 80 or higher (heightMax-20) the climb ends and the loop falls through to the
				// final phase.
				if(transform.position.y >= heightMax-20f){
					break;
				}
				transform.Translate(Vector3.up * 10f);
				transform.Rotate(Vector3.up * 30f);
				myAnimator.SetInteger("codeNumber", 21);
			}
			else {
				myAnimator.SetInteger("codeNumber", 11);
			}
			yield return new WaitForSeconds(1.2f);
			StartCoroutine( shrt.ShakeScreen(0.4f, 0.4f) );
			myAudio.PlayOneShot(audioClips[0]);
			if(myAnimator.GetInteger("codeNumber") == 11) {
				// State 11 strikes with hands 0, 2 and 4, any other with 1, 3 and 5, so myHands
				// needs six entries.
				for(int i=0; i<6; i+=2) {
					GameObject effect = Instantiate(effect_dustSplash0, myHands[i].position, Quaternion.identity) as GameObject;
					effect.SetActive(true);
					GameObject effectB = Instantiate(effect_spark0, myHands[i].position, Quaternion.LookRotation(theOne.SetDirection(myHands[i].position * -1, true))) as GameObject;
					effectB.SetActive(true);
					HandDecal(myHands[i]);
				}
			}
			else
			{
				for(int i=1; i<6; i+=2) {
					GameObject effect = Instantiate(effect_dustSplash0, myHands[i].position, Quaternion.identity) as GameObject;
					effect.SetActive(true);
					GameObject effectB = Instantiate(effect_spark0, myHands[i].position, Quaternion.LookRotation(theOne.SetDirection(myHands[i].position * -1, true))) as GameObject;
					effectB.SetActive(true);
					HandDecal(myHands[i]);
				}
			}
			yield return new WaitForSeconds(0.8f);
			
			if(myAnimator.GetInteger("codeNumber") == 11){
				myAnimator.SetInteger("codeNumber", 10);
			}
			else {
				myAnimator.SetInteger("codeNumber", 20);
			}
			
			// The gap is boss y minus player y plus 10; above -4 the wait is 3.8 s and above -2
			// another 1 s is added. Boss at 40 and player at 35 give 15 and a 4.8 s wait; player
			// at 55 gives -5, no added time, and the wait loop below runs once.
			float height = transform.position.y - shrt.myTransform.position.y;
			height += 10;
			float timeToMoveUp = Time.time;
			if(height > -4f) {
				timeToMoveUp += 3.8f;
			}
			else if(height > -3f) {
				timeToMoveUp += 2.5f;
			}
			if(height > -2f) {
				timeToMoveUp += 1.0f;
			}
			
			// A value above 8 means the player is less than 2 units above the boss;
			// FallBlockApocalypse then checks its own, stricter gap, and its flag keeps repeat
			// calls from stacking.
			if(height > 8f)
			{
				StartCoroutine( FallBlockApocalypse() );
			}
			
			bool isNonStop = false;
			if(isNonStop)
			{
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				while(isStopMoveUp) {
					yield return new WaitForSeconds(0.1f);
				}
				while (Time.time <= timeToMoveUp) {
					
					// HomingShot
					float howForwardToPlayer = HowForwardToPlayer();
					// A volley every 0.2 s while the boss has health.
					if(hitPoint > 0 && Time.time >= timeToHoming)
					{
						ShootHoming();
						timeToHoming = Time.time + 0.2f;
						HomingCount++;
					}
					// With HomingShotMax 2, volleys 1 to 3 fire, the count 3 exceeds 2, the cap
					// becomes 3 and volleys pause 13 s; each burst is one volley longer, up to 21.
					if(HomingCount > HomingShotMax)
					{
						HomingShotMax ++;
						if(HomingShotMax > 20){
							HomingShotMax = 20;
						}
						HomingCount = 0;
						timeToHoming = Time.time + 13f;
					}
					
					// func
					if(transform.position.y < -5f) {
						timeToMoveUp = 0f;	// die
					}
					else if(hitPoint <= 0) {
						// Health is checked only while the boss is at y -5 or higher. Die starts
						// only from state 10; in state 20 the wait ends, and the next pass goes
						// through 11 and 10 before this check starts Die.
						if(myAnimator.GetInteger("codeNumber") == 10) {
							StartCoroutine( Die() );	// die
							yield break;
						}
						else if(myAnimator.GetInteger("codeNumber") == 20) {
							timeToMoveUp = 0f;	// die
						}
					}
					else if(howForwardToPlayer < 0.7f) {
						// HowForwardToPlayer below 0.7 means the boss faces close to the player;
						// the laser is switched on only if inactive, the gap is between -4 and 8
						// and no turn is running.
						if(!BossZelevatorBigLaser.oneThis.gameObject.activeSelf
								&& height > -4 && height < 8 && !isRotateMeing) {
							BossZelevatorBigLaser.oneThis.gameObject.SetActive(true);
							timeToBigLaser = Time.time + 16f;
						}
					}
					else if(!BossZelevatorBigLaser.oneThis.gameObject.activeSelf
							&& Time.time > timeToMoveUp - 2.8f && Time.time < timeToMoveUp - 1.8f) {
						// Reached in the window from 2.8 to 1.8 s before the wait ends; it is
						// requested on each 0.1 s tick in that window, and isRotateMeing drops the
						// extra requests.
						StartCoroutine( RotateJump() );
					}
					// else do nothing
					
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		
		// After the climb the animator goes to state 6, then 5 after 0.4 s, and the boss stays
		// there until its health reaches 0.
		myAnimator.SetInteger("LowerSpine", 0);
		myAnimator.SetInteger("codeNumber", 6);
		yield return new WaitForSeconds(0.4f);
		myAnimator.SetInteger("codeNumber", 5);
		
		while(hitPoint > 0){
			yield return new WaitForSeconds(0.4f);
		}
		StartCoroutine( Die() );
	}
	
	/// <summary>
	/// Turns the boss 30 degrees toward the side IsRightToPlayer picks, in one step after 0.7 s;
	/// state 20 uses animations 22 and 23 and returns to 20, any other state uses 12 and 13 and
	/// returns to 10.
	/// </summary>
	IEnumerator RotateMe() {
		if(isRotateMeing) {
			yield break;
		}
		isRotateMeing = true;
		yield return new WaitForSeconds(0.1f);
		
		bool isFiveMeter = false;
		if(myAnimator.GetInteger("codeNumber") == 20) {
			isFiveMeter = true;
		}
		bool isRight = IsRightToPlayer();
		
		if(isFiveMeter) {
			if(!isRight){
				myAnimator.SetInteger("codeNumber", 23);
				yield return new WaitForSeconds(0.7f);
				transform.Rotate(Vector3.up, -30);
			}
			else{
				myAnimator.SetInteger("codeNumber", 22);
				yield return new WaitForSeconds(0.7f);
				transform.Rotate(Vector3.up, 30);
			}
			myAnimator.SetInteger("codeNumber", 20);
		}
		else {
			if(!isRight){
				myAnimator.SetInteger("codeNumber", 13);
				yield return new WaitForSeconds(0.7f);
				transform.Rotate(Vector3.up, -30);
			}
			else{
				myAnimator.SetInteger("codeNumber", 12);
				yield return new WaitForSeconds(0.7f);
				transform.Rotate(Vector3.up, 30);
			}
			myAnimator.SetInteger("codeNumber", 10);
		}
		isRotateMeing = false;
	}
	
	/// <summary>
	/// Plays jump 24 or 14 by the same state test, turns toward TowardOfMore(false) for 1 s, lands
	/// with a shake and all six hands striking, then after 0.35 s restores state 20 or 10.
	/// </summary>
	IEnumerator RotateJump() {
		if(isRotateMeing) {
			yield break;
		}
		isRotateMeing = true;
		yield return new WaitForSeconds(0.1f);
		
		bool isFiveMeter = false;
		if(myAnimator.GetInteger("codeNumber") == 20) {
			isFiveMeter = true;
		}
		
		if(isFiveMeter) {
			myAnimator.SetInteger("codeNumber", 24);
		}
		else {
			myAnimator.SetInteger("codeNumber", 14);
		}
		myAudio.PlayOneShot(audioClips[2]);
		float duration = 1f;
		// At most 180 degrees per second for 1 second, so a larger gap is left partly unclosed.
		for(float t = 0f; t < duration; t += Time.deltaTime){
			transform.rotation = Quaternion.RotateTowards(transform.rotation, 
				Quaternion.LookRotation(TowardOfMore(false)), 180 * Time.deltaTime);
			yield return null;
		}
		StartCoroutine( shrt.ShakeScreen(0.8f, 0.4f) );
		myAudio.PlayOneShot(audioClips[1]);
		
		for(int i=0; i<6; i++) {
			GameObject effect = Instantiate(effect_dustSplash0, myHands[i].position, Quaternion.identity) as GameObject;
			effect.SetActive(true);
			GameObject effectB = Instantiate(effect_spark0, myHands[i].position, Quaternion.LookRotation(theOne.SetDirection(myHands[i].position * -1, true))) as GameObject;
			effectB.SetActive(true);
			HandDecal(myHands[i]);
		}
		
		yield return new WaitForSeconds(0.35f);
		if(isFiveMeter) {
			myAnimator.SetInteger("codeNumber", 20);
		}
		else {
			myAnimator.SetInteger("codeNumber", 10);
		}
		isRotateMeing = false;
	}

	/// <summary>
	/// Builds the tower in passes once a second: each pass adds stairs until the next would be more
	/// than 15 units above the player or past heightMax-5, then wall rings the same way up to
	/// heightMax. The t == 99 log flags a pass that hit its 100-piece limit. When both reach the
	/// top it adds the lid and ends.
	/// </summary>
	IEnumerator Construct()
	{
		float height = 0f;
		float angle = 0f;
		int stairSequenceNumber = 0;
		// Walls start 35 units below the first stair.
		float heightW = -35.0f;
		int wallSequenceNumber = 0;
		
		while(true)
		{
			for(int t=0; t<100; t++) {
				if(shrt.myTransform.position.y < height-15f) {
					break;
				}
				if(height > heightMax - 5f) {
					break;
				}
				
				if(t == 99) { Debug.Log("error"); }
				int stairNumber = (int)stairSequence[stairSequenceNumber].x;
				GameObject stair = (GameObject)Instantiate(stair0s[stairNumber]);
				stair.transform.parent = stairsParent;
				
				// Translate and Rotate act in the stair's own space, along and about its local up.
				stair.transform.Translate(Vector3.up * height);
				stair.transform.Rotate(Vector3.up, angle);
				stair.SetActive(true);
				
				height += StairHeightAngle(stairNumber, true) + stairSequence[stairSequenceNumber].y;
				angle += StairHeightAngle(stairNumber, false) + stairSequence[stairSequenceNumber].z;
				// Each piece adds at most 335 degrees plus its z offset, so one wrap keeps the
				// angle within 0 to 360 for the shown tables.
				if(angle < 0){ angle += 360; }
				if(angle > 360){ angle -= 360; }
				
				stairSequenceNumber += 1;
				if(stairSequenceNumber >= stairSequence.Length) {
					stairSequenceNumber = 0;
				}
			}
			
			for(int t=0; t<100; t++) {
				if(shrt.myTransform.position.y < heightW-15f) {
					break;
				}
				if(heightW > heightMax) {
					break;
				}
				
				if(t == 99) { Debug.Log("error"); }
				int wallNumber = wallSequence[wallSequenceNumber];
				GameObject wall = (GameObject)Instantiate(wall0s[wallNumber]);
				wall.transform.parent = wallsParent;
				
				// The move is along the wall's own forward axis, so the prefab's rotation sets its
				// direction.
				wall.transform.Translate(Vector3.forward * heightW);
				wall.SetActive(true);
				
				heightW += WallHeight(wallNumber);
				
				wallSequenceNumber += 1;
				if(wallSequenceNumber >= wallSequence.Length) {
					wallSequenceNumber = 0;
				}
			}
			
			// Index 6 of wall0s is used for the lid and has no WallHeight entry.
			if(height > heightMax - 5f && heightW > heightMax) {
				lid = (GameObject)Instantiate(wall0s[6]);
				lid.transform.parent = wallsParent;
				lid.transform.Translate(Vector3.back * (heightMax+6f));
				lid.SetActive(true);
				break;
			}
			else {
				yield return new WaitForSeconds(1f);
			}
		}
	}
	/// <summary>
	/// Rise and turn per stair prefab; the flag picks which one is returned, and an unknown prefab
	/// logs an error and returns 0.
	/// </summary>
	float StairHeightAngle(int number, bool isHeight)
	{
		float height = 0f;
		float angle = 0f;
		switch(number)
		{
			case 0:
				height = 0f;
				angle = 270f;
				break;
			case 1:
				height = 5f;
				angle = 277.5f;
				break;
			case 2:
				height = 0f;
				angle = 335f;
				break;
			case 3:
				height = 5f;
				angle = 260;
				break;
			case 4:
				height = 0f;
				angle = 335f;
				break;
			default:
				Debug.Log("error");
				break;
		}
		if(isHeight) return height;
		else return angle;
	}
	/// <summary>
	/// Rise per wall prefab; an unknown index logs an error and returns 0.
	/// </summary>
	float WallHeight(int number)
	{
		float height = 0f;
		switch(number)
		{
			case 0:
				height = 5f;
				break;
			case 1:
				height = 3f;
				break;
			case 2:
				height = 5f;
				break;
			case 3:
				height = 2f;
				break;
			case 4:
				height = 2f;
				break;
			default:
				Debug.Log("error");
				break;
		}
		return height;
	}
	
	/// <summary>
	/// Public entry; each call counts as one hit on the lid.
	/// </summary>
	public void StartLidBreak()
	{
		StartCoroutine(LidBreak());
	}
	
	/// <summary>
	/// Each call shakes the screen, jitters the lid by 0.1 units for 0.05 s, puts it back, and
	/// counts one hit.
	/// </summary>
	IEnumerator LidBreak(){
		if(lid == null) yield break;
		
		StartCoroutine( shrt.ShakeScreen(0.4f, 0.4f) );
		myAudio.PlayOneShot(audioClips[3]);
		
		Vector3 fromP = lid.transform.position;
		lid.transform.Translate(UnityEngine.Random.onUnitSphere*0.1f);
		yield return new WaitForSeconds(0.05f);
		lid.transform.position = fromP;
		
		lidHitPoint -= 1;
		// On the last hit: the three boss colliders go off, the lid swings 180 degrees about a
		// point 8 units left at its height over 2 s while the sun goes from 0.5 to 4 intensity and
		// its tilt from 50 to 10 degrees, then the screen flashes, intensity is set to 1, the boss
		// drops 100 units, the lid is destroyed and UnlockAchievementById is called.
		if(lidHitPoint <= 0) {
			shrt.OutControl(true);
			shrt.moveSpeed = 0;
			StartCoroutine( shrt.ShakeScreen(1f, 2f) );
			GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 1.0f;
			isOut_elevatorCameraPivot = true;
			elevatorCameraPivot.position = transform.position + Vector3.up * 15;
			for(int i = 0; i < 3; i++) {
				myShootableObjects[i].collider.enabled = false;
			}
			Light sunLight = GameObject.Find("Directional light").light;
			Color sunLightColor = Color.Lerp(Color.white, Color.yellow, 0.5f);
			Vector3 pivot = Vector3.left * 8;
			pivot.y = lid.transform.position.y;
			
			myAnimator.SetInteger("codeNumber",1);
			
			float duration = 2f;
			for(float t = 0f; t < duration; t += Time.deltaTime) {
				lid.transform.RotateAround(pivot, Vector3.forward, 180f/duration * Time.deltaTime);
				
				sunLight.intensity = Mathf.Lerp(0.5f, 4.0f, t/duration);
				sunLight.color = Color.Lerp(Color.white, sunLightColor, t/duration);
				sunLight.transform.eulerAngles = Vector3.Lerp(new Vector3(50f, 330f, 0f), new Vector3(10f, 330f, 0f), t/duration);
				yield return null;
			}
			shrt.StartFlashScreenC(2f, 1f);
			
			sunLight.intensity = 1.0f;
			sunLight.color = sunLightColor;
			sunLight.transform.eulerAngles = new Vector3(10f, 330f, 0f);
			
			transform.Translate(Vector3.down * 100);
			
			Destroy(lid);
			
			shrt.UnlockAchievementById(shrt.Achievement.StageHiddenCode[41]);
			
			// After 4 s Update again moves the pivot with the player.
			yield return new WaitForSeconds(4f);
			isOut_elevatorCameraPivot = false;
			GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 0.3f;
		}
	}
	
	/// <summary>
	/// After the delay, looks for a stair surface within 20 units below a point 6.6 units off the
	/// axis at the given angle and height; with no hit it logs and drops nothing. The block starts
	/// 15 units above the hit, aimed at it; CalculateVelocity gets 1.6, the same value given to the
	/// warning's allDuration, with a warning range of 4.
	/// </summary>
	IEnumerator FallBlock(float delay, float height, float angle)
	{
		yield return new WaitForSeconds(delay);
		directionTool.eulerAngles = Vector3.zero;
		directionTool.Rotate(Vector3.up, angle);
		Vector3 toPosition = Vector3.up * height + (directionTool.forward * 6.6f);
		RaycastHit raycastHit;
		if(Physics.Raycast(toPosition, Vector3.down, out raycastHit, 20, checkStairLayerMask.value) ) {
			toPosition = raycastHit.point;
		}
		else {
			Debug.Log("no raycast");
			yield break;
		}
		
		// x and z are 0, so the block starts on the tower axis.
		Vector3 position = Vector3.up * (toPosition.y + 15);
		GameObject fallBlock = Instantiate(fallBlock0, position, Quaternion.LookRotation(toPosition - position)) as GameObject;
		fallBlock.GetComponent<BossZelevatorFallBlock>().targetPosition = toPosition;
		fallBlock.SetActive(true);
		
		Vector3 velocity = shrt.CalculateVelocity(position, toPosition, 1.6f);
		fallBlock.rigidbody.velocity = velocity;
		
		GameObject effect_warning = Instantiate(theOne.oneThis.gos[11], toPosition + Vector3.up*0.4f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		effect_warning.GetComponent<SimpleFollow>().enabled = false;
		effect_warning.SetActive(true);
		
		GameObject effect_warningRange = Instantiate(theOne.oneThis.gos[12], toPosition + Vector3.up*0.4f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		effect_warningRange.GetComponent<Effect_warningRange>().warningRange = 4f;
		effect_warningRange.GetComponent<Effect_warningRange>().allDuration = 1.6f;
		effect_warningRange.SetActive(true);
	}
	
	/// <summary>
	/// Six one-second checks must each find the boss at least 8 units above the player; one failure
	/// clears the flag so a later call can start over. After that the boss colliders go off and
	/// blocks fall every 0.4 to 0.8 s, 6 units above the player at a random whole-degree angle of 0
	/// to 359, until shrt.isDead is true.
	/// </summary>
	IEnumerator FallBlockApocalypse()
	{
		if(didFallBlockApocalypse)
		{
			yield break;
		}
		didFallBlockApocalypse = true;
		for(int t=0; t<6; t++)
		{
			yield return new WaitForSeconds(1f);
			float height = transform.position.y - shrt.myTransform.position.y;
			if(height < 8f)
			{
				didFallBlockApocalypse = false;
				yield break;
			}
		}
		for(int i = 0; i < 3; i++) {
			myShootableObjects[i].collider.enabled = false;
		}
		while(!shrt.isDead)
		{
			StartCoroutine( FallBlock(0f, shrt.myTransform.position.y + 6f, UnityEngine.Random.Range(0, 360)) );
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.8f));
		}
	}
	
	/// <summary>
	/// Public sequence: hides widget 2 of the game-over panel, raises the camera pivot 14 units and
	/// holds it there, turns off tallCollider, flashes the screen, then after 0.4 s calls StartHit
	/// with zero values.
	/// </summary>
	public IEnumerator FallKill()
	{
		shrt.panel_GameOverMenu.wigets[2].SetActive(false);
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 1.0f;
		isOut_elevatorCameraPivot = true;
		elevatorCameraPivot.Translate(Vector3.up * 14);
		tallCollider.SetActive(false);
		StartCoroutine( shrt.FlashScreen() );
		
		yield return new WaitForSeconds(0.4f);
		shrt.StartHit(Vector3.zero, 0, 0f, 0f);
	}
	
	/// <summary>
	/// A duration of 0 or less would divide by zero in t/duration, so it logs and stops; the final
	/// assignment sets the exact target, which the loop stops short of.
	/// </summary>
	public IEnumerator FadeHLCEffect(float toValue, float duration)
	{
		if(duration <= 0f) {
			Debug.Log("error");
			yield break;
		}
		
		float fromValue = myHLC.effect;
		for(float t = 0f; t < duration; t += Time.deltaTime) {
			myHLC.effect = Mathf.Lerp(fromValue, toValue, t/duration);
			yield return null;
		}
		myHLC.effect = toValue;
	}
	
	/// <summary>
	/// Death sequence: sets isOnStage false, calls OutControl(true), stops scripted blocks, slows
	/// time to 0.8, and lowers the boss in stages while breaking stairs, then runs the Clear event,
	/// restores time and destroys the boss.
	/// </summary>
	IEnumerator Die(){
		shrt.myAudio_effect.PlayOneShot(audioClips[8]);			yield return null;
		StartCoroutine( shrt.FlashScreen() );	
		shrt.isOnStage = false;
		shrt.OutControl(true);
		shrt.moveSpeed = 0;
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor = 1.0f;
		isOut_elevatorCameraPivot = true;
		elevatorCameraPivot.position = transform.position + Vector3.up * 10;
		for(int i = 0; i < 3; i++) {
			myShootableObjects[i].collider.enabled = false;
		}
		
		StartCoroutine( FadeHLCEffect(0f, 0.9f) );
		
		fallBlockInfosIndex = fallBlockInfos.Length;
		Time.timeScale = 0.8f;
		myAnimator.SetInteger("codeNumber", 8);
		myAnimator.SetInteger("LowerSpine", 0);
		byte sequence = 0;
		float downSpeed = 0f;
		float downSpeedCamera = 0f;
		float downSpeedBase = 2f;
		// Time.deltaTime is scaled, so 10 * 0.8 = 8 game seconds take 10 real seconds; each
		// threshold below is scaled the same way, so 4 * 0.8 = 3.2 game seconds is 4 real seconds.
		float duration = 10f * Time.timeScale;
		// sequence advances one stage at a time; each stage sets the boss and camera drop speeds
		// as multiples of 2 units per second, and some break the stairs at the boss's height.
		for(float t = 0f; t < duration; t += Time.deltaTime) {
			if(sequence == 0 && t > 2f * Time.timeScale) {
				downSpeedCamera = downSpeedBase * 1f;
				sequence ++;
			}
			if(sequence == 1 && t > 4f * Time.timeScale) {
				effect_throwUp.SetActive(true);
				myHLC.overrideAnimation = false;
				downSpeedCamera = downSpeedBase * 2f;
				downSpeed = downSpeedBase * 4f;
				sequence ++;
			}
			if(sequence == 2 && t > 4.4f * Time.timeScale) {
				downSpeed = downSpeedBase * 0f;
				StartCoroutine( shrt.ShakeScreen(0.8f, 0.2f) );
				myAudio.PlayOneShot(audioClips[4]);
				BreakAllStair(transform.position.y);
				// Also breaks the stairs 5 units below the player.
				BreakAllStair(shrt.myTransform.position.y - 5);
				sequence ++;
			}
			if(sequence == 3 && t > 4.8f * Time.timeScale) {
				downSpeed = downSpeedBase * 2f;
				sequence ++;
			}
			if(sequence == 4 && t > 5f * Time.timeScale) {
				downSpeed = downSpeedBase * 6f;
				sequence ++;
			}
			if(sequence == 5 && t > 5.2f * Time.timeScale) {
				downSpeed = downSpeedBase * 0f;
				StartCoroutine( shrt.ShakeScreen(0.8f, 0.2f) );
				myAudio.PlayOneShot(audioClips[1]);
				BreakAllStair(transform.position.y);
				sequence ++;
			}
			if(sequence == 6 && t > 5.6f * Time.timeScale) {
				downSpeed = downSpeedBase * 4f;
				sequence ++;
			}
			if(sequence == 7 && t > 6f * Time.timeScale) {
				downSpeed = downSpeedBase * 0f;
				StartCoroutine( shrt.ShakeScreen(0.8f, 0.2f) );
				myAudio.PlayOneShot(audioClips[4]);
				BreakAllStair(transform.position.y);
				sequence ++;
			}
			if(sequence == 8 && t > 6.4f * Time.timeScale) {
				downSpeed = downSpeedBase * 2f;
				sequence ++;
			}
			if(sequence == 9 && t > 6.6f * Time.timeScale) {
				downSpeed = downSpeedBase * 4f;
				sequence ++;
			}
			if(sequence == 10 && t > 6.8f * Time.timeScale) {
				downSpeedCamera = downSpeedBase * 1f;
				downSpeed = downSpeedBase * 6f;
				sequence ++;
			}
			if(sequence == 11 && t > 7.2f * Time.timeScale) {
				downSpeed = downSpeedBase * 4f;
				StartCoroutine( shrt.ShakeScreen(0.8f, 0.2f) );
				myAudio.PlayOneShot(audioClips[4]);
				BreakAllStair(transform.position.y);
				sequence ++;
			}
			if(sequence == 12 && t > 7.6f * Time.timeScale) {
				downSpeed = downSpeedBase * 6f;
				StartCoroutine( shrt.ShakeScreen(0.8f, 0.2f) );
				myAudio.PlayOneShot(audioClips[1]);
				BreakAllStair(transform.position.y);
				sequence ++;
			}
			if(sequence == 13 && t > 8f * Time.timeScale) {
				downSpeedCamera = downSpeedBase * 0f;
				downSpeed = downSpeedBase * 8f;
				StartCoroutine( shrt.ShakeScreen(0.8f, 0.2f) );
				myAudio.PlayOneShot(audioClips[4]);
				BreakAllStair(transform.position.y);
				sequence ++;
			}
			transform.Translate(Vector3.down * downSpeed * Time.deltaTime);
			elevatorCameraPivot.Translate(Vector3.down * downSpeedCamera * Time.deltaTime);
			yield return null;
		}
		
		GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Base1>().Do();
		// Time scale climbs back from 0.8 toward 1 over about one scaled second, then is set to
		// exactly 1.
		for(float t = 0f; t < 1f; t += Time.deltaTime) {
			Time.timeScale = 0.8f + (t * 0.2f);
			yield return null;
		}
		Time.timeScale = 1f;
		shrt.isOnStage = true;
		// Destroying the boss runs OnDestroy, which clears oneThis.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Scratch transform found by name in Start; each user sets its rotation before reading forward
	/// or right.
	/// </summary>
	Transform directionTool;
	/// <summary>
	/// Casts 12 upward rays, 20 units long, from 6.6 units off the axis at the given height, every
	/// 30 degrees starting at 30. A hit piece whose rigidbody is still kinematic gets sparks and
	/// dust chosen by its name, then becomes dynamic with a 1 unit/s downward push and a random
	/// spin; pieces already falling are not kinematic and are skipped.
	/// </summary>
	void BreakAllStair(float height)
	{
		directionTool.eulerAngles = Vector3.zero;
		for(int i = 0; i < 12; i++) {
			directionTool.Rotate(Vector3.up, 30f);
			Vector3 toPosition = Vector3.up * height + (directionTool.forward * 6.6f);
			RaycastHit raycastHit;
			if(Physics.Raycast(toPosition, Vector3.up, out raycastHit, 20, checkStairLayerMask.value) ) {
				Rigidbody thisRigidbody = raycastHit.collider.attachedRigidbody;
				if(thisRigidbody.isKinematic) {
					// stop effect
					if(thisRigidbody.name.Contains("landing")) {
						// Effects start 120 degrees past a landing's rotation and 127.5 past a
						// stair's, wrapped once; stair effects start 5 units higher and step down
						// each time.
						float thisAngle = thisRigidbody.transform.eulerAngles.y + 120;
						if(thisAngle > 360) {
							thisAngle -= 360;
						}
						StartManySparkEffect(10, thisRigidbody.transform.position.y, 0f, thisAngle, 10f);
						StartManyDustEffect(4, thisRigidbody.transform.position.y, 0f, thisAngle, 30f);
					}
					else if(thisRigidbody.name.Contains("stair")) {
						float thisAngle = thisRigidbody.transform.eulerAngles.y + (120+7.5f);
						if(thisAngle > 360) {
							thisAngle -= 360;
						}
						StartManySparkEffect(9, thisRigidbody.transform.position.y+5, -0.62f, thisAngle, 10f);
						StartManyDustEffect(4, thisRigidbody.transform.position.y+5, -1.67f, thisAngle, 27f);
					}
					
					thisRigidbody.isKinematic = false;
					thisRigidbody.drag = 0f;
					thisRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
					thisRigidbody.AddForce(Vector3.down*1f, ForceMode.VelocityChange);
					thisRigidbody.AddTorque(UnityEngine.Random.onUnitSphere, ForceMode.VelocityChange);
				}
			}
		}
	}
	
	/// <summary>
	/// Damage has a floor of 0.3% of max: with hitPointMax 1000 a gun value of 2 still removes 3.
	/// Health is clamped at 0, and the bar and label are rewritten on each hit.
	/// </summary>
	public void HitByGun(Gun thisGun)
	{
		float damageValue = 0f;
		if(thisGun != null) {
			damageValue = thisGun.DamageValue();
		}
		// by time
		if(damageValue < (hitPointMax * 0.003f)) {
			// 0.3% per a shot
			damageValue = hitPointMax * 0.003f;
		}
		
		hitPoint -= damageValue;
		if(hitPoint < 0f){
			hitPoint = 0f;
		}
		
		myHPUIFill.fillAmount = hitPoint / hitPointMax;
		int showHP = (int)hitPoint;
		// The label shows health truncated to a whole number over the max.
		string showHPString = showHP.ToString() + "/" + hitPointMax.ToString();
		myHPUILabel.text = showHPString;
	}
	public void HitByExplosion()
	{
		
	}
	
	
	
	
	public void HandDecal(Transform hand) {
	}
	/// <summary>
	/// Finds the decal control on first use, decals the stair mesh within 2 units below the point,
	/// then each wall mesh whose height is within 5 units of it.
	/// </summary>
	public void BigLaserDecal(Vector3 position)
	{
		if(decalControlB == null) {
			decalControlB = GameObject.Find("ZelevatorDecalControlB").GetComponent<DecalControl>();
		}
		
		// stair decal
		RaycastHit hit;
		if(Physics.Raycast(position + Vector3.up, Vector3.down, out hit, 2, (int)checkStairLayerMask) ) {
			MeshFilter mf = hit.collider.GetComponentInParent<MeshFilter>();
			decalControlB.DoMeshFilter(position, Vector3.down, Vector3.forward, mf);
		}
		
		// wall decal
		for(int i=0; i<wallMeshs.Length; i++)
		{
			if(wallMeshs[i] == null) { continue; }
			float heightDiff = Mathf.Abs(position.y - wallMeshs[i].transform.position.y);
			if(heightDiff < 5) {
				Vector3 direction = theOne.SetDirection(position, true);
				decalControlB.DoMeshFilter(position, direction, Vector3.up, wallMeshs[i]);
			}
		}
	}
	/// <summary>
	/// Places a copy on the circle of the given radius around the vertical axis at the given height
	/// and angle, turned 180 degrees past that angle in world space.
	/// </summary>
	void SetEffectInCylinder(GameObject effect0, float height, float angle, float distance)
	{
		GameObject effect = (GameObject)Instantiate(effect0);
		directionTool.eulerAngles = Vector3.zero;
		directionTool.Rotate(Vector3.up, angle);
		
		effect.transform.position = Vector3.up * height + directionTool.forward * distance;
		effect.transform.Rotate(Vector3.up, angle + 180, Space.World);
		effect.SetActive(true);
	}
	public void StartManySparkEffect(int quantity, float heightStart, float heightChange, float angleStart, float angleChange)
	{
		StartCoroutine(ManySparkEffect(quantity, heightStart, heightChange, angleStart, angleChange));
	}
	/// <summary>
	/// Sparks: first one at once, then one every 0.1 s on radius 7.6, stepping height and angle
	/// each time.
	/// </summary>
	IEnumerator ManySparkEffect(int quantity, float heightStart, float heightChange, float angleStart, float angleChange)
	{
		float height = heightStart;
		float angle = angleStart;
		for(int i = 0; i < quantity; i ++) {
			SetEffectInCylinder(effect_spark0, height, angle, 7.6f);
			height += heightChange;
			angle += angleChange;
			yield return new WaitForSeconds(0.1f);
		}
	}
	public void StartManyDustEffect(int quantity, float heightStart, float heightChange, float angleStart, float angleChange)
	{
		StartCoroutine(ManyDustEffect(quantity, heightStart, heightChange, angleStart, angleChange));
	}
	/// <summary>
	/// Dust waits 0.2 s before each copy and uses a random radius from 5.8 to 7.4.
	/// </summary>
	IEnumerator ManyDustEffect(int quantity, float heightStart, float heightChange, float angleStart, float angleChange)
	{
		float height = heightStart;
		float angle = angleStart;
		for(int i = 0; i < quantity; i ++) {
			yield return new WaitForSeconds(0.2f);
			SetEffectInCylinder(effect_dustSplash0, height, angle, UnityEngine.Random.Range(5.8f,7.4f));
			height += heightChange;
			angle += angleChange;
		}
	}
	
	
	/// <summary>
	/// directionTool's forward and right are perpendicular unit axes, so the normalized halfway
	/// vector lies 45 degrees to the right of the direction to the player, or 45 degrees to its
	/// left when isRight is false.
	/// </summary>
	Vector3 TowardOfMore(bool isRight) {
		Vector3 direction = shrt.DirectionToPlayer(transform.position);
		directionTool.rotation = Quaternion.LookRotation(direction);
		if(isRight) {
			direction = Vector3.Lerp(directionTool.forward, directionTool.right, 0.5f);
		}
		else {
			direction = Vector3.Lerp(directionTool.forward, directionTool.right*-1, 0.5f);
		}
		direction.Normalize();
		return direction;
	}
	/// <summary>
	/// Distance between the direction to the player and the boss's forward: 0 when facing it; for
	/// unit vectors 0.7 is about 41 degrees off.
	/// </summary>
	public float HowForwardToPlayer()
	{
		Vector3 direction = shrt.DirectionToPlayer(transform.position);
		return Vector3.Distance(direction, transform.forward);
	}
	
	/// <summary>
	/// The two diagonals have equal length, so the nearer one is the one with a positive dot
	/// product; the result is true when the player direction's right component exceeds its forward
	/// component. Player straight right: true; straight ahead: false; straight behind: true.
	/// </summary>
	bool IsRightToPlayer() {
		Vector3 direction = shrt.DirectionToPlayer(transform.position);
		Vector3 direction2 = Vector3.Lerp(transform.right, transform.forward*-1, 0.5f);
		direction2.Normalize();
		Vector3 direction3 = direction2 * -1;
		
		float dis1 = Vector3.Distance(direction, direction2);
		float dis2 = Vector3.Distance(direction, direction3);
		
		if(dis1 < dis2) {
			return true;
		}
		else {
			return false;
		}
	}
	
//-------------------------
	void OnDestroy() {
		// Clears the static handle so nothing reaches the destroyed boss through it.
		oneThis = null;
	}
}
