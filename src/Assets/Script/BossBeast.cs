/*
 * Runs a boss enemy. Each frame, Update works out a phase from the remaining hit points and
 * measures ground-plane distances to the player from the body, neck and horn. It then turns the
 * boss and moves it forward, easing moveSpeed toward wannaMoveSpeed. The pattern coroutines
 * (PatternNormal chaining into PatternRush, plus HeadBang and PatternBite) only set
 * wannaMoveSpeed, moveSpeedAccel and rotateSpeed, which Update then applies. Each pattern sets
 * stateName to empty when it finishes, so Update starts a new cycle. The hit methods lower the hit
 * points, refresh the HP bar and start Die once they fall below zero.
 */
using UnityEngine;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossBeast : MonoBehaviour
{
	/// <summary>
	/// Set in Start and cleared in OnDestroy; BossBeastFoot calls ShakePlayer through it.
	/// </summary>
	public static BossBeast oneThis;
	
	Animator myAnimator;
	/// <summary>
	/// Empty means no pattern is running, and Update then starts PatternNormal; the patterns set it
	/// to "normal", "rush", "headBang" or "bite".
	/// </summary>
	string stateName=string.Empty;

	public Transform myNeck;float distanceToPlayer=6;
	public Transform myHorn;float distanceToPlayerFromNeck=6,distanceToPlayerFromHorn=6;
	/// <summary>
	/// Counts rush strikes that landed; if it is still zero when hit points run out, an achievement
	/// is unlocked.
	/// </summary>
	int HeadButtCount;
	public Collider[] myColliders;
	
	public AudioClip[] audioClips;
	
	shooterRoot shrt;
	ObscuredFloat hitPoint;internal ObscuredFloat maxHitPoint;internal ObscuredInt BossExperiencePoint;
	internal UISprite myHPUIFill;
	internal UILabel myHPUILabel;
	internal ObscuredFloat damageA,damageB;
	/// <summary>
	/// While false, Update keeps resetting TimeOfStart, so the 4.5 s opening pause counts from the
	/// frame this becomes true.
	/// </summary>
	internal bool ready=false;
	internal float evasionRate,berserkCunningRate;
	
	internal Vector3 moveDirection;
	float moveSpeed;
	float moveSpeedAccel;
	/// <summary>
	/// Target speed; the exact value 20 marks a charge and is tested by equality in Update and
	/// ShakePlayer.
	/// </summary>
	float wannaMoveSpeed;
	float timeTo_move;
	float rotateSpeed;
	/// <summary>
	/// Extra turn rate on top of rotateSpeed: each hit sets it to 40, and it decays by 100 per
	/// second down to 0 in phases 1–2 or 20 in phases 3–4.
	/// </summary>
	float rotateSpeedB;
	float timeTo_rotate;
	/// <summary>
	/// Shared two-second cooldown for Strike and for the bite trigger.
	/// </summary>
	float timeTo_attack;
	
	public GameObject effect_HeadBangOb0;
	
	
	void Start(){
		oneThis=this;
		myAnimator=GetComponentInChildren<Animator>();
		myAnimator.enabled=true;
		shrt=theOne.oneThis.oneShooterRoot;
		BossAllParameter.BossBeastSet(shrt.NowStageLevel);
		// Copies maxHitPoint right after BossBeastSet, so maxHitPoint must already hold its final
		// value here.
		hitPoint=maxHitPoint;
		ready=false;
		HeadButtCount=0;
	}
	
	//*******************************************************************************
	//UPDATE
	//*******************************************************************************
	
	byte phaseNumber=1;
	void Update(){
		// Roar stays true for a single frame: it is set when doRoar is raised and cleared on the
		// next frame.
		if(myAnimator.GetBool("Roar")){
			myAnimator.SetBool("Roar",false);
		}else if(doRoar){
			myAnimator.SetBool("Roar",true);
			audio.PlayOneShot(audioClips[7]);
			doRoar=false;
		}
		
		if(!ready){TimeOfStart=Time.time;return;}
		float StartTimeProgress=Time.time-TimeOfStart;
		
		if(StartTimeProgress<4.5f||isDead||shrt.isDead){return;}
		
		// Only higher phases are assigned here, and nothing in this class raises hitPoint.
		// Example: with max 1000 and 250 left, 250 < 300 but not < 100, so the phase is 3.
		if(hitPoint<maxHitPoint*0.1f){
			phaseNumber=4;
		}else if(hitPoint<maxHitPoint*0.3f){
			phaseNumber=3;
		}else if(hitPoint<maxHitPoint*0.6f){
			phaseNumber=2;
		}
		
		// The delay passed to PatternNormal is random between 0.6 and 1.1 s in phases 1–2, 0.5 s
		// in phase 3 and zero in phase 4.
		if(stateName==string.Empty){
			if(phaseNumber<3){
				StartCoroutine("PatternNormal",UnityEngine.Random.Range(0.6f,1.1f));
			}else if(phaseNumber==3){
				StartCoroutine("PatternNormal",0.5f);
			}else{
				StartCoroutine("PatternNormal",0f);
			}
		}
		
		//マップ外
		bool isObas=false;
		bool isObasClose=false;
		Vector3 obasV=myHorn.position;obasV.y=0;
		// The arena is treated as a circle around the world origin: the horn is out beyond 9, and
		// the body counts as near the edge beyond 7.
		if(obasV.magnitude>9){isObas=true;}
		if(obasV.magnitude>8){isObasClose=true;}
		bool isObasB=false;
		obasV=transform.position;obasV.y=0;
		if(obasV.magnitude>7){isObasB=true;}
		obasV=shrt.myTransform.position;obasV.y=0;
		// Pulls an escaping player back by 2% of the negated offset each frame; Translate applies
		// that vector in the player's local axes.
		if(obasV.magnitude>9){shrt.myTransform.Translate((-obasV)*0.02f);}
		
		
		
		//ステートが突進中？
		if(wannaMoveSpeed==20){
			// A charge only hurts when the neck is within 1.6 and the boss has already passed
			// speed 8.
			if(distanceToPlayerFromNeck<1.6f&&moveSpeed>8){//攻撃判定
				Strike();
			}
			if(isObas){//マップ外
				StopPatternRush();
				StartCoroutine("HeadBang");
			}
		}else{
			//ステートがかみつき、ヘッドバンドなら以降は無視
			if(stateName!="headBang"&&stateName!="bite"){
				//ステートが何もないなら
				if(isObas||isObasB){//マップ外
					// Near the edge, movement is pushed back 0.1 s every frame, so the boss only
					// turns.
					timeTo_move=Time.time+0.1f;
				}else if(Time.time>timeTo_attack&&phaseNumber<3){//かみつきまだ？（HeadBang/突進待機時間スキップ用）
					float viewDistance=2;
					if(distanceToPlayerFromNeck<viewDistance&&distanceToPlayer>3){
						StopCoroutine("PatternNormal");
						StopPatternRush();
						StartCoroutine("PatternBite");
					}
				}
			}
		}
		//毒フレアを生成
		if(Time.time>timeTo_SpawnFlame){
			// Flames spawn every 0.02 s during a charge and every 0.2 s otherwise, limited by
			// frame rate.
			if(wannaMoveSpeed==20){
				timeTo_SpawnFlame=Time.time+0.02f;
			}else{
				timeTo_SpawnFlame=Time.time+0.2f;
			}
			SpawnFlame();
		}
		
		moveDirection=shrt.myTransform.position-transform.position;moveDirection.y=0;
		distanceToPlayer=moveDirection.magnitude;
		moveDirection.Normalize();
		Vector3 thisDirection=transform.InverseTransformDirection(moveDirection);
		// The player's local x direction times 10 gives the animator a turn value from −10 to 10.
		myAnimator.SetFloat("rotate",thisDirection.x*10);
		
		Vector3 toPlayer=shrt.myTransform.position-myNeck.position;toPlayer.y=0;
		distanceToPlayerFromNeck=toPlayer.magnitude;
		Vector3 toPlayer2=shrt.myTransform.position-myHorn.position;toPlayer2.y=0;
		distanceToPlayerFromHorn=toPlayer2.magnitude;
		
		moveSpeed=Mathf.MoveTowards(moveSpeed,wannaMoveSpeed,moveSpeedAccel*Time.deltaTime);
		myAnimator.SetFloat("moveSpeed",moveSpeed);
		
		rotateSpeedB-=100*Time.deltaTime;
		
		if(phaseNumber<3){
			if(rotateSpeedB<0){rotateSpeedB=0;}
		}else{
			if(rotateSpeedB<20){rotateSpeedB=20;}
		}
		
		
		
		
		if(Time.time>timeTo_rotate){
			Vector3 rotTarget=moveDirection;
			if(randomRushDirection!=Vector3.zero){
				rotTarget=randomRushDirection;
			}
			// Turns toward randomRushDirection when a phase 3–4 charge has set one, otherwise
			// toward the player.
			transform.rotation=Quaternion.RotateTowards(transform.rotation,Quaternion.LookRotation(rotTarget),(rotateSpeed+rotateSpeedB)*Time.deltaTime);
		}
		
		if(Time.time>timeTo_move){
			// Moves along the boss's own forward axis, so a negative moveSpeed backs it up.
			transform.Translate(Vector3.forward*moveSpeed*Time.deltaTime);
		}
	}
	
	
	//*******************************************************************************
	//ビーストの状態に関するコルーチン
	//*******************************************************************************

	IEnumerator PatternNormal(float delay){
		stateName="normal";
		
		audio.PlayOneShot(audioClips[5]);
		
		wannaMoveSpeed=3;
		moveSpeedAccel=4;
		rotateSpeed=35;
		
		yield return new WaitForSeconds(delay);
		
		rotateSpeed=40;
		
		if(UnityEngine.Random.Range(0,2)==0){
			// The integer Range picks clip 0 to 3, since the upper bound is exclusive.
			audio.PlayOneShot(audioClips[UnityEngine.Random.Range(0,4)]);
			yield return new WaitForSeconds(delay);
		}
		
		
		while(true){
			yield return new WaitForSeconds(delay);
			
			
			bool isOk=true;
			
			if(isOk){
				StartCoroutine("PatternRush");
				break;
			}
		}
	}
	
	/// <summary>
	/// Stopping the coroutine leaves stateName and the speed targets as they were, so callers start
	/// another pattern right away.
	/// </summary>
	void StopPatternRush(){
		StopCoroutine("PatternRush");
		
		myAnimator.SetBool("isReady",false);
		
		randomRushDirection=Vector3.zero;
	}
	
	/// <summary>
	/// Holds still for 0.4 s, then in phases 1–2 backs off at speed −2 for 1.5 s before charging at
	/// 20 with a turn rate of only 5. The charge lasts up to 10 s unless it is stopped.
	/// </summary>
	IEnumerator PatternRush(){
		stateName="rush";
		
		audio.PlayOneShot(audioClips[4]);
		
		wannaMoveSpeed=0;
		moveSpeedAccel=4;
		rotateSpeed=45;
		
		if(phaseNumber==3){
			// Phase 3 aims at the player with double turn rate when the horn is over 4 away and
			// the berserkCunningRate roll passes. Otherwise it aims at a random ground point
			// within radius 6.
			if(distanceToPlayerFromHorn>4&&UnityEngine.Random.value<berserkCunningRate){
				rotateSpeed*=2;
				randomRushDirection=Vector3.zero;
			}else{
				Vector3 randomPosition=UnityEngine.Random.onUnitSphere*6;
				randomPosition.y=0;
				randomRushDirection=randomPosition-transform.position;
				randomRushDirection.Normalize();
			}
		}else if(phaseNumber==4){
			// Phase 4 makes the same choice, but quadruples acceleration and turn rate, and a
			// charge aimed at the player also turns at that rate.
			moveSpeedAccel*=4;
			rotateSpeed*=4;
			
			if(distanceToPlayerFromHorn>4&&UnityEngine.Random.value<berserkCunningRate){
				randomRushDirection=Vector3.zero;
			}else{
				Vector3 randomPosition=UnityEngine.Random.onUnitSphere*6;
				randomPosition.y=0;
				randomRushDirection=randomPosition-transform.position;
				randomRushDirection.Normalize();
			}
		}
		
		yield return new WaitForSeconds(0.4f);
		
		if(phaseNumber<3){
			myAnimator.SetBool("isReady",true);
			
			wannaMoveSpeed=-2;
			moveSpeedAccel=4;
			rotateSpeed=50;
			
			yield return new WaitForSeconds(1.5f);
			
			myAnimator.SetBool("isReady",false);
		}
		
		
		
		audio.PlayOneShot(audioClips[7]);
		
		wannaMoveSpeed=20;
		moveSpeedAccel=20;
		rotateSpeed=5;
		
		
		
		bool isFake=false;
		
		// One phase-2 charge in five is a feint: after 0.4 s it brakes, spins at 400°/s for 0.8 s,
		// then charges again.
		if(phaseNumber==2&&UnityEngine.Random.Range(0,5)==0){
			isFake=true;
		}
		
		if(isFake){
			yield return new WaitForSeconds(0.4f);
			
			wannaMoveSpeed=0;
			moveSpeedAccel=10;
			rotateSpeed=400;
			
			yield return new WaitForSeconds(0.8f);
			
			wannaMoveSpeed=20;
			moveSpeedAccel=20;
			rotateSpeed=5;
		}
		
		yield return new WaitForSeconds(10);
		
		stateName=string.Empty;
	}
	
	IEnumerator HeadBang(){
		// Guards against re-entry, because Update can ask for HeadBang on several frames while the
		// horn stays outside.
		if(stateName=="headBang"){yield break;}
		stateName="headBang";
		
		myAnimator.SetBool("isHeadBang",true);
		
		StartCoroutine(shrt.ShakeScreen(1,1));
		
		audio.PlayOneShot(audioClips[12]);
		
		Vector3 pos=myHorn.position-transform.forward*1;
		
		Quaternion rot=Quaternion.LookRotation(Vector3.up,-transform.forward);
		GameObject effect_HeadBang=Instantiate(effect_HeadBangOb0,pos,rot) as GameObject;
		effect_HeadBang.SetActive(true);
		
		for(int i=0;i<4;i++){
			Vector3 pos0=pos+UnityEngine.Random.insideUnitSphere*2;
			GameObject effect_sparks=Instantiate(theOne.oneThis.gos[9],pos0,Quaternion.identity) as GameObject;
			effect_sparks.SetActive(true);
		}
		
		
		// Phase 4 skips the recoil and ends at once.
		if(phaseNumber==4){
			myAnimator.SetBool("isHeadBang",false);
			stateName=string.Empty;
			yield break;
		}
		
		wannaMoveSpeed=0;
		moveSpeedAccel=moveSpeed*2;
		rotateSpeed=0;
		// Bounces back with the impact speed reversed. Example: at speed 20 the acceleration is
		// 40, giving −12 after 0.2 s; doubled to 80, it reaches about 0 some 0.15 s later.
		moveSpeed*=-1;
		
		yield return new WaitForSeconds(0.2f);
		
		moveSpeedAccel*=2;
		while(moveSpeed<-0.1f){
			yield return null;
		}
		
		// In phases 1–2 there is a one-in-three chance of an extra 1.4 s stun.
		if(phaseNumber<3&&UnityEngine.Random.Range(0,3)==0){
			yield return new WaitForSeconds(1.4f);
		}
		
		
		myAnimator.SetBool("isHeadBang",false);
		stateName=string.Empty;
	}
	
	void StopPatternBite(){
		StopCoroutine("PatternBite");
		myAnimator.SetBool("isBoomAttack",false);
	}
	
	/// <summary>
	/// Waits up to one second; from 0.6 s on, a neck distance under 2.4 counts as a catch.
	/// </summary>
	IEnumerator PatternBite(){
		if(stateName=="bite"){yield break;}
		stateName="bite";
		
		wannaMoveSpeed=0;
		moveSpeedAccel=20;
		rotateSpeed=0;
		
		myAnimator.SetBool("isBoomAttack",true);
		
		
		audio.PlayOneShot(audioClips[11]);
		
		float catchTime=-1;
		float timeR=0;
		while(timeR<1){
			if(timeR>0.6f&&distanceToPlayerFromNeck<2.4f){
				// Stores the time left in the window; a catch at 0.7 s gives 0.3.
				catchTime=1-timeR;
				break;
			}
			yield return null;
			timeR+=Time.deltaTime;
		}
		timeTo_attack=Time.time+2;
		
		// On a miss, catchTime is still exactly −1, and the boss returns to PatternNormal with a
		// 0.2 s delay.
		if(catchTime==-1){
			myAnimator.SetBool("isBoomAttack",false);
			StartCoroutine("PatternNormal",0.2f);
			yield break;
		}
		
		audio.PlayOneShot(audioClips[6]);
		
		// 0 throws to the boss's left with no swing delay; 1 throws right after 0.3 s.
		int random=UnityEngine.Random.Range(0,2);
		float swingTime=0.3f*random;
		Vector3 throwDirection;
		if(random%2==0){
			throwDirection=-transform.right;
		}else{
			throwDirection=transform.right;
		}
		throwDirection.Normalize();
		shrt.StartBoomUpByBeast(swingTime+catchTime,throwDirection);
		
		wannaMoveSpeed=0;
		moveSpeedAccel=4;
		rotateSpeed=0;
		
		yield return new WaitForSeconds(swingTime+catchTime+0.3f);
		myAnimator.SetBool("isBoomAttack",false);
		
		yield return new WaitForSeconds(1f);
		
		stateName=string.Empty;
	}
	
	
	//*******************************************************************************
	//DIE
	//*******************************************************************************
	IEnumerator Die(){
		// isDead stops Update and keeps later hits from restarting Die. HeadBang is not stopped
		// here.
		isDead=true;
		StopCoroutine("PatternNormal");StopPatternRush();StopPatternBite();
		
		myAnimator.SetBool("isDead",true);
		
		audio.PlayOneShot(audioClips[8]);
		
		for(int i=0;i<myColliders.Length;i++){
			myColliders[i].GetComponent<ShootableObject>().LockOffMe();
		}
		shrt.SetCameraPivotForBossFinale(transform);
		
		// Drops 3 to 5 item cases, 0.2 s apart, before experience and score are granted.
		int items=UnityEngine.Random.Range(3,6);
		for(int i=0;i<items;i++){
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position);
			yield return new WaitForSeconds(0.2f);
		}
		
		shrt.GetExperiencePoint(BossExperiencePoint);
		theOne.oneThis.oneShooterRoot.GetAbyssScore(shrt.NowStageLevel);
		
		//クリア演出
		shrt.SetCameraPivotForBoss("BossBeast");

		// The loaded level's name chooses which clear event chain runs.
		if(Application.loadedLevelName=="Beast"){
			GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_MainFrame1>().Do();
		}else{
			GameObject.Find("Events").transform.Find("BossClear").GetComponent<EAP_Random>().Do();
		}
	}
	
	
	//*******************************************************************************
	//HIT
	//*******************************************************************************
	public void HitByGun(Gun thisGun = null){
		// Any call, even with no gun and zero damage, boosts the turn rate and refreshes the HP
		// bar.
		rotateSpeedB=40;
		
		float damage=0;
		if(thisGun!=null){damage=thisGun.DamageValue();}
		hitPoint-=damage;
		if(hitPoint<0){
			hitPoint=0;
			
			if(HeadButtCount==0){
				shrt.UnlockAchievementById(theOne.oneThis.oneShooterRoot.Achievement.StageHiddenCode[23]);
			}
			
			if(!isDead){StartCoroutine("Die");}
		}
		myHPUIFill.fillAmount=hitPoint/maxHitPoint;
		// The label shows the truncated current value over the maximum.
		string @string=((int)(float)hitPoint).ToString()+"/"+maxHitPoint.ToString();
		myHPUILabel.text=@string;
	}
	
	/// <summary>
	/// Deals a fixed 100 damage and, unlike HitByGun, does not boost the turn rate.
	/// </summary>
	void HitByExplosion(){
		hitPoint-=100;
		if(hitPoint<0){
			hitPoint=0;
			
			if(HeadButtCount==0){
				shrt.UnlockAchievementById(theOne.oneThis.oneShooterRoot.Achievement.StageHiddenCode[23]);
			}
			
			if(!isDead){StartCoroutine("Die");}
		}
		myHPUIFill.fillAmount=hitPoint/maxHitPoint;
		string @string=((int)(float)hitPoint).ToString()+"/"+maxHitPoint.ToString();
		myHPUILabel.text=@string;
	}
	
	void Strike(){
		if(Time.time>timeTo_attack){
			HeadButtCount++;
			shrt.StartHit(transform.position,3,1,0);
			timeTo_attack=Time.time+2;
		}
	}
	public Vector3 DirectionToBoomUp(){
		// Points back and to the side, to the right unless the player is on the boss's left. The
		// vector is not normalised and has length √2.
		Vector3 result=-transform.forward+transform.right;
		if(transform.InverseTransformPoint(shrt.myTransform.position).x<0){
			result=-transform.forward-transform.right;
		}
		return result;
	}
	
	public GameObject effect_flameOb0;
	public GameObject[] effect_flames;
	void SpawnFlame(){
		// Picks a random point within 4 units horizontally, at the boss's own height.
		Vector3 pos=transform.position+UnityEngine.Random.insideUnitSphere*4;
		pos.y=transform.position.y;
		Instantiate(effect_flameOb0,pos,Quaternion.identity);
	}
	float timeTo_SpawnFlame=0;
	
	float TimeOfStart=0;
	
	internal bool doRoar=false;
	
	Vector3 randomRushDirection;
	
	public void ShakePlayer(){
		// Strength falls with distance. Example: at distance 3 the power is 7, which is above 6
		// and causes knockback, with a 0.7 shake; at 10 or farther nothing happens.
		float power=10-distanceToPlayer;
		if(power>0){
			if(power>6){
				shrt.StartKnockBack(transform.position,1);
			}
			power*=0.1f;
			StartCoroutine(shrt.ShakeScreen(power,0.4f));
			// Plays clip 9 or 10.
			audio.PlayOneShot(audioClips[UnityEngine.Random.Range(9,11)]);
		}
		
		//突進中は続行
		if(wannaMoveSpeed!=20&&wannaMoveSpeed>0){
			timeTo_rotate=Time.time+0.4f;
			timeTo_move=timeTo_rotate;
		}
	}
	
	
	private bool isDead=false;
	
	void OnDestroy(){
		if(myHPUILabel!=null){
			// Removes the HP bar's root object, two parents above the label.
			Destroy(myHPUILabel.transform.parent.parent.gameObject);
		}
		oneThis=null;
	}
}
