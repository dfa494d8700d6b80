using UnityEngine;
using System.Collections;

// Keeps its object on theTarget plus offset, facing the main camera (a marker sprite over a body part).
public class SimpleFollowBillboard : MonoBehaviour {

	public Transform theTarget;
	public Vector3 offset;

	void LateUpdate () {
		if(theTarget != null){
			transform.position = theTarget.position + offset;
		}

		Camera mainCamera = Camera.main;
		if(mainCamera != null){
			transform.rotation = mainCamera.transform.rotation;
		}
	}
}
