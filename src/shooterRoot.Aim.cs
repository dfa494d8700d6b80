using UnityEngine;
using System.Collections;

public partial class shooterRoot
{
	// a generation per shoot-mode part (head, left, right): a newer SetShootMode cancels a pending switch-off
	private int[] count_SetShootMode = new int[3];
	// the frame of the last Frag aim; frag mode ends when nothing aims any more
	private int frameOf_lastFragAim;
	// the end of the last melee swing; the combo starts again after a pause
	private float timeOf_lastMeleeB = -10;

	// part 0, 1, 2 = head, left hand, right hand. On at once. Off after delay: the part stops aiming (its aim point
	// rests, its gun stops), and its look (IK) follows the aim point to rest for blendTime before it lets go.
	public void SetShootMode(int part, bool on, float delay, float blendTime)
	{
		// Switching on, or switching off with no wait, is immediate and bumps the generation, so a
		// pending switch-off stops.
		if (on || (delay <= 0 && blendTime <= 0))
		{
			count_SetShootMode[part]++;
			SetShootModeState(part, on, false);
			EnableLook(part, on);
		}
		else if (IsShootModeOn(part) && !IsSettingShootMode(part))
		{
			// A switch-off already under way is not restarted, because only a part that is on and
			// not already setting gets one.
			count_SetShootMode[part]++;
			StartCoroutine(SetShootModeOff(part, delay, blendTime, count_SetShootMode[part]));
		}
	}

	private IEnumerator SetShootModeOff(int part, float delay, float blendTime, int myCount)
	{
		// During the delay the part stays on with setting true, which blocks a second off request.
		SetShootModeState(part, true, true);
		yield return new WaitForSeconds(delay);
		// A newer call has taken over this part, so its state is left alone.
		if (myCount != count_SetShootMode[part])
			yield break;

		// The part is off but still setting: its aim point rests while the look keeps blending for
		// blendTime.
		SetShootModeState(part, false, true);
		yield return new WaitForSeconds(blendTime);
		if (myCount != count_SetShootMode[part])
			yield break;

		SetShootModeState(part, false, false);
		EnableLook(part, false);
	}

	private bool IsShootModeOn(int part)
	{
		if (part == 0)
			return isShootModeHead;
		if (part == 1)
			return isShootModeLeft;
		// Any part other than 0 or 1 counts as the right hand.
		return isShootModeRight;
	}

	private bool IsSettingShootMode(int part)
	{
		if (part == 0)
			return isSetShootModeHeading;
		if (part == 1)
			return isSetShootModeLefting;
		return isSetShootModeRighting;
	}

	private void SetShootModeState(int part, bool on, bool setting)
	{
		// The head (part 0) keeps apH and has no gun, so only the hands stop blind shooting.
		AimPoint ap = apH;
		Gun gun = null;
		if (part == 0)
		{
			isShootModeHead = on;
			isSetShootModeHeading = setting;
		}
		else if (part == 1)
		{
			isShootModeLeft = on;
			isSetShootModeLefting = setting;
			ap = apL;
			gun = mySBPC.myGun_L;
		}
		else
		{
			isShootModeRight = on;
			isSetShootModeRighting = setting;
			ap = apR;
			gun = mySBPC.myGun_R;
		}

		ap.isActing = !on;
		if (!on && gun != null)
			gun.timeTo_stopBlindShooting = 0;
	}

	private void EnableLook(int part, bool on)
	{
		Behaviour look = mySBPC.myLookHead;
		if (part == 1)
			look = mySBPC.myLookLeft;
		else if (part == 2)
			look = mySBPC.myLookRight;

		if (look != null)
			look.enabled = on;
	}

	// myDefaultMaterials[i, j] = shared material j of renderer i of mySBPC.GetComponentsInChildren<Renderer>(true)
	public void SaveDefaultMaterials()
	{
		Renderer[] renderers = mySBPC.GetComponentsInChildren<Renderer>(true);
		// The array is as wide as the renderer with the most materials; shorter rows stay null
		// past their own count.
		int most = 0;
		for (int i = 0; i < renderers.Length; i++)
			most = Mathf.Max(most, renderers[i].sharedMaterials.Length);

		myDefaultMaterials = new Material[renderers.Length, most];
		for (int i = 0; i < renderers.Length; i++)
		{
			Material[] materials = renderers[i].sharedMaterials;
			for (int j = 0; j < materials.Length; j++)
				myDefaultMaterials[i, j] = materials[j];
		}
	}

	// The player's stats from its level (as PvPBot, its bot copy, scales by level) and the bought upgrades,
	// handed to the guns of the SBPC. HP keeps its rate to the new maximum; the first set-up fills HP and bullets.
	public void SetParameters()
	{
		int level = theLevel;

		// Example: level 10 with DemonHeart 2 gives 1150 + 200 = 1350 max HP.
		fHitPointMax = 1000f + 15f * level;
		addHP = 100f * DemonHeart;
		RealMaxHP = (int)(fHitPointMax + addHP);

		fShootAccuracyBase = 0.5f + 0.005f * level;
		RealAccuracy = fShootAccuracyBase + 0.02f * Accuracy;

		// Example: level 10 with Damage 3 gives 120 × 1.3 = 156 for the guns and 468 in melee.
		RealDamage = (100f + 2f * level) * (1f + 0.1f * Damage);
		meleeDamage = RealDamage * 3f;

		fMoveSpeedBase = 1f;
		RealSpeed = fMoveSpeedBase + 0.05f * Speed;
		// Noise reduction caps at 0.5, which is reached at Speed 10.
		fNoiseReduce = Mathf.Min(0.05f * Speed, 0.5f);
		fHealthRecovery = 10f + 2f * DemonHeart;

		// On the first set-up the maximum is still 0, so the rate is 1 and HP fills. Example: 500
		// of 1000, with a new max of 1350, gives 675.
		float hpRate = 1f;
		if (hitPointMax > 0)
			hpRate = (float)hitPoint / (float)hitPointMax;
		hitPointMax = (float)RealMaxHP;
		hitPoint = (float)hitPointMax * hpRate;

		// A maxBullet of 0 marks the first set-up; later calls keep the current count.
		if (maxBullet == 0)
			bulletsCount = 300;
		maxBullet = 300;

		Gun[] guns = mySBPC.GetComponentsInChildren<Gun>(true);
		for (int i = 0; i < guns.Length; i++)
		{
			guns[i].myShooterRoot = this;
			guns[i].shootAccuracy = (float)RealAccuracy;
			guns[i].damageMin = (float)RealDamage;
			guns[i].damageRandom = (float)RealDamage * 0.3f;
		}
	}

	// Note the use in Update: true means this mob can't be taken in melee (down, dead, big or a turret).
	public bool isAbleMelee(Mob mob)
	{
		if (mob.isDead || mob.m_bBigMob || mob.myMobType == Mob.MobType.turret)
			return true;

		if (mob.currentSolidAction == Mob.SolidAction.dead || mob.currentSolidAction == Mob.SolidAction.fakeDead || mob.currentSolidAction == Mob.SolidAction.wakeDead)
			return true;

		return false;
	}

	public bool isHumanoid(Mob mob)
	{
		switch (mob.myMobType)
		{
		case Mob.MobType.zombie:
		case Mob.MobType.soldier:
		case Mob.MobType.vampire:
		case Mob.MobType.psoldier:
		case Mob.MobType.firebat:
		case Mob.MobType.sniper:
		case Mob.MobType.elite:
		case Mob.MobType.humanboss:
		case Mob.MobType.GangFat:
			return true;
		}
		return false;
	}

	// The melee combo: swings 1, 2, 3 (Update shows them as 141-143) on the mob in reach; the first swing on the back
	// of a humanoid is a back attack.
	public void StartMeleeB(Transform target)
	{
		// Only one swing runs at a time, and none while another action plays or the player is
		// dead.
		if (meleeBState != 0 || playingActionName != string.Empty || isDead)
			return;

		Mob mob = target.GetComponent<Mob>();

		// A new mob, or more than 0.5 s since the last swing ended, resets the combo so the next
		// swing is 1.
		if (mob != lastMeleeBMob || Time.time > timeOf_lastMeleeB + 0.5f)
			lastMeleeBState = 3;

		// This cycles 1, 2, 3 and then back to 1.
		meleeBState = (sbyte)(lastMeleeBState % 3 + 1);
		meleeBMob = target;

		// An angle under 120 degrees between the two facings means both face roughly the same way,
		// so the player is behind the mob.
		bool isBackAttack = meleeBState == 1 && isHumanoid(mob) && Quaternion.Angle(myTransform.rotation, target.rotation) < 120f;

		StartCoroutine(MeleeB(mob, meleeBState, isBackAttack));
	}

	private IEnumerator MeleeB(Mob mob, sbyte state, bool isBackAttack)
	{
		// the blow lands at the swing's animation event (ActionEvent sets MeleeEvent) or at its hit time
		MeleeEvent = 0;
		float timeToHit = Time.time + 0.15f;
		// This waits for the swing's own event for at most 0.15 s; either way the blow lands.
		while (MeleeEvent != state && Time.time < timeToHit)
			yield return null;

		// The mob may have died or been destroyed during the wait.
		if (mob != null && !mob.isDead)
		{
			float damage = meleeDamage;
			Mob.AttackType attackType = Mob.AttackType.melee;

			if (state == 3)
			{
				damage *= 2f;
				attackType = Mob.AttackType.meleeF;
				StartCoroutine(ShakeScreen(0.3f, 0.1f));
			}

			// A back attack happens only on swing 1, so the two doublings never stack.
			if (isBackAttack)
			{
				damage *= 2f;
				UnlockAchievementById(Achievement.BackAttackCode[0]);
			}

			mob.StartHit(damage, attackType, myTransform.position);
		}

		// The combo clock runs from the end of this 0.25 s hold, and the next swing can start only
		// after it.
		yield return new WaitForSeconds(0.25f);

		lastMeleeBState = state;
		lastMeleeBMob = mob;
		timeOf_lastMeleeB = Time.time;
		meleeBMob = null;
		meleeBState = 0;
	}

	// Lock-on button: the nearest lockable target in sight that no hand holds yet goes to the hand whose turn it is;
	// the other hand follows it until it locks its own.
	public void ButtonAutoTarget()
	{
		ShootableObject best = null;
		// Only targets nearer than 20 m count.
		float bestDistance = 20f;

		ShootableObject[] targets = FindObjectsOfType<ShootableObject>();
		for (int i = 0; i < targets.Length; i++)
		{
			ShootableObject target = targets[i];

			// Bodies with no master are never locked, nor are targets a hand already holds.
			if (!target.isLockable || target.myShotMaster == null || target == apL.lockedTarget || target == apR.lockedTarget)
				continue;

			Mob mob = target.myShotMaster.GetComponent<Mob>();
			if (mob != null && mob.isDead)
				continue;

			PvPBot bot = target.myShotMaster.GetComponent<PvPBot>();
			if (bot != null && bot.isFriend)
				continue;

			Vector3 point = target.MyShotPoint();
			float distance = Vector3.Distance(myTransform.position, point);

			if (distance < bestDistance && CheckInScreen(point, 0f) && !IsBlocked(target))
			{
				best = target;
				bestDistance = distance;
			}
		}

		if (best == null)
			return;

		// a first lock (no hand holds one) goes to the left hand, whose target the guns charge a hold shot on (Gun)
		bool isLeft = nextLockOnIsLeft || (apL.lockedTarget == null && apR.lockedTarget == null);
		LockOnHand(isLeft ? 1 : 2, best);

		// The turns alternate after each lock.
		nextLockOnIsLeft = !isLeft;
	}

	// part 1, 2 = left, right hand; the hand and the head aim at once, so the aim points keep the lock.
	private void LockOnHand(int part, ShootableObject target)
	{
		AimPoint hand = apL;
		AimPoint otherHand = apR;
		if (part == 2)
		{
			hand = apR;
			otherHand = apL;
		}

		// The old target is let go only if the other hand doesn't hold it too, so a shared lock
		// keeps its mark.
		if (hand.lockedTarget != null && hand.lockedTarget != target && hand.lockedTarget != otherHand.lockedTarget)
			hand.lockedTarget.LockOffMe();

		hand.lockedTarget = target;

		// A target gets one mark even when both hands lock it.
		if (target.effect_lockOn == null)
		{
			GameObject effect0 = theOne.oneThis.effect_lockOn;
			target.effect_lockOn = Instantiate(effect0, target.MyShotPoint(), effect0.transform.rotation) as GameObject;
			// The mark is parented to the target, so it is destroyed along with it.
			target.effect_lockOn.transform.parent = target.transform;
			// the hold-shot reticle on the lock-on mark (Effect_snipe) reads its target through SimpleFollow
			SimpleFollow follow = target.effect_lockOn.GetComponent<SimpleFollow>();
			if (follow != null)
				follow.theTarget = target.transform;
			target.effect_lockOn.SetActive(true);
		}

		SetShootMode(0, true, 0, 0);
		SetShootMode(part, true, 0, 0);

		if (LockOnRing != null)
			LockOnRing.Beat();
	}

	// Grenade (fragtornado) aim: the ring shows where the grenade lands for the screen point; isThrow throws it there.
	// A zero screen point (the finger outside the play zone) keeps the last real one. Returns the landing point.
	public Vector3 Frag(bool isThrow, Vector3 screenPoint)
	{
		if (screenPoint != Vector3.zero)
			screenPoint_FragReal = screenPoint;

		Vector3 start = transform_ShootPivot.position + Vector3.up * 0.5f;
		fragPoint_FragReal = FragGroundPoint(screenPoint_FragReal);
		fragReachTime = CalculateReachTime(start, fragPoint_FragReal);
		fragVelocity = CalculateVelocity(start, fragPoint_FragReal, fragReachTime);

		// The landing point is computed even when no throw is possible; the ring and the throw
		// need a grenade and a full cooldown.
		if (grenadesCount <= 0 || fragCool < 1f)
			return fragPoint_FragReal;

		fragRing.transform.position = fragPoint_FragReal + Vector3.up * 0.05f;
		// FragAiming ends frag mode after a frame that goes by without this stamp.
		frameOf_lastFragAim = Time.frameCount;

		if (!isFragMode)
		{
			isFragMode = true;
			fragRing.SetActive(true);
			StartCoroutine(FragAiming());
		}

		if (isThrow)
			ThrowGrenade(start, fragPoint_FragReal);

		return fragPoint_FragReal;
	}

	// the ground under the screen point, at most 12 m away
	private Vector3 FragGroundPoint(Vector3 screenPoint)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		Vector3 point;

		if (Physics.Raycast(ray, out hit, 100f, layerMasks[10].value))
		{
			point = hit.point;
		}
		else
		{
			// When nothing is hit, the ray meets a flat plane at the player's height.
			Plane ground = new Plane(Vector3.up, myTransform.position);
			float enter;
			ground.Raycast(ray, out enter);
			point = ray.GetPoint(enter);
		}

		Vector3 offset = point - myTransform.position;
		offset.y = 0;
		// Only the flat distance is clamped. Example: 15 m becomes 12 m along the same line, with
		// the height unchanged.
		if (offset.magnitude > 12f)
			point -= offset - offset.normalized * 12f;

		return point;
	}

	private IEnumerator FragAiming()
	{
		while (isFragMode)
		{
			yield return null;
			// Frag mode lasts only while Frag is called every frame; one missed frame ends it.
			if (frameOf_lastFragAim < Time.frameCount - 1)
				break;
		}

		isFragMode = false;
		fragRing.SetActive(false);
	}

	private void ThrowGrenade(Vector3 start, Vector3 point)
	{
		GameObject grenade = Instantiate(grenade_ob1, start, Quaternion.LookRotation(theOne.SetDirection(point - start, true))) as GameObject;
		grenade.SetActive(true);
		// fragVelocity comes from the Frag call aimed at this same point.
		grenade.rigidbody.velocity = fragVelocity;
		grenade.rigidbody.AddTorque(grenade.transform.forward * 10f, ForceMode.VelocityChange);
		grenade.GetComponent<Grenade>().wannaBangPosition = point;
		grenade.GetComponent<Grenade>().timeToBang = Time.time + 3f;

		grenadesCount--;
		if (grenadesCountStringLabel != null)
			grenadesCountStringLabel.SetText(grenadesCount.ToString(), 0);

		GrenadeUsed++;
		FragPosition = point;
		IncrementAchievementById(Achievement.GrenadeCode[0], 1);

		if (isFragTesting && fragTestTargetTransform != null && Vector3.Distance(point, fragTestTargetTransform.position) < 3f)
			isFragTesting = false;

		// Throwing ends the aim at once rather than waiting for FragAiming.
		isFragMode = false;
		fragRing.SetActive(false);

		fragCool = 0;
		StartCoroutine(FragCoolDown());
	}

	// the grenade button fills again in 3 s
	private IEnumerator FragCoolDown()
	{
		if (fragCoolSpotSprite != null)
			fragCoolSpotSprite.StartChangeFunction("ChangeColor", 0.3f, 0.3f, 0.3f, 1f, 0.2f, false);

		while (fragCool < 1f)
		{
			yield return null;
			// Steps of deltaTime / 3 fill from 0 to 1 in 3 s.
			fragCool = Mathf.MoveTowards(fragCool, 1f, Time.deltaTime / 3f);
			if (fragCoolUIFilledSprite != null)
				fragCoolUIFilledSprite.fillAmount = fragCool;
		}

		if (fragCoolSpotSprite != null)
			fragCoolSpotSprite.StartChangeFunction("ChangeColor", 1f, 1f, 1f, 1f, 0.4f, false);
	}

	public void StopPlaceClaymore()
	{
		// StopCoroutine by name stops only a coroutine that was started by its name string.
		StopCoroutine("PlaceClaymore");
		playingActionName = string.Empty;
		codeNumberOfAnimator = 0;
		position_PlaceClaymore = Vector3.zero;
	}

	// The arms crossed: the hands swap their aims (and their pivots), so each hand takes the other's side.
	public void SwapHand()
	{
		reverseHandTimer = 0;
		// The timer is cleared even when a swap is refused; swaps stay at least 1 s apart.
		if (Time.time < timeDelayToSwapHand)
			return;
		timeDelayToSwapHand = Time.time + 1f;

		(apL.lockedTarget, apR.lockedTarget) = (apR.lockedTarget, apL.lockedTarget);
		(apL.isLatching, apR.isLatching) = (apR.isLatching, apL.isLatching);
		(apL.latchingPosition, apR.latchingPosition) = (apR.latchingPosition, apL.latchingPosition);
		(apL.aimPosition, apR.aimPosition) = (apR.aimPosition, apL.aimPosition);
		(apL.aimDirection, apR.aimDirection) = (apR.aimDirection, apL.aimDirection);
		(rapvL.transform.rotation, rapvR.transform.rotation) = (rapvR.transform.rotation, rapvL.transform.rotation);

		UnlockAchievementById(Achievement.ChangeGripCode[0]);
	}

	// the launch velocity that carries a body from 'from' to 'to' in 'time' under gravity
	public Vector3 CalculateVelocity(Vector3 from, Vector3 to, float time)
	{
		// This solves to = from + v t + g t²/2 for v. Example: 10 m flat in 1 s with g = -9.81
		// gives 10 forward and 4.905 up.
		return (to - from) / time - Physics.gravity * time * 0.5f;
	}

	// the flight time of a 45-degree lob over the ground distance, at least 0.5 s
	public float CalculateReachTime(Vector3 from, Vector3 to)
	{
		Vector3 distance = to - from;
		distance.y = 0;
		// Example: 19.62 m of ground distance gives 2 s.
		return Mathf.Max(Mathf.Sqrt(2f * distance.magnitude / Physics.gravity.magnitude), 0.5f);
	}

	public void LockOn(ShootableObject target)
	{
		// Both hands lock the same target and share one mark.
		LockOnHand(1, target);
		LockOnHand(2, target);
	}

	// true when something comes between the player's shoot pivot and the target (what the player's guns see)
	public bool IsBlocked(ShootableObject target)
	{
		RaycastHit hit;
		if (Physics.Linecast(transform_ShootPivot.position, target.MyShotPoint(), out hit, theOne.oneThis.layerMasks[5].value))
		{
			// A hit on a collider whose rigidbody carries this target is the target itself, not a
			// block.
			if (hit.collider.attachedRigidbody != null && hit.collider.attachedRigidbody.GetComponent<ShootableObject>() == target)
				return false;
			return true;
		}
		return false;
	}

	// margin widens the viewport on each side (viewport units)
	public bool CheckInScreen(Vector3 worldPoint, float margin)
	{
		Vector3 viewPosition = Camera.main.WorldToViewportPoint(worldPoint);
		// The check z > 0 keeps out points behind the camera, which can otherwise map inside the
		// viewport.
		return viewPosition.z > 0 && viewPosition.x > -margin && viewPosition.x < 1 + margin && viewPosition.y > -margin && viewPosition.y < 1 + margin;
	}

	public void ConsumeBullet()
	{
		// The count never goes below 0.
		if (bulletsCount > 0)
			bulletsCount--;

		if (BulletUIFilledSprite != null)
			BulletUIFilledSprite.fillAmount = (float)bulletsCount / (float)maxBullet;
		if (myBulletsStringLabel != null)
			myBulletsStringLabel.SetText(bulletsCount.ToString(), 0);
	}

	public void Set_effect_simpleHit(Vector3 position)
	{
		GameObject effect = Instantiate(theOne.oneThis.effect_simpleHit_original, position, Quaternion.identity) as GameObject;
		effect.SetActive(true);
		Destroy(effect, 1f);
	}
}
