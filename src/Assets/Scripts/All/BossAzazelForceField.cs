/*
 * Runs a force field that drifts forward, grows, hurts the player on contact and reflects gun
 * shots toward the player. StartDo runs Do. For 8 s, Do keeps the trigger collider on while
 * moving, scaling and spinning the renderer child. Do then shrinks the field to zero over 0.4 s
 * and destroys it. FixedUpdate makes the renderer jitter only while the collider is on.
 */
using UnityEngine;
using System.Collections;

public class BossAzazelForceField : MonoBehaviour {

	Gun myGun;
	Transform myRendererChild;
	shooterRoot shrt;

	void Start () {
		myGun = GetComponentInChildren<Gun>();
		myRendererChild = transform.Find("renderer");
		shrt = theOne.oneThis.oneShooterRoot;
	}

	public void StartDo () {
		StartCoroutine("Do");
	}

	IEnumerator Do () {
		collider.enabled = true;

		float moveSpeedMax = 8.0f;
		float moveSpeed = moveSpeedMax;
		float duration_moveSpeed = 1.0f;

		float sizeMax = 4.0f;
		float duration_size = 2.0f;

		float duration = 8.0f;

		float f = 0.0f;
		while (f < duration) {
			
			// The speed drops from 9.9 to 1.9 over the first second. For example, at f = 0.5 it is
			// 1.9 + 8 × 0.5 = 5.9.
			float factor = Mathf.Min(f / duration_moveSpeed, 1.0f); // slow down
			moveSpeed = 1.9f + moveSpeedMax * (1.0f - factor);
			transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
			
			factor = Mathf.Min(f / duration_size, 1.0f); // slow grow 
			// The scale grows from 0.8 to 4.8 over the first 2 s.
			transform.localScale = Vector3.one * (0.8f + sizeMax * factor);
			
			float rotateSpeed = 10.0f;
			myRendererChild.Rotate(Vector3.up, rotateSpeed * 100 * Time.deltaTime);
			
			yield return null;
			f += Time.deltaTime;
		}

		collider.enabled = false;
		
		duration = 0.4f;
		f = 0.0f;
		while (f < duration) {
			
			transform.localScale = Vector3.one * (0.8f + sizeMax) * (1.0f - f / duration);
			
			float rotateSpeed = 10.0f;
			myRendererChild.Rotate(Vector3.up, rotateSpeed * -100 * Time.deltaTime);
			
			yield return null;
			f += Time.deltaTime;
		}
		
		Destroy(gameObject);
	}

	void FixedUpdate () {
		if (collider.enabled) {
			if (transform.localScale.x <= 0.0f) {
				Debug.Log("error");
				return;
			}
			// The jitter is divided by the field's scale, so it stays about the same in world
			// size. At scale 4.8 it is ±0.0125.
			myRendererChild.localScale = Vector3.one * (1.0f + Random.Range(-0.06f, 0.06f) / transform.localScale.x);
		}
	}

	void HitByGun (Gun thisGun) {
		GetComponent<AudioSource>().Play();

		Vector3 tempPoint = thisGun.tempRaycastHit.point;
		myGun.transform.position = tempPoint;

		Vector3 toTarget = shrt.myTransform.position;
		// The aim is scattered inside a sphere whose radius is 40% of the distance to the player,
		// capped at 4. For example, at 5 units away the radius is 2.
		float tempMaxRandom = Mathf.Min(Vector3.Distance(tempPoint, toTarget) * 0.4f, 4);
		toTarget += Random.insideUnitSphere * tempMaxRandom;

		Ray myRay = new Ray(tempPoint, toTarget - tempPoint);
		RaycastHit myHit;
		Physics.Raycast(myRay, out myHit, 100, theOne.oneThis.layerMasks[6].value);

		myGun.ShootOfReflect(myHit);
	}

	void HitByExplosion () {

	}

	void OnTriggerEnter (Collider thisCollider) {
		if (thisCollider == shrt.collider) {
			float tDamageModify = BossAzazel.oneThis.damage_forceField;
			// The damage value comes from the boss.
			shrt.StartHit(transform.position, 2, tDamageModify - 1.0f, tDamageModify);
		}
	}
}
