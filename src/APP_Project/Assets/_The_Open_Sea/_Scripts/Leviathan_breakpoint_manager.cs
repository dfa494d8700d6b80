/*
 * Collects every Leviathan_breakpoint on this object and its children into theBPs at Start.
 */
using UnityEngine;

public class Leviathan_breakpoint_manager : MonoBehaviour
{
	public Leviathan_breakpoint[] theBPs;

	void Start()
	{
		theBPs = GetComponentsInChildren<Leviathan_breakpoint>();
	}
}
