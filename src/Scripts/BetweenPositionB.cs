/*
 * Each LateUpdate, moves this object to the average position of its pivots. For example, pivots at
 * (0,0,0) and (2,4,0) give (1,2,0).
 */
using UnityEngine;

public class BetweenPositionB : MonoBehaviour {
	public Transform[] pivots;

	void LateUpdate () {
		Vector3 pivotTotalVector = Vector3.zero;
		for(int i = 0; i < pivots.Length; i++)
		{
			pivotTotalVector += pivots[i].position;
		}
		pivotTotalVector /= pivots.Length;
		transform.position = pivotTotalVector;
	}
}
