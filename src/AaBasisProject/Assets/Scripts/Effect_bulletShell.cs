/*
 * Gives a shell a random spin and upward kick when enabled, and turns on its collider only once it
 * has fallen clear.
 */
using UnityEngine;
using System.Collections;

public class Effect_bulletShell : MonoBehaviour {

	float startY;

	void OnEnable () {
		startY = transform.position.y;

		// The integer Range yields -1, 0 or 1, so the spin speed spans -2000 to 2000.
		GetComponent<simpleRotate>().rotateSpeedZ = (Random.value -0.5f) *2000f + Random.Range(-1,2) *1000;

		Vector3 vec = new Vector3(Random.value *4f -2f, Random.value *3f +1f, Random.value *4f -2f);
		rigidbody.AddForce(vec, ForceMode.VelocityChange);

		StartCoroutine("WaitCollider");
	}

	IEnumerator WaitCollider () {

		yield return new WaitForSeconds(0.6f);

		// Waits until the shell is 1 unit below its start height, after a fixed 0.6 s.
		while(startY -1f < transform.position.y){
			yield return null;
		}

		GetComponent<CapsuleCollider>().enabled = true;
	}
}
