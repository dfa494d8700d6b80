using UnityEngine;
using System.Collections;

// A spot that settles at a random place within radius (on the ground plane) of where it was put, once, when the stage starts.
// Mobs use these spots as random places to appear at.
public class SimpleRandomLocate : MonoBehaviour {

	public float radius = 1.0f;

	void Start () {
		float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		float distance = radius * Mathf.Sqrt(Random.value);

		transform.position += new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);
	}
}
