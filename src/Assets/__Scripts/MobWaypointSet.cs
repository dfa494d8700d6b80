/*
 * Collects the direct children as waypoints in hierarchy order during Awake and returns a
 * waypoint's position by index.
 */
using UnityEngine;

public class MobWaypointSet : MonoBehaviour 
{
	internal Transform[] waypoints;
	

	void Awake()
	{
		waypoints = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; ++i ) {
			waypoints[i] = transform.GetChild(i);
		}
	}
	
	public Vector3 WaypointPosition(int number)
	{
		return waypoints[number].position;
	}
}
