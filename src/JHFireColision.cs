using UnityEngine;
using System.Collections;

// The reach of the fire-bat's flame, a trigger volume in front of it (its m_pColision). Enter binds the fire-bat and its
// flame particles; Attack lights the flame at a target, and while it burns the target inside the volume is hit every
// hitInterval (damageMin, give or take damageRandom); End puts the flame out.
public class JHFireColision : MonoBehaviour {

	public float hitInterval = 0.5f;

	Mob owner;
	ParticleSystem fire;
	shooterRoot target;
	float damageMin;
	float damageRandom;
	bool isAttacking;
	float timeToHit;

	public void Enter (Mob thisMob) {
		owner = thisMob;
		fire = thisMob.GetComponentInChildren<JHFireBat_FireCollision>().particleSystem;
	}

	// called again at each step of the attack: the flame goes on burning
	public void Attack (shooterRoot target, float damageMin, float damageRandom) {
		this.target = target;
		this.damageMin = damageMin;
		this.damageRandom = damageRandom;
		// Repeat calls only swap target and damage; the flame is started once per burn.
		if (!isAttacking) {
			isAttacking = true;
			fire.Play();
		}
	}

	public void End () {
		isAttacking = false;
		// the fire-bat's first AI step ends the attack before its Start binds it (Enter)
		if (fire != null) fire.Stop();
	}

	void OnTriggerStay (Collider other) {
		// Only the collider carrying the Attack target's shooterRoot is hit, at most once per
		// hitInterval. The push comes from the fire-bat, not from the volume.
		if (!isAttacking || Time.time < timeToHit || other.GetComponent<shooterRoot>() != target) return;

		target.StartHit(owner.transform.position, 1, 0f, damageMin + Random.Range(damageRandom * -1f, damageRandom + 1f));
		timeToHit = Time.time + hitInterval;
	}
}
