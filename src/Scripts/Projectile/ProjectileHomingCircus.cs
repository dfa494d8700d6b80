/*
 * Flies a homing projectile in one of two modes chosen at Start. With a target, it first heads for
 * a scattered point ahead of itself. It then chases target plus targetOffset, while ToPlayer
 * rerolls that offset and opens short windows in which steering is frozen. Without a target,
 * ToRandomPosition picks a ground point within 4 units of the player and spawns warning effects
 * there. The projectile then dives onto that point with doubled turn rate and rising speed. Update
 * shares all timing fields with both coroutines and destroys the projectile beyond 20 units from
 * the origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileHomingCircus : MonoBehaviour
{
	public Transform target;

	public Vector3 destination;

	private Vector3 targetPosition;

	public Vector3 targetOffset;

	private float timeToSet_targetPosition;

	private float timeToSet_toDirection;

	private float lifeTime;

	private bool isAccurateBombard;

	private bool redIsOn;

	public float moveSpeed = 1f;

	private float moveSpeedDoubler = 1f;

	private float moveSpeedMultiplier = 2f;

	public float rotateSpeed = 100f;

	public float rotateFactor = 1f;

	private void Start()
	{
		if (target == null)
		{
			// Untargeted shots first aim 4 units ahead and 4 up; targeted ones aim 4 units ahead
			// plus a random 2-unit scatter.
			targetPosition = base.transform.position + base.transform.forward * 4f + Vector3.up * 4f;
			timeToSet_targetPosition = Time.time + 0.6f;
			StartCoroutine("ToRandomPosition");
		}
		else
		{
			targetPosition = base.transform.position + base.transform.forward * 4f + Random.onUnitSphere * 2f;
			timeToSet_targetPosition = Time.time + 0.9f;
			StartCoroutine("ToPlayer");
		}
	}

	private void Update()
	{
		lifeTime += Time.deltaTime;
		// Once the head-start time passes or the point is reached within 0.1 units, the aim
		// switches to the real goal and is refreshed every frame after that.
		if (Time.time > timeToSet_targetPosition || Vector3.Distance(targetPosition, base.transform.position) < 0.1f)
		{
			if (target == null)
			{
				targetPosition = destination;
			}
			else
			{
				targetPosition = target.position + targetOffset;
			}
		}
		Vector3 a = targetPosition - base.transform.position;
		// Steering is frozen by aiming straight ahead after 3 seconds of life, or during a window
		// opened by ToPlayer, unless the projectile is diving on a marked point;
		// timeToSet_toDirection starts at 0, so no window exists at first.
		if (!isAccurateBombard && (lifeTime > 3f || Time.time < timeToSet_toDirection))
		{
			a = base.transform.forward;
		}
		Quaternion quaternion = Quaternion.LookRotation(a);
		float num = Quaternion.Angle(base.transform.rotation, quaternion);
		num = Mathf.Min(90f, num);
		// The angle error, clamped to 90 degrees, becomes a speed factor from 1 down to 0.46; for
		// example, 45 degrees gives 1 - 0.27 = 0.73.
		num *= 0.006f;
		float num2 = 1f - num;
		// The turn rate falls by 30 degrees per second of life, so with the default of 100 it
		// reaches zero near 3.3 seconds; the dive uses double rotateSpeed instead.
		float num3 = rotateSpeed - lifeTime * 30f;
		if (isAccurateBombard)
		{
			num3 = rotateSpeed * 2f;
		}
		if (num2 < rotateFactor)
		{
			base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, quaternion, num3 * Time.deltaTime);
		}
		else
		{
			// While aligned, the doubler gains 1.1 per second, capped at 1.5, against the constant
			// decay of 1 per second below, a net gain of 0.1 per second; while turning it sinks
			// back to 1.
			moveSpeedDoubler += Time.deltaTime * 1.1f;
			if (moveSpeedDoubler > 1.5f)
			{
				moveSpeedDoubler = 1.5f;
			}
		}
		moveSpeedDoubler -= Time.deltaTime * 1f;
		if (moveSpeedDoubler < 1f)
		{
			moveSpeedDoubler = 1f;
		}
		// The multiplier starts at 2 and drops to 1 within 0.5 seconds; during a dive,
		// ToRandomPosition adds 4 per second after this, a net gain of 2 per second.
		moveSpeedMultiplier -= Time.deltaTime * 2f;
		if (moveSpeedMultiplier < 1f)
		{
			moveSpeedMultiplier = 1f;
		}
		base.transform.Translate(Vector3.forward * moveSpeed * moveSpeedDoubler * moveSpeedMultiplier * num2 * Time.deltaTime);
		// A targeted shot shows its red child once it has lived over 1 second and is less than 0.6
		// units above the target; an untargeted shot deletes that child on its first frame.
		if (!redIsOn)
		{
			if (target != null)
			{
				if (lifeTime > 1f)
				{
					float num4 = base.transform.position.y - target.position.y;
					if (num4 < 0.6f)
					{
						base.transform.Find("red").gameObject.SetActive(true);
						redIsOn = true;
					}
				}
			}
			else
			{
				UnityEngine.Object.Destroy(base.transform.Find("red").gameObject);
				redIsOn = true;
			}
		}
		if (base.transform.position.magnitude > 20f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private IEnumerator ToPlayer()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(1.1f, 2.1f));
			// The freeze window grows with age: at 2 seconds of life it lasts 0.8 seconds.
			timeToSet_toDirection = Time.time + 0.4f * lifeTime;
			targetOffset = Random.insideUnitSphere * 1f;
		}
	}

	private IEnumerator ToRandomPosition()
	{
		yield return new WaitForSeconds(0.5f);
		isAccurateBombard = true;
		rotateFactor = 1f;
		// Copying y into z lays the 2D offset on the horizontal plane; the leftover y disappears
		// when the height is set to 0 below.
		Vector3 randomPosition = (Vector3)Random.insideUnitCircle * 4f;
		randomPosition.z = randomPosition.y;
		randomPosition = theOne.oneThis.oneShooterRoot.myTransform.position + randomPosition;
		randomPosition.y = 0f;
		destination = randomPosition;
		// Copies of entries 11 and 12 of the shared gos array are placed 1 unit above the chosen
		// destination.
		GameObject effect_warningB = UnityEngine.Object.Instantiate(theOne.oneThis.gos[11], destination + Vector3.up * 1f, theOne.oneThis.gos[11].transform.rotation) as GameObject;
		effect_warningB.GetComponent<SimpleFollow>().enabled = false;
		effect_warningB.transform.localScale *= 0.8f;
		effect_warningB.SetActive(true);
		GameObject effect_warningRangeB = UnityEngine.Object.Instantiate(theOne.oneThis.gos[12], destination + Vector3.up * 1f, theOne.oneThis.gos[12].transform.rotation) as GameObject;
		effect_warningRangeB.GetComponent<Effect_warningRange>().warningRange = 2.4f;
		effect_warningRangeB.GetComponent<Effect_warningRange>().allDuration = 1f;
		effect_warningRangeB.SetActive(true);
		// Keeps running until the projectile is destroyed, raising the speed multiplier every
		// frame.
		while (true)
		{
			moveSpeedMultiplier += Time.deltaTime * 4f;
			yield return null;
		}
	}
}
