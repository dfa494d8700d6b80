/*
 * Static access point that collects the Leviathan_waypoints on this object and its children, in
 * hierarchy order, at Awake and clears its static reference when destroyed.
 */
using UnityEngine;

public class Leviathan_waypoint_manager : MonoBehaviour
{
	public static Leviathan_waypoint_manager oneThis;
	public Leviathan_waypoint[] theWPs;
	void Awake()
	{
        oneThis = this;
        theWPs = GetComponentsInChildren<Leviathan_waypoint>();
	}

    void OnDestroy()
    {
        oneThis = null;
    }
}
