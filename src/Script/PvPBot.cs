/*
 * Drives one computer-controlled PvP fighter in Unity. It picks the nearest visible opponent,
 * steers a NavMeshAgent to chase it or roam, and aims its guns while it has sight. It also plays
 * timed reactions as coroutines: a sideways tumble, a dash kick, a short stagger and a knockback.
 * The string playingActionName holds the current action, and the Stop* methods end a coroutine by
 * that same name and restore the canShoot, isChase, isUpdateRotation and isImmortal flags. Gun and
 * explosion hits lower hitPoint and lead to Die, which updates the shared PvPScore tables and then
 * either respawns the bot through RespawnA and RespawnB or destroys it. Start launches
 * RepeatChase, which does the first respawn and then retargets once per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PvPBot : MonoBehaviour {
	private shooterRoot shrt;
	
	private NavMeshAgent myNavMeshAgent;
	
	internal SBPC mySBPC; 
	
	private ShootableObject myShootableObject;
	internal AimPointOfMob myAimPointOfMob;
	
	private FOWRenderers myFOWRenderers;
	private UILabel myUILabel;
	internal string myNickName;
	
	internal Transform myTarget;
	public bool isFriend;
	
	/// <summary>
	/// Lives left. Die decrements it and copies it into this bot's PvPScore.scores slot; at zero
	/// the bot is destroyed instead of respawned.
	/// </summary>
	private int myLifeCount = 3;
	
	/// <summary>
	/// Stays 0 until RespawnA copies hitPointMax into it, which RepeatChase first does 0.2 s after
	/// Start.
	/// </summary>
	private float hitPoint;
	private float hitPointMax;
	
	private bool isDead;
	
	private bool canShoot;
	
	internal float timeTo_reTarget;
	
	private bool isUpdateRotation;
	
	/// <summary>
	/// Empty when idle, or one of "Tumble", "DashAttack", "HitNormal", "HitByDashAttack" or "Die".
	/// The action names match the coroutine names so StopCoroutine(string) can end them. The field
	/// starts as null, so checks against string.Empty fail until RespawnB sets it.
	/// </summary>
	private string playingActionName;
	
	private bool isChase;
	
	/// <summary>
	/// Other bots also write these two fields in their RepeatChase, so allies converge on a shared
	/// point for 20 s.
	/// </summary>
	internal Vector3 roamingPoint;
	internal float timeTo_setRoamingPoint;
	
	/// <summary>
	/// Earliest time FixedUpdate may start a tumble or dash; Tumble and DashAttack push it 3 s
	/// ahead.
	/// </summary>
	private float timeTo_Tumble;
	/// <summary>
	/// Hits taken since the last tumble or dash. FixedUpdate turns it into a tumble chance, and in
	/// Update it grants sight of the player.
	/// </summary>
	private int combos;
	/// <summary>
	/// While true, HitByGun, HitByExplosion, StartHitNormal and StartHitByDashAttack return at
	/// once.
	/// </summary>
	private bool isImmortal;
	
	/// <summary>
	/// Gun of the lethal hit, read by Die to credit the kill; null after an explosion kill.
	/// </summary>
	private Gun killMeGun;
	
	/// <summary>
	/// Point the bot is pushed away from by the hit coroutines and by the corpse impulse in Die.
	/// </summary>
	internal Vector3 pusherPosition;
	
	/// <summary>
	/// True for the first 0.4 s of a knockback; FixedUpdate allows a tumble out of a knockback only
	/// after it clears.
	/// </summary>
	private bool isStun_HitByDashAttack;
	
	void Awake () {
		// Without theOne.oneThis no body is instantiated here.
		if ( theOne.oneThis == null )
		{
			return;
		}
		
		// Integer Random.Range excludes its upper bound, so this always picks theSBPCs[0].
		SetMySBPC(Random.Range(0, 1));
	}
	
	// Use this for initialization
	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;

		myNavMeshAgent = GetComponent<NavMeshAgent>();
		// Rotation is driven by hand in Update and in the action coroutines.
		myNavMeshAgent.updateRotation = false;

		myShootableObject = transform.Find("ShootableObject body").GetComponent<ShootableObject>();

		// Needs shrt from the line above and mySBPC from Awake.
		SetParameter();

		// Clones the hidden "FollowPvPBot" template under the HUD root and points it at this bot,
		// so the nickname label tracks it on screen.
		UIFollowTarget ft = NGUITools.AddChild(HUDRoot.go, HUDRoot.go.transform.Find("FollowPvPBot").gameObject).GetComponent<UIFollowTarget>();
		ft.target = transform;
		
		myUILabel = ft.transform.Find("Center/Label").GetComponent<UILabel>();
		myUILabel.text = myNickName;
		if ( isFriend )
		{
			myUILabel.effectColor = new Color(0.1f, 0.8f, 0.3f);
		}
		// Activates the clone's root, the label's grandparent; OnDestroy destroys that same
		// object.
		myUILabel.transform.parent.parent.gameObject.SetActive(true);
		
		myFOWRenderers = GetComponentInChildren<FOWRenderers>();
		
		StartCoroutine( RepeatChase() );
	}
	
	void SetMySBPC (int number) {
		GameObject go = (GameObject)Instantiate( theOne.oneThis.theSBPCs[number], transform.position, transform.rotation );
		go.transform.parent = this.transform;
		mySBPC = go.GetComponent<SBPC>();
		mySBPC.myRagdollControl.MakeMonster();
	}

	/// <summary>
	/// Picks a level and nickname by GameObject name from slots 1 to 3 of shooterRoot's tables; an
	/// unknown name logs and keeps level 0. Stats grow linearly with level. For example, level 10
	/// gives hitPointMax 1000 + 1000*0.015*10 = 1150, accuracy 0.55, damageMin 120 and damageRandom
	/// 36.
	/// </summary>
	void SetParameter () {
		int level = 0;

		switch( name )
		{
		case "PvPBotB":
			level = shrt.pvpLevels[3];
			myNickName = shrt.pvpNames[3];
			break;
		case "PvPBotA":
			level = shrt.pvpLevels[2];
			myNickName = shrt.pvpNames[2];
			break;
		case "PvPBotFriend":
			level = shrt.pvpLevels[1];
			myNickName = shrt.pvpNames[1];
			break;
		default:
			Debug.Log("error");
			break;
		}
		// Produces e.g. "Name:10"; shown on the HUD label and in kill messages.
		myNickName += ":" + level.ToString();
		
		float defaultValue = 1000f;
		hitPointMax = defaultValue + defaultValue * 0.015f * level;
		
		// A body with both left and right look components carries two guns that get identical
		// stats; otherwise a single child Gun is configured.
		if ( mySBPC.myLookLeft != null && mySBPC.myLookRight != null )
		{
			Gun gunL = mySBPC.myLookLeft.myGun;
			Gun gunR = mySBPC.myLookRight.myGun;
			
			gunL.myPvPBot = this;
			gunR.myPvPBot = this;
			
			gunL.shootAccuracy = 0.5f + 0.005f * level;
			gunR.shootAccuracy = gunL.shootAccuracy;
			
			defaultValue = 100f;
			gunL.damageMin = defaultValue + defaultValue * 0.02f * level;
			gunR.damageMin = gunL.damageMin;
			
			defaultValue = 30f;
			gunL.damageRandom = defaultValue + defaultValue * 0.02f * level;
			gunR.damageRandom = gunL.damageRandom;
		}
		else
		{
			mySBPC.myLookHead.lastTransformOffset = new Vector3( 13, 8, 0 );

			Gun gunM = mySBPC.GetComponentInChildren<Gun>();
			
			gunM.myPvPBot = this;
			
			gunM.shootAccuracy = 0.5f + 0.005f * level;

			defaultValue = 100f;
			gunM.damageMin = defaultValue + defaultValue * 0.02f * level;

			defaultValue = 30f;
			gunM.damageRandom = defaultValue + defaultValue * 0.02f * level;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The bot stays idle for the first second after the level loads.
		if ( Time.timeSinceLevelLoad < 1f )
		{
			return;
		}
	
		if ( myTarget == null )
		{
			
			myTarget = FindTarget();
		}
		else
		{
			// A target without a PvPBot component is treated as the player, so the player's isDead
			// flag is checked instead.
			PvPBot thisPvPBot = myTarget.GetComponent<PvPBot>();
			if ( thisPvPBot != null )
			{
				if ( thisPvPBot.isDead )
				{
					myTarget = null;
				}
			}
			else
			{
				if ( shrt.isDead )
				{
					myTarget = null;
				}
			}
		}
		
		
		bool hasSight = false;
		// Moves at 2.5 while armed and holding a target, and faster, at 3.25, otherwise.
		if ( canShoot && myTarget != null )
		{
			myNavMeshAgent.speed = 2.5f;

			// CheckSight returns the ray hit distance, or -1 when the view is blocked, out of the
			// 10 m range or the player is dead.
			float distance = CheckSight(myTarget, 10);
			if ( distance > 0 )
			{
				// Against the player, sight also needs the bot to be on screen inside a margin of
				// 4% of the screen width on every edge. On a 1920x1080 screen the margin is 76.8
				// px, so x must lie in (76.8, 1843.2) and y in (76.8, 1003.2). Any combos override
				// this.
				if ( myTarget == shrt.myTransform )
				{
					Vector3 positionOnScreen = Camera.main.WorldToScreenPoint( transform.position );
					if (
						positionOnScreen.x > Screen.width * 0.04f
						&&
						positionOnScreen.x < Screen.width - Screen.width * 0.04f
						&&
						positionOnScreen.y > Screen.width * 0.04f
						&&
						positionOnScreen.y < Screen.height - Screen.width * 0.04f
						)
					{
						hasSight = true;
					}
					if ( combos > 0 )
					{
						hasSight = true;
					}
				}
				else
				{
					hasSight = true;
				}
			}
		}
		else
		{
			myNavMeshAgent.speed = 3.25f;
		}
		
		
		// On gaining sight, the look components are enabled and animator code 201 is set. Each
		// frame with sight pushes every gun's timeTo_stopBlindShooting one second ahead; losing
		// sight zeroes it.
		if ( hasSight )
		{
			if ( !mySBPC.myLookHead.enabled )
			{
				mySBPC.myLookHead.enabled = true;
				if ( mySBPC.myLookLeft != null )
				{
					mySBPC.myLookLeft.enabled = true;
				}
				if ( mySBPC.myLookRight != null )
				{
					mySBPC.myLookRight.enabled = true;
				}
				
				mySBPC.myAnimator.SetInteger("theCodeNumber", 201);
			}

			if ( mySBPC.myLookLeft != null && mySBPC.myLookRight != null )
			{
				mySBPC.myLookLeft.myGun.timeTo_stopBlindShooting = Time.time + 1f;
				mySBPC.myLookRight.myGun.timeTo_stopBlindShooting = Time.time + 1f;
			}
			else
			{
				mySBPC.GetComponentInChildren<Gun>().timeTo_stopBlindShooting = Time.time + 1f;
			}
		}
		else
		{
			if ( mySBPC.myLookHead.enabled )
			{
				mySBPC.myLookHead.enabled = false;
				if ( mySBPC.myLookLeft != null && mySBPC.myLookRight != null )
				{
					mySBPC.myLookLeft.enabled = false;
					mySBPC.myLookLeft.myGun.timeTo_stopBlindShooting = 0f;
					mySBPC.myLookRight.enabled = false;
					mySBPC.myLookRight.myGun.timeTo_stopBlindShooting = 0f;
				}
				else
				{
					mySBPC.GetComponentInChildren<Gun>().timeTo_stopBlindShooting = 0f;
				}
				
				// Only a 201 is reset to 200, so hit or dash codes set by running actions are left
				// alone.
				if ( mySBPC.myAnimator.GetInteger("theCodeNumber") == 201)
				{
					mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
				}
			}
		}
		
		
		if ( !isFriend )
		{
			if ( theOne.oneThis.oneShooterRoot.isImmortal )
			{
				timeTo_reTarget = Time.time + 0.5f;
			}
		}
		
		if ( !isFriend )
		{
			// An enemy's name label shows only while its FOWRenderers reports visible; friends'
			// labels stay on.
			myUILabel.enabled = myFOWRenderers.isVisible;
		}
		
		Vector3 myVelocity = myNavMeshAgent.velocity;
		myVelocity.y = 0;
		// Horizontal speed scaled for the animator, e.g. 2.5 m/s becomes 250.
		float forward = myVelocity.magnitude * 100f;
		
		mySBPC.myAnimator.SetFloat("charaConVelocity", forward );
		
		// Facing falls back from target direction to movement direction to current forward, so
		// LookRotation never receives a zero vector; the turn is capped at 400 degrees per second.
		if ( isUpdateRotation )
		{
			Vector3 lookAtPos = Vector3.zero;

			if ( hasSight )
			{
				lookAtPos = myTarget.position - transform.position;
				lookAtPos.y = 0;
				lookAtPos.Normalize();
			}

			if ( lookAtPos == Vector3.zero )
			{
				lookAtPos = myNavMeshAgent.velocity.normalized;
			}
			if ( lookAtPos == Vector3.zero )
			{
				lookAtPos = transform.forward;
			}

			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookAtPos), 400f * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Runs once per physics step, so the chances below apply per step. Tumbles are only considered
	/// while idle or staggered, or from a knockback once its stun is over.
	/// </summary>
	void FixedUpdate () {
		if ( Time.time > timeTo_Tumble )
		{
			if ( playingActionName == string.Empty || playingActionName == "HitNormal" )
			{
				// The tumble chance is combos times 2% per step, e.g. 5 hits give 10% each step.
				if ( Random.value < combos * 0.02f )
				{
					StartTumble();
				}
				else
				{
					// Any explosion within 4 m triggers a dodge; this scans the whole scene each
					// step.
					Explosion[] explosions = FindObjectsOfType<Explosion>();
					for ( int i = 0 ; i < explosions.Length ; i ++)
					{
						float explosionDistance = Vector3.Distance( transform.position, explosions[i].transform.position );
						if ( explosionDistance < 4f )
						{
							StartTumble();
							break;
						}
					}
				}
			}
			else if ( playingActionName == "HitByDashAttack" )
			{
				if ( !isStun_HitByDashAttack )
				{
					// Only an enemy knocked back within 2 m of the player rolls away.
					if ( !isFriend && theOne.oneThis.oneShooterRoot.DistanceToPlayer( transform.position )  < 2f )
					{
						StartTumble();
					}
				}
			}
		
			// canShoot is false during every action, so dashes start only from idle. Within 2.8 m
			// of a visible target, threshold = max(distance + 2, 4) is compared to a random 0..5.
			// At 1.5 m the threshold is 4, a 20% chance per step; at 2.5 m it is 4.5, a 10%
			// chance.
			if ( canShoot && myTarget != null )
			{
				float distance = CheckSight(myTarget, 10);
				if ( distance > 0 && distance < 2.8f )
				{
					float partner = Random.value * 5;
					float player = distance + 2;
					if ( player < 4f )
					{
						player = 4f;
					}
					if ( partner > player )
					{
						StartDashAttack();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Waits 0.2 s, does the first spawn, waits 2 s, then runs the chase or roam logic once per
	/// second for the bot's lifetime.
	/// </summary>
	IEnumerator RepeatChase () {
		yield return new WaitForSeconds(0.2f);
		RespawnA();
		yield return new WaitForSeconds(2);
		
		while (true)
		{
			yield return new WaitForSeconds(1);
			
			
			
			if ( isChase )
			{
				// A new target replaces the old one only when one is currently visible; otherwise
				// the last target is kept.
				Transform newTarget = FindTarget();
				if ( newTarget != null )
				{
					myTarget = newTarget;
				}

				if ( myTarget != null )
				{
					
					// Bots on the same side, this one included, head to the target's position for
					// 20 s. When the target is the player, opposing bots are sent to this bot's
					// position instead.
					PvPBot[] bots = PvPBotsManager.oneThis.allPvPBots;
					for ( int i = 0 ; i < bots.Length ; i ++)
					{
						if ( bots[i].isFriend == isFriend )
						{
							bots[i].timeTo_setRoamingPoint = Time.time + 20f;
							bots[i].roamingPoint = myTarget.transform.position;
						}
						else
						{
							if ( myTarget == shrt.myTransform )
							{
								bots[i].timeTo_setRoamingPoint = Time.time + 20f;
								bots[i].roamingPoint = transform.position;
							}
						}
					}
					
					myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
					// Chase keeps 4 m of distance. The new destination is gated on the distance to
					// the player, even when the target is another bot.
					myNavMeshAgent.stoppingDistance = 4f;
					if ( theOne.oneThis.oneShooterRoot.DistanceToPlayer( transform.position ) > 4f )
					{
						myNavMeshAgent.SetDestination( myTarget.position );
					}
				}
				else
				{
					// A new random roaming point is picked every 10 s, or when the current one is
					// nearly reached.
					if ( 
						Time.time > timeTo_setRoamingPoint
						||
						myNavMeshAgent.remainingDistance < 1
					)
					{
						timeTo_setRoamingPoint = Time.time + 10f;
						
						roamingPoint = RandomStage.oneThis.RandomPositionB( new Transform[]{}, new float[]{} );
					}
					// Roaming uses high-quality obstacle avoidance near the player, within 10 m,
					// and none farther away.
					if ( theOne.oneThis.oneShooterRoot.DistanceToPlayer( transform.position ) < 10 )
					{
						myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
					}
					else
					{
						myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
					}
					myNavMeshAgent.stoppingDistance = 0f;
					// Re-paths only when the roaming point moved more than 1 m from the current
					// destination.
					if ( Vector3.Distance( roamingPoint, myNavMeshAgent.destination )  > 1f)
						myNavMeshAgent.SetDestination( roamingPoint );
				}
			}
			
			// Friends place an on-screen marker each tick, even while an action has stopped the
			// chase.
			if ( isFriend )
			{
				Presence();
			}
		}
	}
	
	/// <summary>
	/// Returns the nearest target in sight within 10 m, or null. Enemies consider the player first.
	/// A living opposing bot then replaces it only when it is strictly nearer. Friends never target
	/// the player.
	/// </summary>
	Transform FindTarget () {
		Transform theTarget = null;
		float min = 10f;
		
		
		float distance;
		if ( !isFriend )
		{
			distance = CheckSight(shrt.myTransform, 10);
			if ( distance >= 0 )
			{
				theTarget = shrt.myTransform;
				min = distance;
			}
		}
		
		PvPBot[] bots = PvPBotsManager.oneThis.allPvPBots;
		for ( int i = 0 ; i < bots.Length ; i ++)
		{
			if ( bots[i].isFriend != isFriend )
			{
				if ( !bots[i].isDead )
				{
					distance = CheckSight(bots[i].transform, 10);
					if ( distance >= 0 )
					{
						if ( distance < min )
						{
							theTarget = bots[i].transform;
							min = distance;
						}
					}
				}
			}
		}
		
		return theTarget;
	}
	
	/// <summary>
	/// The ray starts 1 unit above this bot's pivot, aims at the target's pivot and uses
	/// layerMasks[1]. It counts only when the first hit is the target or one of its children.
	/// </summary>
	float CheckSight (Transform target, float range) {
	
		if ( target == shrt.myTransform )
		{
			if ( shrt.isDead )
			{
				return -1f;
			}
		}
	
		Vector3 dirToTarget = target.position - transform.position;
		if ( dirToTarget.magnitude > range )
		{
			return -1f;
		}
		
		Ray ray = new Ray(transform.position + Vector3.up, dirToTarget);
		RaycastHit hit;
		if ( Physics.Raycast(ray, out hit, range, theOne.oneThis.layerMasks[1].value) )
		{
			if ( hit.transform == target || hit.transform.IsChildOf(target) )
			{
				return hit.distance;
			}
		}
		return -1f;
	}
	
	/// <summary>
	/// Places a green marker in front of the camera, pointing from the screen centre toward this
	/// friend. If |y| &gt; |x|, y becomes ±0.17 and x becomes 0.17*x/|y|. Otherwise x becomes ±0.17
	/// times the aspect ratio (±0.302 at 16:9) with y scaled alike, then both shrink so |y| ≤ 0.17.
	/// </summary>
	private void Presence () {
		Vector3 toTargetPosition = Camera.main.WorldToScreenPoint( myShootableObject.transform.position );
		toTargetPosition.z = 0;
		Vector3 cameraCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		
		Vector3 toTargetDirection = toTargetPosition - cameraCenter;
		float toTargetDistance = toTargetDirection.magnitude;
		
		
		float x = toTargetDirection.x;
		float absX = Mathf.Abs(x);
		
		float y = toTargetDirection.y;
		float absY = Mathf.Abs(y);
		
		float rate = 0.17f;
		
		if ( absY > absX )
		{
			x /= absY;
			if ( y > 0 )
			{
				y = 1f;
			}
			else
			{
				y = -1f;
			}
			x *= rate;
			y *= rate;
		}
		else
		{
			y /= absX;
			if ( x > 0 )
			{
				x = 1f;
			}
			else
			{
				x = -1f;
			}
			x *= rate * Screen.width / Screen.height;
			y *= rate * Screen.width / Screen.height;
			
			absY = Mathf.Abs(y);
			if ( absY > rate )
			{
				float rate2 = rate / absY;
				
				y *= rate2;
				x *= rate2;
			}
		}
		
		GameObject go = (GameObject)Instantiate( theOne.oneThis.effects[5] );
		go.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", Color.green);
		go.transform.parent = Camera.main.transform;
		go.transform.localScale = Vector3.one * 0.02f;
		go.transform.localEulerAngles = Vector3.zero;
		// A local z of 1 puts the marker one unit ahead of the camera, at the screen offset
		// computed above.
		go.transform.localPosition = new Vector3(x, y, 1);

		Vector3 toPlayerPosition = Camera.main.WorldToScreenPoint( go.transform.position );
		toPlayerPosition.z = 0;
		
		float toPlayerDistance = Vector3.Distance(toPlayerPosition, cameraCenter);
		
		// When the bot is nearer the screen centre than the marker would be, no marker is shown.
		if ( toPlayerDistance > toTargetDistance )
		{
			Destroy(go);
		}
		else
		{
			go.SetActive(true);
		}
	}
	
	/// <summary>
	/// Restores the same flags Tumble sets on finishing; Die uses it to cut a tumble short.
	/// </summary>
	void StopTumble () {
		StopCoroutine("Tumble");
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		isImmortal = false;
		isUpdateRotation = true;
		isChase = true;
		canShoot = true;
		
		playingActionName = string.Empty;
	}
	/// <summary>
	/// Ends a stagger or knockback first, because their coroutines would otherwise later reset
	/// playingActionName and flags mid-tumble.
	/// </summary>
	void StartTumble () {
	
		if ( playingActionName == "HitNormal" )
		{
			StopHitNormal();
		}
		if ( playingActionName == "HitByDashAttack" )
		{
			StopHitByDashAttack();
		}
	
		StartCoroutine("Tumble");
	}
	
	/// <summary>
	/// Sideways dodge. The direction is perpendicular to the line from the target, on a random
	/// side. A 0.2 s turn-in at 3 m/s is followed by a 0.8 s roll whose speed steps through 3, 7,
	/// 9, 11, 9, 6, 3 and 1 m/s. The bot is immortal throughout, and combos resets to 0.
	/// </summary>
	IEnumerator Tumble () {
		playingActionName = "Tumble";
		timeTo_Tumble = Time.time + 3f;
		combos = 0;
		myNavMeshAgent.Stop();
		isUpdateRotation = false;
		isChase = false;
		canShoot = false;
		isImmortal = true;
		myShootableObject.LockOffMe();
		
		Vector3 direction;
		if ( myTarget != null )
		{
			direction = transform.position - myTarget.position;
		}
		else
		{
			direction = -transform.forward;
		}
		direction.y = 0f;
		// The cross product of the flattened away-vector with up gives a horizontal vector at
		// right angles to it.
		direction = Vector3.Cross(direction, Vector3.up);
		if ( Random.Range(0, 2) == 0 )
		{
			direction *= -1;
		}
		direction.Normalize();
		
		for ( float time = 0 ; time < 0.2f ; )
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation( direction ), 1000f * Time.deltaTime);
			
			myNavMeshAgent.velocity = direction * 3f;
			
			// Time advances by frame deltas, so the phases end on the first frame past each
			// boundary.
			yield return null;
			time += Time.deltaTime;
		}
		
		
		mySBPC.myAnimator.SetInteger("theCodeNumber", 113);
		
		for ( float time = 0 ; time < 0.8f ; )
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation( direction ), 1000f * Time.deltaTime);
			
			if ( time < 0.1f )
			{
				myNavMeshAgent.velocity = direction * 3f;
			}
			else if ( time < 0.2f )
			{
				myNavMeshAgent.velocity = direction * 7f;
			}
			else if ( time < 0.3f )
			{
				myNavMeshAgent.velocity = direction * 9f;
			}
			else if ( time < 0.4f )
			{
				myNavMeshAgent.velocity = direction * 11f;
			}
			else if ( time < 0.5f )
			{
				myNavMeshAgent.velocity = direction * 9f;
			}
			else if ( time < 0.6f )
			{
				myNavMeshAgent.velocity = direction * 6f;
			}
			else if ( time < 0.7f )
			{
				// The animation returns to idle at 0.6 s while the slide continues to 0.8 s.
				mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
				myNavMeshAgent.velocity = direction * 3f;
			}
			else
			{
				myNavMeshAgent.velocity = direction * 1f;
			}
			
			yield return null;
			time += Time.deltaTime;
		}
		
		isImmortal = false;
		isUpdateRotation = true;
		isChase = true;
		canShoot = true;
		
		playingActionName = string.Empty;
	}

	/// <summary>
	/// Called when this bot is knocked back mid-dash, or when it dies.
	/// </summary>
	void StopDashAttack () {
		StopCoroutine("DashAttack");
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		isImmortal = false;
		isUpdateRotation = true;
		isChase = true;
		canShoot = true;
		
		playingActionName = string.Empty;
	}
	void StartDashAttack () {
		StartCoroutine("DashAttack");
	}
	
	/// <summary>
	/// Lunges along the target's direction as measured at the start; FixedUpdate ensures a target
	/// exists. Speed steps 2, 10, 7, 4, 2 and 1 over 0.6 s, divided by 3 once within 0.6 m of the
	/// target. The bot is immortal from 0.1 s until the kick window.
	/// </summary>
	IEnumerator DashAttack () {
		playingActionName = "DashAttack";
		timeTo_Tumble = Time.time + 3f;
		combos = 0;
		myNavMeshAgent.Stop();
		isUpdateRotation = false;
		isChase = false;
		canShoot = false;
		myShootableObject.LockOffMe();
		
		Vector3 direction = myTarget.position - transform.position;
		direction.y = 0f;
		direction.Normalize();
		
		mySBPC.myAnimator.SetInteger("theCodeNumber", 135);
		bool isReached = false;
		bool isKicked = false;
		
		float moveSpeed = 0f;
		
		for ( float time = 0 ; time < 0.6f ; )
		{
			// A lost target counts as reached and kicked, so later phases skip the position checks
			// on myTarget.
			if ( myTarget == null )
			{
				isReached = true;
				isKicked = true;
			}
			
			if ( isReached == false )
			{
				if ( Vector3.Distance(transform.position, myTarget.position) < 0.6f )
				{
					isReached = true;
				}
			}
			
			if ( time < 0.1f )
			{
				moveSpeed = 2f;
			}
			else if ( time < 0.2f )
			{
				isImmortal = true;
				moveSpeed = 10f;
				if ( isReached )
				{
					moveSpeed /= 3f;
				}
			}
			else if ( time < 0.3f )
			{
				moveSpeed = 7f;
				if ( isReached )
				{
					moveSpeed /= 3f;
				}
			}
			else if ( time < 0.4f )
			{
				moveSpeed = 4f;
				if ( isReached )
				{
					moveSpeed /= 3f;
				}
			}
			else if ( time < 0.5f )
			{
				moveSpeed = 2f;
				if ( isReached )
				{
					moveSpeed /= 3f;
				}
				
				// The kick is tried once in the 0.4 to 0.5 s window and lands only within 1.6 m.
				if ( !isKicked )
				{
					if ( Vector3.Distance(transform.position, myTarget.position) < 1.6f )
					{
						PvPBot thisPvPBot = myTarget.GetComponent<PvPBot>();
						if ( thisPvPBot != null )
						{
							// The push point lies 1 unit behind this bot along the dash, so the
							// victim flies on in the dash direction.
							thisPvPBot.StartHitByDashAttack( transform.position - direction );
						}
						else
						{
							if ( myTarget == shrt.myTransform )
							{
								shrt.StartHit( transform.position - direction, 2, 0f, 1f );
							}
						}
					}
					// Immortality ends at the kick window whether or not the kick landed.
					isImmortal = false;
					isKicked = true;
				}
			}
			else if ( time < 0.6f )
			{
				moveSpeed = 1f;
			}
			
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation( direction ), 1000f * Time.deltaTime);
			
			myNavMeshAgent.velocity = direction * moveSpeed;
			
			yield return null;
			time += Time.deltaTime;
		}
		
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		
		isImmortal = false;
		isUpdateRotation = true;
		isChase = true;
		canShoot = true;
		
		playingActionName = string.Empty;
	}

	/// <summary>
	/// Ignored while immortal. Death needs hitPoint to go below zero, so landing exactly on 0 keeps
	/// the bot alive. The isDead check keeps Die from running twice.
	/// </summary>
	void HitByGun (Gun thisGun) {
		if ( isImmortal )
		{
			return;
		}
		
		combos ++;
		
		hitPoint = hitPoint - thisGun.DamageValue();
		
		if ( hitPoint < 0 )
		{
			hitPoint = 0;
			
			if ( !isDead )
			{
				killMeGun = thisGun;
				Die();
			}
		}
		else
		{
			// A surviving hit staggers the bot only when idle, pushing it away from its target;
			// with no target, the point ahead pushes it backward.
			if ( playingActionName == string.Empty )
			{
				Vector3 pos = transform.position + transform.forward;
				if ( myTarget != null )
				{
					pos = myTarget.position;
				}
				StartHitNormal( pos );
			}
		}
	}
	
	/// <summary>
	/// Within radiusOf1st of the warning effect the bot takes damageOf1st and a knockback;
	/// otherwise it takes damageOf2nd and a stagger. Explosions add no combos, and a kill by one
	/// credits nobody.
	/// </summary>
	void HitByExplosion (Explosion thisExplosion) {
		if ( isImmortal )
		{
			return;
		}
		
		float damage = thisExplosion.damageOf2nd;
		bool isPowerful = false;
		float distance = Vector3.Distance(transform.position, thisExplosion.effect_warning.transform.position);
		if ( distance < thisExplosion.radiusOf1st )
		{
			damage = thisExplosion.damageOf1st;
			isPowerful = true;
		}
		
		hitPoint = hitPoint - damage;
		
		if ( hitPoint < 0 )
		{
			hitPoint = 0;
			
			if ( !isDead )
			{
				killMeGun = null;
				Die();
			}
		}
		else
		{
			if ( playingActionName == string.Empty )
			{
				Vector3 pos = thisExplosion.effect_warning.transform.position;
				
				if ( isPowerful )
				{
					StartHitByDashAttack( pos );
				}
				else
				{
					StartHitNormal( pos );
				}
			}
		}
	}
	
	void StopHitNormal () {
		StopCoroutine("HitNormal");
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		isChase = true;
		canShoot = true;

		playingActionName = string.Empty;
	}
	/// <summary>
	/// Refused while immortal or while any other action, including Die, is running.
	/// </summary>
	void StartHitNormal ( Vector3 _pusherPosition ) {
		if ( isImmortal )
		{
			return;
		}
		
		if ( playingActionName != string.Empty )
		{
			return;
		}
		
		pusherPosition = _pusherPosition;
		
		StartCoroutine("HitNormal");
	}

	/// <summary>
	/// A 0.3 s backslide at 1 m/s; rotation keeps updating, unlike the knockback.
	/// </summary>
	IEnumerator HitNormal () {
		playingActionName = "HitNormal";
		mySBPC.myAnimator.SetInteger("theCodeNumber", 112);
		myNavMeshAgent.Stop();
		isChase = false;
		canShoot = false;
		
		Vector3 direction;
		direction = transform.position - pusherPosition;
		direction.y = 0f;
		direction.Normalize();
		
		myNavMeshAgent.velocity = direction * 1f;

		yield return new WaitForSeconds(0.3f);
		
		myNavMeshAgent.velocity = Vector3.zero;
		
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		isChase = true;
		canShoot = true;

		playingActionName = string.Empty;
	}

	void StopHitByDashAttack () {
		StopCoroutine("HitByDashAttack");
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		isUpdateRotation = true;
		isChase = true;
		canShoot = true;
		isStun_HitByDashAttack = false;

		playingActionName = string.Empty;
	}
	/// <summary>
	/// Public so another bot's DashAttack can knock this one back. It replaces a stagger or this
	/// bot's own dash, and returns during a tumble, another knockback or death.
	/// </summary>
	public void StartHitByDashAttack ( Vector3 _pusherPosition ) {
		if ( isImmortal )
		{
			return;
		}

		if ( playingActionName == "HitNormal" )
		{
			StopHitNormal();
		}
		else if ( playingActionName == "DashAttack" )
		{
			StopDashAttack();
		}
		else if ( playingActionName != string.Empty )
		{
			return;
		}
		
		pusherPosition = _pusherPosition;
		
		StartCoroutine("HitByDashAttack");
	}
	
	IEnumerator HitByDashAttack () {
		playingActionName = "HitByDashAttack";
		mySBPC.myAnimator.SetInteger("theCodeNumber", 133);
		myNavMeshAgent.Stop();
		isUpdateRotation = false;
		isChase = false;
		canShoot = false;
		isStun_HitByDashAttack = true;
		
		Vector3 direction;
		direction = transform.position - pusherPosition;
		direction.y = 0f;
		direction.Normalize();
		// Scaling by 3 makes the multipliers below 6, 12, 9, 6, 3 and 0 m/s.
		direction *= 3;
		
		for ( float time = 0 ; time < 0.6f ; )
		{
			// Faces back toward the pusher while sliding away.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation( -direction ), 1000f * Time.deltaTime);
			
			if ( time < 0.1f )
			{
				myNavMeshAgent.velocity = direction * 2f;
			}
			else if ( time < 0.2f )
			{
				myNavMeshAgent.velocity = direction * 4f;
			}
			else if ( time < 0.3f )
			{
				myNavMeshAgent.velocity = direction * 3f;
			}
			else if ( time < 0.4f )
			{
				myNavMeshAgent.velocity = direction * 2f;
			}
			else if ( time < 0.5f )
			{
				isStun_HitByDashAttack = false;
				myNavMeshAgent.velocity = direction * 1f;
			}
			else
			{
				myNavMeshAgent.velocity = direction * 0f;
			}

			yield return null;
			time += Time.deltaTime;
		}
		
		isStun_HitByDashAttack = false;
		
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);

		// After the slide, control returns only after a further second of recovery.
		yield return new WaitForSeconds(1f);

		isUpdateRotation = true;
		isChase = true;
		canShoot = true;

		playingActionName = string.Empty;
	}

	void Die () {
	
		// Stops any running action coroutine before the death state overwrites playingActionName.
		switch ( playingActionName )
		{
		case "HitNormal":
			StopHitNormal();
			break;
		case "HitByDashAttack":
			StopHitByDashAttack();
			break;
		case "Tumble":
			StopTumble();
			break;
		case "DashAttack":
			StopDashAttack();
			break;
		default:
			break;
		}
		
		
		playingActionName = "Die";

		isDead = true;

		isUpdateRotation = false;
		isChase = false;
		canShoot = false;

		myTarget = null;
		myNavMeshAgent.Stop();
		
		mySBPC.myAnimator.enabled = false;
		mySBPC.myRagdollControl.MakeCorpse();
		
		// The push on the first ragdoll bone comes from the latest pusherPosition stored by a hit
		// reaction.
		Vector3 direction = transform.position - pusherPosition;
		direction.y = 0;
		direction.Normalize();
		if ( mySBPC.myRagdollControl.ragdollBones.Length > 0 )
		{
			mySBPC.myRagdollControl.ragdollBones[0].GetComponent<Rigidbody>().AddForce(direction * 10f, ForceMode.VelocityChange);
		}
		
		myShootableObject.LockOffMe();
		myShootableObject.gameObject.SetActive(false);
		
		myUILabel.color = Color.gray;

		myLifeCount --;
		// Score slots 1 to 3 map to the same bot names as in SetParameter.
		switch( name )
		{
		case "PvPBotB":
			PvPScore.oneThis.scores[3] = myLifeCount;
			break;
		case "PvPBotA":
			PvPScore.oneThis.scores[2] = myLifeCount;
			break;
		case "PvPBotFriend":
			PvPScore.oneThis.scores[1] = myLifeCount;
			break;
		default:
			Debug.Log("error");
			break;
		}

		int numberOfKills = 0;
		// Kills by a bot's gun go to that bot's slot. Kills by a gun with no bot go to slot 0, and
		// explosion kills go to no slot.
		if ( killMeGun == null )
		{
		}
		else
		{
			if ( killMeGun.myPvPBot != null )
			{
				switch( killMeGun.myPvPBot.name )
				{
				case "PvPBotB":
					PvPScore.oneThis.kills[3] ++;
					numberOfKills = PvPScore.oneThis.kills[3];
					break;
				case "PvPBotA":
					PvPScore.oneThis.kills[2] ++;
					numberOfKills = PvPScore.oneThis.kills[2];
					break;
				case "PvPBotFriend":
					PvPScore.oneThis.kills[1] ++;
					numberOfKills = PvPScore.oneThis.kills[1];
					break;
				default:
					Debug.Log("error");
					break;
				}
				
			}
			else
			{
				PvPScore.oneThis.kills[0] ++;
				numberOfKills = PvPScore.oneThis.kills[0];
			}
		}
		PvPScore.oneThis.SetLabel();
		
		// Stays "??" for explosion kills.
		string killerName = "??";
		if ( killMeGun == null )
		{
		}
		else
		{
			if ( killMeGun.myPvPBot != null )
			{
				killerName = killMeGun.myPvPBot.myNickName;
			}
			else
			{
				if ( killMeGun.myShooterRoot != null )
				{
					killerName = JAManager.I.myData.manage.m_stMyInfo.m_sName;
				}
			}
		}
		
		// NGUI colour tags: on a friend's death the killer is red and the victim green, and the
		// reverse for an enemy.
		if ( isFriend )
		{
			shrt.PvPMessage( "[FF0000]" + killerName + "[-]" , "[00FF00]" + myNickName + "[-]" , numberOfKills);
		}
		else
		{
			shrt.PvPMessage( "[00FF00]" + killerName + "[-]" , "[FF0000]" + myNickName + "[-]" , numberOfKills);
		}
		
		// On its last life, the bot calls StartPvPEnd(true) when scores[0] is positive and both
		// scores[2] and scores[3] are 0. The body is removed after 4 s; otherwise it respawns
		// after 4 s.
		if ( myLifeCount == 0 )
		{
			if ( PvPScore.oneThis.scores[0] > 0 )
			{
				if ( PvPScore.oneThis.scores[2] == 0 )
				{
					if ( PvPScore.oneThis.scores[3] == 0 )
					{
						shrt.StartPvPEnd(true);
					}
				}
			}
			Destroy(this.gameObject, 4f);
		}
		else
		{
			Invoke("RespawnA", 4f);
		}
	}
	
	void RespawnA () {
		// The agent is disabled so the position can be set directly.
		myNavMeshAgent.enabled = false;
		
		PvPBot[] bots = PvPBotsManager.oneThis.allPvPBots;
		
		// Each bot and the player are passed as points to keep away from. Opponents and the player
		// weigh 10 and allies weigh 1; for a friend the player weighs 1. This bot itself is in the
		// list, as an ally.
		Transform[] exTransforms = new Transform[bots.Length + 1];
		float[] exRates = new float[exTransforms.Length];
		
		exTransforms[0] = shrt.myTransform;
		if ( isFriend )
		{
			exRates[0] = 1;
		}
		else
		{
			exRates[0] = 10;
		}
		for ( int i = 0 ; i < bots.Length ; i ++)
		{
			exTransforms[i+1] = bots[i].transform;
			if ( bots[i].isFriend == isFriend )
			{
				exRates[i+1] = 1;
			}
			else
			{
				exRates[i+1] = 10;
			}
		}
		
		transform.position = RandomStage.oneThis.RandomPositionB( exTransforms, exRates );
		
		isDead = false;

		isUpdateRotation = true;

		mySBPC.myAnimator.enabled = true;
		mySBPC.myAnimator.SetInteger("theCodeNumber", 200);
		mySBPC.myRagdollControl.MakeMonster();
		
		hitPoint = hitPointMax;
		combos = 0;
		
		// The hitbox, agent and control come back 0.2 s later in RespawnB, so the bot cannot be
		// hit or act in between.
		Invoke("RespawnB", 0.2f);
	}
	
	void RespawnB () {
		myShootableObject.gameObject.SetActive(true);

		myNavMeshAgent.enabled = true;
		myUILabel.color = Color.white;
		isChase = true;
		canShoot = true;
		playingActionName = string.Empty;
	}
	
	/// <summary>
	/// Asks the manager to rebuild its bot list, then removes the HUD label root and the aim point,
	/// which live outside this object.
	/// </summary>
	void OnDestroy () {
		
		if ( PvPBotsManager.oneThis != null )
		{
			PvPBotsManager.oneThis.Reset_allPvPBots();
		}
		
		if ( myUILabel != null )
		{
			Destroy(myUILabel.transform.parent.parent.gameObject);
		}

		if ( myAimPointOfMob != null )
		{
			Destroy( myAimPointOfMob.gameObject );
		}
	}
}
