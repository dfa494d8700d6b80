using UnityEngine;
using System.Collections;

// Keeps its object on theTarget plus offset: at once when smoothFollow is 0 or less, else easing in (smoothFollow per second).
// When the target is destroyed it lets go and disables itself, so the effects riding on it know they are left behind;
// with no target set yet it just waits.
public class SimpleFollow : MonoBehaviour {

	public Transform theTarget;
	public Vector3 offset;
	public float smoothFollow;

	void LateUpdate () {
		if(theTarget == null){
			// The cast to object skips Unity's null override: a destroyed target still holds a
			// reference, while one never set is truly null.
			if((object)theTarget != null){
				enabled = false;
			}
			return;
		}

		Vector3 toPosition = theTarget.position + offset;

		if(smoothFollow <= 0f){
			transform.position = toPosition;
		}else{
			transform.position = Vector3.Lerp(transform.position, toPosition, smoothFollow * Time.deltaTime);
		}
	}
}
