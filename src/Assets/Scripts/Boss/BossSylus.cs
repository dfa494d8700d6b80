/*
 * A boss enemy that hops between fixed sniping points and fires a homing projectile at the player
 * after a shrinking lock-on countdown. StartPlay places it, binds the HP bar and starts RepeatDo.
 * Every 0.1 s, RepeatDo either starts a snipe (timer expired and player farther than 6 units) or
 * cloaks when IsDanger rolls true. Update turns the boss toward the player each frame, or hands
 * off to DoSniping while isSniping is set. The shared flags isSniping, Aiming, isCloaking and
 * playingActionName keep these paths from overlapping. Damage handlers cancel the snipe, lower
 * hitPoint and refresh the bar, and falling below zero starts Die, which drops items, ragdolls the
 * body and fires the clear event.
 */
using UnityEngine;
using System.Collections;

public class BossSylus : Mob
{
	/// <summary>
	/// RepeatDo loops only while this is 1, and Update enables phase-one gun aiming only at 1.
	/// </summary>
	byte phaseNumber = 1;
	shooterRoot shrt;
	public static BossSylus oneThis;
	AudioSource myAudio;
	float moveSpeed;
	/// <summary>
	/// Empty means no action is running. Cloak sets it for its duration, and Update, RepeatDo and
	/// Die branch or wait on it.
	/// </summary>
	string playingActionName = string.Empty;
	public DissolveEffect[] myDissolveEffects;
	bool isSniping;
	bool isCloaking;
	bool Aiming;
	/// <summary>
	/// Length in seconds of the LockOn countdown, also added into the snipe interval. Each finished
	/// shot takes 0.1 off, floored at 1, so 5 becomes 4.9 after the first shot.
	/// </summary>
	float LockonTime = 5;
	public SimpleFollowBillboardRotate LockOnOuter;
	public SimpleFollowBillboardRotate LockOnInner;
	public SimpleFollowBillboardRotate LockOnCore;
    public SimpleFollowBillboard HeadShot;
	public GameObject bullet;
	public Transform[] SnipingPoints;
	public RagdollControl bossRagdollControl;
	public SkinnedMeshRenderer MainRenderer;
    public MeshRenderer GunRenderer;
	
	internal GameObject m_pEfSnipe;
	
	float m_fSniperTimer = 0.0f;
    bool SnipeEffOn;
	internal float m_fSniperLateTime = 0.0f;
	float m_fSniperShootTime = 2.5f;
	/// <summary>
	/// Quaternion.EulerAngles reads radians, so the 0.5 on y turns the sniping stance about 28.6
	/// degrees off the line to the player.
	/// </summary>
	Vector3 testAngle =  new Vector3(0,0.5f,0);

	void Start ()
	{
		shrt = theOne.oneThis.oneShooterRoot;
		one = GameObject.Find("theOne").GetComponent<theOne>();
		if(myRotateTransform == null) myRotateTransform = transform;
		myNavMeshAgent = GetComponent<NavMeshAgent>();
		oneThis = this;
		myAnimator = transform.Find("UniversalTrooperHD_Ruby").GetComponent<Animator>();
		myAnimator.gameObject.SetActive(true);
		myAnimator.enabled = true;
		myAimPointOfMob = transform.FindChild("AimPointOfMob").GetComponent<AimPointOfMob>();
		isSniping = false;
		Aiming = false;
		isCloaking = false;
		LockonTime = 5;
		myGun = myAnimator.GetComponentInChildren<Gun>();
		myHeadLookController =  GetComponentInChildren<HeadLookController>();
		myAudio = audio;
		groundLayerMask = theOne.oneThis.layerMasks[9];
		bSpuerArmor = true;
		// Must follow the myGun lookup, because it writes gun fields, and precede the next line so
		// hitPoint starts full.
		SetParameter();
		hitPoint = hitPointMax;
		
		myAnimator.SetInteger("codeNumber",0);
		myMobType = Mob.MobType.bigteemo;
		myAnimator.SetInteger("codeNumber",0);
		
		Debug.Log("RepatStart");
		if(bossRagdollControl != null)
		{
			bossRagdollControl.MakeMonster();
		}
		
		myGun.isAimingEx = true;
        myGun.timeTo_stopBlindShooting = 1f;
        // Overwrites the bigteemo assignment above, so the mob type ends as humanboss.
        myMobType = Mob.MobType.humanboss;

	}
	
	/// <summary>
	/// Entries 53 and 54 of the name text store feed the intro comment and the boss bar title.
	/// </summary>
	public void StartPlay()
	{
		string[] strs = theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		StartCoroutine( shrt.StageStartComment(strs[53],strs[54],true,0.4f,1.0f,0.4f) );
		
		movePoint = Random.Range(0,SnipingPoints.Length);
		transform.position = SnipingPoints[movePoint].position;
		
		GameObject uiset = shrt.SetUISet_Boss(theOne.oneThis.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings()[54]);
	    LockonTime = 5f;
		myHPUIFill = uiset.transform.Find("Top/SpriteFill").GetComponent<UISprite>();
		myHPUILabel = uiset.transform.Find("Top/Label_hitPoint").GetComponent<UILabel>();
		
		// A null gun deals zero damage, so this call only fills the HP bar and label with the
		// starting value; it also pushes timeTo_snipe out 3 s.
		HitByGun(null);
		
		// Started by name so Die can stop it with StopCoroutine("RepeatDo").
		StartCoroutine("RepeatDo");
		
	}
	
	
	/// <summary>
	/// Scales stats with stage level; at stage 10 this gives 13000 HP, 0.55 accuracy, 100 damage,
	/// 1000 experience and 0.1 evasion.
	/// </summary>
	void SetParameter()
	{
		int stagenum = shrt.NowStageLevel;
		hitPointMax = 10000+300*stagenum;
		myGun.shootAccuracy = 0.5f+0.005f*stagenum;
		myGun.damageMin = (float)(80+2*stagenum);
		myGun.damageRandom = 0;
		experiencePoint = 200+80*stagenum;
		evasionRate = 0+0.010f*stagenum;
	}
		
	/// <summary>
	/// Hides and untargets the three lock-on rings and shortens later lock-ons by 0.1 s. It passes
	/// 500 + 20 × m_nLevel to StartHit, e.g. 560 at level 3.
	/// </summary>
	internal void HitTarget()
	{
		LockonTime -= 0.1f;
	    one.oneShooterRoot.StartHit(transform.position, 2, 0, 500 + (int)m_nLevel * 20);
		LockOnOuter.theTarget = null;
		LockOnInner.theTarget = null;
		LockOnCore.theTarget = null;
		LockOnOuter.gameObject.SetActive(false);
		LockOnInner.gameObject.SetActive(false);
		LockOnCore.gameObject.SetActive(false);
		Aiming = false;
	}
	
	/// <summary>
	/// Same ring and Aiming reset as HitTarget, but LockonTime is left unchanged.
	/// </summary>
	internal void MissTarget()
	{
		LockOnOuter.theTarget = null;
		LockOnInner.theTarget = null;
		LockOnCore.theTarget = null;
		LockOnOuter.gameObject.SetActive(false);
		LockOnInner.gameObject.SetActive(false);
		LockOnCore.gameObject.SetActive(false);
		Aiming = false;
	}
	
	/// <summary>
	/// Counts gage up by frame time until it reaches LockonTime. It shrinks the outer ring as 2 +
	/// remaining and the inner as 2 + remaining/2; with LockonTime 5 and gage 1, these are 6 and 4.
	/// </summary>
	IEnumerator LockOn()
	{
		yield return new WaitForEndOfFrame();
		float gage = 0;
		while(gage < LockonTime)
		{
			// Any StopSnipe or cloak clears isSniping, and this check is what ends the countdown
			// early without firing.
			if(!isSniping) yield break;
			myGun.timeTo_stopBlindShooting = 0;
			LockOnOuter.gameObject.transform.localScale = Vector3.one * (2+ (LockonTime-gage) );
			LockOnInner.gameObject.transform.localScale = Vector3.one * (2+ (LockonTime-gage)/2 );
			LockOnCore.gameObject.transform.localScale = Vector3.one *2;
			yield return 0;
			gage += Time.deltaTime;
		}
		myAudio.PlayOneShot(audioClips[3]);
		// Clones the bullet template at the boss and points it at the player transform.
		GameObject MagicBullet = (GameObject)GameObject.Instantiate(bullet,transform.position,transform.rotation);
		MagicBullet.GetComponent<MagicBullet>().theTarget = shrt.myTransform;
		MagicBullet.SetActive(true);
		yield return new WaitForEndOfFrame();
		LockonTime -= 0.1f;
		if(LockonTime<1f) LockonTime = 1f;
	}
	
	void StopSnipe()
	{
		Aiming = false;
		isSniping = false;
		myAnimator.SetInteger("codeNumber",0);
		LockOnOuter.gameObject.SetActive(false);
		LockOnInner.gameObject.SetActive(false);
		LockOnCore.gameObject.SetActive(false);
		LockOnOuter.theTarget = null;
		LockOnInner.theTarget = null;
		LockOnCore.theTarget = null;
		StopCoroutine(LockOn());
	}
	
	/// <summary>
	/// Cloaking is cancelled before anything else. The Aiming guard keeps a lock-on already
	/// underway from getting fresh rings and a second LockOn coroutine.
	/// </summary>
	void StartSnipe()
	{
		myGun.timeTo_stopBlindShooting = 0;
		StopCloak();
		if(Aiming) return;
		Aiming = true;
		myAudio.PlayOneShot(audioClips[5]);
		myAnimator.SetInteger("codeNumber",20);
		LockOnOuter.gameObject.SetActive(true);
		LockOnInner.gameObject.SetActive(true);
		LockOnCore.gameObject.SetActive(true);
		LockOnOuter.theTarget = shrt.myTransform;
		LockOnInner.theTarget = shrt.myTransform;
		LockOnCore.theTarget = shrt.myTransform;
		isSniping = true;
		StartCoroutine(LockOn());
	}
	
	/// <summary>
	/// Within 4 units of the player the snipe is dropped and timeTo_dodge moves 4 s ahead, delaying
	/// RepeatDo's next cloak. Otherwise the boss faces the player on the horizontal plane plus the
	/// testAngle offset.
	/// </summary>
	void DoSniping()
	{
		if(Vector3.Distance(transform.position,shrt.myTransform.position)<4f)
		{
			StopSnipe();
			isSniping = false;
			timeTo_dodge = Time.time + 4f;
			myAnimator.SetInteger("codeNumber",0);

			return;
		}
		Vector3 PlayerDirectionY0 = (shrt.myTransform.position - transform.position);
		PlayerDirectionY0.y = 0;
		PlayerDirectionY0.Normalize();
		Quaternion rotation = Quaternion.EulerAngles(testAngle.x,testAngle.y,testAngle.z);
		Quaternion qDirectionToPlayer = Quaternion.LookRotation(PlayerDirectionY0);
		transform.rotation = qDirectionToPlayer * rotation;

	}
	
	
	float angleToPlayer;
	sbyte strafeFactor;
	float strafeSpeed;
	/// <summary>
	/// These timeTo_ fields hold absolute Time.time deadlines, compared against Time.time.
	/// </summary>
	float timeTo_snipe;
	float timeTo_dodge;
	float timeTo_shoot;
	bool isPhase4Barked = false;
	internal bool isScenarioWaiting = false;
	bool isRepeatDoing = false;
	LayerMask groundLayerMask;
	int movePoint;
	
	/// <summary>
	/// Does nothing until RepeatDo sets isRepeatDoing.
	/// </summary>
	void Update ()
	{
		if (!isRepeatDoing) { return; }
		if(isSniping)
		{
			DoSniping();
			return;
		}
				
		Vector3 PlayerDirectionY0 = (shrt.myTransform.position - transform.position);
		PlayerDirectionY0.y = 0;
		distanceToPlayer = PlayerDirectionY0.magnitude;
		PlayerDirectionY0.Normalize();
		
		Quaternion qDirectionToPlayer = Quaternion.LookRotation(PlayerDirectionY0);
		angleToPlayer = Quaternion.Angle(transform.rotation,qDirectionToPlayer);
		if(playingActionName == string.Empty)
		{
			// A player closer than 0.6 units makes the boss cloak away.
			if (distanceToPlayer < 0.6f)
			{
				StartCloak();
			}
			// Turn speed eases toward 30 deg/s at 15 deg/s², or 40 at 20 when more than 30 degrees
			// off target.
			float rotMaxValue = 30;
			float rotAccValue = 15;
			if(angleToPlayer > 30)
			{
				rotMaxValue = 40;
				rotAccValue = 20;
			}
			rotateSpeed = Mathf.MoveTowards(rotateSpeed, rotMaxValue, rotAccValue * Time.deltaTime);
			myGun.isAimingEx = false;
			myGun.timeTo_stopBlindShooting = 0;
			// In phase 1 with no snipe or cloak, gun aiming is renewed each frame for a further 1
			// s window.
			if(phaseNumber == 1 && !isSniping && !isCloaking)
			{
				myGun.isAimingEx = true;
				myGun.timeTo_stopBlindShooting = Time.time + 1f;
			}
		}
		Vector3 toRotation = PlayerDirectionY0;
		// Runs even during an action, so the boss keeps turning at the current rotateSpeed.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toRotation), rotateSpeed * Time.deltaTime);
	}
	
	void NavUpdate()
	{
		if(isSniping || Aiming || isCloaking) return;
		if(isDead) return;
	}
	
	IEnumerator RepeatDo()
	{
		myAnimator.SetInteger("codeNumber",0);
		Debug.Log("RepeatStart");
		myShootableObject.isShootOnlyLocked = false;
		yield return new WaitForSeconds(0.1f);
		isRepeatDoing = true;
		// With LockonTime 5, the next snipe comes no sooner than 6 s later.
		timeTo_snipe = Time.time + 1f + LockonTime;
		timeTo_dodge = Time.time + 6f;
		StartSnipe();
		while(phaseNumber == 1)
		{
			// A snipe takes priority over a cloak, and needs the player more than 6 units away.
			if(Time.time > timeTo_snipe && Vector3.Distance(transform.position, shrt.myTransform.position)>6)
			{
				StartSnipe();
				timeTo_snipe = Time.time + 1f + LockonTime;
			}
			else if(playingActionName == string.Empty && IsDanger() && Time.time > timeTo_dodge)
			{
				timeTo_dodge = Time.time + 6f;
				StartCloak();
			}
			
			yield return new WaitForSeconds(0.1f);
		}

		isRepeatDoing = false;
	}
	int combos;
	/// <summary>
	/// Each hit pushes the next snipe 3 s out, cancels the snipe and adds a combo for IsDanger.
	/// </summary>
	public void HitByGun(Gun thisGun)
	{
		timeTo_snipe = Time.time + 3f;
		StopSnipe();
		if(isDead) return;
		++combos;
		
		float damage = 0;
		if(thisGun != null)
		{
		 damage = thisGun.DamageValue();
		}
		hitPoint -= damage;
		if(hitPoint< 0)
		{
			hitPoint = 0;
			StartDie(thisGun.transform.position);
		}
		if(myHPUIFill != null)
		{
			// For example, 6500 of 13000 gives a fill of 0.5 and the label "6500/13000".
			myHPUIFill.fillAmount= (float)hitPoint/ (float)hitPointMax;
			int temp = (int)hitPoint;
			string tempString = temp.ToString()+"/"+hitPointMax.ToString();
			myHPUILabel.text = tempString;
		}
		if(thisGun != null)
		{
			// Knocks the boss 0.04 units horizontally away from the gun.
			Vector3 pusufDirection = transform.position - thisGun.transform.position;
			pusufDirection.y = 0;
			pusufDirection.Normalize();
			transform.Translate(pusufDirection * 0.04f, Space.World);
		}
	}
	
	/// <summary>
	/// Fixed 400 damage, with the same snipe delay and bar refresh as HitByGun.
	/// </summary>
	void HitByExplosion()
	{
		timeTo_snipe = Time.time + 3f;
		StopSnipe();
		float damage = 400;
		hitPoint -= damage;
		if(hitPoint< 0)
		{
			hitPoint = 0;
			StartDie(shrt.transform.position);
		}

		myHPUIFill.fillAmount= (float)hitPoint/ (float)hitPointMax;
		int temp = (int)hitPoint;
		string tempString = temp.ToString()+"/"+hitPointMax.ToString();
		myHPUILabel.text = tempString;
	}
	
	void HitByLaser()
	{
		StopSnipe();
		// Passes 50 with the bullet attack type to the inherited StartHit.
		StartHit(50,AttackType.bullet,transform.position);
	}
	
	/// <summary>
	/// The chance is combos × 0.01, so after 30 hits it is about 30%; Cloak resets combos to 0.
	/// </summary>
	bool IsDanger()
	{
		float ratePerCombo = 0.01f;
		if(Random.value < combos * ratePerCombo)
		{
			return true;
		}
		return false;
	}
	void StopCloak()
	{
		// Stopping by name works because StartCloak starts Cloak by name.
		StopCoroutine("Cloak");
		isCloaking = false;
		myAnimator.SetInteger("codeNumber",0);
		playingActionName = string.Empty;
	}
	
	void StartCloak()
	{
		StopSnipe();
		myAudio.PlayOneShot(audioClips[2]);
		myAnimator.SetInteger("codeNumber",1);
		StartCoroutine("Cloak");
	}
	
	/// <summary>
	/// Fades out over 0.8 s and turns off targeting. It then teleports to a random sniping point at
	/// least 10 units from the player, drawing again once per frame until one fits. Last, it faces
	/// the player and fades back in over 0.2 s.
	/// </summary>
	IEnumerator Cloak()
	{
		isCloaking = true;
		playingActionName = "Cloak";
		myDissolveEffects[0].StartDo(0.9f, 0f, 0.8f);
		myDissolveEffects[1].StartDo(0.9f, 0f, 0.8f);
		myGun.timeTo_stopBlindShooting = 0;
		moveSpeed = 0;
		myShootableObject.LockOffMe();
		yield return new WaitForSeconds(0.8f);
		myShootableObject.enabled = false;
		myAudio.PlayOneShot(audioClips[1]);
	    combos = 0;
		myShootableObject.LockOffMe();
		movePoint = Random.Range(0,SnipingPoints.Length);
		while(Vector3.Distance(SnipingPoints[movePoint].position,shrt.myTransform.position)<10)
		{
			movePoint = Random.Range(0,SnipingPoints.Length);
			yield return 0;
		}
		myShootableObject.LockOffMe();
		transform.position = SnipingPoints[movePoint].position;
		yield return 0;
		
		Vector3 direction = shrt.myTransform.position - transform.position;
		direction.y = 0;
		direction.Normalize();
		transform.rotation = Quaternion.LookRotation(direction);
		myAnimator.SetInteger("codeNumber",0);
		myDissolveEffects[0].StartDo(0f, 1f, 0.2f);
		myDissolveEffects[1].StartDo(0f, 1f, 0.2f);
		
		// Setting isSniping routes Update to DoSniping for facing, and the next snipe is pushed 3
		// s out.
		isSniping = true;
		timeTo_snipe = Time.time + 3f;
		myShootableObject.enabled = true;
		playingActionName = string.Empty;
		isCloaking = false;
	}
	

	
	/// <summary>
	/// After the delay, spawns an ash effect 1 unit ahead and fades the mesh to black over 2 s. It
	/// then swaps to a transparent shader so the second 2 s fade to clear shows, and destroys both
	/// objects.
	/// </summary>
	IEnumerator DecaySlayMob(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		Material thisMaterial = go.GetComponentInChildren<SkinnedMeshRenderer>().material;
		
		GameObject effect_ashDisappear0 = theOne.oneThis.gos[21];
		GameObject effect_ashDisappear = (GameObject)Instantiate(effect_ashDisappear0, go.transform.TransformPoint(Vector3.forward * 1.0f), effect_ashDisappear0.transform.rotation);
		effect_ashDisappear.particleSystem.Play();
		
		Color fromColor = thisMaterial.color;
		float duration = 2;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			thisMaterial.color = Color.Lerp(fromColor, Color.black, t / duration);
			yield return 0;
		}
		thisMaterial.shader = Shader.Find("Transparent/Diffuse");
		duration = 2;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			thisMaterial.color = Color.Lerp(Color.black, Color.clear, t / duration);
			yield return 0;
		}
		thisMaterial.color = Color.clear;

		Destroy(effect_ashDisappear);
		Destroy(go);
	}
	
	/// <summary>
	/// The isDead guard lets only one Die run.
	/// </summary>
	void StartDie(Vector3 FromPosition)
	{
		if(!isDead)
		{
			StartCoroutine(Die(FromPosition));
		}
	}
	
	IEnumerator Die(Vector3 FromPosition)
	{
		// Set first, so later hits return early and StartDie does not start Die again.
		isDead = true;
		StopCoroutine("RepeatDo");
		isRepeatDoing = false;
		
		ParticleSystem deathSparkEffect = transform.Find("DeathSparkEffect").particleSystem;
		deathSparkEffect.Play(true);
		// Waits for a running action such as Cloak to finish before the body goes limp.
		while(playingActionName != string.Empty)
		{
			yield return new WaitForSeconds(0.2f);
		}
		myShootableObject.LockOffMe();
		myShootableObject.enabled = false;
		shrt.StartBGMFadeOut(1);
		// Random.Range's integer upper bound is exclusive, so 3 to 5 item cases drop.
		int items = Random.Range(3,6);
		for(int i =0; i<items; ++i)
		{
			theOne.oneThis.oneShooterRoot.SpawnItemCaseFromBoss(transform.position);
			yield return new WaitForSeconds(0.2f);
		}
		myAnimator.enabled = false;
		bossRagdollControl.MakeCorpse();
		Vector3 pushDirection = (transform.position - FromPosition);	
		// Forcing y to -1 before normalizing tilts the push downward.
		pushDirection.y = -1;
		pushDirection.Normalize();
		pushableRagdollBones[0].AddForce(pushDirection * 0 + Vector3.up * 10,ForceMode.Impulse);
		pushableRagdollBones[1].AddForce(pushDirection * 5 + Vector3.up * 0,ForceMode.Impulse);
		pushableRagdollBones[2].AddForce(pushDirection * 10 + Vector3.up * -5,ForceMode.Impulse);
		
		myAudio.PlayOneShot(audioClips[0]);
		StartCoroutine("Decay");
		yield return new WaitForSeconds(1);
		SetMyExplosion();
		// Abyss mode fires the BossClear event and other modes fire Clear.
		if(theOne.oneThis.oneShooterRoot.GameMode == shooterRoot.ENUMgameMode.Abyss)
		{
			GameObject.Find("Events").transform.Find("BossClear").GetComponent<EAP_Random>().Do() ;	
		}else{
			GameObject.Find("Events").transform.Find("Clear").GetComponent<EAP_Desert>().Do() ;	
		}
		yield return new WaitForSeconds(1);
		deathSparkEffect.Play(true);
	}
	

	void OnDestroy()
	{
		if(myHPUILabel != null)
		{
			// The label's grandparent is the UI set found in StartPlay, so the whole boss bar goes
			// with the boss.
			Destroy(myHPUILabel.transform.parent.parent.gameObject);
			
		}
		oneThis = null;
	}
}
