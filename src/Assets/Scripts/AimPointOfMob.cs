/*
 * Computes, each frame, where one aim point aims and in which direction. Each instance learns its
 * role by comparing itself with the shooter root's apL, apR and apH. A priority check picks one
 * mode per frame. A first switch sets the aim position for that mode, and a second derives the
 * direction from the anchor at the parent of rapvH; the apH point instead averages the two hands.
 * An idle hand copies the other hand's position while that hand has a locked target or is
 * latching.
 */
using UnityEngine;

public class AimPoint : MonoBehaviour {
	private shooterRoot shrt;
	
	internal bool isActing = false;
	public Vector3 actingPositionOffset = Vector3.zero;
	internal ShootableObject lockedTarget = null;
	internal bool isLatching = false;
	internal Vector3 latchingPosition = Vector3.zero;
	internal bool isPading = false;
	internal Vector3 padingPosition = Vector3.zero;
	
	private Vector3 headDirection;
	
	internal Vector3 aimPosition = Vector3.one;
	internal Vector3 aimDirection = Vector3.one;
	
	private float timeToAllowFollow; //timeToAllowFollow to prevent infinite loop lockedTarget <--> other hand
	
	void Start ()
	{
		shrt = theOne.oneThis.oneShooterRoot;
	}
	
	private int SetCodeNumber ()
	{
		if (isActing)
			return 1;
		if (this == shrt.apH)
			return 2;
		if (lockedTarget != null)
			return 3;
		if (isLatching)
			return 4;
		if (isPading)
			return 5;
		if (MustFollowOtherHand ())
			return 7;
	
		return 8;
	}
	
	void Update () 
	{
		if (shrt.mySBPC == null)
		{
			return;
		}
		
		int input = SetCodeNumber ();

		switch (input)
		{
		case 0 ://none
			break;
		case 1 ://isActing
			aimPosition = shrt.transform.TransformPoint(actingPositionOffset);
			break;
		case 2 ://aimPointH
			break;
		case 3 ://lockedTarget != null
			aimPosition = lockedTarget.MyShotPoint();
			// This is refreshed every frame while locked, so following the other hand stays
			// blocked until 0.5 s after the lock ends. For example, a lock lost at t = 10.0 gives
			// mode 8 until t = 10.5.
			timeToAllowFollow = Time.time + 0.5f;
			break;
		case 4 ://isLatching
			aimPosition = latchingPosition;
			timeToAllowFollow = Time.time + 1f;
			break;
		case 5 ://isPading
			aimPosition = padingPosition;
			break;
		case 7 ://MustFollowOtherHand ()
			aimPosition = FollowOtherHand ();
			break;
		case 8 ://last sword
			break;
		}
		
		
		switch (input)
		{
		case 2 ://aimPointH
			// Averages both hand directions; for example, (1,0,0) and (0,0,1) give
			// (0.707,0,0.707).
			headDirection = Vector3.Lerp(shrt.apL.aimDirection, shrt.apR.aimDirection, 0.5f).normalized;
			
			if (shrt.mySBPC.myLookLeft != null && shrt.mySBPC.myLookRight != null)
			{
				headDirection.y = Mathf.Min (headDirection.y, 0.2f);
			}
			
			aimDirection = headDirection;
			aimPosition = shrt.rapvH.transform.parent.position + aimDirection * 4f;
			break;
		case 8 ://last sword
			aimPosition = shrt.rapvH.transform.parent.position + aimDirection * 4f;
			break;
		default :
			aimDirection = (aimPosition - shrt.rapvH.transform.parent.position).normalized;
			break;
		}
		
		// A lock survives only in mode 3 and is released in any other mode, except that a pending
		// isLockOnTesting flag is consumed once instead.
		if (lockedTarget != null && input != 3)
		{
			if (shrt.isLockOnTesting)
			{
				shrt.isLockOnTesting = false;
			}
			else
			{
				lockedTarget.LockOffMe ();
			}
		}
	}
	
	private bool MustFollowOtherHand ()
	{
		if (Time.time < timeToAllowFollow)
			return false;
		
		AimPoint otherHand;
		if (this == shrt.apL)
			otherHand = shrt.apR;
		else
			otherHand = shrt.apL;
		
		if (otherHand.lockedTarget != null)
		{
			return true;
		}
		if (otherHand.isLatching)
		{
			return true;
		}
		
		return false;
	}
	
	private Vector3 FollowOtherHand ()
	{
		if (this == shrt.apL)
			return shrt.apR.aimPosition;
		else
			return shrt.apL.aimPosition;
	}	
}
