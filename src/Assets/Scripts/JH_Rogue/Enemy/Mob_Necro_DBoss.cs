/*
 * Drives a boss enemy built on Mob. Each think tick, Update runs the MobAIUpdate state machine.
 * Once an HP bar is assigned, it may also raise a nearby dying mob or start a dash, and each frame
 * it advances the attack, raise and dash timers. Every special action (raise, melee, shot, dash,
 * gate spawning) runs as a coroutine that sets currentSolidAction to melee, which stops Update's
 * AI branch. The coroutine then calls MobAITrans on the current state and sets the action back to
 * none. The flags m_bShooting, m_bDieSpawn, m_bShorMelee and m_bGateSpawning are checked before
 * starting actions so they do not stack. StartHit stops the named coroutines when hit points reach
 * zero, which is why they are started by string name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_Necro_DBoss : Mob {
	/// <summary>
	/// Bullet prefab fired by Cor_ShotBullet; it needs a child named "Core" carrying
	/// JHNecroShotCollisionBehaviour.
	/// </summary>
	public GameObject	m_pBulllet;
	/// <summary>
	/// Cooldown in seconds that m_fAttackCurrTime must exceed before the a2 states allow a melee
	/// strike or a shot.
	/// </summary>
	private float		m_fAttackAgoTime = 1.5f;
	/// <summary>
	/// Grows by deltaTime in Update while not shooting, and is reset to 0 after each attack.
	/// </summary>
	private float		m_fAttackCurrTime;

	/// <summary>
	/// Time since the last corpse raise; DieMob refuses to start one until this reaches 1 second.
	/// </summary>
	private float		m_fDieTime;
	/// <summary>
	/// Mob being raised by Cor_DieMob; while it is non-null, DieMob will not pick another.
	/// </summary>
	private Transform	m_pDieTarget;

	/// <summary>
	/// Set by ShotBullet before its coroutine starts and cleared at its end; while true, the attack
	/// timer is paused and other actions are refused.
	/// </summary>
	private bool		m_bShooting		= false;
	private bool		m_bDieSpawn		= false;

	private bool		m_bShorMelee	= false;

	/// <summary>
	/// Effect prefab spawned at ground height under a raised corpse and at a spawning gate.
	/// </summary>
	public GameObject	m_pSown;
	/// <summary>
	/// Mob prefab that Cor_DoSpawning creates near the gate every few seconds.
	/// </summary>
	public GameObject	m_pSpwanMob;

	public GameObject	m_pDashPar;

	/// <summary>
	/// When non-null, StartHit ignores damage, and Update neither advances the dash timer nor
	/// starts dashes; this class only ever assigns null to it.
	/// </summary>
	private Shader		m_pMyShader		= null;
	/// <summary>
	/// Dash timer: m_fTeleTime grows while the target is within 8 units, and once it passes
	/// m_fMaxTeleTime, Update starts a dash and rerolls the limit between 3.5 and 5 seconds.
	/// </summary>
	private float		m_fTeleTime		= 0f;
	private float		m_fMaxTeleTime	= 3.5f;

	/// <summary>
	/// True while Cor_DoSpawning runs; StopSwpaning does nothing unless it is set.
	/// </summary>
	private bool		m_bGateSpawning	= false;

	/// <summary>
	/// base.Start runs first so the agent and animator exist before they are adjusted here.
	/// Clearing myHPUIFill turns off the boss-only branch in Update (raises, dashes, timers) until
	/// an HP bar is assigned.
	/// </summary>
	protected override void Start () {
		base.Start();

		myMobType = MobType.bignecro;

		myNavMeshAgent.updateRotation = false;
		preciseTimeToTurnSight = Random.Range (2.1f, 5.1f);
		myHPUIFill = null;

		MobAITrans(MobAIState.a1MoveBack);
	}

	/// <summary>
	/// Fixed stats plus level scaling, set before base.SetParameter runs. For example, level 10
	/// gives an evasion rate of -0.20 and 1000 experience points.
	/// </summary>
	protected override void SetParameter (int level) {
		hitPointMax = 2000;
		damageMin = 200;
		damageRandom = 10;
		evasionRate = -0.30f + 0.01f * level;

		range_limit = 8f;
		range_normal = 6f;
		range_attack = 6f;
		range_close = 4f;
		helpRange = 4f;
		
		experiencePoint = 200 + 80 * level;
		
		base.SetParameter(level);
	}
	
#region - AI -

	/// <summary>
	/// Returns the collider nearest to this boss, within 8 units of its shot point on the first
	/// layer mask, whose parent Mob is dead. Colliders without a rigidbody, the shooter itself and
	/// parents named like this object are skipped. Returns null when nothing matches.
	/// </summary>
	private Collider			CheckMobDie()
	{
		Collider[] pTar = Physics.OverlapSphere (myShootableObject.MyShotPoint (), 8f, one.layerMasks [0]);
		Collider	pRet	= null;

		for (int i = 0; i < pTar.Length; ++i) {
			if (pTar [i].attachedRigidbody != null) {
				if (pTar [i].GetComponent<shooterRoot> () == null) {
					if (pTar [i].transform.parent.name != transform.name) {
						if (pTar [i].transform.parent.GetComponent<Mob> () != null) {
							if(pTar [i].transform.parent.GetComponent<Mob>().currentSolidAction == SolidAction.dead)
							{
								if (pRet == null) {
									pRet = pTar [i];
								}
								else if (Vector3.Distance (pRet.transform.position, transform.position) > Vector3.Distance (pTar [i].transform.position, transform.position)) {
									pRet = pTar [i];
								}
							}
						}
					}
				}
			}
		}

		return pRet;
	}

	/// <summary>
	/// Returns the first mob in the manager's array order that is flagged m_bDieing and lies within
	/// 8 units. This is the first match, not the nearest, and the result is null when there is
	/// none.
	/// </summary>
	private Transform	CheckMobDie2()
	{
		for (int i = 0; i < one.oneMobsManager.mobAs.Length; ++i) {
			if (one.oneMobsManager.mobAs [i] != null) {
				if (one.oneMobsManager.mobAs [i].GetComponent<Mob> ().m_bDieing) {
					if (Vector3.Distance (one.oneMobsManager.mobAs [i].transform.position, transform.position) < 8f) {
						Debug.Log (one.oneMobsManager.mobAs [i].GetComponent<Mob> ().m_bDieing);
						return one.oneMobsManager.mobAs [i];
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Called on each think tick from Update. A raise starts only when no raise target is held, at
	/// least 1 second has passed since the last raise, and no shot, raise or other solid action is
	/// running.
	/// </summary>
	public void	DieMob()
	{
		if (m_pDieTarget != null) {
			return;
		}

		if (m_fDieTime < 1f) {
			return;
		}

		if (m_bShooting) {
			return;
		}

		if (m_bDieSpawn) {
			return;
		}

		if (currentSolidAction != SolidAction.none) {
			return;
		}

		Transform	pT	= null;
		pT = CheckMobDie2 ();

		if (pT != null) {
			// State is claimed before the coroutine starts so the next think tick cannot pick a
			// second corpse.
			m_fDieTime = 0f;
			m_pDieTarget = pT;
			m_bDieSpawn = true;
			StartCoroutine ("Cor_DieMob");
		}
	}

	/// <summary>
	/// Raises a dead mob. The boss stops and plays animation 121; after 1.6 seconds, if the target
	/// is still dead, it spawns the ground effect, revives the mob through ReDie, then waits 0.5
	/// seconds before returning control to the AI. Every early exit clears m_pDieTarget and
	/// m_bDieSpawn so DieMob can try again.
	/// </summary>
	private IEnumerator	Cor_DieMob()
	{
		if (currentSolidAction != Mob.SolidAction.none) {
			m_pDieTarget = null;
			m_bDieSpawn = false;
			yield break;
		}

		currentSolidAction = SolidAction.melee;
		currentSetRotationState = SetRotationState.none;
		myNavMeshAgent.Stop();

		Mob	pMo					= m_pDieTarget.GetComponent<Mob>();
		Transform pMobBody			= pMo.myCharaModelTransform;
		GameObject	m_pSp			= pMo.myRagdollControl.ragdollBones [5].gameObject;

		float	diss	= 100f;

		if (m_pDieTarget == null || m_pDieTarget.GetComponent<Mob> ().currentSolidAction != Mob.SolidAction.dead) {
			m_pDieTarget = null;
			m_bDieSpawn = false;
			yield break;
		}

		// Keeps the corpse from decaying during the 1.6 second cast.
		m_pDieTarget.GetComponent<Mob> ().StopDecay ();
		myNavMeshAgent.Stop ();
		if (audioClips[2] != null) {
			audio.PlayOneShot (audioClips [2]);
		}
		myAnimator.SetInteger ("codeNumber", 121);
		yield return new WaitForSeconds (1.6f);

		// The target is checked again after the wait, because it may have been removed or changed
		// state meanwhile.
		if (m_pDieTarget == null || m_pDieTarget.GetComponent<Mob> ().currentSolidAction != Mob.SolidAction.dead) {
			m_pDieTarget = null;
			m_bDieSpawn = false;
			yield break;
		}
	
		Vector3 abTargetPos = m_pDieTarget.transform.position;
		// Fixed ground height for the effect; the same value is used in Cor_DoSpawning.
		abTargetPos.y = -1.683161f;

		GameObject abd = Instantiate( m_pSown, abTargetPos , m_pSown.transform.rotation ) as GameObject;
		abd.SetActive (true);
	
		m_pDieTarget.GetComponent<Mob> ().ReDie ();
		// The revived mob's solid action is reset so its own AI can run again.
		m_pDieTarget.GetComponent<Mob> ().currentSolidAction = SolidAction.none;

		m_bDieSpawn = false;

		yield return new WaitForSeconds (0.5f);

		yield return null;

		m_pDieTarget = null;
		if (myAnimator != null) {
			myAnimator.SetInteger ("codeNumber", 201);
		}
		m_fAttackCurrTime = 0f;
		// Re-entering the current state reapplies its agent and aim settings, and zeroes
		// timeTo_thinkMobAI so the AI thinks on the next frame.
		MobAITrans (currentMobAIState);
		currentSolidAction = SolidAction.none;

		yield return null;
	}

	/// <summary>
	/// Starts a close strike only when no shot, raise, strike or other solid action is running.
	/// </summary>
	private void ShortMelee()
	{
		if(m_bShooting)
		{
			return;
		}

		if (m_bDieSpawn) {
			return;
		}

		if (m_bShorMelee) {
			return;
		}

		if (currentSolidAction != SolidAction.none) {
			return;
		}

		StartCoroutine ("Cor_ShortMelee");
	}

	/// <summary>
	/// Plays animation 122 and checks distance 0.15 seconds in, so the player can step out of reach
	/// during the windup. With damageMin 200 and damageRandom 10, the hit deals a float between 190
	/// and 211. Control returns to the AI after another 0.2 seconds.
	/// </summary>
	private IEnumerator	Cor_ShortMelee()
	{
		if(currentSolidAction != Mob.SolidAction.none)
		{
			yield break;
		}
		
		currentSolidAction = SolidAction.melee;
		currentSetRotationState = SetRotationState.none;
		myNavMeshAgent.Stop();

		myAnimator.SetInteger ("codeNumber", 122);
		m_bShorMelee = true;

		yield return new WaitForSeconds(0.15f);

		float	dis = Vector3.Distance (transform.position, theTarget.position);
		
		if (dis < 1.5f) {
			one.oneShooterRoot.StartHit(transform.position,2, 0f, damageMin+Random.Range(damageRandom*-1f, damageRandom+1f));

		}

		yield return new WaitForSeconds(0.2f);

		if (myAnimator != null) {
			myAnimator.SetInteger ("codeNumber", 201);
		}
		m_fAttackCurrTime = 0f;
		MobAITrans (currentMobAIState);
		m_bShorMelee = false;
		currentSolidAction = SolidAction.none;
		m_fAttackCurrTime = 0f;

		yield return null;
	}

	/// <summary>
	/// Finds the spawn gate nearest the boss and starts Cor_Teleport2 toward it. With no gates it
	/// returns without changing state. The solid action is set before the coroutine so Update's AI
	/// branch stops at once.
	/// </summary>
	private void	ShowTeleport()
	{
		int	iNumber	= JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates.Length;
		if (iNumber == 0) {
			return;
		}

		Transform	pTarGate	= null;
		float		fTargetDis	= 0;
		
		pTarGate = JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [0].transform;
		fTargetDis = Vector3.Distance (transform.position, pTarGate.transform.position);
		
		for (int i = 0; i < iNumber; ++i) {
			if (fTargetDis  > Vector3.Distance (transform.position, JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [i].gameObject.transform.position)) {
				fTargetDis = Vector3.Distance (transform.position, JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [i].gameObject.transform.position);
				pTarGate = JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [i].transform;
			}
		}

		currentSolidAction = SolidAction.melee;
		StartCoroutine ("Cor_Teleport2", pTarGate);
	}

	/// <summary>
	/// Walks toward the gate at speed 1 for 0.5 seconds, then turns off the agent and moves the
	/// transform straight at 30 units per second until within 1 unit. It then turns the agent back
	/// on and begins gate spawning.
	/// </summary>
	private IEnumerator	Cor_Teleport2(Transform pTar)
	{
		rotateSpeed = 10f;
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.speed = 1f;
		myNavMeshAgent.SetDestination( pTar.position );
		currentSetRotationState = SetRotationState.forward;

		yield return new WaitForSeconds( 0.5f );
		
		GameObject	effect_ashDisappear	= Instantiate(m_pDashPar, transform.position-Vector3.forward, transform.rotation) as GameObject;
		myNavMeshAgent.enabled = false;
		while (true) {
			Vector3 Distance = pTar.position - transform.position;
			Vector3 targetDirection = Distance.normalized; 
			transform.position += targetDirection * (30f * Time.deltaTime);
			if(Vector3.Distance(transform.position, pTar.position) < 1f)
			{
				break;
			}
			yield return null;
		}
		myNavMeshAgent.enabled = true;
		currentSetRotationState = SetRotationState.none;
		DoSpawning ();

		yield return null;
	}

	/// <summary>
	/// Shows an ash effect parented to the boss for 2 seconds. It then moves the boss to the random
	/// waypoint farthest from the target, begins gate spawning, and destroys the effect. ts[0] is
	/// read before the loop, so at least one waypoint must exist.
	/// </summary>
	private IEnumerator	Cor_Teleport( Transform pTar )
	{
		GameObject	effect_ashDisappear	= Instantiate(one.gos[21], transform.position + Vector3.down * 0.5f, Quaternion.identity) as GameObject;
		effect_ashDisappear.transform.parent = transform;
		effect_ashDisappear.particleSystem.Play();
		
		float	fTimeT	= 0f;
		
		while(fTimeT < 2f)
		{
			yield return null;
			fTimeT += Time.deltaTime;
		}

		SimpleRandomLocate[] ts = JHDungeonBossMng.I.m_pMobRandomWaypoint.GetComponentsInChildren<SimpleRandomLocate>();		
		float	fDis	= Vector3.Distance(ts[0].transform.position, theTarget.position);
		pTar = ts[0].transform;

		for (int i = 0; i < ts.Length; ++i) {
			if(ts[i] != null && ts[i].transform.gameObject != null)
			{
				if( fDis < Vector3.Distance(theTarget.position, ts[i].transform.position) )
				{
					fDis = Vector3.Distance(theTarget.position, ts[i].transform.position);
					pTar = ts[i].transform;
				}
			}
		}

		int	iRan	= Random.Range(0, JHDungeonBossMng.I.m_pMobsDup.go0s.Length);

		transform.position = pTar.position;
		yield return null;

		m_pMyShader = null;
		currentSetRotationState = SetRotationState.none;
		DoSpawning ();

		Destroy(effect_ashDisappear);
	}

	/// <summary>
	/// Same nearest-gate search as ShowTeleport, measured from the boss's current position. With no
	/// gates it returns, and the solid action set by the caller stays melee.
	/// </summary>
	private void	DoSpawning()
	{
		int	iNumber	= JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates.Length;
		if (iNumber == 0) {
			return;
		}
		
		Transform	pTarGate	= null;
		float		fTargetDis	= 0;
		
		pTarGate = JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [0].transform;
		fTargetDis = Vector3.Distance (transform.position, pTarGate.transform.position);
		
		for (int i = 0; i < iNumber; ++i) {
			if (fTargetDis  > Vector3.Distance (transform.position, JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [i].gameObject.transform.position)) {
				fTargetDis = Vector3.Distance (transform.position, JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [i].gameObject.transform.position);
				pTarGate = JHDungeonBossMng.I.m_pGateRoot.myMobSpawnGates [i].transform;
			}
		}

		StartCoroutine ("Cor_DoSpawning", pTarGate);
	}

	/// <summary>
	/// Walks to the gate at speed 2. Once within 1.5 units it stops, plays animation 1201 and,
	/// every time more than 4 seconds accumulate, spawns a ground effect and a new mob. The loop
	/// ends only when the boss has lost more than 100 hit points since it started, for example from
	/// 1800 down to below 1700, and then StopSwpaning hands control back to the AI.
	/// </summary>
	private IEnumerator Cor_DoSpawning( Transform pTar )
	{
		m_bGateSpawning = true;
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.SetDestination( pTar.position );
		myNavMeshAgent.speed = 2f;
		currentSetRotationState = SetRotationState.forward;
		
		bool	bFini	= false;
		float	dis		= 1000f;
		float	fSpawnTime	= 0f;

		myAnimator.SetInteger ("codeNumber", 201);

		yield return null;

		// The snapshot is taken one frame in, so damage taken in that first frame does not count
		// toward the 100 point exit.
		float	fFist	= hitPoint;

		yield return null;
		while (true)
		{
			if(fFist - hitPoint > 100)
			{
				Debug.Log("break");
				break;
			}

			if(bFini == false)
			{
				dis = Vector3.Distance( transform.position, pTar.transform.position );
				
				if(dis <= 1.5f)
				{
					myNavMeshAgent.Stop();
					myAnimator.SetInteger ("codeNumber", 1201);
					bFini = true;
				}
			}
			else
			{
				fSpawnTime += Time.deltaTime;
				
				if(fSpawnTime > 4f)
				{
					{
						Vector3 abTargetPos = pTar.transform.position;
						abTargetPos.y = -1.683161f;
						GameObject abd = Instantiate( m_pSown, abTargetPos , m_pSown.transform.rotation ) as GameObject;
						abd.SetActive (true);
					}

					{
						Vector3 abTargetPos = pTar.transform.position;
						// Spawn point is offset up to 1.2 units on x and z around the gate.
						abTargetPos.x -= Random.Range(-1.2f, 1.2f);
						abTargetPos.z -= Random.Range(-1.2f, 1.2f);

						GameObject	mob			= Instantiate( m_pSpwanMob, abTargetPos , m_pSpwanMob.transform.rotation ) as GameObject;
						mob.name			= name;
						mob.transform.parent= transform.parent;
						Mob				mobMob		= mob.GetComponent<Mob>();
						
						// The new mob is registered with the mob manager, given this boss's
						// texture, wake, audio and waypoint set, and told to return to where the
						// boss stood when it spawned.
						mobMob.indexNumber = one.oneMobsManager.AddMobB(mob.transform, 1);
						mobMob.textureNumber = textureNumber;
						mobMob.wakeNumber = wakeNumber;
						
						if (shockSceneAudioClip != null) {
							mobMob.shockSceneAudioClip = shockSceneAudioClip;
						}
						
						mobMob.moveBackPosition = transform.position;
						
						if (myMobWaypointSet != null) {
							mobMob.waypointNumber = 0;
							mobMob.myMobWaypointSet = myMobWaypointSet;
						}
						
						mob.SetActive (true);
					}

					fSpawnTime = 0f;
				}
			}
			
			yield return null;
		}

		StopSwpaning ();

		yield return null;
	}

	/// <summary>
	/// Ends gate spawning and hands control back to the AI. It returns early unless spawning is
	/// active, so extra calls are harmless.
	/// </summary>
	private void	StopSwpaning()
	{
		if (m_bGateSpawning == false) {
			return;
		}

		StopCoroutine ("Cor_DoSpawning");

		m_bGateSpawning = false;
		if (myAnimator != null) {
			myAnimator.SetInteger ("codeNumber", 201);
		}
		MobAITrans (currentMobAIState);
		currentSolidAction = SolidAction.none;
	}

	/// <summary>
	/// Started by name from Update. The boss walks toward the player for 0.5 seconds, then dashes
	/// at 10 units per second toward the player's position captured at dash start. It stops within
	/// 0.8 units of that point and switches to a2InStay.
	/// </summary>
	public IEnumerator Clocking() 
	{
		
		currentSolidAction = SolidAction.melee;
		Debug.Log("ClockIng");
		
		rotateSpeed = 10f;
		myNavMeshAgent.speed = 1f;
		currentSetRotationState = SetRotationState.forward;
		theTarget = one.oneShooterRoot.myTransform;
		myNavMeshAgent.SetDestination(theTarget.position);

		yield return new WaitForSeconds( 0.5f );
		
		GameObject	effect_ashDisappear	= Instantiate(m_pDashPar, transform.position-Vector3.forward, transform.rotation) as GameObject;
		myNavMeshAgent.enabled = false;
		Vector3 Distance = theTarget.position - transform.position;
		Vector3	DEnd			= theTarget.position;
		Vector3 targetDirection = Distance.normalized; 
		while (true) {
			transform.position += targetDirection * (10f * Time.deltaTime);
			if(Vector3.Distance(transform.position, DEnd) < 0.8f)
				{
					break;
				}
			yield return null;
		}

		myNavMeshAgent.enabled = true;
		
		
		if (currentSolidAction == SolidAction.dead) {
			yield return false;
		}
		
		if (myAnimator != null) {
			myAnimator.SetInteger ("codeNumber", 201);
		}
		MobAITrans (MobAIState.a2InStay);
		currentSolidAction = SolidAction.none;
		
		yield return null;
	}

	/// <summary>
	/// Fades out with distortion and waits about 1.1 seconds. It then places the boss 1 unit from
	/// the target on the side it came from, keeping its own height, and fades back in. For example,
	/// a boss at (5,y,0) with the target at the origin lands at (1,y,0).
	/// </summary>
	public IEnumerator Clocking2() 
	{
		if (isDistorted) {
			yield return false;
		}
		
		currentSolidAction = SolidAction.melee;
		Debug.Log("ClockIng");
		
		myNavMeshAgent.Stop();
		theTarget = one.oneShooterRoot.myTransform;
		
		StartDistortion(true, 0.6f);
		
		yield return null;
		
		float	fT	= 0f;
		while (fT < 0.6f) {
			yield return null;
			fT += Time.deltaTime;
		}
		
		yield return null;
		
		float	fTimeOfLym = 0f;
		while (fTimeOfLym < 0.5f) {
			yield return null;
			fTimeOfLym += Time.deltaTime;
		}
		
		if (currentSolidAction == SolidAction.dead) {
			yield return false;
		}

		Vector3 pPos = transform.position;
		Vector3 direction = ( pPos - theTarget.transform.position ).normalized;

		pPos = theTarget.transform.position + direction * 1f;
		pPos.y = transform.position.y;
		
		transform.position = pPos;
		
		if (myAnimator != null) {
			myAnimator.SetInteger ("codeNumber", 201);
		}
		MobAITrans (MobAIState.a2InStay);
		currentSolidAction = SolidAction.none;
		
		yield return null;
		
		StartDistortion(false, 0.6f);
	}

	/// <summary>
	/// While m_bOpening is set, the boss is held still with zero animation speed and no AI runs.
	/// </summary>
	private void Update () {
		if (m_bOpening) {
			myNavMeshAgent.Stop();
			myAnimator.SetFloat( "speed", 0f );
			
			return;
		}
		UpdateFront ();

		Debug.Log (currentSetRotationState);

		if (currentSolidAction == SolidAction.none) {
			// The AI only thinks when timeTo_thinkMobAI has passed; DelayOfDistance sets the next
			// interval from the player's distance, and MobAITrans zeroes it to force a think on
			// the next frame.
			if (Time.time > timeTo_thinkMobAI) {
				distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
				timeTo_thinkMobAI = Time.time + DelayOfDistance (distanceToPlayer);
				StartOnOffSightRange();
				MobAIUpdate ();
				if (myHPUIFill == null) {
					theTarget = theOne.oneThis.oneShooterRoot.myTransform;
				} else {
					theTarget = theOne.oneThis.oneShooterRoot.myTransform;
					DieMob ();
					// A dash needs no shot, no raise, a null m_pMyShader and an expired dash
					// timer; Clocking and ShowTeleport are each chosen with 50% odds.
					if (m_bShooting == false && m_bDieSpawn == false && m_pMyShader == null && m_fTeleTime > m_fMaxTeleTime) {
						if (Random.Range (0, 100) < 50) {
							StartCoroutine("Clocking");
						} else {
							ShowTeleport ();
						}
						m_fTeleTime = 0f;
						m_fMaxTeleTime = Random.Range(3.5f, 5f);
					}
				}
			}
			
			// Timers only run with an HP bar and a target, and only while no solid action is
			// running, so actions pause them.
			if (myHPUIFill != null && theTarget != null) {
				if (m_bShooting == false) {
					m_fAttackCurrTime += Time.deltaTime;
				}

				if (m_bDieSpawn == false) {
					m_fDieTime += Time.deltaTime;
				}

				if (m_pMyShader == null) {
					float	a	= Vector3.Distance (transform.position, theTarget.position);

					if(a < 8f)
					{
						m_fTeleTime += Time.deltaTime;
					}
				}
			}
		}

		UpdateBack ();
	}

	/// <summary>
	/// Refuses to fire without a target or during a raise or another shot. The flag is set before
	/// the coroutine starts so a second call in the same frame is refused.
	/// </summary>
	private void	ShotBullet()
	{
		if (theTarget == null) {
			return;
		}

		if (m_bDieSpawn) {
			return;
		}

		if (m_bShooting) {
			return;
		}

		m_bShooting = true;
		StartCoroutine ("Cor_ShotBullet");
	}

	/// <summary>
	/// Plays animation 120 and aims after a 1.05 second windup, using the target's position at that
	/// moment. The bullet is spawned 1 unit above the boss and told its target and its owner.
	/// </summary>
	private IEnumerator Cor_ShotBullet()
	{
		currentSolidAction = SolidAction.melee;
		myNavMeshAgent.Stop ();
		myAnimator.SetInteger ("codeNumber", 120);
		
		if (audioClips [2] != null) {
			audio.PlayOneShot (audioClips [2]);
		}

		yield return new WaitForSeconds (1.05f);

		m_fAttackCurrTime = 0f;

		Vector3 toDirection	= theTarget.transform.position - transform.position;
		Quaternion toRotation = Quaternion.LookRotation(toDirection);
		GameObject temp =  Instantiate(m_pBulllet, transform.position + Vector3.up, toRotation) as GameObject;
		PrefabSettings prefabSettings = temp.GetComponent<PrefabSettings>();
		prefabSettings.Target = theTarget.transform.gameObject;

		temp.transform.FindChild("Core").GetComponent<JHNecroShotCollisionBehaviour>().m_pWather = gameObject;

		yield return new WaitForSeconds (0.1f);

		myAnimator.SetInteger ("codeNumber", 201);

		MobAITrans (currentMobAIState);
		currentSolidAction = SolidAction.none;

		m_fAttackCurrTime = 0f;
		m_bShooting = false;

		yield return false;
	}

	/// <summary>
	/// Hits the player for a flat 100 from the boss's position, then applies the shooter's second
	/// debuff.
	/// </summary>
	public IEnumerator	Debuffing()
	{
		one.oneShooterRoot.StartHit (transform.position, 1, 0f, 100f);
		one.oneShooterRoot.StartDebuff2 ();

		yield return false;
	}
#endregion

	/// <summary>
	/// base.MobAIUpdate runs first, then the boss-specific transitions below, each applied through
	/// MobAITrans.
	/// </summary>
	protected override void MobAIUpdate () {
		base.MobAIUpdate();
		switch (currentMobAIState) {
		case MobAIState.a0Stay:
			
			// When a JHMobMng exists in the scene, the boss skips patrol, alerts at once and calls
			// for help.
			if (FindObjectOfType<JHMobMng> () != null) {
				MobAITrans (MobAIState.a1Alert);
				StartCoroutine ("SendHelpTimer", helpRange);
			}

			else if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (waypointNumber != -1 && Time.time > timeTo_stopRestLoaming) {
				MobAITrans (MobAIState.a0Move);
			}
			break;
			
		case MobAIState.a0Move:
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (IsDestined()) {
				MobAITrans(MobAIState.a0Stay);
			} else if (Random.Range (0, 4) == 0) {
				timeTo_stopRestLoaming = Time.time + 2f;
				waypointNumber--;
				if (waypointNumber == -1) {
					waypointNumber = myMobWaypointSet.waypoints.Length-1;
				}
				MobAITrans(MobAIState.a0Stay);
			}
			
			break;
		case MobAIState.a1Stay:
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (Time.time > timeTo_timeOut) {
				MobAITrans(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1Move:
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (IsDestined()) {
				if(Random.Range (0, 100) < 50)
				{
					audio.PlayOneShot( audioClips[3] );
				}
				MobAITrans(MobAIState.a1Stay);
			} else if (one.oneShooterRoot.isDead) {
				MobAITrans(MobAIState.a1MoveBack);
			}
			break;
			
		case MobAIState.a1MoveBack:
			if (IsAlert()) {
				MobAITrans(MobAIState.a1Alert);
			} else if (IsDestined()) {
				MobAITrans(MobAIState.a0Stay);
			}
			break;
			
		case MobAIState.a1Alert:
			if (theTarget != null) {
				CheckSight (theTarget, range_limit);
			} else {
				IsAlert ();
			}
			// Once the alert timeout passes, the boss targets the player if within range_close or
			// if a JHMobMng exists. With a target it engages through a2OutToIn; otherwise it moves
			// on to theDestination.
			if (Time.time > timeTo_timeOut) {
				if(distanceToPlayer < range_close) {
					theTarget = one.oneShooterRoot.myTransform;
				}
				if (FindObjectOfType<JHMobMng> () != null) {
					theTarget = one.oneShooterRoot.myTransform;
				}
				if (theTarget != null) {
					StartCoroutine ("SendHelpTimer", helpRange);
					MobAITrans (MobAIState.a2OutToIn);
				} else {
					MobAITrans (MobAIState.a1Move);
				}
			}
			break;
			
		case MobAIState.a2InMove:
			if (Time.time > timeTo_timeOut) {
				MobAITrans(MobAIState.a2InStay);
			}
			break;
			
		case MobAIState.a2InStay:
			{
				// Close range: if the cooldown has elapsed and the player is within 1.5 units, the
				// boss strikes and stays in this state. Otherwise a CheckSight result of -2 sends
				// it back to moveBackPosition, and any other result re-engages.
				float fPlayerDis = Vector3.Distance(transform.position, theTarget.position);

				if(m_fAttackCurrTime > m_fAttackAgoTime && fPlayerDis <= 1.5 )
				{
					ShortMelee();
					m_fAttackCurrTime = 0f;
					break;
				}
				
				float fTargetDis = CheckSight(theTarget, range_limit);

				if (fTargetDis == -2f) {
					MobAITrans( MobAIState.a1MoveBack );
				} else {
					StartCoroutine ("SendHelpTimer", helpRange);
					MobAITrans(MobAIState.a2OutToIn);
				}
				break;
			}
		case MobAIState.a2OutToIn:

		{
			// Chooses by the CheckSight distance: -2 retreats, 0 to 1.5 moves to close range, and
			// 1.6 to range_attack (6) shoots once the cooldown has elapsed and the boss faces the
			// target within 5 degrees. Before the cooldown ends it re-enters a2OutToIn, which
			// refreshes the destination. For example, a distance of 3 with the cooldown done and a
			// 3 degree angle fires.
			float fDisTance = CheckSight(theTarget, range_limit);
			
			if(fDisTance == -2f)
			{
				MobAITrans( MobAIState.a1MoveBack );
			}
			else if(fDisTance >= 0f && fDisTance <= 1.5f)
			{
				MobAITrans(MobAIState.a2InStay);
			}
			else if(fDisTance >= 1.6f && fDisTance <= range_attack)
			{
				if(m_fAttackCurrTime > m_fAttackAgoTime )
				{
					if(m_bShorMelee == false && fDisTance >= 0f && fDisTance <= 1.5f )
					{
						ShortMelee();
					}
					else
					{
						Vector3		toDirection		= theTarget.position - transform.position;
						Quaternion	toRotation		= Quaternion.LookRotation(toDirection, Vector3.up);
						Vector3		fromDirection	= base.transform.forward;
						Quaternion	fromRotation	= Quaternion.LookRotation(fromDirection, Vector3.up);
						float angle = Quaternion.Angle(toRotation, fromRotation);

						if(angle < 5f)
						{
							m_fAttackCurrTime = 0f;
							ShotBullet();
						}
					}
				}
				else
				{
					MobAITrans(MobAIState.a2OutToIn);
				}
			}
			else if( (Vector3.Distance(transform.position, theTarget.position) < 1.5f))
			{
				MobAITrans(MobAIState.a2InStay);
			}
			else if (Time.time < lastSawTime + 10f) {	// 10f, visibility
				MobAITrans(MobAIState.a2OutToIn);
			} else if (IsDestined()) {
				MobAITrans(MobAIState.a1Stay);
			}
			
			break;
		}
		default:
			Debug.Log("error");
			break;
		}
	}
	
	/// <summary>
	/// Applies agent, aim and rotation settings for the new state, then records the state and
	/// zeroes timeTo_thinkMobAI so the AI re-evaluates next frame. A break in any case still
	/// reaches those last two lines.
	/// </summary>
	protected override void MobAITrans (MobAIState stState) {
		switch (stState) {
		case MobAIState.a0Stay:
			theTarget = null;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 1f;
			break;
			
		case MobAIState.a0Move:
			// Patrol is skipped when a JHMobMng exists, but the state is still recorded as a0Move
			// below.
			if (FindObjectOfType<JHMobMng> () != null) {
				break;
			}

			timeTo_timeOut = Time.time + 100f;
			moveBackPosition = myMobWaypointSet.WaypointPosition( waypointNumber );
			waypointNumber++;
			// The waypoint index advances and wraps to 0 after the last waypoint.
			if (waypointNumber == myMobWaypointSet.waypoints.Length) {
				waypointNumber = 0;
			}
			theDestination = moveBackPosition;
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			myNavMeshAgent.speed = 2f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 10f;
			break;

		case MobAIState.a1Stay:
			timeTo_timeOut = Time.time + 4f;
			theTarget = null;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none;
			rotateSpeed = 10f;
			break;
			
		case MobAIState.a1Move:
			timeTo_timeOut = Time.time + 20f;
			myNavMeshAgent.speed = 2f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 10f;
			break;
			
		case MobAIState.a1MoveBack:
			timeTo_timeOut = Time.time + 100f;
			theDestination = moveBackPosition;
			myNavMeshAgent.speed = 2f;
			myNavMeshAgent.SetDestination( theDestination );
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 10f;
			break;

		case Mob.MobAIState.a1Alert:
			// currentMobAIState still holds the previous state here, so the alert delay depends on
			// it: 1 second from calm states and 0.4 seconds from searching states.
			switch (currentMobAIState) {
			case MobAIState.a0Stay:
				timeTo_timeOut = Time.time + 1f;
				break;
				
			case MobAIState.a0Move:
				timeTo_timeOut = Time.time + 1f;
				break;
				
			case MobAIState.a1Stay:
				timeTo_timeOut = Time.time + 0.4f;
				break;
				
			case MobAIState.a1Move:
				timeTo_timeOut = Time.time + 0.4f;
				break;
				
			case MobAIState.a1MoveBack:
				timeTo_timeOut = Time.time + 0.4f;
				break;
				
			default:
				Debug.Log ("warning");
				break;
			}
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 10f;
			
			Warning ();
			break;
			
		case MobAIState.a2InMove:
			theTarget = one.oneShooterRoot.myTransform;
			timeTo_timeOut = Time.time + 2f;
			myNavMeshAgent.speed = 1.2f;
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 10f;
			break;
			
		case MobAIState.a2InStay:
			theTarget = one.oneShooterRoot.myTransform;

			moveDirection = Vector3.zero;
			myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
			currentSetRotationState = SetRotationState.toAim;
			rotateSpeed = 10f;
			break;
			
		case MobAIState.a2OutToIn:
			theTarget = one.oneShooterRoot.myTransform;
			timeTo_timeOut = Time.time + 20f;
			// The destination is the player's position at the moment of transition; re-entering
			// this state is how the chase path is refreshed.
			theDestination = theTarget.position;
			myNavMeshAgent.speed = 2f;
			myNavMeshAgent.SetDestination( theDestination );

			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward;
			rotateSpeed = 10f;
			break;
			
		default:
			Debug.Log("error");
			break;
		}
		currentMobAIState = stState;
		timeTo_thinkMobAI = 0f;
	}

	/// <summary>
	/// Drives the animator's speed from the agent's actual velocity, and skips when the animator is
	/// missing or disabled.
	/// </summary>
	protected override void MecanimMoveBT () {
		if (myAnimator == null) {
			return;
		}
		
		if (!myAnimator.enabled) {
			return;
		}
		
		float speed = myNavMeshAgent.velocity.magnitude;
		
		myAnimator.SetFloat( "speed", speed );
	}

	/// <summary>
	/// Damage is ignored while the solid action is anything but none, melee or dontMove, and while
	/// m_pMyShader is set. Hit points are clamped at 0, and the HP bar shows the ratio, for example
	/// 1500 of 2000 fills 0.75 and reads "1500/2000".
	/// </summary>
	public override void StartHit (float damage, AttackType attackType, Vector3 fromPosition) {
		if (currentSolidAction != SolidAction.none &&
		    currentSolidAction != SolidAction.melee &&
		    currentSolidAction != SolidAction.dontMove) {
			return;
		} else if (m_pMyShader != null)
		{
			return;
		}

		hitPoint = hitPoint - damage;
		if (hitPoint < 0f) {
			hitPoint = 0f;
		}
		
		if (myHPUIFill != null) {
			myHPUIFill.fillAmount = hitPoint / hitPointMax;
			string	s = ((int)hitPoint).ToString () + "/" + hitPointMax.ToString ();
			myHPUILabel.text = s;
		
		}

		Vector3	sinkingProofHitDirection = transform.position - fromPosition;
		sinkingProofHitDirection.y = 0f;
		sinkingProofHitDirection.Normalize();
		
		timeOf_lastWarning = Time.time;
		
		isGazeing = false;

		if (hitPoint <= 0f) {
			// During the shot, raise or strike animations (120, 121, 122), reaching zero does not
			// start death here.
			if(myAnimator.GetInteger("codeNumber") == 120 || myAnimator.GetInteger("codeNumber") == 121 || myAnimator.GetInteger("codeNumber") == 122)
			{
				return ;
			}

			// These coroutines were started by string name, which is what lets StopCoroutine with
			// the same names stop them.
			StopCoroutine("Cor_DoSpawning");
			StopCoroutine("Cor_ShotBullet");
			StopCoroutine("Cor_DieMob");
			StopCoroutine("Cor_ShortMelee");
			StopCoroutine("Clocking");
			StopCoroutine("Cor_Teleport2");

			if (myNavMeshAgent != null) {
				// HitDie gets index 0 for bullet, explosion and melee, 5 for meleeF and 4 for
				// dash. Without a nav agent the boss is removed through HitDestruct instead.
				switch (attackType) {
				case AttackType.bullet:
					StartCoroutine(HitDie (0, sinkingProofHitDirection, audioClips[1]));
					break;
					
				case AttackType.explosion:
					StartCoroutine(HitDie (0, sinkingProofHitDirection, audioClips[1]));
					break;
					
				case AttackType.melee:
					StartCoroutine(HitDie (0, sinkingProofHitDirection, audioClips[1]));
					break;
					
				case AttackType.meleeF:
					StartCoroutine(HitDie (5, sinkingProofHitDirection, audioClips[1]));
					break;

				case AttackType.dash:
					StartCoroutine(HitDie (4, sinkingProofHitDirection, audioClips[1]));
					break;
					
				default:
					Debug.Log ("error");
					break;
				}
			} else {
				HitDestruct();
			}
		}
	}
}
