using UnityEngine;
using System.Collections;

// The body that guns aim at and hit (on a rigidbody child of a mob, boss, bot or object): it hands the hits and misses
// to its master, gives the point to aim at, and holds the lock-on state and effects of the player's aim points.
public class ShootableObject : MonoBehaviour {

	public GameObject myShotMaster;
	public Vector3 offset_myShotPoint;

	public bool isLockable = true;
	public bool isShootOnlyLocked;

	internal GameObject effect_lockOn;
	internal GameObject effect_lockOnB;

	public Vector3 MyShotPoint () {
		// The offset is in world axes and does not turn with the body.
		return transform.position + offset_myShotPoint;
	}

	// the owner of this body gets the hit; a body with no master is its own owner
	public void SendHitByGun (Gun thisGun) {
		// With DontRequireReceiver, a master that has no HitByGun handler drops the hit without an
		// error.
		Master().SendMessage("HitByGun", thisGun, SendMessageOptions.DontRequireReceiver);
	}

	public void SendMiss () {
		Master().SendMessage("Miss", SendMessageOptions.DontRequireReceiver);
	}

	GameObject Master () {
		if (myShotMaster != null) return myShotMaster;
		return gameObject;
	}

	// the player's hands let go of this target and its lock-on marks go away at the end of the frame
	// (effect_lockOn is kept till then: the hold-shot reticle on the mark reads it in its Update)
	public void LockOffMe () {
		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		// Only a hand holding this body is cleared; a hand locked on another target keeps it.
		if (shrt.apL.lockedTarget == this) shrt.apL.lockedTarget = null;
		if (shrt.apR.lockedTarget == this) shrt.apR.lockedTarget = null;

		if (effect_lockOn != null) Destroy(effect_lockOn);
		if (effect_lockOnB != null) Destroy(effect_lockOnB);
		// Only effect_lockOnB is nulled here; effect_lockOn stays set so the reticle can still
		// read it this frame.
		effect_lockOnB = null;
	}
}
