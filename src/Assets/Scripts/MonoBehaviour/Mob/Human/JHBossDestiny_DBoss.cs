/*
 * A sword-wielding boss enemy: after StartDB it points the camera at itself, locks the player's
 * aim onto it and runs Play, a loop that every 0.4 s picks a movement speed or an attack
 * coroutine. Update then moves it each frame along moveDirection at moveSpeed, keeps it on the
 * ground, chases over the NavMesh when the player is out of sight, and spreads its wings with its
 * speed. The actionName string ties these together: "" means idle and ready for a new decision,
 * "wait" freezes Update, and each attack sets its own name and puts "" back when it ends. Static
 * fields shared by every instance hold the centre instance (the one with copies), the lynch mode
 * that swaps ThreeSlash for QuickSlash, the phase number and the laugh cooldown. Hits lower
 * hitPoint and refresh the HUD of the centre; the death path runs through BackTumble or
 * HitByExplosion to Die.
 */
using UnityEngine;
using System.Collections;

public class JHBossDestiny_DBoss : Mob{

	/// <summary>
	/// Set in Start by the instance whose copys array is not empty; every instance reads its sound
	/// clips from oneCenter.audioClips, so all attack sounds depend on this being set.
	/// </summary>
	public static JHBossDestiny_DBoss oneCenter;
	/// <summary>
	/// When true, StartThreeSlash runs QuickSlash instead of ThreeSlash and StartBlurMe does
	/// nothing. Gun hits on instances whose meIsCenter is false then only make them laugh. The
	/// centre resets it to false in Start.
	/// </summary>
	public static bool isLynch;

	shooterRoot shrt;
    internal AudioSource myAudio;
	Renderer[] myRenderers;
    public MeleeWeaponTrail mySwordTrail;
	ParticleSystem[] effect_auras;
	public GameObject[] myWings;
	/// <summary>
	/// Current wing spread in degrees. Update eases it toward 20 + 1.6 * moveSpeed.
	/// </summary>
	float wingAngle=20f;
	public JHMimicAnimator[] myMimics;
	public JHBossDestiny_DBoss[] copys;
	/// <summary>
	/// When true, OnEnable restarts this instance with PlayOfCopy, and StartBlurMe refuses to run.
	/// </summary>
	bool meIsCopy;
	bool meIsCenter;
	public GameObject scroll0;
	public GameObject effect_slash0;
	public GameObject effect_slash1;
	public GameObject effect_slasherA0;
	public GameObject effect_slasherB0;
	public GameObject slowZone0;

	/// <summary>
	/// State key: "" is idle, "wait" makes Update return at once, and any other value names the
	/// running action. Every Start* method refuses to begin while it is not "" (StartDie also
	/// accepts "ready").
	/// </summary>
	internal string actionName="";
	/// <summary>
	/// Play sets it to 1 and has patterns only for phase 1; 3 allows homing projectiles and 5
	/// drives the camera look-ahead in Update.
	/// </summary>
	public static int phaseNumber=1;
	internal string[] chatTexts;
	public Animator m_pMimicAni;
	public Transform m_pHoming;


	/// <summary>
	/// Set by HitByMelee and used by the Play loop at its next idle tick, so a melee hit never
	/// interrupts a running attack.
	/// </summary>
	bool toBackTumble;

	//damages
	float[] threeSlashDamages;
	/// <summary>
	/// These fields are filled by SetParameter from the stage level.
	/// </summary>
	float chargeSlashDamage;
	float[] rushDamages;
	float paperDamage;

	//status
	float moveSpeed;
	/// <summary>
	/// Target speed; while idle, Update moves moveSpeed toward it at moveSpeedAccel units per
	/// second.
	/// </summary>
	internal float moveSpeedTo;
	float moveSpeedAccel;

	//map
	LayerMask groundLayerMask;

	//phase1
	GameObject phaseBall0;

	//phase3
	float timeToShootHomingProjectile;
	float timeToSetHomingProjectile;
	GameObject homingProjectile0;
	/// <summary>
	/// Ring buffer of 20 slots: SetHomingProjectile writes at homingProjectilesIndex and wraps to
	/// 0, and ShootHomingProjectile empties the slot it launches from.
	/// </summary>
	ProjectileHoming[] homingProjectiles;
	int homingProjectilesIndex;
	/// <summary>
	/// Launching is held back until the write index has passed 3, meaning at least four projectiles
	/// have been placed.
	/// </summary>
	bool isBeganShootHomingProjectile;

	/// <summary>
	/// Both timers are absolute Time.time values; 0 means "decide at the next tick".
	/// </summary>
	float timeToSetPattern=0f;
	float timeToChargeAndSlash=0f;

	bool isBlurMeing;
	/// <summary>
	/// Alternates the side of each long-range blur warp between right and left.
	/// </summary>
	bool blurWarpIsRight;
	/// <summary>
	/// Cycled 1, 2, 3, 0 by StartBlurMe; BlurMeB picks its mimic by this index.
	/// </summary>
	int blurNumber=0;

	/// <summary>
	/// Charge stage 0, 1 or 2: it picks the wind-up speed and moves forward at the end of
	/// ChargeAndSlash.
	/// </summary>
	byte code_ChargeAndSlash=0;
	Vector3 pastPosition;

	/// <summary>
	/// Cooldown timestamps that limit how often the miss marker, hit voice and laugh can fire.
	/// </summary>
	float timeToMessageMiss;
	float timeToHitVoice;
	public static float timeToLaugh;

	void Start(){

		// Registers with the mobs manager, caches scene references, hides the projectile templates
		// that are cloned later, and sets full HP.
		indexNumber=theOne.oneThis.oneMobsManager.AddMobB(transform,1);

		if(myRotateTransform==null){myRotateTransform=transform;}
		
		groundLayerMask=theOne.oneThis.layerMasks[9];

		one=GameObject.Find("theOne").GetComponent<theOne>();
				
		shrt=theOne.oneThis.oneShooterRoot;
		
		moveDirection=Vector3.forward;
		
		myAudio=transform.Find("audio").audio;
		myRenderers=GetComponentsInChildren<Renderer>();
		myAnimator=GetComponentInChildren<Animator>();
		myNavMeshAgent=GetComponent<NavMeshAgent>();
		
		oneThis=this;
		
		// The projectile templates sit under the parent and are deactivated, so only configured
		// clones, activated after setup, ever act.
		phaseBall0=transform.parent.Find("ExplosiveProjectile0").gameObject;
		phaseBall0.SetActive(false);
		homingProjectile0=transform.parent.Find("HomingProjectile0").gameObject;
		homingProjectile0.SetActive(false);
		homingProjectiles=new ProjectileHoming[20];
				
		myMobType=MobType.humanboss;
		
		// The player can only hit it while locked on, until Play clears this flag.
		myShootableObject.isShootOnlyLocked=true;

		// SetParameter must come first because it computes hitPointMax, which this line copies
		// into hitPoint.
		SetParameter();
		hitPoint=(float)hitPointMax*1f;
		
		actionName="wait";

		// Only the instance that owns copies becomes the shared centre and clears lynch mode.
		if(copys.Length>0){
			oneCenter=this;
			isLynch=false;
			Debug.Log("1");
		}
	}
	public void StartDB(){
		// StartDB is the external entry point. Cor_STart sets the boss camera pivot and the
		// BetweenPosition factor, then starts Play by name.
		StartCoroutine("Cor_STart");
	}
	IEnumerator Cor_STart(){
		shrt.SetCameraPivotForBoss("Mob_Sadame_DBoss");
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor=0.3f;
		StartCoroutine("Play");
		yield return null;
	}
	void OnEnable(){
		// For copies, each activation restores full HP and restarts the copy loop; for other
		// instances enabling does nothing.
		if(meIsCopy){
			hitPoint=hitPointMax;
			actionName="wait";
			StartCoroutine("PlayOfCopy");
		}
	}

	void SetParameter(){
		// Example for stage level 3: hitPointMax = 1000 + 1500 = 2500, or 250 without copies.
		// Slashes deal 62/62/112, the charge slash 121, rush damages are 224/168/112/92,
		// experience is 440 and paper damage is 115.
		int myLevel=8;		
		myLevel=shrt.NowStageLevel;

		hitPointMax=1000f+500*myLevel;
		if(copys.Length==0){
			hitPointMax=(float)hitPointMax*0.1f;
		}
		evasionRate=0.2f;

		threeSlashDamages=new float[3];
		threeSlashDamages[0]=50f+4f*myLevel;
		threeSlashDamages[1]=50f+4f*myLevel;
		threeSlashDamages[2]=100f+4f*myLevel;
		
		chargeSlashDamage=100f+7f*myLevel;
		
		rushDamages=new float[4]{200f+8f*myLevel,150f+6f*myLevel,100f+4f*myLevel,80f+4f*myLevel};
		
		experiencePoint=200+80*myLevel;
		paperDamage=100f+5f*myLevel;
	}
	
	/// <summary>
	/// Chases the player over the NavMesh at speed 3 with animator code 10; Update uses it when the
	/// player is out of sight. It does nothing at zero HP.
	/// </summary>
	void NavUpdate(){
		if(hitPoint==0){
			return;	
		}
		
		myNavMeshAgent.speed=3f;

		if(myAnimator.GetInteger("codeNumber")!=10){
			myAnimator.SetInteger("codeNumber",10);
		}
		myNavMeshAgent.SetDestination(theOne.oneThis.oneShooterRoot.myTransform.position);
		Debug.Log("Sadame Speed = "+myNavMeshAgent.speed);
	}
	
	void Update(){
		if(actionName=="wait"){return;}
		
		// The pathfinding branch is taken only when the boss is alive, idle, more than 1 unit from
		// the player and CheckSight returns -1. Every other frame stops the agent and uses direct
		// steering below.
		if(hitPoint>0 && actionName=="" && Vector3.Distance(transform.position,one.oneShooterRoot.myTransform.position)>1f && CheckSight(one.oneShooterRoot.myTransform,20f)==-1){
			Debug.Log("bbbb");
			NavUpdate();
			return;
		}
		else{
			myNavMeshAgent.Stop();
		}
		
		// Speed easing and the automatic close slash (within 0.6) run only while idle, so attack
		// coroutines keep the moveSpeed they set.
		if(actionName==""){
			if(IsInSlash(0.6f)){StartThreeSlash();}
			moveSpeed=Mathf.MoveTowards(moveSpeed,moveSpeedTo,moveSpeedAccel*Time.deltaTime);
		}
		
		// Turns toward moveDirection by at most rotateSpeed degrees per second, moves in world
		// space, then snaps the height to the ground.
		transform.rotation=Quaternion.RotateTowards(transform.rotation,Quaternion.LookRotation(moveDirection),rotateSpeed*Time.deltaTime);
		transform.Translate(moveDirection*moveSpeed*Time.deltaTime,Space.World);		
		Vector3 position=transform.position;
		position.y=GroundHeight();
		transform.position=position;
			
		myAnimator.SetFloat("moveSpeed",moveSpeed);

		if(phaseNumber==5){
			// lookRange = min(10 + player distance, cameraCenterDistance). For example, a distance
			// of 6 with a cap of 12 gives min(16, 12) = 12, and the camera centre moves toward it
			// at 10 units per second.
			float lookRange=Mathf.Min(10f+shrt.DistanceToPlayer(myAnimator.transform.position)*1f,shrt.cameraCenterDistance);
			shrt.cameraCenter.localPosition=Vector3.MoveTowards(shrt.cameraCenter.localPosition,Vector3.forward*lookRange,10f*Time.deltaTime);
		}
		
		// Only the centre spawns (every 0.2 s) and launches (every 2 s) homing projectiles, so
		// copies never add to the shared salvo.
		if(this==oneCenter){
			if(Time.time>timeToSetHomingProjectile){
				SetHomingProjectile();
				timeToSetHomingProjectile=Time.time+0.2f;
			}
			
			if(Time.time>timeToShootHomingProjectile){
				ShootHomingProjectile();
				timeToShootHomingProjectile=Time.time+2f;	
			}
		}


		// At moveSpeed 4 the target is 26.4 degrees. Wings open quickly (600 degrees per second)
		// but close slowly (60 degrees per second). Wings 0/2 and 1/3 are mirrored by 360 - angle
		// versus 180 + angle.
		float g_fWingTerAngle=20f+moveSpeed*1.6f;
		float wingSpeed=600f;
		if(g_fWingTerAngle<wingAngle){
			wingSpeed=60f;
		}
		wingAngle=Mathf.MoveTowards(wingAngle,g_fWingTerAngle,wingSpeed*Time.deltaTime);		
		myWings[0].transform.localEulerAngles=new Vector3(0,360-wingAngle,350);
		myWings[1].transform.localEulerAngles=new Vector3(0,180+wingAngle,350);
		myWings[2].transform.localEulerAngles=new Vector3(0,360-wingAngle,30);
		myWings[3].transform.localEulerAngles=new Vector3(0,180+wingAngle,30);

	}
	Vector3 DirectionToPlayer(){
		// The vector is flattened to the XZ plane before normalising, so height differences never
		// tilt the boss. It is zero when the two XZ positions match.
		Vector3 direction=shrt.myTransform.position-transform.position;
		direction.y=0;
		direction.Normalize();
		return direction;
	}
	Vector3 DirectionToPast(){
		Vector3 direction=pastPosition-transform.position;
		direction.y=0;
		direction.Normalize();
		return direction;
	}
	Vector3 DirectionToSide(){
		// Picks the perpendicular side closer to the current moveDirection, then blends it 40%
		// toward the player. Example: with the player straight ahead (0,0,1), the cross product
		// gives (-1,0,0), and the lerp yields (-0.6,0,0.4), which is not unit length (about 0.72).
		Vector3 directionToSide;
		Vector3 directionToPlayer=DirectionToPlayer();
		Vector3 directionToSide0=Vector3.Cross(directionToPlayer,Vector3.up);
		Vector3 directionToSide1=directionToSide0*-1;
		if(Vector3.Distance(moveDirection,directionToSide0)<Vector3.Distance(moveDirection,directionToSide1)){
			directionToSide=directionToSide0;
		}
		else{
			directionToSide=directionToSide1;
		}
		directionToSide=Vector3.Lerp(directionToSide,directionToPlayer,0.4f);
		return directionToSide;
	}

	Vector3 LookAtPosition(Vector3 position){
		// Moves the target to the boss's own height so LookAt only turns around the vertical axis.
		position.y=transform.position.y;
		return position;
	}

	float GroundHeight(){
        // Below -1 the height is kept as is. Otherwise the ray starts 1 unit above and reaches y +
        // 2 down, so from y = 3 it spans world heights 4 to -1. On a miss the current height
        // stays.
        if(transform.position.y<-1f){return transform.position.y;}
        RaycastHit hitInfo;
        if(Physics.Raycast(transform.position+Vector3.up,Vector3.down,out hitInfo,transform.position.y+2f,groundLayerMask.value)){
			return hitInfo.point.y;
		}
		else{
			return transform.position.y;
		}
	}

	bool IsInStage(float range){
		// Compares the horizontal distance from the world origin with range.
		Vector3 position=transform.position;
		position.y=0;
		if(position.magnitude<range){
			return true;
		}
		else{
			return false;
		}
	}
	bool IsInSlash(float range){
		// Always false while the player is dead. The distance is measured from a point 0.4 units
		// in front of the animated body, not from the root.
		if(shrt.isDead){return false;}

		if(shrt.DistanceToPlayer(myAnimator.transform.position+myAnimator.transform.forward*0.4f)<range){
			return true;
		}
		else{
			return false;
		}
	}
		
	void SlashEffect(float firstScale,float length,AudioClip audioClip){
		// Both effects spawn 1 unit above the player; only the first gets the scale, length and
		// clip and plays the sound.
		GameObject go=Instantiate(effect_slash0,shrt.myTransform.position+Vector3.up,effect_slash0.transform.rotation) as GameObject;
		GameObject go2=Instantiate(effect_slash1,shrt.myTransform.position+Vector3.up,effect_slash1.transform.rotation) as GameObject;
		go.GetComponent<Effect_slash>().firstScale=firstScale;
		go.GetComponent<Effect_slash>().length=length;
		go.audio.clip=audioClip;
		go.audio.Play();
	}
	void ShootPhaseBall(){
		// Spawns 1 unit ahead and above the body, aimed at the player's shoot pivot. The clone is
		// configured while still inactive (it copies the inactive template) and is activated last.
		Vector3 position=myAnimator.transform.position+transform.forward*1f+Vector3.up*1f;
		Quaternion rotation=Quaternion.LookRotation(shrt.transform_ShootPivot.position-position);
		GameObject go=Instantiate(phaseBall0,position,rotation) as GameObject;
		go.name=go.name+" noAffect";
		ExplosiveProjectile goEx=go.GetComponent<ExplosiveProjectile>();
		goEx.damageOf1st=chargeSlashDamage+1f;
		goEx.damageOf2nd=chargeSlashDamage;
		go.SetActive(true);
	}
	void SetHomingProjectile(){
		// Runs only in phase 3 during the MakeSlowZone action, and stops once 8 live references
		// are counted. Destroyed projectiles compare equal to null in Unity, so they drop out of
		// the count.
		if(phaseNumber!=3){return;}
		if(actionName!="MakeSlowZone"){return;}
		
		int projectileCount=0;
		for(int i=0;i<homingProjectiles.Length;i++){
			if(homingProjectiles[i]!=null){				
				projectileCount+=1;
				if(projectileCount>=8){return;}
			}
		}
		Vector3 position=transform.position+Vector3.up*2f;
		// The rotation points away from the player (position minus pivot). A random offset up to
		// 0.4 and a speed factor of 0.6 to 1.1 scatter the hovering swarm.
		Quaternion rotation=Quaternion.LookRotation(position-shrt.transform_ShootPivot.position);
		GameObject go=Instantiate(homingProjectile0,position,rotation) as GameObject;
		ProjectileHoming goH=go.GetComponent<ProjectileHoming>();
		goH.targetOffset=Random.insideUnitSphere*0.4f;
		goH.moveSpeed=goH.moveSpeed*Random.Range(0.6f,1.1f);
		ExplosiveProjectile goEx=go.GetComponent<ExplosiveProjectile>();
		goEx.damageOf1st=paperDamage+1f;
		goEx.damageOf2nd=paperDamage;
		
		homingProjectiles[homingProjectilesIndex]=goH;
		homingProjectilesIndex+=1;
		if(homingProjectilesIndex==homingProjectiles.Length){homingProjectilesIndex=0;}
		
		go.SetActive(true);
	}
	void ShootHomingProjectile(){
		// The first calls only arm the salvo. After that, the scan starts at the slot after the
		// write index (the oldest entries first). Example: index 5 checks 6 to 19, then 0 to 5,
		// and takes the first projectile more than 4 units from the player.
		if(!isBeganShootHomingProjectile){
			if(homingProjectilesIndex>3){
				isBeganShootHomingProjectile=true;	
			}
			return;
		}
		
		ProjectileHoming goH=null;
		
		int index=homingProjectilesIndex;
		for(int i=0;i<homingProjectiles.Length;i++){
			index+=1;
			if(index==homingProjectiles.Length){index=0;}
			if(homingProjectiles[index]!=null && shrt.DistanceToPlayer(homingProjectiles[index].transform.position)>4){
				goH=homingProjectiles[index];
				homingProjectiles[index]=null;
				break;
			}
		}
		
		if(goH==null){return;}

		// The launched projectile becomes larger, slower and turns at half rate toward the
		// player's pivot. Its explosive part and child objects are switched on only now.
		goH.transform.localScale=goH.transform.localScale*1.4f;
		goH.target=shrt.transform_ShootPivot;
		goH.targetOffset=Vector3.zero;
		goH.moveSpeed=3f;
		goH.rotateSpeed=goH.rotateSpeed*0.5f;
		goH.rotateFactor=1;
		goH.GetComponent<ExplosiveProjectile>().enabled=true;
		goH.transform.Find("ShootableObject air").gameObject.SetActive(true);
		goH.transform.Find("Activate").gameObject.SetActive(true);
		
		StartCoroutine(StopHomingProjectile(goH));
	}
	IEnumerator StopHomingProjectile(ProjectileHoming thisProjectileHoming){

		// The integer Random.Range gives 4, 5 or 6 seconds. After that the target offset drops 2
		// units below the pivot. The null check covers projectiles already destroyed.
		yield return new WaitForSeconds(Random.Range(4,7));
		if(thisProjectileHoming!=null){
			thisProjectileHoming.targetOffset=Vector3.down*2f;
		}
	}
	void ClearHomings(){
		// Destroys every projectile still referenced in the buffer.
		for(int i=0;i<homingProjectiles.Length;i++){
			if(homingProjectiles[i]!=null){
				Destroy(homingProjectiles[i].gameObject);
			}
		}
	}

	void Set_effect_auras(bool onOff){
		// Sets emission on every aura; returns at once when no aura array is assigned.
		if(effect_auras==null){return;}
		if(onOff){
			for(int i=0;i<effect_auras.Length;i++){
				effect_auras[i].enableEmission=true;
			}
		}
		else{
			for(int i=0;i<effect_auras.Length;i++){
				effect_auras[i].enableEmission=false;
			}
		}
	}
	public IEnumerator Play(){
		// Main decision loop, ticking every 0.4 s for the instance's whole life. It unlocks
		// shooting, locks the player onto this boss and clears latching on apL and apR.
		phaseNumber=1;
		
		actionName="";
		
		timeToChargeAndSlash=Time.time+0.5f;
		

		myShootableObject.isShootOnlyLocked=false;
		shrt.LockOn(myShootableObject);
		shrt.apL.isLatching=false;
		shrt.apR.isLatching=false;
		
		while(true){
			// Decisions happen only while idle. A pending back tumble and a fresh look at the
			// player come before the pattern timer is checked.
			if(actionName==""){
				moveDirection=DirectionToPlayer();

				if(toBackTumble){
					toBackTumble=false;
					StartBackTumble();
				}
				
				if(Time.time>timeToSetPattern){

					// While the player is dead the boss slows to a stop and waits, re-checking
					// every 0.4 s.
					while(shrt.isDead){
						moveSpeedTo=0f;
						moveSpeedAccel=4f;
						rotateSpeed=200f;
						yield return new WaitForSeconds(0.4f);
					}
					int num_D=phaseNumber;
					
					//phase1
					if(num_D==1){

						// Checks run in this order: zero HP leads to a back tumble (which leads on
						// to Die); within 2 units, a slash; beyond 4 units with the cooldown over,
						// a charge; otherwise a random approach.
						if(hitPoint<=0){
							StartBackTumble();
						}
						else if(shrt.DistanceToPlayer(transform.position)<2f){
							// 4.1 works as a marker: the first close tick only speeds up, and the
							// slash comes one decision later (at least 1 s on). Exact equality
							// holds because the same literal is stored and compared.
							if(moveSpeedTo==4.1f){
								StartThreeSlash();
							}
							else{
								moveSpeedTo=4.1f;
								moveSpeedAccel=4f;
								rotateSpeed=2000;
								timeToSetPattern=Time.time+1f;
							}
						}
						else if(Time.time>timeToChargeAndSlash && shrt.DistanceToPlayer(transform.position)>4f){
							StartChargeAndSlash();
						}
						else{							
							// 40% of the time it rushes at speed 4 with quick turning, otherwise
							// it walks at speed 1; either way it decides again after 2 s.
							float randomValue=Random.value;
							if(randomValue<0.4f){
								moveSpeedTo=4f;
								moveSpeedAccel=4f;
								rotateSpeed=400f;
								timeToSetPattern=Time.time+2f;
							}
							else{
								moveSpeedTo=1f;
								moveSpeedAccel=4f;
								rotateSpeed=200f;
								timeToSetPattern=Time.time+2f;
							}
						}
					}
					else{
						Debug.Log("error");
					}
				}
			}
			yield return new WaitForSeconds(0.4f);
		}
	}

	
	IEnumerator PlayOfCopy(){
		// Reads the actionName and moveSpeedTo of the BossDestiny component on the object named
		// BossDestiny to take turns with it.
		yield return new WaitForSeconds(1f);
		BossDestiny originalMe=GameObject.Find("BossDestiny").GetComponent<BossDestiny>();
		actionName="";
		
		Set_effect_auras(true);
		
		// Makes 50 decisions 0.4 s apart (about 20 s after the 1 s delay), then the coroutine ends
		// and the copy stops choosing.
		for(int i=0;i<50;i++){
			if(actionName==""){
				moveDirection=DirectionToPlayer();
				
				if(Time.time>timeToSetPattern){

					// While the other boss is idle and rushing faster than 3, this copy holds back
					// to walking speed for 1 s. Copies have no charge attack.
					if(originalMe.actionName=="" && originalMe.moveSpeedTo>3f){
						moveSpeedTo=1f;
						moveSpeedAccel=4f;
						rotateSpeed=200f;
						timeToSetPattern=Time.time+1f;
					}
					
					else if(shrt.DistanceToPlayer(transform.position)<2f){
						if(moveSpeedTo==4.1f){
							StartThreeSlash();
						}
						else{
							moveSpeedTo=4.1f;
							moveSpeedAccel=4f;
							rotateSpeed=2000;
							timeToSetPattern=Time.time+1f;
						}
					}
					else{							
						float randomValue=Random.value;
						if(randomValue<0.4f){
							moveSpeedTo=4f;
							moveSpeedAccel=4f;
							rotateSpeed=400f;
							timeToSetPattern=Time.time+2f;
						}
						else{
							moveSpeedTo=1f;
							moveSpeedAccel=4f;
							rotateSpeed=200f;
							timeToSetPattern=Time.time+2f;
						}
					}
				}
			}
			yield return new WaitForSeconds(0.4f);
		}
	}

	void StopBlurMe(){
		// Stops BlurMeA by name and clears the flag so a new blur can start.
		isBlurMeing=false;
		StopCoroutine("BlurMeA");
	}
		
	void StartBlurMe(){
		// Blurs are skipped for copies, in lynch mode, during other actions (except Die) and while
		// one is already running.
		if(meIsCopy){return;}
		if(isLynch){return;}
		if(actionName!="" && actionName!="Die"){return;}
		if(isBlurMeing){return;}
		
		blurNumber+=1;
		if(blurNumber==4){blurNumber=0;}
		StartCoroutine("BlurMeA");
	}
	
	IEnumerator BlurMeB(){
		
		int thisBlurNumber=blurNumber;
		
		myMimics[thisBlurNumber].Initialize(false,0f);
		myMimics[thisBlurNumber].myAnimatorGO.SetActive(true);
				
		float randomRange=Random.Range(0.4f,0.8f);
		Vector3 randomPosition=transform.right*Random.Range(-randomRange,randomRange);
		myMimics[thisBlurNumber].positionOffset=new Vector3(0f,0f,0f);
		
		float duration=0.4f;
		for(float p=0;p<duration;p+=Time.deltaTime){
			myMimics[thisBlurNumber].positionOffset=Vector3.Lerp(randomPosition,Vector3.zero,p/duration);
			yield return null;
		}
		myMimics[thisBlurNumber].positionOffset=Vector3.zero;

		myMimics[thisBlurNumber].myAnimatorGO.SetActive(false);
	}

	IEnumerator BlurMeA(){
		// A blink-step: the mimics appear, the body hides, the boss warps, the mimics slide back
		// in, and then the body reappears. The loops with a fixed count of 4 need at least four
		// mimics.
		isBlurMeing=true;
		
		for(int i=0;i<myMimics.Length;i++){
			myMimics[i].Initialize(false,0.2f);
			myMimics[i].myAnimatorGO.SetActive(true);
		}
		yield return new WaitForSeconds(0.2f);
		// Particle renderers are left on so effects stay visible while the body is hidden.
		for(int i=0;i<myRenderers.Length;i++){
			if(myRenderers[i].GetComponent<ParticleSystemRenderer>()==null){
				myRenderers[i].enabled=false;
			}
		}
				
		Vector3[] randomPositions=new Vector3[4];
		float randomRange=Random.Range(0.4f,0.8f);
		for(int i=0;i<4;i++){
			// Side offsets reach up to ±0.8 × 1.6 = ±1.28 along the boss's right axis.
			Vector3 randomPosition=transform.right*Random.Range(-randomRange,randomRange)*1.6f;
			randomPositions[i]=randomPosition;
		}
		
		float duration=Random.Range(0.1f,0.2f);

		for(float p=0;p<duration;p+=Time.deltaTime){
			for(int i=0;i<4;i++){
				myMimics[i].positionOffset=Vector3.Lerp(randomPositions[i],Vector3.zero,p/duration);
			}
			yield return null;
		}
		
		float distanceToPlayer=shrt.DistanceToPlayer(transform.position);
		if(actionName!="Die"){
			Vector3 warpPosition=Vector3.zero;

			// Example: at player distance 10 while chasing, max(2, 1) × 0.4 = 0.8 forward. When
			// not chasing at distance 2.5, it warps 2.3 forward and stops 0.2 short of the player.
			float distance=Mathf.Max(distanceToPlayer*0.2f,1f);
			if(moveSpeedTo>2f){
				//chase
				distance*=0.4f;
				if(distanceToPlayer<2f){
					distance=distanceToPlayer-0.2f;
				}
			}
			else if(distanceToPlayer<3f){
				distance=distanceToPlayer-0.2f;
			}

			warpPosition=Vector3.forward*distance;

			// Only at distance 3 or more does the warp add an alternating sideways step of
			// randomRange.
			if(distanceToPlayer>=3f){
				if(blurWarpIsRight){
					blurWarpIsRight=false;
					warpPosition+=Vector3.right*randomRange;
				}
				else{
					blurWarpIsRight=true;
					warpPosition+=Vector3.left*randomRange;
				}

			}
			

			// Translate without a space argument moves in local space, so "forward" means the
			// direction the boss faces.
			transform.Translate(warpPosition);

			transform.LookAt(LookAtPosition(shrt.myTransform.position));
		}
		
		// Plays the same converging slide a second time from the same offsets after the warp.
		for(float p=0;p<duration;p+=Time.deltaTime){
			for(int i=0;i<4;i++){
				myMimics[i].positionOffset=Vector3.Lerp(randomPositions[i],Vector3.zero,p/duration);
			}
			yield return null;
		}

		for(int i=0;i<myMimics.Length;i++){
			myMimics[i].positionOffset=Vector3.zero;
			myMimics[i].myAnimatorGO.SetActive(false);
		}
		for(int i=0;i<myRenderers.Length;i++){
			myRenderers[i].enabled=true;
		}
		// Waits one more blur duration after the body reappears before another blur may start.
		yield return new WaitForSeconds(duration);
		isBlurMeing=false;
	}


	void StartThreeSlash(){
		// actionName is set before the coroutine starts, so further calls in the same frame are
		// refused.
		if(actionName!=""){return;}
		actionName="ThreeSlash";
		if(isLynch==false){
			StartCoroutine("ThreeSlash");
		}else{
			StartCoroutine("QuickSlash");
		}
	}

	IEnumerator ThreeSlash(){
		// A combo of up to three root-motion swings. The second and third happen only if the
		// player is still within 1.2 and 1.8 respectively, and once one check fails every later
		// swing is skipped.
		moveSpeed=0f;
		myAnimator.applyRootMotion=true;
		
		bool isSlash=true;
		float endDelay=0;

		myAnimator.transform.LookAt(LookAtPosition(shrt.transform.position));
		if(isSlash){			
			myAnimator.SetInteger("codeNumber",21);
            myAudio.PlayOneShot(oneCenter.audioClips[5]);
			
			yield return new WaitForSeconds(0.1f);
			
			yield return new WaitForSeconds(0.1f);
            mySwordTrail.Emit=true;
			
			yield return new WaitForSeconds(0.1f);
            mySwordTrail.Emit=false;
			bool isMiss=true;
			// The hit check uses a larger reach than the swing check (1.2, 1.6 and 2.4). StartHit
			// gets a point 1 unit ahead of the body and then 2 units toward the player.
			if(IsInSlash(1.2f)){
				Debug.Log("In Slash 0!");
				Vector3 position=myAnimator.transform.position+myAnimator.transform.forward;
				Vector3 direction=(shrt.transform.position-position).normalized;
				position+=direction*2f;
				if(shrt.StartHit(position,1,0f,threeSlashDamages[0])){
					SlashEffect(1f,1f,oneCenter.audioClips[0]);
					isMiss=false;
				}
			}
			if(isMiss){
                // Random.Range with integers excludes the upper bound, so a miss plays clip 3 or
                // 4.
                myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3,5)]);
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			endDelay=0.2f;
		}
		
		myAnimator.transform.LookAt(LookAtPosition(shrt.transform.position));
		if(!IsInSlash(1.2f)){isSlash=false;}
		if(isSlash){
			myAnimator.SetInteger("codeNumber",22);
            myAudio.PlayOneShot(oneCenter.audioClips[6]);
			
			yield return new WaitForSeconds(0.1f);
            mySwordTrail.Emit=true;
			
			yield return new WaitForSeconds(0.1f);
            mySwordTrail.Emit=false;
			bool isMiss=true;
			if(IsInSlash(1.6f)){
				Debug.Log("In Slash 1!");
				Vector3 position=myAnimator.transform.position+myAnimator.transform.forward;
				Vector3 direction=(shrt.transform.position-position).normalized;
				position+=direction*2f;
				if(shrt.StartHit(position,1,0f,threeSlashDamages[1])){
					SlashEffect(1f,1f,oneCenter.audioClips[1]);
					isMiss=false;
				}
			}
			if(isMiss){
                myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3,5)]);
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			endDelay=0.2f;
		}

		myAnimator.transform.LookAt(LookAtPosition(shrt.transform.position));
		if(!IsInSlash(1.8f)){isSlash=false;}
		if(isSlash){
			myAnimator.SetInteger("codeNumber",23);
            myAudio.PlayOneShot(oneCenter.audioClips[7]);
			
			yield return new WaitForSeconds(0.1f);
            mySwordTrail.Emit=true;
			
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
            mySwordTrail.Emit=false;
			bool isMiss=true;
			if(IsInSlash(2.4f)){
				Debug.Log("In Slash 2!");
				// The last swing hits from behind the player along the boss's facing and passes 2
				// where the others pass 1.
				if(shrt.StartHit(shrt.transform.position-myAnimator.transform.forward,2,0f,threeSlashDamages[2])){
					SlashEffect(1f,2f,oneCenter.audioClips[2]);
					isMiss=false;
				}
			}
			if(isMiss){
                myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3,5)]);
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			endDelay=0f;
		}


		// Copies the distance covered by root motion from the animated child back to the root,
		// then zeroes the child so Update carries on from where the animation ended.
		myAnimator.applyRootMotion=false;
		transform.position=myAnimator.transform.position;
		transform.eulerAngles=myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition=Vector3.zero;
        myAnimator.transform.localEulerAngles=Vector3.zero;
        moveDirection=transform.forward;
		
		myAnimator.SetInteger("codeNumber",10);
		
		// A combo that stopped after the first or second swing waits 0.2 s more. A full combo ends
		// with no extra delay.
		if(endDelay>0){
			yield return new WaitForSeconds(endDelay);
		}
		// Zeroing the timer makes Play choose again at its next tick.
		timeToSetPattern=0f;
		actionName="";
	}
	
	IEnumerator QuickSlash(){
		// Same structure as ThreeSlash at double animator speed, with shorter waits, no sword
		// trail or swing voices and smaller slash effects. The animator speed is reset to 1 at the
		// end.
		moveSpeed=0f;
		myAnimator.speed=2f;
		myAnimator.applyRootMotion=true;
		
		bool isSlash=true;
		float endDelay=0;

		myAnimator.transform.LookAt(LookAtPosition(shrt.transform.position));
		if(isSlash){			
			myAnimator.SetInteger("codeNumber",21);
			
			yield return new WaitForSeconds(0.1f);
			
			yield return new WaitForSeconds(0.1f);
			bool isMiss=true;
			if(IsInSlash(1.2f)){
				Vector3 position=myAnimator.transform.position+myAnimator.transform.forward;
				Vector3 direction=(shrt.transform.position-position).normalized;
				position+=direction*2f;
				if(shrt.StartHit(position,1,0f,threeSlashDamages[0])){
					SlashEffect(0.8f,0.4f,oneCenter.audioClips[0]);
					isMiss=false;
				}
			}
			if(isMiss){
                myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3,5)]);
			}
			yield return new WaitForSeconds(0.1f);
			endDelay=0.1f;
		}
		
		myAnimator.transform.LookAt(LookAtPosition(shrt.transform.position));
		if(!IsInSlash(1.2f)){isSlash=false;}
		if(isSlash){
			myAnimator.SetInteger("codeNumber",22);
			
			yield return new WaitForSeconds(0.1f);
			bool isMiss=true;
			if(IsInSlash(1.6f)){
				Vector3 position=myAnimator.transform.position+myAnimator.transform.forward;
				Vector3 direction=(shrt.transform.position-position).normalized;
				position+=direction*2f;
				if(shrt.StartHit(position,1,0f,threeSlashDamages[1])){
					SlashEffect(0.8f,0.4f,oneCenter.audioClips[1]);
					isMiss=false;
				}
			}
			if(isMiss){
                myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3,5)]);
			}
			yield return new WaitForSeconds(0.1f);
			endDelay=0.1f;
		}

		myAnimator.transform.LookAt(LookAtPosition(shrt.transform.position));
		if(!IsInSlash(1.8f)){isSlash=false;}
		if(isSlash){
			myAnimator.SetInteger("codeNumber",23);
			
			yield return new WaitForSeconds(0.1f);
			bool isMiss=true;
			if(IsInSlash(2.4f)){
				if(shrt.StartHit(shrt.transform.position-myAnimator.transform.forward,2,0f,threeSlashDamages[2])){
					SlashEffect(0.8f,1f,oneCenter.audioClips[2]);
					isMiss=false;
				}
			}
			if(isMiss){
                myAudio.PlayOneShot(oneCenter.audioClips[Random.Range(3,5)]);
			}
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
			endDelay=0f;
		}
		
		myAnimator.speed=1f;
		myAnimator.applyRootMotion=false;
		transform.position=myAnimator.transform.position;
		transform.eulerAngles=myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition=Vector3.zero;
        myAnimator.transform.localEulerAngles=Vector3.zero;
        moveDirection=transform.forward;
		
		myAnimator.SetInteger("codeNumber",10);
		
		if(endDelay>0){
			yield return new WaitForSeconds(endDelay);
		}
		timeToSetPattern=0f;
		actionName="";
	}

	void StartChargeAndSlash(){		
		// Refused while the first renderer is hidden, which keeps StopBlurMe from cutting a blink
		// while the body is invisible.
		if(actionName!=""){return;}
		if(myRenderers[0].enabled==false){return;}
		
		actionName="ChargeAndSlash";
		StopBlurMe();
		
		StartCoroutine("ChargeAndSlash");
	}
	IEnumerator ChargeAndSlash(){
		// Total time per stage: 0 at normal speed takes 1.1 + 0.7 = 1.8 s; stage 1 at 2x takes 0.4
		// + 0.4 = 0.8 s; stage 2 at 4x takes 0.2 + 0.4 = 0.6 s, since the release caps the speed
		// at 2 and the extra waits only apply at speed 1.
		moveSpeedTo=0f;
		moveSpeed=0f;
		rotateSpeed=600f;
		myAnimator.applyRootMotion=true;
		
		for(int i=0;i<myMimics.Length;i++){
			myMimics[i].Initialize(true,0f);
			myMimics[i].myAnimatorGO.SetActive(true);
		}
		
		if(code_ChargeAndSlash==0){
            myAudio.PlayOneShot(oneCenter.audioClips[10]);
		}
		else if(code_ChargeAndSlash==1){
			myAnimator.speed=2f;
		}
		else{
			myAnimator.speed=4f;
		}
		myAnimator.SetInteger("codeNumber",11);
		
		if(code_ChargeAndSlash==0){
			yield return new WaitForSeconds(1.1f);
		}
		else if(code_ChargeAndSlash==1){
			yield return new WaitForSeconds(0.4f);
		}
		else{
			yield return new WaitForSeconds(0.2f);
		}
		rotateSpeed=600f;
		moveDirection=DirectionToPlayer();
		yield return new WaitForSeconds(0.1f);
		
		// The release animation never runs faster than 2x, even after a 4x wind-up.
		if(myAnimator.speed>2f){
			myAnimator.speed=2f;
		}
		myAnimator.SetInteger("codeNumber",26);
		// The slash is a projectile clone aimed at the player, not a melee hit check.
		ShootPhaseBall();
        myAudio.PlayOneShot(oneCenter.audioClips[11]);
        mySwordTrail.Emit=true;
		yield return new WaitForSeconds(0.1f);
		if(myAnimator.speed==1f){
			yield return new WaitForSeconds(0.1f);
		}
        mySwordTrail.Emit=false;
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.1f);
		if(myAnimator.speed==1f){
			yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(0.1f);
		}
		
		
		// Copies the root-motion movement back to the root, as in the slash coroutines.
		myAnimator.applyRootMotion=false;
		transform.position=myAnimator.transform.position;
		transform.eulerAngles=myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition=Vector3.zero;
        myAnimator.transform.localEulerAngles=Vector3.zero;

		for(int i=0;i<myMimics.Length;i++){
			myMimics[i].myAnimatorGO.SetActive(false);
		}
		myAnimator.speed=1f;
		myAnimator.SetInteger("codeNumber",10);
		actionName="";
		
		// Stage 2 always returns to 0; stages 0 and 1 advance with 40% chance. Only landing on 0
		// sets the 5 s cooldown, so an advance lets Play chain a faster charge at the next distant
		// decision.
		if(code_ChargeAndSlash==2){
			code_ChargeAndSlash=0;
		}
		else{
			if(Random.value<0.4f){
				code_ChargeAndSlash+=1;
			}
			else{
				code_ChargeAndSlash=0;
			}
		}
		
		if(code_ChargeAndSlash==0){
			timeToChargeAndSlash=Time.time+5f;
		}
	}

	void StartBackTumble(){		
		// Root-motion dodge for 0.8 s that also calls LockOffMe on its shootable object. Afterward
		// it continues into Die when HP is exactly 0, which the hit handlers ensure by clamping
		// negatives to 0.
		if(actionName!=""){return;}
		actionName="BackTumble";
		StartCoroutine("BackTumble");
	}
	IEnumerator BackTumble(){
		myAnimator.applyRootMotion=true;
		myAnimator.SetInteger("codeNumber",31);
        myAudio.PlayOneShot(oneCenter.audioClips[18]);
		myShootableObject.LockOffMe();
		
		yield return new WaitForSeconds(0.8f);
		myAnimator.applyRootMotion=false;
		transform.position=myAnimator.transform.position;
		transform.eulerAngles=myAnimator.transform.eulerAngles;
		myAnimator.transform.localPosition=Vector3.zero;
        myAnimator.transform.localEulerAngles=Vector3.zero;
		
		myAnimator.SetInteger("codeNumber",10);
		actionName="";
		
		if(hitPoint==0){StartDie();}
	}
	void Miss(){
		// Spawns the theOne gos[26] object near the boss at most every 0.2 s, parented like the
		// boss.
		if(Time.time>timeToMessageMiss){
			timeToMessageMiss=Time.time+0.2f;
			GameObject go_e=theOne.oneThis.gos[26];
			GameObject go=Instantiate(go_e,transform.position+Random.onUnitSphere*0.4f,go_e.transform.rotation) as GameObject;
			go.transform.parent=transform.parent;
		}
	}

	//For Gun
	public void HitByGun(Gun thisGun){
		// In lynch mode, instances whose meIsCenter is false take no damage. They laugh at most
		// every 4 s, and the static timer makes that cooldown shared by all instances.
		if(isLynch==true && meIsCenter==false){
			
			if(Time.time>timeToLaugh){
				timeToLaugh=Time.time+4f;
				myAudio.PlayOneShot(oneCenter.audioClips[20]);
			}
			return;	
		}
		// A null gun deals 0 damage but still refreshes the HUD; it plays no hit voice.
		float shotValue=0f;
		if(thisGun!=null){
			shotValue=thisGun.DamageValue();
		}
			
		hitPoint-=shotValue;
		// Clamps to exactly 0 and turns off the auras without starting death itself. The Play loop
		// sees hitPoint <= 0 and goes through BackTumble to Die.
		if(hitPoint<0){
			hitPoint=0;
			Set_effect_auras(false);
		}


		
		//user HUD
		if(oneCenter==this && myHPUIFill!=null && myHPUILabel!=null){
			// Only the centre drives the HUD. Example: 1234.7 of 2500 shows fill 0.49 and the
			// label "1234/2500", since the cast drops the fraction.
			myHPUIFill.fillAmount=(float)hitPoint/(float)hitPointMax;
			int hitPoint_int=(int)(float)hitPoint;
			string messageText=hitPoint_int.ToString()+"/"+hitPointMax.ToString();
			myHPUILabel.text=messageText;
		}

		if(Time.time>timeToHitVoice && thisGun!=null){
			timeToHitVoice=Time.time+4f;
			myAudio.PlayOneShot(oneCenter.audioClips[19]);
		}
	}
	//For sword
	public void HitByMelee(){
		// Fixed 50 damage, which also queues a back tumble for the next idle tick; the hit voice
		// plays on every melee hit.
		float shotValue=50f;
			
		hitPoint-=shotValue;
		if(hitPoint<0){
			hitPoint=0;
			Set_effect_auras(false);
		}


		toBackTumble=true;

		//user HUD
		if(oneCenter==this && myHPUIFill!=null && myHPUILabel!=null){
			myHPUIFill.fillAmount=(float)hitPoint/(float)hitPointMax;
			int hitPoint_int=(int)(float)hitPoint;
			string messageText=hitPoint_int.ToString()+"/"+hitPointMax.ToString();
			myHPUILabel.text=messageText;
		}
		
        myAudio.PlayOneShot(oneCenter.audioClips[19]);
	}
	//For Explosion
	void HitByExplosion(Explosion thisExplosion){
		// Fixed 500 damage. Death starts here only when HP would go below zero, and the HUD of
		// whichever instance was hit is refreshed.
		float shotValue=500f;
		
		hitPoint-=shotValue;
		if(hitPoint<0){
			hitPoint=0;
			StartDie();
		}
		
		myHPUIFill.fillAmount=(float)hitPoint/(float)hitPointMax;
		int hitPoint_int=(int)(float)hitPoint;
		string messageText=hitPoint_int.ToString()+"/"+hitPointMax.ToString();
		myHPUILabel.text=messageText;
	}

	void StartDie(){
		// Entered only from idle or "ready"; the name blocks further attacks and a second Die.
		if(actionName!="" && actionName!="ready"){return;}
		
		actionName="Die";
		StartCoroutine("Die");
	}
	
	IEnumerator Die(){
		// Removes the other mobs, loosens BetweenPosition and stops moving. After 0.9 s "wait"
		// freezes Update, and in the Factory2 scene the Clear event is triggered.
		theOne.oneThis.oneMobsManager.KillAll();
		GameObject.Find("BetweenPosition").GetComponent<BetweenPosition>().factor=0.5f;
		myAnimator.SetInteger("codeNumber",10);
		moveSpeedTo=0f;
		moveSpeed=0f;

		yield return new WaitForSeconds(0.9f);
		actionName="wait";

		myNavMeshAgent.enabled=false;

		if(Application.loadedLevelName=="Factory2"){GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Factory>().Do();}
		
	}
	
	
	void OnDestroy(){
		// Stops every coroutine, destroys the HP label's grandparent object and clears oneCenter
		// if it points here, so no stale instance stays shared.
		StopAllCoroutines();
        if(myHPUILabel!=null){
            Destroy(myHPUILabel.transform.parent.parent.gameObject);
        }
		if(oneCenter==this){
			oneCenter=null;	
		}
	}
}
