using UnityEngine;
using System.Collections;

// Spins its object about its own Z axis at rotateSpeedZ (degrees per second), the spin running down as time goes.
public class simpleRotateDown : MonoBehaviour {

	public float rotateSpeedZ;

	float slowDownPerSecond = 1.0f;

	void Update () {
		transform.Rotate(0f, 0f, rotateSpeedZ * Time.deltaTime);

		rotateSpeedZ = Mathf.Lerp(rotateSpeedZ, 0f, slowDownPerSecond * Time.deltaTime);
	}
}
