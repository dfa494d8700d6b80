using UnityEngine;
using System.Collections;

// Spins its object about its own axes, in degrees per second.
public class simpleRotate : MonoBehaviour {

	public float rotateSpeedX;
	public float rotateSpeedY;
	public float rotateSpeedZ;

	void Update () {
		transform.Rotate(rotateSpeedX * Time.deltaTime, rotateSpeedY * Time.deltaTime, rotateSpeedZ * Time.deltaTime);
	}
}
