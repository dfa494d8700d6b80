/*
 * On Awake, loads Stage0 when the scene has no object named theOne. The gameObjects field is not
 * read here.
 */
using UnityEngine;

public class GoToOtherStage : MonoBehaviour {

	public GameObject[] gameObjects;
	void Awake () {
		if (GameObject.Find("theOne") == null)
			Application.LoadLevel("Stage0");
	}
}
