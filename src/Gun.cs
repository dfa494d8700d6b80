/*
 * Drives one weapon whose owner may be a shooterRoot, Mob, PvPBot, BossApache or Mob_Drone. Each
 * frame Update decides whether the owner is aiming and casts a laser ray. It draws the laser and
 * red dot, and opens a short firing window when the ray finds a valid target; while that window is
 * open, Shoot fires at the shot cadence. An aimed hit can be rolled into a miss against
 * realShootAccuracy, which continues the ray past the target. Accuracy is rebuilt from
 * shootAccuracy at the end of every Update and used on the next frame, and a linked anotherGun
 * staggers its shots against this one.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Gun : MonoBehaviour {
	public shooterRoot	myShooterRoot;
	public Mob	myMob;
	public PvPBot	myPvPBot;
	public BossApache	myApache;
	public Mob_Drone	myDrone;

	internal LineRenderer	myLineRenderer;
	internal Color	myLineRenderer_startColor;
	Vector2	myLineRenderer_mainTextureOffset;
	Transform	myRedDotTransform;
	/// <summary>
	/// Reach of both the aiming ray and the follow-up miss ray.
	/// </summary>
	float	laserRange	= 100f;
	LayerMask	laserLayerMask;
	LayerMask	missLayerMask;

	public Gun	anotherGun;

	/// <summary>
	/// Lets other code force aiming on; Update ORs it with the owner-specific checks.
	/// </summary>
	internal bool	isAimingEx;
	internal bool	isShooting;
	/// <summary>
	/// Time until which firing continues even after the ray leaves the target; the aim checks push
	/// it 1 s ahead for mobs and 0.1 s ahead for the player.
	/// </summary>
	internal float	timeTo_stopBlindShooting;
	/// <summary>
	/// Earliest time the next shot may leave; it is held at now plus firstShootDelay on every frame
	/// that isShooting is false, so the first shot of a burst waits firstShootDelay.
	/// </summary>
	ObscuredFloat	timeToShoot;
	/// <summary>
	/// Read by anotherGun to stagger the two guns' shots.
	/// </summary>
	internal ObscuredFloat	timeOfLastShoot;
	public ObscuredFloat	baseShootDelay	= 0.2f;
	public ObscuredFloat	firstShootDelay;
	internal ObscuredFloat	shootDelay;
	internal ObscuredFloat	shootAccuracy;		// 값이 높을 수록 명중률이 높다.
	internal ObscuredFloat	realShootAccuracy;		// 실제 명중률. shooterRoot인 경우 움직임이나 특수 공격 등의 패널티로 shootAccuracy가 낮아질 수 있다.
	/// <summary>
	/// For mobs, aimLockingTime rises 7 per second (8 for turrets) while firing and falls by
	/// aimLockingTimeMax per second every frame, kept within [0, aimLockingTimeMax]; its ratio to
	/// the max sets the laser color and the accuracy.
	/// </summary>
	internal float	aimLockingTimeMax	= 6f;
	internal float	aimLockingTime;
	/// <summary>
	/// Seconds the player has gone without firing while the left aim point holds a lock; past 1 s
	/// the lock is released.
	/// </summary>
	float	targetMissingTime;
	internal ObscuredFloat	fineDistance	= 10f;	// 이 이하의 거리에서는 accuracy가 향상이 없다.

	internal ObscuredFloat	damageMin;
	internal ObscuredFloat	damageRandom;
	internal ObscuredFloat	noiseRange;			// 총격음의 범위

	/// <summary>
	/// Single reusable tracer, relaunched only once it has gone inactive.
	/// </summary>
	GameObject	projectileTrailB;		// 총알 날라가는 것 표시
	GameObject	effect_gunBang;
	public GameObject	effect_bulletShell0;
	public Animation	animation_gun;
	public GameObject	mySmoke;		// 총 쏠 때 총의 이미팅 스모크 담당
	Animator	myAnimator;

	internal Vector3	shotPosition;
	public MeshRenderer	myRenderer;
	public bool	Friendly;
	public RaycastHit	tempRaycastHit;
	public GameObject	explosiveProjectile0;
	public Collider[]	ignoreColliders;
	private bool isSoundMissing;
	internal bool	DrawLine	= true;

	//===============================================================
	void	Start()
	{
		// Looks up the child objects that Update and Shoot rely on.
		myLineRenderer	= GetComponent<LineRenderer>();
		myRedDotTransform	= transform.FindChild("redDot");

		// The tracer and muzzle flash are moved under theOne.oneThis, so they stay where they were
		// fired instead of following the gun; OnDestroy therefore destroys them explicitly.
		projectileTrailB	= transform.FindChild("projectileTrailB").gameObject;
		projectileTrailB.transform.parent	= theOne.oneThis.transform;

		effect_gunBang	= transform.FindChild("effect_gunBang").gameObject;
		effect_gunBang.transform.parent	= theOne.oneThis.transform;
		effect_gunBang.transform.rotation	= Quaternion.Euler(315f,180f,0f);

		DrawLine	= true;
		// Layer mask index 6 by default, index 5 for the player, a friendly PvPBot or a Friendly
		// gun; the player, any PvPBot and Friendly guns also start the laser texture animation.
		laserLayerMask	= theOne.oneThis.layerMasks[6];
		if ( myShooterRoot != null ) {
			laserLayerMask	= theOne.oneThis.layerMasks[5];
			StartCoroutine(AnimateLaser());
		}
		else if ( myPvPBot != null ) {
			if ( myPvPBot.isFriend ) {
				laserLayerMask	= theOne.oneThis.layerMasks[5];
			}
			StartCoroutine(AnimateLaser());
		}
		else if ( Friendly ) {
			laserLayerMask	= theOne.oneThis.layerMasks[5];
			StartCoroutine(AnimateLaser());
		}
		// Mask for the ray that continues past a target after a miss roll.
		missLayerMask	= theOne.oneThis.layerMasks[8];

		if ( transform.parent.animation != null ) {
			Debug.Log("Name = "+transform.parent.name);
			animation_gun	= transform.parent.animation;
			animation_gun["shoot"].speed	= 1f;
		}
		// If the parent has an Animator, one shoot pulse is played right away.
		myAnimator	= transform.parent.GetComponent<Animator>();
		if ( myAnimator != null ) {
			myAnimator.speed	= 1f;
			StartCoroutine(ShootAnimation());
		}
	}
	//-------------------------------------------------------------
	IEnumerator	ShootAnimation()
	{
		// Animator guns get the shoot bool set for 0.1 s; otherwise the legacy shoot clip is
		// played, and with neither nothing happens.
		if ( myAnimator != null ) {
			myAnimator.SetBool("shoot",true);
			yield return	new WaitForSeconds(0.1f);
			myAnimator.SetBool("shoot",false);
		}
		else if ( animation_gun != null ) {
			animation_gun.Play("shoot");
		}
	}
	//-------------------------------------------------------------
	void	Update()
	{
		// Aiming is on when isAimingEx is set or the owner's own condition holds; only the first
		// non-null owner in this order is checked.
		bool	b	= isAimingEx;
		if ( myShooterRoot != null ) {
			if ( !myShooterRoot.apL.isActing || !myShooterRoot.apR.isActing ) {
				b	= true;
			}
		}
		else if ( myMob != null ) {
			if ( myMob.myAimPointOfMob.currentAPState == AimPointOfMob.APState.toTarget ||
				 myMob.myAimPointOfMob.currentAPState == AimPointOfMob.APState.toMeleeTarget ) {
				b	= true;
			}
		}
		else if ( myPvPBot != null ) {
			if ( myPvPBot.mySBPC.myLookHead.enabled ) {
				b	= true;
			}
		}
		else if ( myApache != null ) {
			if ( myApache.FireGun > 0 ) {
				b	= true;
			}
		}
		else if ( myDrone != null ) {
			if ( myDrone.FireGun ) {
				b	= true;
			}
		}
		// isShooting is recomputed every frame from timeTo_stopBlindShooting below.
		isShooting	= false;
		RaycastHit	aimRaycastHit	= new RaycastHit();
		if ( b ) {
			bool	isAim	= false;
			// The ray starts half a unit behind the gun, so a collider overlapping the muzzle can
			// still be hit; a hit counts only if CheckInScreen accepts its point with argument
			// 0.2.
			Ray	laserRay	= new Ray(transform.position - transform.forward * 0.5f, transform.forward);
			if ( Physics.Raycast(laserRay, out aimRaycastHit, laserRange, laserLayerMask.value)
				 && theOne.oneThis.oneShooterRoot.CheckInScreen(aimRaycastHit.point,0.2f) ) {
				// Hitting the player always counts as aimed; a non-sniper Mob whose shootable
				// object is active also gets a 1 s firing window.
				if ( aimRaycastHit.collider.GetComponent<shooterRoot>() != null ) {
					isAim	= true;
					if ( myMob != null && myMob.myMobType != Mob.MobType.sniper && myMob.myShootableObject.gameObject.activeSelf ) {
						timeTo_stopBlindShooting	= Time.time + 1f;
					}
				}
				else if ( aimRaycastHit.collider.attachedRigidbody != null ) {
					ShootableObject	aimRaycastHitedSO	= aimRaycastHit.collider.attachedRigidbody.GetComponent<ShootableObject>();
					if ( aimRaycastHitedSO != null ) {
						if ( aimRaycastHitedSO.myShotMaster != null ) {
							// While the player is in faint, 30 is added before the target's
							// evasionRate is subtracted. This edits the value carried over from
							// the last frame's recalculation, and it is reset to shootAccuracy
							// after the miss roll; PvPBot targets get no adjustment.
							float	AddedAccuracyforMomentalRadar	= 0f;
							if ( theOne.oneThis.oneShooterRoot.inFaint ) {
								AddedAccuracyforMomentalRadar	= 30f;
							}
							if ( aimRaycastHitedSO.myShotMaster.GetComponent<Mob>() != null ) {
								isAim	= true;
								realShootAccuracy	= realShootAccuracy + AddedAccuracyforMomentalRadar - aimRaycastHitedSO.myShotMaster.GetComponent<Mob>().evasionRate;
							}
							else if ( aimRaycastHitedSO.myShotMaster.GetComponent<PvPBot>() != null ) {
								isAim	= true;
							}
							else if ( aimRaycastHitedSO.myShotMaster.GetComponent<Leviathan>() != null ) {
								isAim	= true;
								realShootAccuracy	= realShootAccuracy + AddedAccuracyforMomentalRadar - aimRaycastHitedSO.myShotMaster.GetComponent<Leviathan>().evasionRate;
							}
							else if ( aimRaycastHitedSO.myShotMaster.GetComponent<BossPang>() != null ) {
								isAim	= true;
								realShootAccuracy	= realShootAccuracy + AddedAccuracyforMomentalRadar - aimRaycastHitedSO.myShotMaster.GetComponent<BossPang>().evasionRate;
							}
							else if ( aimRaycastHitedSO.myShotMaster.GetComponent<BossBeast>() != null ) {
								isAim	= true;
								realShootAccuracy	= realShootAccuracy + AddedAccuracyforMomentalRadar - aimRaycastHitedSO.myShotMaster.GetComponent<BossBeast>().evasionRate;
							}
							else if ( aimRaycastHitedSO.myShotMaster.GetComponent<BossTeemoVayne>() != null ) {
								isAim	= true;
								realShootAccuracy	= realShootAccuracy + AddedAccuracyforMomentalRadar - aimRaycastHitedSO.myShotMaster.GetComponent<BossTeemoVayne>().evasionRate;
							}
							else if ( aimRaycastHitedSO.myShotMaster.GetComponent<BossDestiny>() != null ) {
								isAim	= true;
								realShootAccuracy	= realShootAccuracy + AddedAccuracyforMomentalRadar - aimRaycastHitedSO.myShotMaster.GetComponent<BossDestiny>().evasionRate;
							}
							else {
								// An owner of any other type counts as not aimed.
								isAim	= false;
							}
						}
						// Player only: during a hold shot, aiming at the left aim point's locked
						// target adds 2 seconds of hold per second; otherwise a target shootable
						// without a lock, or one showing a lock-on effect, opens a 0.1 s firing
						// window.
						if ( myShooterRoot != null ) {
							if ( myShooterRoot.isHoldShoot ) {
								if ( aimRaycastHitedSO == myShooterRoot.apL.lockedTarget ) {
									myShooterRoot.holdShootDuration	+= Time.deltaTime * 2f;
								}
							}
							else {
								if ( !aimRaycastHitedSO.isShootOnlyLocked || aimRaycastHitedSO.effect_lockOn != null || aimRaycastHitedSO.effect_lockOnB != null ) {
									timeTo_stopBlindShooting	= Time.time + 0.1f;
								}
							}
						}
					}
				}
			}

			// Firing continues until the window closes, even if the ray no longer hits a target.
			if ( Time.time < timeTo_stopBlindShooting ) {
				isShooting	= true;
				if ( myMob != null ) {
					if ( myMob.myMobType == Mob.MobType.turret ) {
						aimLockingTime	+= Time.deltaTime * 8f;
					}
					else {
						aimLockingTime	+= Time.deltaTime * 7f;
					}
					if ( aimLockingTime > aimLockingTimeMax ) {
						aimLockingTime	= aimLockingTimeMax;
					}
				}
			}

			if ( myLineRenderer != null ) {
				if ( DrawLine ) {
					myLineRenderer.enabled	= true;
				}
				else {
					myLineRenderer.enabled	= false;
				}
				// A zero point marks no ray hit: the laser then ends 20 units ahead and the red
				// dot is parked at (1000, 1000, 1000). Endpoints are converted into the gun's
				// local space.
				if ( aimRaycastHit.point != Vector3.zero ) {
					myLineRenderer.SetPosition(1,transform.InverseTransformPoint(aimRaycastHit.point));
					myRedDotTransform.position	= aimRaycastHit.point;
					myRedDotTransform.rotation	= Quaternion.LookRotation(-aimRaycastHit.normal);
				}
				else {
					myLineRenderer.SetPosition(1,transform.InverseTransformPoint(transform.position + transform.forward * 20f));
					myRedDotTransform.position	= Vector3.one * 1000f;
				}

				// Copies the offset animated by AnimateLaser; this only happens while aiming.
				myLineRenderer.renderer.material.mainTextureOffset	= myLineRenderer_mainTextureOffset;
			}

			// 쏜다
			if ( isAim && Random.value > realShootAccuracy ) {
				if ( Time.time < timeToShoot ) {
				}
				else if ( aimRaycastHit.collider != null && aimRaycastHit.collider.attachedRigidbody != null ) {
					ShootableObject	aimRaycastHitedSO	= aimRaycastHit.collider.attachedRigidbody.GetComponent<ShootableObject>();
					if ( aimRaycastHitedSO != null && myShooterRoot != null && !myShooterRoot.isAutoPlaying ) {
						if ( Random.Range(0,10) < 5 ) {
							this.audio.PlayOneShot(theOne.oneThis.audioClips[7]);
						}
						else {
							this.audio.PlayOneShot(theOne.oneThis.audioClips[8]);
						}
						Transform	t	= aimRaycastHitedSO.transform;
						GameObject	src	= theOne.oneThis.gos[26];
						GameObject	tempGO	= Instantiate(src ,t.position + Random.onUnitSphere * 0.4f, src.transform.rotation) as GameObject;
						tempGO.transform.parent	= t.parent;
						if ( aimRaycastHitedSO.myShotMaster != null && aimRaycastHitedSO.myShotMaster.GetComponent<Mob>() != null ) {
						}
						else {
							aimRaycastHitedSO.SendMiss();
						}
					}
				}
				
				aimRaycastHit	= OneMoreRaycast(aimRaycastHit);
			}
		}

		// From here realShootAccuracy is rebuilt from shootAccuracy for the next frame's miss
		// roll.
		realShootAccuracy	= shootAccuracy;

		// Player: hold duration decays by deltaTime unless isHoldShootDamage is set, and is
		// clamped to [0, holdShootDistanceFactor]. During a hold, a full charge doubles accuracy;
		// otherwise accuracy becomes accuracy × (1 + duration) / factor, so 0.5 with duration 1
		// and factor 4 gives 0.25.
		if ( myShooterRoot != null ) {
			if ( !myShooterRoot.isHoldShootDamage ) {
				myShooterRoot.holdShootDuration	-= Time.deltaTime;	// 시간이 지나면 감소
			}
			myShooterRoot.holdShootDuration	= Mathf.Clamp(myShooterRoot.holdShootDuration,0f,myShooterRoot.holdShootDistanceFactor);
			if ( myShooterRoot.isHoldShoot || myShooterRoot.isHoldShootDamage ) {
				myShooterRoot.holdShootRate	= myShooterRoot.holdShootDuration / myShooterRoot.holdShootDistanceFactor;
				if ( myShooterRoot.holdShootRate == 1f ) {
					realShootAccuracy	= realShootAccuracy * 2;
				}
				else {
					realShootAccuracy	= realShootAccuracy * (1f + myShooterRoot.holdShootDuration);
					realShootAccuracy	= realShootAccuracy / myShooterRoot.holdShootDistanceFactor;
				}
			}
			else {
				// Without a hold, accuracy is divided by max(distance − fineDistance + 1, 1): at
				// distance 15 with fineDistance 10 it is divided by 6, and a zero distance (no
				// hit) divides by 1. Level Up002 skips this falloff.
				float	f;
				if ( Application.loadedLevelName == "Up002" ) {
					f	= 1f;
				}
				else {
					f	= Mathf.Max(aimRaycastHit.distance - fineDistance + 1f, 1f);
				}
				realShootAccuracy	= realShootAccuracy / f;
			}

			if ( myShooterRoot.isDebuffed ) {
				realShootAccuracy	= realShootAccuracy * 0.6f;	// 디버프가 걸리면 사격률이 약화된다
			}

			if ( myShooterRoot.apL.isPading || myShooterRoot.apR.isPading ) {
				realShootAccuracy	= realShootAccuracy + 0.1f;	// 패드가 활성화 되어 있는 동안엔 조준활 활성 그래프가 약간 활성화 된다
			}

		}
		else if ( myMob != null ) {
			// Mob: lock time decays every frame. The laser fades from red to white as lock time
			// builds, and accuracy interpolates from accuracyMin to accuracyMax, so min 0.2 and
			// max 0.8 at half lock give 0.5. A Friendly gun stays at accuracyMin.
			aimLockingTime	-= aimLockingTimeMax * Time.deltaTime;
			if ( aimLockingTime < 0f ) {
				aimLockingTime	= 0f;
			}
			if ( myLineRenderer != null ) {
				myLineRenderer_startColor	= Color.Lerp(Color.red,Color.white,aimLockingTime/aimLockingTimeMax);
				myLineRenderer.SetColors(myLineRenderer_startColor, Color.black);
			}
			if ( Friendly ) {
				realShootAccuracy	= myMob.accuracyMin;
			}
			else {
				realShootAccuracy	= myMob.accuracyMin + ((float)myMob.accuracyMax-(float)myMob.accuracyMin) * aimLockingTime / aimLockingTimeMax;
			}
		}

		// The laser and dot hide when not aiming, or when the mob's shootable object is inactive.
		bool	bHide	= false;
		if ( myLineRenderer == null ) {
		}
		else if ( !b ) {
			bHide	= true;
		}
		else if ( myMob != null && !myMob.myShootableObject.gameObject.activeSelf ) {
			bHide	= true;
		}

		if ( bHide && myLineRenderer != null ) {
			myLineRenderer.enabled	= false;
			myRedDotTransform.position	= Vector3.one * 1000f;
		}

		// Blind 사격
		if ( isShooting ) {
			// Reset so that an active lock is not dropped while firing.
			targetMissingTime	= 0f;
			bool	isShootingEmpty	= false;
			// The player with no bullets fires empty at a 0.8 s cadence; a debuff multiplies any
			// delay by 4, so 0.2 becomes 0.8.
			if ( myShooterRoot != null && myShooterRoot.bulletsCount <= 0 ) {
				isShootingEmpty	= true;
				myShooterRoot.UnlockAchievementById(myShooterRoot.Achievement.OutOfAmmoCode[0]);
			}

			shootDelay	= baseShootDelay;
			if ( isShootingEmpty ) {
				shootDelay	= 0.8f;
			}
			if ( myShooterRoot != null && myShooterRoot.isDebuffed ) {
				shootDelay	*= 4;
			}

			// With a linked gun, if this gun is ready but the other fired less than the stagger
			// delay ago, this shot waits until that delay has passed after the other gun's shot.
			if ( anotherGun != null && Time.time >= timeToShoot ) {
				float	anotherDelay	= DelayForAnotherGun();
				if ( anotherDelay != -1f && Time.time < anotherGun.timeOfLastShoot + anotherDelay ) {	// 둘 다 쏠 수 없는 타이밍에 있슴.(너무 가깝다)
					timeToShoot	= anotherGun.timeOfLastShoot + anotherDelay;
				}
			}

			if ( Time.time >= timeToShoot ) {
				if ( !isShootingEmpty ) {
					Shoot(aimRaycastHit);
				}
				else {
					ShootOfEmpty();
				}
			}
		}
		else {
			// Held at now plus firstShootDelay while not firing.
			timeToShoot	= Time.time + firstShootDelay;
			// 쏘는 중단 했을 때만 호출
			if ( myShooterRoot != null && !myShooterRoot.isHoldShoot ) {
				AimPoint	tempAP	= myShooterRoot.apL;
				if ( tempAP.lockedTarget != null ) {	// 락대상이 있을 경우
					targetMissingTime	+= Time.deltaTime;
					if ( targetMissingTime > 1f ) {
						tempAP.lockedTarget.LockOffMe();
						targetMissingTime	= 0f;
					}
				}
			}
		}
	}
	//-------------------------------------------------------------
	float	DelayForAnotherGun()
	{
		// Returns half the smaller of the two shot delays when the larger is an exact multiple of
		// it (tested by repeated subtraction), or when this gun's pending gap exceeds twice its
		// delay; otherwise it returns -1, meaning no stagger. For example, with 0.2 and 0.4,
		// subtracting 0.2 twice from 0.4 leaves 0, so the result is 0.1.
		float	rValue	= -1f;

		float	x 	= shootDelay;	// base delay of Gun
		float	x2	= anotherGun.shootDelay;
		if ( x2 < x) {
			x	= anotherGun.shootDelay;
			x2	= shootDelay;
		}
		while ( x <= x2 ) {
			x2	-= x;
			// Stops the loop when the smaller delay is zero, since subtracting it would never end.
			if ( x == 0f ) {
				break;
			}
		}			
		if ( x2 == 0f || timeToShoot - timeOfLastShoot > shootDelay * 2f ) {	// weapon1:2배 만큼만 쏘면 다시 모를 맞춘다
			rValue	= x * 0.5f;
		}

		return	rValue;
	}
	//-------------------------------------------------------------
	RaycastHit	OneMoreRaycast(RaycastHit originalRaycastHit)
	{
		// Continues the aim direction from 0.1 units past the original hit using missLayerMask;
		// with no hit the returned struct is empty, and its zero point later means no hit.
		Ray	ray	= new Ray(originalRaycastHit.point + transform.forward * 0.1f, transform.forward);
		RaycastHit	rayCastHit	= new RaycastHit();
		Physics.Raycast(ray, out rayCastHit, laserRange, missLayerMask.value);
		return	rayCastHit;
	}
	//-------------------------------------------------------------
	//	raycastHit와 Model의 충돌체에선 충돌이 발생하지 않아 agilityValue의 값이 줄어들지 않는다. 그래서 한 번 더, 충돌체로 새로운 raycastHit를 산출해서 해보기로 한다.
	void	Shoot(RaycastHit raycastHit)
	{
		tempRaycastHit	= raycastHit;
		// The tracer flies to the hit, or to 8 units ahead when there is none; a full hold shot,
		// BossApache or Mob_Drone uses speed 100, otherwise speed 40.
		if ( !projectileTrailB.activeSelf ) {
			projectileTrailB.transform.position	= transform.position;
			Projectile130530	projectileScript	= projectileTrailB.GetComponent<Projectile130530>();
			if ( raycastHit.point != Vector3.zero ) {
				projectileTrailB.transform.LookAt(raycastHit.point);
				projectileScript.toPosition	= raycastHit.point;
			}
			else {
				projectileTrailB.transform.rotation	= transform.rotation;
				projectileScript.toPosition	= transform.TransformPoint(Vector3.forward * 8f);
			}
			if ( IsFullHoldShoot() || myApache != null || myDrone != null ) {
				projectileScript.speed	= 100f;
			}
			else {
				projectileScript.speed	= 40f;
			}
			projectileTrailB.SetActive(true);
		}
		if ( !effect_gunBang.activeSelf ) {
			effect_gunBang.transform.position	= transform.FindChild("gunBangPoint").position;
			effect_gunBang.SetActive(true);
		}
		// Extra muzzle effects gos[30] and gos[29] are spawned only when the array is long enough
		// to hold them.
		if ( theOne.oneThis.gos.Length > 30 ) {
			GameObject	tempGO	= Instantiate(theOne.oneThis.gos[30], transform.position, transform.rotation) as GameObject;
			tempGO.SetActive(true);
		}
		if ( theOne.oneThis.gos.Length > 29 ) {
			GameObject	tempGO	= Instantiate(theOne.oneThis.gos[29], transform.position, transform.rotation) as GameObject;
			tempGO.SetActive(true);
		}
		StartCoroutine(ShootAnimation());

		audio.Play();

		if ( raycastHit.collider != null ) {
			// A hit on the player records this gun as killMeGun and applies DamageValue.
			shooterRoot	isShooterRoot	= raycastHit.collider.GetComponent<shooterRoot>();
			if ( isShooterRoot != null ) {
				isShooterRoot.killMeGun	= this;
				isShooterRoot.StartHit(transform.position, 1, 0f, DamageValue());
			}

			if ( raycastHit.collider.attachedRigidbody != null ) {
				ShootableObject	aimRaycastHitedSO	= raycastHit.collider.attachedRigidbody.GetComponent<ShootableObject>();
				if ( aimRaycastHitedSO != null ) {
					// A Mob's gun does not hit objects owned by another Mob unless the gun is
					// Friendly.
					if ( myMob != null && aimRaycastHitedSO.myShotMaster != null && aimRaycastHitedSO.myShotMaster.GetComponent<Mob>() != null  && !Friendly) {
					}
					else {
						aimRaycastHitedSO.SendHitByGun(this);
					}
				}
			}

			// Start effect_bulletHole
			shotPosition	= raycastHit.point;
			Quaternion	incomingVecRotation	= Quaternion.FromToRotation(Vector3.forward,raycastHit.normal);
			GameObject	tempEffectObj;
			// The impact effect is picked by collider name substring: metal, body, air (no
			// effect), else concrete; it is parented to the collider so it moves with it.
			if ( raycastHit.collider.name.Contains("metal") ) {
				tempEffectObj	= theOne.oneThis.effect_bulletHole_metal;
			}
			else if ( raycastHit.collider.name.Contains("body") ) {
				tempEffectObj	= theOne.oneThis.effect_bulletHole_softBody;
			}
			else if ( raycastHit.collider.name.Contains("air") ) {
				tempEffectObj	= null;
			}
			else {
				tempEffectObj	= theOne.oneThis.effect_bulletHole_concrete;
			}
			if ( tempEffectObj != null ) {
				GameObject	tempGO	= Instantiate(tempEffectObj, shotPosition, incomingVecRotation) as GameObject;
				tempGO.transform.parent	= raycastHit.collider.transform;
				tempGO.SetActive(true);
			}
		}
		// Player shots set the noise range and spend a bullet; other owners may play a delayed
		// miss sound.
		if ( myShooterRoot != null ) {
			myShooterRoot.wannaNoiseRange	= this.noiseRange;
			myShooterRoot.ConsumeBullet();
		}
		else {
			StartCoroutine("SoundMiss");
		}

		// Cyclic fire rate
		{
			// The next shot comes after shootDelay; a soldier Mob has a 1 in 5 chance
			// (Random.Range(0,5) gives 0–4) of using a 0.4 s gap instead.
			timeOfLastShoot	= Time.time;
			timeToShoot	= timeOfLastShoot + shootDelay;
			if ( myMob != null ) {
				if ( myMob.myMobType == Mob.MobType.soldier ) {
					if ( Random.Range(0,5) == 0 ) {
						timeToShoot	= Time.time +0.4f;
					}
				}
			}
		}
	}
	//-------------------------------------------------------------
	public	void	ShootExplosiveProjectile()
	{
		// Spawns explosiveProjectile0 at the gun and restarts the cadence; it spends no bullet and
		// casts no ray.
		GameObject	tempGO	= Instantiate(explosiveProjectile0, transform.position, transform.rotation) as GameObject;
		tempGO.SetActive(true);

		// Cyclic fire rate
		{
			timeOfLastShoot	= Time.time;
			timeToShoot	= timeOfLastShoot + shootDelay;
		}
	}
	//-------------------------------------------------------------
	public	void	ShootOfReflect(RaycastHit raycastHit)
	{
		// Runs the full Shoot path, with damage and cadence, for a hit supplied by the caller.
		Shoot(raycastHit);
	}
	//-------------------------------------------------------------
	void	ShootOfEmpty()
	{
		// Empty-gun click plays the animation and clip 1 of the player's clips; the player also
		// gets the popup and a reset cadence.
		StartCoroutine(ShootAnimation());
		audio.PlayOneShot(theOne.oneThis.oneShooterRoot.audioClips[1]);
		if ( myShooterRoot != null ) {
			myShooterRoot.StartPopUpMessage("out of ammo !!", 0f, 0);

			// Cyclic fire rate
			{
				timeOfLastShoot	= Time.time;
				timeToShoot	= timeOfLastShoot + shootDelay;
			}
		}
	}
	//-------------------------------------------------------------
	public	void	ShootOfShow()
	{
		// Effects, smoke, shell, animation and sound only: no ray, damage, bullet use or cadence
		// change.
		if ( !effect_gunBang.activeSelf ) {
			effect_gunBang.transform.position	= transform.FindChild("gunBangPoint").position;
			effect_gunBang.SetActive(true);
		}
		if ( theOne.oneThis.gos.Length > 28 ) {
			GameObject	tempGO	= Instantiate(theOne.oneThis.gos[28], transform.FindChild("gunBangPoint").position, transform.FindChild("gunBangPoint").rotation) as GameObject;
			tempGO.SetActive(true);
		}
		if ( effect_bulletShell0 != null ) {
			GameObject	tempGO	= Instantiate(effect_bulletShell0, transform.position, transform.rotation) as GameObject;
			tempGO.SetActive(true);
		}
		transform.FindChild("gunBangPoint/GunSmokePoint").GetComponent<Smoke_Trail>().SmokingGun	= 1.3f;
		StartCoroutine(ShootAnimation());

		audio.Play();
	}
	//-------------------------------------------------------------
	IEnumerator	SoundMiss()
	{
		// Plays one of two miss clips 0.2 s later with a 1 in 3 chance (0 or 1 out of 0–5);
		// isSoundMissing prevents overlapping runs.
		if ( isSoundMissing ) {
			yield break;
		}

		int	random	= Random.Range(0,6);
		if ( random > 1 ) {
			yield break;
		}

		isSoundMissing	= true;

		yield return	new WaitForSeconds(0.2f);
		if (random == 0)
		{
			audio.PlayOneShot(theOne.oneThis.audioClips[7]);
		}
		else
		{
			audio.PlayOneShot(theOne.oneThis.audioClips[8]);
		}

		isSoundMissing	= false;
	}
	//-------------------------------------------------------------
	IEnumerator	AnimateLaser()
	{
		// Sweeps the laser texture offset from -1 to 1 and back forever, each sweep at a random
		// speed of 0.1–0.5 per second, so one sweep takes 4 to 20 s; Update applies the offset to
		// the material.
		if ( myLineRenderer == null ) {
			yield break;
		}

		while ( true ) {
			float	speed	= Random.Range(0.1f,0.5f);
			for ( float f = -1f; f < 1f; f += Time.deltaTime * speed ) {
				if ( myLineRenderer != null ) {
					myLineRenderer_mainTextureOffset.x	= f;
				}
				yield return	null;
			}
			speed	= Random.Range(0.1f,0.5f);
			for ( float f = 1f; f > -1f; f -= Time.deltaTime * speed ) {
				if ( myLineRenderer != null ) {
					myLineRenderer_mainTextureOffset.x	= f;
				}
				yield return	null;
			}
		}
	}
	//-------------------------------------------------------------
	public	float	DamageValue()
	{
		// Uniform in damageMin ± damageRandom, so 10 ± 2 gives 8–12; a full hold shot triples it
		// (24–36) and clears isHoldShootDamage, so only one shot is charged.
		float	value	= (float)damageMin + Random.Range( -(float)damageRandom, (float)damageRandom);
		if ( IsFullHoldShoot() ) {
			value	*= 3;
			myShooterRoot.isHoldShootDamage	= false;
		}
		return	value;
	}
	//-------------------------------------------------------------
	public	bool	IsFullHoldShoot()
	{
		// Full means the player has isHoldShootDamage set and holdShootRate exactly 1, which
		// happens when the duration is clamped at holdShootDistanceFactor.
		if ( myShooterRoot != null && myShooterRoot.isHoldShootDamage && myShooterRoot.holdShootRate == 1f ) {
			return	true;
		}
		return	false;
	}
	//-------------------------------------------------------------
	void	OnDestroy()
	{
		// The tracer and flash were reparented in Start, so they are not destroyed along with the
		// gun.
		if ( projectileTrailB != null ) {
			Destroy(projectileTrailB);
		}
		if ( effect_gunBang != null ) {
			Destroy(effect_gunBang);
		}
	}
	//-------------------------------------------------------------
	public	void	ShowGun(bool show)
	{
		// Hides or shows the mesh only; aiming and firing go on regardless.
		if ( myRenderer != null ) {
			myRenderer.enabled	= show;
		}
	}
}
