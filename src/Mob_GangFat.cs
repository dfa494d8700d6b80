/*
 * Drives a melee enemy through a state machine built on Mob. Start picks the first state. Each
 * frame, Update looks for a melee target. While the mob stands and its think timer has run out,
 * Update also re-measures the distance to the player and runs MobAIUpdate. MobAIUpdate chooses the
 * next state from sight checks, timeouts and arrival, and MobAITrans applies that state's entry
 * settings: agent speed and destination, aim mode, rotation mode and speed, and timeouts.
 * MobAITrans also zeroes timeTo_thinkMobAI, so the next standing frame thinks again at once.
 */
using UnityEngine;

public class Mob_GangFat : Mob {

	// Use this for initialization
	protected override void Start () {
		base.Start ();

		myMobType = Mob.MobType.GangFat;
		
		// With updateRotation off the agent never turns the object itself; each state sets
		// currentSetRotationState and rotateSpeed instead.
		if(myNavMeshAgent.enabled)
			myNavMeshAgent.updateRotation = false;


		preciseTimeToTurnSight = Random.Range (2.1f, 5.1f);




		// A hostile spawn chases the player at once with lastSawTime set to now, which opens
		// a2OutToIn's ten-second memory window from the start; otherwise the mob heads for
		// moveBackPosition.
		if(isInitiallyHostile)
		{
			theTarget = one.oneShooterRoot.myTransform;
			lastSawTime = Time.time;
			MobAITrans(MobAIState.a2OutToIn);
		}
		else
		{
			MobAITrans(MobAIState.a1MoveBack);
		}





	}

	protected override void SetParameter (int level)
	{
		// For example, level 10 gives 250 hit points, evasion 0.1 + 0.15 = 0.25 and 25 + 70 = 95
		// experience.
		hitPointMax = 200 + level*5;
		
		damageMin	= 200;
		damageRandom= 10;
		
		evasionRate = 0.1f + 0.015f*level;
		
		range_limit = 7;
		range_normal= 6;
		range_attack= 1;
		range_close	= 0.4f;
		
		fCheckMeleeRange = 1;
		
		helpRange = 4;
		
		experiencePoint = 25 + level*7;
		
		// Called after the fields are set, so the base sees these values.
		base.SetParameter (level);
	}
	
	void Update()
	{

		// Without an enabled agent the mob skips melee checks, thinking and the front and back
		// updates for this frame.
		if(!myNavMeshAgent.enabled)
			return;

		UpdateFront ();


		// In a2InStay only the player counts as a melee target, and only while alive; in every
		// other state only a collider whose rigidbody's ShootableObject has a shot master carrying
		// RescueBot does.
		if(currentMobAIState == MobAIState.a2InStay)
		{
			Collider _collider = CheckMelee ();
			if(_collider!=null)
			{
				if(_collider.GetComponent<shooterRoot>()!=null)
					if(one.oneShooterRoot.isDead==false)
						StartCoroutine(Melee (_collider));
				
			}
		}
		else
		{
			Collider _collider = CheckMelee ();
			if(_collider!=null && _collider.attachedRigidbody!=null)
			{
				ShootableObject _shootableObject = _collider.attachedRigidbody.GetComponent<ShootableObject>();
				if(_shootableObject!=null && _shootableObject.myShotMaster!=null)
				{
					if(_shootableObject.myShotMaster.GetComponent<RescueBot>()!=null)
						StartCoroutine(Melee (_collider));
				}
				
			}
		}
		timeTo_CheckMelee = Time.time + 0.2f;



		
		// The mob thinks only while standing, and DelayOfDistance spaces the thinks by distance to
		// the player.
		if(currentSolidAction == SolidAction.stand && Time.time>timeTo_thinkMobAI)
		{
			
			distanceToPlayer = Vector3.Distance(transform.position, one.oneShooterRoot.myTransform.position);
			timeTo_thinkMobAI = Time.time + DelayOfDistance(distanceToPlayer);
			
			StartOnOffSightRange();
			MobAIUpdate();
		}
		UpdateBack ();

	}


	protected override void MobAIUpdate()
	{
		base.MobAIUpdate ();

		CheckVictim ();


		
		switch(currentMobAIState)
		{

	//[대기]=======================
	case MobAIState.a0Stay:
		
		// While a JHMobMng exists in the scene, an idle mob goes on alert and calls for help
		// without needing to see anything.
		if(FindObjectOfType<JHMobMng>()!=null)
		{
			MobAITrans(MobAIState.a1Alert);
			SendHelp(helpRange);
		}
		
		else if(IsAlert())
			MobAITrans(MobAIState.a1Alert);
		else if(waypointNumber != -1 && Time.time>timeTo_stopRestLoaming)
			MobAITrans (MobAIState.a0Move);

		break;
		
	//... 순찰. 끝점에 가면 멈춤
	case MobAIState.a0Move:
		
		if(IsAlert())
		MobAITrans(MobAIState.a1Alert);
		
		else if(IsDestined())
		MobAITrans(MobAIState.a0Stay);

		else if(Random.Range(0,4)==0)
		{
			// Random.Range(0,4) returns 0 to 3, so this pause has a one-in-four chance per think.
			// The decrement undoes the advance made in MobAITrans, so the same waypoint is
			// targeted again. Example: with 5 waypoints, heading to index 4 left waypointNumber at
			// 0; decrementing gives -1, which wraps back to 4.
			timeTo_stopRestLoaming = Time.time + 0.3f;
				waypointNumber--;	
				if(waypointNumber==-1 && myMobWaypointSet!=null)
					waypointNumber = myMobWaypointSet.waypoints.Length-1;

			MobAITrans(MobAIState.a0Stay);
		}
		
		break;
		
	//[주시]=======================



		case MobAIState.a1Stay:
			// a1Stay lasts four seconds (set on entry) unless something alerts the mob, after
			// which it walks back to its patrol point.
			if(IsAlert())
				MobAITrans(MobAIState.a1Alert);
			
			else if(Time.time > timeTo_timeOut)
			{
				MobAITrans (MobAIState.a1MoveBack);
			}
			break;
	
		case MobAIState.a1Move:
		
		if(IsAlert())
		MobAITrans(MobAIState.a1Alert);
		
		else if(IsDestined())
		MobAITrans(MobAIState.a1Stay);

		else if(one.oneShooterRoot.isDead)
		MobAITrans(MobAIState.a1MoveBack);
		
		break;
	
		case MobAIState.a1MoveBack:
			
			if(FindObjectOfType<JHMobMng>()!=null)
			{
				MobAITrans(MobAIState.a1Alert);
				StartCoroutine("SendHelpTimer", helpRange);
			}
			
			
			else if(IsAlert())
				MobAITrans(MobAIState.a1Alert);
			else if(IsDestined())
				MobAITrans(MobAIState.a0Stay);
			break;
	//[경계]===============================================

	case MobAIState.a1Alert:
		
		// With a target the mob re-checks sight within range_limit; without one, IsAlert looks for
		// one.
		if(theTarget!=null)
		CheckSight(theTarget, range_limit);
		else
		IsAlert();
		
		// The alert delay is 1 second when coming from patrol and 0.4 seconds from watch states.
		// After it, the mob chases if it has a target and otherwise moves to theDestination.
		if(Time.time > timeTo_timeOut)
		{

			if(distanceToPlayer < range_close)
				theTarget = one.oneShooterRoot.myTransform;
			
			if(FindObjectOfType<JHMobMng>()!=null)
			{
				theTarget = one.oneShooterRoot.myTransform;
			}
			
			if(theTarget!=null)
			{
				StartCoroutine("SendHelpTimer", helpRange);
				MobAITrans(MobAIState.a2OutToIn);
			}
			else 
			{
				MobAITrans(MobAIState.a1Move);
			}
		} 
		break;

	//[전투]=======================
	case MobAIState.a2InStay:
		
		float distance = CheckSight(theTarget, range_limit);
		// A sight result of -2 sends the mob back to patrol; a positive distance under
		// range_attack keeps it holding and attacking in place.
		if(distance==-2)
		{
			MobAITrans (MobAIState.a1MoveBack);
			break;
		}
		if(distance > 0 && distance < range_attack)
			break;
		
		Vector3 targetDirection = theTarget.position - transform.position; 
		Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up); 
		Vector3 forwardDirection = transform.forward; 
		Quaternion forwardRotation = Quaternion.LookRotation(forwardDirection, Vector3.up);
		
		// Angle in degrees between facing and the direction to the target; once the mob faces
		// within 10 degrees of an out-of-reach target, it chases again.
		float myTargetAngle = Quaternion.Angle( targetRotation, forwardRotation);
		
		if(myTargetAngle<10)
		{
			StartCoroutine("SendHelpTimer", helpRange);
			MobAITrans(MobAIState.a2OutToIn);
		}
		
		break;
		
	case MobAIState.a2OutToIn:
		CheckVictim ();
	
		// Reuses the distance variable declared in the a2InStay case, which shares the switch
		// scope.
		distance = CheckSight(theTarget, range_limit);
		if(distance==-2)
		{
			MobAITrans (MobAIState.a1MoveBack);
		}
		else if(distance > 0 && distance < range_attack)
		{
			MobAITrans (MobAIState.a2InStay);
			break;
		}
		else if(Time.time < lastSawTime + 10f) // 혼자 몇초동안 기억
		{
			// Re-entering a2OutToIn resets the destination to the target's current position, so
			// the mob keeps tracking it for ten seconds after lastSawTime even without sight.
			MobAITrans(MobAIState.a2OutToIn);
			

			
			break;
		}
		else if(IsDestined())
		{
			MobAITrans (MobAIState.a1Stay);
		}
		break;
			
			
		}
	}
	
	override protected void MobAITrans(MobAIState stState)
	{

		CheckVictim ();
		
		switch(stState)
		{

	//[대기]=======================
	case MobAIState.a0Stay:
		// Clearing the target means a later alert has to find it again; isTurningFace chooses
		// whether the idle mob slowly scans or stays still.
		theTarget = null;
		if(myNavMeshAgent.enabled)
			myNavMeshAgent.Stop();
		
		if(isTurningFace)
		{
			myAimPointOfMob.currentAPState 	  = AimPointOfMob.APState.searchSlow;
			currentSetRotationState = SetRotationState.toAim ;
		}
		else
		{
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none ;
		}
		rotateSpeed=2;
		break;
		
	case MobAIState.a0Move:
		
		if(FindObjectOfType<JHMobMng>()!=null)
		{
			theTarget = one.oneShooterRoot.myTransform;
		}
		else
		{
			timeTo_timeOut = Time.time + 100;
			
			// Reads the current waypoint, then advances with wraparound. This needs
			// myMobWaypointSet to be set, and it records the point a1MoveBack later returns to.
			moveBackPosition = myMobWaypointSet.WaypointPosition (waypointNumber);
			waypointNumber++;
			if(waypointNumber==myMobWaypointSet.waypoints.Length)
				waypointNumber=0;
			
			theDestination = moveBackPosition;
			
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				myNavMeshAgent.speed = 1;
				myNavMeshAgent.SetDestination(theDestination);
			}
			
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward ;
			rotateSpeed=2;
		}
		break;
		
		case MobAIState.a1Stay:
			
			timeTo_timeOut = Time.time + 4;
			
			theTarget = null;
			if(myNavMeshAgent.enabled)
				myNavMeshAgent.Stop();
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.none ;
			rotateSpeed=2;
			break;
		
		
		case MobAIState.a1Move:
			
			timeTo_timeOut = Time.time + 20;
			
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 2;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward ;
			rotateSpeed=8;
			break;
		
	//... 순찰 지점으로 점염 복귀.
		case MobAIState.a1MoveBack:
			timeTo_timeOut = Time.time + 100;
			
			
			// Returns at walking speed to the last patrol point stored by a0Move.
			theDestination = moveBackPosition;
			
			if(myNavMeshAgent.enabled)
			{
				myNavMeshAgent.speed = 1;
				myNavMeshAgent.SetDestination(theDestination);
			}
			myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
			currentSetRotationState = SetRotationState.forward ;
			rotateSpeed=8;
			break;
		
	//[경계]===============================================
	
	case MobAIState.a1Alert:
		// currentMobAIState still holds the previous state here, because it is only replaced at
		// the end of this method.
		switch(currentMobAIState)
		{
			case MobAIState.a0Stay:
				timeTo_timeOut = Time.time + 1.0f;
				break;
			case MobAIState.a0Move:
				timeTo_timeOut = Time.time + 1.0f;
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
		}

		
		if(myNavMeshAgent.enabled)
		{
			myNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			myNavMeshAgent.Stop();
		}
			
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.toDestination;
		currentSetRotationState = SetRotationState.toAim ;
		rotateSpeed=8;
		
		Warning();
		break;
		
	//[전투]=======================
		
	case MobAIState.a2InStay:
		if(myNavMeshAgent.enabled)
			myNavMeshAgent.Stop();
		
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.toMeleeTarget;
		currentSetRotationState = SetRotationState.toAim ;
		
		rotateSpeed=16;
		
		if(myNavMeshAgent.enabled)
			myNavMeshAgent.speed = 2;
		break;
		
		
	//... 목표를 추적중
	case MobAIState.a2OutToIn:
		CheckVictim();
		timeTo_timeOut = Time.time + 20;

		// Reads theTarget.position, so entering this state requires a non-null target.
		theDestination = theTarget.position;

		if(myNavMeshAgent.enabled)
		{
			myNavMeshAgent.speed = 4;
			myNavMeshAgent.SetDestination(theDestination);
		}
		myAimPointOfMob.currentAPState = AimPointOfMob.APState.none;
		currentSetRotationState = SetRotationState.forward ;
		rotateSpeed=6;
		break;


		
		}
		
		// Assigned last so the cases above can branch on the old state; zeroing the timer makes
		// the next standing frame run MobAIUpdate immediately.
		currentMobAIState = stState;
		timeTo_thinkMobAI=0;
	}
	
	/// <summary>
	/// Movement animation is driven only by speed.
	/// </summary>
	protected override void MecanimMoveBT()
	{
		MecanimMoveBT_Speed ();
	}
}
