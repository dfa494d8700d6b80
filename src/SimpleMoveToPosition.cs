using UnityEngine;
using System.Collections;

// While enabled, moves its object toward toPosition at moveSpeed (units per second) and stays there.
public class SimpleMoveToPosition : MonoBehaviour {

	public Vector3 toPosition;
	public float moveSpeed = 1.0f;

	void Update () {
		// MoveTowards never overshoots, so the object stops exactly on toPosition.
		transform.position = Vector3.MoveTowards(transform.position, toPosition, moveSpeed * Time.deltaTime);
	}
}
