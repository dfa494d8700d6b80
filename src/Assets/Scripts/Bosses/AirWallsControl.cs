using UnityEngine;
using System.Collections;

// The invisible walls of Leviathan's stage ("AirWalls"): each child is one set of walls. DoIt(n) switches on set n
// (counted from 1) and switches the others off; a negative n switches set -n off alone; 0 leaves them as they are.
public class AirWallsControl : MonoBehaviour {

	public void DoIt (int number) {
		if(number == 0) return;

		int index = Mathf.Abs(number) - 1;
		if(index >= transform.childCount){
			Debug.Log("AirWallsControl: no wall set " + Mathf.Abs(number));
			return;
		}

		if(number < 0){
			transform.GetChild(index).gameObject.SetActive(false);
			return;
		}

		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive(i == index);
		}
	}
}
