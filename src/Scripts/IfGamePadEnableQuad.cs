/*
 * Hides this mesh at start and checks every two seconds until a controller is in use, then shows
 * it. After that the coroutine ends, so the mesh is never hidden again.
 */
using UnityEngine;
using System.Collections;

public class IfGamePadEnableQuad : MonoBehaviour {
	void Start () {
		GetComponent<MeshRenderer>().enabled = false;
		StartCoroutine(CheckPad());
	}
	
	IEnumerator CheckPad () {
		while (!theOne.oneThis.oneShooterRoot.usingController)
		{
			yield return new WaitForSeconds(2);
		}
		
		GetComponent<MeshRenderer>().enabled = true;
	}
}
