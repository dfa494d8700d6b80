using UnityEngine;

public class CameraZoomIn : MonoBehaviour {

	public float targetFOV = 20.0f;
	public float Speed = 1.0f;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Narrows the view by Speed degrees per second until it reaches targetFOV.
		if (camera.fieldOfView > targetFOV)
			camera.fieldOfView -= Speed*Time.deltaTime;
	}
}
