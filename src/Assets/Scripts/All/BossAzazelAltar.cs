/*
 * Throws the altar apart by launching each piece away from the altar's centre with a random
 * velocity, after an initial delay. Start picks one of two modes: it animates the assigned chain
 * rigidbodies if there are any, and otherwise it animates the box objects. Both modes start one
 * DoDo coroutine per piece, and each coroutine waits its own random time between 0 and
 * randomDelayMax. In box mode, Do also adds and later removes the colliders and rigidbodies of the
 * boxes, so the debris ends up frozen in place.
 */
using UnityEngine;
using System.Collections;

public class BossAzazelAltar : MonoBehaviour {

	public GameObject[] boxs;
	public Rigidbody[] chains;

	public bool AutoStart = true;

	public float delayA = 1.0f;
	public float delayB = 1.0f;
	public float delayC = 1.0f;

	public float forceMin;
	public float forceMax;

	public float randomDelayMax;

	public GameObject effect_bang0;

	void Start () {
		if ( ! AutoStart) {
			return;
		}
		if (chains.Length > 0) {
			StartCoroutine(DoB());
		} else {
			StartCoroutine(Do());
		}
	}
	IEnumerator Do () {
		// When no boxes are assigned, every direct child of the altar becomes a box.
		if (boxs.Length == 0) {
			boxs = new GameObject[transform.childCount];
			for (int i = 0; i < transform.childCount; i ++) {
				boxs[i] = transform.GetChild(i).gameObject;
			}
		}

		yield return new WaitForSeconds(delayA);

		// Colliders are added before any rigidbody, so the boxes collide with each other and the
		// floor as soon as they are launched.
		foreach (GameObject box in boxs) {
			box.AddComponent<BoxCollider>();
		}

		GetComponent<AudioSource>().Play();
		for (int i = 0; i < boxs.Length; i ++) {
			StartCoroutine(DoDo(i, Random.Range(0, randomDelayMax)));
		}
		// delayB is counted from when the per-box coroutines start, not from each box's own random
		// launch time.
		yield return new WaitForSeconds(delayB);
		foreach (GameObject box in boxs) {
			// Removing the rigidbodies stops the physics, so the boxes stay wherever they have
			// come to rest.
			Destroy(box.rigidbody);
		}
		yield return new WaitForSeconds(delayC);
		foreach (GameObject box in boxs) {
			Destroy(box.collider);
		}
	}
	IEnumerator DoB () {
		yield return new WaitForSeconds(delayA);
		for (int i = 0; i < chains.Length; i ++) {
			StartCoroutine(DoDo(i, Random.Range(0, randomDelayMax)));	
		}
	}
	/// <summary>
	/// number indexes chains when chains is non-empty, and boxs otherwise.
	/// </summary>
	public IEnumerator DoDo (int number, float delay) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		if (chains.Length > 0) {

			Vector3 direction = theOne.SetDirection(chains[number].transform.position - transform.position, true);
			if (effect_bang0 != null) {
				// The effect appears 1.6 units back along the direction, on the altar side of the
				// chain.
				GameObject effect = Instantiate(effect_bang0, chains[number].transform.position - direction * 1.6f, Quaternion.identity) as GameObject;
				effect.SetActive(true);
			}
			yield return new WaitForSeconds(0.4f);
			chains[number].isKinematic = false;
			chains[number].useGravity = true;
			// VelocityChange applies the random speed directly, ignoring the chain's mass.
			chains[number].AddForce(direction * Random.Range(forceMin, forceMax), ForceMode.VelocityChange);

		} else {

			GameObject box = boxs[number];
			box.AddComponent<Rigidbody>();
			Vector3 direction = theOne.SetDirection(box.transform.position - transform.position, true);
			box.rigidbody.AddForce(direction * Random.Range(forceMin, forceMax), ForceMode.VelocityChange);
			if (effect_bang0 != null) {
				// The box's launch effect appears at a random spot 3.1 to 5.1 units from the altar
				// centre, not at the box.
				Vector3 position = transform.position + BossAzazel.RandomDirection() * Random.Range(3.1f, 5.1f);
				GameObject effect = Instantiate(effect_bang0, position, Quaternion.identity) as GameObject;
				effect.SetActive(true);
			}
			yield return new WaitForSeconds(1.0f);

			if (effect_bang0 != null) {
				Vector3 position = box.transform.position - Vector3.up * 2.0f;
				GameObject effect = Instantiate(effect_bang0, position, Quaternion.identity) as GameObject;
				effect.SetActive(true);
			}
		}
	}
}
