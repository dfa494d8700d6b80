/*
 * Holds the speed, height, turn and attack settings for one waypoint, and at Start gathers the
 * breakpoints and soundpoints beneath it; the warning fish reads wannaSpeed, rotatingMultiplier
 * and theSPs when it arrives here.
 */
using UnityEngine;

public class Leviathan_waypoint : MonoBehaviour
{
	public bool mustHowl;
	public float attackPower;
	public float wannaSpeed;
	public float wannaPositionY;
	public float rotatingMultiplier;
	internal Leviathan_breakpoint[] theBPs;
	internal Leviathan_soundpoint[] theSPs;

	void Start()
	{
		theBPs = GetComponentsInChildren<Leviathan_breakpoint>();
		theSPs = GetComponentsInChildren<Leviathan_soundpoint>();
	}
}
