/*
 * Steers toward target plus targetOffset at up to rotateSpeed degrees per second. Speed drops
 * while the projectile is misaligned: it is scaled by 1 - 0.006 * min(angle, 90), so a 90-degree
 * error moves it at 0.46 of moveSpeed.
 */
using UnityEngine;

public class ProjectileHoming : MonoBehaviour
{
	public Transform target;

	public Vector3 targetOffset;

	public float moveSpeed = 1f;

	public float rotateSpeed = 100f;

	public float rotateFactor = 1f;

	private void Start()
	{
	}

	private void Update()
	{
		Vector3 vector = target.position + targetOffset - base.transform.position;
		Quaternion quaternion = Quaternion.LookRotation(vector);
		float num = Quaternion.Angle(base.transform.rotation, quaternion);
		num = Mathf.Min(90f, num);
		num *= 0.006f;
		float num2 = 1f - num;
		// With rotateFactor at 1, the projectile turns whenever it is off target at all.
		if (num2 < rotateFactor)
		{
			base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, quaternion, rotateSpeed * Time.deltaTime);
		}
		base.transform.Translate(Vector3.forward * moveSpeed * num2 * Time.deltaTime);
	}
}
