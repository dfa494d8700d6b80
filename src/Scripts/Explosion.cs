using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// An explosion effect, made from a prefab and given its values by Set: StartWarnAndDoIt shows the warning mark for
// delayToHit and then blows, JustDoIt blows at once. The blast hurts the player (damageOf1st inside radiusOf1st, else
// damageOf2nd out to radiusOf2nd), tells every other body within radius (HitByExplosion: they take the centre from
// effect_warning and the damages from here), throws the rigidbodies there by throwPower, shakes the screen up to
// maxShaking, tells the object it follows that it blew (ExplodedNow), and goes after destroyTime.
public class Explosion : MonoBehaviour {

	public GameObject effect_warning;	// the mark at the centre, shown while warning
	public int hitTypeAtPlayer = 2;		// shooterRoot.StartHit type: 2 knocks down, 1 a normal hit

	internal float delayToHit;
	internal float throwPower;
	internal float damageOf1st;
	internal float damageOf2nd;
	internal float radius;
	internal float radiusOf1st;
	internal float radiusOf2nd;
	internal float destroyTime;
	internal float maxShaking;
	internal bool isAttackWeek;			// leaves a scorch decal where it blew (callers pass their "mustDecal" here)

	const float shakeDistance = 20f;	// the shaking fades out to nothing at this distance from the player
	const float shakeDuration = 0.4f;

	bool isExploded;

	public void Set (float delayToHit, float throwPower, float damageOf2nd, float damageOf1st, float radius, float radiusOf1st, float destroyTime, float maxShaking, bool isAttackWeek, float radiusOf2nd) {
		this.delayToHit = delayToHit;
		this.throwPower = throwPower;
		this.damageOf2nd = damageOf2nd;
		this.damageOf1st = damageOf1st;
		this.radius = radius;
		this.radiusOf1st = radiusOf1st;
		this.destroyTime = destroyTime;
		this.maxShaking = maxShaking;
		this.isAttackWeek = isAttackWeek;
		this.radiusOf2nd = radiusOf2nd;
	}

	public void StartWarnAndDoIt () {
		StartCoroutine("WarnAndDoIt");
	}

	IEnumerator WarnAndDoIt () {
		effect_warning.SetActive(true);
		yield return new WaitForSeconds(delayToHit);
		JustDoIt();
	}

	public void JustDoIt () {
		if (isExploded) return;
		isExploded = true;
		StopCoroutine("WarnAndDoIt");
		effect_warning.SetActive(false);

		Vector3 center = transform.position;
		shooterRoot shrt = theOne.oneThis.oneShooterRoot;
		SimpleFollow follow = GetComponent<SimpleFollow>();
		Transform source = follow != null ? follow.theTarget : null;

		// the player
		float distanceToPlayer = Vector3.Distance(shrt.myTransform.position, center);
		float damage = 0f;
		if (distanceToPlayer < radiusOf1st) damage = damageOf1st;
		else if (distanceToPlayer < radiusOf2nd) damage = damageOf2nd;
		if (damage > 0f && shrt.StartHit(center, hitTypeAtPlayer, 0f, damage)) {
			shrt.HitExplosion++;
		}

		// the bodies in range: each owner once (a hit body's master), not the player nor what blew up
		List<GameObject> victims = new List<GameObject>();
		List<Rigidbody> thrown = new List<Rigidbody>();
		foreach (Collider hitCollider in Physics.OverlapSphere(center, radius)) {
			Rigidbody body = hitCollider.attachedRigidbody;
			if (body != null && !body.isKinematic && !thrown.Contains(body)) {
				thrown.Add(body);
				body.AddExplosionForce(throwPower, center, radius, 1f, ForceMode.Impulse);
			}

			GameObject victim = body != null ? body.gameObject : hitCollider.gameObject;
			ShootableObject shootable = victim.GetComponent<ShootableObject>();
			if (shootable != null && shootable.myShotMaster != null) victim = shootable.myShotMaster;
			if (victim == shrt.gameObject || (source != null && victim == source.gameObject) || victims.Contains(victim)) continue;
			victims.Add(victim);
		}
		foreach (GameObject victim in victims) {
			victim.SendMessage("HitByExplosion", this, SendMessageOptions.DontRequireReceiver);
		}

		float shaking = maxShaking * Mathf.Clamp01(1f - distanceToPlayer / shakeDistance);
		if (shaking > 0f) {
			shrt.StartCoroutine(shrt.ShakeScreen(shaking, shakeDuration));
		}

		if (isAttackWeek && DecalControl.oneThis != null) {
			DecalControl.oneThis.Do(center, Vector3.down, Vector3.forward);
		}

		if (source != null) {
			source.SendMessage("ExplodedNow", SendMessageOptions.DontRequireReceiver);
		}

		Destroy(gameObject, destroyTime);
	}
}
