/*
 * Wakes each managed mob whose wake number matches triggerNumber, using this trigger's delay and
 * hostility.
 */
using UnityEngine;

public class TriggerForAwake : MonoBehaviour
{
	public bool isInitiallyHostile = false;
	public int triggerNumber = 0;
	public float maxAwakeDelay = 2;

	void Do()
	{
		theOne one = GameObject.Find("theOne").GetComponent<theOne>();
		
		one.oneMobsManager.WakeMobs(triggerNumber, maxAwakeDelay, isInitiallyHostile);
	}
}
