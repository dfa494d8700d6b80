using UnityEngine;
using System.Collections;

// Swings its object (a set of lights) about an axis that changes at random, at RotationSpeed (1 = a full chaos of 90 degrees
// per second); Stop lets the swing run down and come to rest.
public class LightChaos : MonoBehaviour {

	public bool Stop;
	public float RotationSpeed;

	float degreesPerSecond = 90.0f;
	float currentSpeed;
	Vector3 rotateAxis = Vector3.up;
	float timeToChangeAxis;

	void Update () {
		float wantedSpeed = Stop ? 0f : RotationSpeed;
		currentSpeed = Mathf.MoveTowards(currentSpeed, wantedSpeed, Time.deltaTime);
		if(currentSpeed == 0f) return;

		if(Time.time >= timeToChangeAxis){
			rotateAxis = Random.onUnitSphere;
			timeToChangeAxis = Time.time + Random.Range(0.5f, 2.0f);
		}

		transform.Rotate(rotateAxis, currentSpeed * degreesPerSecond * Time.deltaTime, Space.World);
	}
}
