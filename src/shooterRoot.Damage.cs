using UnityEngine;
using System.Collections;

public partial class shooterRoot {

	// The hit reactions are actions (playingActionName) run as coroutines of the same name.
	static readonly string[] hitActionNames = { "HitNormal", "HitKnockBack", "KnockDown", "BoomUpByBeast" };

	// hitType: 0 forced death, 1 normal hit, 2 knock-down, 3 beast rush, 4 knock-down along the direction "from".
	// A knock-down (types 2, 4) needs a damage after armour of at least minDamageToKnockDown (0: always); below it the hit only pushes.
	// Returns false when the player did not take the hit.
	public bool StartHit(Vector3 from, int hitType, float minDamageToKnockDown, float damage)
	{
		// killMeGun is cleared on every hit that does not kill, so PvPDeath credits only the gun
		// of the killing hit.
		if(isDead){
			killMeGun = null;
			return false;
		}

		// Type 0 passes every guard below, including immortality and tumbling: falls and debuffs
		// kill through it.
		if(hitType == 0){
			StartDeath(from);
			return true;
		}

		// A running knock-down or bite cannot be cut by another hit.
		if(isImmortal || Inv || isTumbleing || gameOverMenuState != -1 || playingActionName == "KnockDown" || playingActionName == "BoomUpByBeast"){
			killMeGun = null;
			return false;
		}

		// the Beast's rush hurts by its level's damageA (BossAllParameter); BossBeast passes 0
		if(hitType == 3 && BossBeast.oneThis != null) damage = BossBeast.oneThis.damageA;

		// realDamage is only for the knock-down test and ImHit. DamageHitPoint takes the raw
		// damage because it applies the armour itself; passing realDamage would apply it twice.
		float realDamage = ArmoredDamage(damage);
		DamageHitPoint(damage);

		// Counts only hits that hurt, not the damage-free ones such as slams and explosions.
		if(realDamage > 0f) ImHit++;

		// Mathf.Max in DamageHitPoint makes hitPoint exactly 0 at death, so this comparison holds.
		if(hitPoint == 0){
			StartDeath(from);
			return true;
		}
		killMeGun = null;

		Vector3 center = from;
		// center = position - from, so PushDirection(center) is along from itself. For example,
		// from (1,0,0) pushes along +x whatever the attacker's place.
		if(hitType == 4) center = myTransform.position - from;

		switch(hitType){
		case 2:
		case 4:
			// For example, with minDamageToKnockDown 20 and Armor 5, a raw 30 is 20 after armour
			// and knocks down; a raw 29 is 19.3 and only knocks back.
			if(minDamageToKnockDown <= 0f || realDamage >= minDamageToKnockDown){
				StartKnockDown(center, 1f);
			}else{
				StartHitKnockBack(center, 1f);
			}
			break;
		case 3:
			pushDirection_HitByBeastRush = PushDirection(center);
			// A point one unit behind the player along the push, so the knock-down throws him
			// along the rush, 1.5 times as hard.
			StartKnockDown(myTransform.position - pushDirection_HitByBeastRush, 1.5f);
			break;
		default:
			StartHitNormal(from);
			break;
		}
		return true;
	}

	// BossAzazel's falling stones crush like a knock-down.
	public bool StartHit(Vector3 from, EnemyType type, float minDamageToKnockDown, float damage)
	{
		return StartHit(from, 2, minDamageToKnockDown, damage);
	}

	// Lowers hitPoint (after armour, down to 0) with no reaction; the caller kills the player at 0 by StartHit(Vector3.zero, 0, 0, 0).
	public void DamageHitPoint(float damage)
	{
		if(isDead || isImmortal || Inv || damage <= 0f) return;

		// For example, Armor 10 and damage 50 take 50 * 100 / 200 = 25.
		hitPoint = Mathf.Max(0f, hitPoint - ArmoredDamage(damage));
		RefreshHPUI();

		// Every damage moves the 3 s wait forward. The regeneration coroutine is started only once
		// and runs from then on.
		timeToRegenerateHPAgain = Time.time + 3f;
		if(GenerateHP == null) GenerateHP = StartCoroutine(RegenerateHP());
	}

	// Each Armor level makes the hit points last 10 % longer.
	float ArmoredDamage(float damage)
	{
		// Armor 0 takes the full damage; Armor 5 takes 100 / 150, two thirds of it. Each level
		// adds 10 to the divisor.
		return damage * 100f / (100f + 10f * Armor);
	}

	// Hit points come back at fHealthRecovery per second, from 3 s after the last damage, but not while bleeding (isNoHeal).
	IEnumerator RegenerateHP()
	{
		while(true){
			yield return new WaitForSeconds(0.5f);

			// A tick every 0.5 s adds half the per-second rate. For example, fHealthRecovery 10
			// adds 5 per tick, capped at hitPointMax.
			if(!isDead && !isNoHeal && Time.time >= timeToRegenerateHPAgain && hitPoint < hitPointMax){
				hitPoint = Mathf.Min(hitPointMax, hitPoint + fHealthRecovery * 0.5f);
				RefreshHPUI();
			}
		}
	}

	// The HP set of the play HUD (made blank by HUDPart where the scene has none).
	void RefreshHPUI()
	{
		if(myHPUIFilledSprite == null) myHPUIFilledSprite = HUDPart<UISprite>(panel__Play.transform, "UISet_Player/Top/SpriteFill");
		if(myHPStringLabel == null) myHPStringLabel = HUDStringLabel(panel__Play.transform, "UISet_Player/Top/Label_hitPoint");

		// hitPointMax must not be 0.
		myHPUIFilledSprite.fillAmount = hitPoint / hitPointMax;
		// Shown as whole numbers, cut toward zero.
		myHPStringLabel.SetText(((int)(float)hitPoint).ToString() + "/" + ((int)(float)hitPointMax).ToString(), 0);
	}

	// Horizontal direction from center to the player.
	Vector3 PushDirection(Vector3 center)
	{
		Vector3 direction = myTransform.position - center;
		direction.y = 0f;
		// Gives the zero vector when center is straight above or below the player.
		return direction.normalized;
	}

	// about hit reactions
	bool IsHitReaction()
	{
		return System.Array.IndexOf(hitActionNames, playingActionName) != -1;
	}

	void StopHitReaction()
	{
		// The reactions are started by name, which is what lets StopCoroutine(string) stop them.
		StopCoroutine(playingActionName);
		codeNumberOfAnimator = 0;
		isShootDisabledB = false;
		playingActionName = string.Empty;
	}

	// A new reaction cuts the running one; any other action is cancelled first.
	void StartHitReaction(string actionName)
	{
		// StopHitReaction resets only what a reaction set. Other actions go through StopAllAction,
		// which also gives back the control flags of BeginAction.
		if(IsHitReaction()){
			StopHitReaction();
		}else if(playingActionName != string.Empty){
			StopAllAction();
		}
		StartCoroutine(actionName);
	}

	// A normal hit only flinches the player when no action is running.
	void StartHitNormal(Vector3 attackerPosition)
	{
		// A normal hit never cuts a running action, not even another reaction.
		if(playingActionName != string.Empty) return;

		attackerPosition_HitNormal = attackerPosition;
		StartCoroutine("HitNormal");
	}

	IEnumerator HitNormal()
	{
		playingActionName = "HitNormal";
		codeNumberOfAnimator = 112;

		// A stronger push already running is not replaced by this small one.
		if(!isDoOtherForceing){
			StartDoOtherForce(new Vector3[]{ PushDirection(attackerPosition_HitNormal) }, new float[]{ 0.3f }, false);
		}
		yield return new WaitForSeconds(0.3f);

		codeNumberOfAnimator = 0;
		playingActionName = string.Empty;
	}

	void StartHitKnockBack(Vector3 center, float power)
	{
		centerOfPower_HitKnockBack = center;
		power_HitKnockBack = power;
		StartHitReaction("HitKnockBack");
	}

	IEnumerator HitKnockBack()
	{
		playingActionName = "HitKnockBack";
		codeNumberOfAnimator = 112;

		Vector3 direction = PushDirection(centerOfPower_HitKnockBack) * power_HitKnockBack;
		// The times are cumulative: 6 m/s until 0.1 s, 3 until 0.2, 1.5 until 0.3, then still
		// until 0.4. That is about 1.05 m at power 1.
		StartDoOtherForce(new Vector3[]{ direction * 6f, direction * 3f, direction * 1.5f, Vector3.zero }, new float[]{ 0.1f, 0.2f, 0.3f, 0.4f }, false);
		yield return new WaitForSeconds(0.4f);

		codeNumberOfAnimator = 0;
		playingActionName = string.Empty;
	}

	void StartKnockDown(Vector3 center, float power)
	{
		centerOfPower_KnockDown = center;
		power_KnockDown = power;
		StartHitReaction("KnockDown");
	}

	// Thrown back facing the hit, down on the ground, then up again; no shooting meanwhile.
	IEnumerator KnockDown()
	{
		playingActionName = "KnockDown";
		codeNumberOfAnimator = 133;
		isShootDisabledB = true;

		Vector3 direction = PushDirection(centerOfPower_KnockDown);
		// LookRotation needs a nonzero direction; a blow from straight above leaves the facing as
		// it is.
		if(direction != Vector3.zero) myTransform.rotation = Quaternion.LookRotation(-direction);

		direction *= power_KnockDown;
		StartDoOtherForce(new Vector3[]{ direction * 8f, direction * 4f, direction * 2f, Vector3.zero }, new float[]{ 0.1f, 0.2f, 0.3f, 0.4f }, true);

		// Kept at 0 every frame, so the player cannot walk off for 1.2 s.
		for(float f = 0f; f < 1.2f; f += Time.deltaTime){
			moveSpeed = 0f;
			yield return null;
		}

		codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.4f);

		isShootDisabledB = false;
		playingActionName = string.Empty;
	}

	// about knock-backs
	public void KnockUp(float power)
	{
		if(isDead) return;

		fallSpeed = -power;
		// power is also the seconds of the exceptional fall: KnockUp(1) lifts him for up to a
		// second.
		timeTo_stopExceptionalFalling = Time.time + power;
	}

	public void StartKnockBack(Vector3 center, float power)
	{
		if(isDead) return;

		centerOfPower_KnockBack = center;
		power_KnockBack = power;

		Vector3 direction = PushDirection(centerOfPower_KnockBack) * power_KnockBack;
		StartDoOtherForce(new Vector3[]{ direction * 8f, direction * 4f, direction * 2f, Vector3.zero }, new float[]{ 0.1f, 0.2f, 0.3f, 0.4f }, false);
	}

	// BossBeast bites the player for biteDuration, then throws him up towards throwDirection.
	public void StartBoomUpByBeast(float biteDuration, Vector3 throwDirection)
	{
		if(isDead || isImmortal || Inv || isTumbleing) return;

		biteDuration_BoomUpByBeast = biteDuration;
		throwDirection_BoomUpByBeast = throwDirection;
		StartHitReaction("BoomUpByBeast");
	}

	IEnumerator BoomUpByBeast()
	{
		playingActionName = "BoomUpByBeast";
		codeNumberOfAnimator = 133;
		isShootDisabledB = true;

		for(float f = 0f; f < biteDuration_BoomUpByBeast; f += Time.deltaTime){
			moveSpeed = 0f;
			yield return null;
		}

		// the throw hurts by the Beast's level's damageB (BossAllParameter)
		if(BossBeast.oneThis != null) DamageByDebuff(BossBeast.oneThis.damageB);
		// The throw's damage can kill. StartDeath has then reset the action, so nothing is left to
		// do.
		if(isDead) yield break;

		KnockUp(1f);
		Vector3 direction = throwDirection_BoomUpByBeast;
		StartDoOtherForce(new Vector3[]{ direction * 8f, direction * 4f, direction * 2f, Vector3.zero }, new float[]{ 0.2f, 0.4f, 0.6f, 0.8f }, true);

		yield return new WaitForSeconds(1.6f);

		codeNumberOfAnimator = 0;
		yield return new WaitForSeconds(0.4f);

		isShootDisabledB = false;
		playingActionName = string.Empty;
	}

	// forces[i] pushes the player (moveOtherForce, in m/s) until times[i] from the start; isHoldPlayer stops his own moving meanwhile.
	// A new push replaces the running one.
	public void StartDoOtherForce(Vector3[] forces, float[] times, bool isHoldPlayer)
	{
		if(isDead) return;

		forces_DoOtherForce = forces;
		times_DoOtherForce = times;
		// Only one DoOtherForce may write moveOtherForce at a time.
		StopCoroutine("DoOtherForce");
		StartCoroutine("DoOtherForce", isHoldPlayer);
	}

	IEnumerator DoOtherForce(bool isHoldPlayer)
	{
		isDoOtherForceing = true;

		float time = 0f;
		for(int i = 0; i < forces_DoOtherForce.Length; i++){
			// time carries over from one entry to the next. An entry whose time is not past the
			// previous one is skipped.
			while(time < times_DoOtherForce[i]){
				moveOtherForce = forces_DoOtherForce[i];
				if(isHoldPlayer) moveSpeed = 0f;
				yield return null;
				time += Time.deltaTime;
			}
		}

		moveOtherForce = Vector3.zero;
		isDoOtherForceing = false;
	}

	// A slam at center knocks down and throws up the player within radius (no damage of its own).
	public void IfInShockArea(Vector3 center, float radius)
	{
		Vector3 distance = myTransform.position - center;
		distance.y = 0f;

		// The knock-up comes only when the hit was taken, not when the player is immune. With a
		// minimum of 0, type 2 always knocks down, and damage 0 leaves hitPoint alone.
		if(distance.magnitude < radius && StartHit(center, 2, 0f, 0f)){
			KnockUp(0.5f);
		}
	}

	// BossDestiny's scene explosions throw the player on his back.
	public void MeetExplosion()
	{
		StartCoroutine(ShakeScreen(1f, 0.5f));
		// from is one unit in front, so the push throws him backward.
		StartHit(myTransform.position + myTransform.forward, 2, 0f, 0f);
	}

	// about debuffs: slower (Update), worse and slower shooting (Gun), with the effect named on the player
	public void StartDebuff(string effectName, float duration)
	{
		if(isDead) return;

		// A different effect replaces the one shown. The same name stays on and only gets more
		// time.
		if(isDebuffed && effectName_Debuff != effectName) SetDebuffEffect(false);

		effectName_Debuff = effectName;
		timeToStopDebuff = Time.time + duration;
		SetDebuffEffect(true);

		if(!isDebuffed){
			isDebuffed = true;
			// Only one Debuff coroutine runs; later calls move only timeToStopDebuff.
			StartCoroutine("Debuff");
		}
	}

	// The eye monsters' (Watchers, Necro) and BossTeemoVayne's curse.
	public void StartDebuff2()
	{
		StartDebuff("effect_debuff2", 3f);
	}

	IEnumerator Debuff()
	{
		while(Time.time < timeToStopDebuff) yield return null;

		isDebuffed = false;
		SetDebuffEffect(false);
	}

	void SetDebuffEffect(bool isOn)
	{
		// the effect is a child of the player where the scene has one
		Transform effect = myTransform.Find(effectName_Debuff);
		if(effect != null) effect.gameObject.SetActive(isOn);
	}

	// Burning (type 1: BossZelevator's laser, hotter) for 3 s after the last touch of the fire.
	public void StartDebuffFlame(int type)
	{
		if(isDead) return;

		debuffFlameDamage = 20f;
		// The laser's 20 adds to the plain 20, for 40 per second. Each call restarts the 3 s.
		if(type == 1) debuffGolamFlameDamage = 20f;

		StopCoroutine("DebuffFlame");
		StartCoroutine("DebuffFlame");
	}

	IEnumerator DebuffFlame()
	{
		for(int i = 0; i < 6; i++){
			yield return new WaitForSeconds(0.5f);
			// Six ticks of 0.5 s, each half the per-second damage. Plain fire is 10 a tick, 60 in
			// all before armour.
			DamageByDebuff((debuffFlameDamage + debuffGolamFlameDamage) * 0.5f);
		}
		debuffFlameDamage = 0f;
		debuffGolamFlameDamage = 0f;
	}

	// BossDestiny's fire.
	public void StartDebuffFlameDestiny()
	{
		if(isDead) return;

		debuffFlameDestinyDamage = 40f;

		StopCoroutine("DebuffFlameDestiny");
		StartCoroutine("DebuffFlameDestiny");
	}

	IEnumerator DebuffFlameDestiny()
	{
		for(int i = 0; i < 6; i++){
			yield return new WaitForSeconds(0.5f);
			DamageByDebuff(debuffFlameDestinyDamage * 0.5f);
		}
		debuffFlameDestinyDamage = 0f;
	}

	// Each wound bleeds 5 more seconds (10 at most); no healing while bleeding.
	public void StartDebuffBleeding()
	{
		if(isDead) return;

		debuffBleedingDamage = 10f;
		// Two wounds make 10 s; a third keeps it at 10. At 10 a second, that is at most 100 before
		// armour.
		BleedingCounter = Mathf.Min(BleedingCounter + 5f, 10f);

		if(!isNoHeal){
			isNoHeal = true;
			// Only one bleeding coroutine runs; later wounds only lengthen the counter.
			StartCoroutine("DebuffBleeding");
		}
	}

	IEnumerator DebuffBleeding()
	{
		while(BleedingCounter > 0f){
			yield return new WaitForSeconds(1f);
			BleedingCounter -= 1f;
			DamageByDebuff(debuffBleedingDamage);
		}
		BleedingCounter = 0f;
		debuffBleedingDamage = 0f;
		isNoHeal = false;
	}

	// Paralysed: Update turns the move input around.
	public void StartDebuffParalyze(float duration)
	{
		if(isDead) return;

		// The longer paralysis stays; durations are not added.
		ParalyzeCounter = Mathf.Max(ParalyzeCounter, duration);

		if(!isParalized){
			isParalized = true;
			StartCoroutine("DebuffParalyze");
		}
	}

	IEnumerator DebuffParalyze()
	{
		while(ParalyzeCounter > 0f){
			yield return null;
			ParalyzeCounter -= Time.deltaTime;
		}
		ParalyzeCounter = 0f;
		isParalized = false;
	}

	void DamageByDebuff(float damage)
	{
		DamageHitPoint(damage);
		// DamageHitPoint never kills by itself, so death at 0 goes through type 0.
		if(hitPoint == 0) StartHit(Vector3.zero, 0, 0f, 0f);
	}

	void StopDebuffs()
	{
		StopCoroutine("Debuff");
		StopCoroutine("DebuffFlame");
		StopCoroutine("DebuffFlameDestiny");
		StopCoroutine("DebuffBleeding");
		StopCoroutine("DebuffParalyze");

		if(isDebuffed) SetDebuffEffect(false);
		isDebuffed = false;
		debuffFlameDamage = 0f;
		debuffGolamFlameDamage = 0f;
		debuffFlameDestinyDamage = 0f;
		BleedingCounter = 0f;
		debuffBleedingDamage = 0f;
		isNoHeal = false;
		ParalyzeCounter = 0f;
		isParalized = false;
	}

	// about death: the body falls as a ragdoll, pushed away from where the blow came from (none from Vector3.zero)
	void StartDeath(Vector3 from)
	{
		// Everything that could keep hurting or pushing the body stops before isDead is set.
		if(IsHitReaction()){
			StopHitReaction();
		}else if(playingActionName != string.Empty){
			StopAllAction();
		}
		StopDebuffs();
		StopCoroutine("DoOtherForce");
		moveOtherForce = Vector3.zero;
		isDoOtherForceing = false;

		isDead = true;
		hitPoint = 0;
		RefreshHPUI();
		// "Die" keeps playingActionName non-empty, so tumbles, kicks and normal hits do not start
		// on the corpse.
		playingActionName = "Die";

		mySBPC.myRagdollControl.MakeCorpse();
		// A 10 m/s velocity change on the first bone. A forced death from Vector3.zero just drops.
		if(from != Vector3.zero && mySBPC.myRagdollControl.ragdollBones.Length > 0){
			mySBPC.myRagdollControl.ragdollBones[0].AddForce(PushDirection(from) * 10f, ForceMode.VelocityChange);
		}

		if(PvPScore.oneThis != null){
			StartCoroutine(PvPDeath());
		}else{
			StartCoroutine(GameOver(3f));
		}
		killMeGun = null;
	}

	// Mission failed (cats missed, victims dead, a chase lost, a PvP match lost): game over with no continue.
	public IEnumerator Despair()
	{
		// A game over already running keeps its own delay and continue state.
		if(gameOverMenuState != -1) yield break;

		DisableContinue = true;
		panel_GameOverMenu.wigets[2].SetActive(false);
		moveSpeed = 0f;

		yield return StartCoroutine(GameOver(2f));
	}

	// about gameover menu: -1 none, 0 waiting to show it, 1 shown. wigets[2] is the continue button, wigets[3] the menu.
	IEnumerator GameOver(float delay)
	{
		gameOverMenuState = 0;
		isInputable = false;
		isOnStage = false;

		yield return new WaitForSeconds(delay);

		// The continue button is hidden once the continues are used up or disabled.
		if(!CanContinue()) panel_GameOverMenu.wigets[2].SetActive(false);
		panel_GameOverMenu.wigets[3].SetActive(true);
		panel_GameOverMenu.StartFadeNGUIPanel(1f, 0.5f);
		gameOverMenuState = 1;
	}

	bool CanContinue()
	{
		// Continue is how many are allowed: with Continue 2, counts 0 and 1 may still continue.
		return !DisableContinue && ContinueCount < Continue;
	}

	// Continue: back to life where the player fell, with full hit points.
	public void GameOverContinue()
	{
		if(gameOverMenuState != 1 || !CanContinue()) return;

		ContinueCount++;
		Revive();
		isOnStage = true;
	}

	public void GameOverRetry()
	{
		if(gameOverMenuState != 1) return;

		LeaveGameOver();
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void GameOverTitle()
	{
		if(gameOverMenuState != 1) return;

		LeaveGameOver();
		Application.LoadLevel(titleSceneName);
	}

	// The stage starts over: its continues and its continue button come back.
	void LeaveGameOver()
	{
		Revive();
		ContinueCount = 0;
		DisableContinue = false;
		panel_GameOverMenu.wigets[2].SetActive(true);
		// The pause menu leaves timeScale at 0, so it is reset before the scene loads.
		Time.timeScale = 1f;
	}

	void Revive()
	{
		gameOverMenuState = -1;
		panel_GameOverMenu.gameObject.SetActive(false);

		if(isDead){
			isDead = false;
			isDrown = false;
			mySBPC.myRagdollControl.MakeMonster();
		}
		playingActionName = string.Empty;
		codeNumberOfAnimator = 0;
		hitPoint = hitPointMax;
		RefreshHPUI();
		isInputable = true;
	}

	// In PvP a death costs one of the player's lives (PvPScore.scores[0]) and scores a kill for the bot that shot him.
	IEnumerator PvPDeath()
	{
		PvPScore.oneThis.scores[0]--;
		myLifeCount = PvPScore.oneThis.scores[0];

		int numberOfKills = 0;
		string killerName = "??";
		if(killMeGun != null && killMeGun.myPvPBot != null){
			// Index 1 is the friend bot, 2 is PvPBotA, and 3 is any other bot; index 0 is the
			// player.
			int index = 3;
			if(killMeGun.myPvPBot.name == "PvPBotFriend") index = 1;
			else if(killMeGun.myPvPBot.name == "PvPBotA") index = 2;

			PvPScore.oneThis.kills[index]++;
			numberOfKills = PvPScore.oneThis.kills[index];
			killerName = killMeGun.myPvPBot.myNickName;
		}
		PvPScore.oneThis.SetLabel();
		PvPMessage("[FF0000]" + killerName + "[-]", "[00FF00]" + pvpNames[0] + ":" + pvpLevels[0] + "[-]", numberOfKills);

		// The last life is gone: no respawn, the match ends lost.
		if(myLifeCount <= 0){
			StartPvPEnd(false);
			yield break;
		}

		yield return new WaitForSeconds(4f);

		// respawn far from the enemy bots
		PvPBot[] bots = PvPBotsManager.oneThis.allPvPBots;
		Transform[] exTransforms = new Transform[bots.Length];
		float[] exRates = new float[bots.Length];
		for(int i = 0; i < bots.Length; i++){
			exTransforms[i] = bots[i].transform;
			// Enemies weigh 10 and friends 1 in the spot RandomPositionB picks.
			exRates[i] = bots[i].isFriend ? 1f : 10f;
		}
		SetMyTransform(RandomStage.oneThis.RandomPositionB(exTransforms, exRates), myTransform.rotation);
		Revive();
	}
}
