/*
 * Hides every drop object at start and shows them all again when DoDrop is called. An empty array
 * does nothing in either step.
 */
using UnityEngine;

public class Dropper : MonoBehaviour {
	
	public GameObject[] DropObjects;
	// Use this for initialization

	void Start () {
		
		if (DropObjects.Length > 0)
			for ( int i = 0; i < DropObjects.Length; i++)
			DropObjects[i].SetActive(false);
	}
	
	/// <summary>
	/// Reactivates the same objects that Start hid, all at once.
	/// </summary>
	public void DoDrop () {
		if (DropObjects.Length > 0)
			for ( int i = 0; i < DropObjects.Length; i++)
			DropObjects[i].SetActive(true);
	}
}
