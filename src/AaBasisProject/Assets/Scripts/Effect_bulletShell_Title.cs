/*
 * Kicks a title-screen shell gently upward, with x and z in ±1 and y in 2 to 4, and gives it a
 * spin of -2000 to 2000.
 */
using UnityEngine;

public class Effect_bulletShell_Title : MonoBehaviour {

	void OnEnable () {
		GetComponent<simpleRotateDown>().rotateSpeedZ = (Random.value -0.5f) *2000f + Random.Range(-1,2) *1000;

		Vector3 vec = new Vector3(Random.value *2f -1f, Random.value *2f +2f, Random.value *2f -1f);
		rigidbody.AddForce(vec, ForceMode.VelocityChange);
	}
}
