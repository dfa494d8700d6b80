/*
 * Steers toward the player's transform plus targetOffset each frame. It turns at rotateSpeed while
 * the speed multiplier is below rotateFactor, and moves forward at moveSpeed times that
 * multiplier. For example, 30° off the target gives 1 − 0.18 = 0.82 speed.
 */
using UnityEngine;

public class JHProjectileHoming : MonoBehaviour {
	
	public Transform target;
	public Vector3 targetOffset;
	public float moveSpeed = 1;
	public float rotateSpeed = 100;
	public float rotateFactor = 1;
	
	void Start () {
		target = theOne.oneThis.oneShooterRoot.myTransform;
	}
	
	void Update () {

		Vector3 heading = target.position + targetOffset - transform.position;
		Quaternion targetRotation = Quaternion.LookRotation(heading);

		float factor = Quaternion.Angle(transform.rotation, targetRotation);
		factor = Mathf.Min(90, factor);
		factor *= 0.006f;
		float sqr = 1 - factor;
		if (sqr < rotateFactor) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotateSpeed * Time.deltaTime);
		}
		transform.Translate(Vector3.forward * moveSpeed * sqr * Time.deltaTime);
	}
}
