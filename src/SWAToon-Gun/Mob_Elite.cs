/*
 * Drives an elite enemy that chases the player on the nav mesh while far away, then steers,
 * strafes and turns by moving its transform directly once close, and mixes in scripted actions run
 * as coroutines: sideways tumble dodges, grenade throws, a dash kick and a teleport blink. Start
 * must run first: it caches references, then SetParameter scales the stats from the stage or abyss
 * level, then StartDB launches the RepeatDo loop. Update does nothing until RepeatDo raises
 * isRepeatDoing. playingActionName is the shared lock: while it names an action, Update keeps the
 * speeds that coroutine sets and RepeatDo starts nothing new.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mob_Elite : Mob
{
		private shooterRoot shrt;
		/// <summary>
		/// Holds the most recently started instance and is set back to null in OnDestroy.
		/// </summary>
		public static Mob_Elite oneThis;
		/// <summary>
		/// At 1, the gun keeps aiming during the close approach; above 1, a throw may release one
		/// or two grenades, because the int Random.Range(1, 3) returns 1 or 2.
		/// </summary>
		private byte phaseNumber = (byte)1;
		private AudioSource myAudio;
		private float moveSpeed;
		/// <summary>
		/// Stays false until IsAlert fires, unless the mob starts hostile; it gates both the
		/// movement in Update and the action choice in RepeatDo.
		/// </summary>
		private bool doAction = false;
		private float angleToPlayer;
		/// <summary>
		/// Takes -1 or +1 for the strafe side and 0 for moving forward; Update translates along
		/// only one of these axes per frame.
		/// </summary>
		private sbyte strafeFactor = (sbyte)0;
		private float strafeSpeed;
		private float timeTo_throw;
		private float timeTo_dodge;
		private float timeTo_fly;
		private bool isPhase4Barked;
		internal bool isScenarioWaiting = false;
		/// <summary>
		/// Set only while RepeatDo's loop is alive; Update returns at once otherwise.
		/// </summary>
		private bool isRepeatDoing = false;
		public GameObject Grenade;
		/// <summary>
		/// Empty means idle. Each action coroutine writes its name here at start and clears it at
		/// its end, so no second action is chosen while one runs.
		/// </summary>
		private string playingActionName = string.Empty;
		private LayerMask groundLayerMask;
		private float timeTo_shoot;
		/// <summary>
		/// Each point adds one percent to the random danger chance in IsDanger; tumble, dash and
		/// blink set it back to zero.
		/// </summary>
		private int combos = 0;
		private DissolveEffect[] myDissolveEffects;
	
		protected override void Start()
		{
				//all common initiation.
				base.Start();
				// Assigned before SetParameter, which reads the stage level from it.
				shrt = theOne.oneThis.oneShooterRoot;
				one = GameObject.Find("theOne").GetComponent<theOne>();
				if (myRotateTransform == null) {
						myRotateTransform = transform;
				}
				myNavMeshAgent = GetComponent<NavMeshAgent>();
				oneThis = this;
				myAnimator = transform.Find("genSWAT").GetComponent<Animator>();
				// Must be found before SetParameter, which writes the gun's accuracy and damage.
				myGun = myAnimator.GetComponentInChildren<Gun>();
				myHeadLookController = GetComponentInChildren<HeadLookController>();
				myShootableObject = transform.Find("ShootableObject body").GetComponent<ShootableObject>();
				myAudio = audio;
				// Used as the only layer filter in the GroundHeight raycast.
				groundLayerMask = theOne.oneThis.layerMasks[9];
				//common initiation.
				SetParameter();
				//self initiation.

				hitPoint = hitPointMax;
				myAnimator.SetInteger("codeNumber", 0);
				myMobType = MobType.elite;

				myAnimator.SetInteger("codeNumber", 0);
				myGun.isAimingEx = true;
				myGun.timeTo_stopBlindShooting = 1f;

				if (isInitiallyHostile) {
						doAction = true;
				} else {
						doAction = false;
				}
				
				// Update stays idle until the coroutine started here has waited its first 0.1 s.
				StartDB();
		}
		public void StartDB()
		{
				// Started by string name, which is what lets StopCoroutine with the same name stop
				// it.
				StartCoroutine("RepeatDo");
		}
		private void SetParameter()
		{
				// The level is the stage level, or the abyss level in abyss mode. Example at level
				// 10: 750 max HP, accuracy 0.52, 70 damage, 150 XP, evasion 0.5.
				int num = shrt.NowStageLevel;
				if (shrt.GameMode == shooterRoot.ENUMgameMode.Abyss) {
						num = (int)shrt.AbyssLevel;
				}
				hitPointMax = (float)(500 + 25 * num);
				myGun.shootAccuracy = 0.5f + (float)num * 0.002f;
				myGun.damageMin = (float)(50 + 2 * num);
				myGun.damageRandom = 0f;
				experiencePoint = 50 + (int)num * 10;
				evasionRate = 0.4f + (float)num * 0.01f;
				helpRange = 8f;
				range_limit = 7f;
		}
		private void Update()
		{
				if (!isRepeatDoing) {
						return;
				}
				if (isDead) {
						return;
				}
				// This is a 3D distance used for the chase decision; it is recomputed on the flat
				// plane further down.
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				if (!doAction) {
						// On first alert the mob dodges at once, and the next dodge is held back
						// for 3 s.
						if (IsAlert()) {
								Warning();
								doAction = true;
								timeTo_dodge = Time.time + 3f;
								StartTumble();
						}
				} else {
						// When idle and farther than 5 units, the nav agent does the chasing and
						// all manual steering is skipped for this frame.
						if (playingActionName == string.Empty && distanceToPlayer > 5f) {
							myAnimator.SetFloat("moveSpeed", moveSpeed);
							NavUpdate();
							return;
						}
						// The agent is stopped so that it does not fight the direct transform
						// moves below, both during actions and at close range.
						if (myNavMeshAgent.enabled) {
								myNavMeshAgent.Stop();
						}
						Vector3 direction = shrt.myTransform.position - transform.position;
						direction.y = 0f;
						distanceToPlayer = direction.magnitude;
						direction.Normalize();
						Quaternion quaternion = Quaternion.LookRotation(direction);
						angleToPlayer = Quaternion.Angle(transform.rotation, quaternion);
						// These default to the current speeds, so during an action MoveTowards
						// leaves the values the coroutine sets unchanged.
						float num = moveSpeed;
						float num2 = strafeSpeed;
						if (playingActionName == string.Empty) {
								// Closer than 1 unit, the player is knocked back and the mob also
								// tumbles away.
								if (distanceToPlayer < 1f) {
										shrt.StartKnockBack(transform.position, 1.2f);
										StartTumble();
								}
								// The distance bands are: under 6, stop forward motion and start
								// strafing; 6 to 7, approach at 1.6; beyond 7, approach at 3.
								if (distanceToPlayer < 6f) {
										num = 0f;
										if (strafeFactor == 0) {
												myAnimator.SetInteger("codeNumber", 10);
												// The sign of the x coordinate that TransformPoint
												// returns for the player position picks the strafe
												// side, and it stays fixed until strafing ends.
												if (transform.TransformPoint(shrt.myTransform.position).x < 0f) {
														strafeFactor = -1;
												} else {
														strafeFactor = 1;
												}
												moveSpeed = 0f;
										}
								} else if (distanceToPlayer < 7f) {
										num = 1.6f;
								} else {
										num = 3f;
								}
								// The strafe speed is 1.6 under 4 units and 1.2 from 4 to 6. At 6
								// or more, strafing ends and the animator returns to state 0.
								if (strafeFactor != 0) {
										if (distanceToPlayer < 4f) {
												num2 = 1.6f * (float)strafeFactor;
										} else if (distanceToPlayer < 6f) {
												num2 = 1.2f * (float)strafeFactor;
										} else {
												myAnimator.SetInteger("codeNumber", 0);
												strafeSpeed = 0f;
												strafeFactor = 0;
										}
								}
								// The turn rate aims for 30 deg/s, ramping by 15 per second. When
								// more than 30 degrees off, it aims for 40, ramping by 20.
								float num3 = 30f;
								float num4 = 15f;
								if (angleToPlayer > 30f) {
										num3 = 40f;
										num4 = 20f;
								}
								rotateSpeed = Mathf.MoveTowards(rotateSpeed, num3, num4 * Time.deltaTime);
								myGun.isAimingEx = false;
								myGun.timeTo_stopBlindShooting = 0f;
								// Phase 1 renews aiming for another second on every idle frame.
								if (phaseNumber == (byte)1) {
										myGun.isAimingEx = true;
										myGun.timeTo_stopBlindShooting = Time.time + 1f;
								}
						}
						// Speeds change by at most 6 per second, so going from 0 to 3 takes 0.5 s.
						float num5 = 6f;
						moveSpeed = Mathf.MoveTowards(moveSpeed, num, num5 * Time.deltaTime);
						strafeSpeed = Mathf.MoveTowards(strafeSpeed, num2, num5 * Time.deltaTime);
						Vector3 vector = direction;
						transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(vector), rotateSpeed * Time.deltaTime);
						Vector3 position = transform.position;
						// Snaps the height to the ground before moving, so the mob follows the
						// floor without physics.
						position.y = GroundHeight();
						transform.position = position;
						if (strafeFactor == 0) {
								transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
								if (myAnimator != null) {
										myAnimator.SetFloat("moveSpeed", moveSpeed);
								}
						} else {
								transform.Translate(Vector3.right * strafeSpeed * Time.deltaTime);
								if (myAnimator != null) {
										myAnimator.SetFloat("strafeSpeed", strafeSpeed);
								}
						}
						// position holds the horizontal position from before this frame's move.
						// Beyond 8 units from the world origin, the mob is pushed back toward the
						// origin at its current speed.
						position.y = 0f;
						if (position.magnitude > 8f) {
								if (strafeFactor == 0) {
										transform.Translate(-position.normalized * moveSpeed * Time.deltaTime, Space.World);
								} else {
										transform.Translate(-position.normalized * Mathf.Abs(strafeSpeed) * Time.deltaTime, Space.World);
								}
						}
				}
		}
		/// <summary>
		/// Chases at a fixed speed of 3 and forces the plain locomotion state, so that no strafe
		/// state is left playing.
		/// </summary>
		private void NavUpdate()
		{
				if (isDead) {
						return;
				}
				if (myNavMeshAgent.enabled) {
						myNavMeshAgent.speed = 3f;
				}
				if (myAnimator.GetInteger("codeNumber") != 0) {
						myAnimator.SetInteger("codeNumber", 0);
				}
				myAnimator.SetFloat("moveSpeed", 3f);
				if (myNavMeshAgent.enabled) {
						myNavMeshAgent.SetDestination(theOne.oneThis.oneShooterRoot.myTransform.position);
				}
		}
		/// <summary>
		/// Plays a clip, then turns toward where the player stood at the start, for 1 s. The rate
		/// is 1400 deg/s on the first frame, 700 until 0.1 s, 350 until 0.2 s, and halves at each
		/// further 0.1 s.
		/// </summary>
		internal IEnumerator rotateAim()
		{
				myAudio.PlayOneShot(shrt.audioClips[1]);
				Vector3 direction = shrt.myTransform.position - transform.position;
				direction.y = 0f;
				direction.Normalize();
				float thisRotateSpeed = 1400f;
				float thisRotateSpeedCount = 0f;
				float duration = 1f;
				float f = 0f;
				while (f < duration) {
					if (f > thisRotateSpeedCount) {
						thisRotateSpeedCount += 0.1f;
						thisRotateSpeed /= 2f;
					}
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), thisRotateSpeed * Time.deltaTime);
					yield return null;
					f += Time.deltaTime;
				}
		}
		private IEnumerator RepeatDo()
		{
			myAnimator.SetInteger("codeNumber", 0);
			Debug.Log("RepeatStart");
			myShootableObject.isShootOnlyLocked = false;
			// Waits 0.1 s before letting Update run.
			yield return new WaitForSeconds(0.1f);
			isRepeatDoing = true;
			timeTo_dodge = Time.time + 3f;
			timeTo_throw = Time.time + Random.Range(5.1f, 8.1f);
			// Polls every 0.2 s while alive and idle. Danger wins: it dodges if the 2 s cooldown
			// has passed, and a throw happens only when no danger is seen. After each throw, the
			// next is set 5.1 to 8.1 s ahead.
			while (!isDead) {
				yield return new WaitForSeconds(0.2f);
				if (doAction && playingActionName == string.Empty) {
						if (IsDanger()) {
								if (Time.time > timeTo_dodge) {
										timeTo_dodge = Time.time + 2f;
										StartTumble();
								}
						} else if (Time.time > timeTo_throw) {
								StartThrow();
								timeTo_throw = Time.time + Random.Range(5.1f, 8.1f);
						}
				}
			}
			// Reached only after death, which leaves Update idle for good.
			isRepeatDoing = false;
		}
		private void StartThrow()
		{
				StartCoroutine("Throw");
		}
		/// <summary>
		/// Stops all motion, turns to face the player for 0.4 s at 400 deg/s, then throws.
		/// </summary>
		private IEnumerator Throw()
		{
				playingActionName = "Throw";
				moveSpeed = 0f;
				rotateSpeed = 0f;
				myGun.isAimingEx = false;
				myGun.timeTo_stopBlindShooting = 0f;
				strafeSpeed = 0f;
				strafeFactor = 0;
				Vector3 direction = shrt.myTransform.position - transform.position;
				direction.y = 0f;
				direction.Normalize();
				myAnimator.SetInteger("codeNumber", 3);
				float duration = 0.4f;
				float f = 0f;
				while (f < duration) {
						transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
						yield return null;
						f += Time.deltaTime;
				}
				int fragCount = 1;
				if (phaseNumber > (byte)1) {
						fragCount = Random.Range(1, 3);
				}
				int i = 0;
				while (i < fragCount) {
						Vector3 position = transform.position;
						// A grenade is thrown only when the player is more than 4 units away;
						// otherwise that throw is skipped.
						if (Vector3.Distance(transform.position, shrt.transform.position) > 4f) {
								// The loop starts from the mob's own position, so it samples at
								// least once. It retries points on a sphere of radius 4 around the
								// player, flattened to y = 0, until one lies at least 4 units from
								// the mob.
								while (Vector3.Distance(transform.position, position) < 4f) {
									position = shrt.myTransform.position + Random.onUnitSphere * 4f;
									position.y = 0f;
								}
								FragGrenade(position);
								yield return new WaitForSeconds(0.2f);
						}
						i++;
				}
				yield return new WaitForSeconds(0.2f);
				myAnimator.SetInteger("codeNumber", 0);
				playingActionName = string.Empty;
		}
		/// <summary>
		/// Spawns the grenade 1 unit up and 0.5 forward, toward the target. It gives the grenade
		/// the launch velocity that the shooter root computes to reach the target in the computed
		/// time, adds spin, and passes the target and a time 3 s ahead to the Grenade component.
		/// </summary>
		private void FragGrenade(Vector3 position)
		{
				Vector3 direction = position - transform.position;
				direction.y = 0f;
				direction.Normalize();
				Vector3 normalized = direction;
				normalized.y = 0f;
				float y = Mathf.Abs(direction.y);
				Quaternion rotation = Quaternion.LookRotation(normalized);
				Vector3 position2 = transform.position + Vector3.up + normalized.normalized * 0.5f;
				GameObject gameObject = Instantiate(Grenade, position2, rotation) as GameObject;
				gameObject.name = Grenade.name + " noAffect";
				gameObject.SetActive(true);
				float timeTo = shrt.CalculateReachTime(position2, position);
				Vector3 velocity = shrt.CalculateVelocity(position2, position, timeTo);
				gameObject.rigidbody.velocity = velocity;
				gameObject.rigidbody.AddTorque(gameObject.transform.forward * 10f, ForceMode.VelocityChange);
				gameObject.GetComponent<Grenade>().wannaBangPosition = position;
				gameObject.GetComponent<Grenade>().timeToBang = Time.time + 3f;
		}
		/// <summary>
		/// Below -1 the current height is kept. The ray starts 1 unit up and is y + 2 long, so it
		/// reaches down to y = -1 in world space. At y = 0.5 it starts at 1.5 and runs 2.5. With no
		/// hit, the height is unchanged.
		/// </summary>
		private float GroundHeight()
		{
				if (transform.position.y < -1f) {
						return transform.position.y;
				}
				RaycastHit hit;
				if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, transform.position.y + 2f, groundLayerMask.value)) {
						return hit.point.y;
				}
				return transform.position.y;
		}
		/// <summary>
		/// Danger means facing more than 60 degrees away, any Explosion within 2 units, or a random
		/// roll. With 20 combos, that roll succeeds 20% of the time per check.
		/// </summary>
		private bool IsDanger()
		{
				if (angleToPlayer > 60f) {
						return true;
				}
				Explosion[] array = FindObjectsOfType<Explosion>();
				for (int i = 0; i < array.Length; i++) {
						float num = Vector3.Distance(transform.position, array[i].transform.position);
						if (num < 2f) {
								return true;
						}
				}
				float num2 = 0.01f;
				if (Random.value < (float)combos * num2) {
						return true;
				}
				return false;
		}
		private void StopTumble()
		{
				StopCoroutine("Tumble");
				myAnimator.SetInteger("codeNumber", 0);
				if (myNavMeshAgent.enabled) {
						myNavMeshAgent.Stop();
				}
				playingActionName = string.Empty;
		}
		private void StartTumble()
		{
				if (myNavMeshAgent.enabled) {
						myNavMeshAgent.Stop();
				}
				StartCoroutine("Tumble");
		}
		/// <summary>
		/// Dodges sideways, perpendicular to the line to the player, on a random side. This
		/// coroutine only sets speeds and rotation; Update does the forward translation, since
		/// strafeFactor is 0.
		/// </summary>
		private IEnumerator Tumble()
		{
				playingActionName = "Tumble";
				// A zero turn rate keeps Update's own rotation toward the player from fighting the
				// dodge heading.
				rotateSpeed = 0f;
				myGun.isAimingEx = false;
				myGun.timeTo_stopBlindShooting = 0f;
				strafeSpeed = 0f;
				strafeFactor = 0;
				myShootableObject.LockOffMe();
				Vector3 direction = transform.position - shrt.myTransform.position;
				direction.y = 0f;
				// Crossing with up gives a horizontal vector at right angles to the line away from
				// the player.
				direction = Vector3.Cross(direction, Vector3.up);
				if (Random.Range(0, 2) == 0) {
						direction *= -1f;
				}
				direction.Normalize();
				Vector3 destination = transform.position + direction * 4f;
				destination.y = 0f;
				// The side is flipped once if a 4 unit dodge would end beyond 8 units from the
				// origin; the flipped side is not checked again.
				if (destination.magnitude > 8f) {
						direction *= -1f;
				}
				myAnimator.SetInteger("codeNumber", 1);
				float f = 0f;
				// The speed profile in 0.1 s bands is 2, 6, 8, 10, 8, 5, 2, 1. On death it aborts
				// and clears the lock.
				while (f < 0.8f) {
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
					if (isDead) {
						myAnimator.SetInteger("codeNumber", 0);
						if (myNavMeshAgent.enabled) {
							myNavMeshAgent.Stop();
						}
						playingActionName = string.Empty;
						yield break;
					}
					if (f < 0.1f) {
						moveSpeed = 2f;
					} else if (f < 0.2f) {
						moveSpeed = 6f;
					} else if (f < 0.3f) {
						moveSpeed = 8f;
					} else if (f < 0.4f) {
						moveSpeed = 10f;
					} else if (f < 0.5f) {
						moveSpeed = 8f;
					} else if (f < 0.6f) {
						moveSpeed = 5f;
					} else if (f < 0.7f) {
						myAnimator.SetInteger("codeNumber", 0);
						moveSpeed = 2f;
					} else {
						moveSpeed = 1f;
					}
					yield return null;
					f += Time.deltaTime;
				}
				f = 0f;
				while (f < 0.4f) {
					direction = shrt.myTransform.position - transform.position;
					direction.y = 0f;
					direction.Normalize();
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
					yield return null;
					f += Time.deltaTime;
				}
				// After turning back to the player for 0.4 s, it clears combos and the lock, then
				// calls SendHelp within helpRange.
				combos = 0;
				playingActionName = string.Empty;
				if (!isDead) {
						SendHelp(helpRange);
				}
		}
		private void StopDashAttack()
		{
				StopCoroutine("DashAttack");
				myAnimator.SetInteger("codeNumber", 0);
				playingActionName = string.Empty;
		}
		private void StartDashAttack()
		{
				StartCoroutine("DashAttack");
		}
		/// <summary>
		/// A lunge whose speed drops to a third once the mob is within 0.6 units of the player.
		/// </summary>
		private IEnumerator DashAttack()
		{
				playingActionName = "DashAttack";
				rotateSpeed = 0f;
				myGun.isAimingEx = false;
				myGun.timeTo_stopBlindShooting = 0f;
				strafeSpeed = 0f;
				strafeFactor = 0;
				myShootableObject.LockOffMe();
				myAnimator.SetInteger("codeNumber", 2);
				bool isReached = false;
				bool isKicked = false;
				float f = 0f;
				while (f < 0.6f) {
						if (!isReached && Vector3.Distance(transform.position, shrt.myTransform.position) < 0.6f) {
								isReached = true;
						}
						Vector3 direction = shrt.myTransform.position - transform.position;
						direction.y = 0f;
						direction.Normalize();
						if (f < 0.1f) {
								moveSpeed = 2f;
						} else if (f < 0.2f) {
								moveSpeed = 10f;
								if (isReached) {
										moveSpeed /= 3f;
								}
						} else if (f < 0.3f) {
								moveSpeed = 7f;
								if (isReached) {
										moveSpeed /= 3f;
								}
						} else if (f < 0.4f) {
								moveSpeed = 4f;
								if (isReached) {
										moveSpeed /= 3f;
								}
						} else if (f < 0.5f) {
								moveSpeed = 2f;
								if (isReached) {
										moveSpeed /= 3f;
								}
								// A single kick check runs in the 0.4 to 0.5 s band. The hit
								// origin is one unit beyond the mob on the side away from the
								// player.
								if (!isKicked) {
										if (Vector3.Distance(transform.position, shrt.myTransform.position) < 1.6f) {
												shrt.StartHit(transform.position - direction, 2, 0f, 1f);
										}
										// The flag is set even when out of range, so each dash
										// gets only one chance to kick.
										isKicked = true;
								}
						} else if (f < 0.6f) {
								moveSpeed = 1f;
						}
						transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 400f * Time.deltaTime);
						yield return null;
						f += Time.deltaTime;
				}
				myAnimator.SetInteger("codeNumber", 0);
				combos = 0;
				playingActionName = string.Empty;
		}
		private void StartBlink()
		{
				StartCoroutine("Blink");
		}
		/// <summary>
		/// Dissolves out, plays a particle effect and teleports. It then faces the player,
		/// dissolves back in, and turns slowly at 40 deg/s for 0.8 s.
		/// </summary>
		private IEnumerator Blink()
		{
				playingActionName = "Blink";
				moveSpeed = 0f;
				myAnimator.SetInteger("codeNumber", 0);
				strafeSpeed = 0f;
				strafeFactor = 0;
				myDissolveEffects[0].StartDo(0.7f, 0.4f, 0.8f);
				myDissolveEffects[1].StartDo(0.7f, 0.4f, 0.8f);
				yield return new WaitForSeconds(0.3f);
				ParticleSystem blinkEffect = transform.Find("BlinkEffect").particleSystem;
				blinkEffect.Play();
				yield return new WaitForSeconds(0.1f);
				myShootableObject.LockOffMe();
				Vector3 position = transform.position;
				// The loop starts from the current spot, so it samples at least once. It redraws
				// points within 7 units of the origin until one is at least 2 units from the mob
				// and 4 units from the player.
				while (Vector3.Distance(transform.position, position) < 2f || Vector3.Distance(shrt.myTransform.position, position) < 4f) {
						position = Random.insideUnitSphere * 7f;
						position.y = 0f;
				}
				transform.position = position;
				yield return new WaitForSeconds(0.2f);
				Vector3 direction = shrt.myTransform.position - transform.position;
				direction.y = 0f;
				direction.Normalize();
				transform.rotation = Quaternion.LookRotation(direction);
				myDissolveEffects[0].StartDo(0.4f, 1f, 0.2f);
				myDissolveEffects[1].StartDo(0.4f, 1f, 0.2f);
				float duration = 0.8f;
				float f = 0f;
				while (f < duration) {
						direction = shrt.myTransform.position - transform.position;
						direction.y = 0f;
						direction.Normalize();
						transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), 40f * Time.deltaTime);
						yield return null;
						f += Time.deltaTime;
				}
				combos = 0;
				playingActionName = string.Empty;
		}
		/// <summary>
		/// After the delay, spawns an ash effect 1 unit in front of the object, darkens it to black
		/// over 2 s, then fades it to clear over 2 s, and destroys both the object and the effect.
		/// </summary>
		private IEnumerator DecaySlayMob(GameObject go, float delay)
		{
				yield return new WaitForSeconds(delay);
				// Renderer.material gives a per-renderer instance, so other objects sharing the
				// material are not tinted.
				Material thisMaterial = go.GetComponentInChildren<SkinnedMeshRenderer>().material;
				GameObject effect_ashDisappear0 = theOne.oneThis.gos[21];
				GameObject effect_ashDisappear = Instantiate(effect_ashDisappear0, go.transform.TransformPoint(Vector3.forward * 1f), effect_ashDisappear0.transform.rotation) as GameObject;
				effect_ashDisappear.particleSystem.Play();
				Color fromColor = thisMaterial.color;
				float duration = 2f;
				float f = 0f;
				while (f < duration) {
					thisMaterial.color = Color.Lerp(fromColor, Color.black, f / duration);
					yield return null;
					f += Time.deltaTime;
				}
				// Switches to a transparent shader so that the alpha fade to clear is visible.
				thisMaterial.shader = Shader.Find("Transparent/Diffuse");
				duration = 2f;
				f = 0f;
				while (f < duration) {
					thisMaterial.color = Color.Lerp(Color.black, Color.clear, f / duration);
					yield return null;
					f += Time.deltaTime;
				}
				thisMaterial.color = Color.clear;
				Destroy(effect_ashDisappear);
				Destroy(go);
		}
		private void OnDestroy()
		{
				oneThis = null;
		}
}
