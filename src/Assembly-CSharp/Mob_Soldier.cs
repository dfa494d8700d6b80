/*
 * Drives a patrolling, rifle-armed enemy through a three-tier state machine: the a0 states idle or
 * walk a waypoint loop, the a1 states react to an alert and search, and the a2 states fight a
 * target. Update limits thinking by timestamps and calls MobAIUpdate to choose the next state.
 * MobAITrans then applies that state's navigation speed, aim mode, rotation mode and timeout. The
 * Melee coroutine claims currentSolidAction, which pauses both melee checks and AI thinking until
 * it ends and re-enters the current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Mob_Soldier : Mob
{
	protected override void Start()
	{
		base.Start();
		this.myMobType = Mob.MobType.soldier;
		// The agent does not turn the body; each state in MobAITrans picks a
		// currentSetRotationState and rotateSpeed instead.
		this.myNavMeshAgent.updateRotation = false;
		this.preciseTimeToTurnSight = UnityEngine.Random.Range(2.1f, 5.1f);
		base.StartCoroutine(this.RepeatSetUILabel(null));
		// A hostile spawn targets the player at once and stamps lastSawTime, so a2OutToIn keeps
		// chasing for 10 s even without sight.
		if (this.isInitiallyHostile)
		{
			this.theTarget = this.one.oneShooterRoot.myTransform;
			this.lastSawTime = Time.time;
			this.MobAITrans(Mob.MobAIState.a2OutToIn);
		}
		else
		{
			this.MobAITrans(Mob.MobAIState.a0Stay);
		}
	}

	protected override void SetParameter(int level)
	{
		// At level 10: hitPointMax 230, accuracy 0.02 to 0.62, evasion -0.02, experience 95.
		this.hitPointMax = (ObscuredFloat)(200f + (float)level * 3f);
		this.damageMin = 80f;
		this.damageRandom = 10f;
		this.accuracyMin = 0f + 0.002f * (float)level;
		this.accuracyMax = 0.6f + 0.002f * (float)level;
		// The caps take hold at level 250 for accuracyMin and at level 100 for accuracyMax.
		if ((float)this.accuracyMin > 0.5f)
		{
			this.accuracyMin = 0.5f;
		}
		if ((float)this.accuracyMax > 0.8f)
		{
			this.accuracyMax = 0.8f;
		}
		// Evasion stays negative up to level 12 and turns positive from level 13.
		this.evasionRate = -0.1f + 0.008f * (float)level;
		// These are in ascending order, close 3 < attack 5 < normal 6 < limit 7. MobAIUpdate
		// compares CheckSight distances against them.
		this.range_limit = 7f;
		this.range_normal = 6f;
		this.range_attack = 5f;
		this.range_close = 3f;
		this.helpRange = 8f;
		this.fCheckMeleeRange = 0.8f;
		this.experiencePoint = 25 + level * 7;
		this.bUseKarma = true;
		this.bDemon = false;
		this.timeTo_CheckMelee = 0f;
		base.SetParameter(level);
	}

	private void Update()
	{
		if (!this.myNavMeshAgent.enabled)
		{
			return;
		}
		this.UpdateFront();
		// A frozen mob still runs UpdateFront but skips thinking and UpdateBack.
		if (this.freeze)
		{
			return;
		}
		// The melee probe runs at most every 0.2 s, and only while no solid action is running.
		if (Time.time > this.timeTo_CheckMelee && this.currentSolidAction == Mob.SolidAction.none)
		{
			if (this.currentMobAIState == Mob.MobAIState.a2OutToIn)
			{
				Collider collider;
				collider = this.CheckMelee();
				// Melee can also push fences and artifacts, but only a barrel hit while chasing
				// (a2OutToIn) starts it from here.
				if (collider && collider.attachedRigidbody && collider.attachedRigidbody.GetComponent<MvO_Barrel>())
				{
					base.StartCoroutine("Melee", collider);
				}
			}
			this.timeTo_CheckMelee = Time.time + 0.2f;
		}
		if (this.currentSolidAction == Mob.SolidAction.none && Time.time > this.timeTo_thinkMobAI)
		{
			this.distanceToPlayer = Vector3.Distance(base.transform.position, this.one.oneShooterRoot.myTransform.position);
			this.timeTo_thinkMobAI = Time.time + this.DelayOfDistance(this.distanceToPlayer);
			this.StartOnOffSightRange();
			this.Presence();
			this.MobAIUpdate();
		}
		this.UpdateBack();
	}

	protected override IEnumerator Melee(Collider hittingCollider)
	{
		// This guard rejects a second melee while one is running; the flag set just below also
		// blocks the AI think in Update.
		if (this.currentSolidAction != Mob.SolidAction.none)
		{
			yield break;
		}
		this.currentSolidAction = Mob.SolidAction.melee;
		this.myNavMeshAgent.Stop();
		if (this.myAnimator)
		{
			this.myAnimator.SetInteger("codeNumber", 1001);
		}
		
		// The 0.7 s wind-up happens before the hit, so the collider may be gone by then, which the
		// null check below handles.
		float delay = 0.7f;
		yield return new WaitForSeconds(delay);
		delay = 0.3f;
		if (hittingCollider)
		{
			if (hittingCollider.GetComponent<shooterRoot>())
			{
			}
			else if (hittingCollider.attachedRigidbody)
			{
				MvO_Barrel mvO_Barrel = hittingCollider.attachedRigidbody.GetComponent<MvO_Barrel>();
				if (mvO_Barrel)
				{
					// The two forward terms add up, so the barrel gets forward * 4 plus up * 1.5.
					Vector3 pushingVector = base.transform.forward * 2f + Vector3.up * 1.5f;
					pushingVector += base.transform.forward * 2f;
					mvO_Barrel.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				MovableOb_fence movableOb_fence = hittingCollider.attachedRigidbody.GetComponent<MovableOb_fence>();
				if (movableOb_fence)
				{
					Vector3 pushingVector = base.transform.forward * 1f + Vector3.up * 1f;
					movableOb_fence.MeleeHitMe(pushingVector);
					delay = 0.6f;
				}
				Artifact artifact = hittingCollider.attachedRigidbody.GetComponent<Artifact>();
				if (artifact)
				{
					artifact.MeleeHitMe();
					delay = 0.6f;
				}
			}
		}
		// The recovery is 0.3 s after a miss and 0.6 s after hitting a barrel, fence or artifact.
		yield return new WaitForSeconds(delay);
		if (this.myAnimator)
		{
			this.myAnimator.SetInteger("codeNumber", 201);
		}
		// Re-entering the current state restores the agent destination and speed that Stop()
		// halted. The solid action is cleared only after that.
		this.MobAITrans(this.currentMobAIState);
		this.currentSolidAction = Mob.SolidAction.none;
		yield break;
	}

	protected override void MobAIUpdate()
	{
		// While dropping, neither this method nor MobAITrans changes state.
		if (this.dropping)
		{
			return;
		}
		base.MobAIUpdate();
		switch (this.currentMobAIState)
		{
		case Mob.MobAIState.a0Stay:
			// Idle: an alert takes priority. Otherwise the mob resumes patrol once the rest timer
			// passes, but only if a waypoint set was assigned (waypointNumber not -1).
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (this.waypointNumber != -1 && Time.time > this.timeTo_stopRestLoaming)
			{
				this.MobAITrans(Mob.MobAIState.a0Move);
			}
			break;
		case Mob.MobAIState.a0Move:
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (this.IsDestined())
			{
				this.MobAITrans(Mob.MobAIState.a0Stay);
			}
			else if (UnityEngine.Random.Range(0, 10) == 0)
			{
				// This runs on one think in ten, since Range(0,10) gives 0 to 9. It pauses patrol
				// for 4 s.
				this.timeTo_stopRestLoaming = Time.time + 4f;
				// MobAITrans already advanced waypointNumber past the waypoint it targeted.
				// Stepping back makes the next a0Move aim at the same waypoint again. Example:
				// heading to waypoint 2 leaves 3, this makes it 2, and resuming targets 2 again. A
				// value of 0 wraps to the last index.
				this.waypointNumber--;
				if (this.waypointNumber == -1)
				{
					this.waypointNumber = this.myMobWaypointSet.waypoints.Length - 1;
				}
				this.MobAITrans(Mob.MobAIState.a0Stay);
			}
			break;
		case Mob.MobAIState.a1Stay:
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (Time.time > this.timeTo_timeOut)
			{
				this.MobAITrans(Mob.MobAIState.a1MoveBack);
			}
			break;
		case Mob.MobAIState.a1Move:
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (this.IsDestined())
			{
				this.MobAITrans(Mob.MobAIState.a1Stay);
			}
			else if (this.one.oneShooterRoot.isDead)
			{
				this.MobAITrans(Mob.MobAIState.a1MoveBack);
			}
			break;
		case Mob.MobAIState.a1MoveBack:
			if (this.IsAlert())
			{
				this.MobAITrans(Mob.MobAIState.a1Alert);
			}
			else if (this.IsDestined())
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
			// The alert lasts 1 s from idle or 0.4 s from the a1 states, as set in MobAITrans.
			if (Time.time > this.timeTo_timeOut)
			{
				// A player within 3 units becomes the target even if CheckSight found nothing.
				if (this.distanceToPlayer < this.range_close)
				{
					this.theTarget = this.one.oneShooterRoot.myTransform;
				}
				if (this.theTarget)
				{
					this.SendHelp(this.helpRange);
					this.MobAITrans(Mob.MobAIState.a2OutToIn);
				}
				else
				{
					this.audio.PlayOneShot(this.one.audioClips[6]);
					this.MobAITrans(Mob.MobAIState.a1Move);
				}
			}
			break;
		case Mob.MobAIState.a2InStay:
		{
			// This reads theTarget.position, so a2InStay relies on a target kept from the states
			// that lead here.
			float num = Vector3.Distance(base.transform.position, this.theTarget.position);
			// When closer than range_close, the mob steps away via a2InMove for 2 s, and a player
			// target loses its hidden status.
			if (num < this.range_close)
			{
				if (this.theTarget == this.one.oneShooterRoot.myTransform)
				{
					this.one.oneShooterRoot.timeOf_lastWatched = Time.time;
					this.one.oneShooterRoot.isWellHidden = false;
				}
				this.moveDirection = this.SetMoveDirection(0);
				this.MobAITrans(Mob.MobAIState.a2InMove);
			}
			else if ((float)this.hitPoint < (float)this.hitPointMax * 0.2f)
			{
				this.moveDirection = this.SetMoveDirection(0);
				this.MobAITrans(Mob.MobAIState.a2InToOut);
			}
			else
			{
				float num2 = this.CheckSight(this.theTarget, this.range_limit);
				if (num2 == -2f)
				{
					this.MobAITrans(Mob.MobAIState.a1MoveBack);
				}
				else
				{
					if (num2 > 0f && num2 < this.range_attack)
					{
						// Strafing is considered only inside the midpoint of close and attack
						// range, 4 units with these parameters.
						if (num2 < Mathf.Lerp(this.range_close, this.range_attack, 0.5f))
						{
							// Each think gives a 1 in 20 chance to strafe left (-1) and the same
							// chance to strafe right (1). Otherwise it stays and keeps firing.
							int num3 = UnityEngine.Random.Range(0, 20);
							if (num3 == 0)
							{
								this.moveDirection = this.SetMoveDirection(-1);
								this.MobAITrans(Mob.MobAIState.a2InMove);
							}
							else if (num3 == 10)
							{
								this.moveDirection = this.SetMoveDirection(1);
								this.MobAITrans(Mob.MobAIState.a2InMove);
							}
						}
					}
					else
					{
						// Without sight, or beyond attack range, the mob calls for help and chases
						// again.
						base.StartCoroutine("SendHelpTimer", this.helpRange);
						this.MobAITrans(Mob.MobAIState.a2OutToIn);
					}
				}
			}
			break;
		}
		case Mob.MobAIState.a2InMove:
			if (Time.time > this.timeTo_timeOut)
			{
				this.MobAITrans(Mob.MobAIState.a2InStay);
			}
			break;
		case Mob.MobAIState.a2InToOut:
			if (Time.time > this.timeTo_timeOut)
			{
				this.MobAITrans(Mob.MobAIState.a2OutStay);
			}
			break;
		case Mob.MobAIState.a2OutStay:
		{
			// A result between 0 and 3 triggers another backing-off move. Losing sight switches
			// the aim to search. Otherwise the blind-shooting window is refreshed each think.
			float num2 = this.CheckSight(this.theTarget, this.range_limit);
			if (num2 > 0f && num2 < this.range_close)
			{
				this.moveDirection = this.SetMoveDirection(0);
				this.MobAITrans(Mob.MobAIState.a2InToOut);
			}
			else if (num2 < 0f)
			{
				this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			}
			else
			{
				this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
				this.myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			}
			break;
		}
		case Mob.MobAIState.a2OutToIn:
		{
			// After losing sight, the mob keeps chasing for 10 s past lastSawTime. Re-entering
			// a2OutToIn re-targets the target's current position and resets the 20 s timeout.
			// After that it waits on arrival and then searches (a1Stay).
			float num2 = this.CheckSight(this.theTarget, this.range_limit);
			if (num2 == -2f)
			{
				this.MobAITrans(Mob.MobAIState.a1MoveBack);
			}
			else if (num2 > 0f && num2 < this.range_attack)
			{
				this.MobAITrans(Mob.MobAIState.a2InStay);
			}
			else if (Time.time < this.lastSawTime + 10f)
			{
				this.MobAITrans(Mob.MobAIState.a2OutToIn);
			}
			else if (this.IsDestined())
			{
				this.MobAITrans(Mob.MobAIState.a1Stay);
			}
			break;
		}
		}
	}

	protected override void MobAITrans(Mob.MobAIState stState)
	{
		if (this.dropping)
		{
			return;
		}
		// Each case sets only what its state needs. Fields it does not touch, such as
		// timeTo_timeOut for a2InStay and a2OutStay, keep their previous values.
		switch (stState)
		{
		case Mob.MobAIState.a0Stay:
			this.theTarget = null;
			this.myUIFollowTarget.gameObject.SetActive(false);
			this.myNavMeshAgent.Stop();
			if (this.isTurningFace)
			{
				this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchSlow;
				this.currentSetRotationState = Mob.SetRotationState.toAim;
			}
			else
			{
				this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
				this.currentSetRotationState = Mob.SetRotationState.none;
			}
			this.rotateSpeed = 1f;
			break;
		case Mob.MobAIState.a0Move:
			this.timeTo_timeOut = Time.time + 100f;
			// With no waypoint set, a0Move walks back to whatever moveBackPosition already holds.
			if (this.myMobWaypointSet)
			{
				this.moveBackPosition = this.myMobWaypointSet.WaypointPosition(this.waypointNumber);
				// The index moves past the waypoint just read and wraps to 0 after the last one.
				this.waypointNumber++;
				if (this.waypointNumber == this.myMobWaypointSet.waypoints.Length)
				{
					this.waypointNumber = 0;
				}
			}
			this.theDestination = this.moveBackPosition;
			this.myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			this.myNavMeshAgent.speed = 1f;
			this.myNavMeshAgent.SetDestination(this.theDestination);
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			this.currentSetRotationState = Mob.SetRotationState.forward;
			this.rotateSpeed = 1f;
			break;
		case Mob.MobAIState.a1Stay:
			this.timeTo_timeOut = Time.time + 10f;
			this.theTarget = null;
			this.myUIFollowTarget.gameObject.SetActive(false);
			this.myNavMeshAgent.Stop();
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.search;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 4f;
			this.SendHalt();
			break;
		case Mob.MobAIState.a1Move:
			this.timeTo_timeOut = Time.time + 20f;
			this.myNavMeshAgent.speed = 2f;
			this.myNavMeshAgent.SetDestination(this.theDestination);
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchForward;
			this.currentSetRotationState = Mob.SetRotationState.forward;
			this.rotateSpeed = 4f;
			break;
		case Mob.MobAIState.a1MoveBack:
			this.timeTo_timeOut = Time.time + 100f;
			this.theDestination = this.moveBackPosition;
			this.myNavMeshAgent.speed = 1.6f;
			this.myNavMeshAgent.SetDestination(this.theDestination);
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.searchBackward;
			this.currentSetRotationState = Mob.SetRotationState.backward;
			this.rotateSpeed = 4f;
			break;
		case Mob.MobAIState.a1Alert:
			// This must read currentMobAIState before it is overwritten at the end of the method.
			// From other states the timeout is left unchanged.
			switch (this.currentMobAIState)
			{
			case Mob.MobAIState.a0Stay:
				this.timeTo_timeOut = Time.time + 1f;
				break;
			case Mob.MobAIState.a0Move:
				this.timeTo_timeOut = Time.time + 1f;
				break;
			case Mob.MobAIState.a1Stay:
				this.timeTo_timeOut = Time.time + 0.4f;
				break;
			case Mob.MobAIState.a1Move:
				this.timeTo_timeOut = Time.time + 0.4f;
				break;
			case Mob.MobAIState.a1MoveBack:
				this.timeTo_timeOut = Time.time + 0.4f;
				break;
			}
			this.myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			this.myNavMeshAgent.Stop();
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 4f;
			this.Warning();
			break;
		case Mob.MobAIState.a2InStay:
			this.moveDirection = Vector3.zero;
			this.myNavMeshAgent.Stop();
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			this.myGun.timeTo_stopBlindShooting = Time.time + 0.8f;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 4f;
			break;
		case Mob.MobAIState.a2InMove:
			this.timeTo_timeOut = Time.time + 2f;
			this.myNavMeshAgent.speed = 1.2f;
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 4f;
			break;
		case Mob.MobAIState.a2InToOut:
			this.timeTo_timeOut = Time.time + 6f;
			this.myNavMeshAgent.speed = 1.2f;
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 4f;
			break;
		case Mob.MobAIState.a2OutStay:
			this.moveDirection = Vector3.zero;
			this.myNavMeshAgent.Stop();
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.toTarget;
			this.currentSetRotationState = Mob.SetRotationState.toAim;
			this.rotateSpeed = 4f;
			break;
		case Mob.MobAIState.a2OutToIn:
			this.timeTo_timeOut = Time.time + 20f;
			// This dereferences theTarget, so a2OutToIn must only be entered while a target is
			// set.
			this.theDestination = this.theTarget.position;
			this.myNavMeshAgent.speed = 2.4f;
			this.myNavMeshAgent.SetDestination(this.theDestination);
			this.myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			this.currentSetRotationState = Mob.SetRotationState.forward;
			this.rotateSpeed = 4f;
			break;
		}
		// Zeroing the think time makes the next Update evaluate the new state at once.
		this.currentMobAIState = stState;
		this.timeTo_thinkMobAI = 0f;
	}

	protected override void MecanimMoveBT()
	{
		this.MecanimMoveBT_XY();
		Vector3 velocity = this.myNavMeshAgent.velocity;
		velocity.y = 0f;
		// Footsteps play at most every 0.3 s and only at a horizontal speed of 1 or more. The
		// audio source must be idle or holding the footstep clip.
		if (Time.time > this.footstepDelay && (this.audio.clip == this.audioClips[2] || !this.audio.isPlaying) && velocity.magnitude >= 1f)
		{
			this.audio.PlayOneShot(this.audioClips[2], 1f);
			this.footstepDelay = Time.time + 0.3f;
		}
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
				// Truncated to one decimal place: a realShootAccuracy of 0.6234 becomes 623.4,
				// then 623, then 62.3, and the label ends in "62.3%]". The label updates only
				// while its follow object is active.
				float currentShootAccuracy = (float)this.myGun.realShootAccuracy * 1000f;
				currentShootAccuracy = Mathf.Floor(currentShootAccuracy);
				currentShootAccuracy /= 10f;
				this.myUILabel.text = weaponString + currentShootAccuracy.ToString() + "%]";
				this.myUILabel.color = this.myGun.myLineRenderer_startColor;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	private float footstepDelay;
}
