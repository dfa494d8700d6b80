using UnityEngine;
using System.Collections;

// Faces the main camera and spins about the view axis at rotateSpeedZ (degrees per second).
public class simpleRotateBillboard : MonoBehaviour {

	public float rotateSpeedZ;

	float angleZ;

	void LateUpdate () {
		angleZ += rotateSpeedZ * Time.deltaTime;
		angleZ %= 360f;

		Camera mainCamera = Camera.main;
		if(mainCamera == null){
			transform.Rotate(0f, 0f, rotateSpeedZ * Time.deltaTime);
			return;
		}

		transform.rotation = mainCamera.transform.rotation * Quaternion.Euler(0f, 0f, angleZ);
	}
}
