using UnityEngine;
using System.Collections;

// A fence that a mob's melee knocks: the blow pushes it loose and it clatters.
public class MovableOb_fence : MonoBehaviour {

	public void MeleeHitMe (Vector3 pushingVector) {
		Rigidbody myRigidbody = rigidbody;
		if(myRigidbody != null){
			// A kinematic body ignores forces, so it is freed before the impulse.
			myRigidbody.isKinematic = false;
			myRigidbody.AddForce(pushingVector, ForceMode.Impulse);
		}

		if(audio != null){
			audio.volume = 1;
			audio.Play();
		}
	}
}
