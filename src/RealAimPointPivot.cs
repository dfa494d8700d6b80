using UnityEngine;
using System.Collections;

// One of the player's real aim pivots on the aim rig that follows the chest (shooterRoot.rapvH for the head, rapvL and
// rapvR for the hands): it turns toward its aim point's aimPosition (apH, apL, apR) at rotateSpeed, and reports its yaw
// relative to the player's body (angle_relativeRoot, -180..180, positive to the right), by which the body turns to follow.
public class RealAimPointPivot : MonoBehaviour {

	public float rotateSpeed = 720f;

	internal float angle_relativeRoot;

	private shooterRoot shrt;

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
	}

	void LateUpdate () {
		AimPoint aimPoint = MyAimPoint();
		if (aimPoint != null) {
			Vector3 direction = aimPoint.aimPosition - transform.position;
			// LookRotation of a zero vector has no direction, so the pivot holds still while it
			// sits on its aim point.
			if (direction != Vector3.zero) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), rotateSpeed * Time.deltaTime);
			}
		}

		// DeltaAngle wraps the difference. Example: body at 350 and pivot at 10 gives 20, not
		// -340.
		angle_relativeRoot = Mathf.DeltaAngle(shrt.myTransform.eulerAngles.y, transform.eulerAngles.y);
	}

	private AimPoint MyAimPoint () {
		// The aim point is found by identity against shrt's pivots; any other pivot only reports
		// its angle.
		if (this == shrt.rapvH) return shrt.apH;
		if (this == shrt.rapvL) return shrt.apL;
		if (this == shrt.rapvR) return shrt.apR;
		return null;
	}
}
