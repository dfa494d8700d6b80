/*
 * Aims one of the boss's eyes at its targeter transform and fires lasers along that aim.
 * LateUpdate turns the eye so that its -right axis points at the targeter, which is the axis
 * FocusPoint raycasts along. When the eye is idle, Update parks the targeter near the boss's
 * shared centre target. The ThinLaser and BigLaser coroutines clear focusIsIdle and move the
 * targeter themselves. The centre eye never runs thin lasers or SetAttack. The other eyes fire
 * thin lasers at random intervals while the boss allows it.
 */
using UnityEngine;
using System.Collections;

public class BossAzazelEye : MonoBehaviour {

	LineRenderer myLineRenderer;
	TrailRenderer myTrailRenderer;

	public Transform myTargeter;
	public LayerMask layerMask;

	bool isAttacking;

	public GameObject effect0;

	void Start () {
		myLineRenderer = GetComponent<LineRenderer>();
		myTrailRenderer = myTargeter.GetComponent<TrailRenderer>();

		timeMinMax_ThinLaser = new Vector2(4.1f, 6.1f);

		SetAttack(false);
	}

	bool focusIsIdle = true;

	void LateUpdate () {
		Quaternion q0 = transform.rotation;
		// After LookAt, a 90-degree turn about the up axis makes -right point at the target.
		transform.LookAt(myTargeter.position);
		transform.Rotate(Vector3.up * 90);
		Quaternion q1 = transform.rotation;

		// modify
		if (response < 999) { // 999 : means no modify, Immediate
			transform.rotation = Quaternion.RotateTowards(q0, q1, response * Time.deltaTime);
		}

	}

	internal float timeTo_ThinLaser;
	internal Vector2 timeMinMax_ThinLaser;

	public bool isCenter;

	public float response = 999.0f;

	void Update () {
		if ( ! isCenter) {
			// The timer is rescheduled even when thin lasers are off, so a laser starts only on
			// the first expiry after the boss enables them.
			if (Time.time > timeTo_ThinLaser) {
				timeTo_ThinLaser = Time.time + Random.Range(timeMinMax_ThinLaser.x, timeMinMax_ThinLaser.y);

				if (BossAzazel.oneThis.isThinLaserOn) {
					StartCoroutine("ThinLaser");
				}
			}
		}

		if (isAttacking) {
			Vector3 focusPoint = FocusPoint();
			// A zero result means the raycast missed, so the line and effect are left where they
			// were.
			if (focusPoint != Vector3.zero) {

				if (effect0 != null) {
					effect0.transform.position = focusPoint;
				}

				myLineRenderer.SetPosition(0, transform.position);
				myLineRenderer.SetPosition(1, focusPoint);
			}
		}

		if (focusIsIdle) {
			// close with center
			Vector3 targetP = BossAzazel.oneThis.centerHLC.target;
			float tDistance = Vector3.Distance(transform.position, targetP);
			Vector3 tDirect = (transform.parent.up - transform.parent.right).normalized;
			Vector3 tPosition = transform.position + tDirect * tDistance;
			myTargeter.position = Vector3.Lerp(tPosition, targetP, 0.4f);
		}
	}

	void SetAttack (bool onOff) {
		// Returning early keeps isAttacking false for the centre eye, so Update never draws its
		// line.
		if (isCenter) {
			return;
		}

		if (onOff) {
			myLineRenderer.enabled = true;
			// Both line ends start at the eye, so no old segment shows before the first Update.
			myLineRenderer.SetPosition(0, transform.position);
			myLineRenderer.SetPosition(1, transform.position);
			if (myTrailRenderer != null) {
				myTrailRenderer.enabled = true;
			}
			if (effect0 != null) {
				effect0.particleSystem.Play();
			}
		} else {
			myLineRenderer.enabled = false;
			if (myTrailRenderer != null) {
				myTrailRenderer.enabled = false;
			}
			if (effect0 != null) {
				effect0.particleSystem.Stop();
			}
		}

		isAttacking = onOff;
	}

	public Vector3 FocusPoint () {
		RaycastHit myHit;
		// The ray is 40 units long, goes along -right, and hits only the layers in layerMask.
		if (Physics.Raycast(transform.position, -transform.right, out myHit, 40.0f, layerMask.value)) {
			return myHit.point;
		}
		return Vector3.zero;
	}

	public void StartBigLaser () {
		StartCoroutine(BigLaser());
	}

	IEnumerator BigLaser () {
		Transform herTransform = theOne.oneThis.oneShooterRoot.myTransform;
		focusIsIdle = false;
		float responseTemp = response;
		response = 40.0f;

		Vector3 herPosition = herTransform.position;
		herPosition.y = 0;
		// The targeter's offset is 0.9 × the player's horizontal distance from the world origin,
		// capped at 9. For example, 8 units gives 7.2.
		float distance = Mathf.Min(herPosition.magnitude * 0.9f, 9.0f);

		myTargeter.position = herTransform.position - theOne.oneThis.oneShooterRoot.DirectionToPlayer(transform.position) * distance;
		bool isOn = false;
		float duration = 9.0f;
		float f = 0.0f;
		while (f < duration) {
			// The targeter crawls toward the player at 2 units per second, or at 3 when the boss
			// is within 4 units.
			if (BossAzazel.oneThis.distanceToPlayer < 4.0f) {
				myTargeter.position = Vector3.MoveTowards(myTargeter.position, herTransform.position, 3.0f * Time.deltaTime);
			} else {
				myTargeter.position = Vector3.MoveTowards(myTargeter.position, herTransform.position, 2.0f * Time.deltaTime);
			}

			// After 1 s, the eye snaps to its target and the big-laser object is activated, which
			// starts its own sequence.
			if ( ! isOn && f > 1.0f) {
				isOn = true;
				response = 999.0f;
				BossAzazelBigLaser.oneThis.gameObject.SetActive(true);
			}
			yield return null;
			f += Time.deltaTime;
		}

		focusIsIdle = true; // reset

		response = responseTemp;
	}

	IEnumerator ThinLaser () {
		Vector3 positionA = theOne.oneThis.oneShooterRoot.myTransform.position;
		positionA.y = 0;
		positionA += BossAzazel.RandomDirection() * 8;

		// The integer overload of Random.Range is used here, so the aim is offset by 1 to 4 units.
		Vector3 direction = theOne.SetDirection(theOne.oneThis.oneShooterRoot.myTransform.position + BossAzazel.RandomDirection() * Random.Range(1, 5) - positionA, true);
		focusIsIdle = false;
		myTargeter.position = positionA;

		myTargeter.GetComponent<AudioSource>().Play();

		yield return new WaitForSeconds(0.1f);
		SetAttack(true);

		bool isDone = false;
		float duration = 1.0f;
		float f = 0.0f;
		while (f < duration) {
			// The sweep speed grows by 60 units per second each second and reaches its cap of 30
			// at f = 0.5.
			float tSpeed = f * 60;
			if (tSpeed > 30.0f) {
				tSpeed = 30.0f;
			}
			myTargeter.Translate(direction * tSpeed * Time.deltaTime, Space.World);

			if ( ! isDone && f > 0.8f) {
				StartCoroutine(LaserTrailExplosion(positionA + Vector3.up * 0.2f, direction));
				isDone = true;
			}
			yield return null;
			f += Time.deltaTime;
		}

		// The line is hidden after the sweep, but the trail and effect stay on for 2 more seconds
		// until SetAttack(false).
		myLineRenderer.enabled = false;

		yield return new WaitForSeconds(2.0f);
		focusIsIdle = true;

		SetAttack(false);
	}

	IEnumerator LaserTrailExplosion (Vector3 positionA, Vector3 direction) {
		GameObject laserTrailExplosion = Instantiate(BossAzazel.oneThis.laserTrailExplosion0, positionA, Quaternion.LookRotation(direction)) as GameObject;
		laserTrailExplosion.SetActive(true);
		// The child is detached so it stays where it spawned while the parent moves on at 20 units
		// per second for 2 s.
		laserTrailExplosion.transform.Find("realProjectile").parent = null;
		float duration = 2.0f;
		float f = 0.0f;
		while (f < duration) {
			laserTrailExplosion.transform.Translate(direction * 20 * Time.deltaTime, Space.World);
			yield return null;
			f += Time.deltaTime;
		}
	}
}
