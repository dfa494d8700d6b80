using UnityEngine;
using System.Collections;

// Keeps its object on theTarget, facing the main camera and spinning about the view axis (the lock-on rings of BossSylus).
// With no target it stays where it is.
public class SimpleFollowBillboardRotate : MonoBehaviour {

	public Transform theTarget;
	public float rotateSpeedZ = 90f;

	float angleZ;

	void LateUpdate () {
		if(theTarget != null){
			transform.position = theTarget.position;
		}

		angleZ += rotateSpeedZ * Time.deltaTime;
		angleZ %= 360f;

		Camera mainCamera = Camera.main;
		if(mainCamera != null){
			transform.rotation = mainCamera.transform.rotation * Quaternion.Euler(0f, 0f, angleZ);
		}else{
			transform.Rotate(0f, 0f, rotateSpeedZ * Time.deltaTime);
		}
	}
}
