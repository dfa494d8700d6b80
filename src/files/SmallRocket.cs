using UnityEngine;
using System.Collections;

// Mob_Dog's small missile: it flies straight ahead at speed and blows up (an Explosion made from explosionGO0:
// damageOf1st within radiusOf1st of the blast, damageOf2nd out to radiusOf2nd) at the first thing in its way, the
// player or anything else, or in the air after reach metres. A smoke trail (SelfDestroyInTime) is left to fade.
public class SmallRocket : MonoBehaviour {

	public GameObject explosionGO0;
	public float speed = 8f;
	public float reach = 20f;
	public float radius = 1.4f;
	public float radiusOf1st = 0.7f;
	public float radiusOf2nd = 2f;
	public float damageOf1st;
	public float damageOf2nd;

	float flown;
	bool isDid;

	void FixedUpdate () {
		if (isDid) return;

		float step = speed * Time.fixedDeltaTime;
		RaycastHit hit;
		// a ray starting inside the rocket's own collider does not see it
		if (Physics.Raycast(transform.position, transform.forward, out hit, step)) {
			shooterRoot shrt = theOne.oneThis.oneShooterRoot;
			// the player cannot be hurt just now: it flies through him
			if (hit.collider != shrt.collider || !(shrt.isImmortal || shrt.Inv)) {
				Do(hit.point);
				return;
			}
		}

		transform.position += transform.forward * step;
		flown += step;
		if (flown >= reach) Do(transform.position);
	}

	void Do (Vector3 position) {
		isDid = true;

		GameObject explosionGO = Instantiate(explosionGO0, position, transform.rotation) as GameObject;
		Explosion explosion = explosionGO.GetComponent<Explosion>();
		explosion.GetComponent<SimpleFollow>().enabled = false;
		explosion.Set(0f, 10f, damageOf2nd, damageOf1st, radius, radiusOf1st, 2f, 0.3f, false, radiusOf2nd);
		explosionGO.SetActive(true);
		explosion.JustDoIt();

		foreach (SelfDestroyInTime trail in GetComponentsInChildren<SelfDestroyInTime>()) {
			trail.transform.parent = null;
			trail.enabled = true;
		}

		Destroy(gameObject);
	}
}
