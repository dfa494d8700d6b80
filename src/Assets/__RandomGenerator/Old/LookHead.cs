using UnityEngine;
using System.Collections;

// Head look of an SBPC body: after the animation has posed it, the head bone turns to face target (a world point).
// On the player's body the target is the player's head aim point (apH); a bot's AimPointOfMob sets it otherwise.
// lastTransformOffset turns the bone further by these Euler angles, for models whose head bone is not along its forward.
public class LookHead : MonoBehaviour {

	public Vector3 target;
	public Vector3 lastTransformOffset;

	private shooterRoot shrt;
	private SBPC mySBPC;

	void Start () {
		shrt = theOne.oneThis.oneShooterRoot;
		mySBPC = GetComponentInParent<SBPC>();
	}

	void LateUpdate () {
		if (mySBPC != null && mySBPC == shrt.mySBPC) target = shrt.apH.aimPosition;

		Vector3 direction = target - transform.position;
		if (direction == Vector3.zero) return;

		transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(lastTransformOffset);
	}
}
