using UnityEngine;
using System.Collections;

// A guide route: its children are the way points, in order. Enabled, it shows the first one; when the player (the one the
// camera rig "CameraRoot" follows) comes within reachDistance of the shown point, that point goes off and the next one shows.
// After the last one it disables itself.
public class JHWayPoint_Mng : MonoBehaviour {

	public float reachDistance = 2.0f;

	int currentNumber;
	Transform player;

	void Awake () {
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	void OnEnable () {
		currentNumber = 0;
		ShowOnly(currentNumber);
	}

	void OnDisable () {
		ShowOnly(-1);
	}

	void Update () {
		if(currentNumber >= transform.childCount){
			enabled = false;
			return;
		}

		if(player == null){
			GameObject cameraRoot = GameObject.Find("CameraRoot");
			if(cameraRoot == null) return;
			SimpleFollow rig = cameraRoot.GetComponent<SimpleFollow>();
			if(rig == null || rig.theTarget == null) return;
			player = rig.theTarget;
		}

		Vector3 toPoint = transform.GetChild(currentNumber).position - player.position;
		toPoint.y = 0f;
		if(toPoint.magnitude < reachDistance){
			currentNumber++;
			ShowOnly(currentNumber);
			if(currentNumber >= transform.childCount){
				enabled = false;
			}
		}
	}

	void ShowOnly (int number) {
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive(i == number);
		}
	}
}
