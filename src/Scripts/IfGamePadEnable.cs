/*
 * Every two seconds, matches this object's UI sprite to whether the shooter root reports a
 * controller in use. The sprite shows while a controller is used and hides otherwise.
 */
using UnityEngine;
using System.Collections;

public class IfGamePadEnable : MonoBehaviour {
	void Start () {
		StartCoroutine(CheckPad());
	}
	
	IEnumerator CheckPad () {
		while (true)
		{
			GetComponent<UISprite>().enabled = theOne.oneThis.oneShooterRoot.usingController;
			yield return new WaitForSeconds(2);
		}
	}
}
