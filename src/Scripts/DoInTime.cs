/*
 * Waits time seconds after start, then sends message by name to the components on this object.
 */
using UnityEngine;
using System.Collections;

public class DoInTime : MonoBehaviour {
	public string message;
	public float time;
	
	IEnumerator Start () {
		yield return new WaitForSeconds(time);
		SendMessage(message);
	}
}
