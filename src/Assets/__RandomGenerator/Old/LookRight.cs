using UnityEngine;
using System.Collections;

// Right-arm aim of an SBPC body: after the animation has posed it, the arm bone turns so that the gun held in that
// hand (myGun, found among the arm's children when not set) points at target (a world point).
// On the player's body the target is the player's right aim point (apR); a bot's AimPointOfMob sets it otherwise.
public class LookRight : MonoBehaviour {

	public Gun myGun;
	public Vector3 target;

	private shooterRoot shrt;
	private SBPC mySBPC;

	void Awake () {
		if (myGun == null) myGun = GetComponentInChildren<Gun>();
	}

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		mySBPC = GetComponentInParent<SBPC>();
	}

	void LateUpdate () {
		if (mySBPC != null && mySBPC == shrt.mySBPC) target = shrt.apR.aimPosition;

		Transform aim = myGun != null ? myGun.transform : transform;
		Vector3 direction = target - aim.position;
		if (direction == Vector3.zero) return;

		transform.rotation = Quaternion.FromToRotation(aim.forward, direction) * transform.rotation;
	}
}
