/*
 * Runs a stationary gun mob with four states: idle scan (a0Stay), alert (a1Alert), a short pause
 * after losing the target (a1Stay) and firing (a2InStay). Update limits thinking to
 * timeTo_thinkMobAI and calls MobAIUpdate to choose transitions. MobAITrans sets the aim mode,
 * rotation mode and timeout and never moves the agent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Mob_Turret : Mob
{
	protected override void Start()
	{
		base.Start();
		this.myMobType = Mob.MobType.turret;
		this.preciseTimeToTurnSight = UnityEngine.Random.Range(2.1f, 5.1f);
		base.StartCoroutine(this.RepeatSetUILabel(null));
		this.MobAITrans(Mob.MobAIState.a0Stay);
	}

	protected override void SetParameter(int level)
	{
		// At level 10: 750 HP, accuracy 0.04 to 0.24, experience 150. The accuracyMax cap is
		// reached at level 150 and the accuracyMin cap at level 125.
		this.hitPointMax = (float)(700 + 5 * level);
		this.damageMin = 80f;
		this.damageRandom = 10f;
		this.accuracyMin = 0f + 0.004f * (float)level;
		this.accuracyMax = 0.2f + 0.004f * (float)level;
		if ((float)this.accuracyMin > 0.5f)
		{
			this.accuracyMin = 0.5f;
		}
		if ((float)this.accuracyMax > 0.8f)
		{
			this.accuracyMax = 0.8f;
		}
		this.evasionRate = -0.4f;
		this.range_limit = 9f;
		this.range_normal = 7f;
		this.range_attack = 7f;
		// Distances are never negative, so the range_close test in a1Alert never makes the player
		// the target.
		this.range_close = -1f;
		this.helpRange = 2f;
		this.experiencePoint = 50 + level * 10;
		this.bUseSendHelp = false;
		this.bDemon = false;
		base.SetParameter(level);
	}

	private void Update()
	{
		this.UpdateFront();
		// Unlike Mob_Soldier, thinking here is not gated by the agent being enabled or by freeze.
		if (this.currentSolidAction == Mob.SolidAction.none && Time.time > this.timeTo_thinkMobAI)
		{
			this.distanceToPlayer = Vector3.Distance(base.transform.position, this.one.oneShooterRoot.myTransform.position);
			this.timeTo_thinkMobAI = Time.time + this.DelayOfDistance(this.distanceToPlayer);
			this.MobAIUpdate();
		}
		this.UpdateBack();
	}

	protected override void MobAIUpdate()
	{
		base.MobAIUpdate();
		switch (this.currentMobAIState)
		{
		case Mob.MobAIState.a0Stay:
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			break;
		case Mob.MobAIState.a1Stay:
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (Time.time > this.timeTo_timeOut)
			{
				this.MobAITrans(Mob.MobAIState.a0Stay);
			}
			break;
		case Mob.MobAIState.a1Alert:
			if (this.theTarget)
			{
				this.CheckSight(this.theTarget, this.range_limit);
			}
			else
			{
				this.IsAlert();
			}
			// After the 0.4 s alert, a sighted target starts firing, while no target sends the mob
			// back to a1Stay. SendHelpTimer starts in both cases.
			if (Time.time > this.timeTo_timeOut)
			{
				if (this.distanceToPlayer < this.range_close)
				{
					this.theTarget = this.one.oneShooterRoot.myTransform;
				}
				if (this.theTarget)
				{
					this.SendHelp(this.helpRange);
					this.MobAITrans(Mob.MobAIState.a2InStay);
				}
				else
				{
					this.MobAITrans(Mob.MobAIState.a1Stay);
				}
				base.StartCoroutine("SendHelpTimer", this.helpRange);
			}
			break;
		case Mob.MobAIState.a2InStay:
		{
			float num = this.CheckSight(this.theTarget, this.range_limit);
			if (num == -2f)
			{
				this.MobAITrans(Mob.MobAIState.a0Stay);
			}
			else if (num > 0f && num < this.range_attack)
			{
				// Each think with the target in view within 7 units extends blind shooting by 0.1
				// s.
				this.myGun.timeTo_stopBlindShooting = Time.time + 0.1f;
			}
			else if (Time.time >= this.lastSawTime + 1f)
			{
				// After a full second since lastSawTime, the mob drops the target and pauses 1 s
				// in a1Stay, then returns to the idle scan.
				this.audio.PlayOneShot(this.audioClips[2]);
				this.theTarget = null;
				this.MobAITrans(Mob.MobAIState.a1Stay);
			}
			break;
		}
		// States this turret never enters are ignored.
		default:
			return;
		}
	}

	protected override void MobAITrans(Mob.MobAIState stState)
	{
		switch (stState)
		{
		case Mob.MobAIState.a0Stay:
			this.theTarget = null;
			this.myUIFollowTarget.gameObject.SetActive(false);
			if (this.isTurningFace)
			{
				this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				this.currentSetRotationState = Mob.SetRotationState.toAim;
			}
			else
			{
				this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForwardSlow;
				this.currentSetRotationState = Mob.SetRotationState.toAim;
			}
			this.rotateSpeed = 1f;
			break;
		case Mob.MobAIState.a1Stay:
			this.timeTo_timeOut = Time.time + 1f;
			this.theTarget = null;
			this.myUIFollowTarget.gameObject.SetActive(false);
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 1f;
			break;
		case Mob.MobAIState.a1Alert:
			switch (this.currentMobAIState)
			{
			case Mob.MobAIState.a0Stay:
				this.timeTo_timeOut = Time.time + 0.4f;
				break;
			case Mob.MobAIState.a1Stay:
				this.timeTo_timeOut = Time.time + 0.4f;
				break;
			}
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 1f;
			this.Warning();
			break;
		case Mob.MobAIState.a2InStay:
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 1f;
			break;
		}
		this.currentMobAIState = stState;
		this.timeTo_thinkMobAI = 0f;
	}

	protected override void MecanimMoveBT()
	{
		if (!this.myAnimator)
		{
			return;
		}
		if (!this.myAnimator.enabled)
		{
			return;
		}
		Vector3 velocity = this.myNavMeshAgent.velocity;
		velocity.y = 0f;
		Vector3 vector = base.transform.InverseTransformDirection(velocity);
		// Scaling by speed times 0.6 makes the blend value grow with the square of speed: 1 m/s
		// straight ahead gives vectorZ 0.6, and 2 m/s gives 2.4.
		float d = velocity.magnitude * 0.6f;
		this.myAnimator.SetFloat("vectorX", vector.x * d);
		this.myAnimator.SetFloat("vectorZ", vector.z * d);
	}

	protected override IEnumerator RepeatSetUILabel(string pString = null)
	{
		if (!this.myGun)
		{
			yield break;
		}
		string weaponString;
		if (pString == null)
		{
			weaponString = "[777777]Ast.Rifle[-]\n[acr:";
		}
		else
		{
			weaponString = pString;
		}
		for(;;)
		{
			if (this.myUIFollowTarget.gameObject.activeSelf)
			{
				// This uses the same one-decimal truncation and 0.1 s refresh as Mob_Soldier's
				// label.
				float currentShootAccuracy = (float)this.myGun.realShootAccuracy * 1000f;
				currentShootAccuracy = Mathf.Floor(currentShootAccuracy);
				currentShootAccuracy /= 10f;
				this.myUILabel.text = weaponString + currentShootAccuracy.ToString() + "%]";
				this.myUILabel.color = this.myGun.myLineRenderer_startColor;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
