using UnityEngine;
using System.Collections;

// On the fire-bat's flame particles (its m_pFireParticle): the particles that reach the player burn him for the damage
// its owner gave (SetDM: damageMin, give or take damageRandom), once every hitInterval at most.
public class JHFireBat_FireCollision : MonoBehaviour {

	public float hitInterval = 0.5f;

	float damageMin;
	float damageRandom;
	float timeToHit;

	public void SetDM (float damageMin, float damageRandom) {
		this.damageMin = damageMin;
		this.damageRandom = damageRandom;
	}

	void OnParticleCollision (GameObject other) {
		shooterRoot shrt = other.GetComponent<shooterRoot>();
		// timeToHit starts at 0, so the first particle to land hits at once.
		if (shrt == null || Time.time < timeToHit) return;

		// damageMin 10, damageRandom 3: a hit between 7 and 14.
		shrt.StartHit(transform.position, 1, 0f, damageMin + Random.Range(damageRandom * -1f, damageRandom + 1f));
		timeToHit = Time.time + hitInterval;
	}
}
