using UnityEngine;
using System.Collections;

// Arm aim of an SBPC body (LookLeft, LookRight): after the animation has posed it, the arm bone turns so that the gun
// held in that hand (myGun, found among the arm's children when not set) points at target (a world point).
// On the player's body the target is the player's aim point of that hand; a bot's AimPointOfMob sets it otherwise.
public abstract class LookArm : MonoBehaviour {

	public Gun myGun;
	public Vector3 target;

	private shooterRoot shrt;
	private SBPC mySBPC;

	protected abstract AimPoint PlayerAimPoint (shooterRoot shrt);

	protected void Awake () {
		if (myGun == null) myGun = GetComponentInChildren<Gun>();
	}

	protected void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		mySBPC = GetComponentInParent<SBPC>();
	}

	protected void LateUpdate () {
		if (mySBPC != null && mySBPC == shrt.mySBPC) target = PlayerAimPoint(shrt).aimPosition;

		// the turn moves a gun held off the bone's pivot: a few turns bring it onto the target within the frame
		Transform aim = myGun != null ? myGun.transform : transform;
		for (int i = 0; i < 4; i++) {
			Vector3 direction = target - aim.position;
			if (direction == Vector3.zero) return;

			transform.rotation = Quaternion.FromToRotation(aim.forward, direction) * transform.rotation;
		}
	}
}
