using UnityEngine;
using System.Collections;

// BossSylus's sniping shot once its lock-on is complete: it homes on theTarget (the player's body, a metre above his
// feet) at speed and cannot be shot down; reaching him it hits (BossSylus.HitTarget: the damage and the lock-on reset),
// unless he is rolling aside, then it misses (BossSylus.MissTarget). Either way it is gone.
public class MagicBullet : MonoBehaviour {

	public Transform theTarget;
	public float speed = 20f;

	void Update () {
		Vector3 aim = theTarget.position + Vector3.up;
		Vector3 heading = aim - transform.position;
		float step = speed * Time.deltaTime;

		if (heading.magnitude > step) {
			transform.rotation = Quaternion.LookRotation(heading);
			transform.position += heading.normalized * step;
			return;
		}

		transform.position = aim;
		if (theOne.oneThis.oneShooterRoot.isTumbleing) {
			BossSylus.oneThis.MissTarget();
		} else {
			BossSylus.oneThis.HitTarget();
		}
		Destroy(gameObject);
	}
}
