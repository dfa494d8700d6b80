/*
 * Forwards every trigger contact on this cube to its parent BossPang's Collide handler.
 */
using UnityEngine;

public class BossPangCube : MonoBehaviour
{
	void OnTriggerEnter(Collider thisCollider)
	{
		// Requires the direct parent to carry a BossPang component.
		transform.parent.GetComponent<BossPang>().Collide(thisCollider);
	}
}
